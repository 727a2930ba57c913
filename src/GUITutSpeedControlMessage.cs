/*
 * Shows a full-screen "SLOW!" warning while the tagged player's PlayerController reports a
 * velocity magnitude above 15. The object removes itself if no such controller is found.
 */
using UnityEngine;

public class GUITutSpeedControlMessage : MonoBehaviour
{
    private PlayerController m_playerCtrl = null;
    private void Start()
    {
        var player = GameObject.FindWithTag("Player");
        if (player)
        {
            m_playerCtrl = player.GetComponent<PlayerController>();
        }
        if (m_playerCtrl == null)
        {
            Destroy(gameObject);
            Debug.Log("GUITutSpeedControlMessage: player not found!");
        }
    }
    private void OnGUI()
    {
        // This also covers a controller destroyed later, because destroyed Unity objects compare
        // equal to null.
        if (m_playerCtrl == null)
        {
            Destroy(gameObject);
            return;
        }

        GUI.skin = (GUISkin)Resources.Load("FBGUISkin");
        if (m_playerCtrl.Velocity.magnitude > 15f)
        {
            var mesRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
            GUI.Label(mesRect, "SLOW!", "TutorialMessage");
        }
    }
}
