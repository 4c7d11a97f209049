// Stand-in for the Unity engine (not Unity's code): UnityEngine.EventSystems, the pointer events a prefab's EventTrigger passes on.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public InputButton button;
		public Vector2 position;
	}

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers = new List<Entry>();

		/// <summary>Passes a pointer event to the entries registered for it.</summary>
		public void Raise(EventTriggerType type, BaseEventData data)
		{
			foreach (Entry e in triggers.ToArray()) if (e.eventID == type) e.callback.Invoke(data);
		}
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		public GameObject currentSelectedGameObject;
		public bool IsPointerOverGameObject() { return false; }
	}
}
