// Stand-in for UnityEngine.EventSystems: event data, the pointer handler interfaces, EventTrigger,
// and the routing of the host's pointer commands to handlers as the EventSystem would. Not Unity's code.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag }

    /// <summary>Runs the callbacks of its entries for each event it receives.</summary>
    public class EventTrigger : Behaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IDragHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == id && e.callback != null) e.callback.Invoke(data);
        }
        public void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>The host's pointer input: an event goes to the nearest object at or above the target that has an
    /// enabled handler for it (a disabled EventTrigger or Button gets nothing), and to each such handler there.</summary>
    public static class Pointer
    {
        public static bool Send(GameObject target, EventTriggerType kind, Vector2 position = default(Vector2))
        {
            var data = new PointerEventData { position = position };
            for (var t = target == null || !target.activeInHierarchy ? null : target.transform; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (var c in t.gameObject.GetComponents<Component>())
                {
                    if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                    switch (kind)
                    {
                        case EventTriggerType.PointerEnter: if (c is IPointerEnterHandler h0) { h0.OnPointerEnter(data); handled = true; } break;
                        case EventTriggerType.PointerExit: if (c is IPointerExitHandler h1) { h1.OnPointerExit(data); handled = true; } break;
                        case EventTriggerType.PointerDown: if (c is IPointerDownHandler h2) { h2.OnPointerDown(data); handled = true; } break;
                        case EventTriggerType.PointerUp: if (c is IPointerUpHandler h3) { h3.OnPointerUp(data); handled = true; } break;
                        case EventTriggerType.PointerClick: if (c is IPointerClickHandler h4) { h4.OnPointerClick(data); handled = true; } break;
                        case EventTriggerType.Drag: if (c is IDragHandler h5) { h5.OnDrag(data); handled = true; } break;
                    }
                }
                if (handled) return true;
            }
            return false;
        }

        /// <summary>The object of the topmost collider under the screen point, on a layer the main camera renders.</summary>
        public static GameObject Under(Vector3 screen)
        {
            var cam = Camera.main;
            var hit = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(screen), cam.cullingMask);
            return hit == null ? null : hit.gameObject;
        }

        static GameObject over;
        /// <summary>Each frame once the host has placed the pointer: when the object under it changes, the one it
        /// left gets OnMouseExit and PointerExit, the one it is now over OnMouseEnter and PointerEnter.</summary>
        internal static void Hover()
        {
            if (!Input.pointed) { over = null; return; }
            var now = Under(Input.mousePosition);
            if (now == over) return;
            if (over != null && over.activeInHierarchy) { Runtime.Send(over, "OnMouseExit"); Send(over, EventTriggerType.PointerExit, Input.mousePosition); }
            over = now;
            if (now != null) { Runtime.Send(now, "OnMouseEnter"); Send(now, EventTriggerType.PointerEnter, Input.mousePosition); }
        }

        /// <summary>A tap: down, up, then click, as a press and release on the same object gives.</summary>
        public static void Tap(GameObject target, Vector2 position = default(Vector2))
        {
            Send(target, EventTriggerType.PointerDown, position);
            Send(target, EventTriggerType.PointerUp, position);
            Send(target, EventTriggerType.PointerClick, position);
        }
    }
}
