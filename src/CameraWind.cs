/*
 * Plays a looping wind clip on this object's AudioSource and, every frame, moves its pitch and
 * volume toward targets derived from the player rigidbody's speed. When that body is gone it
 * switches to the dead player's hips body, and if neither exists it stops the sound and destroys
 * this object.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]

public class CameraWind : MonoBehaviour
{
	public AudioClip SoundWind;
	private Rigidbody m_playerBody;
	private float m_lastRealTime;

	// Use this for initialization
	void Start ()
	{
		if (SoundWind == null)
		{
			Debug.LogError("CameraWind: sounds are not set properly!");
		}
		m_playerBody = GameObject.FindWithTag("Player").rigidbody;
		audio.clip = SoundWind;
		audio.loop = true;
		audio.Play ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_playerBody != null)
		{
			// Real time is used here, so the smoothing still advances when timeScale is zero.
			float realtimeDiff = Time.realtimeSinceStartup - m_lastRealTime;
			m_lastRealTime = Time.realtimeSinceStartup;

			float speed = m_playerBody.velocity.magnitude * Time.timeScale;
			// Squared and capped: 20 m/s gives 0.5² = 0.25, and 40 m/s or more gives 1, which is
			// pitch 1.5 and volume 0.4.
			float speedVol = Mathf.Min(1.0f, Mathf.Pow(speed * 0.025f, 2.0f));

			audio.pitch = UtilityAlgebra.SmoothFloat(audio.pitch, 0.75f + (speedVol * 0.75f), 5.0f, realtimeDiff);
			audio.volume = UtilityAlgebra.SmoothFloat(audio.volume, speedVol * 0.4f, 5.0f, realtimeDiff);
		}
		else
		{
			GameObject deadPlayer = GameObject.FindWithTag("DeadPlayer");
			if (deadPlayer != null)
			{
				m_playerBody = deadPlayer.transform.FindChild("Male_Hips").GetComponentInChildren<Rigidbody>();
			}
			if (m_playerBody == null) 
			{
				audio.Stop();
				Destroy(gameObject);
			}
		}
	}
}
