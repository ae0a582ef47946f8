/*
 * Lets the player change, reset and save this marble's primary colour under the "HoleP"
 * PlayerPrefs keys. The trail colour is kept equal to the primary colour on load, set and reset.
 */
using UnityEngine;

public class Hole_Properties : MarbleProperties 
{
	private	Color defaultPrimaryColor;

	private	void Awake()
	{
		// Captured before loading, so resets and saves compare against the prefab colour.
		defaultPrimaryColor = mainRenderer.material.GetColor(GlobalVariables.Material_Color);

		if (PlayerPrefs.GetInt("HoleP") == 1) 
		{
			// Only R, G and B are saved, so the loaded colour has alpha 1.
			Color primaryColor = new Color(PlayerPrefs.GetFloat("HoleP-R"), PlayerPrefs.GetFloat("HoleP-G"), PlayerPrefs.GetFloat("HoleP-B"));
			TrailColor = primaryColor;
			mainRenderer.material.SetColor(GlobalVariables.Material_Color, primaryColor);
		}
	}
	public override Color ResetPrimaryColor()
	{
		mainRenderer.material.SetColor(GlobalVariables.Material_Color, defaultPrimaryColor);
		TrailColor = defaultPrimaryColor;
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
			mainRenderer.material.SetColor(GlobalVariables.Material_Color, value);
			TrailColor = value;
		}
	}
	public override void SavePrimaryColor()
	{
		// A colour equal to the default deletes the four keys, so the next Awake keeps the prefab
		// colour.
		if(mainRenderer.material.GetColor(GlobalVariables.Material_Color) != defaultPrimaryColor)
		{
			PlayerPrefs.SetInt("HoleP", 1);
			PlayerPrefs.SetFloat("HoleP-R", mainRenderer.material.GetColor(GlobalVariables.Material_Color).r);
			PlayerPrefs.SetFloat("HoleP-G", mainRenderer.material.GetColor(GlobalVariables.Material_Color).g);
			PlayerPrefs.SetFloat("HoleP-B", mainRenderer.material.GetColor(GlobalVariables.Material_Color).b);
			PlayerPrefs.Save();
		}
		else
		{
			PlayerPrefs.DeleteKey("HoleP");
			PlayerPrefs.DeleteKey("HoleP-R");
			PlayerPrefs.DeleteKey("HoleP-G");
			PlayerPrefs.DeleteKey("HoleP-B");
			PlayerPrefs.Save();
		}
	}
}
