/*
 * Destroys its GameObject after seconds, or earlier once no camera renders it.
 */
using UnityEngine;

public class DestroyAfterSeconds : MonoBehaviour
{
	public float seconds = 2f;

	private void Start()
	{
		// Invoke finds the private Destroy method by name.
		Invoke("Destroy", seconds);
	}

	private void OnBecameInvisible()
	{
		Destroy(gameObject);
	}

	private void Destroy()
	{
		Destroy(gameObject);
	}
}
