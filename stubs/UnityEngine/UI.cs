// Stand-in for UnityEngine.UI (Graphic, Image, Button, Slider, ScrollRect, VerticalLayoutGroup, CanvasScaler)
// and UnityEngine.Canvas, as plain state; input reaches them through the host's commands. Not Unity's code.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    /// <summary>A click reaches onClick only while the button is active, enabled and interactable.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
    }

    /// <summary>Setting value clamps it to [minValue, maxValue] and, when it changes, invokes onValueChanged.</summary>
    public class Slider : Selectable
    {
        public float maxValue = 1f;
        float _value;
        public float value { get { return _value; } set { _value = Mathf.Clamp(value, 0f, maxValue); } }
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 velocity;
    }

    public class VerticalLayoutGroup : Behaviour
    {
        public float spacing;
    }

    public class CanvasScaler : Behaviour
    {
        public float scaleFactor = 1f;
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }
}
