// Stand-in for Unity: pointer events as the host delivers a tap.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// EventTrigger runs each entry whose type matches a delivered click or pointer-down, and only
    /// those two event types exist, unlike Unity's much larger set.
    /// </summary>
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public enum EventTriggerType { PointerClick, PointerDown }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public void OnPointerClick(PointerEventData eventData) { Run(EventTriggerType.PointerClick, eventData); }
        public void OnPointerDown(PointerEventData eventData) { Run(EventTriggerType.PointerDown, eventData); }

        void Run(EventTriggerType id, PointerEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == id) e.callback.Invoke(eventData);
        }
    }
}
