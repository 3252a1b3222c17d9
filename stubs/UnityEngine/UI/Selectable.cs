// Stand-in for the Unity engine (UnityEngine.UI): the controls. They keep their state and call their
// events as Unity does: a Button's click event on a pointer click while interactable, Toggle.isOn notifies
// onValueChanged and its ToggleGroup turns the others off, Slider.value is clamped to min/max (and
// whole numbers) and notifies when it changes, InputField.text keeps at most characterLimit characters
// (a limit set later does not cut the text, as in Unity) and shows in its textComponent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] ColorBlock m_Colors = new ColorBlock { normalColor = Color.white };
		[SerializeField] SpriteState m_SpriteState;

		public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }
		public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
		public SpriteState spriteState { get => m_SpriteState; set => m_SpriteState = value; }

		/// <summary>No enclosing CanvasGroup says otherwise (the game never turns a control off itself).</summary>
		public virtual bool IsInteractable()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				if (t.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.interactable)) return false;
			}
			return true;
		}

		/// <summary>Gives the control the keyboard focus; no event system of the stand-in reads it.</summary>
		public virtual void Select() { }
	}

	/// <summary>The game handles most of its buttons' clicks itself (ButtonComponent); a Button calls its click event's links, a method of the prefab the inspector named (a page's handler that no code binds).</summary>
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick => m_OnClick;

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

		public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		public bool isOn { get => m_IsOn; set => Set(value, true); }

		internal void Set(bool value, bool notify)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && m_Group.isActiveAndEnabled && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
			{
				m_IsOn = true;
				m_Group.NotifyToggleOn(this, notify);
			}
			if (notify) m_OnValueChanged.Invoke(m_IsOn);
		}

		void SetGroup(ToggleGroup group)
		{
			m_Group?.toggles.Remove(this);
			if (group == null || !IsActive()) return;
			if (!group.toggles.Contains(this)) group.toggles.Add(this);
			if (m_IsOn) group.NotifyToggleOn(this, true);
		}

		protected override void OnEnable() { SetGroup(m_Group); }
		protected override void OnDisable() { SetGroup(null); }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		internal readonly List<Toggle> toggles = new List<Toggle>();

		public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

		internal void NotifyToggleOn(Toggle toggle, bool notify)
		{
			foreach (var t in toggles.ToArray()) if (t != toggle) t.Set(false, notify);
		}

		public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }

		public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn); }

		public void SetAllTogglesOff()
		{
			bool old = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (var t in toggles.ToArray()) t.isOn = false;
			m_AllowSwitchOff = old;
		}

		/// <summary>Unless switching off is allowed, one toggle of the group is on.</summary>
		protected override void Start()
		{
			if (!m_AllowSwitchOff && toggles.Count > 0 && !AnyTogglesOn()) toggles[0].isOn = true;
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
		public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }
		public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }

		void Set(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] int m_CharacterLimit;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] Text m_TextComponent;

		public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }

		/// <summary>The Text that shows what is typed (Unity's textComponent): it takes the field's text when that changes.</summary>
		public Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }

		public string text
		{
			get => m_Text;
			set
			{
				value = value ?? "";
				m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
				if (m_TextComponent != null) m_TextComponent.text = m_Text;
			}
		}

		public int characterLimit { get => m_CharacterLimit; set => m_CharacterLimit = Math.Max(0, value); }
	}
}
