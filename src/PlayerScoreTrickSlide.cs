/*
 * Accumulates the player's yaw rotation while on the ground into a running spin total. When the
 * spin stops, reverses, the player goes airborne or the level ends, that total becomes a score and
 * a name. OnUpdate clears the score and name on every call, so a result is readable only in the
 * frame it was counted. Dead throws the running spin away without scoring.
 */
using UnityEngine;

public class PlayerScoreTrickSlide : IPlayerScoreTrick
{
    private PlayerController m_playerCtrl;
    private float m_rotSlide;
    private const float ROT_TOLERANCE = 85f;
    private const float ROT_MIN_VALUE = 180f;
    private const float ROT_SLIDE_MULTIPLIER = 2.5f;

    private float m_trickScore;
    private string m_trickName = string.Empty;

    public PlayerScoreTrickSlide(PlayerController p_playerController)
    {
        m_playerCtrl = p_playerController;
    }

    public void OnUpdate()
    {
        m_trickScore = 0f;
        m_trickName = string.Empty;

        switch (m_playerCtrl.State)
        {
            case PlayerState.Locked:
            case PlayerState.Ground:
            case PlayerState.TakeOff:
                float rotY = m_playerCtrl.FrameRotY;
                if (rotY != 0)
                {
                    // A rotation with the same sign, or any rotation starting from zero, extends
                    // the spin; an opposite sign scores what was gathered and drops this frame's
                    // rotation.
                    if (rotY * m_rotSlide >= 0)
                        m_rotSlide += rotY;
                    else
                    {
                        countRotSlide(m_rotSlide);
                        m_rotSlide = 0;
                    }
                }
                else
                {
                    countRotSlide(m_rotSlide);
                    m_rotSlide = 0;
                }
                break;
            case PlayerState.Air:
                countRotSlide(m_rotSlide);
                m_rotSlide = 0;
                break;
            case PlayerState.Dead:
                m_rotSlide = 0;
                break;
        }
    }

    public void EndLevel()
    {
        countRotSlide(m_rotSlide);
        m_rotSlide = 0;
    }

    public float Score
    {
        get { return m_trickScore; }
    }

    public string Name
    {
        get { return m_trickName; }
    }

    public string Connective
    {
        get { return "to"; }
    }

    private void countRotSlide(float pRotSlide)
    {
        float rotSlideAbs = Mathf.Abs(pRotSlide);
        // Spins under 95 degrees score nothing and leave the score and name empty.
        if (rotSlideAbs >= 95)
        {
            m_trickScore = ROT_SLIDE_MULTIPLIER * rotSlideAbs;
            // The name rounds to a multiple of 180 using the tolerance. For 280: (280+85)/180 =
            // 2.03, truncated to 2, giving "360 Slide" and a score of 700. For 95: (95+85)/180 =
            // 1, giving "180 Slide".
            m_trickName = ((int)((rotSlideAbs + ROT_TOLERANCE) / ROT_MIN_VALUE) * ROT_MIN_VALUE) + " Slide";
        }
    }
}
