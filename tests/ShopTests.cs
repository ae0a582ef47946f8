using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The PRO store, the marble list, extra lives, the daily prize and the video rewards.
/// </summary>
public class ShopTests : GameTest, IClassFixture<StudioServerFixture>
{
    private static bool Shown(string name)
    {
        return EngineLoop.FindAll<GameObject>(true).Find(go => go.name == name).activeInHierarchy;
    }

    // What the progress file keeps under the key.
    private string Kept(string key)
    {
        foreach (string line in File.ReadAllLines(Path.Combine(DataPath, "PlayerPrefsMC.txt")))
        {
            if (line.StartsWith(key + "="))
                return line.Substring(key.Length + 1);
        }
        return "";
    }

    private static void Progress(int coins, string unlocked, string slotA = "", string slotB = "")
    {
        PlayerPrefsMC.SetInt(PlayerPrefsKeys.TotalPoints, coins);
        PlayerPrefsMC.SetString(PlayerPrefsKeys.MarbleIdsUlocked, unlocked);
        PlayerPrefsMC.SetString(PlayerPrefsKeys.ExtraMarbleA_ID, slotA);
        PlayerPrefsMC.SetString(PlayerPrefsKeys.ExtraMarbleB_ID, slotB);
        PlayerPrefsMC.SaveFile();
    }

    private static string SavePrizeDate(double hoursAgo, int counter)
    {
        string date = DateTime.Now.AddHours(-hoursAgo).ToString("yyyy-M-d-H-m-s", CultureInfo.InvariantCulture);
        PlayerPrefs.SetString(PlayerPrefsKeys.DailyPrice_LastDate, date);
        PlayerPrefs.SetInt(PlayerPrefsKeys.PrizeCounter, counter);
        PlayerPrefs.Save();
        return date;
    }

    private void PlayOneCoinAndAbandon()
    {
        StartGame();
        PassGate();
        Run("enter Coin Player", "press GameController.AbandonGame", "wait 3");
    }

    // The PRO check: neither the unpaid store, a restore nor a setting passes it.
    [Fact]
    public void UnpaidStoreAndRestoreStillAskToContinueOnALaterLevel()
    {
        PlayerPrefsMC.SetInt(PlayerPrefsKeys.CheckPointLevel, 10);
        PlayerPrefsMC.SaveFile();
        PlayerPrefs.SetInt(PlayerPrefsKeys.IsProVersion, 1);
        PlayerPrefs.Save();
        Launch();

        Run("press GameController.Start_Button");
        Assert.True(Shown("continuePanel"));
        Assert.Contains("alertMessage: Purchase Failed! Reason: PaymentDeclined", Run("press GameController.BuyProVersion_Button", "show"));
        Assert.False(Shown("loadingPanel"));

        Run("press GameController.RestoreProVersion_Button");
        Assert.True(Shown("loadingPanel"));
        Assert.False(Shown("continuePanel"));
        Run("wait 3.1");
        Assert.False(Shown("loadingPanel"));

        Run("press GameController.Start_Button");
        Assert.True(Shown("continuePanel"));
        Assert.Equal("", Kept(PlayerPrefsKeys.IsProVersion));
    }

    [Fact]
    public void TakenPaymentMakesProKeptAfterARelaunch()
    {
        PlayerPrefsMC.SetInt(PlayerPrefsKeys.CheckPointLevel, 10);
        PlayerPrefsMC.SaveFile();
        Launch();
        Run("press GameController.Start_Button");
        UnityPurchasing.TakePaymentsForTests(true);

        Assert.Contains("alertMessage: Thank you for buying the / PRO Version!:)", Run("press GameController.BuyProVersion_Button", "show"));
        Assert.False(Shown("continuePanel"));
        Assert.Equal("1", Kept(PlayerPrefsKeys.IsProVersion));

        UnityPurchasing.TakePaymentsForTests(false);
        EngineLoop.Reset();
        Launch();
        Run("press GameController.Start_Button", "wait 1");
        Assert.False(Shown("continuePanel"));
        Assert.Equal(GameController.GameStates.GameMode, GameController.Instance.GameState);
    }

