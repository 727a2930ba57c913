/*
 * Keeps a looping pedestrian animation playing in place. The local position and rotation saved in
 * Awake are written back every frame while the clip plays, cancelling any offset the clip applies.
 */
using UnityEngine;

public class PedestrianAnimationController : MonoBehaviour {
	
	private Vector3 m_origLocalPos;
	private Quaternion m_origLocalRot;
	
	private void Awake() {
		
		/* Save original transformations */
		m_origLocalPos = transform.localPosition;
		m_origLocalRot = transform.localRotation;
	}
	
	/* Setup */
	private void Start() {
		
		animation.wrapMode = WrapMode.Loop;
		
		if(!animation.isPlaying)
			animation.Play();
	}
	
	private void Update() {
		
		if(animation.isPlaying) {
			transform.localPosition = m_origLocalPos;
			transform.localRotation = m_origLocalRot;
		}
	}
}
