/*
 * Destroys its GameObject once no camera renders it, or when DestroyObject runs.
 */
using UnityEngine;

public class CoinTakenEffect : MonoBehaviour
{
	public TextMesh valueCoinText;

	private void OnBecameInvisible()
	{
		Destroy(gameObject);
	}

	private void DestroyObject()
	{
		Destroy(gameObject);
	}
}
