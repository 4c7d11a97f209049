// Stand-in for the Unity engine (not Unity's code): UnityEngine.UI components holding their state, and UnityEvents.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>
	/// Imitates UnityEvent and the UnityEngine.UI components as plain holders of state, with Press
	/// methods standing in for user clicks. Nothing here draws or lays out.
	/// </summary>
	public delegate void UnityAction();
	public delegate void UnityAction<T>(T arg);

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase CopyWith(Func<Delegate, Delegate> remap);
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke()
		{
			foreach (UnityAction a in listeners.ToArray())
				try { a(); }
				catch (Exception ex) { Engine.Report(ex); }
		}
		internal override UnityEventBase CopyWith(Func<Delegate, Delegate> remap)
		{
			UnityEvent e = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (UnityAction a in listeners) e.listeners.Add((UnityAction)remap(a));
			return e;
		}
	}

	public class UnityEvent<T> : UnityEventBase
	{
		readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
		public void AddListener(UnityAction<T> a) { listeners.Add(a); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T arg)
		{
			foreach (UnityAction<T> a in listeners.ToArray())
				try { a(arg); }
				catch (Exception ex) { Engine.Report(ex); }
		}
		internal override UnityEventBase CopyWith(Func<Delegate, Delegate> remap)
		{
			UnityEvent<T> e = (UnityEvent<T>)Activator.CreateInstance(GetType());
			foreach (UnityAction<T> a in listeners) e.listeners.Add((UnityAction<T>)remap(a));
			return e;
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public abstract class UIBehaviour : MonoBehaviour { }

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public Font font;
		public FontStyle fontStyle;
		public TextAnchor alignment;
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public bool preserveAspect;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>A user's press: the listeners run when the button is active and interactable.</summary>
		public void Press() { if (interactable && enabled && gameObject.activeInHierarchy) onClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool isOnField;
		[SerializeField] ToggleGroup groupField;
		public Graphic graphic;

		public ToggleGroup group
		{
			get { return groupField; }
			set
			{
				if (groupField != null) groupField.toggles.Remove(this);
				groupField = value;
				if (value != null && !value.toggles.Contains(this)) value.toggles.Add(this);
				if (value != null && isOnField) value.NotifyOn(this);
			}
		}

		public bool isOn
		{
			get { return isOnField; }
			set
			{
				if (isOnField == value) return;
				if (!value && groupField != null && !groupField.allowSwitchOff && groupField.OnlyOn(this)) return;
				isOnField = value;
				if (value && groupField != null) groupField.NotifyOn(this);
				onValueChanged.Invoke(value);
			}
		}

		/// <summary>A user's click: a toggle flips (in a group, it turns on).</summary>
		public void Press() { if (interactable && enabled && gameObject.activeInHierarchy) isOn = groupField != null && !groupField.allowSwitchOff ? true : !isOn; }
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;
		[EngineState] internal readonly List<Toggle> toggles = new List<Toggle>();

		internal void NotifyOn(Toggle on)
		{
			foreach (Toggle t in toggles.ToArray())
				if (t != on && t && t.isOn)
				{
					bool keep = allowSwitchOff;
					allowSwitchOff = true;
					t.isOn = false;
					allowSwitchOff = keep;
				}
		}
		internal bool OnlyOn(Toggle t)
		{
			foreach (Toggle o in toggles) if (o != t && o && o.isOn) return false;
			return true;
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		/// <summary>
		/// This is a plain field, so changing it does not re-clamp value the way Unity's minValue
		/// property does.
		/// </summary>
		public float minValue;
		[SerializeField] float maxValueField = 1;
		[SerializeField] float valueField;

		public float maxValue { get { return maxValueField; } set { maxValueField = value; this.value = valueField; } }
		public float value
		{
			get { return valueField; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValueField);
				if (v == valueField) return;
				valueField = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChange = new OnChangeEvent();
		public Text textComponent;
		[SerializeField] string textField = "";
		public string text
		{
			get { return textField; }
			set
			{
				// Fires onValueChange even when the text is unchanged, while Unity's setter
				// returns early for an equal value.
				textField = value ?? "";
				if (textComponent != null) textComponent.text = textField;
				onValueChange.Invoke(textField);
			}
		}
	}

	public class ScrollRect : UIBehaviour { }

	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic = true;
	}

	public class LayoutElement : UIBehaviour
	{
		public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
		public TextAnchor childAlignment;
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
		public Constraint constraint;
		public int constraintCount = 2;
	}
}
