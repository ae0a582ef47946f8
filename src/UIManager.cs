/*
 * Drives the game's on-screen interface: the home screen, the level progress strip, the marble
 * list and collection views, the two extra-life marble slots, alerts and prompts, and the
 * end-of-game results. Awake publishes the single instance through a static accessor. Start builds
 * the level markers and subscribes to GameController state changes, which switch between the home,
 * in-game and results panels. Most transitions play an Animation clip, then a coroutine polls
 * isPlaying before it deactivates objects or moves on. Extra-marble slots A and B are stored under
 * PlayerPrefsMC keys and mirrored in the two buttons' sprites. Alerts and prompts share one panel
 * and queue one-shot callbacks that the OK and Cancel buttons fire and then clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Callback type run once when a plain alert is dismissed with OK.
    /// </summary>
    public delegate void CloseAlert_Delegate();
    /// <summary>
    /// Callback type for a prompt; it receives true from OK and false from Cancel.
    /// </summary>
    public delegate void ClosePrompt_Delegate(bool result);

    [SerializeField]
    private MarblesCollectionList marblesCollectionList;

    [SerializeField]
    private TipsController tipsController;

    [Header("Buy PRO")]
    [SerializeField]
    private GameObject continuePanel;

    [SerializeField]
    private GameObject buyProPanel;

    [SerializeField]
    private GameObject buyProIcon;

    [SerializeField]
    private TextMeshProUGUI continueWithCoinLabel;


    [Header("Game Store")]
    [SerializeField]
    private GameObject leaderboardButton;

    [SerializeField]
    private GameObject achievementsButton;

    [SerializeField]
    private GameObject gameStoreButton;


    [Header("Level Preogress")]
    [SerializeField]
    private ScrollRect progressScroll;

    [SerializeField]
    private RectTransform progressLevelsContainer;

    [SerializeField]
    private RectTransform centerScrollView;

    [SerializeField]
    private CircleCollider2D levelSelectedTrigger;

    [SerializeField]
    private Image circleLevelSelected;

    [SerializeField]
    private LevelNumber levelNumber_prefab;

    [SerializeField]
    private LevelNumber levelNumberInfinite_prefab;

    [SerializeField]
    private TextMeshProUGUI currentLevelLabel;

    [SerializeField]
    private GameObject infiniteLevelImage;

    [SerializeField]
    private Image currentLevelCircle;

    [SerializeField]
    private TextMeshProUGUI newLevelLabel;

    [SerializeField]
    private Animation newLevelAnimation;

    /// <summary>
    /// Marker the level strip treats as selected; PlayButton and ListLevel_SelectLevel_CR centre
    /// the strip on it, so it must be set through StartingLevel or SelectedLevel before either
    /// runs.
    /// </summary>
    private RectTransform levelSelectedItem;

    /// <summary>
    /// Zero-based index of the chosen level group; ShowContinuePanel shows it plus one, and
    /// StartFromBeginning resets it to 0.
    /// </summary>
    private int levelSelected;

    [Header("Marbles Collection List")]
    [SerializeField]
    private RectTransform marblesListContainer;

    [SerializeField]
    private GameObject marbleButtonPrefab;

    [Header("Panels")]
    [SerializeField]
    private Image splashScreen;

    [SerializeField]
    private Animation homePanel;

    [SerializeField]
    private Animation marblesListPanel;

    [SerializeField]
    private Animation settingsPanel;

    [SerializeField]
    private Animation collectionPanel;

    [SerializeField]
    private GameObject alertPanel;

    [SerializeField]
    private GameObject loadingPanel;

    [SerializeField]
    private GameObject proFeaturesPanel;

    [SerializeField]
    private Animation gamePanel;

    [SerializeField]
    private GameObject gamePausedPanel;

    [Header("Unlock Marble Panel")]
    [SerializeField]
    private GameObject unlockMarblePanel;

    [SerializeField]
    private Image marbleImage;

    [SerializeField]
    private Text marblePointsCost;

    [SerializeField]
    private Text titleMarbleToUnlock;

    [SerializeField]
    private GameObject unlockMarble_locked;

    [SerializeField]
    private ExtraFeaturesList extraFeaturesList;


    [Header("Unlock Extra Marble Panel")]
    [SerializeField]
    private GameObject unlockExtraMarblePanel;

    [SerializeField]
    private Image extraMarbleImage;

    [SerializeField]
    private Text extraMarblePointsCost;

    [SerializeField]
    private GameObject buyExtraMarbleButton;

    [SerializeField]
    private GameObject freeExtraMarbleButton;

    [SerializeField]
    private GameObject unlockExtraMarble_locked;



    [Header("UI Elements")]
    [SerializeField]
    private Text alertMessage;

    [SerializeField]
    private BackgroundColor backgroundColor;

    [SerializeField]
    private CanvasGroup rotationMarble;

	[SerializeField]
	private TextMeshProUGUI currentScoreLabel;

	[SerializeField]
	private TextMeshProUGUI totalPointsLabel;

    [SerializeField]
    public Toggle soundsToggle;

    [SerializeField]
    public Toggle musicToggle;

    [SerializeField]
    public Toggle vibroToggle;

    [SerializeField]
    private GameObject promptCancelButton;

    [SerializeField]
    private GameObject rewardVideoCoinsGO;

    [SerializeField]
    private GameObject cluodIcon;

    [Header("Extra Marbles")]
    [SerializeField]
    private GameObject extraMarblePanel;

    [SerializeField]
    private Button extraMarbleA_Button;

    [SerializeField]
    private Button extraMarbleB_Button;

    /// <summary>
    /// Placeholder sprite for an empty extra-marble slot; the slot code compares a button's current
    /// sprite with this one to tell whether slot A is filled.
    /// </summary>
    [SerializeField]
    private Sprite addExtraMarble;

    [SerializeField]
    private Image extraMarbleContinue_A;

    [SerializeField]
    private Image extraMarbleContinue_B;

    [Header("Game Ended Elements")]
    [SerializeField]
    private CanvasGroup endPanel;

    [SerializeField]
    private HorizontalLayoutGroup iconsGroupLayout;

    [SerializeField]
    private Animation restartButton;

    [SerializeField]
    private Animation resultScore;

    [SerializeField]
    private Animation resultCoins;

    [SerializeField]
    private Animation rateButton;

    [SerializeField]
    private Animation shareButton;

    [SerializeField]
    private Animation videoAdsEndGameButton;

    [SerializeField]
    private Animation videoMarbleButton;

    public Image gamePicturePreview;

    [SerializeField]
    private Image freeMarbleUnlocked;

    [SerializeField]
    private GameObject newBestScore;

    [SerializeField]
    private TextMeshProUGUI rewardAdsEngGameLabel;



    /// <summary>
    /// Set in Awake, so the accessor returns null until this component has woken, and the last
    /// instance to wake replaces any earlier one.
    /// </summary>
    private static UIManager _instance;
    public static UIManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Buttons in the open marble list, created by ShowMarblesList_Button and destroyed and nulled
    /// by HideMarblesList_CR; MarbleUnlocked, ShowMarbleBought and SelectMarble index into it, so
    /// they rely on the list being open.
    /// </summary>
    private MarbleButton[] marbleButtons;
    /// <summary>
    /// True only while the white flash from StartFlahsEffect is fading; read through IsFlashing.
    /// </summary>
    private bool isFlashing;
    /// <summary>
    /// Accumulates handlers with +=, so several alerts shown before OK all fire together on the
    /// next OK press.
    /// </summary>
    private CloseAlert_Delegate CloseAlertEvents;
    private ClosePrompt_Delegate ClosePromptEvents;
    /// <summary>
    /// Index in marbleButtons of the marble currently shown as selected; it is unselected before
    /// another index takes its place.
    /// </summary>
    private int marbleIndexSelected;
    /// <summary>
    /// Remembered by MarbleUnlocked so the OK callback ShowMarbleBought can animate the right
    /// button after the congratulation alert.
    /// </summary>
    private int marbleJustBoughtIndex;
    /// <summary>
    /// Scale derived from screen height, e.g. a 2000-pixel-tall screen gives (1000 / 2000) * 0.004
    /// = 0.002; a taller screen gives a smaller value.
    /// </summary>
    [System.NonSerialized]
    public float screenPerc;
    /// <summary>
    /// One marker per group of ten levels plus a final infinite marker; RefreshLevelsColor walks
    /// the whole array.
    /// </summary>
    private LevelNumber[] levelNumbers;

    void Awake()
    {
        // Publishes the instance before any Start runs, so other components can reach
        // UIManager.Instance from their own Start.
        _instance = this;
        // The splash image covers the screen until Start fades it out once the level strip is
        // built.
        splashScreen.gameObject.SetActive(true);
        endPanel.gameObject.SetActive(false);
        homePanel.gameObject.SetActive(true);
        collectionPanel.gameObject.SetActive(false);
        marblesListPanel.gameObject.SetActive(false);
        screenPerc = (1000f / Screen.height) * 0.004f;
    }

    IEnumerator Start()
    {
        // Owners of the paid version never see the buy icon; GamePurchased and RestoreGamePurchase
        // check the reference first because it may already be destroyed here.
        if (GameBillings.Instance.IsGamePurchased)
        {
            Destroy(buyProIcon);
        }

        // Brings the extra-marble slot buttons in line with the IDs saved from an earlier session.
        RefreshExtraMarblesIcons();

        GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;

        circleLevelSelected.color = BackgroundColor.Instance.LightColor;

        // The array size is the number of ten-level groups plus one slot for the infinite marker;
        // e.g. TotalLevels 45 gives FloorToInt(4) + 1 = 5 entries, indexes 0 to 3 ordinary and 4
        // infinite.
        levelNumbers = new LevelNumber[Mathf.FloorToInt(LevelsManager.Instance.TotalLevels / 10)+1];
        // The last index is kept for the infinite prefab, so the loop fills only the entries
        // before it.
        int numLevelDisplay = levelNumbers.Length - 1;
        for (int i = 0; i < numLevelDisplay; i++)
        {
            levelNumbers[i] = Instantiate(levelNumber_prefab, progressLevelsContainer);
            levelNumbers[i].SetUp(i);
        }

        levelNumbers[numLevelDisplay] = Instantiate(levelNumberInfinite_prefab, progressLevelsContainer);
        levelNumbers[numLevelDisplay].SetUp(numLevelDisplay);

        centerScrollView.gameObject.SetActive(true);
        // Waits one frame so the newly created markers and the activated centre view exist for a
        // frame before the strip is positioned and the selection trigger is switched on.
        yield return null;
        // Scrolls so the checkpoint's group is centred: each group of ten shifts the strip 180
        // units left, minus a fixed 90; e.g. checkpoint level 23 gives 2 * -180 - 90 = -450.
        progressLevelsContainer.anchoredPosition = new Vector3(Mathf.FloorToInt(LevelsManager.Instance.CheckPointLevel / 10) * -180f - 90f, 0);
        // The trigger is enabled only after positioning, so markers passing it while the strip was
        // still being placed do not change the selection.
        levelSelectedTrigger.enabled = true;

        // The splash stays active until the fade completes, then it is hidden so it no longer
        // blocks input.
        splashScreen.DOFade(0f, 0.33f).OnComplete(delegate
        {
            splashScreen.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Reacts to only three game states; any other state leaves the UI unchanged.
    /// </summary>
    private void OnGameStateUpdated(GameController.GameStates gameState)
    {
        switch (gameState)
        {
            case GameController.GameStates.LoadingFirstLevel:
                // Stops the home-screen marble from taking touches or raycasts while a level runs;
                // the Home case switches both back on.
                rotationMarble.interactable = rotationMarble.blocksRaycasts = false;
                homePanel.Play("HideHome");
                // The home panel is deactivated only after its hide clip ends, so the clip plays
                // to the end.
                StartCoroutine(DisableHomePanel_CR());
                gamePanel.gameObject.SetActive(true);
                gamePanel.Play("GamePanel_Start");
                tipsController.TipExtraMarble();
                // Shows a dash until ShowCurrentLevel fills in the real group number.
                currentLevelLabel.text = "-";

                break;

            case GameController.GameStates.GameEnded:
                circleLevelSelected.color = BackgroundColor.Instance.LightColor;
                gamePanel.Play("GamePanel_End");
                StartCoroutine(GameEnded_CR());
                break;

            case GameController.GameStates.Home:
                // Clears a pause overlay that may still be open when the player returns home.
                GamePaused(false);
                gamePanel.gameObject.SetActive(false);
                rotationMarble.interactable = rotationMarble.blocksRaycasts = true;
                // Same centring formula as Start, but based on the best checkpoint reached rather
                // than the current checkpoint.
                progressLevelsContainer.anchoredPosition = new Vector3(Mathf.FloorToInt(LevelsManager.Instance.LastBestCheckpoint / 10) * -180f - 90f, 0);
                RefreshLevelsColor();
                if (!GameCenter.Instance.IsAuthenticated)
                {
                    tipsController.TipOfflineEndGame();
                }
                // Hides the results panel step by step, then brings the home panel back in.
                StartCoroutine(HideEnd_ShowHomePage_CR());
                break;
        }
    }

    public void CloudBackupAvailable()
    {
        cluodIcon.SetActive(true);
    }

    /// <summary>
    /// Also closes the loading panel that was shown while the backup ran.
    /// </summary>
    public void CloudBackupDone()
    {
        cluodIcon.SetActive(false);
        loadingPanel.SetActive(false);
    }

    /// <summary>
    /// The three GameStore methods each set the same three buttons for one connection state: only
    /// the connect button while disconnected, nothing while connecting, and achievements plus
    /// leaderboard once connected.
    /// </summary>
    public void GameStoreDisconnected()
    {
        gameStoreButton.SetActive(true);
        achievementsButton.SetActive(false);
        leaderboardButton.SetActive(false);
    }

    public void GameStoreConnecting()
    {
        gameStoreButton.SetActive(false);
        achievementsButton.SetActive(false);
        leaderboardButton.SetActive(false);
    }

    public void GameStoreConnected()
    {
        gameStoreButton.SetActive(false);
        achievementsButton.SetActive(true);
        leaderboardButton.SetActive(true);
    }

    public void ShowContinuePanel()
    {
        continuePanel.SetActive(true);
        // Shows the one-based group number, e.g. levelSelected 2 is shown as 3.
        continueWithCoinLabel.text = (levelSelected + 1).ToString();
    }

    public void ShowBuyProVersion()
    {
        buyProPanel.SetActive(true);
    }

    public void HideContinuePanel()
    {
        continuePanel.SetActive(false);
    }

    public void HideBuyProVersion()
    {
        buyProPanel.SetActive(false);
    }

    public void StartFromBeginning()
    {
        HideContinuePanel();
        // -90 is the position the centring formula gives for group 0, so the strip returns to the
        // first group.
        progressLevelsContainer.anchoredPosition = new Vector3(-90, 0);
        levelSelected = 0;
    }

    public void GamePurchased()
    {
        if(buyProIcon)
        {
            Destroy(buyProIcon);
        }

        ShowAlert("Thank you for buying the\nPRO Version!:)");
        HideContinuePanel();
        HideBuyProVersion();
    }

    public void RestoreGamePurchase()
    {
        if (buyProIcon)
        {
            Destroy(buyProIcon);
        }
    }

    /// <summary>
    /// Moves the in-game progress ring: each level inside a group adds a tenth of a fill, and
    /// completing a group plays a clip that hands over the new group number. Past the last level
    /// the ring fills fully and changes to the infinite image instead.
    /// </summary>
    public void ShowCurrentLevel()
    {
        // Kills running ring tweens so a new fill does not fight one still in progress.
        currentLevelCircle.DOKill();

        if (LevelsManager.Instance.LastLevelPassed)
        {
            // Once the infinite image is showing, later calls do nothing, so the change-over plays
            // only once.
            if (!infiniteLevelImage.activeSelf)
            {
                // An empty ring means the run starts straight at the infinite stage, so the
                // first-infinite clip plays and no next-level sound is played.
                if(currentLevelCircle.fillAmount == 0)
                {
                    currentLevelCircle.DOFillAmount(1f, 0.4f).OnComplete(delegate
                    {
                        StartCoroutine(InfiniteLevelAnimation("NewLevel_FirstOneInfinite"));    
                    });
                }
                else
                {
                    currentLevelCircle.DOFillAmount(1f, 0.4f).OnComplete(delegate
                    {
                        SoundManager.Instance.NextLevel();
                        StartCoroutine(InfiniteLevelAnimation("NewLevel_Infinite"));
                    });
                }
            }
        }
        else
        {
            currentLevelLabel.gameObject.SetActive(true);
            infiniteLevelImage.SetActive(false);
            if (LevelsManager.Instance.CurrentLevelLoaded < 0)
            {
                // A negative level index means nothing has been loaded yet, so the ring starts
                // empty.
                currentLevelCircle.fillAmount = 0;
            }
            
            // Update Circle Fill
            float newFillAmount = (LevelsManager.Instance.CurrentLevelLoaded % 10) * 0.1f;

            if (newFillAmount == 0)
            {
                // An empty ring at a group boundary means this is the first group of the run, so
                // the clip plays without first filling the ring.
                if (currentLevelCircle.fillAmount == 0)
                {
                    StartCoroutine(NewLevelAnimation("NewLevel_FirstOne"));  
                }
                else
                {
                    // Otherwise the ring first fills to complete the finished group, then the
                    // sound and the new-group clip follow.
                    currentLevelCircle.DOFillAmount(1f, 0.4f).OnComplete(delegate
                    {
                        SoundManager.Instance.NextLevel();
                        StartCoroutine(NewLevelAnimation("NewLevel"));
                    });
                }
            }
            else
            {
                currentLevelCircle.DOFillAmount(newFillAmount, 0.5f);
            }
        }
    }

    /// <summary>
    /// Plays a new-group clip, then flies the number into the ring, shrinking it, and hands the
    /// text to the in-game label. The ring is emptied for the new group, and the animated object is
    /// reset and hidden so it can play again.
    /// </summary>
    private IEnumerator NewLevelAnimation(string animation)
    {
        newLevelAnimation.gameObject.SetActive(true);
        newLevelAnimation.Play(animation);
        // One-based group number of the loaded level; e.g. level 20 gives FloorToInt(2) + 1 = 3.
        newLevelLabel.text = (Mathf.FloorToInt(LevelsManager.Instance.CurrentLevelLoaded / 10f) + 1).ToString();

        while (newLevelAnimation.isPlaying)
        {
            yield return null;
        }

        newLevelAnimation.transform.DOMove(currentLevelCircle.transform.position, 0.4f);
        newLevelAnimation.transform.DOScale(0.4f, 0.4f);

        // Matches the 0.4 s move and scale tweens, so the label changes as the number lands in the
        // ring.
        yield return new WaitForSeconds(0.4f);

        currentLevelLabel.text = newLevelLabel.text;
        currentLevelCircle.DOFillAmount(0f, 0.5f);

        yield return new WaitForSeconds(0.6f);
        // Restores the scale set by the DOScale tween, otherwise the next clip would start at 0.4
        // size.
        newLevelAnimation.transform.localScale = Vector3.one;
        newLevelAnimation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same flight as NewLevelAnimation, but it ends by swapping the number label for the infinite
    /// image and switching game touches back on.
    /// </summary>
    private IEnumerator InfiniteLevelAnimation(string animation)
    {
        newLevelAnimation.gameObject.SetActive(true);
        newLevelAnimation.Play(animation);

        while (newLevelAnimation.isPlaying)
        {
            yield return null;
        }

        newLevelAnimation.transform.DOMove(currentLevelCircle.transform.position, 0.4f);
        newLevelAnimation.transform.DOScale(0.4f, 0.4f);

        yield return new WaitForSeconds(0.4f);

        currentLevelLabel.gameObject.SetActive(false);
        infiniteLevelImage.SetActive(true);
        // Touch input is switched back on only here, once the infinite change-over has landed.
        GameTouchController.Instance.GameTouchesEnabled = true;

        yield return new WaitForSeconds(0.6f);
        newLevelAnimation.transform.localScale = Vector3.one;
        newLevelAnimation.gameObject.SetActive(false);
    }

    public void RefreshLevelsColor()
    {
        int loops = levelNumbers.Length;
        for (int i = 0; i < loops; i++)
        {
            levelNumbers[i].RestoreColor();
        }
    }

    public int LevelSelected
    {
        get
        {
            return levelSelected;
        }
    }

    /// <summary>
    /// Snaps the strip so the selected marker sits exactly on the centre view before play starts,
    /// after stopping any drag glide or centring tween that could move it again.
    /// </summary>
    public void PlayButton()
    {
        progressLevelsContainer.DOKill();
        // The coroutine is started by name in OnEndDrag_LevelSelection; Unity stops a coroutine by
        // name only when it was started by that same name.
        StopCoroutine("ListLevel_SelectLevel_CR");
        progressScroll.StopMovement();
        // Shifts the container by the horizontal gap between the selected marker and the centre
        // view, leaving y and z unchanged.
        progressLevelsContainer.position = new Vector3(progressLevelsContainer.position.x - (levelSelectedItem.position.x - centerScrollView.position.x), progressLevelsContainer.position.y, progressLevelsContainer.position.z);
    }

    public bool ShowStartTip()
    {
        return tipsController.TipExtraMarble();
    }

    /// <summary>
    /// Keeps the highest index reported so far: a lower index than the current selection is
    /// ignored, an equal or higher one replaces it.
    /// </summary>
    public void StartingLevel(RectTransform item, int levelSelected_p)
    {
        if(levelSelected_p >= levelSelected)
        {
            levelSelectedItem = item;
            levelSelected = levelSelected_p;
        }
    }

    /// <summary>
    /// Unlike StartingLevel, this always replaces the selection.
    /// </summary>
    public void SelectedLevel(RectTransform item, int levelSelected_p)
    {
        levelSelectedItem = item;
        levelSelected = levelSelected_p;   
    }

    public void OnBeginDrag_LevelSelection()
    {
        progressLevelsContainer.DOKill();
        StopCoroutine("ListLevel_SelectLevel_CR");
    }

    /// <summary>
    /// Restarts the centring coroutine on every drag release, so only one runs at a time.
    /// </summary>
    public void OnEndDrag_LevelSelection()
    {
        progressLevelsContainer.DOKill();
        StopCoroutine("ListLevel_SelectLevel_CR");
        StartCoroutine("ListLevel_SelectLevel_CR");
    }

    /// <summary>
    /// Lets the strip glide freely until it slows, then eases the selected marker onto the centre
    /// view over 0.4 s.
    /// </summary>
    private IEnumerator ListLevel_SelectLevel_CR()
    {
        // 20000 is a squared speed, so the glide is cut once it drops to about 141 units per
        // second.
        while(progressScroll.velocity.sqrMagnitude > 20000)
        {
            yield return null;
        }

        progressScroll.StopMovement();
        // Moves the container by the offset between the selected marker and the centre view, so
        // the marker ends where the centre view is.
        progressLevelsContainer.DOMove(progressLevelsContainer.position - (levelSelectedItem.position - centerScrollView.position), 0.4f).SetEase(Ease.Linear);
    }

    private IEnumerator DisableHomePanel_CR()
    {
        while (homePanel.isPlaying)
        {
            yield return null;
        }

        homePanel.gameObject.SetActive(false);
    }

    public void ShowProMarbleFeatures()
    {
        tipsController.TipMarbleFeatures();
        proFeaturesPanel.SetActive(true);
    }

    public void GamePaused(bool status)
    {
        gamePausedPanel.SetActive(status);
    }

    /// <summary>
    /// Plain alert with no callback; the Cancel button is hidden so only OK is shown.
    /// </summary>
    public void ShowAlert(string message)
    {
        alertPanel.SetActive(true);
        promptCancelButton.SetActive(false);
        alertMessage.text = message;
    }

    public void ShowAlert(string message, CloseAlert_Delegate closeAlertEvent)
    {
        alertPanel.SetActive(true);
        promptCancelButton.SetActive(false);
        alertMessage.text = message;
        // Added to any handlers already waiting, so all of them run on the next OK.
        CloseAlertEvents += closeAlertEvent;
    }

    public void ShowPrompt(string message, ClosePrompt_Delegate closePromptEvent)
    {
        alertPanel.SetActive(true);
        // Prompts show Cancel so the caller can receive a false answer.
        promptCancelButton.SetActive(true);
        alertMessage.text = message;
        ClosePromptEvents += closePromptEvent;
    }

    /// <summary>
    /// Fires and clears both queues: a waiting alert callback runs, and a waiting prompt callback
    /// receives true.
    /// </summary>
    public void AlertOK_Button()
    {
        if (CloseAlertEvents != null)
        {
            CloseAlertEvents.Invoke();
            // Clearing after the call makes each callback one-shot, so a later alert does not run
            // it again.
            CloseAlertEvents = null;
        }

        if (ClosePromptEvents != null)
        {
            ClosePromptEvents.Invoke(true);
            ClosePromptEvents = null;
        }
    }

    /// <summary>
    /// Only prompt callbacks get an answer here; alert callbacks stay queued for the next OK.
    /// </summary>
    public void AlertCancelled_Button()
    {
        if (ClosePromptEvents != null)
        {
            ClosePromptEvents.Invoke(false);
            ClosePromptEvents = null;
        }
    }

    public bool LoadingEnabled
    {
        set
        {
            loadingPanel.SetActive(value);
        }
    }

    /// <summary>
    /// Rebuilds both slot buttons from the saved IDs. A filled slot shows its marble and is locked;
    /// an empty slot shows the add sprite and can be tapped. Slot B is hidden while both are empty.
    /// </summary>
    private void RefreshExtraMarblesIcons()
    {
        if (!string.IsNullOrEmpty(PlayerPrefsMC.GetString(PlayerPrefsKeys.ExtraMarbleA_ID)))
        {
            extraMarbleA_Button.image.sprite = MarblesManager.Instance.GetMarbleSprite(PlayerPrefsMC.GetString(PlayerPrefsKeys.ExtraMarbleA_ID));
            extraMarbleA_Button.interactable = false;
        }
        else
        {
            extraMarbleA_Button.image.sprite = addExtraMarble;
            extraMarbleA_Button.interactable = true;
        }

        if (!string.IsNullOrEmpty(PlayerPrefsMC.GetString(PlayerPrefsKeys.ExtraMarbleB_ID)))
        {
            extraMarbleB_Button.image.sprite = MarblesManager.Instance.GetMarbleSprite(PlayerPrefsMC.GetString(PlayerPrefsKeys.ExtraMarbleB_ID));
            extraMarbleB_Button.gameObject.SetActive(true);
            extraMarbleB_Button.interactable = false;
        }
        else if (extraMarbleA_Button.image.sprite != addExtraMarble)
        {
            extraMarbleB_Button.gameObject.SetActive(true);
            extraMarbleB_Button.interactable = true;
        }
        else
        {
            extraMarbleB_Button.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the marble list to choose slot A. It stops early with an error when too few marbles
    /// are unlocked, unless a free extra marble is waiting; in that case the alert is shown and the
    /// list still opens.
    /// </summary>
    public void ShowExtraMarblesA_Button()
    {
        if(DailyPrizeManager.Instance.FreeExtraMarble)
        {
            ShowAlert("Select your FREE Extra Life!");
        }
        else if(MarblesManager.Instance.NumMarblesBeenUnlocked < GlobalVariables.ExtraMarbleA_Availabile)
        {
            SoundManager.Instance.PlayError();
            // Plural "s" is added only when the count is above one.
            ShowAlert("Unlock at least " + GlobalVariables.ExtraMarbleA_Availabile.ToString() + " Marbles.\nYou have unlocked " + MarblesManager.Instance.NumMarblesBeenUnlocked.ToString() + " Marble" + (MarblesManager.Instance.NumMarblesBeenUnlocked > 1 ? "s" : string.Empty));
            return;
        }

        // Tells the marble list that a pick fills slot A rather than replacing the current marble.
        GameController.Instance.marbleSelection = GameController.MarbleSelection.ExtraMarbleA;
        ShowMarblesList_Button();
    }

    /// <summary>
    /// Same checks and flow as the A button, using the threshold for slot B.
    /// </summary>
    public void ShowExtraMarblesB_Button()
    {
        if (DailyPrizeManager.Instance.FreeExtraMarble)
        {
            ShowAlert("Select your FREE Extra Life!");
        }
        else if (MarblesManager.Instance.NumMarblesBeenUnlocked < GlobalVariables.ExtraMarbleB_Availabile)
        {
            SoundManager.Instance.PlayError();
            ShowAlert("Unlock at least " + GlobalVariables.ExtraMarbleB_Availabile.ToString() + " Marbles\nYou have unlocked " + MarblesManager.Instance.NumMarblesBeenUnlocked.ToString() + " Marble" + (MarblesManager.Instance.NumMarblesBeenUnlocked > 1 ? "s" : string.Empty));
            return;
        }

        GameController.Instance.marbleSelection = GameController.MarbleSelection.ExtraMarbleB;
        ShowMarblesList_Button();
    }

    /// <summary>
    /// Sets up the buy panel for an extra marble. A waiting free marble replaces the buy button
    /// with a free one; otherwise it shows the cost for the slot being filled and covers the buy
    /// button when the player's points are below that cost.
    /// </summary>
    public void ShowBuyExtraMarblePanel(MarbleInfo marbleInfo)
    {
        unlockExtraMarblePanel.SetActive(true);
        extraMarbleImage.sprite = marbleInfo.spriteImage;
        rewardVideoCoinsGO.SetActive(true);

        if (DailyPrizeManager.Instance.FreeExtraMarble)
        {
            freeExtraMarbleButton.SetActive(true);
            buyExtraMarbleButton.SetActive(false);
            unlockExtraMarble_locked.SetActive(false);
        }
        else
        {
            freeExtraMarbleButton.SetActive(false);
            buyExtraMarbleButton.SetActive(true);

            // Only slots A and B set a cost; for any other selection mode the cost text and lock
            // overlay keep their previous state.
            switch (GameController.Instance.marbleSelection)
            {
                case GameController.MarbleSelection.ExtraMarbleA:
                    extraMarblePointsCost.text = GlobalVariables.ExtraMarbleACost.ToString();
                    unlockExtraMarble_locked.SetActive(PointsManager.Instance.GetTotalUserPoints < GlobalVariables.ExtraMarbleACost);
                    break;

                case GameController.MarbleSelection.ExtraMarbleB:
                    extraMarblePointsCost.text = GlobalVariables.ExtraMarbleBCost.ToString();
                    unlockExtraMarble_locked.SetActive(PointsManager.Instance.GetTotalUserPoints < GlobalVariables.ExtraMarbleBCost);
                    break;
            }
        }
    }

    public void CloseUnlockExtraMarblePanel()
    {
        unlockExtraMarblePanel.SetActive(false);
        extraMarbleImage.sprite = null;
        rewardVideoCoinsGO.SetActive(false);
    }

    /// <summary>
    /// Stores the chosen marble in the slot being filled, locks that button and plays its bought
    /// clip, then saves and closes the list. Filling A also reveals B as an open slot.
    /// </summary>
    public void SelectExtraMarble(string marbleId, Sprite marbleSprite)
    {
        if (GameController.Instance.marbleSelection == GameController.MarbleSelection.ExtraMarbleA)
        {
            // Replace sprite A
            extraMarbleA_Button.image.sprite = marbleSprite;
            extraMarbleA_Button.interactable = false;
            extraMarbleA_Button.GetComponent<Animation>().Play("ExtraMarbleJustBought");
            extraMarbleB_Button.gameObject.SetActive(true);
            extraMarbleB_Button.interactable = true;
            PlayerPrefsMC.SetString(PlayerPrefsKeys.ExtraMarbleA_ID, marbleId);
        }
        else if (GameController.Instance.marbleSelection == GameController.MarbleSelection.ExtraMarbleB)
        {
            // Replace sprite B
            extraMarbleB_Button.image.sprite = marbleSprite;
            extraMarbleB_Button.interactable = false;
            extraMarbleB_Button.GetComponent<Animation>().Play("ExtraMarbleJustBought");
            PlayerPrefsMC.SetString(PlayerPrefsKeys.ExtraMarbleB_ID, marbleId);
        }

        // Saves once for either slot, after the key has been written.
        PlayerPrefsMC.SaveFile();

        StartCoroutine(HideMarblesList_CR());
    }

    /// <summary>
    /// Before continuing a run, shows one tile per stored slot with that slot's sprite and hides
    /// tiles for empty slots. Returns whether the panel ended up visible, i.e. true when at least
    /// one slot holds a marble.
    /// </summary>
    public bool ShowExtraMarblePanel()
    {
        // Starts hidden so the panel appears only if a stored slot turns it on below.
        extraMarblePanel.SetActive(false);

        if (!string.IsNullOrEmpty(PlayerPrefsMC.GetString(PlayerPrefsKeys.ExtraMarbleA_ID)))
        {
            extraMarbleContinue_A.transform.parent.gameObject.SetActive(true);
            extraMarbleContinue_A.sprite = extraMarbleA_Button.image.sprite;
            extraMarblePanel.SetActive(true);
        }
        else
        {
            extraMarbleContinue_A.transform.parent.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(PlayerPrefsMC.GetString(PlayerPrefsKeys.ExtraMarbleB_ID)))
        {
            extraMarbleContinue_B.transform.parent.gameObject.SetActive(true);
            extraMarbleContinue_B.sprite = extraMarbleB_Button.image.sprite;
            extraMarblePanel.SetActive(true);
        }
        else
        {
            extraMarbleContinue_B.transform.parent.gameObject.SetActive(false);
        }

        return extraMarblePanel.activeSelf;
    }

    public void HideExtraMarblePanel()
    {
        extraMarblePanel.SetActive(false);
    }

    /// <summary>
    /// Spends slot A. If B holds a marble, B's ID and sprite move into A and B becomes an open
    /// slot; otherwise A is emptied and B hidden. Either way B is not left filled while A is empty.
    /// </summary>
    public void UseExtraMarbleA()
    {
        if (!string.IsNullOrEmpty(PlayerPrefsMC.GetString(PlayerPrefsKeys.ExtraMarbleB_ID)))
        {
            PlayerPrefsMC.SetString(PlayerPrefsKeys.ExtraMarbleA_ID, PlayerPrefsMC.GetString(PlayerPrefsKeys.ExtraMarbleB_ID));
            PlayerPrefsMC.DeleteKey(PlayerPrefsKeys.ExtraMarbleB_ID);
            extraMarbleA_Button.image.sprite = extraMarbleB_Button.image.sprite;
            extraMarbleB_Button.image.sprite = addExtraMarble;
            extraMarbleB_Button.interactable = true;
        }
        else
        {
            extraMarbleB_Button.image.sprite = addExtraMarble;
            extraMarbleB_Button.interactable = true;
            extraMarbleB_Button.gameObject.SetActive(false);
            PlayerPrefsMC.DeleteKey(PlayerPrefsKeys.ExtraMarbleA_ID);
            extraMarbleA_Button.image.sprite = addExtraMarble;
            extraMarbleA_Button.interactable = true;
        }

        PlayerPrefsMC.SaveFile();
        extraMarblePanel.SetActive(false);
    }

    /// <summary>
    /// Spends slot B only; slot A is untouched and B stays visible as an open slot.
    /// </summary>
    public void UseExtraMarbleB()
    {
        PlayerPrefsMC.DeleteKey(PlayerPrefsKeys.ExtraMarbleB_ID);
        PlayerPrefsMC.SaveFile();
        extraMarbleB_Button.image.sprite = addExtraMarble;
        extraMarbleB_Button.interactable = true;
        extraMarblePanel.SetActive(false);
    }

	/// <summary>
	/// Reuses the splash image as a full-screen white flash that fades over 0.5 s, with isFlashing
	/// raised for that time.
	/// </summary>
	public void StartFlahsEffect()
	{
        splashScreen.gameObject.SetActive(true);
        isFlashing = true;
		splashScreen.color = Color.white;
		splashScreen.DOFade(0f, 0.5f).OnComplete(delegate
        {
            isFlashing = false;
            splashScreen.gameObject.SetActive(false);
		});
	}

    public bool IsFlashing
    {
        get
        {
            return isFlashing;
        }
    }

    /// <summary>
    /// Hides home and shows the collection; the marble list itself is loaded only after the panel's
    /// show clip ends.
    /// </summary>
    public void ShowCollection()
    {
        tipsController.TipPlayerCollection();
        rotationMarble.interactable = rotationMarble.blocksRaycasts = false;
        homePanel.Play("HideHome");

        marblesCollectionList.ShowCollectionInfos();
        MarblesManager.Instance.MarbleProperty.ShowCollection();
        StartCoroutine(ShowCollection_CR());
    }

    private IEnumerator ShowCollection_CR()
    {
        collectionPanel.gameObject.SetActive(true);
        collectionPanel.Play("ShowCollection");
        
        while(collectionPanel.isPlaying)
        {
            yield return null;
        }

        marblesCollectionList.LoadMarbles();
    }

    public void HideCollection()
    {
        rotationMarble.interactable = rotationMarble.blocksRaycasts = true;
        StartCoroutine(HideCollection_CR());
    }

    /// <summary>
    /// Unloads the collection marbles, waits for that to finish, then plays the hide and show clips
    /// 0.2 s apart. The panel is cleared and deactivated only after home is back.
    /// </summary>
    private IEnumerator HideCollection_CR()
    {
        marblesCollectionList.HideMarbles();

        // Waits until the marble list reports it is no longer loading, so the menu change does not
        // start during an unload.
        while (marblesCollectionList.IsLoading)
        {
            yield return null;
        }

        PlayerController.Instance.GoToMenu();
        MarblesManager.Instance.MarbleProperty.HideCollection();
        collectionPanel.Play("HideCollection");
        yield return new WaitForSeconds(0.2f);
        homePanel.Play("ShowHome");

        while (homePanel.isPlaying)
        {
            yield return null;
        }

        marblesCollectionList.ClearMarbles();
        collectionPanel.gameObject.SetActive(false);
    }

    public int CurrentScore
	{
		set
		{
			currentScoreLabel.text = value.ToString();
		}
	}

	public int TotalPoints
	{
		set
		{
			totalPointsLabel.text = value.ToString();
		}
	}

	public void ShowSettings()
	{
        // Home stays visible but cannot be tapped while settings is open; HideSettings_CR restores
        // it after the hide clip.
        homePanel.GetComponent<CanvasGroup>().interactable = false;
        settingsPanel.gameObject.SetActive(true);
        settingsPanel.Play("ShowSettingsPanel");
	}

	public void HideSettings()
	{
		settingsPanel.Play("HideSettingsPanel");
        StartCoroutine(HideSettings_CR());
	}

    private IEnumerator HideSettings_CR()
    {
        while (settingsPanel.isPlaying)
        {
            yield return null;
        }

        settingsPanel.gameObject.SetActive(false);
        homePanel.GetComponent<CanvasGroup>().interactable = true;
    }

	/// <summary>
	/// Opens the list to change the current marble, not to fill an extra slot, and hides the
	/// reward-coins control.
	/// </summary>
	public void ShowMarbles_Button()
	{
        tipsController.TipMarblesList();
        GameController.Instance.marbleSelection = GameController.MarbleSelection.CurrentMarble;
        rewardVideoCoinsGO.SetActive(false);
        ShowMarblesList_Button();
    }

    /// <summary>
    /// Builds one button per known marble each time the list opens and marks the saved current
    /// marble as selected, but only when picking the current marble. Buttons are destroyed again in
    /// HideMarblesList_CR.
    /// </summary>
    private void ShowMarblesList_Button()
    {
        homePanel.Play("HomePanel_ReduceTop");
        // Resets the list's scroll to the top each time it opens.
        marblesListContainer.anchoredPosition = Vector2.zero;

        // An empty default means no marble matches when no ID has been saved, so none is marked
        // selected.
        string marbleIdSelected = PlayerPrefsMC.GetString(PlayerPrefsKeys.MarbleId, string.Empty);
        MarbleInfo[] marblesList = MarblesManager.Instance.MarblesList;
        int loops = marblesList.Length;
        marbleButtons = new MarbleButton[loops];

        for (int i = 0; i < loops; i++)
        {
            GameObject button = Instantiate(marbleButtonPrefab);
            button.transform.SetParent(marblesListContainer, false);
            marbleButtons[i] = button.GetComponent<MarbleButton>();
            marbleButtons[i].SetMarble(marblesList[i]);

            if(marblesList[i].id == marbleIdSelected && GameController.Instance.marbleSelection == GameController.MarbleSelection.CurrentMarble)
            {
                marbleButtons[i].MarbleIsSelected();
                marbleIndexSelected = i;
            }
        }

        marblesListPanel.gameObject.SetActive(true);
        marblesListPanel.Play("ShowMarblesPanel");
    }

    public void HideMarblesList()
    {
        StartCoroutine(HideMarblesList_CR());
    }

    /// <summary>
    /// Plays both hide clips at once, waits for the list clip, then destroys every button and nulls
    /// the array so the next open starts clean.
    /// </summary>
    private IEnumerator HideMarblesList_CR()
    {
        homePanel.Play("HomePanel_TopToNormal");
        marblesListPanel.Play("HideMarblesPanel");

        while (marblesListPanel.isPlaying)
        {
            yield return null;
        }

        int loops = marbleButtons.Length;
        for (int i = 0; i < loops; i++)
        {
            Destroy(marbleButtons[i].gameObject);
        }
        marbleButtons = null;

        marblesListPanel.gameObject.SetActive(false);
    }

    public void ShowUnlockMarblePanel(MarbleInfo marbleInfo)
    {
        unlockMarblePanel.SetActive(true);
        marbleImage.sprite = marbleInfo.spriteImage;
        marblePointsCost.text = marbleInfo.price.ToString();
        titleMarbleToUnlock.text = "Unlock " + marbleInfo.name;
        // The lock overlay shows while the player's points are below the price; equal points are
        // enough.
        unlockMarble_locked.SetActive((PointsManager.Instance.GetTotalUserPoints < marbleInfo.price));
        extraFeaturesList.SetUpExtraFeatures(marbleInfo);
        rewardVideoCoinsGO.SetActive(true);
    }

    public void CloseUnlockPanel()
    {
        unlockMarblePanel.SetActive(false);
        marbleImage.sprite = null;
        rewardVideoCoinsGO.SetActive(false);
    }

    /// <summary>
    /// Marks the bought marble on its button, moves the selection to it when asked, and remembers
    /// its index. The bought animation plays only after the player dismisses the congratulation
    /// alert.
    /// </summary>
    public void MarbleUnlocked(MarbleInfo marbleInfo, bool selectIt)
    {
        CloseUnlockPanel();

        int loops = marbleButtons.Length;
        for (int i = 0; i < loops; i++)
        {
            if (marbleButtons[i].MarbleId == marbleInfo.id)
            {
                // The previous selection is cleared even when selectIt is false.
                marbleButtons[marbleIndexSelected].UnselectTheMarble();
                marbleButtons[i].MarbleBought();

                if(selectIt)
                {
                    marbleButtons[i].MarbleIsSelected();
                    marbleIndexSelected = i;
                }

                marbleJustBoughtIndex = i;
                break;
            }
        }

        // ShowMarbleBought is queued as the OK callback, so it runs once after the alert is
        // closed.
        ShowAlert("Congratulations!\nYou unlocked a new Marble!", ShowMarbleBought);
        SoundManager.Instance.MarbleUnlocked();
    }

    private void ShowMarbleBought()
    {
        marbleButtons[marbleJustBoughtIndex].ShowMarbleBought();
        
        if(!GameCenter.Instance.IsAuthenticated)
        {
            tipsController.TipOfflineMarbleUnlocked();
        }
    }

    public void SelectMarble(int index)
    {
        marbleButtons[marbleIndexSelected].UnselectTheMarble();
        marbleButtons[index].MarbleIsSelected();
        marbleIndexSelected = index;
    }

    public void AddPointsForAds(int value)
    {
        StartCoroutine(AddPointsForAds_CR(value));
    }

    /// <summary>
    /// Counts the coins label up from the current score to score plus the reward over about 0.5 s,
    /// since the timer grows by twice the frame time, then writes the exact total.
    /// </summary>
    private IEnumerator AddPointsForAds_CR(int value)
    {
        Text coinsText = resultCoins.GetComponent<Text>();
        int currentPoints = PointsManager.Instance.GetCurrentScore;
        int coinsTotal = value + PointsManager.Instance.GetCurrentScore;

        float timer = 0f;
        while(timer < 1f)
        {
            timer += Time.deltaTime*2;
            coinsText.text = "+" + Mathf.FloorToInt(Mathf.Lerp(currentPoints, coinsTotal, timer)).ToString();
            yield return null;   
        }

        // Writes the exact end value, because the last Lerp step may stop short of it after the
        // floor.
        coinsText.text = "+" + coinsTotal;
    }

    /// <summary>
    /// Reveals the results panel in a fixed order: picture, score, best-score badge, coin count-up,
    /// share, one video button, rate and restart. The panel stays non-interactive until the restart
    /// clip has finished.
    /// </summary>
    private IEnumerator GameEnded_CR()
    {
        yield return new WaitForSeconds(0.5f);
        // Records whether share or a video button was shown; the rate button depends on it.
        bool shownSomething = false;
        endPanel.gameObject.SetActive(true);
        endPanel.interactable = false;

        // Show picture
        if(GameController.Instance.takePicturesManager.PictureGamePresent)
        {
            gamePicturePreview.sprite = GameController.Instance.takePicturesManager.GetPreviewGamePicture();
            // Gives the preview sprite one frame before the score animations start.
            yield return null;
        }

        // Clean up
        newBestScore.SetActive(false);

        // Show Score
        resultScore.Play("ShowEndComponent");
        resultScore.GetComponent<Text>().text = "Score " + PointsManager.Instance.GetCurrentScore;
        yield return new WaitForSeconds(0.2f);

        if (PointsManager.Instance.NewBestScore)
        {
            newBestScore.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }

        // Show Coins
        Text coinsText = resultCoins.GetComponent<Text>();
        // Coins earned equal the run's score, counted up from 0 over about 0.5 s; e.g. score 40
        // passes through 20 near the midpoint.
        int coinsWon = PointsManager.Instance.GetCurrentScore;
        resultCoins.Play("ShowEndComponent");
        coinsText.text = "+0";

        while(resultCoins.isPlaying)
        {
            yield return null;
        }

        float timer = 0f;
        while (timer < 1f)
        {
            timer += Time.deltaTime * 2;
            coinsText.text = "+" + Mathf.FloorToInt(Mathf.Lerp(0f, coinsWon, timer)).ToString();
            yield return null;
        }

        coinsText.text = "+" + PointsManager.Instance.GetCurrentScore;
        yield return new WaitForSeconds(0.2f);

        // Show Share button
        if(GameController.Instance.takePicturesManager.PictureGamePresent)
        {
            shownSomething = true;
            shareButton.transform.parent.gameObject.SetActive(true);
            shareButton.Play("ShowEndComponent");
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            shareButton.transform.parent.gameObject.SetActive(false);
        }

        iconsGroupLayout.padding = new RectOffset(0, 0, 0, 0);

        // Show Video Ads button
        videoAdsEndGameButton.gameObject.SetActive(false);
        videoMarbleButton.gameObject.SetActive(false);
        videoAdsEndGameButton.transform.parent.gameObject.SetActive(false);

        // Video offers appear only for a run that scored; a free-marble video is preferred while
        // one is available.
        if (PointsManager.Instance.GetCurrentScore > 0)
        {
            if(DailyPrizeManager.Instance.FreeMarble && MarblesManager.Instance.NumberFreeMarblesAvailable > 0)
            {
                shownSomething = true;
                videoMarbleButton.transform.parent.gameObject.SetActive(true);
                videoMarbleButton.gameObject.SetActive(true);
                videoMarbleButton.Play("ShowEndComponent");
            }
            else if (PlayerPrefs.GetInt(PlayerPrefsKeys.VideoAdsCounter) >= 4 || Random.Range(0, 4) == 0)
            {
                shownSomething = true;
                videoAdsEndGameButton.transform.parent.gameObject.SetActive(true);
                rewardAdsEngGameLabel.text = "+" + GlobalVariables.RewardVideoEndGameCoins.ToString();
                videoAdsEndGameButton.gameObject.SetActive(true);
                videoAdsEndGameButton.Play("ShowEndComponent");
                PlayerPrefs.SetInt(PlayerPrefsKeys.VideoAdsCounter, 0);
                PlayerPrefs.Save();
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                // Counts qualifying runs without the coin-video offer; the count resets to 0 when
                // the offer is shown.
                PlayerPrefs.SetInt(PlayerPrefsKeys.VideoAdsCounter, PlayerPrefs.GetInt(PlayerPrefsKeys.VideoAdsCounter) + 1);
                PlayerPrefs.Save();
            }
        }

        iconsGroupLayout.padding = new RectOffset(0, 0, 0, 0);

        // Rate is always offered when nothing else was shown, and otherwise on a 1-in-5 chance (0
        // to 4).
        if (!shownSomething || Random.Range(0, 5) == 0)
        {
            rateButton.transform.parent.gameObject.SetActive(true);
            rateButton.Play("ShowEndComponent");
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            rateButton.transform.parent.gameObject.SetActive(false);
        }

        iconsGroupLayout.padding = new RectOffset(0, 0, 0, 0);
        restartButton.Play("ShowEndComponent");

        while(restartButton.isPlaying)
        {
            yield return null;
        }

        endPanel.interactable = true;
    }

    /// <summary>
    /// Applies to whichever video button is active, the coin one first and the marble one
    /// otherwise, dimming it to 30% alpha while disabled.
    /// </summary>
    public void VideoButtonInteractable(bool interactable)
    {
        Button button;

        if (videoAdsEndGameButton.gameObject.activeSelf)
        {
            button = videoAdsEndGameButton.GetComponent<Button>();
        }
        else
        {
            button = videoMarbleButton.GetComponent<Button>();
        }

        button.interactable = interactable;
        button.image.color = new Color(1f, 1f, 1f, interactable ? 1f : 0.3f);
    }

    public void ShowMarbleWon(Sprite marbleSprite)
    {
        SoundManager.Instance.MarbleUnlocked();
        freeMarbleUnlocked.sprite = marbleSprite;
        freeMarbleUnlocked.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the results in roughly the reverse order they appeared, skipping inactive buttons. It
    /// brings home back and resets the menu, and re-enables the video button before deactivating
    /// the panel so the next results screen starts enabled.
    /// </summary>
    private IEnumerator HideEnd_ShowHomePage_CR()
    {
        // Blocks taps on the results while they animate away.
        endPanel.interactable = false;
        yield return null;

        freeMarbleUnlocked.gameObject.SetActive(false);
        resultScore.Play("HideEndComponent");
        newBestScore.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        resultCoins.Play("HideEndComponent");
        yield return new WaitForSeconds(0.2f);

        if (shareButton.gameObject.activeInHierarchy)
        {
            shareButton.Play("HideEndComponent");
            yield return new WaitForSeconds(0.1f);
        }

        if (videoAdsEndGameButton.gameObject.activeInHierarchy)
        {
            videoAdsEndGameButton.Play("HideEndComponent");
            yield return new WaitForSeconds(0.1f);
        }
        else if (videoMarbleButton.gameObject.activeInHierarchy)
        {
            videoMarbleButton.Play("HideEndComponent");
            yield return new WaitForSeconds(0.1f);
        }

        if (rateButton.gameObject.activeInHierarchy)
        {
            rateButton.Play("HideEndComponent");
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.1f);
        restartButton.Play("HideEndComponent");

        while(restartButton.isPlaying)
        {
            yield return null;
        }

        // Home is reactivated here because DisableHomePanel_CR turned it off when the level
        // started.
        homePanel.gameObject.SetActive(true);
        homePanel.Play("ShowHome");
        PlayerController.Instance.GoToMenu();
        MarblesManager.Instance.GoToHomePage();

        while (homePanel.isPlaying)
        {
            yield return null;
        }

        VideoButtonInteractable(true);
        endPanel.gameObject.SetActive(false);
    }
}
