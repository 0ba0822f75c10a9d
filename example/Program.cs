/*
 * Reads commands one per line from the file named by the first argument, or from standard input,
 * and passes each one to EngineHost. The scene is loaded through MainScene.Load and stepped once
 * before the first screen is printed. Each line splits into a command word and its argument text.
 * Parse errors of the three caught kinds print "Cannot read" and the loop continues. The program
 * returns 0 both on quit and at the end of input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part: loads the game's scene in the engine stand-in, runs its frames, feeds the
/// typed input and prints the screen. Commands, one a line, typed or from the file named as the
/// argument: tap NAME-OR-PATH, wait SECONDS, swipe up|down|left|right, drag DX DY, pinch PIXELS,
/// key KEYCODE, notify KEY=VALUE..., screen, quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        EngineHost.Load(MainScene.Load);
        EngineHost.Step();
        Console.WriteLine(EngineHost.Screen());

        string line;
        while ((line = input.ReadLine()) != null)
        {
            // A split count of two cuts only at the first space, so "drag 10 -5" gives "drag" and
            // "10 -5". The rest is trimmed below in case spaces remain at its start.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // Empty lines and lines starting with # are skipped, so a script file can hold its own
            // notes.
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;

            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            try
            {
                switch (words[0])
                {
                    case "tap":
                        if (!EngineHost.Tap(rest))
                            Console.WriteLine("Nothing to tap: " + rest);
                        break;
                    case "wait":
                        EngineHost.Run(Number(rest));
                        break;
                    case "swipe":
                        EngineHost.Swipe(rest);
                        break;
                    case "drag":
                        string[] delta = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        // A drag with only one number throws IndexOutOfRangeException at delta[1],
                        // which the catch below reports.
                        EngineHost.Drag(Number(delta[0]), Number(delta[1]));
                        break;
                    case "pinch":
                        EngineHost.Pinch(Number(rest));
                        break;
                    case "key":
                        // Case is ignored, so "key escape" matches KeyCode.Escape. An unknown name
                        // throws ArgumentException.
                        EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                        break;
                    case "notify":
                        var data = new Dictionary<string, object>();
                        foreach (string pair in rest.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                        {
                            // Only the first '=' splits, so "a=b=c" stores "b=c" under "a". A word
                            // without '=' stores an empty string, and a repeated key keeps its
                            // last value.
                            string[] keyValue = pair.Split('=', 2);
                            data[keyValue[0]] = keyValue.Length > 1 ? keyValue[1] : string.Empty;
                        }
                        OneSignal.DeliverOpened("Notification", data);
                        // One step after delivery lets the game react before the next command is
                        // read.
                        EngineHost.Step();
                        break;
                    case "screen":
                        Console.WriteLine(EngineHost.Screen());
                        break;
                    case "quit":
                        return 0;
                    default:
                        Console.WriteLine("Commands: tap NAME-OR-PATH, wait SECONDS, swipe up|down|left|right, drag DX DY, pinch PIXELS, key KEYCODE, notify KEY=VALUE..., screen, quit");
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("Cannot read: " + line);
            }
        }
        return 0;
    }

    static float Number(string text)
    {
        // The invariant culture makes "0.5" parse the same under any machine locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
