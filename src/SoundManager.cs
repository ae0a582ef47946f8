/*
 * Holds the player's sound-effect, music and vibration settings, loaded from PlayerPrefs in Awake
 * and mirrored into UIManager's toggles. Music on audioMusic is faded with DOTween as
 * GameController reports state changes, restarting at a random point on entering play or returning
 * home. Effects play either by swapping the clip on the shared _audioSource or on dedicated
 * sources, and every effect method does nothing while soundsOn is false.
 */
using UnityEngine;
using DG.Tweening;

public class SoundManager : MonoBehaviour {
	public delegate void SoundsChange_Delegate(bool state);
	public SoundsChange_Delegate OnSoundsChanged;

    [SerializeField] private AudioSource audioMusic;

    [SerializeField] private AudioClip menuMusic;
    [SerializeField] private AudioClip gameMusic;

    private AudioSource _audioSource;

	private static SoundManager _instance;
	public static SoundManager Instance { get { return _instance; } }

	[Header("Audio Clips")]
	[SerializeField] private AudioClip marblePushed;
	[SerializeField] private AudioClip wonExtraLife;
	[SerializeField] private AudioClip errorSound;
	[SerializeField] private AudioClip cameraShutter;
	[SerializeField] private AudioClip firecracker;
	[SerializeField] private AudioClip extraMarbleBought;
	[SerializeField] private AudioClip tipsPop;

	[Header("Audio Sources")]
	[SerializeField] private AudioSource nextLevel;
	[SerializeField] private AudioSource marbleImpact;
	[SerializeField] private AudioSource gadgetHit;
	[SerializeField] private AudioSource openGate;
	[SerializeField] private AudioSource coinTaken;

	private bool soundsOn;
	private bool musicOn;
	private bool vibroOn;

	[Header("Sound Music")]
	[SerializeField] private float maxMusicVolume = 0.8f;

	public bool SoundsAreOn { get { return soundsOn; } }
	public bool VibroIsOn { get { return vibroOn; } }

	private void Awake() {

		// Only the first instance registers; Awake also reads UIManager.Instance, so UIManager
		// must already be set up.
		if (_instance == null)
            _instance = this;

		_audioSource = GetComponent<AudioSource>();

		// A missing key defaults to 1, so sounds, music and vibration start enabled.
		soundsOn = PlayerPrefs.GetInt(PlayerPrefsKeys.SoundsOn, 1) == 1;
		musicOn = PlayerPrefs.GetInt(PlayerPrefsKeys.MusicOn, 1) == 1;
		vibroOn = PlayerPrefs.GetInt(PlayerPrefsKeys.VibroOn, 1) == 1;

		// The UI toggles are inverted: isOn true means the feature is off, matching the negation
		// in the Toggle methods.
		UIManager.Instance.soundsToggle.isOn = !soundsOn;
		UIManager.Instance.musicToggle.isOn = !musicOn;
		UIManager.Instance.vibroToggle.isOn = !vibroOn;
    }

	private void Start() {
        if (musicOn) {
            audioMusic.Play();
            audioMusic.DOFade(maxMusicVolume, 0.5f);
        }

		GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
    }

	private void OnGameStateUpdated(GameController.GameStates gameState) {
		switch (gameState) {
            case GameController.GameStates.GameMode:

                if (musicOn) {
                    audioMusic.DOFade(0, 0.5f).OnComplete(() => {
                        // Restarts from a random point in the first half of the clip once the fade
                        // to silence completes, so a 120 s clip resumes somewhere between 0 and 60
                        // s.
                        audioMusic.time = Random.Range(0f, audioMusic.clip.length * 0.5f);
                        audioMusic.Play();
                        audioMusic.DOFade(maxMusicVolume, 0.5f);
                    });
                }

                break;
            case GameController.GameStates.GameEnded:
                if (musicOn)
                    audioMusic.DOFade(maxMusicVolume * 0.5f, 0.3f);
                break;

            case GameController.GameStates.Home:
                if (musicOn) {
                    audioMusic.DOFade(0, 0.6f).OnComplete(() => { 
                        audioMusic.time = Random.Range(0f, audioMusic.clip.length * 0.5f);
                        audioMusic.Play(); 
                        audioMusic.DOFade(maxMusicVolume, 0.4f); 
                    });
                }
                break;
        }
	}

