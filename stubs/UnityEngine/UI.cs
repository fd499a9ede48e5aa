// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the
// widgets hold their state (text, colours, slider value, scroll position) and run their listeners;
// nothing is drawn. The host's and the tests' clicks reach them through Engine.Click.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase Copy();
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> mCalls = new List<UnityAction>();

		public void AddListener(UnityAction call) { mCalls.Add(call); }
		public void Invoke() { foreach (UnityAction call in mCalls.ToList()) call(); }

		internal override UnityEventBase Copy()
		{
			var copy = (UnityEvent)MemberwiseClone();
			copy.mCalls = new List<UnityAction>(mCalls);
			return copy;
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { mCalls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in mCalls.ToList()) call(arg0); }

		internal override UnityEventBase Copy()
		{
			var copy = (UnityEvent<T0>)MemberwiseClone();
			copy.mCalls = new List<UnityAction<T0>>(mCalls);
			return copy;
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Text : Behaviour
	{
		public string text = "";
	}

	public struct ColorBlock
	{
		public Color normalColor;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public ColorBlock colors = new ColorBlock { normalColor = Color.white };
	}

	public class Slider : Behaviour
	{
		public class SliderEvent : UnityEvent<float> { }

		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0;
		public float maxValue = 1;
		float mValue;

		public float value
		{
			get => mValue;
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == mValue) return;
				mValue = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : Behaviour
	{
		/// <summary>
		/// A plain field that keeps whatever is set; Unity's ScrollRect works this value out from
		/// where the content sits in the viewport.
		/// </summary>
		public float verticalNormalizedPosition = 1;
	}
}

namespace UnityEngine.EventSystems
{
	using UnityEngine.Events;

	/// <summary>
	/// Only Unity's five pointer types, keeping its values 0 to 4; Unity's enum also has drag,
	/// drop, scroll and select types.
	/// </summary>
	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

	public class BaseEventData { }

	public class EventTrigger : Behaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();
	}
}
