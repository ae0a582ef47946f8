/*
 * Turns scrolling of content into marble rotation: each ValueChanged passes PlayerController the
 * change in anchored position since the previous call.
 */
using UnityEngine;

public class MarbleRotationController : MonoBehaviour
{
    [SerializeField] private RectTransform content;
    private Vector2 prevPos = Vector2.zero;

    private void OnEnable()
    {
        prevPos = content.anchoredPosition = Vector2.zero;
    }

    public void ValueChanged(Vector2 newValue)
    {
        PlayerController.Instance.RotateMarble(-(prevPos - content.anchoredPosition));
        prevPos = content.anchoredPosition;
    }
}
