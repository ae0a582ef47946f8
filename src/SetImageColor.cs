using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Paints the assigned images and labels with the current theme colours on every enable. A theme
/// change made while the object is disabled shows the next time it opens.
/// </summary>
public class SetImageColor : MonoBehaviour
{
    [SerializeField] private Image[] colorLightGroup;
    [SerializeField] private Image[] colorDarkGroup;
    // There are labels with colorLight and it needs the dark color sometimes, so this group will be use for this reason
    [SerializeField] private TextMeshProUGUI[] colorLightLabelsGroup;
    /// <summary>
    /// Labels in this group get the dark colour.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] darkLightLabelsGroup;

    private void OnEnable()
    {
        foreach (Image image in colorLightGroup)
            image.color = BackgroundColor.Instance.LightColor;

        foreach (Image image in colorDarkGroup)
            image.color = BackgroundColor.Instance.DarkColor;

        foreach (TextMeshProUGUI label in colorLightLabelsGroup)
            label.color = BackgroundColor.Instance.LightColor;

        foreach (TextMeshProUGUI label in darkLightLabelsGroup)
            label.color = BackgroundColor.Instance.DarkColor;
    }
}
