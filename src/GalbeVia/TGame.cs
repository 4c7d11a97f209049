/*
 * Runs a grid-based robot-programming game as a Unity component. It takes level definitions from
 * local files, from the Network component or from a test event file, builds the chosen TLevel,
 * registers its scene object and passes its interface state to the Interface component. The
 * loaders fill Levels, NameToId, BuildLevels and LevelDiscription, and SwitchingLevel, NextLevel
 * and GetCurrentLevel read them, so a loader must run before play. Execution is a repeating Unity
 * invoke of Step: BeginStepCurrentLevel starts it and the stop and pause methods cancel it. Each
 * tick advances the level, handles a win or a loss and highlights the command cell being run.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using GalbeVia;

namespace GalbeVia
{
	public class TGame : MonoBehaviour
	{

		public const char DELIMETR_SEPARATIN_UP = '\'';

		public Versions CurVersion;
		
		public string login;
		public string password;

		public string VerBuild;

		/// <summary>
		/// Indexed by the ids in NameToId. The loaders size it to the level count but fill only the
		/// slot of the level they build, so other slots stay null until SwitchingLevel builds them.
		/// </summary>
		public TLevel [] Levels;
		
		/// <summary>
		/// Index into Levels used by GetCurrentLevel; it must point at a filled slot before any
		/// method that calls GetCurrentLevel runs.
		/// </summary>
		public int CurrentIndLevel;

		/// <summary>
		/// Repeat interval in seconds for InvokeRepeating. It is read only when
		/// BeginStepCurrentLevel schedules Step, so a change takes effect on the next start. Start
		/// sets it to 2.
		/// </summary>
		public float StepTime;
		public bool ActiveStep; 

		public Network Net;

		Parser LevelParser;

		CreateMap CM;

		private Interface CurrentInterface;
		public Dictionary<string, int> NameLevels;
		public Dictionary<string, bool> AccessLevels;
		/// <summary>
		/// Maps a level name to the scene object BuildDraw produced for it. The loaders use Add, so
		/// loading a name that is already present throws ArgumentException.
		/// </summary>
		private Dictionary<string, GameObject> GOWorld;
		private List<string> MasResult = new List<string>();

		public Dictionary<int, string[]> LocalLevels;
		/// <summary>
		/// Points at whichever map table the last loader used (LocalLevels or Net.Levels);
		/// SwitchingLevel builds maps from it.
		/// </summary>
		public Dictionary<int, string[]> BuildLevels;

		/// <summary>
		/// Selects the StartGame branch and whether Step uploads a won result.
		/// </summary>
		public TypeLoadGameMode TypeLoad;

		public Logs log;

		/// <summary>
		/// True only for the first Step after BeginStepCurrentLevel, when there is no previously
		/// highlighted cell to reset.
		/// </summary>
		public bool OneStep;

		/// <summary>
		/// Child index of the last highlighted program cell; the next Step or StopStepCurrentLevel
		/// paints it white again.
		/// </summary>
		public int PrevPosition;

		public Dictionary<string, int> NameToId;
		public List<string> NLevels;
		public List<string> LevelDiscription;
		public string NameLevel;
		/// <summary>
		/// Set by LevelNe after it loads; Start does not clear it.
		/// </summary>
		public bool DetectorTest;

		/// <summary>
		/// Suffix for the test level's object name, raised on each F5 reload. With it,
		/// GameObject.Find returns the newly built object rather than the one just passed to
		/// Destroy, which Unity removes only at the end of the frame.
		/// </summary>
		public int CountRefresh;
		public List<string> TestLevel;
		public string OL;

		public GeneratorWord gener;
		public TPlayer TargetObject;


  public Dictionary<string, List<int>> AC;


		/// <summary>
		/// Tears down the current level (deactivates, destroys and unregisters its scene object and
		/// clears its slot), then builds the named level from BuildLevels and LevelDiscription. A
		/// loader must therefore have filled those tables and NameToId first.
		/// </summary>
		public void SwitchingLevel(string NameLevel)
		{
			GOWorld[GetCurrentLevel().NameLevel].SetActive(false);
			Destroy(GOWorld[GetCurrentLevel().NameLevel]);
			GOWorld.Remove(GetCurrentLevel().NameLevel);

			// The old TLevel is dropped. Returning to that level later rebuilds it from its map
			// text, so its play state is not kept.
			Levels[CurrentIndLevel] = null;

			int SVLevel = NameToId[NameLevel];

			TLevel TempLevel = new TLevel(NameLevel, ref CM);

			TempLevel.LoadMap (BuildLevels[SVLevel]);
			TempLevel.BuildDraw ();
			TempLevel.Initial(NameLevel, LevelDiscription[SVLevel]);

			NameLevels = new Dictionary<string, int>(NameToId);

			// GameObject.Find expects BuildDraw to have created an object named after the level;
			// if it did not, the stored entry is null and the SetActive below throws.
			GOWorld.Add (NameLevel, GameObject.Find (NameLevel));

			AddLevel (ref TempLevel);

			GOWorld[NameLevel].SetActive(true);

			// Must come after AddLevel, because it reads Levels[SVLevel].
			CurrentInterface.AddLevel (SVLevel, ref Levels [SVLevel].InterfaceLevel);

			CurrentIndLevel = SVLevel;

			// The material name is "Sky" plus the level's CurrentSB, e.g. 4 gives "Sky4". If no
			// such Resources asset exists, the skybox is set to null.
			Material Sky = 
				Resources.Load("Sky" + GetCurrentLevel().CurrentSB.ToString()) as Material;
			RenderSettings.skybox = Sky;
			GetComponent<Interface>().curSkyBox = Sky;

			GOWorld[GetCurrentLevel().NameLevel].SetActive(true);

			CurrentInterface.IndexCurrentSost = CurrentIndLevel;
			CurrentInterface.selectedLevelName = NLevels[CurrentIndLevel];

			// Aims the camera at the middle of the map, with the map axes swapped: maxY=6, maxZ=4,
			// maxX=10 give (2.5, 1.5, 4.5).
			CurrentInterface.target = new Vector3(
				GetCurrentLevel().CurMap.maxY/2-0.5f,
				GetCurrentLevel().CurMap.maxZ/2-0.5f,
				GetCurrentLevel().CurMap.maxX/2-0.5f
				);
		}

		/// <summary>
		/// Unity calls this once at startup, and GlobalReset calls it again to reinitialise. It
		/// needs a scene object named "MapCreator" carrying CreateMap, and needs Interface and
		/// Network on this object. Levels is left null, so GetCurrentLevel fails until a loader
		/// runs.
		/// </summary>
		void Start()
		{
			CurVersion = new Versions();

			log = new Logs ();

			NameLevel = string.Empty;

			CurrentInterface = GetComponent<Interface>();

			CM = GameObject.Find("MapCreator").GetComponent<CreateMap>();
			
			AccessLevels = new Dictionary<string, bool>();
			
			GOWorld = new Dictionary<string, GameObject>();

			Net = GetComponent<Network>();

			Levels = null;

			GetComponent<Interface>().windows = Windows.winLogin;

			login = "test2014";
			password = "<password>";
		
			NameLevels = new Dictionary<string, int>();

			// Net receives the whole URL file as one concatenated string, together with the build
			// version.
			Net.Initial(DownloadUrlsFile(), VerBuild);

			StepTime = 2f;

			log.AddLineLocalFile ("-LocalTime: "+System.DateTime.Now.ToString("F", new System.Globalization.CultureInfo("ru-Ru"))+" Приложение запущено.");
		}

		/// <summary>
		/// Appends one line to cgf.cb in the data folder, creating the file if it is missing, and
		/// opens and closes the file on each call.
		/// </summary>
		public void AddLineLocalFile(string AddLine)
		{
			StreamWriter sw =	new StreamWriter(Application.dataPath + "/cgf.cb", true);
			sw.WriteLine (AddLine);
			sw.Close ();
		}

		/// <summary>
		/// Makes sure the DataResources folder and Urls.txt exist, writing a one-line default if
		/// the file is missing. Every line is appended with no separator, so a multi-line file
		/// becomes one string and each entry needs its own terminator, like the ';' that ends the
		/// default entry.
		/// </summary>
		public string DownloadUrlsFile()
		{
			string ret = string.Empty;

			if(!Directory.Exists(Application.dataPath + "/DataResources"))
			{
				Directory.CreateDirectory(Application.dataPath + "/DataResources");
			}

			if(!File.Exists(Application.dataPath + "/DataResources/Urls.txt"))
			{
				StreamWriter sw = new StreamWriter(Application.dataPath + "/DataResources/Urls.txt");

				sw.WriteLine("http://torvilor-it.example=203.0.113.10;");
				sw.Close();
			}

			StreamReader sr = new StreamReader(Application.dataPath + "/DataResources/Urls.txt");

			while(!sr.EndOfStream)
			{
				ret += sr.ReadLine();
			}
			sr.Close();

			return ret;
		}

		/// <summary>
		/// Returns the lines of UpdateUrls.txt, writing three default lines first if the file is
		/// missing. It does not create DataResources; DownloadUrlsFile does that when Start calls
		/// it. CreateUpdateBat reads index 2, so the file needs at least three lines.
		/// </summary>
		public string[] DownloadUpdateUrlsFile()
		{
			if(!File.Exists(Application.dataPath + "/DataResources/UpdateUrls.txt"))
			{
				File.WriteAllLines(Application.dataPath + "/DataResources/UpdateUrls.txt", new string[] {
					"203.0.113.32", "http://updates.example/site/getbotversion", "https://raw.githubusercontent.com/example-user/Test2/master/Files.txt"});
			}

			return File.ReadAllLines(Application.dataPath + "/DataResources/UpdateUrls.txt");
		}

		/// <summary>
		/// Stores the level in the Levels slot whose id NameToId gives for its name; an unknown
		/// name throws KeyNotFoundException.
		/// </summary>
		public void AddLevel(ref TLevel NewLevel)
		{
			string NL = NewLevel.NameLevel;

			int idl = NameToId[NL];

			Levels[idl] = NewLevel;
		}
		
		/// <summary>
		/// Refreshes the sensors before the first tick. Step then first runs after 1 second and
		/// repeats every StepTime seconds.
		/// </summary>
		public void BeginStepCurrentLevel()
		{
			GetCurrentLevel().UpdateSensors();
			InvokeRepeating("Step", 1, StepTime);
			ActiveStep = true;
			OneStep = true;
		}

		/// <summary>
		/// Unlike PauseStepCurrentLevel, this also paints the last highlighted cell white.
		/// </summary>
		public void StopStepCurrentLevel()
		{
			CancelInvoke("Step");

			ActiveStep = false;
			CurrentInterface.SetCellLastColor(PrevPosition, Color.white);
		}

		public void PauseStepCurrentLevel()
		{
			CancelInvoke("Step");
			
			ActiveStep = false;
		}

		/// <summary>
		/// One tick of execution. A true result from TLevel.Step means a loss, and WinCheck then
		/// decides a win. The method does not return after either, so the same call still runs the
		/// highlighting below.
		/// </summary>
		public void Step()
		{
			
			if(GetCurrentLevel().Step())
			{
				CurrentInterface.LOSE = true;
				StopStepCurrentLevel();
			}

			
			if(GetCurrentLevel().WinCheck())
			{
				
			    // Builds "name>commands" for each non-turret player, joined by ';'. The separator
			    // goes before every entry after the first, so a turret in the middle leaves an
			    // empty segment: players A, a turret and C give "A>x;;C>y".
			    string CurrentCShow = string.Empty;
			    bool flag = false;
				foreach(string nc in GetCurrentLevel().CurrentPlayers)
				{
					if(flag) CurrentCShow +=  ";";
					flag = true;
					if(!(GetCurrentLevel().ArrayObject[nc] is TTurret))
					{
						
						CurrentCShow += nc + ">";
						 CurrentCShow += (GetCurrentLevel().ArrayObject[nc] as TPlayer).TransPlayer.ShowCommand();
					}
				}
				
				// Only in network mode: a coroutine sends the result, and the string Net.GetResult
				// builds from the same values is logged locally with a "= " prefix. The spent
				// charge is truncated to an int.
				if(TypeLoad == TypeLoadGameMode.Net)
				{
					StartCoroutine(Net.SaveResult(CurrentCShow,
					              CurrentIndLevel,
					              (int)GetCurrentLevel().SpentCharge,
					              GetCurrentLevel().Quant));
					log.AddLineLocalFile(("= " + Net.GetResult(CurrentCShow,
					                                           CurrentIndLevel,
					                                           (int)GetCurrentLevel().SpentCharge,
					                                           GetCurrentLevel().Quant)));
   
				}
				CurrentInterface.WIN = true;
				StopStepCurrentLevel(); 
			}

			// pb.y is looked up in the controller's GetNumberFunction map to get a starting child
			// index, and pb.x is the count of non-icon cells to walk from there.
			PositionCor pb = ShowPosition(GetCurrentLevel().InterfaceLevel.CurrentPlayer);

			MemoryController Controller = CurrentInterface.MainMemoryController;

			int WC;
			// With no map, or no entry for pb.y, only the robot stats are refreshed and no cell is
			// highlighted.
			if(Controller.GetNumberFunction == null || !Controller.GetNumberFunction.TryGetValue(pb.y, out WC))
			{
				GetComponent<Interface>().RefreshRobotsStats();
				return;
			}
			int ls = pb.x;


			// Decrements ls on each non-icon child and replaces it with the child index when it
			// reaches 0. With WC=3, pb.x=2 and children 3 icon, 4 and 5 non-icon, ls goes 2, 1, 0
			// and becomes 5. If the children run out first, the leftover count is used as the cell
			// index.
			for(int i = WC; i < Controller.transform.childCount; i++)
			{
				if(Controller.GetCellControllerIndex(i).CurrentCellType != CellController.CellType.icon)
				{
					ls--;
				}
				
				if(ls == 0)
				{
					ls = i;
					break;
				}
			}

			if(OneStep)
			{
				OneStep = false;
			}
			else
			{
				CurrentInterface.SetCellLastColor(PrevPosition, Color.white);
			}
			CurrentInterface.SetCellIsolationColor(ls);
			PrevPosition = ls;

			GetComponent<Interface>().RefreshRobotsStats();
		}


		/// <summary>
		/// Locale only reads the level list here; Net builds the level named by TempSTR at once.
		/// Test mode does nothing in this method.
		/// </summary>
		public void LoadLevelsGame(TypeLoadGameMode Type, string TempSTR = "")
		{
			TypeLoad = Type;
			switch(TypeLoad)
			{
			case TypeLoadGameMode.Locale:
				LoadFileLevels ();
				break;
			case TypeLoadGameMode.Net:
				LevelNetLevels(TempSTR);
				break;
			}
		}

		/// <summary>
		/// Dispatches on the TypeLoad set earlier by LoadLevelsGame or LoadStartTest.
		/// </summary>
		public void StartGame(string NameLevel)
		{

			switch(TypeLoad)
			{
			case TypeLoadGameMode.Net:
				LevelNetLevels(NameLevel);
				break;
			case TypeLoadGameMode.Locale:
				LevelLoadFromFile(NameLevel);
				break;
			case TypeLoadGameMode.Test:
				LevelNe();
				break;
			}
		}


		/// <summary>
		/// Rebuilds AccessLevels and NameToId from the positions in Net.NameLevels, but takes
		/// SVLevel from Net.NameToId. AddLevel and the slot reads below agree only while both
		/// orderings match. Only the named level is built.
		/// </summary>
		public void LevelNetLevels(string NameLevel)
		{
			Levels = new TLevel[Net.Levels.Count];
			
			AccessLevels = new Dictionary<string, bool>();

     
			NameToId = new Dictionary<string, int>();
			for (int i = 0; i < Net.Levels.Count; i++)
			{
				AccessLevels.Add(Net.NameLevels[i], false);
				NameToId.Add(Net.NameLevels[i],i);
			}
			
			CreateMap CmTemp = GameObject.Find("MapCreator").GetComponent<CreateMap>();
			TLevel TempLevel = new TLevel(NameLevel, ref CmTemp);
			int SVLevel = Net.NameToId [NameLevel];
			BuildLevels = Net.Levels;

			TempLevel.LoadMap (BuildLevels[SVLevel]);
			TempLevel.BuildDraw ();
			LevelDiscription = Net.LevelDiscription;

			TempLevel.Initial(NameLevel, LevelDiscription[SVLevel]);
			

			GOWorld.Add (NameLevel, GameObject.Find (NameLevel));
			
			AddLevel (ref TempLevel);
			
			CurrentIndLevel = SVLevel;


      

			Material Sky = 
				Resources.Load("Sky" + GetCurrentLevel().CurrentSB.ToString()) as Material;
			RenderSettings.skybox = Sky;
			GetComponent<Interface>().curSkyBox = Sky;

			// The event name is picked by the interface's SelectCompetions index.
			string TypeBattle = Net.NameEvents[CurrentInterface.SelectCompetions];

			CurrentInterface.Initial(TypeBattle, Net.Levels.Count);
			
			CurrentInterface.AddLevel (SVLevel, ref Levels [SVLevel].InterfaceLevel);
			CurrentInterface.IndexCurrentSost = SVLevel;
			CurrentInterface.windows = Windows.winGame;
			
			CurrentInterface.target = new Vector3(
				Levels[SVLevel].CurMap.maxY/2-0.5f,
				Levels[SVLevel].CurMap.maxZ/2-0.5f,
				Levels[SVLevel].CurMap.maxX/2-0.5f
				);
		}

		/// <summary>
		/// Scans the Levels folder, sorted ordinally so the ids do not depend on the order the file
		/// system returns. A name with more than one dot is skipped ("Cave.txt" is kept,
		/// "Cave.txt.bak" is not), and the id is the text before the first dot. Ids count only the
		/// files kept.
		/// </summary>
		public void LoadFileLevels()
		{
			LocalLevels = new Dictionary<int, string[]>();
			NameToId = new Dictionary<string, int>();
			NLevels = new List<string>();
			LevelDiscription = new List<string>();
			string[] Pathes =System.IO.Directory.GetFiles (Application.dataPath + "/Levels");
			Array.Sort(Pathes, StringComparer.Ordinal);
			int j = 0;
			for(int i = 0; i < Pathes.Length; i++)
			{
				string path = Pathes[i];

			  string FileName = Path.GetFileName(path);

			  if(FileName.Split (new char[] {'.'}).Length > 2)continue;

			  StreamReader sr = new StreamReader(path);

			  string TEMP = sr.ReadToEnd();
			  sr.Close();

			  // Splits only at the first '&': the text before it is the description, and the rest
			  // holds map lines separated by backslashes. A file without '&' makes SplitMaps[1]
			  // throw IndexOutOfRangeException.
			  string[] SplitMaps = TEMP.Split("&".ToCharArray(),2);

			  string ManeLevel = FileName.Split (new char[] {'.'}) [0];

				NLevels.Add(ManeLevel);
				NameToId.Add(ManeLevel, j);

				LevelDiscription.Add(SplitMaps[0]);

			  LocalLevels.Add(j, SplitMaps[1].Split(new char[]{'\\'}));

			  j++;
			}
		}

		/// <summary>
		/// Returns a briefing only in network mode; in any other mode it returns an empty string.
		/// </summary>
		public string getSTR(int Index)
		{
			string ret = string.Empty;
			if(TypeLoad == TypeLoadGameMode.Net)
			{
				ret = Net.Brifings[Index];
			}

			return ret;
		}

		/// <summary>
		/// Depends on LoadFileLevels having filled LocalLevels, NameToId and LevelDiscription
		/// first.
		/// </summary>
		public void LevelLoadFromFile(string NameLevel)
		{
		
			Levels = new TLevel[LocalLevels.Count];
			
			AccessLevels = new Dictionary<string, bool>();
			
			CreateMap CmTemp = GameObject.Find("MapCreator").GetComponent<CreateMap>();
			TLevel TempLevel = new TLevel(NameLevel, ref CmTemp);

			int SVLevel = NameToId[NameLevel];

	      BuildLevels = LocalLevels;

			TempLevel.LoadMap (BuildLevels[SVLevel]);
			TempLevel.BuildDraw ();

			TempLevel.Initial(NameLevel, LevelDiscription[SVLevel]);
			
			
			GOWorld.Add (NameLevel, GameObject.Find (NameLevel));
			
			AddLevel (ref TempLevel);
			
			CurrentIndLevel = SVLevel;
			


	      Material Sky = 
				Resources.Load("Sky" + GetCurrentLevel().CurrentSB.ToString()) as Material;
			RenderSettings.skybox = Sky;
			GetComponent<Interface>().curSkyBox = Sky;

			string TypeBattle = "LocalLevels";

			CurrentInterface.Initial(TypeBattle, LocalLevels.Count);
			
			CurrentInterface.AddLevel (SVLevel, ref Levels [SVLevel].InterfaceLevel);
			CurrentInterface.IndexCurrentSost = SVLevel;
			CurrentInterface.windows = Windows.winGame;
			
			CurrentInterface.target = new Vector3(
				Levels[SVLevel].CurMap.maxY/2-0.5f,
				Levels[SVLevel].CurMap.maxZ/2-0.5f,
				Levels[SVLevel].CurMap.maxX/2-0.5f
				);
		}

		/// <summary>
		/// Moves to the next name in NLevels unless the current level is the last one, and clears
		/// the WIN flag either way. NLevels is filled by LoadFileLevels.
		/// </summary>
		public void NextLevel()
		{	
			if(CurrentIndLevel != Levels.Length-1)
			{
				SwitchingLevel(NLevels[CurrentIndLevel + 1]);
			}
			CurrentInterface.WIN = false;
		}
	
		public void ReturnResult()
		{
			log.ReturnResult();
		}
		public void GetResult(int id_event, int id_acc)
		{
			StartCoroutine(Net.Get_Result(id_acc,id_event));
		}

		/// <summary>
		/// Tags each solution string with the account id and the log's current event id, then sends
		/// them all in one coroutine.
		/// </summary>
		public void SaveResult(List<string> saveRez, int id_acc)
		{
			List<ParserLogs.Parametrs> Unsaved = new List<ParserLogs.Parametrs>();
			foreach(string Solve in saveRez)
			{
				Unsaved.Add(new ParserLogs.Parametrs { ID_Account = id_acc, ID_Event = log.ID_Event, Solve = Solve });
			}
			StartCoroutine(Net.OutParametrs(Unsaved));
		}

		/// <summary>
		/// Pauses rather than stops, so the highlighted cell keeps its colour while the map is
		/// reset.
		/// </summary>
		public void ResetLevel()
		{
			if(ActiveStep)
			{
				PauseStepCurrentLevel();
				ActiveStep = false;
			}
			GetCurrentLevel().ResetMap();
			GetComponent<Interface>().RefreshRobotsStats();
		}

		/// <summary>
		/// Returns the integer codes of the commands the player has enabled. The `as TPlayer` cast
		/// yields null for a non-player object, and reading it then throws.
		/// </summary>
		public List<int> GetAccessCommandPlayer(string NamePlayer)
		{
			List<int> ret = new List<int>();
			foreach(KeyValuePair<Commands, bool> item in
			        ((GetCurrentLevel().ArrayObject[NamePlayer] as TPlayer)).AccessCommand)
			{
				if(item.Value){ret.Add((int)item.Key);}
			}
			return ret;
		}


		public void GOCommandObject(string NameObject, string Com)
		{
			(	GetCurrentLevel().ArrayObject[NameObject] as TPlayer).NewCommand(Com);
		}

		/// <summary>
		/// Has no bounds or null check. It returns null for a slot no loader has filled and throws
		/// while Levels is null.
		/// </summary>
		public TLevel GetCurrentLevel()
		{
			return Levels [CurrentIndLevel];
		}

		public Dictionary<string, string> GetStaticPlayer(string PlayerName)
		{
			return GetCurrentLevel().ArrayObject[PlayerName].Properties;
		}


		/// <summary>
		/// Restarts the Interface and destroys every registered level object before Start replaces
		/// GOWorld, since that old dictionary is the only record of those objects.
		/// </summary>
		public void GlobalReset()
		{
			Interface _Int = GetComponent<Interface>();
			_Int.active = false;
			_Int.Start();
			foreach(GameObject DestroyGameObject in GOWorld.Values)
			{
				Destroy(DestroyGameObject);
			}
			Net.Start();
			Start();
		}

		public PositionCor ShowPosition(string NameCurPlayer)
		{
			return ((GetCurrentLevel().ArrayObject[NameCurPlayer] as TPlayer)).TransPlayer.ShowPosition();
		}

		public Dictionary<string, string> GetValueSensorsPlayer(string NamePlayer, TypeSensors TypeSensor)
		{
			return GetCurrentLevel().GetValueSensorsPlayer(NamePlayer, TypeSensor);
		}

		public List<TypeSensors> GetTypeSensorsPlayer(string NamePlayer)
		{
			List<TypeSensors> Ret = new List<TypeSensors>();
			foreach(KeyValuePair<TypeSensors, Sensor> item in 
			        ((GetCurrentLevel().ArrayObject[NamePlayer] as TPlayer)).ListSensors)
			{
				Ret.Add(item.Key);
			}
			return Ret;
		}

		/// <summary>
		/// Test-mode loader for the fixed level name "3". FindToSTR picks the source: 0 uses the
		/// inline map, 1 reads Events/3.txt and 2 reads the EventsTest pair.
		/// </summary>
		public void LevelNe()
		{
			Levels = new TLevel[1];
			
			AccessLevels = new Dictionary<string, bool>();
			
			NameLevel = "3";
			int FindToSTR = 1;
			string Discr = string.Empty;
			string[] arraySTR = new string[1];

			TLevel Me = new TLevel(NameLevel, ref CM);
			
			int SVLevel = 0;
			
			// Once DetectorTest is set, every later call returns here.
			if(DetectorTest) return;
			switch(FindToSTR)
			{
			case 0:
				Discr = "Win>1;3#MaxNC>BotH:36,0,0#SB>4";
				arraySTR = new string[]{"Add=x:0*9,y:0*3,z:0*1,r:1,m:1",
					"Add=x:1*2,y:0*1,z:0*2,r:1,m:1",
					"Add=x:6*2,y:0*1,z:0*2,r:1,m:1",
					"Add=x:1*7,y:4*1,z:0*3,r:1,m:1",
					"Add=x:2*5,y:5*1,z:0*2,r:1,m:1",
					"AddO=x:1,y:1,z:1|Type>0&Name>BotH&Direction>1&MaxHP>100&HP>100&AccessCommands>1,2,3,4,5,17&Charge>100&MaxCharge>100&CommandEnergyCosts>0=1,1=1,2=1,3=1,4=1,5=1,17=1,18=1"
				};
				DetectorTest = true;
				break;
			case 1:
				
				string TEMP = string.Empty;
				
				StreamReader sr = new StreamReader(Application.dataPath + "/Events/" + NameLevel + ".txt");
				
				while(!sr.EndOfStream)
				{
					TEMP += sr.ReadLine();
				}
				sr.Close();
				// The lines were joined without newlines, then split at the first '&' into the
				// description and backslash-separated map lines, the same format LoadFileLevels
				// uses.
				string[] SplitMaps = TEMP.Split("&".ToCharArray(),2);
				
				Discr = SplitMaps[0];
				
				arraySTR = SplitMaps[1].Split(new char[]{'\\'});
				
				
				DetectorTest = true;
				break;
				
				
			case 2:
				
				List<string> masMaps = new List<string>();
				
				StreamReader _sr = new StreamReader(Application.dataPath + "/EventsTest/" + NameLevel + "_Test.txt");
				
				while(!_sr.EndOfStream)
				{
					masMaps.Add(_sr.ReadLine());
				}
				
				arraySTR = masMaps.ToArray();
				
				_sr.Close();
				
				sr = new StreamReader(Application.dataPath + "/EventsTest/" + NameLevel + "_TestDis.txt");
				
				Discr = sr.ReadLine();
				
				sr.Close();
				
				break;
			}
			
			
			
			// Mirrors the loaded map and description into the EventsTest files that
			// UpdateTestLevel reads on F5. StreamWriter does not create the EventsTest folder, so
			// it must already exist.
			if(FindToSTR != 2)
			{
				StreamWriter sr = new StreamWriter(Application.dataPath + "/EventsTest/" + NameLevel + "_Test.txt");
				
				foreach(string item in arraySTR)
				{
					
					sr.WriteLine(item);
				}
				sr.Close();
				
				sr = new StreamWriter(Application.dataPath + "/EventsTest/" + NameLevel + "_TestDis.txt");
				
				sr.WriteLine(Discr);
				
				sr.Close();
			}
			
			NameToId = new Dictionary<string, int>();
			
			AccessLevels.Add(NameLevel, false);
			NameToId.Add(NameLevel,0);
			
			Me.LoadMap (arraySTR);
			Me.BuildDraw ();
			Me.Initial(NameLevel, Discr);
			
			GOWorld.Add (NameLevel, GameObject.Find (NameLevel));
			
			Levels [0] = Me;
			
			AddLevel (ref Me);
			
			CurrentIndLevel = SVLevel;

			Material Sky = 
				Resources.Load("Sky" + GetCurrentLevel().CurrentSB.ToString()) as Material;
			RenderSettings.skybox = Sky;
			GetComponent<Interface>().curSkyBox = Sky;
			
			
			string TypeBattle = "Test Event";
			
			CurrentInterface.Initial(TypeBattle, 1);
			
			CurrentInterface.AddLevel (SVLevel, ref Levels [SVLevel].InterfaceLevel);
			CurrentInterface.IndexCurrentSost = SVLevel;
			
			CurrentInterface.StartTestLevel();
			CurrentInterface.windows = Windows.winGame;
			
			CurrentInterface.target = new Vector3(
				Levels[SVLevel].CurMap.maxY/2-0.5f,
				Levels[SVLevel].CurMap.maxZ/2-0.5f,
				Levels[SVLevel].CurMap.maxX/2-0.5f
				);
		}

		public void LoadStartTest()
		{
			TypeLoad = TypeLoadGameMode.Test;
			
			CurrentInterface.LoadStart();
		}
		
		/// <summary>
		/// Rebuilds the test level from the EventsTest files, which LevelNe wrote and which may
		/// have been edited by hand. The new object is named NameLevel plus CountRefresh, e.g. "30"
		/// then "31", while GOWorld keeps the plain NameLevel as its key.
		/// </summary>
		public void UpdateTestLevel()
		{
			TLevel TempLevel = new TLevel(NameLevel + CountRefresh.ToString(), ref CM);
			
			TestLevel = new List<string>();

			OL = string.Empty;
			
			StreamReader _sr = new StreamReader(Application.dataPath + "/EventsTest/" + NameLevel + "_Test.txt");
			
			while(!_sr.EndOfStream)
			{
				TestLevel.Add(_sr.ReadLine());
			}
			
			_sr.Close();
			
			_sr = new StreamReader(Application.dataPath + "/EventsTest/" + NameLevel + "_TestDis.txt");
			
			OL = _sr.ReadLine ();
			
			_sr.Close();

			CurrentInterface.windows = Windows.winNone;

			// The previous object is destroyed before the new map is drawn, and GOWorld is cleared
			// afterwards.
			Destroy(GOWorld[NameLevel]);

			
			TempLevel.LoadMap (TestLevel.ToArray ());
			TempLevel.BuildDraw ();
			TempLevel.Initial(NameLevel, OL);
			
			NameLevels = new Dictionary<string, int>();
			
			NameLevels.Add(NameLevel, 0);
			
			GOWorld.Clear();
			GOWorld.Add (NameLevel, GameObject.Find (NameLevel + CountRefresh.ToString()));
			
			CountRefresh++;
			
			
			Levels [0] = TempLevel;
			
			AddLevel (ref TempLevel);
			
			int SVLevel = 0;
			
			CurrentIndLevel = SVLevel;

			Material Sky = 
				Resources.Load("Sky" + GetCurrentLevel().CurrentSB.ToString()) as Material;
			RenderSettings.skybox = Sky;
			GetComponent<Interface>().curSkyBox = Sky;
			
			
			string TypeBattle = "Test Event";
			
			CurrentInterface.Initial(TypeBattle, 1);
			
			CurrentInterface.AddLevel (SVLevel, ref Levels [SVLevel].InterfaceLevel);
			CurrentInterface.IndexCurrentSost = SVLevel;
			
			CurrentInterface.StartTestLevel();
			CurrentInterface.windows = Windows.winGame;
			
			CurrentInterface.target = new Vector3(
				Levels[SVLevel].CurMap.maxY/2-0.5f,
				Levels[SVLevel].CurMap.maxZ/2-0.5f,
				Levels[SVLevel].CurMap.maxX/2-0.5f
				);
		}

		/// <summary>
		/// F5 reloads the test level. F7 writes the description, '&amp;' and the map lines joined
		/// by backslashes to EventsTest/NameLevel.txt, the format LevelNe case 1 reads.
		/// </summary>
		public void Update()
		{
			if(Input.GetKeyDown(KeyCode.F5)) 
			{
				UpdateTestLevel();
			}
			
			if(Input.GetKeyDown(KeyCode.F7)) 
			{
				StreamWriter sr = new StreamWriter(Application.dataPath + "/EventsTest/" + NameLevel + ".txt");
				
				string STR = OL + "&";
				
				// TestLevel is set only by UpdateTestLevel, so F5 must have run at least once
				// before F7.
				foreach(string item in TestLevel)
				{
					STR += item + '\\';
				}
				
				
				// TrimEnd removes the trailing separator, and any backslashes that end the last
				// map line as well.
				sr.WriteLine(STR.TrimEnd('\\'));
				
				sr.Close();
				
			}
			
		}

		/// <summary>
		/// Checks the typed word against the generator. A match starts stepping, shows the scout
		/// console, stops the timer and toggles the target's active flag. A miss costs 1 charge, or
		/// 10 when NumberAttempts reads 0, in which case a new word is generated and the console
		/// counters are reset.
		/// </summary>
		public void CheckScoutConsolText(InputField text)
		{
			if(gener.CheckWin(text.text))
			{
				Debug.Log ("WiN");
				BeginStepCurrentLevel();
				CurrentInterface.ShowScoutConsol();
				CurrentInterface.StopTime();
				TargetObject.active = !(TargetObject.active);
			}
			else
			{
				Debug.Log (gener.GetNumberOverLaps());
				if(gener.NumberAttempts == 0)
				{
					gener.Generic();
					CurrentInterface.SetScoutConsolText(gener.GetString);
					CurrentInterface.SetScoutAllOverlapCountText(gener.NumberOver);
					CurrentInterface.SetScoutOverlap(gener.GetNumberOverLaps());
					CurrentInterface.SetScoutTryCount(gener.NumberAttempts.ToString());
					GetCurrentLevel().SpentCharge += 10f;
				}
				else
				{
					CurrentInterface.SetScoutOverlap(gener.GetNumberOverLaps());
					CurrentInterface.SetScoutTryCount(gener.NumberAttempts.ToString());
					GetCurrentLevel().SpentCharge += 1;
				}
			}
		}
	
		/// <summary>
		/// True when the string ends in a character other than ' or (: "abc" gives true, "f(" gives
		/// false, and an empty string gives false.
		/// </summary>
		public bool IsStopDelimetr(string STR)
		{
			if(STR.Length == 0) return false;
			
			return "'(".IndexOf(STR[STR.Length - 1]) == -1;
		}


		/// <summary>
		/// Loads each player's saved program, parsed from its MemoryController, then builds
		/// per-player countdown arrays from the comma lists in PlayerQuants, which lines up with
		/// PlayerNames by index. Stepping starts only after both are loaded.
		/// </summary>
		public void GenerSTR()
		{
			for(int i = 0; i < CurrentInterface.GetCurrentSost().PlayerNames.Count; i++)
			{
				// Tells GetSavedCommands whether this player is the one currently selected in the
				// interface.
				bool flag =  (CurrentInterface.GetCurrentSost().PlayerNames[i] == CurrentInterface.GetCurrentSost().CurrentPlayer);
				Transform tempMem = 
					CurrentInterface.GetSavedCommands(CurrentInterface.GetCurrentSost().PlayerNames[i],
				                                  flag);
				string parStr = 
					tempMem.GetComponent<MemoryController>().Parse();
				
				GetComponent<TGame>().GOCommandObject(CurrentInterface.GetCurrentSost().PlayerNames[i], parStr);
			}

			Dictionary<string, int[]> TempDictionary = new Dictionary<string, int[]>();
			
			
			for(int i = 0; i < CurrentInterface.GetCurrentSost().PlayerNames.Count; i++)
			{
				string[] TempArray = CurrentInterface.GetCurrentSost().PlayerQuants[i].Split(',');
				List<int> Quants = new List<int>();
				foreach(string str in TempArray)
				{
					// Empty items are skipped, so "3,,5," gives [3, 5]. Any other non-numeric item
					// throws FormatException.
					if(str == string.Empty) continue;
					Quants.Add(Int32.Parse(str));
				}
				TempDictionary.Add(CurrentInterface.GetCurrentSost().PlayerNames[i], Quants.ToArray());
			}

			GetComponent<TGame>().GetCurrentLevel().LoadCountDown(TempDictionary);

			GetComponent<TGame>().BeginStepCurrentLevel();
		}

		/// <summary>
		/// Turns a condition of at least three space-separated tokens from interface labels into
		/// internal names, joined with no spaces. "Bot.Здоровье &gt; 50" becomes "Bot.hp&gt;50",
		/// and "Bot.Дальномер.Север" becomes "Bot.ra.North". Extra tokens are ignored, an unknown
		/// property leaves only "Bot.", and a rangefinder token without a third part throws.
		/// </summary>
		public string ToRealCondition(string com)
		{
			string ret = string.Empty;
			string[]	commandsSplit = com.Split (new char[] {' '});
			
			for (int i = 0; i < 3; i ++) 
			{
				string[] split = commandsSplit [i].Split (new char[] {'.'});
				string NameObject = string.Empty;
				string CCom = string.Empty;
				if (split.Length > 1) 
				{
					NameObject = split [0];
					
					ret +=NameObject + '.';
					
					CCom = split [1];
					
					switch (CCom) 
					{
					case "Направление":
						ret += "compas";
						break;
					case "Здоровье":
						ret += "hp";
						break;
					case "Заряд":
						ret += "charge";
						break;
					case "Кристаллы":
						ret += "pick";
						break;
					case "Дальномер" :
						ret += "ra.";
						switch(split [2])
						{
						case "Север":ret += "North";break;
						case "Юг":ret += "South";break;
						case "Запад":ret += "West";break;
						case "Восток":ret += "East";break;
						case "Вверх":ret += "Top";break;
						case "Вниз":ret += "Bottom";break;
							
							
						}
						break;
					case "ЛокДальномер":
						ret += "rr.";
						switch(split [2])
						{
						case "Впереди":ret += "Forward";break;
						case "Сзади":ret += "Backward";break;
						case "Слева":ret += "Left";break;
						case "Справа":ret += "Right";break;
						}
						break;
					}
				}
				else 
				{
					ret +=split [0];
				}
			}
			return ret;
		}

		/// <summary>
		/// Hides the updater window, writes UpdateSB.bat, launches it and quits. If writing or
		/// launching the script throws, the application does not quit.
		/// </summary>
		public void UpdateSB()
		{
			GetComponent<Interface>().UpdaterWindow.SetActive(false);

			CreateUpdateBat();

			System.Diagnostics.Process.Start(Application.dataPath + "/UpdateSB.bat");

			Application.Quit();
		}

		/// <summary>
		/// Downloads the file list named by the third UpdateUrls.txt entry, and DownloadFile throws
		/// if that fails. Each list line is "relativePath url" split at a space. A line without a
		/// space throws, and so does a duplicate path on Dictionary.Add.
		/// </summary>
		void CreateUpdateBat()
		{
			System.Net.WebClient wc = new System.Net.WebClient();

			wc.DownloadFile(DownloadUpdateUrlsFile()[2], Application.dataPath + "/DownloadFiles.txt");

			if(File.Exists(Application.dataPath + "/DownloadFiles.txt"))
			{
				StreamReader sr = new StreamReader(Application.dataPath + "/DownloadFiles.txt");

				Dictionary<string, string> Pathes = new Dictionary<string, string>();

				while(!sr.EndOfStream)
				{
					string[] Split = sr.ReadLine().Split(' ');

					Pathes.Add(Split[0], Split[1]);
				}

				sr.Close();

				StreamWriter sw = new StreamWriter(Application.dataPath + "/UpdateSB.bat");

				char[] UnsafeChars = "\"&|<>^%".ToCharArray();

				foreach(KeyValuePair<string, string> Sp in Pathes)
				{
					// A pair containing a quote, &, |, <, >, ^ or % is left out, since those
					// characters have special meaning to the batch interpreter.
					if(Sp.Key.IndexOfAny(UnsafeChars) != -1 || Sp.Value.IndexOfAny(UnsafeChars) != -1) continue;

					sw.WriteLine("curl -o TORVILORBot_Data/" + Sp.Key + " " + Sp.Value);
				}

				// Makes the script window wait for a key press after the last download.
				sw.WriteLine("pause");

				sw.Close();
			}
		}


	}
}
