/*
 * Leaves blood marks where this body touches other objects and reacts to sudden velocity changes.
 * Update stores the velocity each frame, and each collision callback compares the current velocity
 * against it. Contact with a different root object places a skid splat at most every 0.025 s, and
 * only after the contact centre has moved 0.125 units. A velocity change above 5 units/s spawns a
 * burst effect, and a large enough change also draws an enlarged splat and sends hit messages up
 * the hierarchy.
 */
using UnityEngine;

public class BloodSkidEffect : MonoBehaviour
{
	// Constants
	const float REFRESH_TIME = 0.025f;
	const float MIN_SKID_DIST = 0.125f;
	const float MAX_SKID_SCALE_V = 60.0f;
	const float MIN_SKID_SCALE_V = 0.3f;
	const float MAX_SKID_SCALE = 0.75f;
	
	const float MIN_EXPLOSION_V = 5.0f;
	
	const float MAX_PARENT_SCALE_DIFF = 3.0f;
	/// <summary>
	/// Reciprocal of MAX_PARENT_SCALE_DIFF, used as the lower bound of the same axis-ratio test.
	/// </summary>
	const float MAX_PARENT_SCALE_DIFF_INV = 1.0f / MAX_PARENT_SCALE_DIFF;

	// Private data
	Vector3 m_lastSkidPos = Vector3.zero;
	float m_lastSkidTime;
	Vector3 m_lastV = Vector3.zero;

	GameObject m_root;
	GameObject m_bloodSplatPrefab;
	GameObject m_deathStarExplosionPrefab;

	// Public data
	public bool DoDraw;

	void Awake()
	{
		m_deathStarExplosionPrefab = (GameObject) Resources.Load("Effects/DeathStarExplosion");
		m_bloodSplatPrefab = (GameObject) Resources.Load("Effects/BloodSysPrefabs/BloodSplatPrefab");
		m_root = UtilityGameObject.FindRootParent(gameObject);
	}

	void Update()
	{
		// Last frame's velocity; the collision handlers compare it with the velocity after contact
		// to measure the impact.
		m_lastV = rigidbody.velocity;
	}

	void OnCollisionEnter(Collision collisionInfo)
	{
		CheckCollision(collisionInfo);
	}

	void OnCollisionStay(Collision collisionInfo)
	{
		CheckCollision(collisionInfo);
	}

	private void CheckCollision(Collision collisionInfo)
	{
		// We don't do self collisions
		if (m_root == UtilityGameObject.FindRootParent(collisionInfo.gameObject))
		{
			return;
		}

		if (m_lastSkidTime + REFRESH_TIME <= Time.time)
		{
			Vector3 contactMiddle = Vector3.zero;
			Vector3 normalMiddle = Vector3.zero;
			foreach(ContactPoint contact in collisionInfo.contacts)
			{
				contactMiddle += contact.point;
				normalMiddle += contact.normal;
			}
			// The mark is placed at the mean contact point and oriented by the mean normal.
			contactMiddle /= collisionInfo.contacts.Length;
			normalMiddle /= collisionInfo.contacts.Length;

			// m_lastSkidPos starts at the origin, so a first contact within 0.125 of it draws
			// nothing.
			if ((m_lastSkidPos - contactMiddle).magnitude >= MIN_SKID_DIST)
			{
				m_lastSkidTime = Time.time;
				m_lastSkidPos = contactMiddle;

				drawSkid(collisionInfo.transform, normalMiddle, contactMiddle);
			}
		}

		if ((m_lastV - rigidbody.velocity).magnitude > MIN_EXPLOSION_V)
		{
			// A 20 units/s change gives key 0.6, which draws a splat with extra scale 0.15 and
			// sends OnPlayerHitHard; 30 gives 0.9 and also calls Break; changes from about 8.3 to
			// 16.7 send only OnPlayerHitMessage.
			float key = ((m_lastV - rigidbody.velocity).magnitude) * 0.03f;
			
			if (key >= 0.5f)
			{
				Vector3 contactMiddle = Vector3.zero;
				Vector3 normalMiddle = Vector3.zero;
				foreach(ContactPoint contact in collisionInfo.contacts)
				{
					contactMiddle += contact.point;
					normalMiddle += contact.normal;
				}
				contactMiddle /= collisionInfo.contacts.Length;
				normalMiddle /= collisionInfo.contacts.Length;
				drawSkid(collisionInfo.transform, normalMiddle, contactMiddle, key * 0.25f);
				gameObject.SendMessageUpwards("OnPlayerHitHard");
				if (key >= 0.8f)
				{
					PlayerDeadGutsFX deadGutsFX = GetComponent<PlayerDeadGutsFX>();
					if (deadGutsFX != null)
					{
						deadGutsFX.Break();
					}
				}
			}
			else if (key  >= 0.25f)
			{
				// Strength is at least 0.25 and follows key or current speed: key 0.3 at speed 4
				// gives max(0.63, 0.4) = 0.63.
				gameObject.SendMessageUpwards("OnPlayerHitMessage", Mathf.Max(key * 2.1f, Mathf.Max(0.25f, (rigidbody.velocity.magnitude / 10.0f))));
			}
			
			// The burst spawns for every change above 5 units/s, even when key is under 0.25 and
			// no message is sent.
			GameObject deathStar = (GameObject) Instantiate(m_deathStarExplosionPrefab, transform.position, Quaternion.identity);
			deathStar.particleEmitter.worldVelocity = rigidbody.velocity;
			Vector3 newRndVel = deathStar.particleEmitter.rndVelocity * key;
			// Only x is tested; if it is below 1, the whole random velocity is replaced by (1, 0,
			// 1).
			if (newRndVel.x < 1.0f) {
				newRndVel = new Vector3(1.0f, 0.0f, 1.0f);
			}
			deathStar.particleEmitter.rndVelocity = newRndVel;
			float newMaxSize = deathStar.particleEmitter.maxSize * key * 2.0f;
			if (newMaxSize < deathStar.particleEmitter.minSize) {
				newMaxSize = deathStar.particleEmitter.minSize;
			}
			deathStar.particleEmitter.maxSize = newMaxSize;
			float newMaxEmission = deathStar.particleEmitter.maxEmission * key;
			// Min and max are both set to this one value, which is at least 15.
			if (newMaxEmission < 15) {
				newMaxEmission = 15;
			}
			deathStar.particleEmitter.minEmission = newMaxEmission;
			deathStar.particleEmitter.maxEmission = newMaxEmission;
		}
	}
	
