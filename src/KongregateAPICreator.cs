/*
 * Creates the KongregateAPI prefab from Resources when none exists, then destroys its own object.
 */
using UnityEngine;

public class KongregateAPICreator : MonoBehaviour
{
	private void Awake()
	{
		if(KongregateAPI.Instance == null)
		{
			(Instantiate(Resources.Load("KongregateAPI")) as GameObject).name = "KongregateAPI";	
		}
		Destroy(this.gameObject);
	}
}
