/*
 * The start: plays the engine host's part. It loads the main menu, then reads commands from
 * standard input, one a line, until it ends; log lines print as they happen.
 *   frames N          run N frames
 *   mouse X Y         move the mouse (GUI points, top-left origin)
 *   click X Y         click there
 *   wheel D           scroll at the mouse by D points
 *   key NAME          press and release a key in the next frame (KeyCode names: Space, R, Return, ...)
 *   hold NAME[+NAME] N  hold keys for N frames
 *   signin ID NAME    the web page signs a user in
 *   screen            print the last frame's screen list
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Engine.LogWritten += Console.WriteLine;
        Engine.SetSceneBuilder(Scenes.Build);
        Engine.LoadLevel(0);
        Engine.RunFrame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            try
            {
                run(words);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + line + " (" + e.Message + ")");
            }
        }
    }

    private static void run(string[] pWords)
    {
        switch (pWords[0])
        {
            case "frames":
                Engine.RunFrames(int.Parse(pWords[1]));
                break;
            case "mouse":
                Engine.MouseMove(number(pWords[1]), number(pWords[2]));
                break;
            case "click":
                Engine.Click(number(pWords[1]), number(pWords[2]));
                break;
            case "wheel":
                Engine.Wheel(number(pWords[1]));
                break;
            case "key":
                Engine.KeyDown(key(pWords[1]));
                Engine.KeyUp(key(pWords[1]));
                break;
            case "hold":
                string[] names = pWords[1].Split('+');
                foreach (string name in names)
                {
                    Engine.KeyDown(key(name));
                }
                Engine.RunFrames(int.Parse(pWords[2]));
                foreach (string name in names)
                {
                    Engine.KeyUp(key(name));
                }
                break;
            case "signin":
                GameObject api = GameObject.Find("KongregateAPI");
                if (api == null)
                {
                    Console.WriteLine("no KongregateAPI object on the page");
                    break;
                }
                api.SendMessage("OnKongregateUserSignedIn", pWords[1] + "|" + pWords[2] + "|token");
                break;
            case "screen":
                foreach (GUIRecord record in Engine.ScreenList)
                {
                    Console.WriteLine("  " + record);
                }
                break;
            default:
                Console.WriteLine("? " + string.Join(" ", pWords));
                break;
        }
    }

    private static float number(string pWord)
    {
        return float.Parse(pWord, CultureInfo.InvariantCulture);
    }

    private static KeyCode key(string pName)
    {
        return (KeyCode)Enum.Parse(typeof(KeyCode), pName, true);
    }
}
