/*
 * Lets the player freeze the marble in place while it is inside this gadget and the screen is
 * held. Entering the trigger shows the aura. A touch-down while inside hides the mesh, shrinks the
 * aura and starts StopMarble, which turns off gravity and zeroes the velocity every frame. A
 * touch-up releases the marble, restores gravity and uses up the gadget until RestoreGadget runs.
 * Touch and game-state listeners are added when leaving an enable-level trigger and removed when
 * entering a disable-level trigger or on destroy.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class GadgetStopper : GadgetBehavior
{
    public GameObject mainMesh;
    public Transform auraEffect;
    public float force = 1f;

    bool marbleFrozen;
    bool isPlayerInside;

    bool isActive = true;

    void OnGameStateUpdated(GameController.GameStates gameState)
    {
        if (gameState == GameController.GameStates.MarbleDestroyed)
        {
            // If the marble is destroyed while frozen, the freeze ends and the gadget is spent;
            // clearing marbleFrozen also ends the StopMarble loop.
            if (isActive && marbleFrozen)
            {
                marbleFrozen = false;
                auraEffect.gameObject.SetActive(false);
                isActive = false;
            }
        }
    }

    void OnDestroy()
    {
        GameTouchController.Instance.RemoveTouchScreenDown(TouchScreenDown_Event);
        GameTouchController.Instance.RemoveTouchScreenUp(TouchScreenUp_Event);

        GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
    }

    public override void RestoreGadget()
    {
        auraEffect.localScale = Vector3.one * 1.62f;
        auraEffect.localPosition = Vector3.zero;
        marbleFrozen = false;
        mainMesh.SetActive(true);
        auraEffect.gameObject.SetActive(false);

        isActive = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (isActive && other.CompareTag(TagNames.Player))
        {
            isPlayerInside = true;
            auraEffect.gameObject.SetActive(true);

            SoundManager.Instance.GadgetHit();
        }

        if (other.CompareTag(TagNames.DisableLevel))
        {
            GameTouchController.Instance.RemoveTouchScreenDown(TouchScreenDown_Event);
            GameTouchController.Instance.RemoveTouchScreenUp(TouchScreenUp_Event);

            GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            isPlayerInside = false;
            // A frozen marble keeps its aura when it leaves the trigger, because StopMarble moves
            // the aura along with the marble.
            if (!marbleFrozen)
                auraEffect.gameObject.SetActive(false);
        }

        if (other.CompareTag(TagNames.EnableLevel))
        {
            GameTouchController.Instance.AddTouchScreenDown(TouchScreenDown_Event);
            GameTouchController.Instance.AddTouchScreenUp(TouchScreenUp_Event);
            GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
        }
    }

    void TouchScreenDown_Event()
    {
        if (isActive && isPlayerInside)
        {
            if (!marbleFrozen)
            {
                marbleFrozen = true;
                mainMesh.SetActive(false);
                auraEffect.DOScale(1.1f, 0.5f);
                // The loop in StopMarble runs until marbleFrozen is cleared, either by a touch-up
                // or by the marble being destroyed.
                StartCoroutine("StopMarble");
            }
        }
    }

    void TouchScreenUp_Event()
    {
        if (isActive)
        {
            if (marbleFrozen)
            {
                marbleFrozen = false;
                auraEffect.gameObject.SetActive(false);
                PlayerController.Instance.Rigidbody.useGravity = true;
                isActive = false;
            }
        }
    }

    IEnumerator StopMarble()
    {
        PlayerController.Instance.Rigidbody.useGravity = false;
        while (marbleFrozen)
        {
            auraEffect.position = PlayerController.Instance.Rigidbody.position;
            PlayerController.Instance.Rigidbody.velocity = Vector3.zero;
            yield return null;
        }
    }
}