	public void ToggleSounds(bool value) {
		soundsOn = !value;
		PlayerPrefs.SetInt(PlayerPrefsKeys.SoundsOn, soundsOn ? 1 : 0);
		PlayerPrefs.Save();

		// Only sound-effect changes are broadcast; music and vibration changes are not.
		if (OnSoundsChanged != null) OnSoundsChanged(soundsOn);
	}
    
    public void ToggleMusic(bool value) {
        musicOn = !value;
        PlayerPrefs.SetInt(PlayerPrefsKeys.MusicOn, musicOn ? 1 : 0);
        PlayerPrefs.Save();

        if (musicOn) {
            if (!audioMusic.isPlaying) {
                audioMusic.time = Random.Range(0f, audioMusic.clip.length * 0.5f);
                audioMusic.Play();
            } else {
                // Kills running tweens without completing them, so a pending fade-out's OnComplete
                // never stops the track before the fade back up.
                audioMusic.DOKill(false);
            }

            audioMusic.DOFade(maxMusicVolume, 0.5f);
        } else {
            audioMusic.DOFade(0, 0.5f).OnComplete(() => { audioMusic.Stop(); });
        }
    }

	public void ToggleVibro(bool value) {
		vibroOn = !value;
		PlayerPrefs.SetInt(PlayerPrefsKeys.VibroOn, vibroOn ? 1 : 0);
		PlayerPrefs.Save();

		// Vibrates once as feedback when turned on.
		if (vibroOn) Handheld.Vibrate();
	}
	#region Commons
	/// <summary>
	/// Reports only the shared _audioSource, not the dedicated sources.
	/// </summary>
	public bool IsPlaying{ get { return _audioSource.isPlaying; } }
	#endregion

	#region AudioClip Functions
	public void TipPopUp() {
		if (soundsOn) {
			// Effects that swap the clip on the shared _audioSource cut off whatever it was
			// playing; the dedicated sources let coins, gates, hits and impacts overlap with them.
			this._audioSource.clip = tipsPop;
			this._audioSource.Play ();
		}
	}

	public void ExtraMarbleBought() {
		if (soundsOn) {
			_audioSource.clip = extraMarbleBought;
			_audioSource.Play();
		}
	}

	public void MarbleUnlocked() {
		if (soundsOn) {
			_audioSource.clip = firecracker;
			_audioSource.Play();
		}
	}
	public void TakePicture() {
		if (soundsOn) {
			_audioSource.clip = cameraShutter;
			_audioSource.Play();
		}
	}

	public void PlayError() {
		if (soundsOn) {
			_audioSource.clip = errorSound;
			_audioSource.Play();
		}
	}

	public void CoinTaken() {
		if (soundsOn)
			coinTaken.Play();
	}

	public void OpenGate() {
		if (soundsOn)
			openGate.Play();
	}

	public void PushMarble() {
		if (soundsOn) {
			// Silences any gadget-hit sound still playing before the push sound starts.
			gadgetHit.Stop();
			_audioSource.clip = marblePushed;
			_audioSource.Play();
		}
	}

	public void GadgetHit() {
		if (soundsOn)
			gadgetHit.Play();
	}

	public void GadgetHit_Stop() {
		if (soundsOn)
			gadgetHit.Stop();
	}

	public void MarbleImpact(float volume) {
		if (soundsOn) {
			// The volume set here stays on marbleImpact until the next call.
			marbleImpact.volume = volume;
			marbleImpact.Play();
		}
	}

	public void WonExtraLife() {
		if (soundsOn) {
			_audioSource.clip = wonExtraLife;
			_audioSource.Play();
		}
	}

	public void NextLevel() {
		if (soundsOn)
			nextLevel.Play();
	}
	#endregion

}
