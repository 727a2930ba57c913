/*
 * Destroys its GameObject TimeToLive seconds after Start runs.
 */
using UnityEngine;

/// <summary>
/// Destruye el GameObject después de TimeToLive
/// </summary>
public class AutoDestructer : MonoBehaviour
{
    public float TimeToLive = 15f;
    // Use this for initialization

    void Start()
    {
        Object.Destroy(gameObject, TimeToLive);
    }
}
