/*
 * Connects the game to Google Play Games and reports its results there. Start configures and
 * activates the platform, shows a connecting state, signs the user in and tells GameController
 * whether sign-in worked. It then listens for game state changes so that each GameEnded state
 * sends the current score to the best-score leaderboard. The public methods first check that the
 * user is signed in; the screen-opening ones show a disconnected state in the UI when they are
 * not.
 */
using UnityEngine;

using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using GooglePlayGames.BasicApi;


/// <summary>
/// GameCenter class, using Google Play Games Services API methods
/// </summary>
public class GameCenter : MonoBehaviour
{
    // ---------- Login callback -------

    //Login success
    public delegate void DelegateAuthenticate(bool success);

    // ---------- PRIVATE VARIABLES -------

    // Unique achievement and leaderboard IDs.

    private string ACH_1MARBLE = GPGSIds.achievement_first_marble;
    /// <summary>
    /// The numbers in these names match the unlocked-marble thresholds that
    /// UnlockMarbleAchievements checks before it reports each one.
    /// </summary>
    private string ACH_5MARBLES = GPGSIds.achievement_marble_5;
    private string ACH_10MARBLES = GPGSIds.achievement_marble_10;
    private string ACH_30MARBLES = GPGSIds.achievement_marble_30;
    private string ACH_50MARBLES = GPGSIds.achievement_marble_50; 
    private string ACH_100MARBLES = GPGSIds.achievement_marble_100;

    /// <summary>
    /// ShowLeaderboard opens this leaderboard, and LeaderboardBestScore submits scores to it.
    /// </summary>
    private string LEAD_BEST_SCORE = GPGSIds.leaderboard_best_score;

    //Class instance
    private static GameCenter _instance;

    /// <summary>
    /// Instance class
    /// </summary>
    public static GameCenter Instance
    {
        // Holds whichever GameCenter ran Awake last, and is null until an Awake has run.
        get { return _instance; }
    }

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        //Assign class
        _instance = this;
    }

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
        //PlayGamesClientConfiguration
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        //Configure
        PlayGamesPlatform.InitializeInstance(config);

        //Activate
        PlayGamesPlatform.Activate();

        //Show that we are connecting
        UIManager.Instance.GameStoreConnecting();

        // Authenticate and notify the game controller of the result
        Social.localUser.Authenticate((bool success) => {
            
            // Sign-in finishes asynchronously, so GameController learns the outcome in this
            // callback, after Start has returned.
            GameController.Instance.GameCenter_Connected(success);
        });

        // After this subscription, GameController's state changes reach OnGameStateUpdated.
        GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
    }

    /// <summary>
    /// OnGameStateUpdated
    /// </summary>
    void OnGameStateUpdated(GameController.GameStates gameState)
    {
        // Only GameEnded is handled; all other states are ignored.
        switch(gameState)
        {
            case GameController.GameStates.GameEnded:
                LeaderboardBestScore();
            break;
        }
    }

    /// <summary>
    /// IsAuthenticated
    /// </summary>
    public bool IsAuthenticated
    {
        get
        {
            // Reading this property also updates the UI, so a simple status check shows the
            // disconnected state when the user is signed out.
            if(!Social.localUser.authenticated)
            {
                UIManager.Instance.GameStoreDisconnected();
            }

           return Social.localUser.authenticated;
        }
    }

    //Local user ID
    public string UserId
    {
        get
        {
            return Social.localUser.id;
        }
    }

    //Local user name
    public string UserName
    {
        get
        {
            return Social.localUser.userName;
        }
    }

    //Local user icon
    public Texture2D UserIcon
    {
        get
        {
            return Social.localUser.image;
        }
    }

#region <<------LEADERBOARDS---------->>

    /// <summary>
    /// ShowAchievements
    /// </summary>
    public void ShowAchievements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            UIManager.Instance.GameStoreDisconnected();
        }
    }

    /// <summary>
    /// ShowLeaderboard
    /// </summary>
    public void ShowLeaderboard()
    {
        if(Social.localUser.authenticated)
        {
            // Opens the leaderboard on its weekly view; the status callback is empty, so how the
            // screen was closed is ignored.
            PlayGamesPlatform.Instance.ShowLeaderboardUI(LEAD_BEST_SCORE,
            LeaderboardTimeSpan.Weekly,
            (UIStatus uiStatus) => {
            });
        }
        else
        {
            UIManager.Instance.GameStoreDisconnected();
        }
    }
#endregion //LEADERBOARDS

#region <<-----LOGIN LOGOUT METHODS----->>

    /// <summary>
    /// Authenticate - just for logging the user in
    /// </summary>
    public void Authenticate(DelegateAuthenticate callback = null)
    {
        // Unlike the sign-in in Start, this does not notify GameController; when callback is null,
        // the result is dropped.
        Social.localUser.Authenticate((bool success) => {
            if (callback != null) callback(success);
        });
    }

#endregion
 
#region <<------ACHIVEMENTS METHODS-------->>

    /// <summary>
    /// UnlockMarbleAchievements
    /// </summary>
    public void UnlockMarbleAchievements()
    {
        // The count is read even when the user is signed out and nothing is reported.
        int marblesNum = MarblesManager.Instance.NumMarblesBeenUnlocked;

        // Each achievement is reported at 100%, so calling this again re-reports any already
        // unlocked. With 12 marbles, first, 5 and 10 are reported, while 30, 50 and 100 are not.
        // The first-marble achievement is reported even when the count is 0.
        if (Social.localUser.authenticated)
        {
            //Marble 1 - starter
            Social.ReportProgress(ACH_1MARBLE, 100.0f, (bool success) => { });

            //Marble 5
            if (marblesNum >= 5) Social.ReportProgress(ACH_5MARBLES, 100.0f, (bool success) => { });

            //Marble 10
            if (marblesNum >= 10) Social.ReportProgress(ACH_10MARBLES, 100.0f, (bool success) => { });

            //Marble 30
            if (marblesNum >= 30) Social.ReportProgress(ACH_30MARBLES, 100.0f, (bool success) => { });

            //Marble 50
            if (marblesNum >= 50) Social.ReportProgress(ACH_50MARBLES, 100.0f, (bool success) => { });

            //Marble 100
            if (marblesNum >= 100) Social.ReportProgress(ACH_100MARBLES, 100.0f, (bool success) => { });
        }
    }

#endregion

 #region <<-----LEADERBOARD METHODS------>>

    /// <summary> 
    /// LeaderboardBestScore - Update score
    /// </summary>
    void LeaderboardBestScore()
    {
        if (Social.localUser.authenticated)
        {
            // When the user is signed out this does nothing, and no UI is shown. Otherwise it
            // submits the current score, and the success flag is ignored.
            Social.ReportScore(PointsManager.Instance.GetCurrentScore, LEAD_BEST_SCORE, (bool success) => { });
        }
    }

    #endregion
}
