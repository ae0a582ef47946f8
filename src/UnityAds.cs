using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Advertisements; //Unity Ads

/// <summary>
/// UnityAds class
/// </summary>
public class UnityAds : MonoBehaviour
{
    /// <summary>
    /// ResultVideo
    /// </summary>
    public enum ResultVideo { Finished, Skipped, Failed, NoReady };


    public delegate void ShowAdsResult(ResultVideo result);
    /// <summary>
    /// One-shot: cleared after every result, so callers must set it again before each ShowAd.
    /// </summary>
    public ShowAdsResult OnAdsResult;

    ///
    /// --------- PRIVATE VARIABLES ---------
    /// 

    //Class instance
    private static UnityAds _instance;

    //Game ID
    private string gameId = "YOUR_UNITY_ADS_GAME_ID"; 

    //Ads type
    public enum SkippableVideoType { Seconds5, Seconds10, Seconds15, NonSkikppable };
    private string skippable5Id = "video5";
    private string skippable10Id = "video10";
    private string skippable15Id = "video15";
    private string nonSkippableId = "rewardedVideo";

    /// <summary>
    /// Instance class
    /// </summary>
    public static UnityAds Instance
    {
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

    // Start is called before the first frame update
    void Start()
    {
        //Init
        if (Advertisement.isSupported && !Advertisement.isInitialized) Advertisement.Initialize(gameId, false);
    }

    /// <summary>
    /// ShowAd - Skippable or noskippable ad
    /// </summary>
    public void ShowAd(SkippableVideoType skippableVideo = SkippableVideoType.NonSkikppable)
    {
        // Default for NonSkikppable, which has no case in the switch.
        string placementId = nonSkippableId;

        switch (skippableVideo)
        {
            case SkippableVideoType.Seconds5:
                placementId = skippable5Id;
            break;
            case SkippableVideoType.Seconds10:
                placementId = skippable10Id;
                break;
            case SkippableVideoType.Seconds15:
                placementId = skippable15Id;
            break;
        }

        if (Advertisement.isInitialized && Advertisement.IsReady(placementId))
        {
            ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(placementId, options);
        }
        else
        {
            // Reported synchronously, before ShowAd returns.
            if (OnAdsResult != null) { OnAdsResult(ResultVideo.NoReady); OnAdsResult = null;  }
        }
    }

    /// <summary>
    /// HandleShowResult
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        // Runs as a coroutine on this object, so the result is delayed rather than sent from the
        // ad callback.
        StartCoroutine(HandleShowResult_CR(result));
    }

    /// <summary>
    /// HandleShowResult_CR - wait a moment before sending the ad result
    /// </summary>
    IEnumerator HandleShowResult_CR(ShowResult result)
    {
        yield return new WaitForSeconds(0.6f); //Audio is unmuted after the ad is hidden but before the event is executed.

        if (OnAdsResult != null)
        {
            // Any other ShowResult value invokes nothing, but the callback is still cleared below.
            switch (result)
            {
                case ShowResult.Finished:
                    OnAdsResult(ResultVideo.Finished);
                break;
                case ShowResult.Skipped:
                    OnAdsResult(ResultVideo.Skipped);
                break;
                case ShowResult.Failed:
                    OnAdsResult(ResultVideo.Failed);
                break;
            }

            OnAdsResult = null;
        }
    }
}
