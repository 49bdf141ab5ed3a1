// Stand-in of the Unity engine's UI controls (Selectable, Button, Slider, InputField): state and events, no drawing.
// Instantiate copies a component field by field, so each control makes its events for itself on first use:
// a copy starts with no run-time listeners, as in Unity.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color(1f, 1f, 1f, 1f),
					highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
					pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
					disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
					colorMultiplier = 1f,
					fadeDuration = 0.1f
				};
			}
		}
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;

		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

		/// <summary>interactable, and no enabled CanvasGroup on this object or above it forbids it.</summary>
		public bool IsInteractable()
		{
			// Every enabled CanvasGroup up to the root counts here. Unity stops climbing at a
			// group whose ignoreParentGroups is set.
			for (Transform t = transform; t != null; t = t.parent)
				foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
					if (g.enabled && !g.interactable) return false;
			return interactable;
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		Button m_Owner;
		ButtonClickedEvent m_OnClick;

		public ButtonClickedEvent onClick
		{
			get { Own(); return m_OnClick; }
			set { Own(); m_OnClick = value; }
		}

		void Own()
		{
			if (ReferenceEquals(m_Owner, this)) return;
			m_Owner = this;
			m_OnClick = new ButtonClickedEvent();
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		float m_MinValue = 0f, m_MaxValue = 1f, m_Value;
		Slider m_Owner;
		SliderEvent m_OnValueChanged;

		public float minValue
		{
			get { return m_MinValue; }
			set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); }
		}

		/// <summary>Kept between minValue and maxValue; a change calls onValueChanged.</summary>
		public float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		public SliderEvent onValueChanged
		{
			get { Own(); return m_OnValueChanged; }
			set { Own(); m_OnValueChanged = value; }
		}

		void Set(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == v) return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}

		void Own()
		{
			if (ReferenceEquals(m_Owner, this)) return;
			m_Owner = this;
			m_OnValueChanged = new SliderEvent();
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		string m_Text = "";
		InputField m_Owner;
		OnChangeEvent m_OnValueChanged;
		SubmitEvent m_OnEndEdit;

		/// <summary>A change calls onValueChanged.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text == value) return;
				m_Text = value;
				onValueChanged.Invoke(m_Text);
			}
		}

		public OnChangeEvent onValueChanged
		{
			get { Own(); return m_OnValueChanged; }
			set { Own(); m_OnValueChanged = value; }
		}

		public SubmitEvent onEndEdit
		{
			get { Own(); return m_OnEndEdit; }
			set { Own(); m_OnEndEdit = value; }
		}

		void Own()
		{
			if (ReferenceEquals(m_Owner, this)) return;
			m_Owner = this;
			m_OnValueChanged = new OnChangeEvent();
			m_OnEndEdit = new SubmitEvent();
		}
	}
}
