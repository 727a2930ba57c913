/*
 * Poses and orients a player's character model each frame from the state of a PlayerController,
 * and spawns a ragdoll copy of it on death. The constructor finds the hip bone under the model,
 * lifts the model slightly and writes the RIDE pose. OnUpdate then picks the BOMB or RIDE pose
 * from IsAccelerating, rotates the whole model into the board's frame with a sideways lean, and
 * tilts the neck and spine bones from the board and velocity directions. The pose methods write
 * hard-coded local positions and Euler angles to bones reached by child index, then record the
 * resulting neck and spine local rotations, which OnUpdate uses as the base for its bone tilts.
 * GenerateDeadBody instantiates a prefab in the same board-aligned orientation and copies the live
 * model's bone transforms onto it by name.
 */
using UnityEngine;

/// <summary>
/// This class is responsible for the visual representation of the player.
/// This mainly means that this class handels the animation of the player's model
/// (e. i. adjusting the orientation of the applyable bones).
/// </summary>
public class PlayerModelHandler 
{
	/// <summary>
	/// Euler angles, in degrees, of the model relative to the board frame. OnUpdate and
	/// GenerateDeadBody both start from it, and only OnUpdate adds a lean to its x component.
	/// </summary>
	private Vector3 MODEL_EULER_ROT_OFFSET = new Vector3(0, 90, 0);
	/// <summary>
	/// Peak pitch of the neck and spine bones. OnUpdate scales these by the dot product of board
	/// direction and normalized velocity, which lies between -1 and 1 for a unit board direction,
	/// so the pitch ranges from -42 to 42 degrees.
	/// </summary>
	private Vector3 NECK_EULER_ROT_OFFSET = new Vector3(42, 0, 0);
	private Vector3 SPINE_EULER_ROT_OFFSET = new Vector3(42, 0, 0);
	/// <summary>
	/// Reassigned by refreshConstants after each pose write and used by OnUpdate as the base
	/// rotations that the bone tilts are multiplied onto.
	/// </summary>
	private Quaternion NECK_ORIGINAL_ROTATION = Quaternion.identity;
	private Quaternion SPINE_ORIGINAL_ROTATION = Quaternion.identity;						

    private const float MODEL_LEAN_SENSIVITY = 2.0f;							// Determines how fast the model is leaning if turning

    private const float NECK_FLIP_ROTATION_MAX = 50.0f;									// Determines the max. neck rotation if flipping
    private const float SPINE_FLIP_ROTATION_MAX = 50.0f;
    /// <summary>
    /// Added once to the model's local height in the constructor; constructing a second handler on
    /// the same model would add it again.
    /// </summary>
    private const float MODEL_Y_OFFSET = 0.07f;
    /// <summary>
    /// Starts as UNDEFINED and is read by the early-return checks at the top of both pose methods.
    /// </summary>
    private AnimationPose m_currentAnimationPose = AnimationPose.UNDEFINED;                 // The currently characterizing animation pose, as there are a few of them

    /// <summary>
    /// Source of all motion data read here: state, acceleration flag, board direction and up
    /// vector, velocities and position.
    /// </summary>
    private PlayerController m_playerCtrl;
    private GameObject m_playerModel;
    /// <summary>
    /// Bones supplied by the caller; their local rotations are read by refreshConstants and
    /// overwritten by OnUpdate.
    /// </summary>
    private Transform m_playerNeckBone;
    private Transform m_playerSpineBone;
    /// <summary>
    /// The Male_Hips transform, root of the bone chains that the pose methods walk by child index.
    /// </summary>
    private Transform m_rootTransform;

    /// <summary>
    /// Constructor of PlayerModelHandler
    /// </summary>
    public PlayerModelHandler(PlayerController p_playerController, GameObject p_playerModel, Transform p_playerNeckBone, Transform p_playerSpineBone)
    {
        m_playerCtrl = p_playerController;
        m_playerModel = p_playerModel;
        m_playerNeckBone = p_playerNeckBone;
        m_playerSpineBone = p_playerSpineBone;

        // Transform.Find searches relative to the model and yields null if there is no such child.
        // This must run before setAnimationPose_RIDE, which writes through m_rootTransform
        // straight away.
        m_rootTransform = m_playerModel.transform.Find("Male_Hips");

        // Vector3 is a struct, so the position is copied, changed and written back; changing a
        // component of the property directly would not move the model. Example: a local y of 0
        // becomes 0.07.
        Vector3 npos = m_playerModel.transform.localPosition;
        npos.y += MODEL_Y_OFFSET;
        m_playerModel.transform.localPosition = npos;

        // Poses the model before the first OnUpdate; the call also records the neck and spine base
        // rotations.
        setAnimationPose_RIDE();

        // Records the neck and spine local rotations as the base for OnUpdate's tilts.
        refreshConstants();
    }


