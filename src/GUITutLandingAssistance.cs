/*
 * Tutorial window for landing assistance. It sets its header in Awake and, after the base class
 * draws the window, places three instruction lines one LINE_SIZE apart below the header, plus a
 * score tip near the window's bottom edge.
 */
using UnityEngine;

public class GUITutLandingAssistance : GUITutBase
{
    private const float LINE_SIZE = 25f;

    protected void Awake()
    {
        m_header = "Learn To Ride: Landing Assistance";
    }

    protected override void OnGUI()
    {
		base.OnGUI();
        var firstLineRect = new Rect(
            m_tutRect.xMin,
            m_tutRect.yMin + LINE_SIZE,
            m_tutRect.width,
            LINE_SIZE);
        GUI.Label(firstLineRect, "The landing assistance will help to bring the player in a good landing stance", "TutorialText");
        var secondLineRect = new Rect(
            m_tutRect.xMin,
            m_tutRect.yMin + LINE_SIZE*2f,
            m_tutRect.width,
            LINE_SIZE);
        GUI.Label(secondLineRect, "To activate it just release the 'Arrow Keys' and wait", "TutorialText");
        var thirdLineRect = new Rect(
            m_tutRect.xMin,
            m_tutRect.yMin + LINE_SIZE*3f,
            m_tutRect.width,
            LINE_SIZE);
        GUI.Label(thirdLineRect, "You can make the whole level with 'Arrow Left/Right' only", "TutorialText");
        // Measured up from the window's bottom. At a screen height of 720 the window is 504 px
        // tall, so the tip sits 504 − 75 = 429 px below its top.
        var scoreTipRect = new Rect(
            m_tutRect.xMin,
            m_tutRect.yMin + m_tutRect.height - LINE_SIZE*3f,
            m_tutRect.width,
            LINE_SIZE);
        GUI.Label(scoreTipRect, "Score Tip: landing assistance will make your wallrides easy as pie!", "GameTip");
    }
}
