// Stand-in for the Unity engine (not Unity's code): input is what the start program says is held this frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		Mouse0, Mouse1, Mouse2
	}

	public static class Input
	{
		/// <summary>Keys held in the current frame (set by the start program, cleared after the frame).</summary>
		public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static readonly bool[] Buttons = new bool[3];
		public static Vector3 mousePosition;

		internal static void EndFrame()
		{
			Held.Clear();
			Axes.Clear();
			for (int i = 0; i < Buttons.Length; i++) Buttons[i] = false;
		}

		public static bool GetKey(KeyCode k) { return Held.Contains(k); }
		/// <summary>
		/// True on every frame the key is in Held, not only on the first frame it goes down as in
		/// Unity.
		/// </summary>
		public static bool GetKeyDown(KeyCode k) { return Held.Contains(k); }
		public static bool GetKey(string name) { return GetKey(Parse(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
		static KeyCode Parse(string name)
		{
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			KeyCode k;
			return System.Enum.TryParse(name, true, out k) ? k : KeyCode.None;
		}
		public static float GetAxis(string name) { float v; return Axes.TryGetValue(name, out v) ? v : 0f; }
		public static bool GetMouseButton(int b) { return Buttons[b]; }
		public static bool GetMouseButtonDown(int b) { return Buttons[b]; }
		/// <summary>
		/// Always false here, whereas Unity reports the frame in which a button is released.
		/// </summary>
		public static bool GetMouseButtonUp(int b) { return false; }
	}
}
