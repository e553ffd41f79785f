// Stand-in for UnityEngine.UI: graphics that keep their colour and state, and the selectables
// whose events the host raises as Unity's event system would.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Image : Graphic
	{
		private float m_FillAmount = 1f;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : Graphic
	{
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] private bool m_IsOn;
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		public string text = "";
	}

	/// <summary>The host's part: what a player's touch on a control does.</summary>
	internal static class UIHost
	{
		/// <summary>Whether the player can use the control: active, enabled and interactable.</summary>
		/// <summary>Active, enabled, interactable, and its own graphic (the raycast target), if any, is drawn.</summary>
		internal static bool Usable(Selectable s) { return s && s.isActiveAndEnabled && s.interactable && s.GetComponent<Graphic>()?.enabled != false; }

		/// <summary>Presses the button if it can be pressed; returns whether it was.</summary>
		internal static bool Click(Button b)
		{
			if (!Usable(b)) return false;
			Raise(b.onClick.Invoke);
			return true;
		}

		/// <summary>Sets the toggle as a tap would (onValueChanged when it changes); false if it cannot be used.</summary>
		internal static bool SetToggle(Toggle t, bool on)
		{
			if (!Usable(t)) return false;
			Raise(() => t.isOn = on);
			return true;
		}

		/// <summary>Types the text into the field and ends the edit (onEndEdit); false if it cannot be used.</summary>
		internal static bool Type(InputField f, string text)
		{
			if (!Usable(f)) return false;
			f.text = text;
			Raise(() => f.onEndEdit.Invoke(text));
			return true;
		}

		// The event system logs a listener's exception and goes on.
		private static void Raise(Action call)
		{
			try { call(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
