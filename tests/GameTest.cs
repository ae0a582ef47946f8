using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game through the scene the host builds and the host's typed commands, with a data folder of
/// its own, and reads what the game printed and kept.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "marble-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", null);
        Console.SetOut(output);
        EngineLoop.Reset();
        EngineLoop.RegisterScene(0, SceneBuilder.Build);
    }

    /// <summary>
    /// Starts the game, as the host does, and lets the splash fade.
    /// </summary>
    protected void Launch()
    {
        SceneManager.LoadScene(0);
        EngineLoop.Step();
        EngineLoop.RunSeconds(1f);
    }

    /// <summary>
    /// Runs typed commands and answers what they printed.
    /// </summary>
    protected string Run(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
            HostCommands.Run(command);
        return output.ToString().Substring(start);
    }

    /// <summary>
    /// Starts a game without the tutorial and releases the marble on the start level.
    /// </summary>
    protected void StartGame()
    {
        Run("press TutorialManager.SetShowTutorial false", "press GameController.Start_Button", "wait 1",
            "press PlayerController.StartGameAnimEnded");
    }

    /// <summary>
    /// The marble reaches the newest gate, which creates the next level, and a tap opens it.
    /// </summary>
    protected void PassGate()
    {
        Run("enter NextLevelGate Player", "wait 1.5", "press GameTouchController.ScreenPointerDown");
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        UnityPurchasing.TakePaymentsForTests(false);
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        if (Directory.Exists(DataPath))
            Directory.Delete(DataPath, true);
    }
}
