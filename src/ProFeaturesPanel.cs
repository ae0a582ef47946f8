/*
 * Runs the pro-features panel for the current marble. On enable it plays its show animation, locks
 * the home panel, and shows only the night mode, color and switch controls that MarbleProperty
 * reports as available, or the pro marble panel when none are. The color picker edits either the
 * light or the primary color through hue, saturation and value sliders, writing each change
 * straight into MarbleProperty and saving it when the picker closes. isLigthColor, set when the
 * picker opens, decides which color every slider callback, reset and close acts on. Share and
 * switch each open a small bottom panel, and both use the same show and hide animations.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProFeaturesPanel : MonoBehaviour {

    [SerializeField] private CanvasGroup     homePanel;
    [SerializeField] private GameObject     proMarblePanel;

    [Header("Share"), SerializeField]
    private GameObject  shareBottomPanel;

    [Header("Night Mode"), SerializeField]
    private GameObject  nightModeButton;
    [SerializeField]
    private Text        nightModeStateText;

    [Header("Color"), SerializeField]
    private Animation   _anim;
    [SerializeField]
    private GameObject  lightColorPanel;
    [SerializeField]
    private GameObject  primaryColorPanel;
    [SerializeField]
    private Slider      hueSlider;
    [SerializeField]
    private Slider      satSlider;
    [SerializeField]
    private Slider      valSlider;
    [SerializeField]
    private Image       satSliderColor;
    [SerializeField]
    private Image       valSliderColor;

    [Header("Switch"), SerializeField]
    private GameObject  switchButton;
    [SerializeField]
    private GameObject  switchBottomPanel;
    [SerializeField]
    private Text        switchButtonLabel;
    [SerializeField]
    private Image       switchStateImage;

    private bool        isLigthColor;    

    private void OnEnable()
    {
        _anim.Play("ProShowPanel");
        // The home panel takes no clicks while this panel is open; ClosePanel_Button gives its
        // input back.
        homePanel.blocksRaycasts = homePanel.interactable = false;

        // Night Mode
        nightModeButton.SetActive(MarblesManager.Instance.MarbleProperty.IsNightModeAvaliable);
        nightModeStateText.text = GameController.Instance.IsNightModeEnabled ? "On" : "Off";

        lightColorPanel.SetActive(MarblesManager.Instance.MarbleProperty.IsLightColorAvailable);
        primaryColorPanel.SetActive(MarblesManager.Instance.MarbleProperty.IsPrimaryColorAvailable);

        // Switch
        switchButton.SetActive(MarblesManager.Instance.MarbleProperty.IsSwitchAvailable);
        // Label text and state color are filled in only when the switch is shown; white means a
        // true SwitchState and black means false.
        if (MarblesManager.Instance.MarbleProperty.IsSwitchAvailable) {
            switchButtonLabel.text = MarblesManager.Instance.MarbleProperty.Info.CustomFeature;
            switchStateImage.color = MarblesManager.Instance.MarbleProperty.SwitchState ? Color.white : Color.black;
        }

        // The pro marble panel appears only when the marble offers none of the four features.
        proMarblePanel.SetActive(
            !MarblesManager.Instance.MarbleProperty.IsNightModeAvaliable &&
            !MarblesManager.Instance.MarbleProperty.IsLightColorAvailable &&
            !MarblesManager.Instance.MarbleProperty.IsPrimaryColorAvailable &&
            !MarblesManager.Instance.MarbleProperty.IsSwitchAvailable
        );
    }

    public void ClosePanel_Button() {
        // Home panel input returns as soon as the hide animation starts; this object stays active
        // until PanelClosed deactivates it.
        _anim.Play("ProHidePanel");
        homePanel.blocksRaycasts = homePanel.interactable = true;
    }

    public void PanelClosed() {
        gameObject.SetActive(false);
    }

    public void SwitchNightMode() {
        // SwitchNightMode returns the new state, and that state decides the On/Off text.
        nightModeStateText.text = GameController.Instance.SwitchNightMode() ? "On" : "Off";
    }

    public void ShowPrimaryColorPicker_Button() {
        isLigthColor = false;
        _anim.Play("ProShowColorPicker");

        // The light color is edited with hue and saturation only, so the value slider is hidden
        // for it and shown again for the primary color.
        valSlider.gameObject.SetActive(true);
        SetSlider(MarblesManager.Instance.MarbleProperty.PrimaryColor);
    }
    public void ShowLightColorPicker_Button() {
        isLigthColor = true;
        _anim.Play("ProShowColorPicker");

        valSlider.gameObject.SetActive(false);
        SetSlider(MarblesManager.Instance.MarbleProperty.LightColor);
    }

    public void ResetColorPicker_Button() {
        // Reset acts on whichever color the picker was opened for and returns the restored color,
        // which the sliders then reload from.
        Color colorToShow = isLigthColor ? MarblesManager.Instance.MarbleProperty.ResetLightColor() : MarblesManager.Instance.MarbleProperty.ResetPrimaryColor();
        SetSlider(colorToShow);
    }

    private void SetSlider(Color colorToShow) {
        // Convert this color into HSV values
        float h, s, v;
        // Loads the sliders with the color's HSV components; pure red, for example, gives h 0, s 1
        // and v 1.
        Color.RGBToHSV(colorToShow, out h, out s, out v);

        hueSlider.value = h;
        satSlider.value = s;
        valSlider.value = v;

        // Each track previews its own slider's effect: saturation is shown at the current hue and
        // value, and value at the current hue and saturation.
        satSliderColor.color = Color.HSVToRGB(h, 1f, valSlider.value);
        valSliderColor.color = Color.HSVToRGB(h, satSlider.value, 1f);
    }

    public void CloseColorPicker_Button() {
        // Changes are saved only here; the slider callbacks before this only set the color on
        // MarbleProperty.
        if (isLigthColor)
            MarblesManager.Instance.MarbleProperty.SaveLightColor();
        else
            MarblesManager.Instance.MarbleProperty.SavePrimaryColor();
        _anim.Play("ProHideColorPicker");
    }

    public void HueChanged(float newHueValue) {
        // Each slider callback builds the color from its new value plus the other two sliders'
        // current values.
        Color createColor = Color.HSVToRGB(newHueValue, satSlider.value, valSlider.value);

        if (isLigthColor)
            MarblesManager.Instance.MarbleProperty.LightColor = createColor;
        else
            MarblesManager.Instance.MarbleProperty.PrimaryColor = createColor;

        // A hue change refreshes both preview tracks, while saturation and value changes each
        // refresh only the other track.
        satSliderColor.color = Color.HSVToRGB(newHueValue, 1f, valSlider.value);
        valSliderColor.color = Color.HSVToRGB(newHueValue, satSlider.value, 1f);
    }

    public void SatChanged(float newSatValue) {
        Color createColor = Color.HSVToRGB(hueSlider.value, newSatValue, valSlider.value);

        if (isLigthColor)
            MarblesManager.Instance.MarbleProperty.LightColor = createColor;
        else
            MarblesManager.Instance.MarbleProperty.PrimaryColor = createColor;

        valSliderColor.color = Color.HSVToRGB(hueSlider.value, newSatValue, 1f);
    }

    public void ValChanged(float newValValue) {
        Color createColor = Color.HSVToRGB(hueSlider.value, satSlider.value, newValValue);

        if (isLigthColor)
            MarblesManager.Instance.MarbleProperty.LightColor = createColor;
        else
            MarblesManager.Instance.MarbleProperty.PrimaryColor = createColor;

        satSliderColor.color = Color.HSVToRGB(hueSlider.value, 1f, newValValue);
    }

    public void ShowSharePanel_Button() {
        // The panel is activated before its animation plays, so the animation has a visible
        // target.
        shareBottomPanel.SetActive(true);
        _anim.Play("ProShowBottomPanel_Small");
    }

    public void ShowSwitchPanel_Button() {
        switchBottomPanel.SetActive(true);
        _anim.Play("ProShowBottomPanel_Small");
    }

    public void CustomFeature_Switch_Button() {
        MarblesManager.Instance.MarbleProperty.SwitchIt();
        // The state image is read again after SwitchIt, so it shows the toggled state.
        switchStateImage.color = MarblesManager.Instance.MarbleProperty.SwitchState ? Color.white : Color.black;
    }

    public void CloseBottomPanel_Small() {
        _anim.Play("ProHideBottomPanel_Small");
    }

    public void BottomPanel_Closed() {
        // Deactivates both bottom panels, whichever one was open, after starting the hide
        // animation.
        _anim.Play("ProHideBottomPanel_Small");

        switchBottomPanel.SetActive(false);
        shareBottomPanel.SetActive(false);
    }
}
