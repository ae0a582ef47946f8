/*
 * Saves 42 points before launch and checks the home screen shows them. It also checks the level
 * picker's entries and that Marbly is the selected marble.
 */
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void HomeScreenShowsSavedCoinsAndOnePickerEntryPerTenLevels()
    {
        PlayerPrefsMC.SetInt(PlayerPrefsKeys.TotalPoints, 42);
        PlayerPrefsMC.SaveFile();
        Launch();

        string screen = Run("show");

        Assert.Contains("totalPointsLabel: 42", screen);
        // 20 levels: entries "1" and "2", then the infinite one.
        Assert.Contains("Label: 1", screen);
        Assert.Contains("Label: 2", screen);
        Assert.Equal("Marbly", MarblesManager.Instance.MarbleProperty.Info.id);
    }
}
