/*
 * While selected in the editor, draws each child as a green sphere with a one-unit ray along its
 * forward axis.
 */
using UnityEngine;

public class WaypointListGizmo : MonoBehaviour {
	
	/* Editor support */
	private void OnDrawGizmosSelected() {
		
		Gizmos.color = Color.green;
		
		foreach(Transform itr in transform) {
			Gizmos.DrawSphere(itr.position, 0.75f);
			Gizmos.DrawRay(itr.position, itr.forward);
		}
	}
}
