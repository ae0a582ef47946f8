using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the levels the marble falls through: the start level under the marble, then each next level under the last
/// one as its gate is reached. Every tenth level is saved as the checkpoint, and past the last level the levels are
/// drawn at random without end.
/// </summary>
public class LevelsManager : MonoBehaviour
{
    private static LevelsManager _instance;
    public static LevelsManager Instance
    {
        get { return _instance; }
    }

    private List<GadgetsLevelLoader> levelPrefabs = new List<GadgetsLevelLoader>();
    private List<GadgetsLevelLoader> levelsLoaded = new List<GadgetsLevelLoader>();

    private int currentLevelLoaded;
    private bool lastLevelPassed;

    private void Awake()
    {
        _instance = this;

        // Levels are named Level_00, Level_01, ... and the first missing name ends the list.
        GadgetsLevelLoader level = Resources.Load<GadgetsLevelLoader>("Levels/Level_00");
        while (level != null)
        {
            levelPrefabs.Add(level);
            level = Resources.Load<GadgetsLevelLoader>("Levels/Level_" + levelPrefabs.Count.ToString("00"));
        }
    }

    private void Start()
    {
        GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
    }

    private void OnGameStateUpdated(GameController.GameStates gameState)
    {
        switch (gameState)
        {
            case GameController.GameStates.LoadingFirstLevel:
                StartCoroutine(LoadFirstLevel_CR());
                break;

            case GameController.GameStates.Home:
                for (int i = 0; i < levelsLoaded.Count; i++)
                {
                    if (levelsLoaded[i] != null)
                        Destroy(levelsLoaded[i].gameObject);
                }
                levelsLoaded.Clear();
                break;
        }
    }

    /// <summary>
    /// The start level (the tutorial one while the tutorial is on) goes under the marble; the level chosen in the
    /// picker is the next one to come.
    /// </summary>
    private IEnumerator LoadFirstLevel_CR()
    {
        lastLevelPassed = GlobalVariables.reachedEndOfLevels = false;
        currentLevelLoaded = UIManager.Instance.LevelSelected - 1;

        string startLevel = TutorialManager.Instance.ShowTutorial ? "Levels/Tutorial" : "Levels/StartLevel";
        GadgetsLevelLoader startPrefab = Resources.Load<GadgetsLevelLoader>(startLevel);
        levelsLoaded.Add(Instantiate(startPrefab, PlayerController.Instance.transform.position, Quaternion.identity));

        // The game mode starts once every listener has handled the loading state.
        yield return null;
        GameController.Instance.FistLevelLoaded();
    }

    /// <summary>
    /// Loads the next level under the last one, at its gate.
    /// </summary>
    public IEnumerator CreateNewLevel()
    {
        currentLevelLoaded++;

        GadgetsLevelLoader levelPrefab;
        if (currentLevelLoaded < levelPrefabs.Count)
        {
            levelPrefab = levelPrefabs[currentLevelLoaded];
        }
        else
        {
            lastLevelPassed = GlobalVariables.reachedEndOfLevels = true;
            levelPrefab = levelPrefabs[Random.Range(0, levelPrefabs.Count)];
        }

        GadgetsLevelLoader lastLevel = levelsLoaded[levelsLoaded.Count - 1];
        levelsLoaded.Add(Instantiate(levelPrefab, lastLevel.NextLevelPosition, Quaternion.identity));

        // A new tenth level beyond the saved one becomes the checkpoint; the picker ends at the infinite entry.
        if (currentLevelLoaded % 10 == 0 && currentLevelLoaded > CheckPointLevel && currentLevelLoaded <= levelPrefabs.Count)
        {
            PlayerPrefsMC.SetInt(PlayerPrefsKeys.CheckPointLevel, currentLevelLoaded);
            PlayerPrefsMC.SaveFile();
        }

        yield return null;
    }

    /// <summary>
    /// The continue with an extra life puts back the gadgets of every level still loaded.
    /// </summary>
    public void RestoreGadgetsLevel()
    {
        for (int i = 0; i < levelsLoaded.Count; i++)
        {
            if (levelsLoaded[i] != null)
                levelsLoaded[i].RestoreGadgets();
        }
    }

    public void ResetCheckpoint()
    {
        PlayerPrefsMC.DeleteKey(PlayerPrefsKeys.CheckPointLevel);
        PlayerPrefsMC.DeleteKey(PlayerPrefsKeys.CheckPointLevel_old);
    }

    public int CheckPointLevel
    {
        get { return PlayerPrefsMC.GetInt(PlayerPrefsKeys.CheckPointLevel); }
    }

    /// <summary>
    /// The checkpoint the level picker goes back to at Home.
    /// </summary>
    public int LastBestCheckpoint
    {
        get { return CheckPointLevel; }
    }

    public int TotalLevels
    {
        get { return levelPrefabs.Count; }
    }

    public int CurrentLevelLoaded
    {
        get { return currentLevelLoaded; }
    }

    public bool LastLevelPassed
    {
        get { return lastLevelPassed; }
    }
}
