using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GalbeVia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Online play through the game's own Network and TGame against the server stand-in, started here on a free local port.</summary>
	public class NetworkTests : IDisposable
	{
		const string Competitions = "Canvas/MainMenu/SelectCompetition/Scroll/CompetitionList";
		const string Levels = "Canvas/MainMenu/SelectLevel/Scroll/LevelList";

		readonly string ServerData = Path.Combine(Path.GetTempPath(), "server-test-" + Guid.NewGuid().ToString("N"));
		readonly int Port;
		GameServer.Program Server;

		public NetworkTests()
		{
			TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
			Free.Start();
			Port = ((IPEndPoint)Free.LocalEndpoint).Port;
			Free.Stop();
			Play.Copy(Path.Combine(Play.Root, "stubs", "GameServer", "data"), ServerData);
		}

		public void Dispose()
		{
			Engine.Reset();   //no scene is left behind for the tests that build their own objects
			Server?.Stop();
			Directory.Delete(ServerData, true);
		}

		/// <summary>Starts the server, then the game on a copy of Data/ pointed at it, without earlier logs.</summary>
		Play Start(bool debug = false)
		{
			Server = GameServer.Program.Start(Port, ServerData);
			return new Play(debug, PointAtServer);
		}

		void PointAtServer(string data)
		{
			foreach (string f in new[] { "Urls.txt", "UpdateUrls.txt" })
			{
				string path = Path.Combine(data, "DataResources", f);
				File.WriteAllText(path, File.ReadAllText(path).Replace(":18080", ":" + Port));
			}
			File.Delete(Path.Combine(data, "cgf.cb"));
			if (Directory.Exists(Path.Combine(data, "Logs"))) Directory.Delete(Path.Combine(data, "Logs"), true);
		}

		static void Login(Play P, string Login, string Password)
		{
			P.Do("click Canvas/MainMenu/ChooseServer/Scroll/ServerListContent/Local",
				"type Canvas/MainMenu/LoginInputField " + Login,
				"type Canvas/MainMenu/PasswordInputField " + Password,
				"click Canvas/MainMenu/MainButtonsFon/Join", "wait 3");
		}

		/// <summary>Presses the list's button number Index (they all share the prefab's name).</summary>
		static void Choose(Play P, string List, int Index)
		{
			Player.Session.Find(List).transform.GetChild(Index).GetComponent<Button>().Press();
			P.Do("wait 3");
		}

		/// <summary>Starts a Network coroutine on the Interface, as its buttons do; true once it has ended within three seconds.</summary>
		static bool Ends(Play P, IEnumerator Routine)
		{
			bool Ended = false;
			Play.Get<Interface>("TGame").StartCoroutine(Then(Routine, () => Ended = true));
			P.Do("wait 3");
			return Ended;
		}

		static IEnumerator Then(IEnumerator Routine, Action Done)
		{
			yield return Routine;
			Done();
		}

		static string[] Names(string List)
		{
			return Player.Session.Find(List).transform.Cast<Transform>().Select(t => t.FindChild("Text").GetComponent<Text>().text).ToArray();
		}

		static string Text(string Path)
		{
			return Play.Get<Text>(Path).text;
		}

		static string Read(Play P, string Name)
		{
			return File.ReadAllText(Path.Combine(P.Data, Name));
		}

		string[] Results()
		{
			string path = Path.Combine(ServerData, "results.txt");
			return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Substring(l.IndexOf('\t') + 1)).ToArray() : new string[0];
		}

		[Fact]
		public void LoginShowsCompetitionsAndAWrongOneTheServersError()
		{
			Play P = Start(debug: true);   //the NetworkTest panel; Network logs only when the process itself has -debug
			Assert.Equal("Обновление не требуются. Текущая версия " + new Versions().Ver, Text("LoadingProgress"));
			Assert.NotNull(Player.Session.Find("Bundle(Clone)"));   //BundleLoader's download from the server

			Login(P, "test_user", "wrong");
			Assert.Equal("Неверный логин или пароль", Text("LoadingProgress"));
			Assert.False(Play.Active(Competitions));
			Assert.True(Ends(P, Play.Get<Network>("TGame").LoginInSystem("test_user", "wrong")));
			Login(P, "", "");
			Assert.Equal("Неверный логин или пароль", Text("LoadingProgress"));

			Login(P, "test_user", "TEST_PASSWORD");
			Assert.Equal(new[] { "Тренировка", "Финал", "Кубок" }, Names(Competitions));
			Assert.Contains("\nA 10234 ", Read(P, "cgf.cb"));

			P.Do("gui SelectionEvent", "wait 1");   //the debug panel's button takes the third competition
			Assert.Contains("\nE 3", Read(P, "cgf.cb"));

			P.Do("gui Logout", "wait 1");   //the server then answers the competition's status with an error
			Assert.True(Ends(P, Play.Get<Network>("TGame").SelectEvents(0)));
		}

		[Fact]
		public void ChooseACompetitionThenALevel()
		{
			Play P = Start();
			Login(P, "test_user", "TEST_PASSWORD");
			Choose(P, Competitions, 1);
			Assert.Equal(new[] { "Поворот" }, Names(Levels));
			Assert.Contains("\nE 2", Read(P, "cgf.cb"));

			Choose(P, Levels, 0);
			Assert.True(Play.Active("Canvas/GameMenu"));
			Assert.True(Play.Get<TGame>("TGame").GetCurrentLevel().ArrayObject.ContainsKey("H1"));
			Assert.Equal(File.ReadAllLines(Path.Combine(ServerData, "tasks", "2.txt"))[1], Text("Canvas/GameMenu/HelpLevelWindow/Text"));
			Assert.Equal("Финал", Play.Get<Interface>("TGame").NameEvent);
		}

		[Fact]
		public void ALevelTheServerCannotGiveIsLeftOutOfTheList()
		{
			string Table = Path.Combine(ServerData, "competitions.txt");
			File.WriteAllText(Table, File.ReadAllText(Table).Replace("|2,1", "|99,1"));   //the Кубок's first task is unknown to the server
			Play P = Start();
			Login(P, "test_user", "TEST_PASSWORD");
			Choose(P, Competitions, 2);
			Assert.Equal(new[] { "Кристалл" }, Names(Levels));
		}

		[Fact]
		public void AWinIsSentAndReturnResultSendsWhatTheServerLacks()
		{
			const string Solve = "save_result^id_competitions:1~id_task:1~quants:5~energy:4~solve:P1>0(1,1,1,9)";
			Play P = Start();
			Login(P, "test_user", "TEST_PASSWORD");
			Choose(P, Competitions, 0);
			Choose(P, Levels, 0);
			const string Cells = "Canvas/GameMenu/MemoryCellsContent/";
			P.Do("rclick " + Cells + "Cell_Begin_Function", "rclick " + Cells + "Cell_Begin_Function", "rclick " + Cells + "Cell_Begin_Function");
			foreach (string[] Put in new[] { new[] { "1", "6" }, new[] { "1", "5" }, new[] { "1", "4" }, new[] { "9", "7" } })
			{
				P.Do("click Canvas/GameMenu/MemoryCommandsList/" + Put[0] + "UICommand", "click " + Cells + "UICellsCommand " + Put[1]);
			}
			P.Do("click Canvas/GameMenu/Run", "wait 15");
			Assert.True(Play.Active("Canvas/GameMenu/WinWindow"));
			Assert.Matches(@"\n# 1\r?\n= 1 \d{4}\.\d\d\.\d\d\.\d\d\.\d\d\.\d\d 10234 " + System.Text.RegularExpressions.Regex.Escape(Solve), Read(P, "cgf.cb"));
			Assert.Equal(new[] { "10234\t1\t1\t5\t4\tsave_result\tP1>0(1,1,1,9)" }, Results());

			//the server has the win: only the files in Data/Logs are uploaded
			Directory.CreateDirectory(Path.Combine(P.Data, "Logs"));
			File.WriteAllLines(Path.Combine(P.Data, "Logs", "ivanov.cb"), new[] { "A 10571 2015.04.03.12.00.00 ivanov", "E 1",
				"= 2 2015.04.03.12.05.02 10571 save_result^id_competitions:1~id_task:2~quants:3~energy:4~solve:H1>0(1,1,3,1,1)", "" });   //a blank last line too
			const string Uploaded = "10571\t1\t2\t3\t4\tsave_unsaved_solves\tH1>0(1,1,3,1,1)";
			Play.Get<TGame>("TGame").ReturnResult();
			P.Do("wait 2");
			Assert.Equal(new[] { "10234\t1\t1\t5\t4\tsave_result\tP1>0(1,1,1,9)", Uploaded }, Results());

			//the server lost it: the win from cgf.cb is sent again
			File.Delete(Path.Combine(ServerData, "results.txt"));
			Play.Get<TGame>("TGame").ReturnResult();
			P.Do("wait 2");
			Assert.Equal(new[] { "10234\t1\t1\t5\t4\tsave_unsaved_solves\tP1>0(1,1,1,9)", Uploaded }, Results());
		}

		/// <summary>The start command with -debug: the NetworkTest panel's buttons send requests, logged with replies and no password.</summary>
		[Fact]
		public void DebugRunLogsRequestsAndRepliesWithoutThePassword()
		{
			Server = GameServer.Program.Start(Port, ServerData);
			string Data = Play.CopyData(PointAtServer);
			ProcessStartInfo Start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\" --data \"" + Data + "\" -debug")
				{ RedirectStandardInput = true, RedirectStandardOutput = true };
			using (Process Game = Process.Start(Start))
			{
				Game.StandardInput.Write("wait 2\nguitype 0 ivanov\nguitype 1 kvant2015\ngui OpenSession\nwait 1\ngui Аuthorization\nwait 1\n");
				Game.StandardInput.Close();
				Game.StandardOutput.ReadToEnd();
				Assert.True(Game.WaitForExit(60000));
			}
			string[] Log = File.ReadAllLines(Path.Combine(Data, "NetworkLogs.cb")).Select(l => l.Substring(l.IndexOf('\t') + 1)).ToArray();
			Assert.Equal("data\tlogin^login:ivanov~password:***", Log[2]);
			Assert.Equal("ok^id:10571~name:Иванов Пётр~status:user", Log[3]);
		}

		[Fact]
		public void AnotherVersionOpensTheUpdaterWhoseButtonWritesTheBat()
		{
			File.WriteAllText(Path.Combine(ServerData, "version.txt"), "9.9.9");
			Play P = Start();
			Assert.True(Play.Active("Canvas/UpdaterWindow"));
			Assert.Equal("Требуется обновление c " + new Versions().Ver + " до версии 9.9.9", Text("Canvas/UpdaterWindow/SecondText"));

			P.Do("click Canvas/UpdaterWindow/Update");   //then starting the .bat fails here, as it needs Windows
			Assert.Equal(new[] { "curl -o TORVILORBot_Data/ReleaseNotes.txt http://127.0.0.1:" + Port + "/files/ReleaseNotes.txt", "pause" },
				File.ReadAllLines(Path.Combine(P.Data, "UpdateSB.bat")));
		}
	}
}
