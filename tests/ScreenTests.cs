using System;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Links and quit, cheat codes, the level picker, the home marble, background, sound, the screenshot tool and the
/// screen density.
/// </summary>
public class ScreenTests : GameTest
{
    private static T Scene<T>() where T : Component
    {
        return EngineLoop.FindAll<T>(true)[0];
    }

    private static float Diff(Color a, Color b)
    {
        return Math.Abs(a.r - b.r) + Math.Abs(a.g - b.g) + Math.Abs(a.b - b.b);
    }

    [Fact]
    public void RateLinkOpensTheMarketAndQuitEndsTheGame()
    {
        Launch();

        Assert.Contains("OpenURL: market://details?id=", Run("press ExternalLinks.RateGame"));
        Run("press GameController.QuitGame_Button");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void SettingsButtonSequenceOpensTheCheatFieldWhoseCodesAddCoinsAndSetOrClearPro()
    {
        Launch();
        // The hidden field takes no text, and no button reaches the store's callback.
        Run("press CheatCode.InsertCheatCode trinoads", "press GameBillings.GameBeenPurchased");
        Assert.False(GameBillings.Instance.IsGamePurchased);

        Run("press CheatCode.ButtonTutorial", "press CheatCode.ButtonTutorial", "press CheatCode.ButtonMusic",
            "press CheatCode.ButtonVibro", "press CheatCode.ButtonSounds");
        Assert.True(Scene<CheatCode>().gameObject.activeInHierarchy);

        Assert.Contains("totalPointsLabel: 3000", Run("press CheatCode.InsertCheatCode tri3k", "show"));
        Run("press CheatCode.InsertCheatCode trinoads");
        Assert.True(GameBillings.Instance.IsGamePurchased);
        Run("press CheatCode.InsertCheatCode triads");
        Assert.False(GameBillings.Instance.IsGamePurchased);
    }

    // A wrong button starts the sequence over: the rest of it opens nothing.
    [Fact]
    public void WrongSettingsButtonBreaksTheCheatSequence()
    {
        Launch();
        Run("press CheatCode.ButtonTutorial", "press CheatCode.ButtonTutorial", "press CheatCode.ButtonMusic",
            "press CheatCode.ButtonSounds", "press CheatCode.ButtonVibro", "press CheatCode.ButtonSounds");
        Assert.False(Scene<CheatCode>().gameObject.activeInHierarchy);
    }

    // The second entry is dragged next to the centre and let go; it snaps there and shows.
    [Fact]
    public void LevelPickerSnapsTheEntryLetGoNearTheCentreAndFadesItIn()
    {
        Launch();
        LevelNumber[] entries = Play.Field<LevelNumber[]>(UIManager.Instance, "levelNumbers");
        // The layout group puts the entries 180 apart, each centred under the view at -90 - 180 * index.
        for (int i = 0; i < entries.Length; i++)
            entries[i].transform.localPosition = new Vector3(90 + 180 * i, 0, 0);
        RectTransform container = Play.Field<RectTransform>(UIManager.Instance, "progressLevelsContainer");
        TMP_Text label = Play.Field<TMP_Text>(entries[1], "label");

        Run("press UIManager.OnBeginDrag_LevelSelection");
        container.anchoredPosition = new Vector2(-250, 0);
        Run("enter LevelNumber(Clone) TriggerVisible", "enter LevelNumber(Clone) TriggerSelected");
        Assert.InRange(label.color.a, 0.9f, 0.99f);
        Run("press UIManager.OnEndDrag_LevelSelection", "wait 0.5");

        Assert.Equal(-270f, container.anchoredPosition.x, 3);
        Assert.Equal(1f, label.color.a, 3);
        Assert.Equal(10, UIManager.Instance.LevelSelected);
        Run("exit LevelNumber(Clone) TriggerVisible");
        Assert.Equal(0f, label.color.a);
    }

    // The marble turns by how far the drag moved since the last change, and no more.
    [Fact]
    public void DraggingTheHomeMarbleTurnsIt()
    {
        Launch();
        Transform marble = PlayerController.Instance.transform;
        marble.rotation = Quaternion.identity;

        // The drag moves the content; its scroll view reports the move.
        Run("press content.anchoredPosition (90,0)");
        Assert.True((marble.rotation * Vector3.forward - new Vector3(-1, 0, 0)).magnitude < 1e-4f);
        Run("press MarbleRotationController.ValueChanged (90,0)");
        Assert.Equal("Player.rotation: " + marble.rotation + "\n", Run("press Player.rotation"));
        Assert.True((marble.rotation * Vector3.forward - new Vector3(-1, 0, 0)).magnitude < 1e-4f);
    }

    // The colours drift only when the marble reaches a new low; the fader clears at start, covers at the end.
    [Fact]
    public void BackgroundDriftsAsTheMarbleFallsAndFadesOnStartAndEnd()
    {
        Launch();
        StartGame();
        LineRenderer background = Scene<BackgroundColor>().GetComponent<LineRenderer>();
        LineRenderer fader = Play.Field<LineRenderer>(Scene<BackgroundColor>(), "fader");
        Transform marble = PlayerController.Instance.transform;
        Assert.False(fader.enabled);

        Color before = background.endColor;
        marble.position += new Vector3(0, -1, 0);
        Run("wait 0.1");
        Color fallen = background.endColor;
        Assert.True(Diff(before, fallen) > 0);
        marble.position += new Vector3(0, 0.5f, 0);
        Run("wait 0.1");
        Assert.Equal(0f, Diff(fallen, background.endColor));

        Run("press GameController.AbandonGame", "wait 0.6");
        Assert.True(fader.enabled);
        Assert.True(fader.startColor.a >= 1f);
    }

    // The music fades with the game state and stays off once switched off; effects are silent without sounds.
    [Fact]
    public void MusicAndEffectsFollowTheGameStateAndTheSettings()
    {
        Launch();
        AudioSource music = Play.Field<AudioSource>(SoundManager.Instance, "audioMusic");
        AudioSource impact = Play.Field<AudioSource>(SoundManager.Instance, "marbleImpact");
        Assert.Equal(0.8f, music.volume, 3);

        Run("press TutorialManager.SetShowTutorial false", "press GameController.Start_Button", "wait 0.5");
        Assert.True(music.volume < 0.1f);
        Run("wait 0.6", "press PlayerController.StartGameAnimEnded", "hit Player NextLevelGate 2");
        Assert.Equal(0.8f, music.volume, 3);
        Assert.Equal(0.7f, impact.volume, 3);
        Run("press GameController.AbandonGame", "wait 0.5");
        Assert.Equal(0.4f, music.volume, 3);

        Run("press SoundManager.ToggleSounds true", "press SoundManager.ToggleMusic true", "hit Player NextLevelGate 1",
            "press GameController.Restart_Button", "wait 1.5");
        Assert.Equal(0f, music.volume);
        Assert.Equal(0.7f, impact.volume, 3);
    }

    [Fact]
    public void ScreenshotToolWritesAPngIntoTheSprites()
    {
        Launch();
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Sprites", "MarbleXX.png");
        try
        {
            Run("press TakePictureController.TakePicture_Button");
            byte[] png = File.ReadAllBytes(file);
            Assert.Equal(0x89, png[0]);
            Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(png, 1, 3));
            // IHDR width, big-endian
            Assert.Equal(1024, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
        }
        finally
        {
            File.Delete(file);
        }
    }

    // The device's density, not the fallback.
    [Fact]
    public void ScreenDensityComesFromTheDevice()
    {
        Launch();

        Assert.Equal(Screen.dpi, Scene<NativeDPI>().GetDPI());
    }
}
