// Stand-in of the Unity engine's event system: EventSystem.current, pointer event data and EventTrigger.
// The typed command `click` sends the pointer events (Engine.Command).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static EventSystem s_Current;

		/// <summary>The event system enabled last; it stays current while disabled.</summary>
		public static EventSystem current
		{
			get { return s_Current == null ? null : s_Current; }
			set { s_Current = value; }
		}

		void OnEnable() { current = this; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public enum EventTriggerType
	{
		PointerEnter = 0,
		PointerExit = 1,
		PointerDown = 2,
		PointerUp = 3,
		PointerClick = 4,
		Drag = 5,
		Drop = 6,
		Scroll = 7,
		UpdateSelected = 8,
		Select = 9,
		Deselect = 10,
		Move = 11,
		InitializePotentialDrag = 12,
		BeginDrag = 13,
		EndDrag = 14,
		Submit = 15,
		Cancel = 16
	}

	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		EventTrigger m_Owner;
		List<Entry> m_Delegates;

		/// <summary>A copy made by Instantiate gets its own entries with no run-time listeners.</summary>
		public List<Entry> triggers
		{
			get { Own(); return m_Delegates; }
			set { Own(); m_Delegates = value; }
		}

		void Own()
		{
			if (ReferenceEquals(m_Owner, this)) return;
			bool copy = !ReferenceEquals(m_Owner, null);
			m_Owner = this;
			m_Delegates = copy && m_Delegates != null
				? m_Delegates.Select(e => new Entry { eventID = e.eventID }).ToList()
				: new List<Entry>();
		}

		/// <summary>Calls the entries for one event, in order.</summary>
		internal void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry e in triggers.ToArray())
				if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
		}
	}
}
