using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Google Play Games, the cloud backup on the studio server, and sharing through the Android intent.
/// </summary>
public class OnlineTests : GameTest, IClassFixture<StudioServerFixture>
{
    private readonly StudioServerFixture server;
    // Each test its own player, as the server keeps every backup for the whole class.
    private readonly string player = "player-" + Guid.NewGuid().ToString("N");

    public OnlineTests(StudioServerFixture server)
    {
        this.server = server;
    }

    private static bool Shown(string name)
    {
        return EngineLoop.FindAll<GameObject>(true).Find(go => go.name == name).activeInHierarchy;
    }

    private string Backup(string user)
    {
        using (HttpClient client = new HttpClient())
            return client.GetStringAsync(server.Address + "/mc/cloudRestore.php?user=" + user).Result;
    }

    private void SaveProgress(string cloudUser, string marbles, int best, bool pro)
    {
        PlayerPrefsMC.SetString(PlayerPrefsKeys.CloudUserId, cloudUser);
        PlayerPrefsMC.SetString(PlayerPrefsKeys.MarbleIdsUlocked, marbles);
        PlayerPrefsMC.SetInt(PlayerPrefsKeys.BestScore, best);
        PlayerPrefsMC.SetBool(PlayerPrefsKeys.IsProVersion, pro);
        PlayerPrefsMC.SetInt(PlayerPrefsKeys.CheckPointLevel, 10);
        PlayerPrefsMC.SaveFile();
    }

    // Refused without a player, then signed in with the button.
    [Fact]
    public void SignInButtonConnectsAndOpensAchievementsAndLeaderboard()
    {
        Launch();
        Run("press GameController.ConnectGameCenter_Button");
        Assert.True(Shown("gameStoreButton"));
        Assert.False(Shown("achievementsButton"));
        Assert.DoesNotContain("screen shown", Run("press GameCenter.ShowAchievements", "press GameCenter.ShowLeaderboard"));

        Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", player);
        Run("press GameController.ConnectGameCenter_Button", "wait 0.5");

        Assert.False(Shown("gameStoreButton"));
        Assert.True(Shown("achievementsButton") && Shown("leaderboardButton"));
        string screens = Run("press GameCenter.ShowAchievements", "press GameCenter.ShowLeaderboard");
        Assert.Contains("Achievements screen shown", screens);
        Assert.Contains("Leaderboard screen shown: " + GPGSIds.leaderboard_best_score, screens);
        Assert.Equal(player, PlayerPrefsMC.GetString(PlayerPrefsKeys.CloudUserId));
    }

    // GameCenter_Connected_CR at start: the first account is kept, the same one changes nothing, a different one
    // backs up the old account, clears the progress and reloads the scene.
    [Theory]
    [InlineData("", false)]
    [InlineData("same", false)]
    [InlineData("other", true)]
    public void SignInAtStartKeepsOrSwitchesTheSavedAccount(string savedUser, bool switches)
    {
        string oldUser = savedUser == "same" ? player : savedUser == "other" ? player + "-old" : "";
        SaveProgress(oldUser, "Stone;", 50, true);
        Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", player);
        Launch();
        Run("wait 1");

        Assert.Equal(player, PlayerPrefsMC.GetString(PlayerPrefsKeys.CloudUserId));
        Assert.True(Shown("achievementsButton"));
        Assert.Equal(switches ? 0 : 50, PointsManager.Instance.GetBestScore);
        Assert.Equal(switches ? "" : "Stone;", PlayerPrefsMC.GetString(PlayerPrefsKeys.MarbleIdsUlocked));
        Assert.Equal(!switches, GameBillings.Instance.IsGamePurchased);
        Assert.Equal(switches ? 0 : 10, LevelsManager.Instance.CheckPointLevel);
        if (switches)
            Assert.Equal("Stone;\n50\n0", Backup(oldUser));
    }

