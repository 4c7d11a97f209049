// The start program: builds the scenes, runs the frames and reads the user's actions from standard input.
using System;
using System.IO;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = "Data";
			bool debug = false;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
				else if (args[i] == "-debug" || args[i] == "-Debug") debug = true;
			}
			Console.OutputEncoding = System.Text.Encoding.UTF8;
			Session session = new Session(Path.GetFullPath(data), debug);
			string line;
			while (!session.Quit && (line = Console.ReadLine()) != null)
			{
				string output = session.Execute(line);
				if (output.Length > 0) Console.WriteLine(output);
			}
			return 0;
		}
	}
}
