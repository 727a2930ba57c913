/*
 * Tears a limb off a ragdoll when its joint snaps, when it stretches too far, or on request for a
 * head. The break notifies ancestors, snaps the limb back and scales it to zero, and strips the
 * physics and skid effects below it. It then enables blood across the whole body and spawns a gore
 * burst that is removed after 12 seconds.
 */
using UnityEngine;

public class PlayerDeadGutsFX : MonoBehaviour
{

    Vector3 m_relaxedStartLocalPos;
    float m_relaxedStartLength;
    public float BreakForce = 25f;

    public void Break()
    {
        // Only a head breaks on request; for other limbs this call does nothing.
        if (transform.name.Contains("Head"))
        {
            OnJointBreak(0.0f);
            return;
        }
    }

    void Start()
    {
        m_relaxedStartLocalPos = transform.localPosition;
        m_relaxedStartLength = m_relaxedStartLocalPos.magnitude;

        CharacterJoint joint = GetComponent<CharacterJoint>();
        if (joint)
        {
            joint.breakForce = BreakForce;
      }
  }

  void Update()
  {
      // Distance is measured from the parent's origin, so a start length of 0.5 breaks once it
      // passes 1.5.
      if (m_relaxedStartLength+1 < transform.localPosition.magnitude)
          OnJointBreak(0);
  }

  void OnJointBreak(float breakForce)
  {
      gameObject.SendMessageUpwards("OnPlayerHitHard");

      transform.localPosition = m_relaxedStartLocalPos;
      transform.localScale = Vector3.zero;

      foreach (Joint j in GetComponentsInChildren<Joint>())
          Destroy(j);

      foreach (Rigidbody rb in GetComponentsInChildren<Rigidbody>())
          Destroy(rb);

      foreach (BloodSkidEffect e in GetComponentsInChildren<BloodSkidEffect>())
          Destroy(e);

      foreach (BloodFlowScript s in transform.root.GetComponentsInChildren<BloodFlowScript>(false))
          s.enabled = true;

      foreach (BloodSkidEffect s in transform.root.GetComponentsInChildren<BloodSkidEffect>(false))
          s.DoDraw = true;


      GameObject g = (GameObject)GameObject.Instantiate(Resources.Load("Effects/GutsFX"), transform.position, Quaternion.identity);
      g.transform.parent = transform.parent;

      GameObject.Destroy(g, 12.0f);
  }

}
