/*
 * Drives the lit-wick mode of a bomb-styled marble. It is a switch stored in PlayerPrefs that
 * shows a particle group, lights the wick, tints the trail, flickers the body's emission every
 * frame and plays an audio source. Awake restores the switch and subscribes to the sound and
 * game-state events only when the game is on the Home screen, and OnDestroy removes both handlers.
 * The audio volume is driven by DOTween fades that react to game-state changes, the sound setting,
 * the collection view and the black hole.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PirateBomb_Properties : MarbleProperties
{
    [SerializeField] private GameObject particlesGrp;
    [SerializeField] private Transform billboardTrans;
    [SerializeField] private MeshRenderer wickMat;
    [SerializeField] private AudioSource _audio;

    [SerializeField] private Color trailColorWickFired;

    private bool wickFired = false;

    private Color colorBlack = Color.black;
    private Color colorWhite = Color.white;

    private Coroutine showCollectionRoutine;

    private void Awake()
    {
        // A marble created outside the Home state skips both the restore and the subscriptions, so
        // it starts unlit and ignores these events.
        if (GameController.Instance.GameState == GameController.GameStates.Home)
        {
            // A missing key reads as 0, so the wick starts unlit until SwitchIt has stored 1.
            wickFired = PlayerPrefs.GetInt("PB_Wick") == 1;
            if(wickFired)
            {
                TrailColor = trailColorWickFired;
                particlesGrp.SetActive(true);
                wickMat.material.SetColor(GlobalVariables.Material_EmissionColor, colorWhite);
                if (SoundManager.Instance.SoundsAreOn)
                {
                    _audio.Play();
                }
            }

            SoundManager.Instance.OnSoundsChanged += OnSoundsChanged;
            GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
        }
    }
	
	void OnGameStateUpdated(GameController.GameStates gameState)
	{
		switch (gameState)
		{
			case GameController.GameStates.GameMode:
				if (wickFired && SoundManager.Instance.SoundsAreOn)
				{
					// Entering gameplay lowers the running audio to 0.3 over half a second rather
					// than stopping it.
					_audio.DOFade(0.3f, 0.5f);
				}
				break;
			case GameController.GameStates.Home:
				if (wickFired && SoundManager.Instance.SoundsAreOn)
				{
					// Returning Home restarts the audio from silence and fades it back up to full
					// volume.
					EnableAudio();
				}
				break;
			default:
				break;
		}
	}

    public override void ShowCollection()
    {
        if (wickFired)
        {
            if (SoundManager.Instance.SoundsAreOn)
            {
                // The fade-out stops the clip once it reaches zero. The particles are hidden 1.5
                // seconds later by the coroutine, whose handle is kept so HideCollection can
                // cancel it.
                _audio.DOFade(0, 0.5f).OnComplete(() =>
                {
                    _audio.Stop();
                });
            }            
            showCollectionRoutine = StartCoroutine(ShowCollection_CR());
        }
    }

    IEnumerator ShowCollection_CR()
    {
        yield return new WaitForSeconds(1.5f);
        particlesGrp.SetActive(false);
    }

    public override void HideCollection()
    {
        if (wickFired)
        {
            particlesGrp.SetActive(false);
            if (SoundManager.Instance.SoundsAreOn)
            {
				// Killing the tweens first keeps a pending fade-out from ShowCollection from
				// running its Stop callback on the audio restarted here.
				_audio.DOKill();
                _audio.Play();
                _audio.volume = 0;
                _audio.DOFade(1, 0.5f);
            }
            // Cancels the delayed particle hide so it cannot switch the particles off after this
            // call shows them again.
            if (showCollectionRoutine != null)
            {
                StopCoroutine(showCollectionRoutine);
                showCollectionRoutine = null;
            }
            StartCoroutine(HideCollection_CR());
        }
    }

    IEnumerator HideCollection_CR()
    {
        yield return new WaitForEndOfFrame();
        particlesGrp.SetActive(true);
    }

    private void EnableAudio()
    {
        // Only activeSelf is checked. While the object is inactive, the method re-queues itself by
        // name every 0.1 seconds until the object is active.
        if (this.gameObject.activeSelf)
        {
            _audio.Play();
            _audio.volume = 0;
            _audio.DOFade(1, 0.5f);
        }else
        {
            Invoke("EnableAudio", 0.1f);
        }
    }

    private void OnDestroy()
    {
        GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
        SoundManager.Instance.OnSoundsChanged -= OnSoundsChanged;
    }

    private void LateUpdate()
    {
        if (wickFired)
        {
            billboardTrans.LookAt(CameraController.Instance.cameraTrans.position);

            // A new random blend each frame makes the body's emission flicker anywhere between
            // black and white.
            mainRenderer.material.SetColor( GlobalVariables.Material_EmissionColor, Color.Lerp(colorBlack, colorWhite, Random.Range(0f,1f)));
        }
    }

    private void OnSoundsChanged(bool state)
    {
        // The else branch also runs when sounds are on but the wick is unlit, so the audio is
        // faded to zero and stopped in that case too.
        if (state && wickFired)
        {
            _audio.DOKill();
            _audio.Play();
            _audio.volume = 0;
            _audio.DOFade(0.5f, 1f);
        }
        else
        {
            _audio.DOKill();
            _audio.DOFade(0, 0.5f).OnComplete(() =>
            {
                _audio.Stop();
            });
        }
    }

    public override bool SwitchState => wickFired;

    public override void SwitchIt()
    {
        wickFired = !wickFired;

        // When the wick is unlit, the trail returns to plain white.
        TrailColor = wickFired ? trailColorWickFired : Color.white;

        PlayerPrefs.SetInt("PB_Wick", wickFired ? 1 : 0);
        PlayerPrefs.Save();

        particlesGrp.SetActive(wickFired);
        
        if (!wickFired)
        {
            // Emission is set back to black here because LateUpdate stops rewriting it once the
            // wick is off.
            mainRenderer.material.SetColor(GlobalVariables.Material_EmissionColor, colorBlack);
            _audio.Stop();
        }
        else
        {
            if (SoundManager.Instance.SoundsAreOn)
            {
                // Switching on plays the audio at its current volume, without a fade.
                _audio.Play();
            }
        }

        wickMat.material.SetColor(GlobalVariables.Material_EmissionColor, wickFired ? colorWhite : colorBlack);
    }

    public override void MarbleIsInvisible()
    {
        base.MarbleIsInvisible();
        _audio.Stop();
    }

    public override void SuckedInBlackHole()
    {
        if (wickFired && SoundManager.Instance.SoundsAreOn)
        {
            _audio.DOFade(0, 0.5f).OnComplete(() =>
            {
                _audio.Stop();
            });
        }
    }
}