	private void drawSkid(Transform pOtherTransform, Vector3 pNormalMiddle, Vector3 pContactMiddle)
	{
		drawSkid(pOtherTransform, pNormalMiddle, pContactMiddle, 0);
	}
	
	private void drawSkid(Transform pOtherTransform, Vector3 pNormalMiddle, Vector3 pContactMiddle, float pExtraScaler)
	{
		// DoDraw gates only the splat; the burst and the messages happen regardless.
		if (!DoDraw) return;

		// Spawn prefab
		GameObject newBSplat = (GameObject) Instantiate(m_bloodSplatPrefab, pContactMiddle + pNormalMiddle*0.05f, Quaternion.FromToRotation(Vector3.up, pNormalMiddle));
		float randomRot = Random.Range(0,20);
		newBSplat.transform.RotateAround(pContactMiddle, pNormalMiddle, randomRot);

		// Size grows linearly with speed up to 60 units/s, so 30 units/s gives 0.375, and anything
		// faster stays at 0.75.
		float skidScale = MAX_SKID_SCALE;
		if (rigidbody.velocity.magnitude < MAX_SKID_SCALE_V)
		{
			skidScale *= rigidbody.velocity.magnitude / MAX_SKID_SCALE_V;
		}
		
		float scaleFactor = Random.value * skidScale + pExtraScaler;
		// Velocity in the splat's local frame stretches it along the slide; each flat axis keeps
		// at least 0.3 of the scale, so a slide along one axis still leaves width.
		Vector3 skidScaleV = Quaternion.Inverse(newBSplat.transform.rotation) * rigidbody.velocity;
		skidScaleV.Normalize();
		skidScaleV.x = Mathf.Max(Mathf.Abs(skidScaleV.x), MIN_SKID_SCALE_V);
		skidScaleV.z = Mathf.Max(Mathf.Abs(skidScaleV.z), MIN_SKID_SCALE_V);
		Vector3 newScale = new Vector3(
			newBSplat.transform.localScale.x * scaleFactor,
			newBSplat.transform.localScale.y,
			newBSplat.transform.localScale.z * scaleFactor);
		newScale.x *= skidScaleV.x;
		newScale.z *= skidScaleV.z;
		newBSplat.transform.localScale = newScale;
		
		// The splat is parented, and so follows the hit object, only when that object's axis
		// scales are within a factor of 3 of each other.
		float cmpScaleX = Mathf.Abs(pOtherTransform.lossyScale.x / pOtherTransform.lossyScale.y);
		float cmpScaleY = Mathf.Abs(pOtherTransform.lossyScale.x / pOtherTransform.lossyScale.z);
		float cmpScaleZ = Mathf.Abs(pOtherTransform.lossyScale.y / pOtherTransform.lossyScale.z);
		
		if (cmpScaleX < MAX_PARENT_SCALE_DIFF && cmpScaleX > MAX_PARENT_SCALE_DIFF_INV &&
		    cmpScaleY < MAX_PARENT_SCALE_DIFF && cmpScaleY > MAX_PARENT_SCALE_DIFF_INV &&
		    cmpScaleZ < MAX_PARENT_SCALE_DIFF && cmpScaleZ > MAX_PARENT_SCALE_DIFF_INV)
			newBSplat.transform.parent = pOtherTransform;
	}
}
