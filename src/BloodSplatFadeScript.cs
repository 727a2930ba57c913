/*
 * Keeps a splat at its starting alpha until fadeStart of its lifetime has passed, then fades it
 * linearly and destroys it once the full lifetime is over.
 */
using UnityEngine;

public class BloodSplatFadeScript : MonoBehaviour
{
	float startTime;  // the time the component was created
	public float fadeStart = 0.5f; // fraction of the lifetime after which the fade starts
	public float lifeTime = 3.0f;  // the lifetime of this object
	float startAlpha = 1.0f;	   // the initial alpha of the object

	void Start()
	{
		startTime = Time.time;
		startAlpha = renderer.material.color.a;
	}

	void Update()
	{
		// this object was created a long time ago
		if (startTime + lifeTime < Time.time)
		{
			GameObject.Destroy(gameObject);
		}
		else if (startTime + lifeTime * fadeStart < Time.time)
		// gradually fade the object over time by setting the objects alpha
		{
			// t is measured over the rest of the lifetime, so with 3 and 0.5 the fade runs
			// from 1.5 s to 3 s and reaches zero exactly when the object is destroyed.
			float t = (Time.time - (startTime + lifeTime * fadeStart)) / (lifeTime * (1.0f - fadeStart));
			Color co = renderer.material.color;
			co.a = startAlpha * (1.0f - t);
			renderer.material.color = co;
		}
	}
}
