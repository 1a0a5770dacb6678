// Stand-in for UnityEngine.EventSystems: RaycastAll finds the active raycast-target graphics whose
// screen rectangle holds the point (UI positions are screen pixels); ExecuteEvents calls the pointer
// handlers; EventTrigger runs its entries on those events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable() { current = this; }
        private void OnDisable() { if (current == this) current = null; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Hits come in reverse find order, unsorted; Unity's RaycastAll sorts them by sorting
            // order and depth, so the topmost graphic need not come first here.
            foreach (var g in FindObjectsByType<Graphic>(FindObjectsSortMode.None).Reverse())
            {
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null) continue;
                var rt = g.rectTransform;
                var s = rt.lossyScale;
                var p = rt.position;
                var size = new Vector2(rt.sizeDelta.x * Mathf.Abs(s.x), rt.sizeDelta.y * Mathf.Abs(s.y));
                // The box assumes a centred pivot and no rotation; Unity tests the real pivot and
                // the rotated rectangle.
                if (new Rect(p.x - size.x / 2, p.y - size.y / 2, size.x, size.y).Contains(eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler => (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler => (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, d) => h.OnPointerUp((PointerEventData)d);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = target.GetComponents<T>().Where(h => h is not Behaviour b || b.isActiveAndEnabled).ToList();
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        private void Run(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToList())
                if (e.eventID == id) e.callback.Invoke(data);
        }
        public void OnPointerEnter(PointerEventData d) => Run(EventTriggerType.PointerEnter, d);
        public void OnPointerExit(PointerEventData d) => Run(EventTriggerType.PointerExit, d);
        public void OnPointerDown(PointerEventData d) => Run(EventTriggerType.PointerDown, d);
        public void OnPointerUp(PointerEventData d) => Run(EventTriggerType.PointerUp, d);
        public void OnPointerClick(PointerEventData d) => Run(EventTriggerType.PointerClick, d);
    }
}
