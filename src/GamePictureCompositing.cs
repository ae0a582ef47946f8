/*
 * Holds references to a compositing camera, a screenshot image and message text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GamePictureCompositing : MonoBehaviour
{
    public Camera cameraCompositing;
    public Image screenshot;
    public TextMeshProUGUI message;
}
