using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// Seconds as "mm:ss"; 75.5 gives "01:15".
    /// </summary>
    public static string ToTimeString(this float seconds)
    {
        int totalSeconds = Mathf.FloorToInt(seconds);
        return string.Format("{0:00}:{1:00}", totalSeconds / 60, totalSeconds % 60);
    }

    /// <summary>
    /// Reorders the list in place at random.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    /// <summary>
    /// Up to count different items, picked at random.
    /// </summary>
    public static List<T> GetSelectedRandom<T>(this IEnumerable<T> items, int count)
    {
        var selected = new List<T>(items);
        selected.Shuffle();
        if (selected.Count > count)
        {
            selected.RemoveRange(count, selected.Count - count);
        }
        return selected;
    }
}
