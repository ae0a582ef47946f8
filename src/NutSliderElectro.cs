/*
 * Electrified slider that keeps a smoke effect on the marble while the player touches its trigger
 * and electrocutes it after more than two seconds of contact. Its loop sound and electricity
 * effect turn on when the level-enable trigger leaves and off when the level-disable trigger
 * enters. The sound also fades out when the game ends. During contact the main loop is replaced by
 * a player sound, which is swapped back once contact ends.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class NutSliderElectro : MonoBehaviour
{
	[SerializeField]
	private GameObject electricityEffect;
	[SerializeField]
	private AudioSource mainAudio;
	[SerializeField]
	private AudioSource playerAudio;
	[SerializeField]
	private ParticleSystem smokingParticle;
	[SerializeField]
	private GameObject electroParticle;

	private bool smokingMarble;
	private float timerElectrocuted;

	private void OnDestroy()
	{
		GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
	}

	private void OnGameStateUpdated(GameController.GameStates gameState)
	{
		if(gameState == GameController.GameStates.GameEnded)
		{
			mainAudio.DOFade(0, 0.5f).OnComplete(() => {
				mainAudio.Stop();
			});
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag(TagNames.DisableLevel))
		{
			if(SoundManager.Instance.SoundsAreOn)
			{
				mainAudio.DOFade(0, 0.5f).OnComplete(() => {
					mainAudio.Stop();
				});

				// The game-state handler is removed only under sounds-on, matching where it is
				// added.
				GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
			}
		}

		if(other.CompareTag(TagNames.Player))
		{
			// Restarting by name resets the smoke and sound, but timerElectrocuted keeps its
			// accumulated time unless the earlier run had finished.
			StopCoroutine("SmokeFollowPlayer");
			StartCoroutine("SmokeFollowPlayer");
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if(other.CompareTag(TagNames.EnableLevel))
		{
			if(SoundManager.Instance.SoundsAreOn)
			{
				GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;

				mainAudio.DOFade(0.6f, 0.5f);
				mainAudio.Play();
			}

			electricityEffect.SetActive(true);
		}
		else if(other.CompareTag(TagNames.DisableLevel))
		{
			electricityEffect.SetActive(false);
		}

		if(other.CompareTag(TagNames.Player))
		{
			smokingMarble = false;
		}
	}

	private IEnumerator SmokeFollowPlayer()
	{
		smokingParticle.transform.position = PlayerController.Instance.transform.position;
		smokingParticle.gameObject.SetActive(false);
		smokingParticle.gameObject.SetActive(true);
		electroParticle.gameObject.SetActive(true);

		ParticleSystem.EmissionModule emissionSmoke = smokingParticle.emission;
		
		emissionSmoke.enabled = true;
		smokingMarble = true;

		if(SoundManager.Instance.SoundsAreOn)
		{
			mainAudio.Stop();
			playerAudio.Play();
		}

		while(smokingMarble)
		{
			smokingParticle.transform.position = PlayerController.Instance.transform.position;
			timerElectrocuted += Time.deltaTime;

			// For example, at 60 frames per second, 121 contact frames exceed two seconds, which
			// electrocutes the marble and ends the loop.
			if(timerElectrocuted > 2f)
			{
				PlayerController.Instance.MarbleElectrocutedImmediately();
				timerElectrocuted = 0;
				smokingMarble = false;
			}

			yield return null;
		}
		
		if(SoundManager.Instance.SoundsAreOn)
		{
			mainAudio.Play();
			playerAudio.Stop();
		}

		electroParticle.gameObject.SetActive(false);
		emissionSmoke.enabled = false;

		// Keeps the smoke on the marble until the particles already emitted have died out.
		while(smokingParticle.IsAlive())
		{
			smokingParticle.transform.position = PlayerController.Instance.transform.position;
			yield return null;
		}

		timerElectrocuted = 0;
	}
}