    [Fact]
    public void MarbleListSelectsAndUnlocksWithCoinsButNotWithTooFew()
    {
        Social.ReportedAchievements.Clear();
        Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", "shop-player");
        Progress(20, "Blue;");
        Launch();

        Assert.Contains("MarbleName: Pirate Bomb", Run("press UIManager.ShowMarbles_Button", "wait 0.5", "show"));
        Run("press MarbleButton:1.SelectMarble");
        Assert.Equal("Blue", MarblesManager.Instance.MarbleProperty.Info.id);
        Assert.Equal("Blue", Kept(PlayerPrefsKeys.MarbleId));

        Assert.Contains("titleMarbleToUnlock: Unlock Wood", Run("press MarbleButton:2.SelectMarble", "show"));
        string unlocked = Run("press GameController.UnlockMarble_Button", "show");
        Assert.Contains("alertMessage: Congratulations! / You unlocked a new Marble!", unlocked);
        Assert.Contains("totalPointsLabel: 5", unlocked);
        Assert.Equal("Blue;Wood;", Kept(PlayerPrefsKeys.MarbleIdsUlocked));
        Assert.Equal("Wood", Kept(PlayerPrefsKeys.MarbleId));
        Assert.Contains(GPGSIds.achievement_first_marble + " 100", Social.ReportedAchievements);

        // Stone costs 20.
        Run("press MarbleButton:3.SelectMarble", "press GameController.UnlockMarble_Button");
        Assert.Equal("5", Kept(PlayerPrefsKeys.TotalPoints));
        Assert.Equal("Blue;Wood;", Kept(PlayerPrefsKeys.MarbleIdsUlocked));
    }

    [Fact]
    public void BuyingAnExtraLifeFillsSlotAAndOpensSlotB()
    {
        Progress(40, "Blue;Wood;");
        Launch();
        Assert.False(Shown("extraMarbleB_Button"));

        Run("press UIManager.ShowExtraMarblesA_Button", "wait 0.5", "press MarbleButton:1.SelectMarble");
        Assert.Contains("extraMarblePointsCost: 15", Run("show"));
        Run("press GameController.BuyExtraMarble_Button", "wait 1");
        Assert.Equal("Blue", Kept(PlayerPrefsKeys.ExtraMarbleA_ID));
        Assert.Equal("25", Kept(PlayerPrefsKeys.TotalPoints));
        Assert.True(Shown("extraMarbleB_Button"));
        Assert.Contains("alertMessage: Unlock at least 10 Marbles / You have unlocked 2 Marbles", Run("press UIManager.ShowExtraMarblesB_Button", "show"));
    }

    // Slot A goes first: using A moves B into A, using B empties B; ending keeps what is left.
    [Theory]
    [InlineData("A", "Wood")]
    [InlineData("B", "Blue")]
    public void UsingSlotAShiftsBIntoAAndEndingKeepsTheRest(string used, string leftInA)
    {
        Progress(0, "Blue;Wood;", "Blue", "Wood");
        Launch();
        StartGame();
        PassGate();
        Run("hit Destroyer Player 5", "wait 2.5");
        Assert.True(Shown("extraMarbleContinue_A") && Shown("extraMarbleContinue_B"));

        Run("press GameController.ContinueWithExtraMarble" + used, "wait 0.5");
        Assert.Equal(leftInA, Kept(PlayerPrefsKeys.ExtraMarbleA_ID));
        Assert.Equal("", Kept(PlayerPrefsKeys.ExtraMarbleB_ID));

        Run("hit Destroyer Player 5", "wait 2.5");
        Assert.True(Shown("extraMarbleContinue_A"));
        Assert.False(Shown("extraMarbleContinue_B"));
        Run("press GameController.ExtraMarbleEndGame_Button");
        Assert.Equal(GameController.GameStates.GameEnded, GameController.Instance.GameState);
        Assert.Equal(leftInA, Kept(PlayerPrefsKeys.ExtraMarbleA_ID));
    }

