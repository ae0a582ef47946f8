/*
 * Tutorial key that only the player can take. Taking it hides the key, spawns a taken effect with
 * no value shown, plays its sound if sounds are on and opens the linked door, without adding
 * points.
 */
using UnityEngine;

public class IntItem_Key_Tutorial : MonoBehaviour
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
		if(coinGO.activeSelf && other.CompareTag(TagNames.Player))
		{
			coinGO.SetActive(false);

			CoinTakenEffect effect = Instantiate(keyTakenEffect, transform.position, Quaternion.identity);
			effect.valueCoinText.text = string.Empty;

			if(SoundManager.Instance.SoundsAreOn)
			{
				_audio.Play();
			}

			doorLock.OpenDoor();

			_collider.enabled = false;
		}
	}
}
