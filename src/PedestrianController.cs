/*
 * When the player collides, swaps this pedestrian for a spawned dead copy whose matching bones
 * take the live pose, then destroys the live object.
 */
using UnityEngine;

public class PedestrianController : MonoBehaviour {
	
	/* Instance variables */
	public GameObject PedestrianDeadPrefab;
	bool m_isDead;

	public void Start() {
		
		if(PedestrianDeadPrefab == null) {
			Debug.LogWarning("PedestrianController: dead prefab is not set!");	
		}
	}

	public void OnPlayerCollision() {
	
		if( !m_isDead ){

			GameObject deadCopy = (GameObject)Instantiate( PedestrianDeadPrefab, transform.position, transform.rotation );
			Transform[] parentBones = GetComponentsInChildren<Transform>();
			Transform[] childBones = deadCopy.GetComponentsInChildren<Transform>();

        				// Each copy bone takes the first live bone with the same name. Bones
        				// without a parent, or parented to Male_Head, keep the prefab pose.
        				foreach (Transform item in childBones)
				for (int i = 0; i < parentBones.Length; i++)
 						if (item.parent != null && item.parent.name != "Male_Head" && item.name == parentBones[i].name) {
							item.position = parentBones[i].position;
							item.rotation = parentBones[i].rotation;

							// Setting i to the length ends the search at the first match.
							i = parentBones.Length;
						}

			Destroy( gameObject );
			// Destroy waits until the frame ends, so this flag stops a second call from spawning
			// another copy.
			m_isDead = true;
		}

	}

}
