// Stand-in for the competition server and the update site (written here, not the real server): HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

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
			string Data = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "data");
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
			Program P = Start(Port, Data);
			Console.WriteLine("GameServer listening on " + P.Prefix);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		//запуск в этом процессе (так его запускают и тесты); запросы обслуживаются в фоновом потоке
		public static Program Start(int Port, string Data)
		{
			Program P = new Program();
			P.DataDir = Path.GetFullPath(Data);
			P.Cmd = new Commands(P.DataDir);
			P.Prefix = "http://127.0.0.1:" + Port + "/";
			P.Listener = new HttpListener();
			P.Listener.Prefixes.Add(P.Prefix);
			P.Listener.Start();
			new Thread(P.Serve) { IsBackground = true }.Start();
			return P;
		}

		public void Stop()
		{
			Listener.Close();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext Context;
				try
				{
					Context = Listener.GetContext();
				}
				catch (Exception)
				{
					return;     //сервер остановлен
				}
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
				if (UrlPath.StartsWith("/files/") && !UrlPath.Contains("..") && File.Exists(Path.Combine(DataDir, "files", UrlPath.Substring(7))))
				{
					Reply(Context, 200, "application/octet-stream", File.ReadAllBytes(Path.Combine(DataDir, "files", UrlPath.Substring(7))));
					return;
				}
			}
			Reply(Context, 404, "text/plain; charset=utf-8", Utf8.GetBytes("Not found"));
		}

		//список файлов обновления в виде, который читает TGame.CreateUpdateBat: "имя адрес" в строке
		private string FileList()
		{
			StringBuilder Result = new StringBuilder();
			foreach (string Name in File.ReadAllLines(Path.Combine(DataDir, "update.txt"), Utf8))
			{
				if (Name != string.Empty && !Name.StartsWith("#"))
				{
					Result.Append(Name + " " + Prefix + "files/" + Name + "\n");
				}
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
