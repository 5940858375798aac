// Stand-in for Unity's UI and event types: RectTransform, Canvas, UnityEvent, Graphic, Text,
// Image, Button, GridLayoutGroup, and the EventSystems names. Only the members the game calls.
// Nothing is drawn; the host prints Texts and clicks Buttons by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
	}

	public class Canvas : Behaviour
	{
		public bool overrideSorting;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>
	/// Runtime listeners are the ones the code adds; persistent ones stand for the listeners wired
	/// in the editor: a method called by name on a component, copied (pointing into the copy) by
	/// Instantiate.
	/// </summary>
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		internal readonly List<KeyValuePair<Component, string>> persistent = new List<KeyValuePair<Component, string>>();
		internal readonly List<object> persistentArgs = new List<object>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void AddPersistentListener(Component target, string method, object arg = null)
		{
			persistent.Add(new KeyValuePair<Component, string>(target, method));
			persistentArgs.Add(arg);
		}
		public void Invoke()
		{
			for (int i = 0; i < persistent.Count; i++)
				if (persistent[i].Key && persistent[i].Key is MonoBehaviour b)
					Host.CallByName(b, persistent[i].Value, persistentArgs[i]);
			foreach (var call in listeners.ToArray()) call();
		}
		internal UnityEvent CopyFor(Func<object, object> remap)
		{
			var copy = (UnityEvent)Activator.CreateInstance(GetType());
			for (int i = 0; i < persistent.Count; i++)
				copy.AddPersistentListener((Component)remap(persistent[i].Key), persistent[i].Value, persistentArgs[i]);
			return copy;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>A click as a touch gives it: only an interactable, active button answers.</summary>
		public void Click()
		{
			if (interactable && isActiveAndEnabled) onClick.Invoke();
		}
	}

	/// <summary>Lays its active children out in rows of constraintCount cells, left to right, top down.</summary>
	public class GridLayoutGroup : MonoBehaviour
	{
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
		public int constraintCount = 4;
		void LateUpdate()
		{
			int i = 0;
			foreach (Transform child in transform)
			{
				if (!child.gameObject.activeSelf) continue;
				int columns = Math.Max(1, constraintCount);
				child.localPosition = new Vector3((i % columns) * (cellSize.x + spacing.x), -(i / columns) * (cellSize.y + spacing.y), 0);
				i++;
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
	}
	public enum EventTriggerType { PointerDown, PointerUp, Drag, BeginDrag, EndDrag }

	/// <summary>
	/// The listeners wired in the editor for pointer events on a UI object: each entry calls its
	/// methods when the input delivers that event (OnPointerDown, OnPointerUp, OnBeginDrag, OnDrag,
	/// OnEndDrag, sent by the host's typed drag).
	/// </summary>
	public class EventTrigger : MonoBehaviour
	{
		[Serializable] public class TriggerEvent : UnityEvent { }
		[Serializable] public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers = new List<Entry>();
		void Execute(EventTriggerType id)
		{
			foreach (var entry in triggers.ToArray())
				if (entry.eventID == id) entry.callback.Invoke();
		}
		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp); }
		public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag); }
		public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag); }
		public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag); }
	}
}
