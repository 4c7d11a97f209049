// Stand-in for the competition server (written here, not the real server): the commands of cmd1.php, answered from the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace GameServer
{
	public class User
	{
		public string Login;
		public string Password;
		public int Id;
		public string Name;
		public string Status;
	}

	public class Competition
	{
		public int Id;
		public string Name;
		public string Status;
		public string StartTime;
		public List<int> Tasks = new List<int>();
	}

	public class GameTask
	{
		public int Id;
		public string Name;
		public string Brief;
		public string Level;    //описание&команда\команда...
	}

	public class Commands
	{
		//разделители, как в Network.cs
		private const char DELIMETER_COMMAND = '^';
		private const char DELIMETER_PARAMETERS = '~';
		private const char DELIMETER_PARAMETERS_EQUALS = ':';
		private const char DELIMETER_PARAMETERS_KEY_VALUE = ',';

		private static readonly Encoding Utf8 = new UTF8Encoding(false);

		private string ResultsFile;
		private List<User> Users = new List<User>();
		private Dictionary<int, Competition> Competitions = new Dictionary<int, Competition>();
		private List<int> CompetitionOrder = new List<int>();
		private Dictionary<int, GameTask> Tasks = new Dictionary<int, GameTask>();
		private Dictionary<string, int> Sessions = new Dictionary<string, int>();  //ключ сессии -> id игрока (0 - вход не выполнен)

		public Commands(string DataDir)
		{
			ResultsFile = Path.Combine(DataDir, "results.txt");
			foreach (string[] F in ReadTable(Path.Combine(DataDir, "users.txt")))
			{
				Users.Add(new User { Login = F[0], Password = F[1], Id = int.Parse(F[2]), Name = F[3], Status = F[4] });
			}
			foreach (string[] F in ReadTable(Path.Combine(DataDir, "competitions.txt")))
			{
				Competition C = new Competition { Id = int.Parse(F[0]), Name = F[1], Status = F[2], StartTime = F[3] };
				foreach (string T in F[4].Split(DELIMETER_PARAMETERS_KEY_VALUE))
				{
					C.Tasks.Add(int.Parse(T));
				}
				Competitions.Add(C.Id, C);
				CompetitionOrder.Add(C.Id);
			}
			//файл задачи: 1 строка - название, 2 - брифинг, далее текст уровня (переводы строк отбрасываются)
			foreach (string FilePath in Directory.GetFiles(Path.Combine(DataDir, "tasks"), "*.txt"))
			{
				string[] Lines = File.ReadAllLines(FilePath, Utf8);
				int Id = int.Parse(Path.GetFileNameWithoutExtension(FilePath));
				Tasks.Add(Id, new GameTask { Id = Id, Name = Lines[0], Brief = Lines[1], Level = string.Join(string.Empty, Lines, 2, Lines.Length - 2) });
			}
		}

		//строки "поле|поле|...", пустые строки и строки с # пропускаются
		private static List<string[]> ReadTable(string FilePath)
		{
			List<string[]> Result = new List<string[]>();
			foreach (string Line in File.ReadAllLines(FilePath, Utf8))
			{
				if (Line != string.Empty && !Line.StartsWith("#"))
				{
					Result.Add(Line.Split('|'));
				}
			}
			return Result;
		}

		//время сервера по Москве, в формате, который читает Network.OpenSession
		private static string ServerTime()
		{
			return DateTime.UtcNow.AddHours(3).ToString("yyyy.MM.dd.HH.mm.ss", CultureInfo.InvariantCulture);
		}

		public static string CommandName(Dictionary<string, string> Form)
		{
			string Data;
			if (Form.ContainsKey("connect"))
			{
				return "connect";
			}
			if (Form.TryGetValue("data", out Data))
			{
				return Data.Split(DELIMETER_COMMAND)[0];
			}
			return "?";
		}

		private static string Error(string Text)
		{
			return "error" + DELIMETER_COMMAND + Text;
		}

		private static string Ok(string Text)
		{
			return "ok" + DELIMETER_COMMAND + Text;
		}

		public string Execute(Dictionary<string, string> Form)
		{
			string Data, Token;
			if (Form.ContainsKey("connect"))
			{
				Token = Guid.NewGuid().ToString("N");
				Sessions.Add(Token, 0);
				return Ok("sess" + DELIMETER_PARAMETERS_EQUALS + Token + DELIMETER_PARAMETERS +
						  "serv_time" + DELIMETER_PARAMETERS_EQUALS + ServerTime());
			}
			if (!Form.TryGetValue("data", out Data) || Data == string.Empty)
			{
				return Error("Пустой запрос");
			}
			string[] CmdArgs = Data.Split(new char[] { DELIMETER_COMMAND }, 2);
			string Command = CmdArgs[0];
			Dictionary<string, string> Args = new Dictionary<string, string>();
			if (CmdArgs.Length > 1)
			{
				foreach (string Arg in CmdArgs[1].Split(DELIMETER_PARAMETERS))
				{
					string[] KV = Arg.Split(new char[] { DELIMETER_PARAMETERS_EQUALS }, 2);
					Args[KV[0]] = KV.Length > 1 ? KV[1] : string.Empty;
				}
			}

			Form.TryGetValue("PHPSESSID", out Token);
			bool Session = Token != null && Sessions.ContainsKey(Token);
			if (Command == "finish")
			{
				if (Session)
				{
					Sessions.Remove(Token);
				}
				return "ok";
			}
			if (!Session)
			{
				return Error("Сессия не открыта");
			}
			int AccountId = Sessions[Token];
			switch (Command)
			{
				case "login":
					foreach (User U in Users)
					{
						if (Args.ContainsKey("login") && Args.ContainsKey("password") && U.Login == Args["login"] && U.Password == Args["password"])
						{
							Sessions[Token] = U.Id;
							return Ok("id" + DELIMETER_PARAMETERS_EQUALS + U.Id + DELIMETER_PARAMETERS +
									  "name" + DELIMETER_PARAMETERS_EQUALS + U.Name + DELIMETER_PARAMETERS +
									  "status" + DELIMETER_PARAMETERS_EQUALS + U.Status);
						}
					}
					return Error("Неверный логин или пароль");
				case "logout":
					Sessions.Remove(Token);
					return "ok";
				case "get_solved_for_acc":
					return GetSolved(Args);
				case "save_unsaved_solves":
					{
						int Account;
						if (!GetInt(Args, "account_id", out Account) || FindUser(Account) == null)
						{
							return Error("Игрок не найден");
						}
						string Time;
						Args.TryGetValue("server_time", out Time);
						return SaveSolve(Args, Account, Time, Command);
					}
			}
			if (AccountId == 0)
			{
				return Error("Необходимо авторизоваться");
			}
			int Id;
			switch (Command)
			{
				case "competitions_list":
					{
						List<string> List = new List<string>();
						foreach (int C in CompetitionOrder)
						{
							List.Add(C.ToString() + DELIMETER_PARAMETERS_EQUALS + Competitions[C].Name);
						}
						return Ok(string.Join(DELIMETER_PARAMETERS.ToString(), List));
					}
				case "get_competition_status":
					if (!GetInt(Args, "id", out Id) || !Competitions.ContainsKey(Id))
					{
						return Error("Состязание не найдено");
					}
					return Ok("status" + DELIMETER_PARAMETERS_EQUALS + Competitions[Id].Status + DELIMETER_PARAMETERS +
							  "start_time" + DELIMETER_PARAMETERS_EQUALS + Competitions[Id].StartTime);
				case "get_competition_tasks":
					if (!GetInt(Args, "id", out Id) || !Competitions.ContainsKey(Id))
					{
						return Error("Состязание не найдено");
					}
					return Ok(string.Join(DELIMETER_PARAMETERS.ToString(), Competitions[Id].Tasks));
				case "get_task":
					if (!GetInt(Args, "id", out Id) || !Tasks.ContainsKey(Id))
					{
						return Error("Задача не найдена");
					}
					return Ok(Tasks[Id].Brief + DELIMETER_PARAMETERS + Tasks[Id].Name + DELIMETER_PARAMETERS + Tasks[Id].Level);
				case "save_result":
					return SaveSolve(Args, AccountId, ServerTime(), Command);
			}
			return Error("Неизвестная команда");
		}

		private static bool GetInt(Dictionary<string, string> Args, string Key, out int Value)
		{
			string S;
			Value = 0;
			return Args.TryGetValue(Key, out S) && int.TryParse(S, NumberStyles.Integer, CultureInfo.InvariantCulture, out Value);
		}

		private User FindUser(int Id)
		{
			foreach (User U in Users)
			{
				if (U.Id == Id)
				{
					return U;
				}
			}
			return null;
		}

		//results.txt: время\tигрок\tсостязание\tзадача\tкванты\tэнергия\tкоманда\tрешение
		private string SaveSolve(Dictionary<string, string> Args, int Account, string Time, string Command)
		{
			int Competition, Task;
			if (!GetInt(Args, "id_competitions", out Competition) || !Competitions.ContainsKey(Competition))
			{
				return Error("Состязание не найдено");
			}
			if (!GetInt(Args, "id_task", out Task) || !Competitions[Competition].Tasks.Contains(Task))
			{
				return Error("Задача не найдена в состязании");
			}
			string Quants, Energy, Solve;
			Args.TryGetValue("quants", out Quants);
			Args.TryGetValue("energy", out Energy);
			Args.TryGetValue("solve", out Solve);
			File.AppendAllText(ResultsFile, string.Join("\t", Time, Account, Competition, Task, Quants, Energy, Command, Solve) + "\n", Utf8);
			return Ok(Task.ToString());
		}

		//id решённых задач игрока в состязании, через запятую
		private string GetSolved(Dictionary<string, string> Args)
		{
			int Competition, Account;
			if (!GetInt(Args, "id_competitions", out Competition) || !Competitions.ContainsKey(Competition))
			{
				return Error("Состязание не найдено");
			}
			if (!GetInt(Args, "account_id", out Account) || FindUser(Account) == null)
			{
				return Error("Игрок не найден");
			}
			List<string> Solved = new List<string>();
			if (File.Exists(ResultsFile))
			{
				foreach (string Line in File.ReadAllLines(ResultsFile, Utf8))
				{
					string[] Fields = Line.Split('\t');
					if (Fields.Length >= 4 && Fields[1] == Account.ToString() && Fields[2] == Competition.ToString() && !Solved.Contains(Fields[3]))
					{
						Solved.Add(Fields[3]);
					}
				}
			}
			return Ok(string.Join(DELIMETER_PARAMETERS_KEY_VALUE.ToString(), Solved));
		}
	}
}
