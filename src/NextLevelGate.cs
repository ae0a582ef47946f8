/*
 * Gate between levels. On the player's first entry it registers as the checkpoint and waits for
 * the next level and for the marble to stay still. It then centres the camera, shows the level,
 * awards a point unless it is the start gate, and listens for a tap. The first tap opens the gate,
 * and leaving with the gate open stops listening. RestartFromCheckPoint restores the level, closes
 * the gate and listens again.
 */
using System.Collections;
using UnityEngine;

public class NextLevelGate : MonoBehaviour
{
    [SerializeField]
    private Animation gateAnimations;
    [SerializeField]
    private GadgetsLevelLoader rootLevelLoader;
    [SerializeField]
    private bool isStartGame;

    private bool gateOpened;
    private bool levelLoaded;

    private void OnEnable()
	{
        gateAnimations.Play("GateClosed");

        // Clearing levelLoaded lets a re-enabled gate run its entry sequence again.
        gateOpened = levelLoaded = false;
    }

    private void OnDisable()
    {
        GameTouchController.Instance.RemoveTouchScreenDown(TouchController_TouchScreen_Event);
    }

    public void RestartFromCheckPoint()
    {
		LevelsManager.Instance.RestoreGadgetsLevel();

		gateAnimations.Play("GateClosed");
		gateOpened = false;

        // Removing and then adding leaves exactly one tap subscription.
        GameTouchController.Instance.RemoveTouchScreenDown(TouchController_TouchScreen_Event);
		GameTouchController.Instance.AddTouchScreenDown(TouchController_TouchScreen_Event);
    }

    private void TouchController_TouchScreen_Event()
    {
        if(!gateOpened)
        {
            SoundManager.Instance.OpenGate();
            gateAnimations.Play("GateOpening");

            gateOpened = true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag(TagNames.Player) && !levelLoaded)
        {
            levelLoaded = true;
            GameController.Instance.checkPoint = this;

            StartCoroutine(EnableTouch());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag(TagNames.Player) && gateOpened)
        {
			GameTouchController.Instance.RemoveTouchScreenDown(TouchController_TouchScreen_Event);
        }
        else if(other.CompareTag(TagNames.DisableLevel))
        {
            rootLevelLoader.DisableLevel();
		}
    }

    private IEnumerator EnableTouch()
    {
        yield return LevelsManager.Instance.CreateNewLevel();

        float playerStillTimer = 0f;

		// Needs 0.3 seconds of still frames in total; frames where the marble moves pause the
		// timer but don't reset it.
		while(playerStillTimer < 0.3f)
        {
            if(PlayerController.Instance.Rigidbody.velocity.sqrMagnitude == 0)
            {
                playerStillTimer += Time.deltaTime;
            }

            yield return null;
        }

		CameraController.Instance.SetCameraPosition(transform.position.y);
        UIManager.Instance.ShowCurrentLevel();

		yield return new WaitForSeconds(0.4f);

        if(!isStartGame)
        {
            PointsManager.Instance.AddScore(1);
        }

		GameTouchController.Instance.AddTouchScreenDown(TouchController_TouchScreen_Event);
    }
}
