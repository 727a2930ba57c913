using UnityEngine;

public class WaypointRunner : MonoBehaviour {
	
	/* Instance variables */
	public int StartIndex;
	public bool TeleportLast = true; //<-- teleport the game object to the first waypoint when reaching the last
	public Transform[] Waypoints = new Transform[0];
	public float Velocity = 10.0f;
	private int m_currentIndex;
	private Quaternion m_localRotation;

	private const float WAYPOINT_REACHED_DIST = 0.25f;

	/* Setup */
	private void Start() {
	
		if(Waypoints.Length == 0) {
			Debug.LogError("Waypoints are not defined for " + gameObject.name);
			return;
		}
		
		m_localRotation = transform.rotation;
		
		/* Position ourselves to the start on start */
		transform.position = Waypoints[StartIndex].position;
		transform.rotation = Waypoints[StartIndex].rotation;
		
		m_currentIndex = StartIndex;
	}
	
	/* Game loop */
	private void Update() {
		
		if(Waypoints.Length == 0) {
			Debug.LogError("Waypoints are not defined for " + gameObject.name);
			return;
		}
		
		/* Check if the game object needs to teleport to the start */
		if(TeleportLast && m_currentIndex == (Waypoints.Length-1)) {
			transform.position = Waypoints[0].position;
			transform.rotation = Waypoints[0].rotation;
			
			m_currentIndex = 0;
		}
		
		int nextIndex = getNextIndex(m_currentIndex);
		Vector3 nextWaypointPos = Waypoints[nextIndex].position;
		
		/* Check if we need to update the current waypoint */
		if( (nextWaypointPos - transform.position).magnitude < WAYPOINT_REACHED_DIST ) {
			m_currentIndex = nextIndex;
			nextIndex = getNextIndex(m_currentIndex);
			nextWaypointPos = Waypoints[nextIndex].position;
		}
		
		/* Calculate the direction and move */
		Vector3 direction = nextWaypointPos - transform.position;
		Vector3 dirNormalized = direction.normalized;
		transform.position += Mathf.Min(Velocity * Time.deltaTime, direction.magnitude) * dirNormalized; //<-- stop on the waypoint, not past it
		
		/* Calculate the interpolation based on the direction vector */
		float delta = direction.magnitude / (nextWaypointPos - Waypoints[m_currentIndex].position).magnitude;
		delta = 1.0f - Mathf.Clamp(delta, 0.0f, 1.0f);
		
		/* Apply rotation */
		transform.rotation = Quaternion.Lerp(Waypoints[m_currentIndex].rotation, Waypoints[nextIndex].rotation, delta) * m_localRotation;
	}
	
	/* Gizmos support */
	private void OnDrawGizmosSelected() {
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position, 0.5f);
	}
	
	/* Private section */
	private int getNextIndex(int pCurrIndex) {
		
		/* Find the next index */
		int nextIndex = pCurrIndex + 1;
		if(nextIndex >= Waypoints.Length) { //<-- wrap if needed
			nextIndex = 0;
		}

		return nextIndex;
	}
}
