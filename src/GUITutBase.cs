/*
 * Pauses play behind a centered tutorial window until the player clicks Continue or presses
 * Return. The window then fades out over 0.2 seconds of real time, after which play resumes and
 * the object destroys itself. Start nearly freezes time and turns off gravity on the tagged
 * player. OnGUI redraws the window every frame, and subclasses call it first and then draw their
 * own lines inside m_tutRect.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GUITutBase : MonoBehaviour
{
    public AudioClip SoundButtonClick = null;
    public AudioClip SoundButtonOver = null;
    private const float FADE_TIME = 0.2f;
    protected Rect m_tutRect;
    private GameObject m_player;
    private bool m_isClosing = false;
    private float m_fadeStartTime;
    protected string m_header = string.Empty;

    private void Start()
    {
        if(SoundButtonClick == null ||SoundButtonOver == null)
        {
            Debug.LogError("GUITutBase: sounds are not set properly!");
        }
        // Scaled time is almost stopped, but the fade below uses realtimeSinceStartup, so it still
        // advances.
        Time.timeScale = 1.0e-9f;
        m_player = GameObject.FindWithTag("Player");
        m_player.rigidbody.useGravity = false;
    }

    protected virtual void OnGUI()
    {
        if(m_isClosing)
        {
            GUI.enabled = false;
            // Example: 0.1 s after closing began the ratio is 0.5 and alpha is 0.5. At 0.2 s alpha
            // reaches 0, and the check below restores time and gravity.
            float currentTimeFromFade = (Time.realtimeSinceStartup - m_fadeStartTime)/ FADE_TIME;
            float gAlpha = 1f - currentTimeFromFade;
            GUI.color = new Color(1f, 1f, 1f, gAlpha);
            if (m_fadeStartTime + FADE_TIME <= Time.realtimeSinceStartup)
            {
                Time.timeScale = 1f;
                m_player.rigidbody.useGravity = true;
            	Destroy(gameObject);
            }
        }
        m_tutRect.xMin = Screen.width*0.15f;
        m_tutRect.yMin = Screen.height*0.15f;
        m_tutRect.width = Screen.width*0.7f;
        m_tutRect.height = Screen.height*0.7f;

        GUI.skin = (GUISkin)Resources.Load("FBGUISkin");
        var button = UtilityGUI.ShowWindow(m_tutRect, 40f, "Continue",
                                  SoundButtonClick, SoundButtonOver, audio);
        var labelRect = new Rect(m_tutRect.xMin, m_tutRect.yMin, m_tutRect.width, 30f);
        GUI.Label(labelRect, m_header, "TutorialHeader");
        if (!m_isClosing && Input.GetKeyUp(KeyCode.Return))
        {
            audio.PlayOneShot(SoundButtonClick);
        }
        // The OR-assignment means closing, once requested, cannot be undone.
        m_isClosing |= button || Input.GetKeyUp(KeyCode.Return);
        if (!m_isClosing)
        {
            // While the window is open, the start time follows every frame, so the fade counts
            // from the frame in which closing begins.
            m_fadeStartTime = Time.realtimeSinceStartup;
        }
    }
}
