/*
 * The rider on the board. Each frame a short ray down decides whether the board is on the ground,
 * taking off or in the air. The arrows turn the board, Space pushes, Down brakes on the ground and
 * Ctrl slides instead of gripping; in the air Up and Down flip the board, and with no arrow held
 * the landing assistance rights it. The tricks are counted into the HUD and the model is posed.
 * A collision kills the rider and leaves a ragdoll.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerController : MonoBehaviour
{
    private const float GROUND_RAY_LENGTH = 1.0f;           // From the board's centre, downwards
    private const float TURN_SPEED = 150f;                  // Degrees per second about the board's up
    private const float FLIP_SPEED = 180f;                  // Degrees per second about its side, in the air
    private const float ACCELERATION = 8f;                  // Push with Space
    private const float BRAKE_DECELERATION = 12f;           // Brake with Down
    private const float LANDING_ASSISTANCE_SPEED = 2f;      // How fast the up vector comes back to Vector3.up

    public GameObject PlayerModel;
    public Transform PlayerNeckBone;
    public Transform PlayerSpineBone;
    public GameObject DeadPlayerPrefab;

    private PlayerModelHandler m_modelHandler;
    private IPlayerScoreTrick[] m_tricks;
    private PlayerState m_state = PlayerState.Locked;
    private Vector3 m_bordDirection = Vector3.forward;
    private Vector3 m_bordUpVector = Vector3.up;
    private Vector3 m_lastSlideVLoss = Vector3.zero;
    private Vector3 m_lastFrameVelocity = Vector3.zero;
    private float m_frameRotY;
    private bool m_isAccelerating;
    private int m_score;

    public PlayerState State
    {
        get { return m_state; }
    }

    public bool IsAccelerating
    {
        get { return m_isAccelerating; }
    }

    /// <summary>
    /// Degrees the board turned about its up vector in this frame.
    /// </summary>
    public float FrameRotY
    {
        get { return m_frameRotY; }
    }

    /// <summary>
    /// The sideways velocity the grip took away in this frame.
    /// </summary>
    public Vector3 LastSlideVLoss
    {
        get { return m_lastSlideVLoss; }
    }

    public Vector3 BordDirection
    {
        get { return m_bordDirection; }
    }

    public Vector3 BordUpVector
    {
        get { return m_bordUpVector; }
    }

    public Vector3 Velocity
    {
        get { return rigidbody.velocity; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
    }

    public Vector3 LastFrameVelocity
    {
        get { return m_lastFrameVelocity; }
    }

    private void Start()
    {
        m_bordDirection = transform.forward;
        m_modelHandler = new PlayerModelHandler(this, PlayerModel, PlayerNeckBone, PlayerSpineBone);
        m_tricks = new IPlayerScoreTrick[] { new PlayerScoreTrickSlide(this) };
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        Vector3 velocity = rigidbody.velocity;

        RaycastHit hit;
        bool onGround = Physics.Raycast(transform.position, Vector3.down, out hit, GROUND_RAY_LENGTH);
        if (m_state != PlayerState.LevelEnd && m_state != PlayerState.Dead)
        {
            if (onGround)
            {
                m_state = PlayerState.Ground;
            }
            else
            {
                m_state = m_state == PlayerState.Ground ? PlayerState.TakeOff : PlayerState.Air;
            }
        }

        bool left = Input.GetKey(KeyCode.LeftArrow);
        bool right = Input.GetKey(KeyCode.RightArrow);
        bool up = Input.GetKey(KeyCode.UpArrow);
        bool down = Input.GetKey(KeyCode.DownArrow);
        bool sliding = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);

        // Turn about the board's up
        m_frameRotY = ((right ? 1f : 0f) - (left ? 1f : 0f)) * TURN_SPEED * dt;
        m_bordDirection = Quaternion.AngleAxis(m_frameRotY, m_bordUpVector) * m_bordDirection;

        // Push
        m_isAccelerating = Input.GetKey(KeyCode.Space);
        if (m_isAccelerating)
        {
            velocity += m_bordDirection * ACCELERATION * dt;
        }

        m_lastSlideVLoss = Vector3.zero;
        if (onGround)
        {
            m_bordUpVector = hit.normal;
            m_bordDirection = (m_bordDirection - m_bordUpVector * Vector3.Dot(m_bordDirection, m_bordUpVector)).normalized;

            // Brake along the ground
            if (down)
            {
                Vector3 along = velocity - m_bordUpVector * Vector3.Dot(velocity, m_bordUpVector);
                float speed = along.magnitude;
                velocity -= along.normalized * Mathf.Min(speed, BRAKE_DECELERATION * dt);
            }

            // Grip takes the sideways part away; sliding keeps it
            if (!sliding)
            {
                Vector3 side = Vector3.Cross(m_bordUpVector, m_bordDirection).normalized;
                m_lastSlideVLoss = side * Vector3.Dot(velocity, side);
                velocity -= m_lastSlideVLoss;
            }
        }
        else if (up || down)
        {
            // Flip about the board's side axis
            Vector3 side = Vector3.Cross(m_bordUpVector, m_bordDirection).normalized;
            Quaternion flip = Quaternion.AngleAxis(((down ? 1f : 0f) - (up ? 1f : 0f)) * FLIP_SPEED * dt, side);
            m_bordDirection = flip * m_bordDirection;
            m_bordUpVector = flip * m_bordUpVector;
        }
        else if (!left && !right)
        {
            // Landing assistance
            m_bordUpVector = UtilityAlgebra.SmoothVector(m_bordUpVector, Vector3.up, LANDING_ASSISTANCE_SPEED).normalized;
            m_bordDirection = (m_bordDirection - m_bordUpVector * Vector3.Dot(m_bordDirection, m_bordUpVector)).normalized;
        }

        rigidbody.velocity = velocity;

        foreach (IPlayerScoreTrick trick in m_tricks)
        {
            trick.OnUpdate();
            reportTrick(trick);
        }

        m_modelHandler.OnUpdate();
        m_lastFrameVelocity = velocity;
    }

    public void SetState(PlayerState pState)
    {
        m_state = pState;
        if (pState == PlayerState.LevelEnd)
        {
            foreach (IPlayerScoreTrick trick in m_tricks)
            {
                trick.EndLevel();
                reportTrick(trick);
            }
        }
    }

    private void OnPlayerCollision()
    {
        if (m_state == PlayerState.Dead || m_state == PlayerState.LevelEnd)
        {
            return;
        }
        m_state = PlayerState.Dead;
        m_modelHandler.GenerateDeadBody(DeadPlayerPrefab);
        Destroy(gameObject);
    }

    private void reportTrick(IPlayerScoreTrick pTrick)
    {
        if (pTrick.Score > 0)
        {
            m_score += (int)pTrick.Score;
            GUILevel.ReportScore(m_score.ToString(), pTrick.Name);
        }
    }
}
