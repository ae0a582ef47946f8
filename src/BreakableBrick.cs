/*
 * Breaks the brick when the player hits it hard enough. It spawns each broken-part prefab at the
 * brick's position and rotation, hides the brick's renderer, disables its collider, and plays
 * sound or vibration according to the sound settings. OnEnable brings back a broken brick.
 */
using UnityEngine;

public class BreakableBrick : MonoBehaviour
{
    [SerializeField]
    private GameObject[] brokenParts;
    [SerializeField]
    private Collider myCollider;
    [SerializeField]
    private MeshRenderer myRenderer;
    [SerializeField]
    private float forceNeeded = 1;
    [SerializeField]
    private AudioSource _audioSource;

    void OnEnable()
    {
        if (!myRenderer.enabled)
            myRenderer.enabled = myCollider.enabled = true;
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        if (collisionInfo.transform.CompareTag(TagNames.Player))
        {
            // forceNeeded is compared with the squared impulse, so a value of 4 means the impulse
            // magnitude must be above 2.
            if (collisionInfo.impulse.sqrMagnitude > forceNeeded)
            {
                for (int i = 0; i < brokenParts.Length; ++i)
                {
                    Instantiate(brokenParts[i], transform.position, transform.rotation);
                }
                myRenderer.enabled = myCollider.enabled = false;

                if (SoundManager.Instance.SoundsAreOn)
                    _audioSource.Play();

                if (SoundManager.Instance.VibroIsOn)
                    Handheld.Vibrate();
            }
        }
    }
}
