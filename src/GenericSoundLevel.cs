/*
 * Fades a level's ambient audio in when an EnableLevel collider leaves this trigger, and out when
 * a DisableLevel collider enters, destroying the object afterwards. Volume starts at zero and
 * fades up to its authored value. With sounds off, the object is destroyed at once. Once playing,
 * it listens for the game ending so it can fade out.
 */
using DG.Tweening;
using UnityEngine;



public class GenericSoundLevel : MonoBehaviour
{
    [SerializeField] private AudioSource _audioSource;
    private float startVolume;

    private void Awake()
    {
        if (SoundManager.Instance.SoundsAreOn)
        {
            startVolume = _audioSource.volume;
            _audioSource.volume = 0;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagNames.EnableLevel))
        {
            _audioSource.Play();
            _audioSource.DOFade(startVolume, .2f);

            GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagNames.DisableLevel))
        {
            _audioSource.DOFade(0, .2f).OnComplete(() =>
            {
                _audioSource.Stop();
                Destroy(gameObject);
            });
        }
    }

    private void OnGameStateUpdated(GameController.GameStates gameState)
    {
        if (gameState == GameController.GameStates.GameEnded)
        {
            _audioSource.DOFade(0, .33f).OnComplete(() => { _audioSource.Stop(); });
        }
    }

    private void OnDestroy()
    {
        // Unsubscribes so the destroyed object is no longer called back.
        GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
    }
}
