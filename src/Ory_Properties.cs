/*
 * Switches a night-mode light for this marble. Once night mode is set, the light turns on in
 * GameMode and off on returning Home. State changes are heard only if the marble is created on the
 * Home screen.
 */
using UnityEngine;

public class Ory_Properties : MarbleProperties 
{
	[Header("NightMode")]

	[SerializeField] private Light emissiveLight;
	private bool nightModeEnabled;

	private	void Awake()
	{
		if (GameController.Instance.GameState == GameController.GameStates.Home)
		{
			// Listen
			GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
		}
	}
	private void OnDestroy()
	{
		GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
	}
	private void OnGameStateUpdated(GameController.GameStates gameState)
	{
		if (nightModeEnabled)
		{
			switch (gameState) 
			{
				case GameController.GameStates.GameMode: 
					emissiveLight.gameObject.SetActive(true);
					break;
				case GameController.GameStates.Home: 
					emissiveLight.gameObject.SetActive(false);
					break;
			}
		}
	}
	public override bool NightModeEnabled
	{
		set
		{
			// The light is switched on straight away only when the game is already in GameMode.
			// Setting false does not hide it.
			nightModeEnabled = value;
			if (nightModeEnabled && GameController.Instance.GameState == GameController.GameStates.GameMode)
			{
				emissiveLight.gameObject.SetActive(true);
			}
		}
	}
}
