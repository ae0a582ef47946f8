/*
 * Shows which extras a marble has. For each extra it sets an icon to solid black or 25%-alpha
 * black and writes a matching label, all from the MarbleInfo passed in.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ExtraFeaturesList : MonoBehaviour
{
    [SerializeField] private Image nightMode;
    [SerializeField] private Image customColor;
    [SerializeField] private Image customFeature;
    [SerializeField] private TextMeshProUGUI nightModeLabel;
    [SerializeField] private TextMeshProUGUI customColorLabel;
    [SerializeField] private TextMeshProUGUI customFeatureLabel;

    public void SetUpExtraFeatures(MarbleInfo marblenfo)
    {
        Color enabledColor = Color.black;
        Color disabledColor = new Color(0, 0, 0, 0.25f);

        nightMode.color = marblenfo.nightMode ? enabledColor : disabledColor;
        // The color extra counts as available when either customColor or customLight is set.
        customColor.color = marblenfo.customColor || marblenfo.customLight ? enabledColor : disabledColor;
        // An empty CustomFeature string counts as not available. Otherwise its text is shown after
        // the dash.
        customFeature.color = marblenfo.CustomFeature.Length > 0 ? enabledColor : disabledColor;
        nightModeLabel.text = marblenfo.nightMode ? "- Play in Night Mode" : "- Not Available";
        customColorLabel.text = marblenfo.customColor || marblenfo.customLight ? "- Customize Marble Color" : "- Not Available";
        customFeatureLabel.text = marblenfo.CustomFeature.Length > 0 ? "- " + marblenfo.CustomFeature : "- Not Available";
    }
}