    /// <summary>
    /// Reads Time.deltaTime, so it belongs in a per-frame update. Order matters: the pose is
    /// written first, refreshing the neck and spine bases, then the model rotation is set, and last
    /// come the bone tilts that build on those bases.
    /// </summary>
    public void OnUpdate()
    {
        // Only the model reference is tested; the controller and both bones must be non-null.
        if (m_playerModel != null)
        {
            // Which animation exactly shall be performed is determined through the current state of the player and possibly further conditions:
            if (m_playerCtrl.IsAccelerating)
            {
                // Accelerating selects the BOMB pose, and any other case falls back to RIDE. Each
                // call first passes through the pose method's early-return check.
                setAnimationPose_BOMB();
            }
            else
            {
                setAnimationPose_RIDE();
            }


            //**********************************************************
            // (1) Adjust the prefab orientation
            //**********************************************************

            Quaternion rotationFromBord = Quaternion.identity;
            // A copy of the offset struct, so changing rotationEulers below leaves
            // MODEL_EULER_ROT_OFFSET unchanged.
            Vector3 rotationEulers = MODEL_EULER_ROT_OFFSET;

            // The lean is computed only in states other than Air and Ground; in those two the
            // model keeps the bare (0, 90, 0) offset.
            if (m_playerCtrl.State != PlayerState.Air && m_playerCtrl.State != PlayerState.Ground)
            {
                // Turns the slide velocity loss of the last frame into a rate per second. Example:
                // a loss of magnitude 0.05 over a 0.02 s frame gives 2.5.
                float xVelocity = m_playerCtrl.LastSlideVLoss.magnitude / Time.deltaTime;

                // Tiny rates leave the lean at zero and skip the cross product below.
                if (xVelocity > 0.00001f)
                {
                    // The cross product of the board's forward and up vectors is the board's
                    // sideways axis. Normalizing keeps only its direction for the sign test.
                    Vector3 xDirection = Vector3.Cross(m_playerCtrl.BordDirection, m_playerCtrl.BordUpVector);
                    Vector3 xDirectionNormalized = xDirection.normalized;

                    // The lean grows by 2 degrees per unit of rate, and its side depends on
                    // whether the loss points along or against the sideways axis. Example: a rate
                    // of 2.5 whose loss points along the axis gives x = 5, so the angles become
                    // (5, 90, 0); against it they become (-5, 90, 0). The size is not clamped.
                    rotationEulers.x += 2.0f * xVelocity * Mathf.Sign(Vector3.Dot(m_playerCtrl.LastSlideVLoss, xDirectionNormalized));
                }
            }




            // Setting eulerAngles on the identity quaternion builds the offset rotation from the
            // angles.
            rotationFromBord.eulerAngles = rotationEulers;
            // Multiplying the board frame on the left applies the offset inside that frame.
            // LookRotation maps forward and up onto BordDirection and BordUpVector, then the lean
            // and the 90 degree yaw turn the model relative to the board.
            rotationFromBord = Quaternion.LookRotation(m_playerCtrl.BordDirection, m_playerCtrl.BordUpVector) * rotationFromBord;

            // Written as a local rotation, so the result is relative to the model's parent
            // transform.
            m_playerModel.transform.localRotation = rotationFromBord;



            //**********************************************************
            // (2) Adjust the neck and spine bone
            //**********************************************************
            Quaternion rotationFlipNeck = Quaternion.identity;
            Quaternion rotationFlipSpine = Quaternion.identity;

            // Yaw added to the neck when the board's up vector points downward; with up.y at 0 or
            // above it is 0. Example: up.y = -0.5 gives -max(0, 25) = -25 degrees, and up.y = -1
            // gives the full -50.
            float neckFlip = -Mathf.Max(0, -NECK_FLIP_ROTATION_MAX * m_playerCtrl.BordUpVector.y);           // To avoid pthological cases
            // Same formula with SPINE_FLIP_ROTATION_MAX, which is also 50.
            float spineFlip = -Mathf.Max(0, -SPINE_FLIP_ROTATION_MAX * m_playerCtrl.BordUpVector.y);

            // Pitch scales with the cosine between board direction and velocity. Moving straight
            // along the board gives 42 degrees, sideways gives 0 and backwards gives -42. For a
            // zero velocity Unity's normalized vector is zero, so the pitch is 0.
            rotationFlipNeck.eulerAngles = NECK_EULER_ROT_OFFSET * Vector3.Dot(m_playerCtrl.BordDirection, m_playerCtrl.Velocity.normalized) + new Vector3(0, neckFlip, 0);
            rotationFlipSpine.eulerAngles = SPINE_EULER_ROT_OFFSET * Vector3.Dot(m_playerCtrl.BordDirection, m_playerCtrl.Velocity.normalized) + new Vector3(0, spineFlip, 0);

            // The tilt is multiplied on the right, so it acts in the bone's own posed frame rather
            // than in the parent's frame.
            m_playerNeckBone.localRotation = NECK_ORIGINAL_ROTATION * rotationFlipNeck;
            m_playerSpineBone.localRotation = SPINE_ORIGINAL_ROTATION * rotationFlipSpine;
        }
    }

    /// <summary>
    /// This method generates the dead body of the player, when he's hitting a wall.
    /// </summary>
    public GameObject GenerateDeadBody(GameObject pDeadPlayerPrefab)
    {
        // Builds the same board-aligned rotation as OnUpdate, but from the bare offset with no
        // lean.
        Quaternion rotationFromBord = Quaternion.identity;
        Vector3 rotationEulers = MODEL_EULER_ROT_OFFSET;                                    // Intrinsic offset of the prefab

        rotationFromBord.eulerAngles = rotationEulers;
        rotationFromBord = Quaternion.LookRotation(m_playerCtrl.BordDirection, m_playerCtrl.BordUpVector) * rotationFromBord;

        // The instance is created without a parent, so its root transform has none; the copy loop
        // below relies on that to skip the root.
        GameObject deadBodyInstance = (GameObject)GameObject.Instantiate(pDeadPlayerPrefab, m_playerCtrl.Position, rotationFromBord);

        // Each active rigidbody in the new hierarchy, root included, takes last frame's velocity,
        // so the body keeps moving the way the player was moving.
        Rigidbody[] deadBodyRigidbodies = deadBodyInstance.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody body in deadBodyRigidbodies)
        {
            body.velocity = m_playerCtrl.LastFrameVelocity;
        }

