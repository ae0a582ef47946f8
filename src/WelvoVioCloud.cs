using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps each signed-in player's unlocked marbles, best score and PRO flag on the studio server, and
/// brings them back. With no connection or no backup nothing changes.
/// </summary>
public class WelvoVioCloud : MonoBehaviour
{
    private const string BackupUrl = "http://www.studio.example/mc/cloudBackup.php";
    private const string RestoreUrl = "http://www.studio.example/mc/cloudRestore.php";

    private static WelvoVioCloud _instance;
    public static WelvoVioCloud Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// GameCenterConnected - shows the cloud icon when the player has a backup
    /// </summary>
    public void GameCenterConnected(string userId)
    {
        StartCoroutine(GameCenterConnected_CR(userId));
    }
    IEnumerator GameCenterConnected_CR(string userId)
    {
        WWW www = new WWW(RestoreUrl + "?user=" + Uri.EscapeDataString(userId));
        yield return www;

        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            UIManager.Instance.CloudBackupAvailable();
        }
    }

    /// <summary>
    /// BackupData - sends the signed-in player's backup
    /// </summary>
    public void BackupData()
    {
        string userId = PlayerPrefsMC.GetString(PlayerPrefsKeys.CloudUserId);

        if (!string.IsNullOrEmpty(userId))
            StartCoroutine(BackupToCloud_CR(userId));
    }

    /// <summary>
    /// BackupToCloud_CR - sends this device's marbles, best score and PRO flag as the player's backup
    /// </summary>
    public IEnumerator BackupToCloud_CR(string userId)
    {
        string url = BackupUrl + "?user=" + Uri.EscapeDataString(userId)
            + "&marbles=" + Uri.EscapeDataString(MarblesManager.Instance.MarbleIdsUlocked)
            + "&best=" + PointsManager.Instance.GetBestScore
            + "&pro=" + (GameBillings.Instance.IsGamePurchased ? 1 : 0);

        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
            Debug.Log("Cloud backup failed: " + www.error);
    }

    /// <summary>
    /// RestoreData - fetches the signed-in player's backup and restores each part
    /// </summary>
    public IEnumerator RestoreData()
    {
        string userId = PlayerPrefsMC.GetString(PlayerPrefsKeys.CloudUserId);
        if (string.IsNullOrEmpty(userId))
            yield break;

        WWW www = new WWW(RestoreUrl + "?user=" + Uri.EscapeDataString(userId));
        yield return www;

        if (!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text))
            yield break;

        // One a line: unlocked marble ids ("Id;Id;"), best score, PRO flag (1 or 0).
        string[] values = www.text.Split('\n');
        int bestScore;
        if (values.Length != 3 || !int.TryParse(values[1].Trim(), out bestScore))
            yield break;

        MarblesManager.Instance.RestoreMarbles(values[0].Trim());
        PointsManager.Instance.RestoreBestScore(bestScore);
        GameBillings.Instance.CloudRestore(values[2].Trim() == "1");

        PlayerPrefsMC.SaveFile();
    }
}
