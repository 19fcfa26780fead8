// The host program: does Unity's part for the game. It loads the Menu scene, runs the frame
// loop, and reads one input a line from stdin (see README): tap BUTTON, swipe DX,
// put OBJECT X Y, wait SECONDS, pause, resume, quit. It prints the game's log and each UI text
// as it changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Drives the game from standard input with no engine window. Main sets the save directory,
    /// registers the scenes, loads the menu and steps one frame, then hands each non-empty line to
    /// Run. Run dispatches on the first word and advances time through Frames. Frames calls
    /// Host.Frame once per step and then PrintTexts, which keeps shownTexts as the last printed
    /// value of each Text so that only changes reach the console. An exception from a command is
    /// printed and reading goes on; end of input or the quit word ends Main with exit code 0.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Holds the last printed text of each Text component. No entry is ever removed, so a Text
        /// whose object is gone stays as a key.
        /// </summary>
        private static readonly Dictionary<Text, string> shownTexts = new Dictionary<Text, string>();

        public static int Main(string[] args)
        {
            // The save directory comes from "--data PATH" only when those are exactly the first
            // two arguments; with args {"--data", "out"} it is out, while args {"--data"} alone
            // falls back to a "save" folder under the working directory.
            Application.persistentDataPath = args.Length > 1 && args[0] == "--data"
                ? args[1]
                : Path.Combine(Environment.CurrentDirectory, "save");
            // Register must run first: it adds the Menu and Game builders and creates the assets
            // that the Menu builder reads.
            Scenes.Register();
            SceneManager.LoadScene(Scenes.MENU);
            // One frame lets the loaded menu run once and prints its first UI texts before any
            // input is read.
            Frames(1);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Empty entries are dropped, so runs of spaces make no empty words, and a blank
                // line gives zero words and is skipped without an echo.
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                try
                {
                    // Run returns false only for quit. A missing argument, such as "tap" alone,
                    // throws IndexOutOfRangeException, and a bad number throws FormatException;
                    // both are caught below and reading continues.
                    if (!Run(words)) break;
                }
                catch (Exception e)
                {
                    Console.WriteLine("Cannot do that: " + e.Message);
                }
            }
            return 0;
        }

        private static float Number(string s)
        {
            // With the invariant culture, "0.5" parses the same whatever the machine's locale.
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>Carries out one input line; false ends the program.</summary>
        public static bool Run(string[] words)
        {
            // For tap, the name must be a key of the loaded scene's Buttons, and Scenes.Hidden
            // must return null. Only then does the action run, followed by one frame so that its
            // effects are printed.
            switch (words[0])
            {
                case "tap":
                    Action button;
                    if (!Scenes.Buttons.TryGetValue(words[1], out button))
                    {
                        Console.WriteLine("No button " + words[1] + "; buttons: " + string.Join(", ", Scenes.Buttons.Keys));
                        break;
                    }
                    var hidden = Scenes.Hidden(words[1]);
                    if (hidden != null)
                    {
                        Console.WriteLine("The " + words[1] + " button " + hidden);
                        break;
                    }
                    button();
                    Frames(1);
                    break;
                case "swipe":
                    Swipe(Number(words[1]));
                    break;
                case "put":
                    var go = GameObject.Find(words[1]);
                    if (go == null)
                    {
                        Console.WriteLine("No object " + words[1]);
                        break;
                    }
                    var x = Number(words[2]);
                    if (go.GetComponent<PlayerMovement>() != null && x != go.transform.position.x)
                    {
                        // The dog turns the way it moves, as its movement code would.
                        var scale = go.transform.localScale;
                        // The sign of scale.x follows the direction of the move, and its size is
                        // kept: going from x 2 to x 1 with scale.x 1 gives -1, and going back
                        // gives 1.
                        go.transform.localScale = new Vector3(x < go.transform.position.x ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x), scale.y, scale.z);
                    }
                    // The new position has z 0, because Vector3(x, y) sets z to 0.
                    go.transform.position = new Vector3(x, Number(words[3]));
                    Frames(2);
                    break;
                case "wait":
                    // Seconds become whole frames, rounded up. If Time.step were 0.02, "wait 1"
                    // would give 50 frames and "wait 0.01" would give 1. Zero or a negative time
                    // runs no frame.
                    Frames(Mathf.CeilToInt(Number(words[1]) / Time.step));
                    break;
                case "pause":
                    // Pause and resume send OnApplicationPause with true or false to the scene's
                    // objects through Host.SendToAll.
                    Host.SendToAll("OnApplicationPause", true);
                    Frames(1);
                    break;
                case "resume":
                    Host.SendToAll("OnApplicationPause", false);
                    Frames(1);
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("Unknown input: " + words[0]);
                    break;
            }
            return true;
        }

        /// <summary>A finger put down at the middle of the screen, moved by dx and lifted.</summary>
        public static void Swipe(float dx)
        {
            // The finger moves over four frames, changing only x: Began at the centre, Moved by
            // half of dx, Ended at start.x + dx, then no touches. On an 800-wide screen, "swipe
            // -200" goes from 400 to 300 to 200.
            var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Input.touches = new[] { new Touch { fingerId = 0, position = start, phase = TouchPhase.Began } };
            Frames(1);
            Input.touches = new[] { new Touch { fingerId = 0, position = new Vector2(start.x + dx / 2, start.y), phase = TouchPhase.Moved } };
            Frames(1);
            Input.touches = new[] { new Touch { fingerId = 0, position = new Vector2(start.x + dx, start.y), phase = TouchPhase.Ended } };
            Frames(1);
            // An empty array and one more frame mean no script reads the ended touch a second
            // time.
            Input.touches = new Touch[0];
            Frames(1);
        }

        public static void Frames(int count)
        {
            // Texts are compared once per frame, so a text that changes and changes back within a
            // single frame is never printed.
            for (int i = 0; i < count; i++)
            {
                Host.Frame();
                PrintTexts();
            }
        }

        private static void PrintTexts()
        {
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                string shown;
                // A Text seen for the first time is printed even when it is empty. After that it
                // is printed only when its text differs from the last printed value.
                if (!shownTexts.TryGetValue(text, out shown) || shown != text.text)
                {
                    shownTexts[text] = text.text;
                    Console.WriteLine("[" + text.name + "] " + text.text);
                }
            }
        }
    }
}
