/*
 * Pulls the player toward its centre while they touch it. Once the player has nearly stopped at
 * the centre, it disables its collider and passes the player's capture to the player controller.
 * Each trigger contact with the player refreshes timeTouched and, if no pull is running, starts
 * ExecuteForce, which runs until a full second passes without contact. A looping hum fades in when
 * the gadget is restored or its level is enabled, and fades out on reaching the disable-level
 * trigger or at game end. The hum grows louder as the player gets closer.
 */
using UnityEngine;
using DG.Tweening;

public class GadgetBlackHole : GadgetBehavior
{
    [SerializeField]
    private Collider myCollider;
    [SerializeField]
    private AudioSource _audioSource;

    readonly private float minVolume = 0.5f;
    private float timeTouched = 0;
    private bool forceFieldActive = false;


    private void OnGameStateUpdated(GameController.GameStates gameState)
    {
        if (gameState == GameController.GameStates.GameEnded)
        {
            _audioSource.DOFade(0, 0.33f).OnComplete(() => { _audioSource.Stop(); });
        }
    }

    public override void RestoreGadget()
    {
        myCollider.enabled = true;
        timeTouched = 0;
        forceFieldActive = false;

        if (SoundManager.Instance.SoundsAreOn)
        {
            if (!_audioSource.isPlaying)
            {
                _audioSource.volume = 0;
                _audioSource.Play();
                _audioSource.DOFade(minVolume, 0.6f);

                // Removing the handler before adding it keeps at most one subscription when
                // restore runs repeatedly.
                GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
                GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
            }
        }
    }

    private void OnDestroy()
    {
        GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the disable-level case with sounds on skips the pull check; every other contact
        // goes to OnTriggerStay, which acts only on the player tag.
        if (other.CompareTag(TagNames.DisableLevel) && SoundManager.Instance.SoundsAreOn)
        {
            _audioSource.DOFade(0, 0.2f).OnComplete(() => { _audioSource.Stop(); });
            GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
        }
        else
            OnTriggerStay(other);
    }

    private void OnTriggerExit(Collider other)
    {
        // Leaving the trigger also counts as contact, so the pull goes on for a full second after
        // the player exits.
        OnTriggerStay(other);

        if (other.CompareTag(TagNames.EnableLevel) && SoundManager.Instance.SoundsAreOn)
        {
            _audioSource.volume = 0;
            _audioSource.Play();
            _audioSource.DOFade(minVolume, 0.2f);

            GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            timeTouched = Time.time;

            if (!forceFieldActive)
            {
                forceFieldActive = true;
                StartCoroutine(ExecuteForce());
            }
        }
    }

    System.Collections.IEnumerator ExecuteForce()
    {
        // multyVelocity damps the player's velocity and multyForce weakens the pull on each frame.
        // Example: after one second of pulling, the pull is at half strength and the velocity
        // multiplier is about 0.9.
        float multyVelocity = 1f;
        float multyForce = 1f;

        PlayerController.Instance.Rigidbody.useGravity = false;
        while (Time.time - timeTouched < 1f)
        {
            PlayerController.Instance.Rigidbody.AddTorque(100, 100, 1000, ForceMode.Acceleration);
            PlayerController.Instance.Rigidbody.AddForce((transform.position - PlayerController.Instance.transform.position) * 150f * multyForce, ForceMode.Acceleration);
            PlayerController.Instance.Rigidbody.velocity *= multyVelocity;
            multyVelocity -= Time.deltaTime * 0.1f;
            multyForce -= Time.deltaTime * 0.5f;

            float distance = Vector3.Distance(PlayerController.Instance.transform.position, transform.position);
            // The volume is 1 at the centre and falls to minVolume once the distance reaches
            // 0.125, since 1 - 0.125 * 4 = 0.5.
            if (SoundManager.Instance.SoundsAreOn)
                _audioSource.volume = Mathf.Max((1 - distance * 4), minVolume);

            // Capture needs a squared speed of at most 0.1 and a distance under 0.03. Disabling
            // the collider stops any new pull from starting.
            if (Mathf.Abs(PlayerController.Instance.Rigidbody.velocity.sqrMagnitude) <= 0.1f && distance < 0.03f)
            {
                myCollider.enabled = false;
                PlayerController.Instance.SuckedInBlackHole(transform);
                yield break;
            }
            else
                yield return null;
        }

        if (SoundManager.Instance.SoundsAreOn)
            _audioSource.volume = minVolume;

        // When contact has lapsed for a second, the player is stopped in place and gravity is
        // turned back on.
        PlayerController.Instance.Rigidbody.velocity = Vector3.zero;
        PlayerController.Instance.Rigidbody.useGravity = true;
        forceFieldActive = false;
    }
}