    // A player's name is kept whole: a line break in it saves no flag of its own.
    [Fact]
    public void SignInNameWithALineBreakLeavesProOffAfterARelaunch()
    {
        Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", player + "\n" + PlayerPrefsKeys.IsProVersion + "=1");
        Launch();
        Run("wait 1");

        // Relaunched signed out, on a copy of the data folder, so that the file is read again.
        Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", null);
        string relaunch = Path.Combine(DataPath, "relaunch");
        Directory.CreateDirectory(relaunch);
        File.Copy(Path.Combine(DataPath, "PlayerPrefsMC.txt"), Path.Combine(relaunch, "PlayerPrefsMC.txt"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", relaunch);
        EngineLoop.Reset();
        Launch();
        Assert.False(GameBillings.Instance.IsGamePurchased);
        Assert.Equal(player + "\n" + PlayerPrefsKeys.IsProVersion + "=1", PlayerPrefsMC.GetString(PlayerPrefsKeys.CloudUserId));
    }

    [Fact]
    public void BackupIsRestoredIntoAFreshDataFolderOfTheSamePlayer()
    {
        SaveProgress("", "Stone;", 50, false);
        Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", player);
        Launch();
        Assert.False(Shown("cluodIcon"));
        UnityPurchasing.TakePaymentsForTests(true);
        Run("press GameController.BuyProVersion_Button", "wait 1");

        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(DataPath, "device2"));
        EngineLoop.Reset();
        Launch();
        Run("wait 1");
        Assert.True(Shown("cluodIcon"));
        Assert.False(GameBillings.Instance.IsGamePurchased);

        Run("press GameController.RestoreCloudData_Button", "wait 1");

        Assert.False(Shown("cluodIcon"));
        Assert.False(Shown("loadingPanel"));
        Assert.Equal(50, PointsManager.Instance.GetBestScore);
        Assert.True(Array.Find(MarblesManager.Instance.MarblesList, m => m.id == "Stone").unlocked);
        // The studio server never vouches for a purchase, so PRO is not restored.
        Assert.False(GameBillings.Instance.IsGamePurchased);
        Assert.Contains(PlayerPrefsKeys.BestScore + "=50", File.ReadAllText(Path.Combine(DataPath, "device2", "PlayerPrefsMC.txt")));
    }

    // The restore only adds: a lower best score, a marble unlocked already and a PRO flag the backup lacks stay, and
    // a free prize restored is no longer offered.
    [Fact]
    public void RestoreNeitherLowersTheBestScoreNorAddsAMarbleTwiceNorDropsPro()
    {
        using (HttpClient client = new HttpClient())
            client.GetStringAsync(server.Address + "/mc/cloudBackup.php?user=" + player + "&marbles=Stone;Glass;&best=50&pro=0").Wait();
        SaveProgress(player, "Stone;", 80, true);
        Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", player);
        Launch();

        Run("wait 1", "press GameController.RestoreCloudData_Button", "wait 1");

        Assert.Equal(80, PointsManager.Instance.GetBestScore);
        Assert.Equal("Stone;Glass;", PlayerPrefsMC.GetString(PlayerPrefsKeys.MarbleIdsUlocked));
        Assert.True(GameBillings.Instance.IsGamePurchased);
        // Glass was one of the four free prizes; Stone, another, was unlocked already.
        Assert.Equal(2, MarblesManager.Instance.NumberFreeMarblesAvailable);
    }

    // The picture taken on level 9 is framed and shared after the game.
    [Fact]
    public void EndGamePictureTakenDuringPlayIsFramedAndShared()
    {
        Launch();
        StartGame();
        for (int gate = 0; gate < 10; gate++)
            PassGate();
        Run("enter TakeSilentPicture Player");
        RenderTexture taken = Play.Field<RenderTexture>(GameController.Instance.takePicturesManager, "screenPicture");
        Run("press GameController.AbandonGame", "wait 3");
        Assert.True(Shown("shareButton"));

        string frame = Run("press GameController.SharePicture_Button", "wait 0.25", "show");
        Assert.Contains("Message: My best score is 9", frame);
        string shared = Run("wait 1");

        Assert.Matches("chooser \"Share it\" -> ACTION_SEND type=image/png EXTRA_STREAM=file://.*\\.png EXTRA_TEXT=\n", shared);
        Assert.True(File.Exists(Regex.Match(shared, "file://(\\S+\\.png)").Groups[1].Value));
        Assert.False(Shown("loadingPanel"));
        // Once framed, the game picture's render texture is let go.
        Assert.True(taken == null);
    }

    // The home screen's collection picture, marble picture and message.
    [Theory]
    [InlineData("ShareCollection_Button", "chooser \"Share your Collection\" -> ACTION_SEND type=image/png EXTRA_STREAM=file://.*\\.png EXTRA_TEXT=This is my Marble Collection!")]
    [InlineData("ShareProMarble_Button", "chooser \"Share Marble\" -> ACTION_SEND type=image/png EXTRA_STREAM=file://.*\\.png EXTRA_TEXT=Look at how awesome my Marble is!")]
    [InlineData("MarbleCollectionShare_Button", "chooser \"Marble Collection\" -> ACTION_SEND type=text/plain EXTRA_TEXT=I'm loving this game")]
    public void HomeScreenSharesGoThroughTheAndroidIntent(string button, string intent)
    {
        Launch();

        string shared = Run("press GameController." + button, "wait 1");

        Assert.Matches("startActivity: " + intent, shared);
        Match picture = Regex.Match(shared, "file://(\\S+\\.png)");
        Assert.True(!picture.Success || File.Exists(picture.Groups[1].Value));
    }
}