    [Fact]
    public void DailyPrizeGivesAFreeExtraLifeTakenWithoutCoins()
    {
        SavePrizeDate(13, 0);
        Progress(5, "");
        Launch();
        Assert.Contains("alertMessage: Thanks for coming back! / Your next Extra Life is for free!", Run("wait 1", "show"));

        Assert.Contains("alertMessage: Select your FREE Extra Life!", Run("press UIManager.ShowExtraMarblesA_Button", "wait 0.5", "show"));
        Run("press MarbleButton:0.SelectMarble");
        Assert.True(Shown("freeExtraMarbleButton"));
        Assert.False(Shown("buyExtraMarbleButton"));
        Run("press GameController.BuyExtraMarble_Button", "wait 1");
        Assert.Equal("Marbly", Kept(PlayerPrefsKeys.ExtraMarbleA_ID));
        Assert.Equal("5", Kept(PlayerPrefsKeys.TotalPoints));
        Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsKeys.FreeExtraMarble));
        Assert.Contains("alertMessage: Unlock at least 10 Marbles / You have unlocked 0 Marble", Run("press UIManager.ShowExtraMarblesB_Button", "show"));
    }

    // A prize no sooner than 12 hours after the last one, in turns: an extra life, then a marble while free ones remain.
    [Theory]
    [InlineData(null, 0, "", 0, 0, 0, 0)]
    [InlineData(11.99, 0, "", 0, 0, 0, 0)]
    [InlineData(12.0, 1, "", 0, 0, 1, 0)]
    [InlineData(12.0, 1, "Stone;Glass;Mine;Hole;", 1, 0, 0, 0)]
    public void DailyPrizeEvery12HoursInTurns(double? hoursAgo, int counter, string unlocked, int marbleBefore, int extraLife, int marble, int counterAfter)
    {
        string saved = hoursAgo == null ? "" : SavePrizeDate(hoursAgo.Value, counter);
        PlayerPrefs.SetInt(PlayerPrefsKeys.FreeMarble, marbleBefore);
        PlayerPrefs.Save();
        Progress(0, unlocked);
        Launch();
        Run("wait 1");

        Assert.Equal(extraLife, PlayerPrefs.GetInt(PlayerPrefsKeys.FreeExtraMarble));
        Assert.Equal(marble, PlayerPrefs.GetInt(PlayerPrefsKeys.FreeMarble));
        Assert.Equal(counterAfter, PlayerPrefs.GetInt(PlayerPrefsKeys.PrizeCounter));
        Assert.Equal(hoursAgo != 11.99, PlayerPrefs.GetString(PlayerPrefsKeys.DailyPrice_LastDate) != saved);
    }

    // A first reply that is not a date is not kept, so a later launch can still record the server's date.
    [Fact]
    public void DailyPrizeKeepsNoFirstReplyThatIsNotADate()
    {
        WebApplication busy = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
        busy.MapGet("/mc/currentDate.php", () => "Server busy, try again later");
        busy.StartAsync().Wait();
        string studio = Environment.GetEnvironmentVariable("http_proxy");
        Environment.SetEnvironmentVariable("http_proxy", busy.Urls.First());
        try
        {
            Launch();
            Run("wait 1");
        }
        finally
        {
            Environment.SetEnvironmentVariable("http_proxy", studio);
            busy.StopAsync().Wait();
            ((IDisposable)busy).Dispose();
        }

        Assert.Equal("", PlayerPrefs.GetString(PlayerPrefsKeys.DailyPrice_LastDate));
    }

    // The daily prize's free marble, only while free marbles remain.
    [Theory]
    [InlineData("", true)]
    [InlineData("Stone;Glass;Mine;Hole;", false)]
    public void FreeMarbleVideoAtGameEnd(string unlocked, bool offered)
    {
        PlayerPrefs.SetInt(PlayerPrefsKeys.FreeMarble, 1);
        PlayerPrefs.Save();
        Progress(0, unlocked);
        Launch();
        PlayOneCoinAndAbandon();
        Assert.Equal(offered, Shown("videoMarbleButton"));
        if (!offered)
            return;

        Run("press GameController.WatchVideoFreeMarble_Button", "wait 1");
        Assert.Matches("^(Stone|Glass|Mine|Hole);$", Kept(PlayerPrefsKeys.MarbleIdsUlocked));
        Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsKeys.FreeMarble));
    }

    [Fact]
    public void VideoRewardGivesThirtyCoinsThenCountsDownAndTheEndGameVideoAddsMore()
    {
        PlayerPrefs.SetInt(PlayerPrefsKeys.VideoAdsCounter, 4);
        PlayerPrefs.SetInt(PlayerPrefsKeys.Tip_ExtraMarble, 1);
        PlayerPrefs.Save();
        Launch();

        Assert.Contains("rewardVideoCoinsLabel: +30", Run("press UIManager.ShowMarbles_Button", "wait 0.5", "press MarbleButton:1.SelectMarble", "show"));
        string reward = Run("press VideoRewardCoins.ButtonOnClick", "wait 1", "show");
        Assert.Contains("alertMessage: Congratulation! / You just earned 30 coins!", reward);
        Assert.Contains("totalPointsLabel: 30", reward);

        Assert.Contains("rewardVideoTimerLabel: 04:5", Run("press MarbleButton:1.SelectMarble", "show"));
        Assert.False(Shown("rewardVideoCoinsLabel"));
        Run("press VideoRewardCoins.ButtonOnClick", "wait 1");
        Assert.Equal("30", Kept(PlayerPrefsKeys.TotalPoints));

        Run("press GameController.CloseUnlockMarble_Button", "press UIManager.HideMarblesList", "wait 0.5");
        PlayOneCoinAndAbandon();
        Assert.Contains("rewardAdsEngGameLabel: +31", Run("show"));
        string end = Run("press GameController.WatchVideoAdsEndGame_Button", "wait 1.5", "show");
        Assert.Contains("resultCoins: +32", end);
        Assert.Contains("totalPointsLabel: 62", end);
        Assert.Equal("62", Kept(PlayerPrefsKeys.TotalPoints));
    }
}
