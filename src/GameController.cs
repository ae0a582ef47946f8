/*
 * Drives the game flow and button actions. It holds the current GameStates value and broadcasts
 * each change through OnGameStateUpdated to subscribing managers. A round runs Start_Button,
 * LoadFirstLevel (LoadingFirstLevel), FistLevelLoaded (GameMode), EndGame or AbandonGame
 * (GameEnded), then Restart_Button (Home); entering GameMode and Home each blends the shadow
 * settings. Purchases, ad videos, cloud restore and sharing start here and finish in callbacks or
 * coroutines that update UIManager and the points, marble and prize managers. marbleInfo_ToUnlock
 * carries the marble picked in MarbleSelected to the unlock and buy buttons.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Chooses what a collection pick does. CurrentMarble loads the marble for play; the extra
    /// slots open the buy-extra-marble panel instead.
    /// </summary>
    public enum MarbleSelection
    {
        CurrentMarble = 0,
        ExtraMarbleA = 1,
        ExtraMarbleB = 2
    }

    public TakePicturesManager takePicturesManager;

    [NonSerialized]
    public MarbleSelection marbleSelection;
    /// <summary>
    /// Must be set before ContinueWithExtraMarble runs, which respawns the player at this gate's
    /// position.
    /// </summary>
    [NonSerialized]
    public NextLevelGate checkPoint;

    [SerializeField]
    private Light mainLight;
    [SerializeField]
    private BackEnvironment backEnvironment;
    [SerializeField]
    private NativeSharing nativeSharing;
    [SerializeField]
    private VideoRewardCoins videoRewardCoins;

    
    private static GameController _instance;
    public static GameController Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Holds the marble picked in MarbleSelected until an unlock or buy button uses it or a close
    /// button clears it to null.
    /// </summary>
    private MarbleInfo marbleInfo_ToUnlock;

    private bool nightModeEnabled = false;
    /// <summary>
    /// Toggles night mode and pushes the new value to the light (0.4 intensity at night, 0.91 by
    /// day), the current marble and the background. It returns the new state.
    /// </summary>
    public bool SwitchNightMode()
    {
        nightModeEnabled = !nightModeEnabled;

        mainLight.intensity = nightModeEnabled ? .4f : .91f;
        MarblesManager.Instance.MarbleProperty.NightModeEnabled = nightModeEnabled;
        BackgroundColor.Instance.UpdateNightModeStatus(nightModeEnabled);

        return nightModeEnabled;
    }
    public bool IsNightModeEnabled
    {
        get { return nightModeEnabled; }
    }
  
    //  GAME STATE
    public enum GameStates
    {
        Home = 0,
        LoadingFirstLevel = 1,
        GameMode = 2,        
        GameEnded = 3,
        MarbleDestroyed = 4,
    }

    private GameStates gameState;
    public GameStates GameState
    {
        get { return gameState; }
    }

    public delegate void GameStateUpdated_Delegate(GameStates gameState);
    /// <summary>
    /// A public delegate field rather than an event, so every caller checks it for null before
    /// invoking it.
    /// </summary>
    public GameStateUpdated_Delegate OnGameStateUpdated;


    //  CONNECT
    public void ConnectGameCenter_Button()
    {
        UIManager.Instance.GameStoreConnecting();
        GameCenter.Instance.Authenticate(GameCenter_Connected);        
    }
    public void GameCenter_Connected(bool success)
    {
        if (success)
            StartCoroutine(GameCenter_Connected_CR());
        else
            UIManager.Instance.GameStoreDisconnected();
    }
    /// <summary>
    /// Polls every 2 s and continues only once the user is authenticated with a non-empty id other
    /// than "1000".
    /// </summary>
    IEnumerator GameCenter_Connected_CR()
    {
        while (GameCenter.Instance.UserId == "1000" || !GameCenter.Instance.IsAuthenticated || string.IsNullOrEmpty(GameCenter.Instance.UserId))
        {
            yield return new WaitForSeconds(2f);
        }

        UIManager.Instance.GameStoreConnected();


        // -- Cloud Management
        if (string.IsNullOrEmpty(PlayerPrefsMC.GetString(PlayerPrefsKeys.CloudUserId)))
        {
            PlayerPrefsMC.SetString(PlayerPrefsKeys.CloudUserId, GameCenter.Instance.UserId);
            PlayerPrefsMC.SaveFile();

            WelvoVioCloud.Instance.GameCenterConnected(GameCenter.Instance.UserId);
        }
        else if (GameCenter.Instance.UserId == PlayerPrefsMC.GetString(PlayerPrefsKeys.CloudUserId))
        {
            WelvoVioCloud.Instance.GameCenterConnected(GameCenter.Instance.UserId);
        }
        else
        {
            // Switch between two game center accounts
            UIManager.Instance.LoadingEnabled = true;
            UIManager.Instance.ShowAlert("Switching user...");

            // 1. Backup current account
            if (Application.internetReachability != NetworkReachability.NotReachable)
                yield return WelvoVioCloud.Instance.BackupToCloud_CR(PlayerPrefsMC.GetString(PlayerPrefsKeys.CloudUserId));
            else
                Debug.Log("No internet connection!");


            // 2. Clean PlayerPrefs
            GameBillings.Instance.ResetPurchase();
            LevelsManager.Instance.ResetCheckpoint();
            PointsManager.Instance.ResetBestScore();
            MarblesManager.Instance.ResetMarbles();

            PlayerPrefsMC.SetString(PlayerPrefsKeys.CloudUserId, GameCenter.Instance.UserId);
            PlayerPrefsMC.SaveFile();


            // 3. Restart Game
            yield return null;
            SceneManager.LoadScene(0);
        }
    }

    //  START
    public void Start_Button()
    {
        // Checks run in order. A pending start tip wins. A level beyond the checkpoint is refused;
        // for example, level 5 with checkpoint 3 plays the error. Any level above 0 without a
        // purchase opens the continue panel. Otherwise the game loads.
        UIManager.Instance.PlayButton();

        // check if it is need to show the start tutorial
        if (UIManager.Instance.ShowStartTip())
            return;

        // New Game
        if (UIManager.Instance.LevelSelected > LevelsManager.Instance.CheckPointLevel)
        {
            SoundManager.Instance.PlayError();
            UIManager.Instance.ShowAlert("You need to complete\nthe previous level!");
        }        
        else if (UIManager.Instance.LevelSelected > 0 && !GameBillings.Instance.IsGamePurchased)
        {
            UIManager.Instance.ShowContinuePanel();
        }
        else
        {
            LoadFirstLevel();
        }        
    }
    /// <summary>
    /// Only sets the state and notifies listeners; the level is loaded by those listeners, not
    /// here.
    /// </summary>
    private void LoadFirstLevel()
    {
        gameState = GameStates.LoadingFirstLevel;
        if(OnGameStateUpdated != null)
            OnGameStateUpdated(gameState);
    }
    public void FistLevelLoaded()
    {
        gameState = GameStates.GameMode;
        if(OnGameStateUpdated != null)
            OnGameStateUpdated(gameState);        

        // Blends the shadows toward in-game values over one second.
        StartCoroutine(ChangeQualityShadows(true));
    }
    
    /// <summary>
    /// Pause and continue work only during GameMode and are ignored on the home screen or after the
    /// game ends.
    /// </summary>
    public void PauseGame()
    {
        if (gameState != GameStates.GameMode)
            return;

        UIManager.Instance.GamePaused(true);
    }

    public void ContinueGame()
    {
        if (gameState != GameStates.GameMode)
            return;
        UIManager.Instance.GamePaused(false);
    }

    /// <summary>
    /// Unpauses, then ends the game without the extra-marble offer that EndGame may show.
    /// </summary>
    public void AbandonGame()
    {
        UIManager.Instance.GamePaused(false);
        GameEnded();        
    }


    //  BUY
    public void BuyProVersion_Button()
    {
        UIManager.Instance.LoadingEnabled = true;
        GameBillings.Instance.OpenStore(OnGamePurchased);
    }
    public void RestoreProVersion_Button()
    {
        // On success the loading icon is shown and cleared after 3 s by Invoke, which finds
        // StopLoadingIcon by its name string, so renaming that method breaks it.
        if(GameBillings.Instance.RestorePurchases())
        {
            UIManager.Instance.LoadingEnabled = true;
            UIManager.Instance.HideContinuePanel();
            UIManager.Instance.HideBuyProVersion();

            Invoke("StopLoadingIcon", 3);
        }
        else
        {
            UIManager.Instance.ShowAlert("There is a problem with the Store, check your connection or try again in a few seconds.");
        }
    }
    private void StopLoadingIcon()
    {
        UIManager.Instance.LoadingEnabled = false;
    }
    /// <summary>
    /// Store callback. It always clears the loading icon, then either unlocks the game and backs up
    /// to the cloud, or shows the store's error text.
    /// </summary>
    private void OnGamePurchased(bool success, string error)
    {
        UIManager.Instance.LoadingEnabled = false;

        if (success)
        {
            UIManager.Instance.GamePurchased();
            WelvoVioCloud.Instance.BackupData();
        }
        else
        {
            UIManager.Instance.ShowAlert(error);
        }
    }

    //  CONTINUE Game
    public void ContinueWithCoins_Button()
    {
        // The cost is LevelSelected + 1 coins, so continuing at level 9 costs 10.
        if(PointsManager.Instance.DeductMarblePoints(UIManager.Instance.LevelSelected + 1))
        {
            UIManager.Instance.HideContinuePanel();
            LoadFirstLevel();            
        }
        else
        {
            SoundManager.Instance.PlayError();
            UIManager.Instance.ShowAlert("Sorry, you don't have enough coins to continue.");
        }        
    }
    public void ContinueWithAds_Button()
    {
        UIManager.Instance.LoadingEnabled = true;

        UnityAds.Instance.OnAdsResult += ContinueAdsWatched;

        // Longer ads for later levels: below 40 the ad is skippable after 5 s, 40 to 89 after 10
        // s, 90 to 139 after 15 s, and 140 or more is not skippable. Level 100, for example, gets
        // Seconds15.
        if (UIManager.Instance.LevelSelected < 40)
            UnityAds.Instance.ShowAd(UnityAds.SkippableVideoType.Seconds5);
        else if (UIManager.Instance.LevelSelected < 90)
            UnityAds.Instance.ShowAd(UnityAds.SkippableVideoType.Seconds10);
        else if (UIManager.Instance.LevelSelected < 140)
            UnityAds.Instance.ShowAd(UnityAds.SkippableVideoType.Seconds15);
        else
            UnityAds.Instance.ShowAd(UnityAds.SkippableVideoType.NonSkikppable);
    }
    /// <summary>
    /// A finished or skipped ad both continue the game. Failed and not-ready results only alert.
    /// </summary>
    private void ContinueAdsWatched(UnityAds.ResultVideo result)
    {
        UIManager.Instance.LoadingEnabled = false;

        switch (result)
        {
            case UnityAds.ResultVideo.Failed:
                UIManager.Instance.ShowAlert("Ad Failed. Please try again.");
                SoundManager.Instance.PlayError();
                break;

            case UnityAds.ResultVideo.NoReady:
                UIManager.Instance.ShowAlert("Video not ready yet, please try again in a few seconds.");
                SoundManager.Instance.PlayError();
                break;

            case UnityAds.ResultVideo.Finished:                
                UIManager.Instance.HideContinuePanel();
                LoadFirstLevel();
                break;

            case UnityAds.ResultVideo.Skipped:
                UIManager.Instance.HideContinuePanel();
                LoadFirstLevel();
                break;
        }
    }
    public void StartFromBeginning_Button()
    {
        UIManager.Instance.StartFromBeginning();
        LoadFirstLevel();
    }


    // Share Picture Support
    public void SharePicture_Button()
    {
        StartCoroutine(SharePicture_Button_CR());
    }
    IEnumerator SharePicture_Button_CR()
    {
        UIManager.Instance.LoadingEnabled = true;
        // Waits 0.1 s after the loading icon is shown before the picture is built.
        yield return new WaitForSeconds(.1f);

        picturePath = string.Empty;
        takePicturesManager.SaveGamePictureWithFrame(UIManager.Instance.gamePicturePreview.sprite, PointsManager.Instance.GetBestScore, PicturePathCallback);
        // The loop ends only after PicturePathCallback stores a non-empty path.
        while(picturePath == string.Empty)
        {
            yield return null;
        }

        nativeSharing.ShareImage(picturePath, "Share it", string.Empty);

        yield return null;
        UIManager.Instance.LoadingEnabled = false;
    }

    /// <summary>
    /// Filled by PicturePathCallback and polled by SharePicture_Button_CR. It is reset to empty
    /// before each request.
    /// </summary>
    private string picturePath = string.Empty;
    private void PicturePathCallback(string path)
    {
        picturePath = path;
    }
     

    //  GANE OVER procedures
    public void QuitGame_Button()
    {       
        Application.Quit();
    }

    // Restore
    public void RestoreCloudData_Button()
    {
        StartCoroutine(RestoreCloudData_CR());
    }
    /// <summary>
    /// Waits for the cloud restore to complete before UIManager is told the backup step is done.
    /// </summary>
    IEnumerator RestoreCloudData_CR()
    {
        UIManager.Instance.LoadingEnabled = true;

        yield return WelvoVioCloud.Instance.RestoreData();

        UIManager.Instance.CloudBackupDone();
    }
          

    //  WATCH REWARD VIDEO
    public void WatchVideoReward()
    {
        UIManager.Instance.LoadingEnabled = true;

        UnityAds.Instance.OnAdsResult += CallbackVideoReward;
        UnityAds.Instance.ShowAd(UnityAds.SkippableVideoType.NonSkikppable);
    }
    /// <summary>
    /// Only a finished video pays RewardVideoCoins and closes both unlock panels. A skipped video
    /// counts as an error.
    /// </summary>
    private void CallbackVideoReward(UnityAds.ResultVideo result)
    {
        UIManager.Instance.LoadingEnabled = false;
        switch (result)
        {
            case UnityAds.ResultVideo.Failed:
                UIManager.Instance.ShowAlert("Ad Failed. Please try again.");
                SoundManager.Instance.PlayError();
                break;

            case UnityAds.ResultVideo.NoReady:
                UIManager.Instance.ShowAlert("Video not ready yet, please try again in a few seconds.");
                SoundManager.Instance.PlayError();
                break;

            case UnityAds.ResultVideo.Finished:
                UIManager.Instance.ShowAlert("Congratulation!\nYou just earned " + GlobalVariables.RewardVideoCoins.ToString() + " coins!");
                PointsManager.Instance.AddPoints(GlobalVariables.RewardVideoCoins);

                SoundManager.Instance.WonExtraLife();
                videoRewardCoins.VideoWatched();
                UIManager.Instance.CloseUnlockExtraMarblePanel();
                UIManager.Instance.CloseUnlockPanel();
                break;

            case UnityAds.ResultVideo.Skipped:
                UIManager.Instance.ShowAlert("Error with the video. Please try again.");
                break;
        }
    }
    public void WatchVideoAdsEndGame_Button()
    {
        UIManager.Instance.LoadingEnabled = true;

        UnityAds.Instance.OnAdsResult += CallbackVideoEndGame;
        UnityAds.Instance.ShowAd(UnityAds.SkippableVideoType.NonSkikppable);        
    }
    /// <summary>
    /// A finished video adds the end-game coins to both the displayed total and PointsManager, and
    /// disables the button so the reward is taken once.
    /// </summary>
    private void CallbackVideoEndGame(UnityAds.ResultVideo result)
    {
        UIManager.Instance.LoadingEnabled = false;

        if (result == UnityAds.ResultVideo.Finished)
        {
            UIManager.Instance.VideoButtonInteractable(false);
            UIManager.Instance.AddPointsForAds(GlobalVariables.RewardVideoEndGameCoins);
            PointsManager.Instance.AddPoints(GlobalVariables.RewardVideoEndGameCoins);
        }
        else
            UIManager.Instance.ShowAlert("Error with the video. Please try again.");
    }
    public void WatchVideoFreeMarble_Button()
    {
        UIManager.Instance.LoadingEnabled = true;

        UnityAds.Instance.OnAdsResult += CallbackVideoFreeMarble;
        UnityAds.Instance.ShowAd(UnityAds.SkippableVideoType.NonSkikppable);
    }
    /// <summary>
    /// A marble is unlocked only if DailyPrizeManager had a free marble pending. Otherwise a
    /// finished video just disables the button.
    /// </summary>
    private void CallbackVideoFreeMarble(UnityAds.ResultVideo result)
    {
        UIManager.Instance.LoadingEnabled = false;

        if (result == UnityAds.ResultVideo.Finished)
        {
            UIManager.Instance.VideoButtonInteractable(false);

            if(DailyPrizeManager.Instance.UseFreeMarble())
            {
                UIManager.Instance.ShowMarbleWon(MarblesManager.Instance.UnlockRandomFreeMarble());
                PlayerPrefsMC.SaveFile();
            }
        }            
        else
            UIManager.Instance.ShowAlert("Error with the video. Please try again.");
    }


    
    // END GAME
    public void MarbleDestroyed()
    {
        if(OnGameStateUpdated != null)
            OnGameStateUpdated(GameStates.MarbleDestroyed);
    }
    /// <summary>
    /// Ignores repeat calls once the game has ended. If UIManager shows the extra-marble panel,
    /// ending waits for ExtraMarbleEndGame_Button or a ContinueWithExtraMarble call.
    /// </summary>
    public void EndGame()
    {
        if (gameState == GameStates.GameEnded)
            return;

        UIManager.Instance.GamePaused(false);        

        if (!UIManager.Instance.ShowExtraMarblePanel())
        {
            GameEnded();
        }            
    }

    private void GameEnded()
    {
        gameState = GameStates.GameEnded;
        if(OnGameStateUpdated != null)
            OnGameStateUpdated(gameState);
    }
    public void ExtraMarbleEndGame_Button()
    {
        UIManager.Instance.HideExtraMarblePanel();

        GameEnded();
    }
    /// <summary>
    /// Game touches stay off until ExtraMarbleLoaded runs as the load callback. The marble id comes
    /// from the saved ExtraMarbleA_ID.
    /// </summary>
    public void ContinueWithExtraMarbleA()
    {
        GameTouchController.Instance.GameTouchesEnabled = false;

        MarblesManager.Instance.LoadExtraMarble(PlayerPrefsMC.GetString(PlayerPrefsKeys.ExtraMarbleA_ID), nightModeEnabled, ExtraMarbleLoaded);
        UIManager.Instance.UseExtraMarbleA();

        ContinueWithExtraMarble();
    }
    public void ContinueWithExtraMarbleB()
    {
        GameTouchController.Instance.GameTouchesEnabled = false;

        MarblesManager.Instance.LoadExtraMarble(PlayerPrefsMC.GetString(PlayerPrefsKeys.ExtraMarbleB_ID), nightModeEnabled, ExtraMarbleLoaded);
        UIManager.Instance.UseExtraMarbleB();

        ContinueWithExtraMarble();
    }
    /// <summary>
    /// Needs checkPoint to be set. The player and the gate both restart from that checkpoint.
    /// </summary>
    private void ContinueWithExtraMarble()
    {
        PlayerController.Instance.RestartFromCheckpoint(checkPoint.transform.position);
        checkPoint.RestartFromCheckPoint();
    }
    private void ExtraMarbleLoaded()
    {
        GameTouchController.Instance.GameTouchesEnabled = true;
    }

    
    //  RESTART GAME procedures
    public void Restart_Button()
    {
        gameState = GameStates.Home;
        if(OnGameStateUpdated != null)
            OnGameStateUpdated(gameState);

        StartCoroutine(ChangeQualityShadows(false));
    }

    /// <summary>
    /// Target shadow distance is 3.5 with a tall camera or 2.5 otherwise in game, and 0.3 at home.
    /// Normal bias is 0 in game and 0.4 at home.
    /// </summary>
    IEnumerator ChangeQualityShadows(bool inGame)
    {
        float shadowDistanceTarget = inGame ? CameraController.Instance.IsTallCamera ? 3.5f : 2.5f : 0.3f;
        float shadowDistanceStart = QualitySettings.shadowDistance;
        float shadowNormalBiasTarget = inGame ? 0f : 0.4f;
        float shadowNormalBiasStart = mainLight.shadowNormalBias;

        float timer = 0;
        float timeToLerp = 1;

        // Because timeToLerp is 1, the timer is used directly as the lerp fraction. For example,
        // at 0.5 s a distance moving from 0.3 to 2.5 is 1.4.
        while (timer < timeToLerp)
        {
            //Change Shadow Quality
            mainLight.shadowNormalBias = Mathf.Lerp(shadowNormalBiasStart, shadowNormalBiasTarget, timer);
            QualitySettings.shadowDistance =  Mathf.Lerp(shadowDistanceStart, shadowDistanceTarget, timer);

            timer += Time.deltaTime;

            yield return null;
        }

        // Finish
        mainLight.shadowNormalBias = shadowNormalBiasTarget;
        QualitySettings.shadowDistance = shadowDistanceTarget;
    }


    //  COLLECTION
    public void ShowCollection_Button()
    {
        // Night mode is turned off before the collection is shown.
        if (nightModeEnabled)
            SwitchNightMode();

        UIManager.Instance.ShowCollection();
        PlayerController.Instance.Hide();
    }

    public void HideCollection_Button()
    {
        UIManager.Instance.HideCollection();
    }

    
    public void ShareCollection_Button()
    {
        StartCoroutine(ShareCollection_CR());
    }
    /// <summary>
    /// Takes the picture, waits a frame, then plays the flash and shutter sound. The share sheet
    /// opens only after both have finished.
    /// </summary>
    public IEnumerator ShareCollection_CR()
    {
        string pathPicture = takePicturesManager.TakePictureCollection();
        yield return null;

        UIManager.Instance.StartFlahsEffect();
        SoundManager.Instance.TakePicture();

        while(UIManager.Instance.IsFlashing)
        {
            yield return null;
        }
        while(SoundManager.Instance.IsPlaying)
        {
            yield return null;
        }      

        nativeSharing.ShareImage(pathPicture, "Share your Collection", "This is my Marble Collection!");
    }

    public void ShareProMarble_Button()
    {
        StartCoroutine(ShareProMarble_CR());
    }
    public IEnumerator ShareProMarble_CR()
    {
        string pathPicture = takePicturesManager.TakePictureProMarble();

        SoundManager.Instance.TakePicture();
        UIManager.Instance.StartFlahsEffect();

        while (UIManager.Instance.IsFlashing)
        {
            yield return null;
        }
        while (SoundManager.Instance.IsPlaying)
        {
            yield return null;
        }
        
        nativeSharing.ShareImage(pathPicture, "Share Marble", "Look at how awesome my Marble is!");
    }

    public void MarbleCollectionShare_Button()
    {
        nativeSharing.ShareMessage("Marble Collection", "I'm loving this game, you should check it out too! #marblecollection www.studio.example/marble-collection/");
    }

    //  MARBLE
    public void MarbleSelected(MarbleInfo marbleInfo)
    {
        // An unlocked marble is loaded when the current slot is chosen, or offered for an extra
        // slot. A locked marble opens the unlock panel.
        if (marbleInfo.unlocked)
        {
            // Set Marble for Game
            if(marbleSelection == MarbleSelection.CurrentMarble)
            {
                MarblesManager.Instance.LoadMarble(marbleInfo);
                UIManager.Instance.SelectMarble(marbleInfo.index);

                // Night mode is ON: keep it if the marble supports it, otherwise switch it off
                if(nightModeEnabled)
                {
                    if (MarblesManager.Instance.MarbleProperty.IsNightModeAvaliable)
                        MarblesManager.Instance.MarbleProperty.NightModeEnabled = true;
                    else
                        SwitchNightMode();
                }

                PlayerPrefsMC.SaveFile();
            }
            else
            {
                marbleInfo_ToUnlock = marbleInfo;
                UIManager.Instance.ShowBuyExtraMarblePanel(marbleInfo_ToUnlock);
            }            
        }
        else
        {
            // Unlock Panel
            marbleInfo_ToUnlock = marbleInfo;
            UIManager.Instance.ShowUnlockMarblePanel(marbleInfo_ToUnlock);
        }
    }

    public void CloseUnlockMarble_Button()
    {
        marbleInfo_ToUnlock = null;
        UIManager.Instance.CloseUnlockPanel();
    }
    public void CloseUnlockExtraMarble_Button()
    {
        marbleInfo_ToUnlock = null;
        UIManager.Instance.CloseUnlockExtraMarblePanel();
    }

    /// <summary>
    /// Requires marbleInfo_ToUnlock from MarbleSelected. Coins are deducted first, and nothing is
    /// unlocked if the player cannot pay.
    /// </summary>
    public void UnlockMarble_Button()
    {       
        // deduct points from the Player
        if (PointsManager.Instance.DeductMarblePoints(marbleInfo_ToUnlock.price))
        {
            // The second argument tells MarblesManager and UIManager whether the unlocked marble
            // should become the current one.
            MarblesManager.Instance.UnlockMarble(marbleInfo_ToUnlock, marbleSelection == MarbleSelection.CurrentMarble);
            UIManager.Instance.MarbleUnlocked(marbleInfo_ToUnlock, marbleSelection == MarbleSelection.CurrentMarble);

            // The same night-mode rule as in MarbleSelected: keep night mode if the marble
            // supports it, otherwise switch it off.
            if(nightModeEnabled)
            {
                if (MarblesManager.Instance.MarbleProperty.IsNightModeAvaliable)
                    MarblesManager.Instance.MarbleProperty.NightModeEnabled = true;
                else
                    SwitchNightMode();
            }

            PlayerPrefsMC.SaveFile();
            WelvoVioCloud.Instance.BackupData();

            // GameCenter achievement
            GameCenter.Instance.UnlockMarbleAchievements();

            marbleInfo_ToUnlock = null;
        }
        else
        {
            SoundManager.Instance.PlayError();
        }            
    }

    public void BuyExtraMarble_Button()
    {
        // The price depends on which extra slot is being filled.
        int price = (marbleSelection == MarbleSelection.ExtraMarbleA) ? GlobalVariables.ExtraMarbleACost : GlobalVariables.ExtraMarbleBCost;

        // A pending free extra marble is tried first. Because || short-circuits, when it succeeds
        // no coins are deducted.
        if (DailyPrizeManager.Instance.UseFreeExtraMarble() || PointsManager.Instance.DeductMarblePoints(price))
        {
            SoundManager.Instance.ExtraMarbleBought();

            UIManager.Instance.SelectExtraMarble(marbleInfo_ToUnlock.id, marbleInfo_ToUnlock.spriteImage);
            UIManager.Instance.CloseUnlockExtraMarblePanel();

            marbleInfo_ToUnlock = null;
        }
        else
        {
            SoundManager.Instance.PlayError();
        }            
    }      
        
    //  INITIALIZE
    private void Awake()
    {
        _instance = this;
    }
}
