using System;
using System.IO;
using Player;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>Starts the game through the Player on a copy of Data/ and runs typed actions.</summary>
	public class Play
	{
		public readonly Session Session;
		public readonly string Data;

		public Play(bool debug = false, Action<string> setup = null)
		{
			Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Copy(Path.Combine(Root, "Data"), Data);
			setup?.Invoke(Data);
			Session = new Session(Data, debug);
			Do("wait 1.5");
		}

		public static string Root
		{
			get
			{
				string dir = AppContext.BaseDirectory;
				while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		public static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}

		/// <summary>Runs each line as the user would type it; returns what the last one printed.</summary>
		public string Do(params string[] lines)
		{
			string output = "";
			foreach (string line in lines) output = Session.Execute(line);
			return output;
		}

		public static T Get<T>(string path) where T : Component
		{
			GameObject go = Session.Find(path);
			return go == null ? null : go.GetComponent<T>();
		}

		public static bool Active(string path)
		{
			GameObject go = Session.Find(path);
			return go != null && go.activeInHierarchy;
		}
	}
}
