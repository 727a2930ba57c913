/*
 * Sends OnPlayerCollision to the tagged player whenever a collider enters this trigger. Nothing is
 * sent if no player was found in Start.
 */
using UnityEngine;

public class PlayerCollisonReporter : MonoBehaviour
{
	private GameObject m_player;
	
	private void Start() 
	{
		m_player = GameObject.FindWithTag("Player");
	}
	private void OnTriggerEnter(Collider other)
    {
		if(m_player != null)
		{
			m_player.SendMessage("OnPlayerCollision");	
		}
       	
    }
		

}
