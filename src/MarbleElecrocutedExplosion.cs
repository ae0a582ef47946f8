/*
 * Marks the marble destroyed as soon as it starts and plays its sound if sounds are on. It ends
 * the game 2 seconds later and destroys itself once the sound has finished.
 */
using System.Collections;
using UnityEngine;


public class MarbleElecrocutedExplosion : MonoBehaviour
{
    [SerializeField]
    private AudioSource _audio;

    IEnumerator Start()
    {
        if (SoundManager.Instance.SoundsAreOn)
            _audio.Play();

        GameController.Instance.MarbleDestroyed();

        yield return new WaitForSeconds(2);
        GameController.Instance.EndGame();

        if (SoundManager.Instance.SoundsAreOn)
        {
            while (_audio.isPlaying) yield return null;
        }

        Destroy(gameObject);
    }
}
