using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the start program joins it: fresh PlayerPrefs, the scene loaded, frames
/// run, taps fed.
/// </summary>
public sealed class Session
{
    public static GameController Game => GameController.Instance;

    /// <summary>
    /// A new player; seed writes PlayerPrefs before the scene loads.
    /// </summary>
    public Session(Action seed = null)
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        Load(seed);
    }

    /// <summary>
    /// A player who has played the tutorial (stage 1 of episode 1 completed).
    /// </summary>
    public static Session Returning(Action seed = null)
    {
        return new Session(() =>
        {
            PlayerPrefs.SetInt("normal_1_1_completed", 1);
            PlayerPrefs.SetInt("normal_1_1_unlocked", 1);
            PlayerPrefs.SetInt("normal_1_1_highest_score", 250000);
            seed?.Invoke();
        });
    }

    /// <summary>
    /// Starts the game again on the same PlayerPrefs, as a restart of the program does.
    /// </summary>
    public void Load(Action seed = null)
    {
        PlayerPrefs.Reload();
        seed?.Invoke();
        EngineHost.Load(MainScene.Load);
        EngineHost.Step();
    }

    public void Tap(string nameOrPath)
    {
        Assert.True(EngineHost.Tap(nameOrPath), "Nothing to tap: " + nameOrPath);
    }

    public void Wait(float seconds)
    {
        EngineHost.Run(seconds);
    }

    public static bool Shows(string path)
    {
        GameObject shown = EngineHost.Find(path);
        return shown != null && shown.activeInHierarchy;
    }

    public static string Text(string path)
    {
        return EngineHost.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>
    /// From the title to the episode list, as a returning player.
    /// </summary>
    public void ToEpisodes()
    {
        Tap("TapToStart");
        Wait(1f);
    }

    /// <summary>
    /// From the episode list into a stage's start modal.
    /// </summary>
    public void OpenStage(int episode, int stage)
    {
        Tap("Episode " + episode + "_button");
        Wait(1f);
        Tap("ステージ " + stage + "_button");
        Wait(1f);
    }

    public void StartStage()
    {
        Tap("StartBtn");
        Wait(1f);
    }

    /// <summary>
    /// The board's empty cell, in the grid's local position.
    /// </summary>
    public static Vector3 Hole()
    {
        int n = Game.puzzleSize;
        float size = Game.TileSize;
        return Enumerable.Range(0, n * n).Select(i => new Vector3((i % n - (n - 1) / 2f) * size, -(i / n - (n - 1) / 2f) * size))
            .First(cell => !Game.pieces.Any(r => r.activeSelf && Vector3.Distance(r.transform.localPosition, cell) < 1f));
    }

    /// <summary>
    /// Solves the board on screen by the fewest taps (breadth-first over 3x3 layouts).
    /// </summary>
    public void SolvePuzzle()
    {
        int size = Game.puzzleSize;
        int cells = size * size;
        var start = new int[cells];
        foreach (GameObject piece in Game.pieces.Where(r => r.activeSelf))
        {
            Vector3 position = piece.transform.localPosition;
            int column = Mathf.RoundToInt(position.x / Game.TileSize + (size - 1) / 2f);
            int row = Mathf.RoundToInt(-position.y / Game.TileSize + (size - 1) / 2f);
            start[row * size + column] = piece.GetComponent<TileController>().tileNumber;
        }
        string goal = string.Join(",", Enumerable.Range(1, cells - 1)) + ",0";
        var previous = new Dictionary<string, (string state, int tile)> { [string.Join(",", start)] = (null, 0) };
        var queue = new Queue<int[]>();
        queue.Enqueue(start);
        while (!previous.ContainsKey(goal))
        {
            int[] board = queue.Dequeue();
            int hole = Array.IndexOf(board, 0);
            foreach (int next in new[] { hole - size, hole + size, hole % size > 0 ? hole - 1 : -1, hole % size < size - 1 ? hole + 1 : -1 })
            {
                if (next < 0 || next >= cells)
                    continue;
                int[] moved = (int[])board.Clone();
                moved[hole] = board[next];
                moved[next] = 0;
                string key = string.Join(",", moved);
                if (!previous.ContainsKey(key))
                {
                    previous[key] = (string.Join(",", board), board[next]);
                    queue.Enqueue(moved);
                }
            }
        }
        var taps = new List<int>();
        for (string state = goal; previous[state].state != null; state = previous[state].state)
        {
            taps.Insert(0, previous[state].tile);
        }
        foreach (int tile in taps)
        {
            Tap("Number_" + tile);
            Wait(0.25f);
        }
    }
}
