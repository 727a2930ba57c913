/*
 * Tutorial window for speed control. It sets its header in Awake and, after the base window is
 * drawn, adds one instruction line under the header and a score tip 3.5 line heights above the
 * window bottom.
 */
using UnityEngine;

public class GUITutSpeedControl : GUITutBase
{
    private const float LINE_SIZE = 25f;

    protected void Awake()
    {
        m_header = "Learn To Ride: Speed Control";
    }

    protected override void OnGUI()
    {
        base.OnGUI();
        var firstLineRect = new Rect(
            m_tutRect.xMin,
            m_tutRect.yMin + LINE_SIZE,
            m_tutRect.width,
            LINE_SIZE);
        GUI.Label(firstLineRect, "Just press 'Arrow Down'", "TutorialText");
        var scoreTipRect = new Rect(
            m_tutRect.xMin,
            m_tutRect.yMin + m_tutRect.height - LINE_SIZE*3.5f,
            m_tutRect.width,
            LINE_SIZE);
        // The tip text contains a line break, so it spans two lines.
        GUI.Label(scoreTipRect, 
            "Score Tip: Use the siliding mode (press 'Ctrl') and try to spin 180s, 360s, etc.\n"+
            "they all give you score!", 
            "GameTip");
    }
}
