/*
 * When the player enters this trigger, it restores the gadget at every listed gadget point and
 * restarts every listed interactive item with an extra life.
 */
using UnityEngine;

public class ReactivateGadgetsTrigger : MonoBehaviour
{
    [SerializeField] private GadgetPoint[] gadgetPoints;
    [SerializeField] private InteractiveItemBehavior[] interactiveItems;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            for (int i = 0; i < gadgetPoints.Length; i++)
            {
                gadgetPoints[i].myGadget.RestoreGadget();
            }

            for (int i = 0; i < interactiveItems.Length; i++)
            {
                interactiveItems[i].RestartWithExtraLife();
            }
        }
    }
}
