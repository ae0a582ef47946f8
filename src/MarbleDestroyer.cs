/*
 * Surface that destroys the player marble when a strong contact impulse is sustained.
 */
using UnityEngine;

public class MarbleDestroyer : MonoBehaviour
{
    [SerializeField]
    private bool onFirstImpulse;

    private int counter;

	private void OnCollisionStay(Collision collisionInfo)
    {
        if(collisionInfo.transform.CompareTag(TagNames.Player))
        {
            if(collisionInfo.impulse.sqrMagnitude > 15)
            {
                // With onFirstImpulse off, four consecutive strong contact frames are needed:
                // counts 0, 1 and 2 each increment, the fourth destroys, and any weaker frame
                // resets.
                if(onFirstImpulse || counter >= 3)
                {
                    PlayerController.Instance.MarbleDestroyed();
                    counter = 0;
                }
                else
                {
                    counter++;
                }
            }
            else
            {
                counter = 0;
            }
        }
    }
}
