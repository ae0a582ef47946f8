/*
 * Draws one entry of a level selector, whose circle and number fade in as the entry nears a
 * visibility trigger. SetUp gives the entry its level (index times ten), label and colors, and
 * tells the UIManager about it if that level is at or below the checkpoint. While the entry
 * overlaps the trigger named TriggerVisible, Update recomputes alpha each frame from the distance
 * to that trigger's position, and leaving the trigger hides the entry again. Touching
 * TriggerSelected reports this level to the UIManager as the chosen one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelNumber : MonoBehaviour
{
    [SerializeField] private RectTransform _rect;
    [SerializeField] private TextMeshProUGUI label;
    [SerializeField] private Image infiniteImage;
    [SerializeField] private Image circleImage;
    [SerializeField] private bool isLastOption;

    private static readonly string TriggerSelected = "TriggerSelected";

    private static readonly string TriggerVisible = "TriggerVisible";

    private bool isActive;

    private float alphaBg = 0.4f;

    private Transform centerTrans;

    private Color numberColor, circleColor;

    private int myLevel;

    // Function called by the UIManager to set the number and position this number
    public void SetUp(int levelNumber)
    {
        // Each entry stands for ten levels, so index 3 is level 30; the label shows index plus
        // one, so index 3 reads "4".
        myLevel = levelNumber * 10;

        // The last option shows the infinite image instead of a number, so its label text is left
        // as it is.
        if (!isLastOption)
        {
            if (levelNumber == 0)
                label.text = "1";
            else
                label.text = (levelNumber + 1).ToString();
        }

        RestoreColor();
        if (myLevel <= LevelsManager.Instance.CheckPointLevel)
            UIManager.Instance.StartingLevel(_rect, myLevel);
    }

    public void RestoreColor()
    {
        // Levels at or below the checkpoint get a white number and a fully opaque circle (alphaBg
        // 1); the others keep alphaBg at its 0.4 default and draw the number in the dark color.
        if (myLevel <= LevelsManager.Instance.CheckPointLevel)
        {
            circleColor = BackgroundColor.Instance.LightColor;
            numberColor = Color.white;
            alphaBg = 1f;
        }
        else
        {
            circleColor = BackgroundColor.Instance.LightColor;
            numberColor = BackgroundColor.Instance.DarkColor;
        }

        // Both colors start invisible; only UpdateColor_ByPosition raises their alpha, once the
        // visibility trigger has been entered.
        circleColor.a = 0f;
        numberColor.a = 0f;

        ApplyColorsToElements();
    }

    // Change the Background, Number and Infinite image color
    private void ApplyColorsToElements()
    {
        circleImage.color = circleColor;

        if (isLastOption)
            infiniteImage.color = numberColor;
        else
            label.color = numberColor;
    }

    // Show the background and number when the object is next to the orange tigger (visualization)
    private void UpdateColor_ByPosition()
    {
        // Alpha falls linearly with distance scaled by screenPerc: a distance of 200 with
        // screenPerc 0.004 gives 1 − 0.8 = 0.2.
        numberColor.a = 1f - (Vector3.Distance(centerTrans.position, transform.position) * UIManager.Instance.screenPerc);
        // The circle follows the number's alpha scaled by alphaBg, so levels above the checkpoint
        // reach at most 0.4 opacity.
        circleColor.a = numberColor.a * alphaBg;

        ApplyColorsToElements();
    }

    #region Triggers

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == TriggerVisible)
        {
            // centerTrans must be set before the first position update, because
            // UpdateColor_ByPosition reads it.
            centerTrans = other.transform;
            isActive = true;
            UpdateColor_ByPosition();
        }

        if (other.name == TriggerSelected)
            UIManager.Instance.SelectedLevel(_rect, myLevel);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == TriggerVisible)
        {
            // Clearing isActive stops Update from fading the entry back in after it has been
            // hidden.
            isActive = false;

            //Turn off
            circleColor.a = 0f;
            numberColor.a = 0f;
            circleImage.color = circleColor;

            if (isLastOption)
                infiniteImage.color = numberColor;
            else
                label.color = numberColor;
        }
    }

    #endregion Triggers

    private void Update()
    {
        if (isActive)
            UpdateColor_ByPosition();
    }
}