        // Both arrays include their root object, and bones are matched between them by name only.
        Transform[] oldTransforms = this.m_playerModel.GetComponentsInChildren<Transform>();
        Transform[] newTransforms = deadBodyInstance.GetComponentsInChildren<Transform>();

        // Nested scan: each new transform searches the old array from the start, so the cost grows
        // with the product of the two bone counts.
        foreach (Transform transform in newTransforms)
        {
            for (int i = 0; i < oldTransforms.Length; i++)
            { 
                // Skips the instance root, which has no parent, and every direct child of a
                // transform named Male_Head; those keep the prefab's local pose under their copied
                // parent. Otherwise the first live transform with the same name wins, so duplicate
                // names all take the first match's pose.
                if (transform.parent != null && transform.parent.name != "Male_Head" && transform.name == oldTransforms[i].name)
                {
                    // World-space values are copied, so each bone lands where the live bone is,
                    // even though the new root was placed separately.
                    transform.position = oldTransforms[i].position;
                    transform.rotation = oldTransforms[i].rotation;
   
                    // Setting i to the length ends the inner loop after the first match, like a
                    // break.
                    i = oldTransforms.Length;                                                    
                }     
            }
        }



        // Global quality flag from the menu. In low quality the new body goes through the
        // low-quality utility before it is returned.
        if (GUIMainMenu.IsLowQuallity)
        {
            UtilityGameObject.SetObjectToLowQuallity(deadBodyInstance);
        }                                                

