/*
 * Launches the game on saved settings and checks the menus: the collection, the pro features panel
 * with night mode, colour pickers and its switch, sound toggles, tips and the first-game tutorial.
 * Settings are saved through PlayerPrefsMC or PlayerPrefs before Launch. Relaunch resets the world
 * but keeps the test's data folder, so the next game reads what the first one kept. Find includes
 * inactive objects, so it can assert a panel is hidden; Count sees only active ones.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The collection, the marble features panel, settings, tips and the tutorial.
/// </summary>
public class MenuTests : GameTest
{
    private static GameObject Find(string name)
    {
        return EngineLoop.FindAll<GameObject>(true).Find(go => go.name == name);
    }

    private static int Count(string name)
    {
        return EngineLoop.FindAll<GameObject>(false).FindAll(go => go.name == name).Count;
    }

    private void Relaunch()
    {
        EngineLoop.Reset();
        Launch();
    }

    private static void Marble(string id)
    {
        PlayerPrefsMC.SetString(PlayerPrefsKeys.MarbleId, id);
        // Unlocks only the chosen marble; the trailing ';' follows the saved list's format.
        PlayerPrefsMC.SetString(PlayerPrefsKeys.MarbleIdsUlocked, id + ";");
        PlayerPrefsMC.SaveFile();
    }

    // The player drags a slider of the colour picker: it takes the value and tells the panel.
    private void Drag(string slider, float value)
    {
        // The invariant culture keeps the decimal point, so a value is typed as 0.5 and never 0,5.
        string text = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        // For example, Drag("hue", 0.5f) runs "press hueSlider.value 0.5", then "press
        // ProFeaturesPanel.HueChanged 0.5".
        Run("press " + slider + "Slider.value " + text, "press ProFeaturesPanel." + char.ToUpper(slider[0]) + slider.Substring(1) + "Changed " + text);
    }

    // Each step a tap on the screen or the marble entering that trigger, then time for the tutorial to go on.
    private void Walk(params string[] steps)
    {
        foreach (string step in steps)
            Run(step == "tap" ? "press GameTouchController.ScreenPointerDown" : "enter " + step + " Player", "wait 1.5");
    }

    private static void AssertColor(Color expected, Color actual)
    {
        // Only red, green and blue are compared, each to three decimals; alpha is ignored.
        Assert.Equal(expected.r, actual.r, 3);
        Assert.Equal(expected.g, actual.g, 3);
        Assert.Equal(expected.b, actual.b, 3);
    }

    [Fact]
    public void CollectionCountsMarblesAndBestScoreThenHides()
    {
        PlayerPrefsMC.SetString(PlayerPrefsKeys.MarbleIdsUlocked, "Blue;Wood;");
        PlayerPrefsMC.SetInt(PlayerPrefsKeys.BestScore, 7);
        PlayerPrefsMC.SaveFile();
        Launch();

        string shown = Run("press GameController.ShowCollection_Button", "wait 2", "show");
        // The saved list names two marbles, yet three are counted and three drag items are built.
        Assert.Contains("numMarbles: 3 Marbles", shown);
        Assert.Contains("bestScore: Best Score 7", shown);
        Assert.Equal(3, Count("MarbleDrag(Clone)"));

        Run("press GameController.HideCollection_Button", "wait 2");
        // Once the collection hides, no active drag item remains.
        Assert.Equal(0, Count("MarbleDrag(Clone)"));
        Assert.False(Find("collectionPanel").activeSelf);
    }

    [Fact]
    public void FeaturesPanelSwitchesNightModeAndSavesColoursOnClose()
    {
        Marble("Areo");
        Launch();
        Run("press UIManager.ShowProMarbleFeatures");
        Assert.True(Find("nightModeButton").activeSelf);
        Assert.Contains("nightModeStateText: On", Run("press ProFeaturesPanel.SwitchNightMode", "show"));
        Assert.True(GameController.Instance.IsNightModeEnabled);

        Run("press ProFeaturesPanel.ShowPrimaryColorPicker_Button");
        // Value 1, saturation 1 and hue 0.5 make cyan, which reads back as (0, 1, 1) after the
        // relaunch.
        Drag("val", 1f);
        Drag("sat", 1f);
        Drag("hue", 0.5f);
        Run("press ProFeaturesPanel.CloseColorPicker_Button");
        // A flag of 1 under the marble's id plus P marks a saved custom primary colour; the L key
        // does the same for light.
        Assert.Equal(1, PlayerPrefs.GetInt("AreoP"));

        Run("press ProFeaturesPanel.ShowLightColorPicker_Button");
        Drag("hue", 0f);
        Run("press ProFeaturesPanel.CloseColorPicker_Button");
        // With only the hue dragged to 0, the light colour becomes (1, 0.3, 0.3).
        AssertColor(new Color(1f, 0.3f, 0.3f), MarblesManager.Instance.MarbleProperty.LightColor);
        Assert.Equal(1, PlayerPrefs.GetInt("AreoL"));

        Relaunch();
        AssertColor(new Color(0f, 1f, 1f), MarblesManager.Instance.MarbleProperty.PrimaryColor);
        Run("press UIManager.ShowProMarbleFeatures", "press ProFeaturesPanel.ShowPrimaryColorPicker_Button",
            "press ProFeaturesPanel.ResetColorPicker_Button", "press ProFeaturesPanel.CloseColorPicker_Button");
        // Resetting clears the flag and turns the primary colour to black.
        Assert.Equal(0, PlayerPrefs.GetInt("AreoP"));
        AssertColor(new Color(0f, 0f, 0f), MarblesManager.Instance.MarbleProperty.PrimaryColor);
    }

    // Resetting one colour must leave the other as the player set it.
    [Fact]
    public void ResettingThePrimaryColourKeepsTheLightColour()
    {
        Marble("Areo");
        Launch();
        Run("press UIManager.ShowProMarbleFeatures", "press ProFeaturesPanel.ShowLightColorPicker_Button");
        Drag("hue", 0f);
        Run("press ProFeaturesPanel.CloseColorPicker_Button", "press ProFeaturesPanel.ShowPrimaryColorPicker_Button",
            "press ProFeaturesPanel.ResetColorPicker_Button", "press ProFeaturesPanel.CloseColorPicker_Button");

        // The light colour set before the reset must survive it.
        AssertColor(new Color(1f, 0.3f, 0.3f), MarblesManager.Instance.MarbleProperty.LightColor);
    }

    [Fact]
    public void FeaturesPanelSwitchLightsTheWickAndKeepsIt()
    {
        Marble("PirateBomb");
        Launch();
        // This marble's switch is labelled Wick and it has no night mode button.
        Assert.Contains("switchButtonLabel: Wick", Run("press UIManager.ShowProMarbleFeatures", "show"));
        Assert.False(Find("nightModeButton").activeSelf);

        Run("press ProFeaturesPanel.CustomFeature_Switch_Button");
        // Switching lights the sparks; that state outlives a relaunch, and a second press puts
        // them out.
        Assert.True(Find("Sparks").activeSelf);
        Relaunch();
        Assert.True(Find("Sparks").activeSelf);
        Run("press UIManager.ShowProMarbleFeatures", "press ProFeaturesPanel.CustomFeature_Switch_Button");
        Assert.False(Find("Sparks").activeSelf);
        // Sounds switched off and on again leave the unlit wick silent.
        Run("press SoundManager.ToggleSounds true", "press SoundManager.ToggleSounds false", "wait 1");
        // The unlit wick's audio stays at volume 0 after the sounds are toggled back.
        Assert.Equal(0f, MarblesManager.Instance.MarbleProperty.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void SettingsAreKeptAndTipsCanBeReset()
    {
        PlayerPrefs.SetInt(PlayerPrefsKeys.Tip_MarblesList, 1);
        PlayerPrefs.Save();
        Launch();
        // The sounds toggle starts off in a fresh data folder.
        Assert.False(UIManager.Instance.soundsToggle.isOn);
        // Music switched off and on again within its fade-out keeps playing.
        Assert.Contains("Music.isPlaying: True", Run("press SoundManager.ToggleMusic true", "press SoundManager.ToggleMusic false",
            "wait 1", "press Music.isPlaying"));

        Run("press SoundManager.ToggleSounds true", "press SoundManager.ToggleMusic true", "press SoundManager.ToggleVibro true",
            "press TutorialManager.SetShowTutorial false", "press TipsController.ResetTips", "wait 1");
        // After "ToggleMusic true" and a second, the music has stopped, yet every toggle reads on
        // after the relaunch.
        Assert.False(Find("Music").GetComponent<AudioSource>().isPlaying);

        Relaunch();
        Assert.True(UIManager.Instance.soundsToggle.isOn && UIManager.Instance.musicToggle.isOn && UIManager.Instance.vibroToggle.isOn);
        Assert.False(TutorialManager.Instance.ShowTutorial);
        Run("press UIManager.ShowMarbles_Button");
        // ResetTips brings the marbles list tip back even though its flag was saved as 1.
        Assert.True(Find("tipsPanelAnim").activeSelf);
    }

    [Fact]
    public void TipShowsAgainUntilClosedWithDontShowTicked()
    {
        Launch();
        Assert.Contains("titleLabel: <u>Marbles List", Run("press UIManager.ShowMarbles_Button", "show"));
        // Closing the tip without ticking "don't show" lets it appear again on the next visit.
        Run("press TipsController.TipsPopup_Button", "press UIManager.HideMarblesList", "wait 1");
        Assert.False(Find("tipsPanelAnim").activeSelf);

        Run("press UIManager.ShowMarbles_Button");
        Assert.True(Find("tipsPanelAnim").activeSelf);
        Run("press dontShowToggle.isOn true");
        Run("press TipsController.TipsPopup_Button", "press UIManager.HideMarblesList", "wait 1", "press UIManager.ShowMarbles_Button");
        Assert.False(Find("tipsPanelAnim").activeSelf);
        // Closing with the box ticked saves the tip's flag as 1 and keeps it hidden.
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.Tip_MarblesList));
    }

    [Fact]
    public void FirstGameWalksThroughTheTutorialThenItIsNotShownAgain()
    {
        Launch();
        Run("press GameController.Start_Button", "wait 1", "press PlayerController.StartGameAnimEnded", "wait 1");
        Assert.Contains("MessageText: <u>Tap anywhere</u> on the screen to open the gate", Run("show"));

        // The steps follow the tutorial's messages in order; a missing or extra step would leave
        // the expected text unshown.
        Walk("tap", "TriggerNextMessage", "tap", "TriggerRightPath", "TriggerNextMessage2", "tap", "tap", "tap",
            "TriggerNextMessage3", "tap", "tap", "TriggerNextMessage4", "tap", "CoinTutorial1", "CoinTutorial2", "CoinTutorial3",
            "CoinTutorial4", "TriggerRightPath2", "TriggerNextMessage5");
        Assert.Contains("MessageText: Well done! You are the best!", Run("show"));

        Walk("tap", "tap", "tap", "TriggerRightPath3", "TriggerNextMessage6", "tap", "tap", "tap", "TriggerRightPath4", "tap");
        Assert.Contains("MessageText: Let's see how long you can last!", Run("show"));
        // The last tap removes the tutorial panel.
        Run("press GameTouchController.ScreenPointerDown", "wait 1");
        Assert.Equal(0, Count("TutorialPanel(Clone)"));

        Run("press GameController.AbandonGame", "wait 1");
        Relaunch();
        Run("press GameController.Start_Button", "wait 1");
        // After the tutorial has been played, the next game starts on StartLevel with no tutorial
        // pieces.
        Assert.Equal(1, Count("StartLevel(Clone)"));
        Assert.Equal(0, Count("Tutorial(Clone)") + Count("TutorialPanel(Clone)"));
    }
}
