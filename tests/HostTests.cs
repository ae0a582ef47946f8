/*
 * Runs the built host as a separate dotnet process twice on one fresh data folder, and checks that
 * a point won in the first run shows on the second run's home screen. Play writes a whole
 * newline-separated script to standard input and closes it, then returns everything the host
 * printed. The folder reaches the host only through PERSISTENT_DATA_PATH.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// The start as the README runs it: the host program reading typed commands, started twice on one data folder.
/// </summary>
public class HostTests
{
    private static string Play(string dataPath, string commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["PERSISTENT_DATA_PATH"] = dataPath;
        start.Environment.Remove("http_proxy");
        using (Process host = Process.Start(start))
        {
            host.StandardInput.Write(commands);
            // Closing input marks the end of the script; output is read to its end before
            // WaitForExit, so a full output pipe cannot stall the child.
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void CoinsWonInOneRunAreShownAfterTheGameRestarts()
    {
        string dataPath = Path.Combine(Path.GetTempPath(), "marble-tests", Guid.NewGuid().ToString("N"));
        try
        {
            // The final empty element makes Join end the script with a newline after "show".
            Play(dataPath, string.Join("\n", "press TutorialManager.SetShowTutorial false", "press GameController.Start_Button", "wait 1",
                "press PlayerController.StartGameAnimEnded", "enter NextLevelGate Player", "wait 1.5",
                "press GameTouchController.ScreenPointerDown", "exit NextLevelGate Player", "enter Coin Player",
                "hit Destroyer Player 5", "wait 5", "show", ""));

            // The second run only waits and shows, so the label can come only from the saved data.
            string home = Play(dataPath, "wait 1\nshow\n");

            Assert.Contains("totalPointsLabel: 1", home);
        }
        finally
        {
            if (Directory.Exists(dataPath))
                Directory.Delete(dataPath, true);
        }
    }
}
