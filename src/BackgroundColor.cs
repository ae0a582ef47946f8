/*
 * Paints the background as a two-tone gradient on the LineRenderer of this object and keeps a
 * second LineRenderer, the fader, for fading the scene in and out over it. Awake picks a random
 * hue and saturation and a random drift direction for each, exposes the instance, and gives both
 * renderers the same gradient at brightness 0.15 (start) and 0.85 (end). Each UpdateColors call
 * moves the hue and saturation one step and repaints only the main renderer; other code sets how
 * often it is called. Game state changes start fades: entering GameMode fades the fader out from
 * opaque, and GameEnded fades it back in. In night mode the brightness pair becomes 0.05 and 0.3.
 */
using System.Collections;
using UnityEngine;

public class BackgroundColor : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read through Instance, so Instance is null until a BackgroundColor has
    /// woken.
    /// </summary>
    private static BackgroundColor _instance;

    [SerializeField]
    private LineRenderer fader;

    /// <summary>
    /// The renderer on this same GameObject. Its start and end colors are the dark and light ends
    /// of the gradient.
    /// </summary>
    private LineRenderer lineRenderer;
    /// <summary>
    /// In night mode this is rebuilt from the current hue and saturation at brightness 0.15.
    /// Otherwise it returns the main renderer's current start color.
    /// </summary>
    public Color DarkColor
    {
        get
        {
            if (GameController.Instance.IsNightModeEnabled)
                return Color.HSVToRGB(
                    hsbValues.x,
                    hsbValues.y,
                    0.15f
                );

            return lineRenderer.startColor;
        }
    }

    /// <summary>
    /// In night mode this is rebuilt at brightness 0.85. Otherwise it returns the main renderer's
    /// current end color.
    /// </summary>
    public Color LightColor
    {
        get
        {
            if (GameController.Instance.IsNightModeEnabled)
                return Color.HSVToRGB(
                    hsbValues.x,
                    hsbValues.y,
                    0.85f
                );

            return lineRenderer.endColor;
        }
    }

    public static BackgroundColor Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// x is the hue, which wraps within 0..1. y is the saturation, which UpdateColors keeps within
    /// 0.3..1. Brightness is not stored; each caller picks its own.
    /// </summary>
    private Vector2 hsbValues = Vector2.zero;
    /// <summary>
    /// Change applied per UpdateColors call, +colorStep or -colorStep. The hue sign is set only in
    /// Awake. The saturation sign flips at its bounds.
    /// </summary>
    private Vector2 incrementalValues = Vector2.zero;
    /// <summary>
    /// At 0.0003 per call, one full trip round the hue takes 1 / 0.0003, which is about 3334 calls.
    /// </summary>
    private float colorStep = 0.0003f;
    private void Awake()
    {
        _instance = this;
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.enabled = true;
        hsbValues.x = Random.Range(0f, 1f);
        // Starts inside the same 0.3..1 range that UpdateColors clamps saturation to.
        hsbValues.y = Random.Range(0.3f, 1f);
        // Random.Range with int arguments excludes the maximum, so it returns 0 or 1. That gives
        // an even chance of drifting down or up.
        incrementalValues.x = (Random.Range(0, 2) == 0 ? -colorStep : colorStep);
        incrementalValues.y = (Random.Range(0, 2) == 0 ? -colorStep : colorStep);

        lineRenderer.startColor = Color.HSVToRGB(
            hsbValues.x,
            hsbValues.y,
            0.15f
        );

        lineRenderer.endColor = Color.HSVToRGB(
            hsbValues.x,
            hsbValues.y,
            0.85f
        );

        // HSVToRGB returns alpha 1, so the fader starts as an opaque copy of the background until
        // StartGame_CR fades it away.
        fader.enabled = true;

        fader.startColor = Color.HSVToRGB(
            hsbValues.x,
            hsbValues.y,
            0.15f
        );

        fader.endColor = Color.HSVToRGB(
            hsbValues.x,
            hsbValues.y,
            0.85f
        );
    }

    void Start()
    {
        GameController.Instance.OnGameStateUpdated += OnGameStateUpdated;
    }

    /// <summary>
    /// GameMode fades the overlay out and GameEnded fades it in. Other states leave it untouched.
    /// </summary>
    private void OnGameStateUpdated(GameController.GameStates gameState)
    {
        switch (gameState)
        {
            case GameController.GameStates.GameMode:
                StartCoroutine(StartGame_CR());
                break;
            case GameController.GameStates.GameEnded:
                StartCoroutine(GameEnded_CR());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Repaints both renderers together so the overlay matches the background exactly. Night uses
    /// 0.05 and 0.3, day uses 0.15 and 0.85, and both come back at full alpha.
    /// </summary>
    public void UpdateNightModeStatus(bool isEnabled)
    {
        if (isEnabled)
        {
            fader.endColor = lineRenderer.endColor = Color.HSVToRGB(
                hsbValues.x,
                hsbValues.y,
                0.3f
            );

            fader.startColor = lineRenderer.startColor = Color.HSVToRGB(
                hsbValues.x,
                hsbValues.y,
                0.05f
            );
        }
        else
        {
            fader.endColor = lineRenderer.endColor = Color.HSVToRGB(
                hsbValues.x,
                hsbValues.y,
                0.85f
            );

            fader.startColor = lineRenderer.startColor = Color.HSVToRGB(
                hsbValues.x,
                hsbValues.y,
                0.15f
            );
        }
    }

    /// <summary>
    /// Repaints only the main renderer. The fader keeps its last colors until a fade coroutine or
    /// UpdateNightModeStatus repaints it.
    /// </summary>
    public void UpdateColors()
    {
        hsbValues.x += incrementalValues.x;
        // The hue wraps round. For example, 0.9999 + 0.0003 = 1.0002, which becomes 0.0002. Hue 0
        // and hue 1 are the same color, so the jump is not visible.
        if (hsbValues.x > 1)
            hsbValues.x--;
        else if (hsbValues.x < 0)
            hsbValues.x++;

        hsbValues.y += incrementalValues.y;
        // Saturation bounces between its bounds. For example, 0.9998 + 0.0003 = 1.0001 is clamped
        // to 1 and the step becomes -0.0003. Reaching 0.3 clamps it and turns the step positive.
        if (hsbValues.y >= 1)
        {
            incrementalValues.y = -colorStep;
            hsbValues.y = 1f;
        }
        else if (hsbValues.y <= 0.3f)
        {
            incrementalValues.y = colorStep;
            hsbValues.y = 0.3f;
        }

        if (GameController.Instance.IsNightModeEnabled)
        {
            lineRenderer.startColor = Color.HSVToRGB(
                hsbValues.x,
                hsbValues.y,
                0.05f
            );

            lineRenderer.endColor = Color.HSVToRGB(
                hsbValues.x,
                hsbValues.y,
                0.3f
            );
        }
        else
        {
            lineRenderer.startColor = Color.HSVToRGB(
                hsbValues.x,
                hsbValues.y,
                0.15f
            );

            lineRenderer.endColor = Color.HSVToRGB(
                hsbValues.x,
                hsbValues.y,
                0.85f
            );
        }
    }

    /// <summary>
    /// Paints the overlay at full alpha with the current gradient, then lowers alpha by 2 per
    /// second. The fade takes about half a second at any frame rate, and the overlay is disabled
    /// afterwards.
    /// </summary>
    private IEnumerator StartGame_CR()
    {
        fader.enabled = true;

        Color startColor = Color.HSVToRGB(
            hsbValues.x,
            hsbValues.y,
            GameController.Instance.IsNightModeEnabled ? 0.05f : 0.15f
        );

        Color endColor = Color.HSVToRGB(
            hsbValues.x,
            hsbValues.y,
            GameController.Instance.IsNightModeEnabled ? 0.3f : 0.85f
        );

        startColor.a = endColor.a = 1;
        fader.startColor = startColor;
        fader.endColor = endColor;

        while (startColor.a > 0)
        {
            // The loop stops on the first alpha at or below 0, so the last frame may carry a
            // slightly negative alpha.
            startColor.a = endColor.a = startColor.a - Time.deltaTime * 2f;
            fader.startColor = startColor;
            fader.endColor = endColor;

            yield return null;
        }

        fader.enabled = false;
    }

    /// <summary>
    /// The reverse fade: alpha rises from 0 at 2 per second. The overlay is left enabled and
    /// opaque, possibly with alpha slightly above 1, covering the background.
    /// </summary>
    private IEnumerator GameEnded_CR()
    {
        fader.enabled = true;

        Color startColor = Color.HSVToRGB(
            hsbValues.x,
            hsbValues.y,
            GameController.Instance.IsNightModeEnabled ? 0.05f : 0.15f
        );

        Color endColor = Color.HSVToRGB(
            hsbValues.x,
            hsbValues.y,
            GameController.Instance.IsNightModeEnabled ? 0.3f : 0.85f
        );

        startColor.a = endColor.a = 0;
        fader.startColor = startColor;
        fader.endColor = endColor;

        while (startColor.a < 1)
        {
            startColor.a = endColor.a = startColor.a + Time.deltaTime * 2f;
            fader.startColor = startColor;
            fader.endColor = endColor;

            yield return null;
        }
    }
}
