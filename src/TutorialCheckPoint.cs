/*
 * Registers itself as the tutorial's current checkpoint when the player enters its trigger, and
 * forwards restart requests to its gate trigger.
 */
using UnityEngine;

public class TutorialCheckPoint : MonoBehaviour
{
    [SerializeField] private OpenGateTrigger openGateTrigger;
    public void RestartCheckpoint()
    {
        openGateTrigger.RestartCheckpoint();
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            TutorialManager.Instance.tutorialCheckPoint = this;
        }
    }
}
