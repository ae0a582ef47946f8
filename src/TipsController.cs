/*
 * Shows one-time tip popups on a single animated panel. Each Tip method opens the panel only while
 * its PlayerPrefs flag is 0, and OpenPopUp records that flag's key in keyTip. When the player
 * closes the panel, TipsPopup_Button sets the flag to 1 only if the don't-show toggle is checked,
 * plays the close animation and hides the panel once it finishes. ResetTips sets every flag back
 * to 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class TipsController : MonoBehaviour {
	[SerializeField] private Animation tipsPanelAnim;
	[SerializeField] private Toggle dontShowToggle;
	[SerializeField] private TextMeshProUGUI titleLabel;
	[SerializeField] private TextMeshProUGUI messageLabel;

	[Header("Tip Icons")]
	[SerializeField] private GameObject extraLifeIcon;
	[SerializeField] private GameObject tipIcon;

	/// <summary>
	/// Key of the tip currently shown; the close button writes to it, so OpenPopUp must have set it
	/// before the button is pressed.
	/// </summary>
	private string keyTip;
	/// <summary>
	/// Session guard for the extra-life tip, so it opens at most once per run even if its flag is
	/// never saved.
	/// </summary>
	private bool extraLifeDone;

	// Use this for initialization
	void Start () {
		extraLifeDone = PlayerPrefs.GetInt(PlayerPrefsKeys.Tip_ExtraMarble) == 1;
	}

	public void TipsPopup_Button() {
		if (dontShowToggle.isOn) {
			PlayerPrefs.SetInt(keyTip, 1);
			PlayerPrefs.Save ();
		}

		tipsPanelAnim.Play ("TipsPanel_Close");
		StartCoroutine (HidePopUp ());
	}

	private IEnumerator HidePopUp() {
		// Polls once per frame until the close animation ends, then deactivates the panel and both
		// icons.
		while (tipsPanelAnim.isPlaying)
			yield return null;

		tipsPanelAnim.gameObject.SetActive (false);
		this.extraLifeIcon.SetActive (false);
		this.tipIcon.SetActive(false);
	}

	private void OpenPopUp(string title, string message, string key, bool showTipIcon = true) {
		tipIcon.SetActive (showTipIcon);
		// The toggle starts unchecked for every tip, so the player must opt out each time.
		dontShowToggle.isOn = false;
		tipsPanelAnim.gameObject.SetActive (true);
		tipsPanelAnim.Play ("TipsPanel_Open");
		messageLabel.text = message;
		// The <u> tag makes TextMeshPro underline the title.
		titleLabel.text = "<u>" + title;
		keyTip = key;
		SoundManager.Instance.TipPopUp ();
	}

	public void ResetTips () {
		extraLifeDone = false;

		PlayerPrefs.SetInt (PlayerPrefsKeys.Tip_MarblesList, 0);
		PlayerPrefs.SetInt (PlayerPrefsKeys.Tip_PlayerCollection, 0);
		PlayerPrefs.SetInt (PlayerPrefsKeys.Tip_MarbleFeatures, 0);
		PlayerPrefs.SetInt (PlayerPrefsKeys.Tip_OfflineMarbleUnlocked, 0);
		PlayerPrefs.SetInt (PlayerPrefsKeys.Tip_OfflineEndGame, 0);
		PlayerPrefs.SetInt (PlayerPrefsKeys.Tip_ExtraMarble, 0);

		PlayerPrefs.Save ();
	}

	public void TipMarblesList() {
		if(PlayerPrefs.GetInt(PlayerPrefsKeys.Tip_MarblesList) == 0)
			OpenPopUp("Marbles List", "Here you can find all the Marbles available. Unlock and Select the one you want to play with.", PlayerPrefsKeys.Tip_MarblesList);
	}

	public void TipPlayerCollection() {
		if(PlayerPrefs.GetInt(PlayerPrefsKeys.Tip_PlayerCollection) == 0)
			OpenPopUp("Collection", "Here you can see your own Marble Collection! Share it and challenge your friends!", PlayerPrefsKeys.Tip_PlayerCollection);
	}

	public void TipMarbleFeatures() {
		if(PlayerPrefs.GetInt(PlayerPrefsKeys.Tip_MarbleFeatures) == 0)
			OpenPopUp("Marble Features", "If the Marble selected has some extra features,\nyou can customise it here.", PlayerPrefsKeys.Tip_MarbleFeatures);
	}

	public void TipOfflineMarbleUnlocked () {
		if(PlayerPrefs.GetInt(PlayerPrefsKeys.Tip_OfflineMarbleUnlocked) == 0)
			OpenPopUp("Cloud Backup", "It looks like you aren't connected to " + (Application.platform == RuntimePlatform.Android ? "Google Play" : " the Game Center") + ", you could lose your collection!", PlayerPrefsKeys.Tip_OfflineMarbleUnlocked);
	}

	public void TipOfflineEndGame () {
		if(PlayerPrefs.GetInt(PlayerPrefsKeys.Tip_OfflineEndGame) == 0)
			OpenPopUp("Cloud Backup", "It looks like you aren't connected to " + (Application.platform == RuntimePlatform.Android ? "Google Play" : " the Game Center") + ", you could lose all your progress!", PlayerPrefsKeys.Tip_OfflineEndGame);
	}

	public bool TipExtraMarble() {
		// Skipped while the tutorial is showing; slot A is checked before slot B, and both share
		// one flag, so once dismissed neither shows again.
		if (!extraLifeDone && PlayerPrefs.GetInt(PlayerPrefsKeys.Tip_ExtraMarble) == 0 && !TutorialManager.Instance.ShowTutorial ) {

			// The balance must exceed the cost, not equal it: with a cost of 100, a balance of 100
			// shows nothing and 101 shows the tip.
			if (string.IsNullOrEmpty (PlayerPrefsMC.GetString (PlayerPrefsKeys.ExtraMarbleA_ID)) && PointsManager.Instance.GetTotalUserPoints > GlobalVariables.ExtraMarbleACost) {
				extraLifeIcon.SetActive (true);
				OpenPopUp ("Extra Life", "You can add the first Extra Life before start playing.", PlayerPrefsKeys.Tip_ExtraMarble, false);
				extraLifeDone = true;
				// Returns true only when a popup was opened.
				return true;
			}

			if (string.IsNullOrEmpty (PlayerPrefsMC.GetString (PlayerPrefsKeys.ExtraMarbleB_ID)) && PointsManager.Instance.GetTotalUserPoints > GlobalVariables.ExtraMarbleBCost) {
				extraLifeIcon.SetActive (true);
				OpenPopUp ("Extra Life", "You can add the second Extra Life before start playing.", PlayerPrefsKeys.Tip_ExtraMarble, false);
				extraLifeDone = true;
				return true;
			}
		}
		return false;
	}
}
