/*
 * Controls the player marble as a singleton, switching its rigidbody between kinematic (menu,
 * animations, death) and physics-driven (play). The GameMode state plays the start animation, and
 * StartGameAnimEnded then turns on gravity and physics. While playing, FixedUpdate refreshes the
 * background colours each time the marble reaches a new lowest height. Death, electrocution and
 * black-hole handlers first make the body kinematic. The first three of these return early when it
 * already is, so a second hit is ignored.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerController : MonoBehaviour {
		
	#region effects
	[Header("Effects")]
	[SerializeField]
	private GameObject marbleBrokenPrefab;
	[SerializeField]
	private GameObject electrocutedPrefab;
	[SerializeField] 
	private GameObject electroExplosionPrefab;
	#endregion

	private static PlayerController _instance;
	public static PlayerController Instance {
		get {
			return _instance;
		}
	}

	[SerializeField]
	private Rigidbody _rigidBody;
	public Rigidbody Rigidbody
	{
		get {
			return _rigidBody;
		}
	}

	private bool isPlaying;

	[SerializeField]
	private Animation _anim;

	private float prevYpos;

	private void Awake()
	{
		_instance = this;
	
		transform.rotation = Random.rotation;
	}

	private void Start()
	{
		GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
	}

	private void OnGameStateUpdated(GameController.GameStates gameState)
	{
		switch (gameState) {
		case GameController.GameStates.GameMode:
			{
				_anim.Play("StartGame");
			}
			break;
		case GameController.GameStates.GameEnded:
			{
				isPlaying = false;
				_rigidBody.useGravity = false;
				_rigidBody.isKinematic = true;
				// Stops running tweens on the transform without completing them, then glides to
				// the end position in 0.5 s.
				transform.DOKill(false);
				transform.DOMove(GlobalVariables.EndMarblePosition, 0.5f);
			}
			break;
		}

	}

	private void FixedUpdate()
	{
		if (isPlaying) {
			// prevYpos holds the lowest height reached; climbing back up does not refresh the
			// colours.
			if (transform.position.y < prevYpos) {
				BackgroundColor.Instance.UpdateColors ();

				prevYpos = transform.position.y;
			}
		}
	}

	public void StartGameAnimEnded()
	{
		_rigidBody.useGravity = true;
		_rigidBody.isKinematic = false;
		isPlaying = true;

		// Resets the lowest-height baseline to where play starts.
		prevYpos = transform.position.y;
	}

	public void GameContinue()
	{
		// prevYpos is not reset here, so colours update again only below the previous lowest
		// point.
		isPlaying = true;
		_rigidBody.useGravity = true;
		_rigidBody.isKinematic = false;
	}

	public void GoToMenu()
	{
		_anim.Play ("GoToMenu");
		transform.rotation = Random.rotation;
	}

	public void Hide()
	{
		_anim.Play ("Hide");
	}

	public void RotateMarble(Vector2 directions)
	{
		// Horizontal drag turns around the world Y axis (negated) and vertical drag around the
		// world X axis.
		transform.Rotate(directions.y, -directions.x, 0, Space.World);
	}

	public void SuckedInBlackHole(Transform blackholeTrans)
	{
		// Kinematic stops physics while the tweens pull the marble in and shrink it to 0.01 over
		// 0.33 s; after that it is hidden and the game ends.
		_rigidBody.isKinematic = true;
		MarblesManager.Instance.MarbleProperty.SuckedInBlackHole ();

		transform.DOMove (blackholeTrans.position, 0.33f);

		transform.DOScale (0.01f, 0.33f).OnComplete(() => {
			MarblesManager.Instance.MarbleInvisible();
			GameController.Instance.EndGame();
		});
	}

	public void MarbleDestroyed()
	{
		if (_rigidBody.isKinematic) {
			return;
		}

		_rigidBody.isKinematic = true;

		Instantiate (marbleBrokenPrefab, transform.position, Random.rotation);

		GameController.Instance.MarbleDestroyed ();

		StartCoroutine (MovePlayerAfterExplosion ());
	}

	public void MarbleElectrocuted()
	{
		if (_rigidBody.isKinematic) {
			return;
		}

		_rigidBody.isKinematic = true;

		Instantiate (electrocutedPrefab, transform.position, Quaternion.identity);
	}

	public void MarbleElectrocutedImmediately()
	{
		if (_rigidBody.isKinematic) {
			return;
		}
		_rigidBody.isKinematic = true;

		Instantiate (electroExplosionPrefab, transform.position, Quaternion.identity);
	}

	private System.Collections.IEnumerator MovePlayerAfterExplosion()
	{
		// Waits 0.5 s for the explosion before moving the marble to the end position.
		yield return new WaitForSeconds (0.5f);
		transform.position = GlobalVariables.EndMarblePosition;
	}

    void OnCollisionEnter (Collision collisionInfo)
	{
		// The value passed grows with the square of the impulse; e.g. an impulse of magnitude 2
		// gives 0.1 + 4 × 0.15 = 0.7.
		SoundManager.Instance.MarbleImpact(0.1f + collisionInfo.impulse.sqrMagnitude * 0.15f);
	}

	public void RestartFromCheckpoint(Vector3 position)
	{
		// Restores the scale shrunk by a black hole and places the marble 0.1 above the
		// checkpoint.
		transform.localScale = Vector3.one;
		transform.position = position + Vector3.up * 0.1f;
		GameContinue ();
	}

	public void PushMarble(Vector3 forceDirection)
	{
		// Zeroing the velocity first means the impulse alone sets the new motion.
		_rigidBody.velocity = Vector3.zero;
		_rigidBody.AddForce(forceDirection, ForceMode.Impulse);

		MarblesManager.Instance.MarbleProperty.EnableTrail ();

		SoundManager.Instance.PushMarble ();
	}
}
