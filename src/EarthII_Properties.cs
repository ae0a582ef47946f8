/*
 * Animates and restyles an Earth-like marble. On the Home screen its cloud layer turns slowly, and
 * the turning stops whenever GameController moves to GameMode. The night-mode setter recolours the
 * surface and cloud materials directly rather than switching a light.
 */
using UnityEngine;

public class EarthII_Properties : MarbleProperties 
{
	public Transform cloudsTrans;

	[Header("NightMode")]
	public MeshRenderer earthRenderer;
	public MeshRenderer cloudsRenderer;

	private bool animateClouds = true;

	private	void Awake()
	{
		// In Home, the marble listens for state changes. If it is created in GameMode it never
		// listens, so the clouds stay still. In any other state animateClouds keeps its true
		// default.
		if (GameController.Instance.GameState == GameController.GameStates.Home)
		{
			// Listen
			GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
		}
		else if (GameController.Instance.GameState == GameController.GameStates.GameMode)
		{
			animateClouds = false;
		}
	}
	private void OnDestroy()
	{
		GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
	}
	private void OnGameStateUpdated(GameController.GameStates gameState)
	{
		switch (gameState) 
		{
			case GameController.GameStates.GameMode: 
				animateClouds = false;
				break;
			case GameController.GameStates.Home: 
				animateClouds = true;
				break;
		}
	}
	private void Update()
	{
		if(animateClouds)
		{
			// Subtracting deltaTime from the yaw turns the clouds at about one degree per second.
			cloudsTrans.localEulerAngles = new Vector3(0, cloudsTrans.localEulerAngles.y-Time.deltaTime, 0);
		}
	}
	public override bool NightModeEnabled
	{
		set
		{
			if (value) 
			{
				// Night mode blacks out the base colour and sets emission to white doubled. It
				// also makes the clouds half-grey and half-transparent.
				earthRenderer.material.SetColor(GlobalVariables.Material_Color, Color.black);
				earthRenderer.material.SetColor(GlobalVariables.Material_EmissionColor, Color.white * 2);
				cloudsRenderer.material.SetColor(GlobalVariables.Material_Color, new Color(0.5f, 0.5f, 0.5f, 0.5f));
			}
			else
			{
				earthRenderer.material.SetColor(GlobalVariables.Material_Color, Color.white);
				earthRenderer.material.SetColor(GlobalVariables.Material_EmissionColor, Color.clear);
				cloudsRenderer.material.SetColor(GlobalVariables.Material_Color, Color.white);
			}
		}
	}
}
