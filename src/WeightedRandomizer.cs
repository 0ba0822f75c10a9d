/*
 * Picks keys at random in proportion to their integer weights by walking the entries in ascending
 * weight order and subtracting each weight from a random number below the total.
 */
using System;
using System.Collections.Generic;

public class WeightedRandomizer<T>
{
    private Dictionary<T, int> _weights;
    static Random _random = new Random();

    public WeightedRandomizer(Dictionary<T, int> weights)
    {
        _weights = weights;
    }

    public T TakeOne()
    {
        var sortedWeights = Sort(_weights);

        var sumOfWeights = 0;
        foreach (var pair in _weights)
        {
            sumOfWeights += pair.Value;
        }

        // The value falls in [0, sum), so with weights A=1 and B=3, 0 picks A and 1 to 3 pick B.
        var rnd = _random.Next(0, sumOfWeights);

        // The heaviest entry is the fallback; the dictionary needs at least one entry for this
        // index.
        T result = sortedWeights[sortedWeights.Count - 1].Key;
        foreach (var pair in sortedWeights)
        {
            if (rnd < pair.Value)
            {
                result = pair.Key;
                break;
            }
            rnd = rnd - pair.Value;
        }

        return result;
    }

    List<KeyValuePair<T, int>> Sort(Dictionary<T, int> weights)
    {
        var sortedWeights = new List<KeyValuePair<T, int>>(weights);
        sortedWeights.Sort(delegate (KeyValuePair<T, int> firstPair, KeyValuePair<T, int> nextPair)
        {
            return firstPair.Value.CompareTo(nextPair.Value);
        });
        return sortedWeights;
    }
}

public static class WeightedRandomizer
{
    /// <summary>
    /// Lets the type argument be inferred from the dictionary.
    /// </summary>
    public static WeightedRandomizer<T> From<T>(Dictionary<T, int> spawnRate)
    {
        return new WeightedRandomizer<T>(spawnRate);
    }
}
