using UnityEngine;

/// <summary>
/// TakeSilentPictureTrigger class
/// </summary>
public class TakeSilentPictureTrigger : MonoBehaviour
{
    public float secondsDelay;
    TakePicturesManager takePicturesManager;

    bool pivtureTaken;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // GameController.Instance must already be assigned when this Awake runs.
        takePicturesManager = GameController.Instance.takePicturesManager;
    }

    /// <summary>
    /// OnEnable
    /// </summary>
    void OnEnable()
    {
        // Reset on each enable, so a reactivated trigger can take one more picture.
        pivtureTaken = false;
    }

    /// <summary>
    /// OnTriggerEnter - take a picture when the player passes
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (pivtureTaken) return;

        if (other.CompareTag(TagNames.Player))
        {
            // Set before the delay, so re-entering while waiting does not schedule a second
            // picture.
            pivtureTaken = true;
            if(secondsDelay > 0)
            {
                // Invoked by method name. Renaming TakeGamePicture breaks it silently.
                Invoke("TakeGamePicture", secondsDelay);
            } else
            {
                TakeGamePicture();
            }
        }
    }

    void TakeGamePicture()
    {
        takePicturesManager.TakeGamePicture();
        pivtureTaken = true;
    }
}
