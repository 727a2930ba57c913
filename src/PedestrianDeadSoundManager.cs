using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PedestrianDeadSoundManager : MonoBehaviour {

	/* Instance variables */
	public AudioClip[] PainSounds;

	/* Start */
	private void Start () {
		
		if(PainSounds == null || PainSounds.Length < 1) {
			Debug.LogError("PedestrianDeadSoundManager: sounds are not set properly!");
			return;
		}
		
		/* Play a random sound using AudioSource components */
		audio.PlayOneShot(PainSounds[Random.Range(0, PainSounds.Length)], Random.Range(0.5f, 1f));
	}
}
