using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game the way Unity would: registers the scene, loads it, then runs the frames and reads typed commands,
/// one a line, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        EngineLoop.RegisterScene(0, SceneBuilder.Build);
        SceneManager.LoadScene(0);
        EngineLoop.Step();

        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            HostCommands.Run(line);
        }
    }
}
