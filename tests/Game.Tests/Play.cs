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
			Data = CopyData(setup);
			Session = new Session(Data, debug);
			Do("wait 1.5");
		}

		/// <summary>A copy of Data/ in a new temporary folder, set up before the game reads it.</summary>
		public static string CopyData(Action<string> setup)
		{
			string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Copy(Path.Combine(Root, "Data"), data);
			setup?.Invoke(data);
			return data;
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

		/// <summary>Fills the robot's main function cell by cell, as the user does: grow the block, pick a command, press a cell.</summary>
		public void Program(string Name, params int[] Commands)
		{
			const string Cells = "Canvas/GameMenu/MemoryCellsContent";
			if (!Get<UnityEngine.UI.Toggle>("Canvas/GameMenu/RobotListContent/" + Name + "UIRobot").isOn) Do("click Canvas/GameMenu/RobotListContent/" + Name + "UIRobot");
			for (int i = 1; i < Commands.Length; i++) Do("rclick " + Cells + "/#0");
			for (int i = 0; i < Commands.Length; i++)
			{
				if (i == 0 || Commands[i] != Commands[i - 1]) Do("click Canvas/GameMenu/MemoryCommandsList/" + Commands[i] + "UICommand");
				Do("click " + Cells + "/#" + (i + 1));
			}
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
