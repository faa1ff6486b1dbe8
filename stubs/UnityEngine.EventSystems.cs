// Stand-in for Unity's event system (UnityEngine.EventSystems), which can't be had here: the host
// hands pointer events to an EventTrigger, which calls the entries of that type.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    public enum EventTriggerType { PointerDown, PointerUp, Drag }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers)
                if (e.eventID == id)
                    e.callback.Invoke(eventData);
        }

        public void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
    }
}
