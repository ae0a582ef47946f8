/*
 * Helper marble that asks MarblesManager to load it at Start. On success it becomes a
 * gravity-driven body with a random orientation. On failure it stays a collider-less ghost that
 * spins in place. Non-ghost helpers subscribe to game-state changes once the level-enable trigger
 * leaves, and glide to the end position when the game ends.
 */
using UnityEngine;
using DG.Tweening;

public class IntItem_Helper : GadgetBehavior
{
	[SerializeField]
	private AudioSource impactSound;
	[SerializeField]
	private Rigidbody _rigid;
	[SerializeField]
	private SphereCollider _collider;

	private bool isGhost;

	private void Start()
	{
		MarblesManager.Instance.LoadHelper(transform, HelperLoaded);
	}

	private void HelperLoaded(bool success)
	{
		if(success)
		{
			_rigid.isKinematic = false;
			_rigid.useGravity = true;
			transform.rotation = Random.rotation;
		}
		else
		{
			isGhost = true;
			transform.Rotate(0, Random.Range(0f, 360f), 0);
			_collider.enabled = false;
		}
	}

	private void Update()
	{
		if(isGhost)
		{
			// 80 degrees per second around the vertical axis.
			transform.Rotate(0, Time.deltaTime * 80, 0);
		}
	}

	private void OnDestroy()
	{
		GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
	}

	private void OnGameStateUpdated(GameController.GameStates gameState)
	{
		try
		{
			if(gameState == GameController.GameStates.GameEnded)
			{
				_rigid.isKinematic = true;
				transform.DOMove(GlobalVariables.EndMarblePosition, 0.5f);
			}
		}
		catch(System.Exception e)
		{
			Debug.LogWarning("Object deleted! " + e.Message);
			GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if(other.CompareTag(TagNames.EnableLevel) && !isGhost)
		{
			// Removing before adding keeps a single subscription even if this trigger exit happens
			// several times.
			GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
			GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
		}
	}

	private void OnCollisionEnter(Collision collisionInfo)
	{
		if(SoundManager.Instance.SoundsAreOn)
		{
			impactSound.Stop();
			impactSound.Play();
			impactSound.volume = 0.1f + collisionInfo.impulse.sqrMagnitude * 0.15f;
		}
	}

	public void DiscardHelper(Vector3 directionForce)
	{
		// Only the first call frees the constraints and applies the impulse; later calls find None
		// and do nothing.
		if(_rigid.constraints != RigidbodyConstraints.None)
		{
			_rigid.constraints = RigidbodyConstraints.None;
			_rigid.AddForce(directionForce, ForceMode.Impulse);
		}
	}
}
