// Stand-in for the Unity engine (not Unity's code): immediate-mode GUI that records what OnGUI draws
// and answers the user's presses and typing that the start program hands in.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIStyleState
	{
		public Texture2D background = new Texture2D(1, 1);
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public bool wordWrap;
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public Font font;
		public RectOffset margin = new RectOffset(), padding = new RectOffset();
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(string name) { this.name = name; }
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle label = new GUIStyle("label"), button = new GUIStyle("button"), box = new GUIStyle("box"), textField = new GUIStyle("textfield"), toggle = new GUIStyle("toggle");
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUIStyle GetStyle(string name)
		{
			foreach (GUIStyle s in customStyles) if (s.name == name) return s;
			foreach (GUIStyle s in new[] { label, button, box, textField, toggle }) if (s.name == name) return s;
			return null;
		}
	}

	public class GUILayoutOption { }

	public static class GUI
	{
		static readonly GUISkin defaultSkin = new GUISkin { name = "default" };
		static GUISkin current = defaultSkin;
		public static GUISkin skin { get { return current; } set { current = value ?? defaultSkin; } }
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static bool enabled = true;
		public static int depth;

		/// <summary>What OnGUI drew in the last whole frame, one line an element.</summary>
		public static List<string> LastFrame = new List<string>();
		static List<string> drawing = new List<string>();
		/// <summary>The button label the user pressed; it answers true once, in the next frame that draws it.</summary>
		public static string PendingPress;
		/// <summary>Text the user typed into the N-th text field of the next frame.</summary>
		public static int PendingFieldIndex = -1;
		public static string PendingFieldText;
		static int fieldIndex;

		internal static void BeginFrame() { drawing = new List<string>(); fieldIndex = 0; }
		internal static void EndFrame()
		{
			LastFrame = drawing;
			if (PendingFieldIndex >= 0 && PendingFieldIndex < fieldIndex) PendingFieldIndex = -1;
		}

		internal static void Record(string kind, string text) { drawing.Add(kind + " \"" + text + "\""); }

		internal static bool Pressed(string kind, string text)
		{
			Record(kind, text);
			if (PendingPress == null || PendingPress != text) return false;
			PendingPress = null;
			return true;
		}

		internal static string Field(string kind, string text, bool hidden, int maxLength)
		{
			int index = fieldIndex++;
			if (index == PendingFieldIndex)
			{
				text = PendingFieldText.Length > maxLength ? PendingFieldText.Substring(0, maxLength) : PendingFieldText;
				PendingFieldIndex = -1;
			}
			Record(kind + "[" + index + "]", hidden ? new string('*', text.Length) : text);
			return text;
		}

		/// <summary>
		/// Draws nothing. The rect and style only choose the line added to LastFrame, where Unity
		/// renders the element.
		/// </summary>
		public static void Label(Rect r, string text) { Record("label", text); }
		public static void Label(Rect r, string text, GUIStyle style) { Record(style == null ? "label" : "label(" + style.name + ")", text); }
		public static void Box(Rect r, string text) { Record("box", text); }
		public static void DrawTexture(Rect r, Texture t) { Record("texture", t == null ? "" : t.name); }
	}

	public static class GUILayout
	{
		/// <summary>
		/// Returns an option that carries no width, and every GUILayout call here ignores its
		/// options, so nothing is sized as it would be in Unity.
		/// </summary>
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] o) { GUI.Record("label", text); }
		public static bool Button(string text, params GUILayoutOption[] o) { return GUI.Pressed("button", text); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] o) { return GUI.Field("textfield", text, false, maxLength); }
		/// <summary>
		/// The mask argument is ignored. LastFrame always shows '*' for each character, whereas
		/// Unity draws the given mask character.
		/// </summary>
		public static string PasswordField(string text, char mask, int maxLength, params GUILayoutOption[] o) { return GUI.Field("password", text, true, maxLength); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] o) { return GUI.Pressed("toggle", text) ? !value : value; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] o)
		{
			for (int i = 0; i < texts.Length; i++) if (GUI.Pressed(i == selected ? "selected" : "choice", texts[i])) selected = i;
			return selected;
		}
		/// <summary>
		/// No layout is done here, so spacing, rows and areas leave no trace except an area's
		/// non-empty text.
		/// </summary>
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void BeginArea(Rect r, string text) { if (!string.IsNullOrEmpty(text)) GUI.Record("area", text); }
		public static void EndArea() { }
	}
}
