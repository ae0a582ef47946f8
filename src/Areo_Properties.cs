/*
 * Sets up a marble whose emissive light colour and primary colour can be changed and saved in
 * PlayerPrefs, and whose light follows night mode. Awake records the prefab defaults, then applies
 * any saved colours. Changes arrive through the LightColor and PrimaryColor setters and are kept
 * only when SaveLightColor or SavePrimaryColor runs. The light colour is also used for the trail.
 * The light is shown or hidden as GameController switches between GameMode and Home.
 */
using UnityEngine;

public class Areo_Properties : MarbleProperties 
{
	[Header("NightMode")]
	public Light emissiveLight;
	private bool nightModeEnabled;
	private Color defaultLightColor;
	private Color defaultPrimaryColor;

	private	void Awake()
	{
		// The default is read before any saved colour is applied, so the reset and save methods
		// always compare against the prefab's own colour.
		defaultLightColor = emissiveLight.color;
		if (PlayerPrefs.GetInt("AreoL") == 1) 
		{				
			// Only R, G and B are stored, so a loaded colour always has alpha 1. A missing flag
			// key reads as 0 and leaves the default in place.
			Color lightColor = new Color(PlayerPrefs.GetFloat("AreoL-R"), PlayerPrefs.GetFloat("AreoL-G"), PlayerPrefs.GetFloat("AreoL-B"));
			mainRenderer.material.SetColor("_EmissionColor", lightColor);
			emissiveLight.color = lightColor;
			TrailColor = lightColor;
		}
		defaultPrimaryColor = mainRenderer.material.GetColor("_Color");
		if (PlayerPrefs.GetInt("AreoP") == 1) 
		{
			Color primaryColor = new Color(PlayerPrefs.GetFloat("AreoP-R"), PlayerPrefs.GetFloat("AreoP-G"), PlayerPrefs.GetFloat("AreoP-B"));
			mainRenderer.material.SetColor("_Color", primaryColor);
		}

		// The handler is attached only if the marble is created on the Home screen. OnDestroy
		// still removes it in every case, which does nothing when it was never added.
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
			// Setting false does not hide the light. It is hidden when the state next changes to
			// Home, or by MarbleIsInvisible.
			nightModeEnabled = value;
			if (nightModeEnabled && GameController.Instance.GameState == GameController.GameStates.GameMode)
			{
				emissiveLight.gameObject.SetActive(true);
			}
		}
	}
	public override Color ResetLightColor()
	{
		mainRenderer.material.SetColor("_EmissionColor", defaultLightColor);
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
			mainRenderer.material.SetColor("_EmissionColor", value);
			// A chained assignment gives the light and the trail the same colour.
			TrailColor = emissiveLight.color = value;
		}
	}
	public override void SaveLightColor()
	{
		// When the colour equals the default, the keys are deleted rather than written, so the
		// next Awake falls back to the prefab colour.
		if(emissiveLight.color != defaultLightColor)
		{
			PlayerPrefs.SetInt("AreoL", 1);
			PlayerPrefs.SetFloat("AreoL-R", emissiveLight.color.r);
			PlayerPrefs.SetFloat("AreoL-G", emissiveLight.color.g);
			PlayerPrefs.SetFloat("AreoL-B", emissiveLight.color.b);
			PlayerPrefs.Save();
		}
		else
		{
			PlayerPrefs.DeleteKey("AreoL");
			PlayerPrefs.DeleteKey("AreoL-R");
			PlayerPrefs.DeleteKey("AreoL-G");
			PlayerPrefs.DeleteKey("AreoL-B");
			PlayerPrefs.Save();
		}
	}
	public override Color ResetPrimaryColor()
	{
		// The trail is not touched here, because this marble's trail follows the light colour, not
		// the primary colour.
		mainRenderer.material.SetColor("_Color", defaultPrimaryColor);
		return defaultPrimaryColor;
	}
	public override void SavePrimaryColor()
	{
		if(mainRenderer.material.GetColor("_Color") != defaultPrimaryColor)
		{
			PlayerPrefs.SetInt("AreoP", 1);
			PlayerPrefs.SetFloat("AreoP-R", mainRenderer.material.GetColor("_Color").r);
			PlayerPrefs.SetFloat("AreoP-G", mainRenderer.material.GetColor("_Color").g);
			PlayerPrefs.SetFloat("AreoP-B", mainRenderer.material.GetColor("_Color").b);
			PlayerPrefs.Save();
		}
		else
		{
			PlayerPrefs.DeleteKey("AreoP");
			PlayerPrefs.DeleteKey("AreoP-R");
			PlayerPrefs.DeleteKey("AreoP-G");
			PlayerPrefs.DeleteKey("AreoP-B");
			PlayerPrefs.Save();
		}
	}
	public override Color PrimaryColor
	{
		get
		{
			return mainRenderer.material.GetColor("_Color");
		}
		set
		{
			mainRenderer.material.SetColor("_Color", value);
		}
	}
}
