/*
 * Slows game time and draws a tinted full-screen mask while the effect lasts, using real time so
 * the slowdown does not stretch its own duration. timeScale stays at factor for the first 75% of
 * duration, then eases back to 1, and the component removes itself.
 */
using UnityEngine;

public class SlowMotion : MonoBehaviour {
    private const float SCREEN_MASK_FADE_DIST = 64f;
    
    public float factor = 0.45f;
    public float duration = 2f;
    public Color m_screenMaskTintColor = new Color(1, 0, 0);

    float m_currentFade;
    float m_startTime;
    float m_lastTime;
    float m_timePassed;
    Texture2D m_screenMask;

    float m_fadeFactor = 0.25f;

    public void SetScreenMaskTintColor(Color pScreenMaskTintColor)
    {
        m_screenMaskTintColor = pScreenMaskTintColor;
    }


    void Awake() 
    {
        m_screenMask = (Texture2D)Resources.Load("Textures/ScreenMaskSlomotion");
    }

    void Start()
    {
        m_startTime = Time.realtimeSinceStartup;
        m_lastTime = m_startTime;
        m_timePassed = 0f;
    }
	
	void Update ()
    {
        float deltaTime = Time.realtimeSinceStartup - m_lastTime;
        m_lastTime = Time.realtimeSinceStartup;

        m_timePassed += deltaTime;

        // Destroy(this) removes only this component; OnDisable also restores timeScale if the
        // component is disabled early.
        if (m_timePassed > duration)
        {
			Time.timeScale = 1;
            Destroy(this);
        }
        else 
        {	
			if (m_timePassed > duration * (1 - m_fadeFactor))
			{
				// With duration 2, fading starts at 1.5 s; at 1.75 s the fade is 0.5.
				m_currentFade = (duration - m_timePassed) / (duration * m_fadeFactor);
			}
			else 
			{
				m_currentFade = 1;
			}
			Time.timeScale = GetCurrentTimeScale();
        }
	}

    void OnGUI()
    {
        GUI.color = m_screenMaskTintColor;

        // At a fade of 0.5, the mask extends 32 pixels past each screen edge, pushing its border
        // off screen as the effect ends.
        float scale = (1 - m_currentFade) * SCREEN_MASK_FADE_DIST;

        GUI.DrawTexture(new Rect(-scale, -scale, Screen.width + 2 * scale, Screen.height + 2*scale), m_screenMask);
    }

    void OnDisable()
    {
        Time.timeScale = 1f;
    }

    private float GetCurrentTimeScale()
    {
		// Blends between factor and 1; with factor 0.45 and a fade of 0.5, the time scale is
		// 0.725.
		return factor * (m_currentFade) + (1- (m_currentFade));
    }
}
