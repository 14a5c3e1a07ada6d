// Stand-in for Unity's UnityEngine.EventSystems.EventTrigger, drag events only: each drag event invokes the entries of its type.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        BeginDrag,
        Drag,
        EndDrag,
    }

    public class EventTrigger : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.BeginDrag;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { return m_Delegates; }
            set { m_Delegates = value; }
        }

        private void Fire(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in m_Delegates.ToArray())
            {
                if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(eventData);
            }
        }

        public void OnBeginDrag(PointerEventData eventData) { Fire(EventTriggerType.BeginDrag, eventData); }

        public void OnDrag(PointerEventData eventData) { Fire(EventTriggerType.Drag, eventData); }

        public void OnEndDrag(PointerEventData eventData) { Fire(EventTriggerType.EndDrag, eventData); }
    }
}
