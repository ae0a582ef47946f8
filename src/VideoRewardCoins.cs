/*
 * Controls a reward-video button that shows a coin amount when the video can be watched and a
 * minutes:seconds countdown when it cannot. The time at which the video becomes available is kept
 * in PlayerPrefs as a dash-separated string and cached in timeVideoAvailable the first time it is
 * read. On enable the button compares that time with now, and if it is more than a second ahead, a
 * coroutine counts down and re-enables the button when time is up. VideoWatched moves the time
 * forward by the configured waiting minutes; a click plays the video only while it is enabled and
 * plays an error sound otherwise.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using System;

public class VideoRewardCoins : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI rewardVideoCoinsLabel;
    [SerializeField] private TextMeshProUGUI rewardVideoTimerLabel;
    private bool videoEnabled;

    /// <summary>
    /// Zero ticks marks the cache as not yet loaded from PlayerPrefs.
    /// </summary>
    private DateTime timeVideoAvailable = new DateTime(0);

    private void Awake()
    {
        rewardVideoCoinsLabel.text = "+" + GlobalVariables.RewardVideoCoins.ToString();
    }

    private void OnEnable()
    {
        // A video that becomes available within one second already counts as enabled.
        videoEnabled = (TimeVideoAvailable - DateTime.Now).TotalSeconds <= 1d;

        if (videoEnabled)
        {
            rewardVideoCoinsLabel.gameObject.SetActive(true);
            rewardVideoTimerLabel.gameObject.SetActive(false);
        }
        else
        {
            rewardVideoCoinsLabel.gameObject.SetActive(false);
            rewardVideoTimerLabel.gameObject.SetActive(true);
            StartCoroutine(Countdown_CR());
        }
    }

    private IEnumerator Countdown_CR()
    {
        TimeSpan timeSpan = TimeVideoAvailable - DateTime.Now;

        while (timeSpan.TotalSeconds > 0)
        {
            // Only Minutes and Seconds are shown, so a wait of 1 hour 5 minutes 30 seconds
            // displays as 05:30.
            rewardVideoTimerLabel.text = timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
            yield return null;
            timeSpan = TimeVideoAvailable - DateTime.Now;
        }

        videoEnabled = true;
        rewardVideoCoinsLabel.gameObject.SetActive(true);
        rewardVideoTimerLabel.gameObject.SetActive(false);
    }

    public void VideoWatched()
    {
        TimeVideoAvailable = DateTime.Now.AddMinutes(GlobalVariables.RewardVideoWaitingMinutes);
    }

    public void ButtonOnClick()
    {
        if(videoEnabled)
            GameController.Instance.WatchVideoReward();
        else
            // Reproduce a sound to regret the user that the video isnt available to watch
            SoundManager.Instance.PlayError();
    }

    public DateTime TimeVideoAvailable
    {
        get
        {
            if (timeVideoAvailable.Ticks == 0)
            {
                // An empty stored value splits into a single part, which the length check below
                // treats as nothing saved.
                string[] dateParse = PlayerPrefs.GetString(PlayerPrefsKeys.VideoReward_Date, string.Empty).Split('-');

                // With nothing saved, the time is set 5 seconds in the past, so the video is
                // available at once.
                if (dateParse.Length < 2)
                    timeVideoAvailable = DateTime.Now.AddSeconds(-5);
                else
                    timeVideoAvailable = new DateTime(int.Parse(dateParse[0]), int.Parse(dateParse[1]), int.Parse(dateParse[2]), int.Parse(dateParse[3]), int.Parse(dateParse[4]), int.Parse(dateParse[5]));
            }
            return timeVideoAvailable;
        }
       
        set
        {
            timeVideoAvailable = value;
            // Writes year, month, day, hour, minute and second joined by dashes, the same order
            // the getter parses back; milliseconds are dropped.
            PlayerPrefs.SetString(PlayerPrefsKeys.VideoReward_Date, value.Year+"-"+value.Month.ToString("00")+"-"+value.Day.ToString("00")+"-"+value.Hour.ToString("00")+"-"+value.Minute.ToString("00")+"-"+value.Second.ToString("00"));
            PlayerPrefs.Save();
        }
    }
}
