/*
 * Runs the electrocution sequence. It plays its sound, and after 1.6 seconds it marks the marble
 * destroyed and shows the explosion. Two seconds later it ends the game, then destroys itself once
 * the sound has finished.
 */
using System.Collections;
using UnityEngine;


public class MarbleElecrocuted : MonoBehaviour
{
    [SerializeField]
    private AudioSource _audio;
    [SerializeField]
    private GameObject marbleExplosion;

    IEnumerator Start()
    {
        if (SoundManager.Instance.SoundsAreOn)
            _audio.Play();

        yield return new WaitForSeconds(1.6f);
        GameController.Instance.MarbleDestroyed();
        marbleExplosion.SetActive(true);

        yield return new WaitForSeconds(2);
        GameController.Instance.EndGame();

        if (SoundManager.Instance.SoundsAreOn)
        {
            while (_audio.isPlaying) yield return null;
        }

        Destroy(gameObject);
    }
}
