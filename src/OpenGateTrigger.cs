using UnityEngine;

/// <summary>
/// OpenGateTrigger class
/// </summary>
public class OpenGateTrigger : MonoBehaviour
{
    // ---------- PRIVATE VARIABLES -------
    [SerializeField] private Animation gateAnimations;
    /// <summary>
    /// With 0 the touch listener is added on entry. Otherwise it is added after this many seconds.
    /// </summary>
    [SerializeField] private float timeDelay;
    /// <summary>
    /// Reset only by RestartCheckpoint, so the gate opens once per checkpoint.
    /// </summary>
    bool gateOpened = false;
    bool playerIn = false;

    /// <summary>
    /// RestartCheckpoint - close the gate
    /// </summary>
    public void RestartCheckpoint()
    {
        // playerIn is left unchanged and no listener is added. The player has to enter the trigger
        // again.
        gateAnimations.Play("GateClosing");
        gateOpened = false;
    }

    /// <summary>
    /// OnTriggerEnter - player reached the gate, wait for a touch
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagNames.Player) && (!gateOpened))
        {
            playerIn = true;

            //We have to call the controller after some seconds.... (while camera is going from level to marbles)
            if (timeDelay == 0f)
            {
                GameTouchController.Instance.AddTouchScreenDown(TouchController_TouchScreen_Event);
            } else
            {
                // Invoked by method name, so renaming EnableTouch breaks this silently.
                // EnableTouch rechecks playerIn in case the player left during the delay.
                Invoke("EnableTouch", timeDelay);
            }

        }
    }

    /// <summary>
    /// OnTriggerExit - remove all events
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            playerIn = false;
            // A pending delayed EnableTouch then finds playerIn false and adds nothing.
            GameTouchController.Instance.RemoveTouchScreenDown(TouchController_TouchScreen_Event);
        }
    }

    /// <summary>
    /// TouchController_TouchScreen_Event - touch event, open gate!
    /// </summary>
    void TouchController_TouchScreen_Event()
    {
        // The listener is removed after any touch, even when the gate was already open.
        if(playerIn && (!gateOpened))
        {
            SoundManager.Instance.OpenGate();
            gateAnimations.Play("GateOpening");
            gateOpened = true;
        }

        //Remove events
        GameTouchController.Instance.RemoveTouchScreenDown(TouchController_TouchScreen_Event);
    }

    /// <summary>
    /// EnableTouch - enable control after timeDelay
    /// </summary>
    void EnableTouch()
    {
        if (playerIn && (!gateOpened))
        {
            GameTouchController.Instance.AddTouchScreenDown(TouchController_TouchScreen_Event);
        }
    }

    void OnDestroy()
    {
        GameTouchController.Instance.RemoveTouchScreenDown(TouchController_TouchScreen_Event);
    }
}
