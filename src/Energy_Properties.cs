/*
 * Animates an energy marble. On the Home screen it plays a looping sound and pulses the material's
 * "_Intensity" value. In GameMode it holds a fixed intensity and fades the sound out. Its aura
 * keeps a fixed world rotation. Particle emission rates are cached in Awake so they can be
 * restored after SuckedInBlackHole sets them to zero. Sound follows both GameController state
 * changes and the SoundManager on/off event.
 */
using UnityEngine;
using DG.Tweening;

public class Energy_Properties : MarbleProperties 
{
	[SerializeField] private Transform aura;
	[SerializeField] private ParticleSystem[] particles;
	[SerializeField] private AudioSource _audio;

	private Vector3 startRotation;
	private float intensity;
	private bool gameMode;

	private float[] particleEmissionValues;

	private readonly string param = "_Intensity";

	void Awake()
	{
		// The aura's world rotation at start, which LateUpdate restores every frame so the aura
		// does not roll with the marble.
		startRotation = aura.eulerAngles;

		particleEmissionValues = new float[particles.Length];
		for (int i = 0; i < particles.Length; i++)
		{
			// Indexes match particles, so each system's rate can be restored later.
			particleEmissionValues[i] = particles[i].emission.rateOverTime.constant;
		}

		if (GameController.Instance.GameState == GameController.GameStates.Home)
		{
			if(SoundManager.Instance.SoundsAreOn) 
			{
				_audio.Play();
			}
			SoundManager.Instance.OnSoundsChanged += OnSoundsChanged;
			// Listen
			GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
		}
		else if (GameController.Instance.GameState == GameController.GameStates.GameMode)
		{
			gameMode = true;
		}
	}

	private void OnGameStateUpdated(GameController.GameStates gameState)
	{
		switch (gameState) 
		{
			case GameController.GameStates.GameMode: 
				gameMode = true;
				mainRenderer.material.SetFloat(param, 0.75f);
				DisableAudio();
				break;
			case GameController.GameStates.Home: 
				gameMode = false;

				for (int i = 0; i < particles.Length; i++)
				{
					particles[i].gameObject.SetActive(false);
					var emission = particles[i].emission;
					// Puts back the rate cached in Awake, undoing the zero set by
					// SuckedInBlackHole, while the particle object is briefly switched off and on
					// again.
					emission.rateOverTime = new ParticleSystem.MinMaxCurve(particleEmissionValues[i]);
					particles[i].gameObject.SetActive(true);
				}

				EnableAudio();
				break;
		}
	}

	public override void ShowCollection()
	{
		DisableAudio();
	}
	public override void HideCollection()
	{
		EnableAudio();
	}

	private void DisableAudio()
	{
		if(SoundManager.Instance.SoundsAreOn) 
		{
			// Fades over half a second and only then stops the clip.
			_audio.DOFade(0, 0.5f).OnComplete(() => 
				{
					_audio.Stop();
				});
		}
	}
	private void EnableAudio()
	{
		if(SoundManager.Instance.SoundsAreOn) 
		{
			if(gameObject.activeSelf)
			{
				// Killing the running tweens stops a pending fade-out from calling Stop after
				// playback has restarted.
				_audio.DOKill();
				_audio.Play();
				_audio.volume = 0;
				_audio.DOFade(0.5f, 1);
			}
			else
			{
				// When the object is inactive, the method tries again 0.1 s later.
				Invoke("EnableAudio", 0.1f);
			}
		}
	}

	private void OnDestroy()
	{
		GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
		SoundManager.Instance.OnSoundsChanged -= OnSoundsChanged;
	}
	private void Update()
	{
		if(!gameMode)
		{
			
			// PingPong runs from 0 to 2 and back over four seconds, so intensity swings from 0.5
			// to 1.0. For example, t=1 gives 0.75 and t=2 gives 1.0.
			intensity = 0.5f + Mathf.PingPong(Time.timeSinceLevelLoad, 2) * 0.25f;
			mainRenderer.material.SetFloat(param, intensity);
		}
	}
	private void LateUpdate()
	{
		aura.eulerAngles = startRotation;
	}
	private void OnSoundsChanged(bool state)
	{
		if(state)
		{
			_audio.DOKill();
			_audio.Play();
			_audio.volume = 0;
			_audio.DOFade(0.5f, 1);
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

	public override void SuckedInBlackHole()
	{
		for (int i = 0; i < particles.Length; i++)
		{
			var emission = particles[i].emission;
			emission.rateOverTime = new ParticleSystem.MinMaxCurve(0);
		}
	}
}
