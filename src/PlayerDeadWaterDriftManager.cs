/*
 * Makes a dead body float at the height of the object tagged Water, which Start records along with
 * the body's rigidbodies, removing this component if no such object exists. Each frame, parts
 * below the surface get depth-scaled lift, random jitter and heavy drag, and parts above get no
 * drag. The first part to go under triggers one splash and one sound, both scaled by its vertical
 * speed.
 */
using UnityEngine;

public class PlayerDeadWaterDriftManager : MonoBehaviour
{
    float m_waterHeight;
    Rigidbody[] m_bodies;
    bool m_isSoundPlayed;
    float LIFT = 20.0f;
    bool m_splashDone;

    public AudioClip WaterSplashSounds;

    void Start()
    {
        GameObject water = GameObject.FindWithTag("Water");
        if (water)
        {
            m_waterHeight = water.transform.position.y;

            m_bodies = GetComponentsInChildren<Rigidbody>();
        }
        else
        {
            enabled = false; // Destroy waits for the frame's end; no Update before it
            Destroy(this);
        }
    }

  void Update()
  {
      foreach (Rigidbody rb in m_bodies)
      {
          if (rb == null)
              continue;
          if (rb.position.y < m_waterHeight)
          {
              if (!m_splashDone)
              {
                  GameObject g = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/WaterSplash"), rb.position, Quaternion.identity);
                  g.transform.position -= Vector3.up * 2.0f;
                  // Scaled by the vertical speed, from 1 to 10 times.
                  float f = Mathf.Clamp(Mathf.Abs(rb.velocity.y * 0.05f), 1, 10);
                  g.particleEmitter.minEmission *= f;
                  g.particleEmitter.maxEmission *= f;
                  g.particleEmitter.localVelocity *= f;
                  m_splashDone = true;
              }
              if (!m_isSoundPlayed)
              {
                  m_isSoundPlayed = true;
                  transform.parent.audio.PlayOneShot(WaterSplashSounds, Mathf.Clamp(Mathf.Abs(rb.velocity.y * 0.05f), 0, 1));
              }
              // Depth counts as at least 0.75, and at a depth of 2 the lift is 40 times the mass.
              rb.AddForce(Mathf.Max(0.75f, Mathf.Abs(rb.position.y - m_waterHeight)) * Vector3.up * LIFT * rb.mass + Random.insideUnitSphere * rb.mass);
              rb.drag = 10.0f;
          }
          else
          {
              rb.drag = 0;
          }
      }

  }
}
