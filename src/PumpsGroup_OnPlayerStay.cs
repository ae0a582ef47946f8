/*
 * Plays a pump animation and its sound. While a Player-tagged collider stays in the trigger, the
 * animation starts if it is idle, and HammerSmash plays the audio only when sounds are on. Leaving
 * an EnableLevel trigger subscribes to game state changes. Entering a DisableLevel trigger
 * unsubscribes and fades the audio out, as a GameEnded state also does.
 */
using DG.Tweening;
using UnityEngine;

public class PumpsGroup_OnPlayerStay : MonoBehaviour
{

    #region FIELDS

    // Inspector Fields


    [SerializeField]
    Animation _anim;
    [SerializeField]
    AudioSource _audio;
    [SerializeField]
    float speed = 1f;

   

    #endregion


    void Awake()
    {
        // Sets the speed on the default clip's state, so every Play of that clip runs at the
        // inspector rate.
        _anim[_anim.clip.name].speed = speed;
    }

    
    bool animationIsPlaying;
    void OnDestroy()
    {
        // Removing a handler that was never added does nothing for C# events, so this holds even
        // if no EnableLevel exit happened.
        GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
    }

    void OnGameStateUpdated(GameController.GameStates gameState)
    {
        if (gameState == GameController.GameStates.GameEnded)
        {
            _audio.DOFade(0f, .5f);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagNames.EnableLevel) && SoundManager.Instance.SoundsAreOn)
        {
            GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagNames.DisableLevel))
        {
            GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
            _audio.DOFade(0f, .5f);
        }
    }

    #region CALLBACKS

    void OnTriggerStay(Collider other)
    {
        if (!animationIsPlaying)
        {
            if (other.CompareTag(TagNames.Player))
            {
                if (!_anim.isPlaying)
                {
                    _anim.Play();
                }
            }
        }
    }

    #endregion

   public void HammerSmash()
    {
        if (SoundManager.Instance.SoundsAreOn)
        {
            _audio.Play();
        }
        
    }

}
