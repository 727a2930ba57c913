/*
 * Immediate-mode GUI helpers that test the mouse against a GUI rect, draw a box window with a
 * centred close button, and draw buttons that play a hover sound on entry and a click sound on
 * press. Hover state for each rect lives in a static dictionary that persists across frames.
 * GUISoundButtonOnLevelWasLoaded must be called after a level loads to reset it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Libreria con funciones de utilidad para GUIs.
/// </summary>
public class UtilityGUI
{
    /// <summary>
    /// Keyed by the rect value, so buttons with identical rects share hover state and a moved rect
    /// gets a new entry.
    /// </summary>
    private static Dictionary<Rect, bool> s_overRects = new Dictionary<Rect, bool>();

    public UtilityGUI()
    {
    }

    public static bool IsMouseOverRect(Rect pRect)
    {
        Vector3 v = Input.mousePosition;
        // Input.mousePosition starts at the bottom-left while GUI rects start at the top-left, so
        // y is flipped.
        v.y = Screen.height - v.y;
        return v.x >= pRect.xMin && v.x <= pRect.xMax 
            && v.y >= pRect.yMin && v.y <= pRect.yMax;
    }

    public static bool ShowWindow(Rect pTargetRect, float pCloseButtonSize, AudioClip pSoundButtonClick, AudioClip pSoundButtonOver, AudioSource pAudioSource)
    {
        return ShowWindow(pTargetRect, pCloseButtonSize, "Back", pSoundButtonClick, pSoundButtonOver, pAudioSource);
    }

    public static bool ShowWindow(Rect pTargetRect, float pCloseButtonSize, string pCloseButtonName, AudioClip pSoundButtonClick, AudioClip pSoundButtonOver, AudioSource pAudioSource)
    {
        GUIStyle style = new GUIStyle();
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = Color.green;
        style.fontStyle = FontStyle.Bold;

        GUI.Box(pTargetRect, string.Empty);

        // The width is capped at 250 and kept 10 narrower than the window: a 400-wide window gets
        // 250, a 200-wide one gets 190.
        float cbWidth = Mathf.Min(250, pTargetRect.width - 10);
        // The button is centred and sits at the bottom, with a 5-pixel gap under it.
        Rect closeRect = new Rect(pTargetRect.xMin + pTargetRect.width * .5f - cbWidth / 2, pTargetRect.yMax - pCloseButtonSize, cbWidth, pCloseButtonSize - 5);

        return GUISoundButton(closeRect, pCloseButtonName, pSoundButtonClick, pSoundButtonOver, pAudioSource);
    }

    public static void GUISoundButtonOnLevelWasLoaded()
    {
        s_overRects.Clear();
    }

    public static bool GUISoundButton(Rect pRect, string pText, AudioClip pAudioClick, AudioClip pAudioOver, AudioSource pAudioSource)
    {
        if (pAudioOver != null)
        {
            if (IsMouseOverRect(pRect))
            {
                // The hover sound plays only when the mouse moves from outside the rect to inside
                // it, not on every frame it stays there.
                if (!s_overRects.ContainsKey(pRect) || !s_overRects[pRect])
                {
                    pAudioSource.PlayOneShot(pAudioOver, 0.15f);
                    s_overRects[pRect] = true;
                }
            }
            else
            {
                s_overRects[pRect] = false;
            }
        }

        // The click sound plays only on the pass where GUI.Button reports a click.
        if (GUI.Button(pRect, pText))
        {
            pAudioSource.PlayOneShot(pAudioClick);
            return true;
        }

        return false;
    }
}
