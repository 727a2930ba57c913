/*
 * At start, merges the meshes under this object into static batches.
 */
using UnityEngine;

public class StaticBatchCombine : MonoBehaviour
{
	/* Setup */
	private void Start() {
	
		StaticBatchingUtility.Combine(gameObject);
	}
}
