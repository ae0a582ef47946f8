/*
 * Electrified hazard that electrocutes the marble on contact and halts its linked mover, which
 * RestartWithExtraLife sets moving again. Its looping sound plays and fades to 0.25 when the
 * level-enable trigger leaves. It fades out over half a second when the level-disable trigger
 * enters or the game ends.
 */
using UnityEngine;
using DG.Tweening;

public class IntItem_Electric : InteractiveItemBehavior
{
	[SerializeField]
	private AutoMovementNew autoMovement;
	[SerializeField]
	private AudioSource _audio;

	private bool audioIsOn;

	private void Awake()
	{
		// Read once: if sounds are off or no source is assigned, this instance never handles audio
		// or subscribes to game-state changes.
		audioIsOn = SoundManager.Instance.SoundsAreOn && _audio;

		if(audioIsOn)
		{
			GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
		}
	}

	private void OnDestroy()
	{
		GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
	}

	public override void RestartWithExtraLife()
	{
		if(autoMovement)
		{
			autoMovement.IsMoving = true;
		}
	}

	private void OnGameStateUpdated(GameController.GameStates gameState)
	{
		if(gameState == GameController.GameStates.GameEnded)
		{
			_audio.DOFade(0, 0.5f).OnComplete(() => {
				_audio.Stop();
			});
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.CompareTag(TagNames.Player))
		{
			if(autoMovement)
			{
				autoMovement.IsMoving = false;
			}
			
			PlayerController.Instance.MarbleElectrocuted();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if(audioIsOn && other.CompareTag(TagNames.DisableLevel))
		{
			_audio.DOFade(0, 0.5f).OnComplete(() => {
				_audio.Stop();
			});
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if(audioIsOn && other.CompareTag(TagNames.EnableLevel))
		{
			_audio.Play();
			_audio.DOFade(0.25f, 0.5f);
		}
	}
}