        // The caller receives the instance, and nothing here keeps a reference to it.
        return deadBodyInstance;
    }


    //**************************************************************
    // PRIVATE METHODS
    //**************************************************************

    /// <summary>
    /// Used to refresh some constants through a reasonable point in time
    /// </summary>
    private void refreshConstants()
    {
        // Snapshots the bones' current local rotations. It is called at the end of both pose
        // methods and in the constructor, so the stored bases follow the pose that was last
        // written.
        NECK_ORIGINAL_ROTATION = m_playerNeckBone.localRotation;
        SPINE_ORIGINAL_ROTATION = m_playerSpineBone.localRotation;
    }

    /// <summary>
    /// This animation pose has mr.snowman sitting on the board, preparing for turning
    /// (It is the default animation pose when flying in the air, too)
    /// </summary>
    private void setAnimationPose_RIDE()
    {
        // Break if this pose is already adopted
        if (m_currentAnimationPose == AnimationPose.RIDE)
        {
            // Returns without writing anything when the stored pose already equals RIDE; the
            // stored bases are then left as they are too.
            return;
        }

        // Every value below is a fixed local position or Euler angle. The bones are reached by
        // GetChild index from Male_Hips, so the pose depends on the model's child order, and an
        // index beyond the child count makes GetChild throw.
        m_rootTransform.localPosition = new Vector3(0.0001163483f, 0.4965744f, -0.06249046f);
        m_rootTransform.localEulerAngles = new Vector3(0f, 0f, 270f);

        // Spine r.
        Transform transform02 = m_rootTransform.GetChild(0);
        // Local positions are written as well as rotations, so the pose moves bones as well as
        // turning them.
        transform02.localPosition = new Vector3(-0.0519638f, -0.08099176f, -0.1019573f);
        transform02.localEulerAngles = new Vector3(61.37131f, 238.396f, 98.26143f);

        Transform transform03 = transform02.GetChild(0);
        transform03.localPosition = new Vector3(-0.3599291f, -0.06170914f, 8.564442e-06f);
        transform03.localEulerAngles = new Vector3(3.51239e-05f, -1.20264e-05f, 292.7144f);

        Transform transform04 = transform03.GetChild(0);
        transform04.localPosition = new Vector3(-0.3069766f, 0.003254587f, 0.006858371f);
        transform04.localEulerAngles = new Vector3(4.699692f, 342.3479f, 89.76962f);

        Transform transform05 = transform04.GetChild(0);
        // transform05 and transform09 get the same values in both pose methods.
        transform05.localPosition = new Vector3(-0.1731402f, -1.374632e-06f, 4.470348e-08f);
        transform05.localEulerAngles = new Vector3(5.92632e-05f, 0f, 24.36621f);

        // Spine l.
        Transform transform06 = m_rootTransform.GetChild(1);
        transform06.localPosition = new Vector3(-0.05222322f, 0.03781128f, -0.03040886f);
        transform06.localEulerAngles = new Vector3(299.3745f, 226.8012f, 276.6174f);

        Transform transform07 = transform06.GetChild(0);
        transform07.localPosition = new Vector3(-0.3169411f, 0.06002069f, -3.310794e-06f);
        transform07.localEulerAngles = new Vector3(0f, 0f, 72.82551f);

        Transform transform08 = transform07.GetChild(0);
        transform08.localPosition = new Vector3(-0.3174539f, -0.002406064f, 0.006671557f);
        transform08.localEulerAngles = new Vector3(353.5867f, 345.1352f, 263.2332f);

        Transform transform09 = transform08.GetChild(0);
        transform09.localPosition = new Vector3(-0.1731401f, 1.363456e-06f, -7.450581e-09f);
        transform09.localEulerAngles = new Vector3(-5.99859e-05f, 0f, 335.6338f);

        // Neck
        Transform transform10 = m_rootTransform.GetChild(2);
        transform10.localPosition = new Vector3(-0.05744934f, -0.01450349f, -0.0781765f);
        transform10.localEulerAngles = new Vector3(3.640737f, 23.18888f, 359.2206f);

        Transform transform11 = transform10.GetChild(0);
        transform11.localPosition = new Vector3(-0.1276673f, 3.637979e-11f, -1.490116e-08f);
        transform11.localEulerAngles = new Vector3(0f, 359.1924f, 0f);

        Transform transform12 = transform11.GetChild(0);
        transform12.localPosition = new Vector3(-0.1149184f, 2.910383e-11f, 0f);
        transform12.localEulerAngles = new Vector3(0f, 358.778f, 0f);

        Transform transform13 = transform12.GetChild(0);
        transform13.localPosition = new Vector3(-0.1655487f, -0.02998226f, 0.1070656f);
        transform13.localEulerAngles = new Vector3(25.73686f, 349.4267f, 71.10576f);

        Transform transform14 = transform13.GetChild(0);
        transform14.localPosition = new Vector3(-0.1855884f, -0.02112725f, 0.005035155f);
        transform14.localEulerAngles = new Vector3(359.4897f, 24.65323f, 61.10508f);

        Transform transform15 = transform14.GetChild(0);
        transform15.localPosition = new Vector3(-0.2090088f, 0.003687689f, -0.03085312f);
        transform15.localEulerAngles = new Vector3(359.9843f, 85.77341f, 26.40867f);

        Transform transform16 = transform15.GetChild(0);
        transform16.localPosition = new Vector3(-0.2662444f, 0f, -1.192093e-07f);
        transform16.localEulerAngles = new Vector3(358.4114f, 352.1895f, 349.7687f);

        // Five children of transform16 are posed, each with one posed child of its own, except
        // index 4, whose chain is two deep.
        Transform transform171 = transform16.GetChild(0);
        transform171.localPosition = new Vector3(-0.08181554f, -0.01204133f, 0.02999806f);
        transform171.localEulerAngles = new Vector3(280.2454f, 296.7028f, 70.42023f);

        Transform transform18 = transform171.GetChild(0);
        transform18.localPosition = new Vector3(-0.03698981f, -1.490116e-08f, 0f);
        transform18.localEulerAngles = new Vector3(359.9145f, 356.1723f, 359.2324f);

        // Hang.arm.r
        Transform transform181 = transform16.GetChild(1);
        transform181.localPosition = new Vector3(-0.08242205f, -0.006685495f, 0.00714761f);
        transform181.localEulerAngles = new Vector3(279.5247f, 260.2328f, 99.20233f);

        Transform transform19 = transform181.GetChild(0);
        transform19.localPosition = new Vector3(-0.04062366f, -1.396984e-08f, 2.384186e-07f);
        transform19.localEulerAngles = new Vector3(359.7976f, 353.7986f, 359.486f);

        Transform transform201 = transform16.GetChild(2);
        transform201.localPosition = new Vector3(-0.07006621f, -0.01011074f, -0.03599965f);
        transform201.localEulerAngles = new Vector3(282.179f, 249.4109f, 107.0145f);

        Transform transform21 = transform201.GetChild(0);
        transform21.localPosition = new Vector3(-0.03542989f, -9.26666e-08f, 0f);
        transform21.localEulerAngles = new Vector3(359.72f, 355.4114f, 359.4705f);

        Transform transform211 = transform16.GetChild(3);
        transform211.localPosition = new Vector3(-0.07574546f, -0.007167697f, -0.01563078f);
        transform211.localEulerAngles = new Vector3(278.2359f, 261.7669f, 98.19352f);

        Transform transform22 = transform211.GetChild(0);
        transform22.localPosition = new Vector3(-0.04465726f, -4.470348e-08f, 0f);
        transform22.localEulerAngles = new Vector3(359.798f, 355.7788f, 359.5053f);

        // Hang.arm.l
        Transform transform221 = transform16.GetChild(4);
        transform221.localPosition = new Vector3(-0.0154092f, -0.0234139f, 0.03159124f);
        transform221.localEulerAngles = new Vector3(299.0878f, 356.7689f, 47.75141f);

        Transform transform23 = transform221.GetChild(0);
        transform23.localPosition = new Vector3(-0.03487182f, 1.490116e-07f, 0f);
        transform23.localEulerAngles = new Vector3(356.8419f, 356.2955f, 340.9843f);

        Transform transform24 = transform23.GetChild(0);
        transform24.localPosition = new Vector3(-0.02966973f, -3.278255e-07f, 1.788139e-07f);
        transform24.localEulerAngles = new Vector3(351.7755f, 9.602502f, 351.0843f);

        // And now the feet
        Transform transform241 = transform12.GetChild(1);
        // transform12 has three posed children: index 0 leads to the chain above, index 1 to this
        // chain and index 2 to the chain further down.
        transform241.localPosition = new Vector3(-0.2865677f, 2.948223e-07f, 0.02992113f);
        transform241.localEulerAngles = new Vector3(-8.648646e-05f, 353.6558f, 0f);

        Transform transform25 = transform241.GetChild(0);
        transform25.localPosition = new Vector3(-0.105352f, 1.455192e-11f, 0f);
        transform25.localEulerAngles = new Vector3(-8.206209e-05f, 356.7297f, 0f);

        Transform transform26 = transform25.GetChild(0);
        // The eleven children of transform25, indices 0 to 10, get the same values in both pose
        // methods. Each method writes its own literals, so editing one method leaves the other
        // pose unchanged.
        transform26.localPosition = new Vector3(-0.051983f, -0.06288889f, 0.1294011f);
        transform26.localEulerAngles = new Vector3(74.99981f, 173.2736f, 90.00018f);

        Transform transform27 = transform25.GetChild(1);
        transform27.localPosition = new Vector3(-0.05198312f, 0.06311112f, 0.1294015f);
        transform27.localEulerAngles = new Vector3(284.9998f, 173.2734f, 270f);

        Transform transform28 = transform25.GetChild(2);
        transform28.localPosition = new Vector3(-0.1233443f, -0.0656805f, 0.1244268f);
        transform28.localEulerAngles = new Vector3(74.99981f, 173.2736f, 90.00018f);

        Transform transform29 = transform25.GetChild(3);
        transform29.localPosition = new Vector3(-0.1233445f, 0.0659027f, 0.1244272f);
        transform29.localEulerAngles = new Vector3(284.9998f, 173.2734f, 270f);

        Transform transform30 = transform25.GetChild(4);
        transform30.localPosition = new Vector3(-0.08440065f, -0.05317605f, 0.08694199f);
        transform30.localEulerAngles = new Vector3(270f, 85.20929f, 0f);

        Transform transform31 = transform25.GetChild(5);
        transform31.localPosition = new Vector3(-0.08440065f, -0.05317605f, 0.08694199f);
        transform31.localEulerAngles = new Vector3(270f, 64.9615f, 0f);

        Transform transform32 = transform25.GetChild(6);
        transform32.localPosition = new Vector3(-0.08440077f, 0.0536589f, 0.08694223f);
        transform32.localEulerAngles = new Vector3(270f, 64.9615f, 0f);

        Transform transform33 = transform25.GetChild(7);
        transform33.localPosition = new Vector3(-0.08440077f, 0.0536589f, 0.08694223f);
        transform33.localEulerAngles = new Vector3(270f, 85.20929f, 0f);

        Transform transform34 = transform25.GetChild(8);
        transform34.localPosition = new Vector3(-0.01908016f, -0.00011646f, 0.03513908f);
        transform34.localEulerAngles = new Vector3(270f, 110.0304f, 0f);

        Transform transform35 = transform25.GetChild(9);
        transform35.localPosition = new Vector3(-0.009841084f, -0.05202982f, 0.1304652f);
        transform35.localEulerAngles = new Vector3(79.99979f, 173.2735f, 90.00011f);

        Transform transform36 = transform25.GetChild(10);
        transform36.localPosition = new Vector3(-0.009841084f, 0.05225205f, 0.1304656f);
        transform36.localEulerAngles = new Vector3(279.9998f, 173.2734f, 270f);

        // And now the left foot
        // Hip
        Transform transform37 = transform12.GetChild(2);
        // Third child of transform12; its chain ends at transform40, whose five children are posed
        // the same way as transform16's.
        transform37.localPosition = new Vector3(-0.1655487f, 0.02978026f, 0.1070657f);
        transform37.localEulerAngles = new Vector3(334.2632f, 349.4266f, 288.8942f);

        Transform transform38 = transform37.GetChild(0);
        transform38.localPosition = new Vector3(-0.1750684f, -3.576279e-07f, -1.490116e-08f);
        transform38.localEulerAngles = new Vector3(0.5102116f, 24.65324f, 298.8949f);

        Transform transform39 = transform38.GetChild(0);
        transform39.localPosition = new Vector3(-0.1856897f, -0.04036146f, -0.02374403f);
        transform39.localEulerAngles = new Vector3(32.32269f, 7.054611f, 300.0829f);
     
        Transform transform40 = transform39.GetChild(0);
        transform40.localPosition = new Vector3(-0.2662443f, 0f, 1.043081e-07f);
        transform40.localEulerAngles = new Vector3(1.588633f, 352.1895f, 10.23131f);

        Transform transform41 = transform40.GetChild(0);
        transform41.localPosition = new Vector3(-0.08181551f, 0.01204133f, 0.02999806f);
        transform41.localEulerAngles = new Vector3(79.75455f, 296.7026f, 289.5796f);

        Transform transform42 = transform41.GetChild(0);
        transform42.localPosition = new Vector3(-0.03698975f, 0f, 0f);
        transform42.localEulerAngles = new Vector3(0.08550654f, 356.1723f, 0.767619f);

        Transform transform43 = transform40.GetChild(1);
        transform43.localPosition = new Vector3(-0.08242214f, 0.006685615f, 0.007147608f);
        transform43.localEulerAngles = new Vector3(80.47527f, 260.2328f, 260.7976f);

        Transform transform44 = transform43.GetChild(0);
        transform44.localPosition = new Vector3(-0.04062346f, 5.587935e-09f, 0f);
        transform44.localEulerAngles = new Vector3(0.2023709f, 353.7986f, 0.5139498f);

        Transform transform45 = transform40.GetChild(2);
        transform45.localPosition = new Vector3(-0.07006618f, 0.01011074f, -0.0359996f);
        transform45.localEulerAngles = new Vector3(77.82101f, 249.4108f, 252.9854f);

        Transform transform46 = transform45.GetChild(0);
        transform46.localPosition = new Vector3(-0.0354301f, 1.396984e-09f, 0f);
        transform46.localEulerAngles = new Vector3(0.2800091f, 355.4114f, 0.5295367f);

        Transform transform47 = transform40.GetChild(3);
        transform47.localPosition = new Vector3(-0.07574543f, 0.007167697f, -0.01563078f);
        transform47.localEulerAngles = new Vector3(81.76409f, 261.7672f, 261.8066f);

        Transform transform48 = transform47.GetChild(0);
        transform48.localPosition = new Vector3(-0.04465714f, -5.587935e-09f, 0f);
        transform48.localEulerAngles = new Vector3(0.2019683f, 355.7788f, 0.4947291f);

        Transform transform49 = transform40.GetChild(4);
        transform49.localPosition = new Vector3(-0.01540938f, 0.02341378f, 0.03159124f);
        transform49.localEulerAngles = new Vector3(60.91214f, 356.7688f, 312.2485f);

        Transform transform50 = transform49.GetChild(0);
        transform50.localPosition = new Vector3(-0.03487167f, 0f, 5.960464e-08f);
        transform50.localEulerAngles = new Vector3(3.158022f, 356.2955f, 19.01573f);

        Transform transform51 = transform50.GetChild(0);
        transform51.localPosition = new Vector3(-0.02966979f, 2.682209e-07f, 5.960464e-08f);
        transform51.localEulerAngles = new Vector3(8.224443f, 9.602464f, 8.915687f);

        // Stores the newly written neck and spine rotations as OnUpdate's tilt bases; without this
        // call the tilts would build on the previously stored bases.
        refreshConstants();
    }

    /// <summary>
    /// Writes the BOMB pose, which OnUpdate selects while the controller is accelerating. It walks
    /// the same child indices as setAnimationPose_RIDE, with different values for part of the
    /// bones.
    /// </summary>
    private void setAnimationPose_BOMB()
    {
        // Break if this pose is already adopted
        if (m_currentAnimationPose == AnimationPose.BOMB)
        {
            // Same early-return check as in the RIDE pose, here against BOMB.
            return;
		}

        // Differs from RIDE only in the hip height and depth; the root Euler angles are the same.
        m_rootTransform.localPosition = new Vector3(0.0001163483f, 0.4592679f, -0.1624415f);
        m_rootTransform.localEulerAngles = new Vector3(0f, 0f, 270f);

        // Spine r.
        Transform transform02 = m_rootTransform.GetChild(0);
        transform02.localPosition = new Vector3(-0.02763634f, -0.121905f, -0.1034642f);
        transform02.localEulerAngles = new Vector3(65.98645f, 197.0588f, 77.69342f);

        Transform transform03 = transform02.GetChild(0);
        transform03.localPosition = new Vector3(-0.4532602f, -0.06638948f, -0.06617809f);
        transform03.localEulerAngles = new Vector3(21.09027f, -4.151806f, 260.3718f);

        Transform transform04 = transform03.GetChild(0);
        transform04.localPosition = new Vector3(-0.337136f, -0.01235147f, 0.03348542f);
        transform04.localEulerAngles = new Vector3(4.168167f, 342.8992f, 107.9977f);

        Transform transform05 = transform04.GetChild(0);
        transform05.localPosition = new Vector3(-0.1731402f, -1.374632e-06f, 4.470348e-08f);
        transform05.localEulerAngles = new Vector3(5.92632e-05f, 0f, 24.36621f);

        // Spine l.
        Transform transform06 = m_rootTransform.GetChild(1);
        transform06.localPosition = new Vector3(-0.0135522f, 0.05392412f, -0.03608108f);
        transform06.localEulerAngles = new Vector3(297.9494f, 197.4603f, 284.3966f);

        Transform transform07 = transform06.GetChild(0);
        transform07.localPosition = new Vector3(-0.4247527f, 0.06661678f, -0.06071059f);
        transform07.localEulerAngles = new Vector3(-17.88733f, -3.223434f, 106.3335f);

        Transform transform08 = transform07.GetChild(0);
        transform08.localPosition = new Vector3(-0.3366685f, 0.00242742f, 0.002016369f);
        transform08.localEulerAngles = new Vector3(350.9696f, 339.7307f, 250.5099f);

        Transform transform09 = transform08.GetChild(0);
        transform09.localPosition = new Vector3(-0.1731401f, 1.363456e-06f, -7.450581e-09f);
        transform09.localEulerAngles = new Vector3(-5.99859e-05f, 0f, 335.6338f);

        // Neck
        Transform transform10 = m_rootTransform.GetChild(2);
        transform10.localPosition = new Vector3(-0.06965471f, -0.0145035f, -0.1194938f);
        transform10.localEulerAngles = new Vector3(3.640737f, 31.25931f, 359.2206f);

        Transform transform11 = transform10.GetChild(0);
        transform11.localPosition = new Vector3(-0.1175701f, -0.0007241292f, -0.01353798f);
        // Angles above 360 or below 0, here and further down, work because the setter converts
        // them to a quaternion, so 366.1167 acts as 6.1167.
        transform11.localEulerAngles = new Vector3(-0.07366943f, 366.1167f, -0.4442139f);

        Transform transform12 = transform11.GetChild(0);
        transform12.localPosition = new Vector3(-0.13765f, -0.001438243f, -0.01747596f);
        transform12.localEulerAngles = new Vector3(-0.1117554f, 371.8983f, -0.8444824f);

        Transform transform13 = transform12.GetChild(0);
        transform13.localPosition = new Vector3(-0.1976854f, -0.03055244f, 0.1061026f);
        transform13.localEulerAngles = new Vector3(26.47316f, 329.8514f, 72.3006f);

        Transform transform14 = transform13.GetChild(0);
        transform14.localPosition = new Vector3(-0.1690089f, 0.003721609f, 0.0486539f);
        transform14.localEulerAngles = new Vector3(373.6563f, 29.17145f, 60.14904f);

        Transform transform15 = transform14.GetChild(0);
        transform15.localPosition = new Vector3(-0.2090088f, 0.003687689f, -0.03085312f);
        transform15.localEulerAngles = new Vector3(359.9843f, 85.77341f, 26.40867f);

        Transform transform16 = transform15.GetChild(0);
        transform16.localPosition = new Vector3(-0.2662444f, 0f, -1.192093e-07f);
        transform16.localEulerAngles = new Vector3(358.4114f, 352.1895f, 349.7687f);

        Transform transform171 = transform16.GetChild(0);
        transform171.localPosition = new Vector3(-0.08471072f, -0.02391786f, 0.02806462f);
        transform171.localEulerAngles = new Vector3(349.7911f, 254.5461f, 112.0302f);

        Transform transform18 = transform171.GetChild(0);
        transform18.localPosition = new Vector3(-0.04285496f, 0.002915735f, 0.008796427f);
        transform18.localEulerAngles = new Vector3(344.2168f, 244.2109f, 394.1169f);

        // Hang.arm.r
        Transform transform181 = transform16.GetChild(1);
        transform181.localPosition = new Vector3(-0.08308464f, -0.0290655f, 0.005214478f);
        transform181.localEulerAngles = new Vector3(351.6835f, 248.5672f, 105.8112f);

        Transform transform19 = transform181.GetChild(0);
        transform19.localPosition = new Vector3(-0.03625961f, -0.000742438f, -0.007951898f);
        transform19.localEulerAngles = new Vector3(342.665f, 241.2777f, 380.1033f);

        Transform transform201 = transform16.GetChild(2);
        transform201.localPosition = new Vector3(-0.06298643f, -0.03060332f, -0.03503861f);
        transform201.localEulerAngles = new Vector3(354.3758f, 246.5838f, 103.232f);

        Transform transform21 = transform201.GetChild(0);
        transform21.localPosition = new Vector3(-0.02832153f, -0.002267274f, 0.006419972f);
        transform21.localEulerAngles = new Vector3(341.3282f, 243.1407f, 374.1758f);

        Transform transform211 = transform16.GetChild(3);
        transform211.localPosition = new Vector3(-0.07358285f, -0.02933358f, -0.01654503f);
        transform211.localEulerAngles = new Vector3(350.3751f, 248.6378f, 106.3073f);

        Transform transform22 = transform211.GetChild(0);
        transform22.localPosition = new Vector3(-0.03383519f, -0.002568212f, -0.009603338f);
        transform22.localEulerAngles = new Vector3(341.7238f, 243.1784f, 380.2266f);

        // Hang.arm.l
        Transform transform221 = transform16.GetChild(4);
        transform221.localPosition = new Vector3(-0.0499294f, 0.03364204f, 0.02358762f);
        transform221.localEulerAngles = new Vector3(338.0307f, 278.0807f, 140.5016f);

        Transform transform23 = transform221.GetChild(0);
        transform23.localPosition = new Vector3(-0.03487182f, 1.490116e-07f, 0f);
        transform23.localEulerAngles = new Vector3(356.8419f, 356.2955f, 340.9843f);

        Transform transform24 = transform23.GetChild(0);
        transform24.localPosition = new Vector3(-0.02966973f, -3.278255e-07f, 1.788139e-07f);
        transform24.localEulerAngles = new Vector3(351.7755f, 9.602502f, 351.0843f);

        // And now the feet
        Transform transform241 = transform12.GetChild(1);
        transform241.localPosition = new Vector3(-0.2865677f, 2.948223e-07f, 0.02992113f);
        transform241.localEulerAngles = new Vector3(-8.648646e-05f, 353.6558f, 0f);

        Transform transform25 = transform241.GetChild(0);
        transform25.localPosition = new Vector3(-0.105352f, 1.455192e-11f, 0f);
        transform25.localEulerAngles = new Vector3(-8.206209e-05f, 356.7297f, 0f);

        Transform transform26 = transform25.GetChild(0);
        transform26.localPosition = new Vector3(-0.051983f, -0.06288889f, 0.1294011f);
        transform26.localEulerAngles = new Vector3(74.99981f, 173.2736f, 90.00018f);

        Transform transform27 = transform25.GetChild(1);
        transform27.localPosition = new Vector3(-0.05198312f, 0.06311112f, 0.1294015f);
        transform27.localEulerAngles = new Vector3(284.9998f, 173.2734f, 270f);

        Transform transform28 = transform25.GetChild(2);
        transform28.localPosition = new Vector3(-0.1233443f, -0.0656805f, 0.1244268f);
        transform28.localEulerAngles = new Vector3(74.99981f, 173.2736f, 90.00018f);

        Transform transform29 = transform25.GetChild(3);
        transform29.localPosition = new Vector3(-0.1233445f, 0.0659027f, 0.1244272f);
        transform29.localEulerAngles = new Vector3(284.9998f, 173.2734f, 270f);

        Transform transform30 = transform25.GetChild(4);
        transform30.localPosition = new Vector3(-0.08440065f, -0.05317605f, 0.08694199f);
        transform30.localEulerAngles = new Vector3(270f, 85.20929f, 0f);

        Transform transform31 = transform25.GetChild(5);
        transform31.localPosition = new Vector3(-0.08440065f, -0.05317605f, 0.08694199f);
        transform31.localEulerAngles = new Vector3(270f, 64.9615f, 0f);

        Transform transform32 = transform25.GetChild(6);
        transform32.localPosition = new Vector3(-0.08440077f, 0.0536589f, 0.08694223f);
        transform32.localEulerAngles = new Vector3(270f, 64.9615f, 0f);

        Transform transform33 = transform25.GetChild(7);
        transform33.localPosition = new Vector3(-0.08440077f, 0.0536589f, 0.08694223f);
        transform33.localEulerAngles = new Vector3(270f, 85.20929f, 0f);

        Transform transform34 = transform25.GetChild(8);
        transform34.localPosition = new Vector3(-0.01908016f, -0.00011646f, 0.03513908f);
        transform34.localEulerAngles = new Vector3(270f, 110.0304f, 0f);

        Transform transform35 = transform25.GetChild(9);
        transform35.localPosition = new Vector3(-0.009841084f, -0.05202982f, 0.1304652f);
        transform35.localEulerAngles = new Vector3(79.99979f, 173.2735f, 90.00011f);

        Transform transform36 = transform25.GetChild(10);
        transform36.localPosition = new Vector3(-0.009841084f, 0.05225205f, 0.1304656f);
        transform36.localEulerAngles = new Vector3(279.9998f, 173.2734f, 270f);

        // And now the left foot
        // Hip
        Transform transform37 = transform12.GetChild(2);
        transform37.localPosition = new Vector3(-0.1655487f, 0.02978026f, 0.1070657f);
        transform37.localEulerAngles = new Vector3(334.2632f, 349.4266f, 288.8942f);

        Transform transform38 = transform37.GetChild(0);
        transform38.localPosition = new Vector3(-0.1750684f, -3.576279e-07f, -1.490116e-08f);
        transform38.localEulerAngles = new Vector3(0.5102116f, 24.65324f, 298.8949f);

        Transform transform39 = transform38.GetChild(0);
        // From here on, the chain under transform38 takes values specific to BOMB, while
        // transform37 and transform38 match the RIDE pose.
        transform39.localPosition = new Vector3(-0.2169112f, -0.0299884f, -0.01750253f);
        transform39.localEulerAngles = new Vector3(55.41535f, 46.36594f, 317.4255f);

        Transform transform40 = transform39.GetChild(0);
        transform40.localPosition = new Vector3(-0.2662443f, 0f, 1.043081e-07f);
        transform40.localEulerAngles = new Vector3(1.588633f, 352.1895f, 10.23131f);

        Transform transform41 = transform40.GetChild(0);
        transform41.localPosition = new Vector3(-0.1270363f, 0.01157072f, 0.01565193f);
        transform41.localEulerAngles = new Vector3(-38.89494f, 243.2026f, 259.334f);

        Transform transform42 = transform41.GetChild(0);
        transform42.localPosition = new Vector3(-0.03972635f, -0.001038115f, 0.004786303f);
        transform42.localEulerAngles = new Vector3(16.65071f, 315.6988f, -4.92983f);

        Transform transform43 = transform40.GetChild(1);
        transform43.localPosition = new Vector3(-0.118304f, 0.01482854f, -0.005899343f);
        transform43.localEulerAngles = new Vector3(-39.26352f, 235.2315f, 271.546f);

        Transform transform44 = transform43.GetChild(0);
        transform44.localPosition = new Vector3(-0.04188805f, -0.0009643021f, -0.003892835f);
        transform44.localEulerAngles = new Vector3(13.97221f, 312.7287f, 0.1466403f);

        Transform transform45 = transform40.GetChild(2);
        transform45.localPosition = new Vector3(-0.09757756f, 0.002526545f, -0.04391865f);
        transform45.localEulerAngles = new Vector3(-41.18613f, 231.6615f, 276.6723f);

        Transform transform46 = transform45.GetChild(0);
        transform46.localPosition = new Vector3(-0.0294676f, 0.001711825f, 0.0006810499f);
        transform46.localEulerAngles = new Vector3(13.06951f, 314.3643f, 2.547817f);

        Transform transform47 = transform40.GetChild(3);
        transform47.localPosition = new Vector3(-0.1083949f, 0.008860949f, -0.02663231f);
        transform47.localEulerAngles = new Vector3(-38.03399f, 235.8115f, 270.6767f);

        Transform transform48 = transform47.GetChild(0);
        transform48.localPosition = new Vector3(-0.04255497f, -0.0002200085f, -0.006071318f);
        transform48.localEulerAngles = new Vector3(14.17173f, 314.8185f, 0.499032f);

        Transform transform49 = transform40.GetChild(4);
        transform49.localPosition = new Vector3(-0.01540938f, 0.02341378f, 0.03159124f);
        transform49.localEulerAngles = new Vector3(60.91214f, 356.7688f, 312.2485f);

        Transform transform50 = transform49.GetChild(0);
        transform50.localPosition = new Vector3(-0.03487167f, 0f, 5.960464e-08f);
        transform50.localEulerAngles = new Vector3(3.158022f, 356.2955f, 19.01573f);

        Transform transform51 = transform50.GetChild(0);
        transform51.localPosition = new Vector3(-0.02966979f, 2.682209e-07f, 5.960464e-08f);
        transform51.localEulerAngles = new Vector3(8.224443f, 9.602464f, 8.915687f);

        // As in the RIDE pose, the neck and spine bases are refreshed after the writes.
        refreshConstants();
    }

    //**************************************************************
    // PRIVATE SUBSTRUCTURES
    //**************************************************************

    /// <summary>
    /// Determines which part of the animation has been performed, respectively shall be performed
    /// </summary>
    private enum AnimationPose
    {
        /// <summary>
        /// Initial value of m_currentAnimationPose; it matches neither of the pose checks.
        /// </summary>
        UNDEFINED,
        /// <summary>
        /// Compared against by setAnimationPose_RIDE.
        /// </summary>
        RIDE,
        /// <summary>
        /// Compared against by setAnimationPose_BOMB.
        /// </summary>
        BOMB
    }

	
}
