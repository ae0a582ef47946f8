/*
 * Runs a marble break: the shards get the visible material, and a sound and vibration play if
 * enabled. It waits at least two seconds and until the sound finishes, then ends the game and
 * removes itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class MarbleBroken : MonoBehaviour
{
	[SerializeField] private AudioSource _audio;
	public MeshRenderer[] shards;

	void Awake()
	{
		Material visibleMaterial = MarblesManager.Instance.GetVisibleMaterial();
		foreach(MeshRenderer mr in shards)
		{
			mr.material = visibleMaterial;
			// Unparented shards are not destroyed along with this object at the end of Start.
			mr.transform.parent = null;
		}
	}

	IEnumerator Start()
	{
		if (SoundManager.Instance.SoundsAreOn)
		{
			_audio.Play();
		}

		if (SoundManager.Instance.VibroIsOn)
		{
			Handheld.Vibrate();
		}

		yield return new WaitForSeconds(2);

		while(_audio.isPlaying)
		{
			yield return null;
		}

		GameController.Instance.EndGame();
		// The extra frame lets EndGame take effect before this object is destroyed.
		yield return null;
		Destroy(gameObject);
	}
}
