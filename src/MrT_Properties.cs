/*
 * Runs this marble's light colour and night-mode light. Awake keeps the prefab light colour as the
 * default, then applies any colour saved under the "MRTL" PlayerPrefs keys. The colour is then
 * shared by the emission material, the light and the trail. LightColor changes all three at once,
 * and only SaveLightColor stores the result. The light is shown in GameMode and hidden on Home
 * while night mode is on.
 */
using UnityEngine;

public class MrT_Properties : MarbleProperties 
{
	[Header("NightMode")]

	[SerializeField] private Light emissiveLight;
	private bool nightModeEnabled;
	private Color defaultLightColor;

	private	void Awake()
	{
		// The default is read before any saved colour is applied, so reset and save compare
		// against the prefab value.
		defaultLightColor = emissiveLight.color;
		if (PlayerPrefs.GetInt("MRTL") == 1) 
		{				
			// Only RGB is stored, so alpha loads as 1. A missing "MRTL" key reads as 0 and skips
			// the load.
			Color lightColor = new Color(PlayerPrefs.GetFloat("MRTL-R"), PlayerPrefs.GetFloat("MRTL-G"), PlayerPrefs.GetFloat("MRTL-B"));
			mainRenderer.material.SetColor(GlobalVariables.Material_EmissionColor, lightColor);
			emissiveLight.color = lightColor;
			TrailColor = lightColor;
		}

		// Only a marble created on Home listens for state changes. OnDestroy removes the handler
		// either way, which is harmless when it was never added.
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
	public override void MarbleIsInvisible ()
	{
		base.MarbleIsInvisible ();
		emissiveLight.gameObject.SetActive(false);
	}
	public override bool NightModeEnabled
	{
		set
		{
			// Turning night mode off here leaves the light as it is until the next change to Home.
			nightModeEnabled = value;
			if (nightModeEnabled && GameController.Instance.GameState == GameController.GameStates.GameMode)
			{
				emissiveLight.gameObject.SetActive(true);
			}
		}
	}
	public override Color ResetLightColor()
	{
		mainRenderer.material.SetColor(GlobalVariables.Material_EmissionColor, defaultLightColor);
		emissiveLight.color = defaultLightColor;
		TrailColor = defaultLightColor;
		return defaultLightColor;
	}
	public override Color LightColor
	{
		get
		{
			return emissiveLight.color;
		}
		set
		{
			mainRenderer.material.SetColor(GlobalVariables.Material_EmissionColor, value);
			TrailColor = emissiveLight.color = value;
		}
	}
	public override void SaveLightColor()
	{
		// When the colour is back at its default, the keys are removed instead of saved.
		if(emissiveLight.color != defaultLightColor)
		{
			PlayerPrefs.SetInt("MRTL", 1);
			PlayerPrefs.SetFloat("MRTL-R", emissiveLight.color.r);
			PlayerPrefs.SetFloat("MRTL-G", emissiveLight.color.g);
			PlayerPrefs.SetFloat("MRTL-B", emissiveLight.color.b);
			PlayerPrefs.Save();
		}
		else
		{
			PlayerPrefs.DeleteKey("MRTL");
			PlayerPrefs.DeleteKey("MRTL-R");
			PlayerPrefs.DeleteKey("MRTL-G");
			PlayerPrefs.DeleteKey("MRTL-B");
			PlayerPrefs.Save();
		}
	}	
}
