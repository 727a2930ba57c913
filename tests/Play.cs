/*
 * The tests' host: loads scenes as the example does and drives the engine stand-in.
 */
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    // A new engine, the main menu for one frame as the game starts, then level pLevel.
    public static void Start(int pLevel)
    {
        Engine.Reset();
        Engine.SetSceneBuilder(Scenes.Build);
        Engine.LoadLevel(0);
        Engine.RunFrame();
        if (pLevel != 0)
        {
            Engine.LoadLevel(pLevel);
        }
    }

    public static void Frames(int pCount)
    {
        Engine.RunFrames(pCount);
    }

    // Runs frames until the condition holds, waiting in real time for the web stand-in.
    public static bool Until(Func<bool> pCondition, int pSeconds = 10)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!pCondition())
        {
            if (watch.Elapsed.TotalSeconds > pSeconds)
            {
                return false;
            }
            Engine.RunFrame();
            Thread.Sleep(1);
        }
        return true;
    }

    // The last frame's draw of that kind whose text holds pText, or null.
    public static GUIRecord Drawn(string pKind, string pText)
    {
        foreach (GUIRecord r in Engine.ScreenList)
        {
            if (r.Kind == pKind && r.Text != null && r.Text.Contains(pText))
            {
                return r;
            }
        }
        return null;
    }

    // Clicks the middle of the button drawn last frame and runs the frame that answers.
    public static void Click(string pButton)
    {
        GUIRecord button = Drawn("Button", pButton);
        Assert.True(button != null, "no button " + pButton);
        Engine.Click(button.Rect.x + button.Rect.width / 2f, button.Rect.y + button.Rect.height / 2f);
        Engine.RunFrame();
    }

    public static void Hold(int pFrames, params KeyCode[] pKeys)
    {
        foreach (KeyCode key in pKeys)
        {
            Engine.KeyDown(key);
        }
        Engine.RunFrames(pFrames);
        foreach (KeyCode key in pKeys)
        {
            Engine.KeyUp(key);
        }
    }

    public static bool Logged(string pText)
    {
        return Engine.Log.Exists(line => line.Contains(pText));
    }

    public static void NoExceptions()
    {
        Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Exception"));
    }
}
