/*
 * Drives the in-game tutorial. A persisted on/off setting decides whether the manager listens to
 * game-state changes. Entering GameMode spawns a tutorial panel and routes screen touches to it
 * while normal game touches are disabled; GameEnded tears that down. Game objects call the public
 * forwarding methods to set flags or counters on the current panel, and TutorialEnded switches the
 * setting off.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Set by TutorialCheckPoint when the player passes one; not serialized, so it starts empty
    /// each session.
    /// </summary>
    [System.NonSerialized] public TutorialCheckPoint tutorialCheckPoint;

    [SerializeField] private TutorialPanel tutorialPanelPrefab;
    [SerializeField] private Transform tutorialPanelContainer;
    [SerializeField] private Toggle tutorialToggle;

    private static TutorialManager _instance;
    public static TutorialManager Instance { get { return _instance; } }

    [SerializeField] private bool showTutorial;
    private TutorialPanel tutoriaPanelScript;
    private void Awake()
    {
        _instance = this;
        // Defaults to shown when the key is absent, and the stored value overrides the serialized
        // field; showTutorial is assigned before the toggle.
        tutorialToggle.isOn = showTutorial = PlayerPrefs.GetInt(PlayerPrefsKeys.ShowTutorial, 1) == 1;
    }
    // Start is called before the first frame update
    void Start()
    {
        if (showTutorial)
        {
            // Subscribes only when the tutorial is on; SetShowTutorial adds or removes the
            // subscription later.
            GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
        }
    }

    private void OnGameStateUpdated(GameController.GameStates gameState)
    {
        switch (gameState)
        {
            case GameController.GameStates.GameMode:
                GameTouchController.Instance.GameTouchesEnabled = false;
                GameTouchController.Instance.TutorialTouchScreenDown_Event += ScreenPointerDown;
                tutoriaPanelScript = Instantiate(tutorialPanelPrefab, tutorialPanelContainer, false);
                tutoriaPanelScript.ShowPanel();
                break;

            case GameController.GameStates.GameEnded:
                // A panel already destroyed by TutorialEnded compares equal to null in Unity once
                // gone, so only a live panel is removed here.
                if (tutoriaPanelScript != null)
                {
                    DestroyImmediate(tutoriaPanelScript.gameObject);
                }
                // Once TutorialEnded has turned the setting off, the manager stops listening, so
                // later games run without the tutorial.
                if (!showTutorial)
                {
                    GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
                }
                GameTouchController.Instance.TutorialTouchScreenDown_Event -= ScreenPointerDown;
                GameTouchController.Instance.GameTouchesEnabled = true;

                // This also persists the 0 written by TutorialEnded, which does not save on its
                // own.
                PlayerPrefs.Save();
                break;
        }
    }

    public bool ShowTutorial
    {
        get
        {
            return showTutorial;
        }
    }

    /// <summary>
    /// The forwarding methods from here on use the panel created on GameMode, so they are valid
    /// only while that panel exists.
    /// </summary>
    public void StopperTapHold()
    {
        tutoriaPanelScript.TapHold_Start();
    }
    public void HideTapAnimation()
    { 
        tutoriaPanelScript.HideTapAnimation();
    }
    public void StopperTapReleased()
    {
        tutoriaPanelScript.TapHold_End();
    }
    public void GoNextMessage()
    {
        tutoriaPanelScript.nextMessage = true;
    }
    public void QuickTap(bool isActive)
    {
        tutoriaPanelScript.QuickTap(isActive);
    }
    public void WrongPath()
    {
        tutoriaPanelScript.wrongPathTrigger = true;
    }
    public void RightPath()
    {
        tutoriaPanelScript.rightPathTrigger = true;
    }
    public void AddCoin()
    {
        tutoriaPanelScript.coins++;
    }
    public void ScreenPointerDown()
    {
        tutoriaPanelScript.screenTouched = true;
    }
    public void TutorialEnded()
    {
        // Unlike SetShowTutorial, this keeps the state subscription, so the GameEnded case still
        // re-enables game touches before unsubscribing.
        tutorialToggle.isOn = showTutorial = false;
        PlayerPrefs.SetInt(PlayerPrefsKeys.ShowTutorial, 0);
        GameTouchController.Instance.TutorialTouchScreenDown_Event -= ScreenPointerDown;

        Destroy(tutoriaPanelScript.gameObject);
    }

    public void SetShowTutorial(bool value)
    {
        // Returning on an unchanged value keeps the handler from being subscribed twice.
        if (showTutorial == value) { return; }
        showTutorial = value;
        if (showTutorial)
        {
            GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
        }
        else
        {
            GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
        }
        PlayerPrefs.SetInt(PlayerPrefsKeys.ShowTutorial, showTutorial ? 1 : 0);
        PlayerPrefs.Save();
    }
}
