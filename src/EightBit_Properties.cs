/*
 * Lets the player change, reset and save this marble's primary material colour under the "8BitP"
 * PlayerPrefs keys. The trail follows the primary colour whenever it is set or reset.
 */
using UnityEngine;

public class EightBit_Properties : MarbleProperties 
{
	private	Color defaultPrimaryColor; 

	private	void Awake()
	{
		// The default is taken before the saved colour is applied, so a reset always restores the
		// prefab colour.
		defaultPrimaryColor = mainRenderer.material.GetColor(GlobalVariables.Material_Color);
		if (PlayerPrefs.GetInt("8BitP") == 1) 
		{
			// Only RGB is stored, so alpha comes back as 1. Unlike the setter, loading does not
			// pass the colour on to the trail.
			Color primaryColor = new Color(PlayerPrefs.GetFloat("8BitP-R"), PlayerPrefs.GetFloat("8BitP-G"), PlayerPrefs.GetFloat("8BitP-B"));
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
		// A colour equal to the default clears the keys instead of saving them, so no override
		// remains.
		if(mainRenderer.material.GetColor(GlobalVariables.Material_Color) != defaultPrimaryColor)
		{
			PlayerPrefs.SetInt("8BitP", 1);
			PlayerPrefs.SetFloat("8BitP-R", mainRenderer.material.GetColor(GlobalVariables.Material_Color).r);
			PlayerPrefs.SetFloat("8BitP-G", mainRenderer.material.GetColor(GlobalVariables.Material_Color).g);
			PlayerPrefs.SetFloat("8BitP-B", mainRenderer.material.GetColor(GlobalVariables.Material_Color).b);
			PlayerPrefs.Save();
		}
		else
		{
			PlayerPrefs.DeleteKey("8BitP");
			PlayerPrefs.DeleteKey("8BitP-R");
			PlayerPrefs.DeleteKey("8BitP-G");
			PlayerPrefs.DeleteKey("8BitP-B");
			PlayerPrefs.Save();
		}
	}
}
