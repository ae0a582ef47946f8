/*
 * Grants return-visit prizes that alternate between a free extra marble and a free marble, and
 * keeps their flags in PlayerPrefs. Start loads both flags, then runs a coroutine that fetches the
 * server's date and compares it with the date stored at the last grant. If 12 or more hours have
 * passed, the next prize in turn is awarded. GameController spends the prizes through
 * UseFreeExtraMarble and UseFreeMarble. The game-state broadcast tells this class whether play has
 * begun, which decides whether the prize alert is shown.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class DailyPrizeManager : MonoBehaviour {

    static DailyPrizeManager _instance;
    public static DailyPrizeManager Instance
    {
        get { return _instance; }
    }

    private bool freeExtraMarble;
    /// <summary>
    /// Set when the first level starts loading. After that, extra-marble prizes are still granted
    /// but without the alert.
    /// </summary>
    private bool playerStartedPlaying;
    private bool freeMarble;
    public bool FreeExtraMarble
    {
        get { return freeExtraMarble; }
    }
    public bool FreeMarble
    {
        get { return freeMarble; }
    }

    /// <summary>
    /// Returns true only when a free extra marble was pending, and clears both the field and the
    /// saved flag so it is spent once. GameController calls this before charging coins.
    /// </summary>
    public bool UseFreeExtraMarble()
    {
        if(freeExtraMarble)
        {
            PlayerPrefs.SetInt(PlayerPrefsKeys.FreeExtraMarble, 0);
            PlayerPrefs.Save();

            freeExtraMarble = false;
            return true;
        }

        return false;
    }
    /// <summary>
    /// Spends a pending free marble in the same way. The video callback in GameController calls it
    /// to decide whether a marble is unlocked.
    /// </summary>
    public bool UseFreeMarble()
    {
        if (freeMarble)
        {
            PlayerPrefs.SetInt(PlayerPrefsKeys.FreeMarble, 0);
            PlayerPrefs.Save();

            freeMarble = false;
            return true;
        }

        return false;
    }

    private void Awake()
    {
        _instance = this;
    }
    
    // Use this for initialization
    void Start ()
    {
        // Any stored value other than 1 reads as false, including 0 for a missing key.
        freeExtraMarble = PlayerPrefs.GetInt(PlayerPrefsKeys.FreeExtraMarble) == 1;

        freeMarble = PlayerPrefs.GetInt(PlayerPrefsKeys.FreeMarble) == 1;

        StartCoroutine(CheckDailyPrize_CR());

        // Needs GameController.Instance to be set already. Its Awake runs before this Start when
        // both objects are in the loaded scene.
        GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
    }

    void OnGameStateUpdated(GameController.GameStates gameState)
    {
        if(gameState == GameController.GameStates.LoadingFirstLevel)
        {
            playerStartedPlaying = true;

            // The handler unsubscribes after the first LoadingFirstLevel, so the flag stays true
            // for the rest of the session.
            GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
        }
    }
    IEnumerator CheckDailyPrize_CR()
    {
        // delayTime counts down from 1 s during the download and the rest is waited out below, so
        // the response is handled no sooner than about a second after the request. For example, a
        // 0.3 s download is followed by 0.7 s of waiting.
        float delayTime = 1;
        float elapsedTime = 0;

        WWW www = new WWW("http://www.studio.example/mc/currentDate.php");
        while (!www.isDone)
        {
            yield return null;

            elapsedTime += Time.deltaTime;
            // Gives up without changing anything if the request is still running after 5 s.
            if (elapsedTime > 5)
                yield break;

            delayTime -= Time.deltaTime;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }

        while (delayTime > 0)
        {
            delayTime -= Time.deltaTime;
            yield return null;
        }

        try
        {
            // The text must split on '-' into exactly six integers: year, month, day, hour, minute
            // and second. Any other count exits; non-numeric or out-of-range fields throw and are
            // logged by the catch.
            string[] values = www.text.Split(new char[] { '-' });
            if(values.Length != 6)
            {
                yield break;
            }

            DateTime newDate = new DateTime(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]),
                                              int.Parse(values[3]), int.Parse(values[4]), int.Parse(values[5]));

            // First run only records the server date, once it has parsed, so a prize can appear no
            // earlier than the next launch 12 or more hours later.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsKeys.DailyPrice_LastDate)))
            {
                PlayerPrefs.SetString(PlayerPrefsKeys.DailyPrice_LastDate, www.text);
                PlayerPrefs.Save();
                yield break;
            }

            // The stored value is an earlier raw response, so it parses the same way.
            values = PlayerPrefs.GetString(PlayerPrefsKeys.DailyPrice_LastDate).Split(new char[] { '-' });
            DateTime lastDate = new DateTime(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]),
                                              int.Parse(values[3]), int.Parse(values[4]), int.Parse(values[5]));


            // Uses the full difference, not calendar days. At 11.9 hours nothing is granted and
            // the stored date is kept, so the next launch still measures from the last grant.
            if ((newDate - lastDate).TotalHours >= 12)
            {
                // New prize
                if (PlayerPrefs.GetInt(PlayerPrefsKeys.PrizeCounter) == 0)
                {
                    // PrizeCounter alternates between 0 and 1, so successive qualifying checks
                    // give the extra marble, then the free-marble prize, and so on. A pending
                    // extra marble is not granted twice, but the counter still moves on.
                    if(!freeExtraMarble)
                    {
                        freeExtraMarble = true;
                        PlayerPrefs.SetInt(PlayerPrefsKeys.FreeExtraMarble, 1);

                        // The alert and sound play only if the player has not yet started the
                        // first level.
                        if(playerStartedPlaying == false)
                        {
                            UIManager.Instance.ShowAlert("Thanks for coming back!\nYour next Extra Life is for free!");
                            SoundManager.Instance.WonExtraLife();
                        }
                    }

                    PlayerPrefs.SetInt(PlayerPrefsKeys.PrizeCounter, 1);
                }
                else
                {
                    // Grants the free marble only while MarblesManager still has free marbles to
                    // give, and withdraws a pending one once none remain. The counter returns to 0
                    // in every case.
                    if(!freeMarble && MarblesManager.Instance.NumberFreeMarblesAvailable > 0)
                    {
                        freeMarble = true;
                        PlayerPrefs.SetInt(PlayerPrefsKeys.FreeMarble, 1);
                    }
                    else if (freeMarble && MarblesManager.Instance.NumberFreeMarblesAvailable == 0)
                    {
                        freeMarble = false;
                        PlayerPrefs.SetInt(PlayerPrefsKeys.FreeMarble, 0);
                    }

                    PlayerPrefs.SetInt(PlayerPrefsKeys.PrizeCounter, 0);
                }

                // This single Save writes the new date and every SetInt above to disk.
                PlayerPrefs.SetString(PlayerPrefsKeys.DailyPrice_LastDate, www.text);
                PlayerPrefs.Save();
            }
        }
        catch(Exception e)
        {
            Debug.LogError("CheckDailyPrize_CR Error: " + e.Message);
        }        
    }
}
