using UnityEngine;

public class PedestrianCollisionReporter : MonoBehaviour {
	
	/* Instance variables */
	public GameObject         PedestrianRoot;	//<-- this root should have the PedestrianController
	public WaypointRunner     WaypointScript;	//<-- optional waypoint script, disabled on collision
	
	private void Start() {
		
		if(PedestrianRoot == null) {
			Debug.LogError("PedestrianCollisionReporter: PedestrianRoot is not set!");
		}
	}
	
	/* Collision handling */
	private void OnTriggerEnter(Collider other) {
		
		if( other.gameObject.transform.IsChildOf(PedestrianRoot.transform) == false ) {
			PedestrianRoot.SendMessage( "OnPlayerCollision" );
        
			if(WaypointScript != null) {
				WaypointScript.enabled = false; //<-- disable referenced WP script instead (so we can chain pedestrians)
			}
		}
	}
}
