// Stand-in for Unity's UI, events and event system: the objects keep their state and listeners, and the
// host delivers pointer clicks and hovers to them. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
	}
	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public override void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
		internal void CopyListeners() { listeners = new List<UnityAction>(listeners); }
	}
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public override void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
		internal void CopyListeners() { listeners = new List<UnityAction<T0>>(listeners); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData { }
	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
		public GameObject selectedObject { get; set; }
	}
	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public InputButton button { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
	}
	public class EventSystem : UIBehaviour { }
	public abstract class BaseInputModule : UIBehaviour { }
	public abstract class PointerInputModule : BaseInputModule { }
	public class StandaloneInputModule : PointerInputModule { }
	public abstract class BaseRaycaster : UIBehaviour { }
	public class PhysicsRaycaster : BaseRaycaster { }
	public class Physics2DRaycaster : PhysicsRaycaster { }

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

	public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		List<Entry> entries;
		public List<Entry> delegates { get { return entries ?? (entries = new List<Entry>()); } set { entries = value; } }

		void Fire(EventTriggerType type, BaseEventData data)
		{
			foreach (Entry e in delegates.ToArray()) if (e.eventID == type) e.callback.Invoke(data);
		}
		public virtual void OnPointerClick(PointerEventData eventData) { Fire(EventTriggerType.PointerClick, eventData); }
		public virtual void OnPointerEnter(PointerEventData eventData) { Fire(EventTriggerType.PointerEnter, eventData); }
		public virtual void OnPointerExit(PointerEventData eventData) { Fire(EventTriggerType.PointerExit, eventData); }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
	}
	public abstract class MaskableGraphic : Graphic { }
	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}
	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		/// <summary>
		/// Eight units per character, where Unity measures the text with its font.
		/// </summary>
		public float preferredWidth { get { return (text ?? "").Length * 8f; } }
	}
	public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		Image targetImage;
		public bool interactable { get; set; } = true;
		public Image image { get { return targetImage ?? GetComponent<Image>(); } set { targetImage = value; } }
		/// <summary>
		/// Hovering changes nothing here; Unity's Selectable moves to its highlighted state and
		/// tints its graphic.
		/// </summary>
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
	}
	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		ButtonClickedEvent clicked = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
		/// <summary>
		/// Any pointer button clicks here, where Unity's Button answers only the left one.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && interactable) clicked.Invoke();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Scripts import this namespace without using it; scenes load through Application.LoadLevel.</summary>
	internal static class Unused { }
}

namespace UnityEngine.AI
{
	/// <summary>Scripts import this namespace without using it.</summary>
	internal static class Unused { }
}
