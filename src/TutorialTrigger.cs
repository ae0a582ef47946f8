/*
 * A trigger volume on the tutorial course. When an object tagged as the Player enters, it reports
 * to TutorialManager according to its configured type. A NextMessage trigger turns off its own
 * collider after firing, so it fires once per enable. A QuickTap trigger also listens for a screen
 * tap while the marble is inside, and hides the hint on that tap or when the marble leaves.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    private enum TriggerType
    {
        NextMessage,
        WrongPath,
        RightPath,
        QuickTap,
        TapHold,
        ReleaseTap,
        HideHandAnim
    }

    [SerializeField] private TriggerType triggerType;

    private Collider myCollider;

    private void Awake()
    {
        myCollider = GetComponent<Collider>();
    }

    private void OnEnable()
    {
        // Re-arms the collider that a NextMessage trigger switches off after firing.
        myCollider.enabled = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            switch (triggerType)
            {
                case TriggerType.NextMessage:
                    TutorialManager.Instance.GoNextMessage();
                    myCollider.enabled = false;
                    break;
                case TriggerType.RightPath:
                    TutorialManager.Instance.RightPath();
                    break;
                case TriggerType.WrongPath:
                    TutorialManager.Instance.WrongPath();
                    break;
                case TriggerType.QuickTap:
                    TutorialManager.Instance.QuickTap(true);
                    // Removing before adding keeps exactly one subscription even if the marble
                    // enters again before leaving.
                    GameTouchController.Instance.TutorialTouchScreenDown_Event -= ScreenPointerDown_QuickTap;
                    GameTouchController.Instance.TutorialTouchScreenDown_Event += ScreenPointerDown_QuickTap;
                    break;
                case TriggerType.TapHold:
                    TutorialManager.Instance.StopperTapHold();
                    break;
                case TriggerType.ReleaseTap:
                    TutorialManager.Instance.StopperTapReleased();
                    break;
                case TriggerType.HideHandAnim:
                    TutorialManager.Instance.HideTapAnimation();
                    break;
            }
        }
    }

    private void OnDestroy()
    {
        // Unsubscribes so the event holds no handler belonging to a destroyed trigger.
        GameTouchController.Instance.TutorialTouchScreenDown_Event -= ScreenPointerDown_QuickTap;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            switch (triggerType)
            {
                case TriggerType.QuickTap:
                    TutorialManager.Instance.QuickTap(false);
                    // Leaving the zone without tapping also hides the hint and stops listening for
                    // taps.
                    GameTouchController.Instance.TutorialTouchScreenDown_Event -= ScreenPointerDown_QuickTap;
                    break;
                default: break;
            }
        }
    }

    /// <summary>
    /// Hides the hint on the first tap, then unsubscribes so later taps do nothing here.
    /// </summary>
    public void ScreenPointerDown_QuickTap()
    {
        TutorialManager.Instance.QuickTap(false);
        GameTouchController.Instance.TutorialTouchScreenDown_Event -= ScreenPointerDown_QuickTap;
    }
}
