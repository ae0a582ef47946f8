/*
 * Keeps the current round's score plus a saved points balance and best score, storing the saved
 * values through PlayerPrefsMC and copying them into UIManager. Start loads them and subscribes to
 * GameController's state event: GameMode zeroes the round score, and GameEnded adds it to the
 * balance, may raise the best score, and saves. AddScore feeds the round score during play, while
 * AddPoints and DeductMarblePoints change the balance directly.
 */
using UnityEngine;

public class PointsManager : MonoBehaviour {
	private static PointsManager _instance;
	public static PointsManager Instance { get { return _instance; } }

	public int GetTotalUserPoints { get { return totalPoints; } }

	public int GetCurrentScore { get { return currentScore; } }
	public int GetBestScore { get { return bestScore; } }
	public bool NewBestScore { get { return newBestScore; } }

	private int bestScore = 0;
	private int totalPoints;

	private int currentScore = 0;
	private bool newBestScore;

	private void Awake() {
		_instance = this;

	}

	private void Start() {
		this.bestScore = PlayerPrefsMC.GetInt(PlayerPrefsKeys.BestScore);
		// Requires UIManager.Instance and GameController.Instance to exist by now; the chained
		// assignment gives the field and the displayed total the same loaded value.
		UIManager.Instance.TotalPoints = this.totalPoints = PlayerPrefsMC.GetInt(PlayerPrefsKeys.TotalPoints);

		GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
	}

	private void OnGameStateUpdated(GameController.GameStates gameState) {
		switch (gameState) {
			case GameController.GameStates.GameMode:
				newBestScore = false;

				UIManager.Instance.CurrentScore = 0;
				currentScore = 0;
				break;
			case GameController.GameStates.GameEnded:
				totalPoints += currentScore;

				// A first-ever best (bestScore 0, currentScore 50) is saved as 50 but leaves
				// NewBestScore false; with a stored best of 40, a score of 50 sets it true.
				if (currentScore > bestScore) {
					// to let it pass saving new best score when the player never played before.
					if (bestScore > 0)
						newBestScore = true;

					bestScore = currentScore;
					PlayerPrefsMC.SetInt(PlayerPrefsKeys.BestScore, bestScore);
				}

				PlayerPrefsMC.SetInt(PlayerPrefsKeys.TotalPoints, totalPoints);
				PlayerPrefsMC.SaveFile();

				UIManager.Instance.TotalPoints = totalPoints;
				break;

		}
	}

	public void RestoreBestScore(int value) {
		if (value > bestScore) {
			bestScore = value;
			PlayerPrefsMC.SetInt(PlayerPrefsKeys.BestScore, bestScore);
		}
	}

	public void ResetBestScore() {
		PlayerPrefsMC.DeleteKey(PlayerPrefsKeys.BestScore);
	}

	public void AddPoints(int value) {
		totalPoints += value;
		UIManager.Instance.TotalPoints = totalPoints;

		PlayerPrefsMC.SetInt(PlayerPrefsKeys.TotalPoints, totalPoints);
		PlayerPrefsMC.SaveFile();
	}

	public bool DeductMarblePoints(int numPoints) {
		// Reloads the stored balance first, so the check uses the saved value; with 100 stored and
		// numPoints 120 it returns false and nothing is written.
		totalPoints = PlayerPrefsMC.GetInt(PlayerPrefsKeys.TotalPoints);

		if (totalPoints >= numPoints) {
			totalPoints -= numPoints;
			PlayerPrefsMC.SetInt(PlayerPrefsKeys.TotalPoints, totalPoints);

			UIManager.Instance.TotalPoints = totalPoints;
			return true;
		}

		return false;
	}

	public void AddScore(int value) {
		currentScore += value;

		UIManager.Instance.CurrentScore = currentScore;
	}
}
