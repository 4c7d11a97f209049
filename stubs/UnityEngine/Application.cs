// Stand-in for the Unity engine (not Unity's code): Application, Resources, Debug, PlayerPrefs, screen and quality settings.
using System.Collections.Generic;

namespace UnityEngine
{

	public static class Application
	{
		public static string dataPath = "Data";
		public static bool isPlaying = true;
		public static int loadedLevel { get { return Engine.LoadedScene; } }
		/// <summary>Where OpenURL prints the address.</summary>
		public static System.Action<string> Opened = s => System.Console.WriteLine("OpenURL " + s);

		public static void LoadLevel(int i) { Engine.LoadScene(i); }
		public static AsyncOperation LoadLevelAsync(int i)
		{
			AsyncOperation op = new AsyncOperation { scene = i };
			Engine.loads.Add(op);
			return op;
		}
		public static void Quit() { Engine.QuitRequested = true; }
		/// <summary>
		/// Nothing is opened here: Opened prints the address by default, whereas Unity opens it in
		/// the browser.
		/// </summary>
		public static void OpenURL(string url) { Opened(url); }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Registers a prefab or placeholder asset under the name Load asks for; a GameObject leaves the scene.</summary>
		public static void Register(string name, Object asset)
		{
			if (asset is GameObject go) go.MakeAsset();
			if (string.IsNullOrEmpty(asset.name)) asset.name = name;
			assets[name] = asset;
		}
		public static Object Load(string name) { Object o; return assets.TryGetValue(name, out o) ? o : null; }
		public static T Load<T>(string name) where T : Object { return Load(name) as T; }
	}

	public static class Debug
	{
		public static System.Action<string> Output = s => System.Console.WriteLine(s);
		public static void Log(object message) { Output(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// LogError just calls Log and prints through the same Output, whereas Unity marks the
		/// message as an error.
		/// </summary>
		public static void LogError(object message) { Log(message); }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static string GetString(string key) { string v; return values.TryGetValue(key, out v) ? v : ""; }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int i) { level = Mathf.Clamp(i, 0, names.Length - 1); }
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor
	{
		public static Texture2D texture;
		/// <summary>
		/// The hot spot and the mode are ignored, unlike Unity.
		/// </summary>
		public static void SetCursor(Texture2D t, Vector2 hotSpot, CursorMode mode) { texture = t; }
	}
}
