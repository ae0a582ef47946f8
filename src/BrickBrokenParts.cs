/*
 * Debris piece that plays a random impact clip on each collision and removes itself after 2.5 to
 * 3.5 seconds or once no camera renders it.
 */
using UnityEngine;

public class BrickBrokenParts : MonoBehaviour
{
	public AudioSource soundImpact;
	public AudioClip[] clips;

	private void Start()
	{
		Invoke("Destroy", Random.Range(2.5f, 3.5f));
	}

	private void OnCollisionEnter(Collision collisionInfo)
	{
		if(SoundManager.Instance.SoundsAreOn && soundImpact.enabled)
		{
			soundImpact.clip = clips[Random.Range(0, clips.Length)];
			// Volume rises with hit strength: a squared impulse of 1 gives 0.3 + 0.3 = 0.6.
			soundImpact.volume = 0.3f + collisionInfo.impulse.sqrMagnitude * 0.3f;
			soundImpact.Play();
		}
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
