/*
 * Routes pointer down and up from a full-screen touch object to registered callbacks. The object
 * stays active while handlers are registered, and it is hidden at startup and when the game ends.
 * Tutorial down handlers always fire. Game handlers fire only while GameTouchesEnabled is true,
 * which GameController turns off while an extra marble loads.
 */
using System;
using UnityEngine;

public class GameTouchController : MonoBehaviour {

    [SerializeField]
    private GameObject touchScreen;

    public delegate void TouchScreen_Delegate();

    /// <summary>
    /// Subscribing here does not activate touchScreen. Only the Add methods do, though every
    /// removal check also looks at this event.
    /// </summary>
    public event TouchScreen_Delegate TutorialTouchScreenDown_Event;
    private event TouchScreen_Delegate TouchScreenDown_Event;
    private event TouchScreen_Delegate TouchScreenUp_Event;

    /// <summary>
    /// When false, game handlers are skipped but stay registered, and tutorial handlers still fire.
    /// </summary>
    [NonSerialized]
    public bool GameTouchesEnabled = true;

    static GameTouchController _instance;
    public static GameTouchController Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;

        touchScreen.SetActive(false);
    }

    private void Start()
    {
        GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
    }

    void OnGameStateUpdated(GameController.GameStates gameState)
    {
        // At game end the game handlers are dropped and the touch object is hidden. Tutorial
        // handlers are kept.
        if(gameState == GameController.GameStates.GameEnded)
        {
            touchScreen.SetActive(false);

            TouchScreenDown_Event = null;
            TouchScreenUp_Event = null;
        }
    }

    public void AddTouchScreenDown(TouchScreen_Delegate newEvent)
    {
        TouchScreenDown_Event += newEvent;
        touchScreen.SetActive(true);
    }

    /// <summary>
    /// The touch object is hidden only when the tutorial, down and up handler lists are all empty.
    /// </summary>
    public void RemoveTouchScreenDown(TouchScreen_Delegate eventSelected)
    {
        TouchScreenDown_Event -= eventSelected;

        // Check if is time to disable the touch screen
        if(TutorialTouchScreenDown_Event == null && TouchScreenUp_Event == null && TouchScreenDown_Event == null)
        {
            touchScreen.SetActive(false);
        }
    }

    public void AddTouchScreenUp(TouchScreen_Delegate newEvent)
    {
        TouchScreenUp_Event += newEvent;
        touchScreen.SetActive(true);
    }

    public void RemoveTouchScreenUp(TouchScreen_Delegate eventSelected)
    {
        try
        {
            TouchScreenUp_Event -= eventSelected;
        }
        catch
        {
            Debug.Log("Trying to remove an event that isn't there!");
        }

        // Check if is time to disable the touch screen
        if (TutorialTouchScreenDown_Event == null && TouchScreenUp_Event == null && TouchScreenDown_Event == null)
        {
            touchScreen.SetActive(false);
        }
    }

    /// <summary>
    /// Tutorial handlers run before game handlers on each press.
    /// </summary>
    public void ScreenPointerDown()
    {
        if (TutorialTouchScreenDown_Event != null)
            TutorialTouchScreenDown_Event();

        if (GameTouchesEnabled && TouchScreenDown_Event != null)
            TouchScreenDown_Event();
    }

    /// <summary>
    /// There is no tutorial path for release. Only game handlers run, and only while enabled.
    /// </summary>
    public void ScreenPointerUp()
    {
        if (GameTouchesEnabled && TouchScreenUp_Event != null)
            TouchScreenUp_Event();
    }
}
