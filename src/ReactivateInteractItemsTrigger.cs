/*
 * When the player enters, calls RestartWithExtraLife on every listed item, restoring used pickups
 * and restarting stopped hazards.
 */
using UnityEngine;

public class ReactivateInteractItemsTrigger : MonoBehaviour
{
	[SerializeField]
	private InteractiveItemBehavior[] interactiveItems;

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag(TagNames.Player))
		{
			for (int i = 0; i < interactiveItems.Length; i++)
		    {
				interactiveItems[i].RestartWithExtraLife();
		    }
		}
	}
}
