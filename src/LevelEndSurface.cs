using UnityEngine;

public class LevelEndSurface : MonoBehaviour {
	
	/* Instance variables */
	private GameObject m_player;
	
	/* Setup */
	private void Start() {
		m_player = GameObject.FindWithTag("Player");
	}
	
	/* Game Loop */
	private void OnCollisionEnter(Collision collisionInfo) {
		
		if(m_player != null &&
		   GUILevel.IsTimeOut() == false && //<-- fix for skater still moving forwards after out of time
		   (collisionInfo.gameObject.transform.root.gameObject == m_player) ){
			m_player.GetComponent<PlayerController>().SetState(PlayerState.LevelEnd);
			GUILevel.EndLevel();
			
			Time.timeScale = 0.000000001f;
        
			if(audio != null)
				audio.Play();
			else
				Debug.LogError("LevelEndSurface: owner game object has no sound source attached!");
		}
	}
}
