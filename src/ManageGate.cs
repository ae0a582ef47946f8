/*
 * Gate that shows its closed pose when enabled. Once 1.5 seconds pass after the player's latest
 * entry, it centres the camera on itself and waits for a tap to open. The tap handler unsubscribes
 * itself, so each enabling of touch opens the gate once.
 */
using UnityEngine;
using System.Collections;

public class ManageGate : MonoBehaviour
{
    public Animation gateAnimations;

    private float timerCountDown = 1.5f;

	private void OnEnable()
    {
        gateAnimations.Play("GateClosed");
	}

    private void TouchController_TouchScreen_Event()
    {
		SoundManager.Instance.OpenGate();
        gateAnimations.Play("GateOpening");

        GameTouchController.Instance.RemoveTouchScreenDown(TouchController_TouchScreen_Event);
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag(TagNames.Player))
		{
            timerCountDown = 1.5f;
            StopAllCoroutines();
            StartCoroutine(EnableTouch());
        }
        else if(other.CompareTag(TagNames.PlayerHelper))
        {
            // A helper entering only resets a countdown already running, which lengthens the
            // player's wait without starting a new one.
            timerCountDown = 1.5f;
        }
    }

    private IEnumerator EnableTouch()
    {
        while(timerCountDown > 0)
        {
            timerCountDown -= Time.deltaTime;

            yield return null;
        }

		CameraController.Instance.SetCameraPosition(transform.position.y);

		yield return new WaitForSeconds(0.1f);
        GameTouchController.Instance.AddTouchScreenDown(TouchController_TouchScreen_Event);
    }
}
