// Stand-in for Unity's UI (UnityEngine.UI, and UnityEngine.RectOffset): graphics, buttons, toggles, sliders, scroll views, input fields and layout groups. Nothing is drawn and no UnityEvents fire but a scroll view's when its content moves: the host calls the game's other handlers itself. Not the real library.
using UnityEngine.Events;

namespace UnityEngine
{
    public class RectOffset
    {
        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
        }
    }
}

namespace UnityEngine.UI
{
    // Base of everything drawn on a canvas.
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        // The Image on the same object.
        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 velocity;
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 previous;

        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        // Once a frame, as Unity's does, a content moved since the last frame raises onValueChanged with its position.
        void LateUpdate()
        {
            if (content != null && content.anchoredPosition != previous)
            {
                previous = content.anchoredPosition;
                onValueChanged.Invoke(previous);
            }
        }

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }
    }

    public class HorizontalLayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
    }
}
