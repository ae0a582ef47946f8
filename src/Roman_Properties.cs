/*
 * Lets a marble's emission-light color and primary material color be previewed, reset and
 * persisted in PlayerPrefs. Awake records the default colors and then applies any saved overrides.
 * The LightColor and PrimaryColor setters change the renderer's material instance live.
 * SaveLightColor and SavePrimaryColor write keys only when the color differs from its default and
 * delete them otherwise, so a reset followed by a save clears the override. A night-mode flag
 * turns the light object on during gameplay and off at Home, driven by game-state events.
 */
using UnityEngine;

public class Roman_Properties : MarbleProperties
{
    [Header("NightMode")]
    public Light emissiveLight;

    private Color defaultLightColor;
    private Color defaultPrimaryColor;

    private bool nightModeEnabled;


    private void Awake()
    {
        // The default is read before the saved override is applied; in the other order the
        // override would become the default, and a later save would delete it.
        defaultLightColor = emissiveLight.color;
        // The override loads only when the flag is 1. Only RGB is stored, so alpha comes back as 1
        // from the three-argument Color constructor.
        if(PlayerPrefs.GetInt("RomanL") == 1)
        {
            Color lightColor = new Color(PlayerPrefs.GetFloat("RomanL-R"),
            PlayerPrefs.GetFloat("RomanL-G"),
            PlayerPrefs.GetFloat("RomanL-B"));

            mainRenderer.material.SetColor(GlobalVariables.Material_EmissionColor, lightColor);
            emissiveLight.color = lightColor;
            TrailColor = lightColor;
        }
        
		// This is read after the light override and before the primary override, so it stays the
		// material's own color.
		defaultPrimaryColor = mainRenderer.material.GetColor(GlobalVariables.Material_Color);
		
        if (PlayerPrefs.GetInt("RomanP") == 1)
        {
            Color primaryColor = new Color(PlayerPrefs.GetFloat("RomanP-R"),
            PlayerPrefs.GetFloat("RomanP-G"),
            PlayerPrefs.GetFloat("RomanP-B"));

            mainRenderer.material.SetColor(GlobalVariables.Material_Color, primaryColor);
        }

        // The handler is subscribed only when the marble is created at Home; OnDestroy removes it
        // in every case.
        if (GameController.Instance.GameState == GameController.GameStates.Home)
        {
            GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
        }
    }

    private void OnDestroy()
    {
        GameController.Instance.OnGameStateUpdated -= OnGameStateUpdated;
    }

    private void OnGameStateUpdated(GameController.GameStates gameState)
	{
        // While night mode is off, state changes leave the light object's active state as it is.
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
		// Setting false only stores the flag. Setting true turns the light on at once if gameplay
		// is running; otherwise it waits for the next GameMode event.
		set
        {
            nightModeEnabled = value;
            if (nightModeEnabled && GameController.Instance.GameState == GameController.GameStates.GameMode)
            {
                emissiveLight.gameObject.SetActive(true);
            }
        }
	}
	
	/// <summary>
	/// Nothing in PlayerPrefs changes here. A following SaveLightColor finds the default color and
	/// deletes the keys.
	/// </summary>
	public override Color ResetLightColor()
	{
		mainRenderer.material.SetColor( GlobalVariables.Material_EmissionColor, defaultLightColor);
		emissiveLight.color = TrailColor = defaultLightColor;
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
            mainRenderer.material.SetColor( GlobalVariables.Material_EmissionColor, value);
            // The trail is kept equal to the light color.
            emissiveLight.color = TrailColor = value;
        }
    }

    public override void SaveLightColor()
    {
        // For example, after LightColor is set to (1, 0.5, 0), this stores RomanL=1, RomanL-R=1,
        // RomanL-G=0.5 and RomanL-B=0.
        if (emissiveLight.color != defaultLightColor)
        {
            PlayerPrefs.SetInt("RomanL", 1);
            PlayerPrefs.SetFloat("RomanL-R", emissiveLight.color.r);
            PlayerPrefs.SetFloat("RomanL-G", emissiveLight.color.g);
            PlayerPrefs.SetFloat("RomanL-B", emissiveLight.color.b);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.DeleteKey("RomanL");
            PlayerPrefs.DeleteKey("RomanL-R");
            PlayerPrefs.DeleteKey("RomanL-G");
            PlayerPrefs.DeleteKey("RomanL-B");
            PlayerPrefs.Save();
        }
    }

    public override Color ResetPrimaryColor()
    {
		mainRenderer.material.SetColor( GlobalVariables.Material_Color, defaultPrimaryColor);
        return defaultPrimaryColor;
    }

    public override Color PrimaryColor
    {
        get
        {
            return mainRenderer.material.GetColor(GlobalVariables.Material_Color);
        }
        set
        {
			mainRenderer.material.SetColor( GlobalVariables.Material_Color, value);
        }
    }

    public override void SavePrimaryColor()
    {        
        // Works the same way as SaveLightColor: a color equal to the default removes all four
        // keys, so Awake leaves the material's own color in place.
        if (mainRenderer.material.GetColor(GlobalVariables.Material_Color) != defaultPrimaryColor)
        {
            PlayerPrefs.SetInt("RomanP", 1);
            PlayerPrefs.SetFloat("RomanP-R", mainRenderer.material.GetColor(GlobalVariables.Material_Color).r);
            PlayerPrefs.SetFloat("RomanP-G", mainRenderer.material.GetColor(GlobalVariables.Material_Color).g);
            PlayerPrefs.SetFloat("RomanP-B", mainRenderer.material.GetColor(GlobalVariables.Material_Color).b);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.DeleteKey("RomanP");
            PlayerPrefs.DeleteKey("RomanP-R");
            PlayerPrefs.DeleteKey("RomanP-G");
            PlayerPrefs.DeleteKey("RomanP-B");
            PlayerPrefs.Save();
        }
    }
}
