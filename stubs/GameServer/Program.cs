// Stand-in for the competition server and the update site (written here, not the real server): HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace GameServer
{
	public class Program
	{
		private static readonly Encoding Utf8 = new UTF8Encoding(false);

		private HttpListener Listener;
		private string Prefix;
		private string DataDir;
		private Commands Cmd;

		public static int Main(string[] args)
		{
			int Port = 18080;
			string Data = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length)
				{
					Port = int.Parse(args[++i]);
				}
				else if (args[i] == "--data" && i + 1 < args.Length)
				{
					Data = args[++i];
				}
				else
				{
					Console.Error.WriteLine("Usage: GameServer [--port 18080] [--data stubs/GameServer/data]");
					return 2;
				}
			}
			if (Data == null)
			{
				Data = FindDataDir();
			}
			if (Data == null || !Directory.Exists(Data))
			{
				Console.Error.WriteLine("GameServer: data folder not found: " + Data);
				return 1;
			}

			Program P = new Program();
			try
			{
				P.DataDir = Path.GetFullPath(Data);
				P.Cmd = new Commands(P.DataDir);
				P.Prefix = "http://127.0.0.1:" + Port + "/";
				P.Listener = new HttpListener();
				P.Listener.Prefixes.Add(P.Prefix);
				P.Listener.Start();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e.Message);
				return 1;
			}
			Console.WriteLine("GameServer listening on " + P.Prefix);
			P.Serve();
			return 0;
		}

		//папка данных по умолчанию: от текущей папки или рядом с проектом
		private static string FindDataDir()
		{
			string[] Candidates = new string[] {
				Path.Combine("stubs", "GameServer", "data"),
				"data",
				Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "data")
			};
			foreach (string C in Candidates)
			{
				if (File.Exists(Path.Combine(C, "users.txt")))
				{
					return C;
				}
			}
			return null;
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext Context = Listener.GetContext();
				try
				{
					Handle(Context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer: " + e.Message);
					try
					{
						Reply(Context, 500, "text/plain; charset=utf-8", Utf8.GetBytes("error^Внутренняя ошибка сервера"));
					}
					catch (Exception)
					{
					}
				}
			}
		}

		private void Handle(HttpListenerContext Context)
		{
			HttpListenerRequest Request = Context.Request;
			string UrlPath = Uri.UnescapeDataString(Request.Url.AbsolutePath);

			if (Request.HttpMethod == "POST" && UrlPath == "/cmd1.php")
			{
				string Body;
				using (StreamReader sr = new StreamReader(Request.InputStream, Utf8))
				{
					Body = sr.ReadToEnd();
				}
				Dictionary<string, string> Form = ParseForm(Body);
				string Answer = Cmd.Execute(Form);
				Console.WriteLine("cmd1.php " + Commands.CommandName(Form) + " -> " + Answer.Split('^')[0]);
				Reply(Context, 200, "text/plain; charset=utf-8", Utf8.GetBytes(Answer));
				return;
			}
			if (Request.HttpMethod == "GET")
			{
				if (UrlPath == "/site/getbotversion")
				{
					string Version = File.ReadAllText(Path.Combine(DataDir, "version.txt"), Utf8).TrimEnd('\r', '\n');
					Reply(Context, 200, "text/plain; charset=utf-8", Utf8.GetBytes(Version));
					return;
				}
				if (UrlPath == "/Files.txt")
				{
					Reply(Context, 200, "text/plain; charset=utf-8", Utf8.GetBytes(FileList()));
					return;
				}
				if (UrlPath.StartsWith("/files/"))
				{
					string FilesDir = Path.GetFullPath(Path.Combine(DataDir, "files")) + Path.DirectorySeparatorChar;
					string FilePath = Path.GetFullPath(Path.Combine(FilesDir, UrlPath.Substring("/files/".Length)));
					if (FilePath.StartsWith(FilesDir) && File.Exists(FilePath))
					{
						string Type = FilePath.EndsWith(".txt") ? "text/plain; charset=utf-8" : "application/octet-stream";
						Reply(Context, 200, Type, File.ReadAllBytes(FilePath));
						return;
					}
				}
			}
			Reply(Context, 404, "text/plain; charset=utf-8", Utf8.GetBytes("Not found"));
		}

		//список файлов обновления в виде, который читает TGame.CreateUpdateBat: "имя адрес" в строке
		private string FileList()
		{
			StringBuilder Result = new StringBuilder();
			HashSet<string> Seen = new HashSet<string>();
			foreach (string Line in File.ReadAllLines(Path.Combine(DataDir, "update.txt"), Utf8))
			{
				string Name = Line.Trim().Replace('\\', '/');
				if (Name == string.Empty || Name.StartsWith("#") || Name.Contains(" ") || !Seen.Add(Name))
				{
					continue;
				}
				if (!File.Exists(Path.Combine(DataDir, "files", Name)))
				{
					Console.Error.WriteLine("GameServer: update file missing: " + Name);
					continue;
				}
				string Url = Prefix + "files";
				foreach (string Part in Name.Split('/'))
				{
					Url += "/" + Uri.EscapeDataString(Part);
				}
				Result.Append(Name + " " + Url + "\n");
			}
			return Result.ToString();
		}

		//разбор тела application/x-www-form-urlencoded; при повторе поля берётся последнее значение, как в PHP
		private static Dictionary<string, string> ParseForm(string Body)
		{
			Dictionary<string, string> Form = new Dictionary<string, string>();
			foreach (string Pair in Body.Split('&'))
			{
				if (Pair == string.Empty)
				{
					continue;
				}
				int Eq = Pair.IndexOf('=');
				string Key = Eq < 0 ? Pair : Pair.Substring(0, Eq);
				string Value = Eq < 0 ? string.Empty : Pair.Substring(Eq + 1);
				Form[WebUtility.UrlDecode(Key)] = WebUtility.UrlDecode(Value);
			}
			return Form;
		}

		private static void Reply(HttpListenerContext Context, int Status, string ContentType, byte[] Body)
		{
			HttpListenerResponse Response = Context.Response;
			Response.StatusCode = Status;
			Response.ContentType = ContentType;
			Response.ContentLength64 = Body.Length;
			Response.OutputStream.Write(Body, 0, Body.Length);
			Response.OutputStream.Close();
		}
	}
}
