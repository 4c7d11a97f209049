// The start program's helpers for building scene objects (the engine's part: what the editor would have laid out).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
	/// <summary>The wiring a prefab carries from the inspector: a click on its object calls target.method(argument).</summary>
	public class ClickWiring : MonoBehaviour
	{
		/// <summary>
		/// The component whose public method Click looks up by name on the component's runtime type
		/// each time it runs.
		/// </summary>
		public Component target;
		public string method;
		/// <summary>
		/// When null, the named method is invoked with no arguments; otherwise with exactly this
		/// one object, so the method's parameter list has to match that count.
		/// </summary>
		public UnityEngine.Object argument;

		/// <summary>
		/// An exception thrown inside the invoked method arrives wrapped in
		/// TargetInvocationException, and only its inner exception is passed to Engine.Report;
		/// exceptions raised by the lookup or the call itself go on to the caller.
		/// </summary>
		public void Click()
		{
			object[] args = argument == null ? new object[0] : new object[] { argument };
			try { target.GetType().GetMethod(method).Invoke(target, args); }
			catch (System.Reflection.TargetInvocationException ex) { Engine.Report(ex.InnerException); }
		}

		/// <summary>
		/// Each call adds a separate ClickWiring, so one object can carry several, and
		/// Session.Click runs every one of them in component order.
		/// </summary>
		public static void Add(GameObject on, Component target, string method, UnityEngine.Object argument = null)
		{
			ClickWiring w = on.AddComponent<ClickWiring>();
			w.target = target;
			w.method = method;
			w.argument = argument;
		}
	}

	static class Build
	{
		/// <summary>
		/// Parenting with worldPositionStays false keeps the new object's local transform as
		/// created; a null parent leaves it at the root. Components are added in the order given.
		/// </summary>
		public static GameObject Make(string name, Transform parent, params Type[] components)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		/// <summary>
		/// Windows and dialogs are created through this with active false, so they start hidden
		/// until a handler shows them.
		/// </summary>
		public static GameObject Panel(string name, Transform parent, bool active = true)
		{
			GameObject go = Make(name, parent, typeof(Image));
			go.SetActive(active);
			return go;
		}

		public static Text Label(string name, Transform parent, string text = "")
		{
			Text t = Make(name, parent, typeof(Text)).GetComponent<Text>();
			t.text = text;
			return t;
		}

		/// <summary>
		/// The caption is built before anything else under the button, so it is child 0, which
		/// callers reach with transform.GetChild(0).GetComponent&lt;Text&gt;(). A null action
		/// leaves onClick without a listener.
		/// </summary>
		public static Button Button(string name, Transform parent, string label, UnityAction action = null)
		{
			GameObject go = Make(name, parent, typeof(Image), typeof(Button), typeof(LayoutElement));
			Label("Text", go.transform, label);
			if (action != null) go.GetComponent<Button>().onClick.AddListener(action);
			return go.GetComponent<Button>();
		}

		public static InputField Field(string name, Transform parent, string text = "")
		{
			GameObject go = Make(name, parent, typeof(Image), typeof(InputField));
			InputField f = go.GetComponent<InputField>();
			// The child label is assigned as textComponent before text is set, so the initial text
			// goes through a field that already has its display.
			f.textComponent = Label("Text", go.transform);
			f.text = text;
			return f;
		}

		public static Slider Slider(string name, Transform parent, float min, float max, float value)
		{
			Slider s = Make(name, parent, typeof(Slider)).GetComponent<Slider>();
			// The range is set before value, so the value is assigned against the final minimum
			// and maximum rather than the component's defaults.
			s.minValue = min;
			s.maxValue = max;
			s.value = value;
			return s;
		}

		public static Toggle Toggle(string name, Transform parent, string label, ToggleGroup group = null)
		{
			GameObject go = Make(name, parent, typeof(Toggle), typeof(LayoutElement));
			// The background Image becomes the toggle's targetGraphic; the label child named
			// "Label" follows it. A null group leaves the toggle ungrouped.
			Image bg = Make("Background", go.transform, typeof(Image)).GetComponent<Image>();
			Toggle t = go.GetComponent<Toggle>();
			t.targetGraphic = bg;
			Label("Label", go.transform, label);
			t.group = group;
			return t;
		}

		/// <summary>A panel holding a scroll view whose content is returned: content.parent.parent is the panel.</summary>
		public static Transform Scroll(string name, Transform parent, bool active, string content, params Type[] contentComponents)
		{
			// contentComponents go on the returned content object, e.g. a ToggleGroup for the
			// server list, not on the panel or the view.
			GameObject panel = Panel(name, parent, active);
			GameObject view = Make("Scroll", panel.transform, typeof(ScrollRect));
			return Make(content, view.transform, contentComponents).transform;
		}

		/// <summary>
		/// The sprite carries only a name, which is what Session.Show prints for an Image, so the
		/// name is what tells sprites apart in output.
		/// </summary>
		public static Sprite Sprite(string name)
		{
			return new Sprite { name = name };
		}
	}
}
