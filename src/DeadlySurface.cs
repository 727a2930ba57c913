/*
 * Kills the player when any part of the player's hierarchy touches this object, through either a
 * trigger or a solid collision. It sends OnPlayerCollision to the object tagged Player and plays a
 * sound on the main camera.
 */
using UnityEngine;

public class DeadlySurface : MonoBehaviour
{
    private GameObject m_player;

    void Start()
    {
        m_player = GameObject.FindWithTag("Player");
    }

    void OnTriggerEnter(Collider other)
    {
        collide(other.gameObject);
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        collide(collisionInfo.gameObject);
    }

    private void collide(GameObject pGo)
    {
        // The touching object's root is compared, so colliders on the player's child parts count,
        // but only if the Player-tagged object is itself a root.
        if (m_player != null && pGo.transform.root.gameObject == m_player)
        {
            m_player.SendMessage("OnPlayerCollision");
            Camera.mainCamera.audio.PlayOneShot((AudioClip)Resources.Load("Sound/Misc/37215__Sample_Author__Ba_da_dum"), 0.275f);
        }
    }
}
