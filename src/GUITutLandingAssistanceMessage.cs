/*
 * Shows a full-screen "DONT TOUCH ARROWS!" message while a collider stays inside this object's
 * trigger.
 */
using UnityEngine;

public class GUITutLandingAssistanceMessage : MonoBehaviour
{
    private int m_TriggeredFrame;

    private void OnTriggerStay(Collider other)
    {
        m_TriggeredFrame = Time.frameCount;
    }
    private void OnGUI()
    {
        GUI.skin = (GUISkin)Resources.Load("FBGUISkin");
        // The message lasts five frames after the last trigger contact and is held back during the
        // first ten frames.
        if (Time.frameCount > 10 && (m_TriggeredFrame + 5) >= Time.frameCount)
        {
            var mesRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
            GUI.Label(mesRect, "DONT TOUCH ARROWS!", "TutorialMessage");
        }
    }
}
