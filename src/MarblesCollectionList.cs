/*
 * Fills a UI container with one draggable item per unlocked marble sprite from MarblesManager and
 * animates the marble-count and best-score labels counting up from zero. Each piece of work runs
 * as a coroutine spread over frames. IsLoading reads a flag that is set before the loading or
 * hiding coroutine starts and cleared when it finishes. LoadMarbles adds its items to marbleDrags,
 * HideMarbles walks that list, and ClearMarbles destroys every item and empties it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarblesCollectionList : MonoBehaviour
{
	public RectTransform marblesContainer;
	public CanvasGroup buttonsGrp;
	public MarbleDrag marbleDragPrefab;
	public Text numMarbles;
	public Text bestScore;
	private bool isLoadingMarbles;

	private List<MarbleDrag> marbleDrags = new List<MarbleDrag>();


	public bool IsLoading {
		get {
			return isLoadingMarbles;
		}
	}
	public void ShowCollectionInfos ()
	{
		// The coroutine's first yield comes before any text update, so these placeholder texts
		// show for one frame.
		numMarbles.text = "1 Marble";
		bestScore.text = "Best Score 0.00";
		StartCoroutine (ShowInfos_CR ());
	}

	private IEnumerator ShowInfos_CR ()
	{
		float timer = 0;

		int _numMarbles = MarblesManager.Instance.NumMarblesAvailable;
		int _bestScore = PlayerPrefsMC.GetInt(PlayerPrefsKeys.BestScore);

		while (timer < 1) {
			yield return null;

			// Timer grows 1.5 per second, so the count-up lasts about 0.67 s.
			timer += Time.deltaTime * 1.5f;

			// Lerp clamps t, so an overshooting last step still stops at the total; e.g. 7 marbles
			// at timer 0.4 gives RoundToInt(2.8) = 3. The plural "s" appears only for more than
			// one marble.
			numMarbles.text = Mathf.RoundToInt (Mathf.Lerp (0, _numMarbles, timer)) + " Marble" + (_numMarbles > 1 ? "s" : string.Empty);
			bestScore.text = "Best Score " + Mathf.FloorToInt (Mathf.Lerp (0, _bestScore, timer));
		}

		// Writes the exact totals once the count-up has ended.
		numMarbles.text = _numMarbles + " Marble" + (_numMarbles > 1 ? "s" : string.Empty);
		bestScore.text = "Best Score " + _bestScore;
	}


	public void LoadMarbles ()
	{
		isLoadingMarbles = true;
		StartCoroutine (LoadMarbles_CR ());
	}

	private IEnumerator LoadMarbles_CR ()
	{
		buttonsGrp.interactable = false;

		List<Sprite> marbles = MarblesManager.Instance.GetMarblesAvailable();
		int numMarbles = marbles.Count;
		int randomMarble;

		float marbleSize = 1;
		// Shrinks the size in 0.01 steps until size² × count is at most 10; e.g. 20 marbles need
		// size² ≤ 0.5, ending near 0.70, while 10 or fewer keep size 1.
		while (Mathf.Pow (marbleSize, 2) * numMarbles > 10) {
			marbleSize -= 0.01f;
		}

		while (marbles.Count > 0) {
			// Taking a random index and removing it places each sprite exactly once in random
			// order, one per frame.
			randomMarble = Random.Range (0, marbles.Count);

			MarbleDrag newMarbleDrag = Instantiate(marbleDragPrefab, marblesContainer);
			newMarbleDrag.SetUpMarble(marbleSize, marbles[randomMarble]);
			marbleDrags.Add (newMarbleDrag);

			marbles.RemoveAt (randomMarble);

			yield return null;
		}

		// Fades the buttons in at 5 alpha per second; they become interactable again only after
		// the fade.
		while (buttonsGrp.alpha < 1) {
			buttonsGrp.alpha += Time.deltaTime * 5;
			yield return null;
		}

		buttonsGrp.interactable = true;
		isLoadingMarbles = false;
	}


	public void HideMarbles ()
	{
		buttonsGrp.interactable = false;
		isLoadingMarbles = true;
		StartCoroutine (HideMarbles_CR ());
	}

	private IEnumerator HideMarbles_CR ()
	{
		int marblesAmount = marbleDrags.Count;

		// Uses the count taken at the start and hides one item per physics step.
		for (int i = 0; i < marblesAmount; ++i) {
			marbleDrags [i].HideMarble ();
			yield return new WaitForFixedUpdate ();
		}
			
		isLoadingMarbles = false;
	}

	public void ClearMarbles ()
	{
		int marblesAmount = marbleDrags.Count;
		for (int i = 0; i < marblesAmount; i++) {
			Destroy (marbleDrags [i].gameObject);
		}
		marbleDrags.Clear ();

		// Releases assets that are no longer referenced once the items are gone.
		Resources.UnloadUnusedAssets ();
	}
}
