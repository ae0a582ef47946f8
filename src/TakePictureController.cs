using UnityEngine;
using System.IO;

public class TakePictureController : MonoBehaviour
{
    public string nameFile = "MarbleXX";

    public int width = 1024;     // Screenshot resolution to be taken
    public int height = 1024;

    public void TakePicture_Button()
    {
        // Shadows are raised only for the capture. Afterwards they are set back to fixed values,
        // not to whatever was in effect before.
        QualitySettings.shadowProjection = ShadowProjection.CloseFit;
        QualitySettings.shadowDistance = 1f;
        QualitySettings.shadows = ShadowQuality.All;
        QualitySettings.shadowResolution = ShadowResolution.High;

        RenderTexture rt = new RenderTexture(width, height, 24);               // Create a render texture
        Camera.main.targetTexture = rt;                                         // and a target texture for the camera to render into
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.ARGB32, false); // Create a texture to read from the render texture

        Camera.main.Render();                                                         // Render the camera for real

        // ReadPixels reads from RenderTexture.active, so rt has to be active at this point.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);   // Read the pixels out of the render texture
        screenShot.Apply();

        RenderTexture.active = null;
        // Clearing the target makes the main camera draw to the screen again.
        Camera.main.targetTexture = null;
        
        byte[] bytes = screenShot.EncodeToPNG();                             
        Destroy(rt);
        Destroy(screenShot);

        // A file with the same name is overwritten by WriteAllBytes.
        string filename = Application.dataPath + "/Resources/Sprites/" + nameFile + ".png";       // Make a file name.

        System.IO.File.WriteAllBytes(filename, bytes);

		QualitySettings.shadowProjection = ShadowProjection.StableFit;
		QualitySettings.shadowDistance = 0.3f;
		QualitySettings.shadows = ShadowQuality.HardOnly;
		QualitySettings.shadowResolution = ShadowResolution.Medium;
    }
}
