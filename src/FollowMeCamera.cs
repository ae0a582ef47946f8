/*
 * When the player first enters this trigger, the camera moves to this object's height after a 0.7
 * second delay; later entries are ignored.
 */
using UnityEngine;

public class FollowMeCamera : MonoBehaviour
{
    private bool playerInside = false;

    void OnTriggerEnter(Collider other)
    {
        if (!playerInside)
        {
            if (other.CompareTag(TagNames.Player))
            {
                Invoke("MoveCamera", 0.7f);
                playerInside = true;
            }
        }
    }

    void MoveCamera()
    {
        CameraController.Instance.SetCameraPosition(transform.position.y);
    }
}
