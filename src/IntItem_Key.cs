/*
 * Key that, on first touch by the player or a helper, hides itself, spawns a taken effect reading
 * 1, adds one point, plays its sound if sounds are on, and opens the linked door.
 */
using UnityEngine;

public class IntItem_Key : MonoBehaviour
{
	[SerializeField]
	private GameObject coinGO;
	[SerializeField]
	private CoinTakenEffect keyTakenEffect;
	[SerializeField]
	private AudioSource _audio;
	[SerializeField]
	private SphereCollider _collider;

	[SerializeField]
	private DoorLock doorLock;

	private void OnTriggerEnter(Collider other)
	{
		if(coinGO.activeSelf && (other.CompareTag(TagNames.Player) || other.CompareTag(TagNames.PlayerHelper)))
		{
			coinGO.SetActive(false);

			CoinTakenEffect effect = Instantiate(keyTakenEffect, transform.position, Quaternion.identity);
			effect.valueCoinText.text = "1";
			
			PointsManager.Instance.AddScore(1);

			if(SoundManager.Instance.SoundsAreOn)
			{
				_audio.Play();
			}

			doorLock.OpenDoor();

			// With the collider off, no later trigger events reach this key.
			_collider.enabled = false;
		}
	}
}
