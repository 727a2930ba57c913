/*
 * Waits until this object has come to rest, then casts a set number of rays down in a randomly
 * widened cone against layer mask 1 (layer 0 only). It spawns a tinted blood plane at each hit.
 * Afterwards each plane is grown every frame by its own decaying factor, and this component
 * removes itself once every factor has run out.
 */
using UnityEngine;

public class BloodFlowScript : MonoBehaviour
{
	public Vector2 BloodSpread
	{
		get { return m_BloodSpread; }
		set { m_BloodSpread = value; }
	}
	public int BloodPlaneNum
	{
		get { return m_BloodPlaneNum; }
		set { m_BloodPlaneNum = value; }
	}

	public void SetBloodColor(Color color)
	{
		// Darkens the colour by a quarter before storing it, and repaints any planes already
		// spawned.
		color.r = color.r * 0.75f;
		color.g = color.g * 0.75f;
		color.b = color.b * 0.75f;
		m_BloodColor = color;
		if (m_BloodPlanes != null)
		{
			foreach (GameObject g in m_BloodPlanes)
			{
				if (g != null)
				{
					g.renderer.material.color = color;
				}
			}
		}
	}


	GameObject[] m_BloodPlanes;
	float[] m_PlaneGrowth;
	
	Color m_BloodColor = new Color(0.75f, 0.0f, 0.0f);
	Vector2 m_BloodSpread = new Vector2(0.5f, 0.5f);
	int m_BloodPlaneNum = 10;
	Vector3 m_oldPosition = Vector3.zero;
	/// <summary>
	/// Starts high so the object does not count as at rest before its real movement has been
	/// averaged in.
	/// </summary>
	float m_dist = 10.0f;

	void DrawBlood()
    {
        m_BloodPlanes = new GameObject[m_BloodPlaneNum];
        m_PlaneGrowth = new float[m_BloodPlaneNum];

		for (int i = 0; i < m_BloodPlanes.Length; ++i)
		{
			RaycastHit hit;

			Vector3 spreadOffset = new Vector3(Random.Range(-1.25f, 1.25f) * m_BloodSpread.x, 0.0f, Random.Range(-1.25f, 1.25f) * m_BloodSpread.y);
			if (Physics.Raycast(transform.position, Vector3.down + spreadOffset, out hit, 100, 1))
			{
				Quaternion quat = Quaternion.FromToRotation(Vector3.up, hit.normal);
				GameObject newPlane = (GameObject)Instantiate(Resources.Load("Effects/BloodSysPrefabs/BloodPlane"), hit.point + hit.normal * 0.05f, quat);
				newPlane.transform.localScale = Vector3.Scale(newPlane.transform.localScale, new Vector3(Random.Range(0.5f, 2.0f), Random.Range(0.5f, 2.0f), Random.Range(0.5f, 2.0f)));
				newPlane.transform.RotateAround(hit.normal, Random.Range(0.0f, 360.0f));
				newPlane.renderer.material.color = m_BloodColor;
				m_BloodPlanes[i] = newPlane;
				// Growth starts near 1.2 to 1.275; the scale is multiplied by growth^(5·dt) while
				// growth decays by 0.99^(5·dt), so from 1.25 a plane spreads for about 4.4
				// seconds.
				m_PlaneGrowth[i] = 1.25f + Random.Range(-0.05f, 0.025f);
			}
		}
	}

	void Update()
	{
		if (m_BloodPlanes == null)
		{
            // This is an exponential average of movement per frame; at rest it drops 15% a frame,
            // so from 10 it takes about 57 frames to fall below 0.001.
            m_dist = m_dist * 0.85f + (m_oldPosition - transform.position).magnitude * 0.15f;
            if (m_dist > 0.001f)
            {
                m_oldPosition = transform.position;
            }
			else
			{
				DrawBlood();
			}
		}
		else
		{
			bool doneGrowing = true;
			for (int i = 0; i < m_BloodPlanes.Length; ++i)
			{
				// A missed raycast leaves its growth at 0, so empty slots fail this test and are
				// never touched.
				if (m_PlaneGrowth[i] > 1.001f)
				{
					doneGrowing = false;
					GameObject plane = m_BloodPlanes[i];
					plane.transform.localScale *= Mathf.Pow(m_PlaneGrowth[i], 5.0f * Time.deltaTime);
					m_PlaneGrowth[i] *= Mathf.Pow(0.99f, 5.0f * Time.deltaTime);
				}
			}
			if (doneGrowing)
			{
				// Removes only this component; the planes stay in the scene.
				Destroy(this);
			}
		}
	}
}
