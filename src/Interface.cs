/*
 * Drives the game's whole user interface from one MonoBehaviour: the login and offline entry, the
 * competition and level lists, the orbiting game camera, a countdown clock, per-robot stat
 * indicators, and the memory bar where commands and loop, condition and function blocks are placed
 * into cells. Start caches scene objects and screen-derived rectangles. Button handlers such as
 * Join, OfflineMode, ChooseLevel and GameChooseLevel change state, and OnGUI polls that state and
 * the network flags on each pass to build buttons, robot entries and memory cells once, guarded by
 * flags. Per-level data lives in SostInterfaceLevels and is reached through GetCurrentSost, while
 * the TGame component on the same GameObject runs the levels. Only one robot's cells and command
 * toggles are shown at a time: ChooseRobot parks them under per-robot children of the Saver object
 * and swaps the MainMemoryController state, so Saver's children must stay in PlayerNames order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GalbeVia;

public class Interface : MonoBehaviour {
	/// <summary>
	/// SelectLevel is copied into CurrentGame.CurrentIndLevel by LoadStart, and SelectCompetions
	/// takes the id passed to ChooseCompetition. Start resets both to 0.
	/// </summary>
	public int SelectCompetions, SelectLevel;
	/// <summary>
	/// Competition names copied from CurrentGame.Net.NameEvents by OnGUI after a successful login.
	/// The array is reallocated only when it is empty, so a preset array must be at least as long
	/// as the name list.
	/// </summary>
	public string[] competionsSelectString;
	/// <summary>
	/// Level names in button order. The curIndex given to each level button is an index into this
	/// array, and GameChooseLevel and OpenLevelList read it by that index.
	/// </summary>
	public string[] levelSelectString;
	public float w, h; //Размеры окна
	public float w2, h2; //Размеры окна
	public float w3, h3; //Размеры окна
	public float w4, h4; //Размеры окна
	public float w5, h5; //Размеры окна
	public float w6, h6; //Размеры окна
	
	public Texture[] mainTexture; //Текстуры окна
	private int curMainTexture = 0;
	
	public GUISkin mainGUISkin; //GUI скин окна
	
	private bool rememberMe; //Преключатель "Запомнить меня"
	
	public List<Texture2D> commands;
	
	/// <summary>
	/// modeI is the selected row of the SelectionGrid over mode that ActionsDraw draws.
	/// </summary>
	public int modeI, selectComands;
	public List<string> ContainerCode;
	public List<int> selectContainer;
	public List<List<Texture2D>> Container;
	
	/// <summary>
	/// Sprite table for the command toggles. A command sprite with a numeric name N shows
	/// AllCommands[N]; one whose name starts with '$' shows AllCommands[16 + its last digit].
	/// </summary>
	public List<Sprite> AllCommands;
	public string[] AllCommandsString;
	
	public Texture2D ShowCommand;
	
	/// <summary>
	/// Row labels for ActionsDraw's mode grid; modeI indexes into this array.
	/// </summary>
	private string[] mode = {"Вставить", "Заменить", "Удалить"};
	
	public string[] quality = {"Минимум", "Низкая", "Средняя", "Высокая", "Улучшенная", "Максимум"};
	
	private string botName;
	
	public string[] playerKvants;
	
	public List<string> PlayerNames;
	
	/// <summary>
	/// Competition name given by Initial or InitialLevels.
	/// </summary>
	public string NameEvent;
	public int selectPlayer;
	
	/// <summary>
	/// Join fills these from the login input field and the password field passed to it, then hands
	/// both to the network login coroutine.
	/// </summary>
	public string login;
	public string password;

	/// <summary>
	/// Game view area in GUI coordinates, with the origin at the top left, set once in Start.
	/// LateUpdate tests the mouse against it to decide whether a drag may rotate the camera.
	/// </summary>
	private Rect GameWindowRect;
	/// <summary>
	/// onGameView is true while the mouse is inside GameWindowRect. canRotate latches a drag that
	/// began inside the view and drops when the left button is up.
	/// </summary>
	private bool onGameView;
	private bool canRotate;
	public float distance; 	//растояние от камеры до цели  (в данном случае до робота)
	/// <summary>
	/// Zoom limits applied to distance on every LateUpdate. Start and ChooseLevel set distanceMin
	/// to 1, while distanceMax keeps whatever value the inspector gives it.
	/// </summary>
	public float distanceMax;
	public float distanceMin;
	/// <summary>
	/// Vertical offset of the camera in its rotated local frame, included in the offset before the
	/// orbit rotation is applied.
	/// </summary>
	public float height;
	private float x;		//колличество градусов на которое мы будем поворачивать камеру по оси X
	private float y;		//колличество градусов на которое мы будем поворачивать камеру по оси Y
	private float volumeSet = 0.5f;
	
	// ----= Новое =----
	// Окно выбора уровнны 
	private Vector2 selectLevelScroll;			//Массив скрола списка уровней
	/// <summary>
	/// While true, OnGUI skips the memory-bar and kvant sections of the game window. OpenLevelList
	/// and GameChooseLevel flip it.
	/// </summary>
	private bool showSelectLevelMenu = false;	//Показывать ли меню выбора уровней
	/// <summary>
	/// When true, OnGUI filters the kvant input fields instead of building the memory bar.
	/// </summary>
	private bool showKvantMenu = false;
	public string selectedLevelName;			//Выбранный уровень

	private Texture2D blockFon;
	/// <summary>
	/// Orbit centre: LateUpdate places the camera at target plus the rotated offset.
	/// </summary>
	public Vector3 target;
	
	//переменные состояния и окон отображения
	public Windows windows;		//текущее состояние игры
	/// <summary>
	/// One SostInterface per level. Start sets the array to null, Initial or InitialLevels allocate
	/// it, and AddLevel fills a slot only while it is empty.
	/// </summary>
	public SostInterface[] SostInterfaceLevels;
	/// <summary>
	/// Selects the slot GetCurrentSost returns; AddLevel sets it.
	/// </summary>
	public int IndexCurrentSost;
	public SostInterface CurrentSost;
	
	/// <summary>
	/// TGame component on this same GameObject, fetched in Start. All level loading, resetting and
	/// stepping goes through it.
	/// </summary>
	private TGame CurrentGame;
	
	//----= Индикаторы =----
	public float[] healthBarLen; 	//Длина полосы здоровья
	public float[] ChargeBarLen;  //Длина полосы заряда
	public float[] CapacityBarLen; //Длина полосы ресурсов
	public float[] EnergyBarLen; //Длина полосы энергии
	
	/// <summary>
	/// OnGUI opens WinWindow while WIN is true, or else LoseWindow while LOSE is true. Every start,
	/// reset or level change in this class clears both.
	/// </summary>
	public bool WIN,
		LOSE;
	//----= Конец =----
	
	public bool active;
	
	/// <summary>
	/// Copied into the LoadingProgress text at the end of every OnGUI pass. OnGUI also compares it
	/// with the literal loading messages set by ChooseLevel and ChooseCompetition, so those texts
	/// must stay identical in both places.
	/// </summary>
	public string status;
	
	public GUIStyle loaderStyle;
	
	public Vector2 startLevelScroll; 
	
	public string levelTask;
	
	public GUIStyle levelTaskStyle;

	public Font testFont;	//Шрифт для GUI

	//переменные для окна помощи
	private Transform cameraTransform;
	/// <summary>
	/// Marker moved onto the current robot's DiamondPoint child on every game-window OnGUI pass.
	/// </summary>
	private Transform playerDiamondTransform;
	public Vector2 helpWindowScroll;

	//Текущаий машина записи, консоль
	private bool showHelp = false;
	private bool showSetting = false;

	/// <summary>
	/// Used as the margin of every GUI button: one pixel on the left and one at the bottom.
	/// </summary>
	private RectOffset cellsMargin;

	/// <summary>
	/// Quality level read in Start and applied again unchanged.
	/// </summary>
	private int qualityGird;	//Режим графики

	/// <summary>
	/// OnGUI sets this to true when the current robot's object is a GScout, and in that case
	/// enables that scout's camera.
	/// </summary>
	public bool showScoutCamera = false;		//Показывать ли область обзора

	/// <summary>
	/// Raw per-player values that Update parses from the robots' Properties, indexed like
	/// PlayerNames. RefreshRobotsStats writes HP, Charge, res and resE into the robot entries.
	/// </summary>
	public float[] HP;
	public float[] MaxHP;
	public float[] Charge;
	public float[] MaxCharge;
	public float[] res;
	public float[] MaxRes;
	public float[] resE;
	public float[] MaxResE;
	
	/// <summary>
	/// Level name set by ChooseLevel and passed to CurrentGame.StartGame in LoadStart.
	/// </summary>
	private string NameLevelLoad;

	/// <summary>
	/// While true, LateUpdate does not move the camera, and GameChooseLevel skips resetting the
	/// level and rebuilding its cells.
	/// </summary>
	private bool lernMod = false; //включение/выключение уч. режима

	//----= Переменные режима обучения =----
	private Vector2 lernModScrollBar; //Кординаты скрола
	private	Vector2 levelTaskScroll; //Задание на уровень(переменная скрола)
	private string LernModTitle = string.Empty; //Заголовок окна
	private bool showTaskList = false; //показываем список заданий
	public enum lernModWindows
	{
		First,
		Statistic,
		TaskToLevel,
		ChangeLevel,
		GameWindow,
		MemoryBar,
		PlayersList
	}
	public lernModWindows curLernModWindow; //текущее окно
	//----= Конец =----
	
	private bool ModeLevelLoad;
	
	public GUIStyle levelListStyle;
	/// <summary>
	/// Colour that SetCellIsolationColor paints onto a cell; SetCellLastColor later restores a
	/// colour the caller kept.
	/// </summary>
	public Color IsolationColor = Color.grey;

	/// <summary>
	/// Button prefab loaded from Resources in Start and cloned for each competition and level
	/// entry.
	/// </summary>
	private GameObject competitionAndLevelButton;
	/// <summary>
	/// For these list containers, the panel that gets shown or hidden is the container's
	/// grandparent, which is why the code toggles parent.parent.
	/// </summary>
	public Transform CompetitionList;
	public Transform LevelList;
	public Transform GameLevelList;
	public Transform LevelTaskContent;
	public Transform RobotListContent;
	/// <summary>
	/// Toggle list of commands for the displayed robot. Each child is named after its command
	/// sprite plus "UICommand", and that name is what prevents duplicates.
	/// </summary>
	public Transform MemoryCommandsList;
	/// <summary>
	/// Cells of the displayed robot. Their sibling order is the program order, and ChooseRobot
	/// moves them to and from Saver.
	/// </summary>
	public Transform MemoryCellsContent;
	/// <summary>
	/// Holds one kvant field per player, named player name + "KvantButton" + index.
	/// </summary>
	public Transform KvantContent;
	/// <summary>
	/// Status text found by name in Start; OnGUI writes status into it.
	/// </summary>
	private Text LoadingProgress;
	public Text UIKvantText;
	public Text EnergyCost;
	public Text OpenLevelListText;
	public Text SelectedLevelName;
	public GameObject WinWindow;
	public GameObject LoseWindow;
      
    private float animSpeed = 1; 

	/// <summary>
	/// Memory bar modes, kept as ints in CurMemoryMode. ChooseCurCommandInMemoryGrid treats
	/// Execution (3) as delete. It also accepts the raw values 4 to 10, for writing in place and
	/// for opening the loop, condition and function dialogs.
	/// </summary>
	public enum ModeOfWork { Add = 1, Replace = 2, Execution = 3 }
	public int CurMemoryMode = 0;
	/// <summary>
	/// Sprite that the next cell click writes. It equals NullMemoryCellCommandSprite when no
	/// command is chosen; Add then does nothing, and Replace blanks the cell.
	/// </summary>
	public Sprite CurMemoryCommand;
	/// <summary>
	/// Marker sprite for an empty cell. The memory bar compares against this exact object, not
	/// against a name.
	/// </summary>
	public Sprite NullMemoryCellCommandSprite;
    //----= forExit =----
    
	//переменные для функций связанных с характеристиками уровня
	private float Minutes;
	private float Second = 60; //из за того что таймер сразу выронит одну секунду
	/// <summary>
	/// Set once the clock reaches 0:00. Nothing in this class clears it, so the countdown stays
	/// stopped afterwards.
	/// </summary>
	private bool gameEnd;
	public Text CurTime;
    
    //----= конец =----
    
    //----= Memory Bar =----
	private bool cellIsRendered = false;
	
	/// <summary>
	/// Dialog windows for the loop, condition and function blocks. Each keeps its fields under
	/// child 0, found by names such as "first", "second", "condition", "Error" and
	/// "CommandsAmountSlider".
	/// </summary>
	public GameObject forWindow;
	public GameObject whileWindow;
	public GameObject doWhileWindow;
	public GameObject ifWindow;
	public GameObject ifElseWindow;
	public GameObject funcWindow;
	
	/// <summary>
	/// Screen-derived sizes set in Start; OnGUI uses index 0 as the GUI font size.
	/// </summary>
	private float[] optimizationScreenWH = new float[29];
	/// <summary>
	/// Cell index that a pending dialog acts on. ChooseCurCommandInMemoryGrid, ChangeLoopSize and
	/// DelLoop set it.
	/// </summary>
	private int curCellInMemoryIndex;
	/// <summary>
	/// Input field of a condition dialog that sensor and direction picks write into.
	/// CheckSensorInput sets it, so it must run before any pick.
	/// </summary>
	private InputField ChoosedInputFieldInLoop;
	/// <summary>
	/// Operator labels offered by ShowAllOperations. The chosen one becomes the condition text
	/// placed between the two operands.
	/// </summary>
	public string[] LoopOperations;
	
	public GameObject ScoutConsol;
	
	private LoopInfo curLoopObj;
	
	public Sprite forIcon;
	public Sprite whileIcon;
	public Sprite doWhileIcon;
	public Sprite ifIcon;
	public Sprite ifElseIcon;
	public Sprite funcIcon;
	
    private Color curColor;
    //----= конец =----
    
    //----= Сохранение памяти =----
    private int lastRobotIndex;
    private bool firstSaveRobotInfo = true;
    /// <summary>
    /// Found by name in Start. Its "MemoryCells" and "Commands" children each hold one child per
    /// robot, in PlayerNames order, storing the cells and command toggles of the robots not on
    /// screen.
    /// </summary>
    private Transform Saver;
    //----= конец =----
    
    private bool isBuildingRobotList = false;
    
    //----= Опитимизация для мобильных =----
    private Rect[] optimizationRect = new Rect[51];
    //----= конец =----
    
    //----= Мобильная сборка =----
    public Material curSkyBox;
    /// <summary>
    /// Its value is the timeScale restored when the game is unpaused.
    /// </summary>
    public Slider animSpeedSlider;
    //----= конец =----
    
    private bool isChangeLoopSize = false;
    
    private int funcCount = 0;
    /// <summary>
    /// Toggles for the loop and condition blocks. ShowLoop enables them from the current player's
    /// AccessControl list, where each number is an index into this array.
    /// </summary>
    public Toggle[] loops;
    /// <summary>
    /// ChooseRobot switches this on so the toggles show Replace mode after a robot change.
    /// </summary>
    public Toggle replaceToggle; //переключатель на замену
    /// <summary>
    /// Hint line that ShowLoopInfo shows and HiddenLoopInfo hides; it is red in delete mode.
    /// </summary>
    public Text LoopHelper;
    
    //---- =  Серверное хранилище = ----
    public Transform ServerListContent;
    //---- = конец = ----
    
    private bool activeGameLevelList = false;
    
    //---- = Сложность игры = ----
    public GameObject HelpLevelWindow;
    //---- = конец = ----
    
    public MemoryController MainMemoryController;
    
    /// <summary>
    /// Level index from ChooseLevel. OnGUI uses it to fetch the help text when it first builds the
    /// cells.
    /// </summary>
    public int FirstChoosedLevel;
    
    //---- = Обновление = ----
    public GameObject UpdaterWindow;
    //---- = Конец = ----
    public void LoadStart(){
		// The index must be set before StartGame so that the game starts on the chosen level.
		// ShowLoop reads GetCurrentSost, so that level's SostInterface has to be in
		// SostInterfaceLevels by the time StartGame returns. Setting windows last hands OnGUI over
		// to the game branch.
		CurrentGame.CurrentIndLevel=SelectLevel;
		CurrentGame.StartGame(NameLevelLoad);
	    ShowLoop();
		windows = Windows.winGame;
	}
	///////////////////
	//Функция просмотра
	public SostInterface GetCurrentSost(){
		return SostInterfaceLevels[IndexCurrentSost];
	}
	
    //---- =Функция добавление уровня на сцену= ----
	public void AddLevel(int IndexLevel,ref SostInterface InterfaceLevel){
		if (SostInterfaceLevels[IndexLevel] == null)
		{
			SostInterfaceLevels[IndexLevel] = InterfaceLevel;
		}
		IndexCurrentSost = IndexLevel;
		selectedLevelName = InterfaceLevel.NameLevel;
		active = true;
	}
	
	//---- = Функция инициализации размера массива и загрузка имени соревнования, на поверхность=-------
	public void Initial(string _NameEvent,int CountLevels){
		// Allocates empty slots, dropping any SostInterface held before. The count must cover
		// every index later passed to AddLevel.
		NameEvent = _NameEvent;
		SostInterfaceLevels = new SostInterface[CountLevels];
	}
	//---- = Конец = ----
	
	//---- = Функция инциализация имени всех уровней =----
	public void InitialLevels(string _NameEvent,List<string> NameLevels,List<List<string>> PlayerNames,List<List<List<int>>> NumberCell,List<List<List<int>>> _Commands)
	{
		// Allocates one slot per level name and sets active, after which Update reads stats
		// through GetCurrentSost every frame.
		NameEvent = _NameEvent;
		SostInterfaceLevels = new SostInterface[NameLevels.Count];
		active = true;
	}
	
	//===Ф-я камеры===//
	private void LateUpdate(){
		 if(windows == Windows.winGame && !showHelp && !showSetting && !lernMod){
		 	// Input.mousePosition counts y from the bottom, while GUI rectangles count from the
		 	// top, so y is flipped. Example: with Screen.height 1080, a mouse at y 1000 is tested
		 	// at y 80, near the top of the rect.
		 	if (GameWindowRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y))) {
	            onGameView = true;
	        } else {
	            onGameView = false;
	        }

	        // A drag can only start while the button is held over the game view. The release check
	        // further down ends it wherever the button is let go, so leaving the view mid-drag
	        // keeps rotating.
	        if (onGameView && Input.GetMouseButton(0)) {
	            canRotate = true;
	        }
	        if (!onGameView && Input.GetMouseButtonUp(0)) {
	            canRotate = false;
	        }

	        if (canRotate && !Input.GetMouseButton(0)) {
	            canRotate = !canRotate;
	        }
		 
			if (!activeGameLevelList)
            {
                // The scroll wheel zooms: each wheel unit changes distance by 2.
                distance -= Input.GetAxis("Mouse ScrollWheel") * 2.000000f; //вещ часть число это чувствительность скола
            }

			// The keyboard vertical axis zooms in small steps, only in frames where the wheel is
			// idle.
			if (Input.GetAxis("Mouse ScrollWheel")==0)
				distance -= Input.GetAxis("Vertical") * 0.05f;
			
			//--= Ограничиваем прокрутку в диапозоне =--//
			if(distance<distanceMin) 
				distance = distanceMin;

			if(distance>distanceMax)
				distance = distanceMax;
			
			//--= Если зажата и держится ЛКМ, то вращаем =--//
			if (canRotate && Input.GetMouseButton(0) && !activeGameLevelList) 
			{
				// Each mouse axis unit turns the camera by 0.75 degrees. x accumulates yaw and y
				// accumulates pitch, with no limits on either.
				x += Input.GetAxis("Mouse X") * 0.05f*15;
				y += Input.GetAxis("Mouse Y") * 0.05f*15;
				// Pitch is -y, so moving the mouse up tilts the camera over the target. The offset
				// (0, height, -distance) is rotated and added to target. Example: with x=0, y=0,
				// height 2, distance 10 and the target at the origin, the camera sits at (0, 2,
				// -10) facing +z.
				Quaternion rotation 	 = Quaternion.Euler(-y, x, 0);	//поворачиваем камеру в нужном направление
				Vector3 position 		 = rotation * new Vector3(0, height, -distance) + target; //устанавливам позицию камеры
		 
				cameraTransform.rotation = rotation; //применяем вращение
				cameraTransform.position = position; //применяем позицию
			}//--= Если отпустили, то останавливаемся в текущей точке =--//
			else if (!canRotate)
			{
				Quaternion rotation 	 = Quaternion.Euler(-y, x, 0);	//поворачиваем камеру в нужном направление
				Vector3 position 		 = rotation * new Vector3(0, height, -distance) + target; //устанавливам позицию камеры
		 
				cameraTransform.rotation = rotation; //применяем вращение
				cameraTransform.position = position; //применяем позицию
			}
		 }
    }

    /// <summary>
    /// Counts the level clock down and, once a level is active, refreshes every robot's stat arrays
    /// from the game objects.
    /// </summary>
    private void Update()
    {
       // Reaching 0:00 latches gameEnd before the subtraction below, so the clock stops there.
       if (Minutes == 0 && Second == 0 && !gameEnd)
       {
       		gameEnd = true;
       }

       if (!gameEnd)
       {
       		// Time.deltaTime is scaled by Time.timeScale, so the clock runs faster at higher
       		// animation speeds and stands still while paused.
       		Second -= Time.deltaTime;
       }

       // A frame can overshoot below zero; clamping to 0 lets the rollover below fire. Example:
       // Minutes 12, Second 0.01 and deltaTime 0.02 give -0.01, then 0, then Minutes 11 with
       // Second 60.
       if (Second < 0)
       {
       		Second = 0;
       }

       if (Second == 0 && Minutes != 0)
       {
       		Minutes--;
       		Second = 60;
       }

       if(Minutes < 0)
       {
       		Minutes = 0;
       }

       string SecondsText = "";
       // Whole seconds are shown truncated, with a leading zero below 10. Second 7.8 prints as
       // "07", so 5 minutes and 7.8 seconds read "5:07".
       if (Second < 10) {SecondsText = "0" + (int)Second;}else {SecondsText = "" + (int)Second;}

       CurTime.text = Minutes + ":" + SecondsText;

       // Holding Left Alt and L on the login screen calls TGame.LoadStartTest on every frame the
       // keys stay down.
       if(Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.L) && windows == Windows.winLogin)
       {
            GetComponent<TGame>().LoadStartTest();
       }

		if(active)
		{
			// The arrays are rebuilt every frame with one entry per player, so their indices
			// always follow the current PlayerNames order.
			HP = new float[GetCurrentSost().PlayerNames.Count];
			MaxHP = new float[GetCurrentSost().PlayerNames.Count];
			healthBarLen = new float[GetCurrentSost().PlayerNames.Count];
			
			Charge = new float[GetCurrentSost().PlayerNames.Count];
			MaxCharge = new float[GetCurrentSost().PlayerNames.Count];
			ChargeBarLen = new float[GetCurrentSost().PlayerNames.Count];

			res = new float[GetCurrentSost().PlayerNames.Count];
			MaxRes = new float[GetCurrentSost().PlayerNames.Count];
			CapacityBarLen = new float[GetCurrentSost().PlayerNames.Count];

			resE = new float[GetCurrentSost().PlayerNames.Count];
			MaxResE = new float[GetCurrentSost().PlayerNames.Count];
			EnergyBarLen = new float[GetCurrentSost().PlayerNames.Count];
			
			//загоняем уже в массивы наи-что
			for(int i = 0; i < GetCurrentSost().PlayerNames.Count; i++)
			{
				string tmpName = GetCurrentSost().PlayerNames[i];
				// Each value is parsed with int.Parse from the robot's Properties. A missing key
				// throws KeyNotFoundException, and non-integer text throws FormatException. The
				// ratios use float division, so a zero maximum gives Infinity or NaN instead of an
				// exception.
				HP[i] = int.Parse(((TPlayer)CurrentGame.Levels[CurrentGame.CurrentIndLevel].ArrayObject[tmpName]).Properties["HP"]);
				MaxHP[i] = int.Parse(((TPlayer)CurrentGame.Levels[CurrentGame.CurrentIndLevel].ArrayObject[tmpName]).Properties["MaxHP"]);
				healthBarLen[i] = HP[i] / MaxHP[i];

				Charge[i] = int.Parse(((TPlayer)CurrentGame.Levels[CurrentGame.CurrentIndLevel].ArrayObject[tmpName]).Properties["Charge"]);
				MaxCharge[i] = int.Parse(((TPlayer)CurrentGame.Levels[CurrentGame.CurrentIndLevel].ArrayObject[tmpName]).Properties["MaxCharge"]);
				ChargeBarLen[i] = Charge[i] / MaxCharge[i];
				// Capacity is read only for robots flagged in ActiveResCapacity. The fallback key
				// differs from the first one in its letter C, which is Cyrillic in the fallback,
				// so either spelling in Properties works.
				if (GetCurrentSost().ActiveResCapacity[GetCurrentSost().PlayerNames[i]])
				{
					string tmpInfo = string.Empty;
					if (!((TPlayer)CurrentGame.Levels[CurrentGame.CurrentIndLevel].ArrayObject[tmpName]).Properties.TryGetValue("CurrentCapacity", out tmpInfo))
					{
						tmpInfo = ((TPlayer)CurrentGame.Levels[CurrentGame.CurrentIndLevel].ArrayObject[tmpName]).Properties["CurrentСapacity"];
					}
					res[i] = int.Parse(tmpInfo);
					
					tmpInfo = string.Empty;
					if (!((TPlayer)CurrentGame.Levels[CurrentGame.CurrentIndLevel].ArrayObject[tmpName]).Properties.TryGetValue("MaxCurrentCapacity", out tmpInfo))
					{
						tmpInfo = ((TPlayer)CurrentGame.Levels[CurrentGame.CurrentIndLevel].ArrayObject[tmpName]).Properties["MaxCurrentСapacity"];
					}
					
					MaxRes[i] = int.Parse(tmpInfo);
					CapacityBarLen[i] = res[i] / MaxRes[i];
				}
				// Energy bars read the same capacity property pair, using only the spelling with
				// the Cyrillic letter.
				if (GetCurrentSost().ActiveEnergyCapacity[GetCurrentSost().PlayerNames[i]])
				{
					resE[i] = int.Parse(((TPlayer)CurrentGame.Levels[CurrentGame.CurrentIndLevel].ArrayObject[tmpName]).Properties["CurrentСapacity"]);
					MaxResE[i] = int.Parse(((TPlayer)CurrentGame.Levels[CurrentGame.CurrentIndLevel].ArrayObject[tmpName]).Properties["MaxCurrentСapacity"]);
					EnergyBarLen[i] = resE[i] / MaxResE[i];
				}
			}
		}
    }

    /// <summary>
    /// Caches scene objects, computes every screen-based layout value, lists the local level names
    /// and opens the login window. GameObject.Find sees only active objects, so LoadingProgress,
    /// Player Diamond and Saver must be active when Start runs.
    /// </summary>
    public void Start()
    {
        LoadingProgress = GameObject.Find("LoadingProgress").GetComponent<Text>();

        cameraTransform = Camera.main.transform;
        playerDiamondTransform = GameObject.Find("Player Diamond").transform;
        // Example: on 1920×1080 the rect is x 0, y 135, width about 1109.8, height about 812.
        GameWindowRect 	 = new Rect(0, Screen.height/8f,  Screen.width/1.73f, Screen.height/1.33f);
		
		SelectCompetions = 0;
		SelectLevel = 0;
		active = false;
		CurrentGame = GetComponent<TGame>();
		blockFon = Resources.Load("BlockFon") as Texture2D;
		selectPlayer = 0;

		distance = 10.0f;
		distanceMin = 1f;
		
		WIN = false;
		LOSE = false;
		
		ModeLevelLoad = false;
		
		// Reads the current quality level and applies it again, so quality does not change.
		qualityGird = QualitySettings.GetQualityLevel();
		QualitySettings.SetQualityLevel(qualityGird);

		// The array is sized only when empty. A non-empty preset array must be at least
		// NLevels.Count long for the loop below.
		if(levelSelectString.Length==0){
			levelSelectString = new string[CurrentGame.NLevels.Count];
		}
		
		for(int i=0;i<CurrentGame.NLevels.Count;i++){
			levelSelectString[i] = CurrentGame.NLevels[i];
		}
		
		windows = Windows.winLogin;

		// Stays null until Initial or InitialLevels allocates it, so GetCurrentSost cannot be used
		// before then.
		SostInterfaceLevels = null;
		
		
        //---------------------
		//начало отсчета кординат и указания размеров

        //Начало координат
		optimizationRect[0] = new Rect(0, 0, Screen.width, Screen.height);
		
        //Лого
		optimizationRect[1] = new Rect(Screen.width-Screen.width/4, Screen.height-Screen.height/30, Screen.width/4, Screen.height/30);
        //Окно входа во внутреннею сеть
		optimizationRect[2] = new Rect(
					Screen.width/3, 	  
					(Screen.height-Screen.height/2.14f)/2,
					Screen.width/2, 	
					Screen.height/2.14f);
		optimizationRect[3] = new Rect(Screen.width/3, Screen.height/3.28f, Screen.width/2, Screen.height/2.25f);
		
		//Окно списка уровней
		optimizationRect[4] = new Rect(
					Screen.width/2.31f,
					Screen.height/15.3f, 
					Screen.width/2, 
					Screen.height/5);
        //Список игроков
		optimizationRect[5] = new Rect(Screen.width/25.77f, Screen.height/13.84f, Screen.width/4.4f, Screen.height/2);
		
		//Окно выбора сервера
		optimizationRect[6] = new Rect(
					Screen.width/3, 	  
					(Screen.height-Screen.height/3)/2, 	
					Screen.width/2, 		
					Screen.height/2.08f);
		optimizationRect[7] = new Rect(Screen.width/3, Screen.height/2.75f, Screen.width/2, Screen.height/2.25f);
		
		//Левая верхняя область
		//Начало координат
		optimizationRect[8] = new Rect(Screen.width/3.2f, Screen.height/1.73f, Screen.width/3.75f, Screen.height/30f);		
		//Кнопка выбора уровня
		optimizationRect[9] = new Rect(Screen.width/2.76f, Screen.height/1.73f, Screen.width/4.82f, Screen.height/24.37f);	
		//Затраты     
		optimizationRect[10] = new Rect(Screen.width/3.03f, Screen.height/1.61f, Screen.width/3.9f, Screen.height/150f);
		//Квант
		optimizationRect[11] = new Rect(Screen.width/3.08f, Screen.height/1.59f, Screen.width/150f, Screen.height/3.9f);		
		//Окно выбора уровня
		optimizationRect[12] = new Rect((Screen.width/1.725f-Screen.width/2.5f)/2, Screen.height/4.11f,  Screen.width/2.5f, Screen.height/14f);	
		optimizationRect[13] = new Rect(0, 0, Screen.width, Screen.height/8);	
		//Окно выбора уровня 2
		optimizationRect[14] = new Rect((Screen.width/1.725f-Screen.width/2.5f)/2, Screen.height/3.67f,  Screen.width/2.5f, Screen.height/30);
		
		//Нижняя левая область 
		//Начало координат
		optimizationRect[15] = new Rect(
			Screen.width-Screen.width/2.38f,	
			Screen.height-Screen.height/1.14f, 
			Screen.width/2.38f, 		
			Screen.height/1.14f);		
		optimizationRect[16] = new Rect(
			0,	
			Screen.height-Screen.height/7.99f, 
			Screen.width/1.72f, 		
			Screen.height/7.99f);
		// Robot list area used by OnGUI. On 1920×1080 it is x 0, y 945, width about 1115.6, height
		// 135.
		optimizationRect[17] = new Rect(0,	Screen.height-Screen.height/8, 
			Screen.width/1.721f, 		
			Screen.height/8);
		//GameWindow и DiamondView
		//Левая область
		optimizationRect[18] = new Rect(
			Screen.width-Screen.width/2.38f, 
			Screen.height/7.96f,		
			Screen.width/2.38f, 		
			Screen.height/8.10f);
			
		//Правая область
		//MemoryBar
		optimizationRect[19] = new Rect(
			Screen.width/1.72f,	
			Screen.height/3.99f, 
			Screen.width/14.36f, 		
			Screen.height/1.34f);
		//Список доступных команд
		optimizationRect[20] = new Rect(
			Screen.width/1.72f,	
			Screen.height/3.50f, 
			Screen.width/14.36f, 		
			Screen.height/1.41f);
		//Начало координат
		optimizationRect[21] = new Rect(
			Screen.width/1.53f, 
			Screen.height/3.99f,	
			Screen.width/4, 		
			Screen.height/30.36f);		
		// Memory area used by OnGUI. On 1920×1080 it is x about 1254.9, y about 308.6, width 480,
		// height about 768.1.
		optimizationRect[22] = new Rect(
			Screen.width/1.53f,	
			Screen.height/3.50f, 
			Screen.width/4f, 		
			Screen.height/1.406f);
		optimizationRect[23] = new Rect(
			0, 
			0,
			Screen.width/3.67f,
			Screen.height/1.4f);	
		
		// Окно условий победы 1
		optimizationRect[24] = new Rect(
			0, 
			Screen.height/250,
			Screen.width/2.83f, 
			Screen.height/1.406f*0.5f);
		// Окно условий победы 2
		optimizationRect[25] = new Rect(
			0, 
			Screen.height/2.77f,
			Screen.width/2.83f, 
			Screen.height/5.6f);
		// Окно условий победы 3
		optimizationRect[26] = new Rect(
			0, 
			Screen.height/1.86f,
			Screen.width/2.83f, 
			Screen.height/5.6f);
		
		// Переходим на верхнию правую доступную область
		optimizationRect[27] = new Rect(
			Screen.width-Screen.width/10.5f, 
			Screen.height/3.99f,
			Screen.width/10.5f, 		
			Screen.height/1.34f);
        //Переключатели памяти
		optimizationRect[28] = new Rect(
			Screen.width-Screen.width/10.5f, 	
			Screen.height/3.50f,
			Screen.width/10.5f, 		
			Screen.height/1.41f);
		//Переключатели циклов
		optimizationRect[29] = new Rect(
			Screen.width-Screen.width/10.5f, 	
			Screen.height/1.74f,
			Screen.width/10.5f, 		
			Screen.height/5.51f);
		optimizationRect[30] = new Rect(
			Screen.width-Screen.width/10.5f, 	
			Screen.height/1.325f, 
			Screen.width/10.5f, 		
			Screen.height/5.51f);
		optimizationRect[31] = new Rect(
			Screen.width-Screen.width/10.5f, 	
			Screen.height/1.088f,
			Screen.width/10.5f, 		
			Screen.height/5.51f);
        //------------
		// Переходим на верхнию правую область
		//Начало координат
		optimizationRect[32] = new Rect(
			Screen.width-Screen.width/2.38f, 
			Screen.height/4,			
			Screen.width/2.38f, 		
			Screen.height/30.00f);		
		optimizationRect[33] = new Rect(
			Screen.width-Screen.width/2.38f, 
			Screen.height/3.50f,		
			Screen.width/2.38f, 		
			Screen.height/1.407f);
        //Инфа о роботе
		optimizationRect[34] = new Rect(
			Screen.width-Screen.width/2.38f, 
			Screen.height/3.50f,		
			Screen.width/2.38f, 		
			Screen.height/1.34f);
        //Команды о робота
		optimizationRect[35] = new Rect(
			Screen.width-Screen.width/2.38f, 	
			0, 
			Screen.width/2.38f, 		
			Screen.height/30);		
		optimizationRect[36] = new Rect(
			Screen.width-Screen.width/2.38f, 
			Screen.height/28.02f,		
			Screen.width/2.38f,		
			Screen.height);
        //Окно уровней
		optimizationRect[37] = new Rect(
			0, 
			Screen.height/33.83f,
			Screen.width/2.38f, 
			Screen.height/1.07f);
			
//---------------------------------------
		//Лого для окна редактора
		optimizationRect[38] = new Rect(0, 0, Screen.width*0.25f, Screen.height/8);		
		optimizationRect[39] = new Rect(Screen.width/3.99f, 0, Screen.width*0.326f, Screen.height/8);	
		optimizationRect[40] = new Rect(Screen.width/3.99f, Screen.height/36.85f, Screen.width*0.326f, Screen.height/10.3f);	
		optimizationRect[41] = new Rect(0, Screen.height/38.83f, Screen.width*0.25f, Screen.height/10.07f);
//---------------------------------------

		//Затраты и НайтройкиУровня
		optimizationRect[42] = new Rect(0, Screen.height/7.95f, Screen.width/1.73f, Screen.height/1.34f);
		
		//Тоже самое для режима солонанота
	    optimizationRect[43] = new Rect(0, Screen.height/6.39f, Screen.width/1.73f, Screen.height/1.34f);
	    
	    optimizationRect[44] = new Rect((Screen.width - Screen.width / 2)/2, Screen.height - Screen.height / 5, Screen.width/2, Screen.height/5);
	    optimizationRect[45] = new Rect(Screen.width/3.99f, 0, Screen.width*0.326f, Screen.height/30);	
	    optimizationRect[46] = new Rect(Screen.width/3.99f, Screen.height/10.5f, Screen.width*0.326f, Screen.height/30);	
	    optimizationRect[47] = new Rect(Screen.width-Screen.width/2.38f, 0, Screen.width/2.38f, Screen.height/22);		
		optimizationRect[48] = new Rect(Screen.width-Screen.width/2.38f, Screen.height/30, Screen.width/2.38f, Screen.height);
		optimizationRect[49] = new Rect(Screen.width-Screen.width/2.38f, Screen.height/30, Screen.width/2.38f, Screen.height);
		optimizationRect[50] = new Rect(Screen.width/1.725f, 0, Screen.width*0.42f, Screen.height/8);
		
		//---------------------

		//Отступы между кнопками. Смещения по вертикали и горизонтали
		cellsMargin = new RectOffset(1, 0, 0, 1);
		
		//Оптимизированные размеры
		optimizationScreenWH[0] = Screen.height/27;
		optimizationScreenWH[1] = Screen.height/28.11f;
		optimizationScreenWH[2] = Screen.width/6.89f;
		optimizationScreenWH[3] = Screen.height/35.5f * 3;
		optimizationScreenWH[4] = Screen.width/7.13f;
		optimizationScreenWH[5] = Screen.height/59;
		optimizationScreenWH[6] = Screen.height/6;
		optimizationScreenWH[7] = Screen.width/8;
		optimizationScreenWH[8] = Screen.width/22.36f;
		optimizationScreenWH[9] = Screen.width/5;
		optimizationScreenWH[10] = Screen.height/3;
		optimizationScreenWH[11] = Screen.width/5;
		optimizationScreenWH[12] = Screen.width/4;
		optimizationScreenWH[13] = Screen.width/37.44f;
		optimizationScreenWH[14] = Screen.width/2.7f;
		optimizationScreenWH[15] = Screen.height/1.075f;
		optimizationScreenWH[16] = Screen.width/1.43f;
		optimizationScreenWH[17] = Screen.height/28;
		optimizationScreenWH[18] = Screen.height/36.3f;
		optimizationScreenWH[19] = Screen.height/1.48f;
		optimizationScreenWH[20] = Screen.height/2.85f;
		optimizationScreenWH[21] = Screen.height/16.9f;
		optimizationScreenWH[22] = Screen.width/14.78f;
		optimizationScreenWH[23] = Screen.width/6.95f;
		optimizationScreenWH[24] = Screen.height/30;
		optimizationScreenWH[25] = Screen.width/10;
		optimizationScreenWH[26] = Screen.height/10;
		optimizationScreenWH[27] = Screen.height/4.75f;
		optimizationScreenWH[28] = Screen.height/1.4f;
		
		//---------------------
		
		competitionAndLevelButton = Resources.Load("CompetitionAndLevelButton") as GameObject;
		// Starts in Replace mode. The call also hides and clears every loop dialog, so those
		// window fields and LoopHelper must be assigned before Start.
		ChangeCurMemoryMode((int)ModeOfWork.Replace);

		CurMemoryCommand = NullMemoryCellCommandSprite;
		
		// The clock starts at 59:60 and reaches 0:00 after about 60 minutes of scaled time: 59
		// rollovers of 60 seconds each, plus the last 60 seconds.
		Minutes = 59;
		Second = 60;
		
		Saver = GameObject.Find("Saver").transform;
    }
    
    //Перемещение по меню 
	//Загрузка локальных уровней
	private void StartLocalLevels()
	{
		// Loads the local levels, swaps the competition panel for the level panel, adds one button
		// per level and hides the main menu controls. Index i on each button matches both
		// levelSelectString and CurrentGame.NLevels.
		CurrentGame.LoadLevelsGame(TypeLoadGameMode.Locale, string.Empty);
		
		if(levelSelectString.Length==0)
		{
			levelSelectString = new string[CurrentGame.NLevels.Count];
		}
		
		CompetitionList.transform.parent.transform.parent.gameObject.SetActive(false);
		LevelList.transform.parent.transform.parent.gameObject.SetActive(true);
		
		for(int i=0;i<CurrentGame.NLevels.Count;i++){
			levelSelectString[i] = CurrentGame.NLevels[i];
			GameObject button = Instantiate(competitionAndLevelButton, transform.position, Quaternion.identity) as GameObject;
			button.gameObject.transform.SetParent(LevelList.transform);
			button.transform.FindChild("Text").GetComponent<Text>().text = levelSelectString[i];
			button.GetComponent<CompetitionAndLevelButtonSettings>().curIndex = i;
			button.GetComponent<CompetitionAndLevelButtonSettings>().ChooseLevel();
		}
		
		// GameObject.Find returns only active objects, so these lines expect the login controls to
		// still be shown. Once they are hidden, a second call would get null and throw.
		GameObject.Find("MainButtonsFon").SetActive(false);
		GameObject.Find("ChooseServer").SetActive(false);
		
		GameObject.Find("Canvas").transform.FindChild("MainMenu").transform.FindChild("Settings").gameObject.SetActive(false);
	    GameObject.Find("Canvas").transform.FindChild("MainMenu").transform.FindChild("AskForHelp").gameObject.SetActive(false);
	    
	    if(showSetting){showSetting = false;}
		
		// Only the last assignment counts, because OnGUI reads windows later; the result is the
		// level list window.
		windows=Windows.winSelectEvents;
		status="Вход выполнен успешно";
		windows=Windows.winSelectLevels;
	}
	
	/// <summary>
	/// Toggles a panel. Opening Settings clears the help and scout flags, opening GameHelp clears
	/// the settings and scout flags, and closing either clears its own flag.
	/// </summary>
	public void ShowOrHiddenElem(GameObject elem)
	{
	    if (!elem.activeInHierarchy)
	    {
		    if (elem.gameObject.name == "Settings")
		    {
		        showScoutCamera = false;
		        showHelp = false;
		    }
		    else if (elem.name == "GameHelp")
		    {
		        showScoutCamera = false;
		        showSetting = false;
		    }
		}
	    else if (elem.activeInHierarchy)
	    {
		    if (elem.gameObject.name == "GameHelp")
		    {
		        showHelp = false;
		    }
		    else if (elem.name == "Settings")
		    {
		        showSetting = false;
		    }
		}
		elem.SetActive(!elem.activeInHierarchy);
	}	
	
	public void OpenUrl(string url)
	{
		Application.OpenURL(url);
	}
	
	public void Join(InputField passwordUI)
	{
		// The login field is found by name, so it must be active.
		login    = GameObject.Find("LoginInputField").GetComponent<InputField>().text;
		password = passwordUI.text;

		CurrentGame.TypeLoad = TypeLoadGameMode.Net;
		CurrentGame.Net.textError=string.Empty;

		status="Вход в игру...";

		// Stops any coroutine this component started, such as an earlier login, before the new
		// login runs. No result comes back here: OnGUI polls CurrentGame.Net.CheckListSuccess and
		// textError on each pass.
		StopAllCoroutines();
		CurrentGame.Net.Start();
		StartCoroutine(CurrentGame.Net.LoginInSystem(login,password));
	}
	
	public void OfflineMode()
	{
		showSetting = false;

	    // The local load type and a cleared error must be in place before StartLocalLevels loads
	    // the levels.
	    CurrentGame.TypeLoad = TypeLoadGameMode.Locale;
	    CurrentGame.Net.textError = string.Empty;

		StartLocalLevels();
		ModeLevelLoad = true;
	}
	
	public void ExitGame()
	{
	    Application.Quit();
	}
	
	public void SetQuality(int qualityLevel)
	{
	    QualitySettings.SetQualityLevel(qualityLevel);
	}

    public void SetVolume(Slider volumeSlider)
    {
        // Uses the AudioSource on this GameObject.
        GetComponent<AudioSource>().volume = volumeSlider.value;
    }

    public void SetAnimSpeed(Slider animSpeedSlider)
    {
		// timeScale also scales Time.deltaTime, so this changes the speed of the level clock in
		// Update as well as the animations.
		Time.timeScale = animSpeedSlider.value;
        Debug.Log(animSpeedSlider.value);
    }
	
	public void ChooseCompetition(int id)
	{
		// OnGUI picks up the coroutine's result in its winSelectEvents branch once Net.LoadSuccess
		// turns true.
		CurrentGame.Net.textError = string.Empty;
		status="Загрузка списка уровней...";
		SelectCompetions = id;
		
		StartCoroutine(CurrentGame.Net.SelectEvents(id));
	}
	
	public void ChooseLevel(int id)
	{
		status="Загрузка уровня...";
        // The id indexes CurrentGame.NLevels. The camera zoom is reset before the level starts.
        NameLevelLoad = CurrentGame.NLevels[id];
        SelectedLevelName.text = CurrentGame.NLevels[id];
        distance = 10.0f;
        distanceMin = 1f;
        FirstChoosedLevel = id;
        
		LoadStart();
	}
	
	/// <summary>
	/// Tears down the previous level's UI, switches the game to level id, rebuilds the current
	/// robot's cells and seeds its memory controller. OnGUI then rebuilds the robots and commands
	/// on its next pass.
	/// </summary>
	public void GameChooseLevel(int id)
	{
	    // Destroy is deferred to the end of the frame, so destroying children while iterating over
	    // them works here.
	    foreach(Transform child in LevelTaskContent)
	    {
	        Destroy(child.gameObject);
	    }
	    
	    foreach(Transform child in MemoryCommandsList)
	    {
	        Destroy(child.gameObject);
	    }

	    foreach(Transform child in MemoryCellsContent)
	    {
	        Destroy(child.gameObject);
	    }

	    foreach(Transform child in RobotListContent)
	    {
	        // These entries are hidden as well as destroyed because GameObject.Find skips inactive
	        // objects. RefreshRobotsStats below runs in this same frame and must not find them.
	        child.gameObject.SetActive(false);
	        Destroy(child.gameObject);
	    }
	    
	    foreach(Transform child in Saver.FindChild("MemoryCells").transform)
	    {
	        Destroy(child.gameObject);
	    }

	    foreach (Transform child in Saver.FindChild("Commands"))
	    {
	    	Destroy(child.gameObject);
	    } 

	    // Each child is moved out before Destroy. Destroyed objects stay under their parent until
	    // the frame ends, so otherwise GetChild(0) would return the same child every time.
	    int childrenCount = KvantContent.transform.childCount;
	    for(int i = 0; i < childrenCount; i++)
	    {
			GameObject child = KvantContent.GetChild(0).gameObject;
	        child.transform.SetParent(gameObject.transform);
	        Destroy(child);
		}
		
		CurMemoryCommand = NullMemoryCellCommandSprite;
	
	    if (!lernMod) {
	        // Flips the list label; UINextLevel overrides it afterwards.
	        if (OpenLevelListText.text == "Открыть список уровней") {
	            OpenLevelListText.text = "Закрыть список уровней";
	        } else {
	            OpenLevelListText.text = "Открыть список уровней";
	        }
	        
	        showScoutCamera = false;
	        WIN = false;
	        LOSE = false;
	        showTaskList = false;
	        
	        // The old level is reset before switching by name. levelSelectString[id] must name a
	        // level that TGame knows.
	        CurrentGame.ResetLevel();
	        selectedLevelName = levelSelectString[id];
	        CurrentGame.SwitchingLevel(selectedLevelName);

	        Debug.Log("Выбрал уровень: " + levelSelectString[id]);
	        string CurPlayerName = GetCurrentSost().CurrentPlayer;
	        int maxCellAmount = GetCurrentSost().getMaxCellPlayer(CurPlayerName);

	        // Creates one grey empty cell per memory slot of the current player. Names carry the
	        // sibling index, e.g. "UICellsCommand 3".
	        for (int j = 0; j < maxCellAmount; j++) {
	            GameObject tempCell = Instantiate(Resources.Load("CellCommand"), transform.position, transform.rotation) as GameObject;
	            tempCell.transform.SetParent(MemoryCellsContent.transform);

	            tempCell.transform.FindChild("main").GetComponent<Image>().color = Color.grey;
		    	tempCell.name = "UICellsCommand " + tempCell.transform.GetSiblingIndex();
	        }
	        
	        MainMemoryController.Initial(maxCellAmount);
	        // The controller starts with a single Function design at position 0, of length 1, with
	        // text "0". FirstSaveRobotCommandsAndCells gives each stored robot controller the same
	        // seed.
	        MainMemoryController.Add(MemoryController.TypeDesigns.Function, 0, 1, "0");

	        showSelectLevelMenu = !showSelectLevelMenu;
	        showKvantMenu = false;

	        GameLevelList.transform.parent.transform.parent.gameObject.SetActive(false);

	        SelectedLevelName.text = selectedLevelName;
	        for (int i = 0; i < GetCurrentSost().PlayerNames.Count; i++) {
	            // Function counters for all robots restart at zero for the new level.
	            GetCurrentSost().CountFunction[GetCurrentSost().PlayerNames[i]] = 0;
	        }
	    }
	    
	    // With the robot list flag cleared, the next OnGUI pass rebuilds the robot entries, the
	    // Saver holders and their stored copies. lastRobotIndex returns to 0, so ChooseRobot's
	    // next swap starts from the first Saver child.
	    isBuildingRobotList = false;
	    lastRobotIndex = 0;
	    ShowLoop();
	    
	    RefreshRobotsStats();
	    
	    activeGameLevelList = false;
	    
	    // Help text for the level, shown only when there is some.
	    string text = CurrentGame.getSTR(id);
	    if(!string.IsNullOrEmpty(text) && text != string.Empty)
        {
            FillLevelHelpWindow(text);
        }
	}

	// Переход на такущую поверхность
	public void UINextLevel() {
		// Проверяем можно ли перейти или еще нельзя
		Debug.LogError(CurrentGame.CurrentIndLevel+1);
		Debug.LogError(CurrentGame.NameToId.Count);
		// Moves on only when a next index exists: with 3 levels and CurrentIndLevel 2, the check 3
		// < 3 fails and nothing happens. The menu flag is set false here, GameChooseLevel flips it
		// to true, and the last flip in this block turns it back, so the list ends closed with its
		// label reading "open".
		if (CurrentGame.CurrentIndLevel + 1 < CurrentGame.NameToId.Count) {
			Debug.Log("1");
			showScoutCamera = false;
			WIN = false;
			LOSE = false;
			showTaskList = false;
			showKvantMenu=false;
			showSelectLevelMenu=false;
			
			GameChooseLevel(CurrentGame.CurrentIndLevel + 1);
			OpenLevelListText.text = "Открыть список уровней";
			showSelectLevelMenu = !showSelectLevelMenu;
		}
		
	}
	
	//Функция сброса уровня
	public void UIResetLevel()
	{
		// Also hides the scout console and clears the win and lose flags.
		CurrentGame.ResetLevel();
        ShowScoutConsolAfterReset();
        
        LOSE=false;
        WIN=false;
	}
	
	//Функция переключатель списка уровней
	public void OpenLevelList()
	{
		// Each call resets the level, whether the list is opening or closing.
		if(OpenLevelListText.text=="Открыть список уровней"){OpenLevelListText.text = "Закрыть список уровней";}else{OpenLevelListText.text = "Открыть список уровней";}
        showSelectLevelMenu = !showSelectLevelMenu;
        
        activeGameLevelList = !activeGameLevelList;
        
        //Сбрасываем уровень
        CurrentGame.ResetLevel();
        
        if(showSelectLevelMenu)
        {
	        for(int i=0;i<levelSelectString.Length;i++){
                // Buttons are named after their level, so reopening the list never adds a button
                // twice. Two levels with the same name would share one button.
                if(!GameLevelList.FindChild(levelSelectString[i] + "UIButton"))
                {
                    GameObject button = Instantiate(Resources.Load("CompetitionAndLevelButton"), transform.position, transform.rotation) as GameObject;
                    button.name = levelSelectString[i] + "UIButton";
                    button.gameObject.transform.SetParent(GameLevelList.transform);
                    button.transform.FindChild("Text").GetComponent<Text>().text = levelSelectString[i];
                    button.GetComponent<CompetitionAndLevelButtonSettings>().curIndex = i;
                    button.GetComponent<CompetitionAndLevelButtonSettings>().GameChooseLevel();
			    }
			}
        }
        
	}
	
	/// <summary>
	/// Switching robots swaps the whole memory bar. Clicking the robot already shown does nothing.
	/// </summary>
	public void ChooseRobot(int index)
	{
	    if(index != lastRobotIndex)
	    {
		    CurMemoryCommand = NullMemoryCellCommandSprite;
	         
			//Сохраним количество свободных ячеек для тек-го героя
            GetCurrentSost().FreeCellPlayers[lastRobotIndex] = MainMemoryController.free_cell_amount;
		    
		    //Получим количество свободных ячеек для выбраного героя, чтобы работать с MainMemoryController.free_cell_amount
		    MainMemoryController.free_cell_amount = GetCurrentSost().FreeCellPlayers[index];
		    
	        MemoryController lastSaved = Saver.FindChild("MemoryCells").GetChild(lastRobotIndex).GetComponent<MemoryController>();
	        MemoryController chosenSaved = Saver.FindChild("MemoryCells").GetChild(index).GetComponent<MemoryController>();
	        // Order matters here. The main controller's designs go to the outgoing robot's store
	        // before the incoming robot's store is loaded into the controller; swapping the two
	        // steps would lose the outgoing robot's program.
	        lastSaved.ListDictionaryDesigns = MainMemoryController.ListDictionaryDesigns;
	        lastSaved.CountFunction = MainMemoryController.CountFunction;
	        MainMemoryController.ListDictionaryDesigns = chosenSaved.ListDictionaryDesigns;
	        MainMemoryController.CountFunction = chosenSaved.CountFunction;
		
	        // The stored copy for the outgoing robot is out of date, because its cells have been
	        // live on screen, so it is discarded first. Children are moved out before Destroy for
	        // the same reason as in GameChooseLevel.
	        int maxCount = Saver.FindChild("MemoryCells").GetChild(lastRobotIndex).childCount;
	        for(int i  = 0; i < maxCount; i++)
	        {
	            GameObject child = Saver.FindChild("MemoryCells").GetChild(lastRobotIndex).GetChild(0).gameObject;
				child.transform.SetParent(gameObject.transform);
        		Destroy(child);
	        }
	        
	        int childrenCount = MemoryCellsContent.childCount;
	        for(int i  = 0; i < childrenCount; i++)
	        {
				// Moving child 0 repeatedly transfers all cells in order, so the stored sequence
				// keeps the program order.
				MemoryCellsContent.GetChild(0).SetParent(Saver.FindChild("MemoryCells").GetChild(lastRobotIndex).transform);
	        }
	     
	        
	        maxCount = Saver.FindChild("MemoryCells").GetChild(index).childCount;
	        for(int i  = 0; i < maxCount; i++)
	        {
	            // The incoming robot's stored cells become the visible ones, again in order.
	            Saver.FindChild("MemoryCells").GetChild(index).GetChild(0).SetParent(MemoryCellsContent);
	        }
	        
	        
	        maxCount = Saver.FindChild("Commands").GetChild(lastRobotIndex).childCount;
	        for(int i = 0; i < maxCount; i++)
	        {
				GameObject child = Saver.FindChild("Commands").GetChild(lastRobotIndex).GetChild(0).gameObject;
				child.transform.SetParent(gameObject.transform);
        		Destroy(child);
	        }
	        
	        childrenCount = MemoryCommandsList.childCount;
	        for(int i  = 0; i < childrenCount; i++)
	        {
				// Stored toggles leave the ToggleGroup so they do not count toward the visible
				// group's one-toggle-on rule; restored toggles rejoin it.
				MemoryCommandsList.GetChild(0).GetComponent<Toggle>().group = null;
				MemoryCommandsList.GetChild(0).SetParent(Saver.FindChild("Commands").GetChild(lastRobotIndex).transform);
	        }
	        
	        maxCount =  Saver.FindChild("Commands").GetChild(index).childCount;
	        for(int i = 0; i < maxCount; i++)
	        {
	        	Saver.FindChild("Commands").GetChild(index).GetChild(0).GetComponent<Toggle>().group = MemoryCommandsList.GetComponent<ToggleGroup>();
	            Saver.FindChild("Commands").GetChild(index).GetChild(0).SetParent(MemoryCommandsList);
	        }
	    
	        // SetIndexPlayer runs before ShowLoop, which reads GetCurrentSost().CurrentPlayer.
	        SostInterfaceLevels[IndexCurrentSost].SetIndexPlayer(index);
		    lastRobotIndex = index;
		    ShowLoop();
		    
		    CurMemoryMode = (int)ModeOfWork.Replace;
		    replaceToggle.isOn = true;
	    }
	}

	public void ChooseCurCommand(int index, Image command)
	{
	    // Stores the command index per player in the SostInterface and keeps the sprite for the
	    // next cell click.
	    GetCurrentSost().SelectCommand[GetCurrentSost().IndexCurrentPlayer] = index;
	    CurMemoryCommand = command.sprite;
	}

	//функциии подсказки
	public void ShowAllSensors(Transform sensorsContent)
	{
	    foreach(Transform child in sensorsContent)
	    {
	        Destroy(child.gameObject);
	    }
	    
	    List<TypeSensors> lts = CurrentGame.GetTypeSensorsPlayer(GetCurrentSost().CurrentPlayer);
        string senName = string.Empty;
	    for(int i = 0; i < lts.Count; i++)
	    {
	        switch (lts[i])
            {
                case TypeSensors.SAtributeEnergy:
                    senName = "Заряд";
                    break;
                    
                case TypeSensors.SAtributeHealth:
                    senName = "Здоровье";
                    break;
                    
                case TypeSensors.SAtributePick:
                    senName = "Кристаллы";
                    break;

                case TypeSensors.SCompas:
                    senName = "Направление";
                    break;

                case TypeSensors.SRangeFinder:
                    senName = "Дальномер";
                    break;
                    
                case TypeSensors.SRelativelyRangeFinder:
                    senName = "ЛокДальномер";
                    break;
            }

		    // Entries are looked up by "Sensor" + name, so each sensor name appears once.
		    if(!sensorsContent.FindChild("Sensor" + senName))
		    {
                GameObject sens = Instantiate(Resources.Load("WhileSensorsAndConditionsButton"), Vector3.zero, Quaternion.identity) as GameObject;
                sens.transform.SetParent(sensorsContent);
                sens.name = "Sensor" + senName;
                
                sens.transform.FindChild("Text").GetComponent<Text>().text = senName;
                // Range finders pick a direction instead: the entry's own button is disabled and
                // its Directions panel is shown. The local range finder offers only ahead, behind,
                // left and right.
                if(senName == "Дальномер" || senName == "ЛокДальномер")
                {
                    sens.GetComponent<Button>().enabled = false;
                    
                    sens.transform.FindChild("Directions").gameObject.SetActive(true);
                    sens.transform.FindChild("Directions").GetChild(0).GetComponent<Text>().text = senName;
                    
                    if(senName == "ЛокДальномер")
                    {
                        sens.transform.FindChild("Directions").FindChild("Up").gameObject.SetActive(false);
                        sens.transform.FindChild("Directions").FindChild("Down").gameObject.SetActive(false);
                        
                        sens.transform.FindChild("Directions").FindChild("North").FindChild("Text").GetComponent<Text>().text = "Впереди";
                        sens.transform.FindChild("Directions").FindChild("South").FindChild("Text").GetComponent<Text>().text = "Сзади";
                        sens.transform.FindChild("Directions").FindChild("West").FindChild("Text").GetComponent<Text>().text = "Слева";
                        sens.transform.FindChild("Directions").FindChild("East").FindChild("Text").GetComponent<Text>().text = "Справа";
                    }
                    
                    sens.transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
                }
                else{sens.GetComponent<Image>().color = Color.white;}
                    
                // The handler writes the label into the chosen field, locks the field, hides the
                // list panel two levels up and destroys every entry, including this one.
                sens.GetComponent<Button>().onClick.AddListener(() => 
                    {
                        ChoosedInputFieldInLoop.text = sens.transform.FindChild("Text").GetComponent<Text>().text;
                        ChoosedInputFieldInLoop.interactable = false;
                        
                        sens.transform.parent.parent.gameObject.SetActive(false);
                        
                        foreach(Transform child in sens.transform.parent)
	                    {
	                        Destroy(child.gameObject);
	                    }
                    }
                );
                
                // The compass entry is removed right after it is created, so it is never offered.
                if(sens.name == "SensorНаправление"){Destroy(sens);}
            }
	    }
	}

	public void SetConditionInDistanceSensor(Text text) 
	{
	    // Writes a picked value into the field, locks the field and empties its suggestion list.
	    ChoosedInputFieldInLoop.text = text.text;
        ChoosedInputFieldInLoop.interactable = false;
	    
	    ChoosedInputFieldInLoop.transform.parent.FindChild("Scroll").gameObject.SetActive(false);
	     
	    foreach(Transform child in ChoosedInputFieldInLoop.transform.parent.FindChild("Scroll").FindChild("Content").transform)
	    {
	         Destroy(child.gameObject);
	    }
	}

	public void ChooseDirectionSensor(Text sensorName)
	{
	    // Unlike the sensor buttons, this leaves the field editable. The panel three levels up is
	    // hidden and its children destroyed.
	    ChoosedInputFieldInLoop.text = sensorName.text;
	    
	    sensorName.transform.parent.parent.parent.gameObject.SetActive(false);
	    
	    foreach(Transform child in sensorName.transform.parent.parent.parent.transform)
	    {
	        Destroy(child.gameObject);
	    }
	}

	public void CheckSensorInput(Transform sensorTextObj)
	{
	    // Records which field later picks write into. A field that already has text hides and
	    // empties its suggestion list; an empty field shows it.
	    ChoosedInputFieldInLoop = sensorTextObj.GetComponent<InputField>();
	    if(!string.IsNullOrEmpty(sensorTextObj.GetComponent<InputField>().text)){
	        sensorTextObj.parent.FindChild("Scroll").gameObject.SetActive(false);
	        foreach(Transform child in sensorTextObj.parent.FindChild("Scroll").FindChild("Content"))
	        {
                Destroy(child.gameObject);
	        }
	    }
	    else
	    {
	        sensorTextObj.parent.FindChild("Scroll").gameObject.SetActive(true);    
	    }
	}

	public void ShowAllOperations(Transform curOperations)
	{
		// Lists the operators from LoopOperations under the dialog's Scroll/Content. A click puts
		// the operator on curOperations' label and disables that button.
		foreach(Transform child in curOperations.parent.FindChild("Scroll").FindChild("Content"))
	    {
	        Destroy(child.gameObject);
	    }
	    
	    for(int i = 0; i < LoopOperations.Length; i++)
	    {
		    if(!curOperations.parent.FindChild("Scroll").FindChild("Content").FindChild("LoopOperation" + LoopOperations[i] + "UI"))
		    {
                GameObject sens = Instantiate(Resources.Load("WhileSensorsAndConditionsButton"), Vector3.zero, Quaternion.identity) as GameObject;
                sens.transform.SetParent(curOperations.parent.FindChild("Scroll").FindChild("Content"));
                sens.name = "LoopOperation" + LoopOperations[i] + "UI";
                
                sens.transform.FindChild("Text").GetComponent<Text>().text = LoopOperations[i];

                sens.GetComponent<Button>().onClick.AddListener(() => 
                    {
                        curOperations.FindChild("Text").GetComponent<Text>().text = sens.transform.FindChild("Text").GetComponent<Text>().text;
                        curOperations.GetComponent<Button>().interactable = false;
                        
                        sens.transform.parent.parent.gameObject.SetActive(false);
                        
                        foreach(Transform child in sens.transform.parent)
	                    {
	                        Destroy(child.gameObject);
	                    }
                    }
                );
            }
	    }
	}
	
	//----= Начало Memory Bar =----
	
	public void ChangeCurMemoryMode(int mode)
	{
	    //1 - добавить, 2 - заменить, 3 - удалить
	    CurMemoryMode = mode;
	    
	    // Execution is the delete mode and shows a red hint; every other mode hides the hint. Any
	    // open dialog is closed and cleared.
	    if(mode == (int)ModeOfWork.Execution)
	    {
	        ShowLoopInfo("Вы находитесь в режиме удаления");
            LoopHelper.color = Color.red;
	    }else{
	    	HiddenLoopInfo();
	    	LoopHelper.color = Color.white;
	    }
	    
	    HiddenAllLoopWindow();
	}

	public void ChooseCurCommandControl(int index)
	{
	    // Stores the chosen index per player and closes any open dialog.
	    GetCurrentSost().SelectCommand[GetCurrentSost().IndexCurrentPlayer] = index;
	    HiddenAllLoopWindow();
	}

	/// <summary>
	/// Applies the current mode to the clicked cell. command is the cell's "main" image, so its
	/// parent is the cell itself.
	/// </summary>
	public void ChooseCurCommandInMemoryGrid(Image command)
	{
	    GameObject choosedButton = null;
	    
	    // The selected command toggle, or null if none is on.
	    foreach (Transform button in MemoryCommandsList)
        {
            if(button.GetComponent<Toggle>().isOn)
            {
                choosedButton = button.gameObject;
                break;
            }
        }
        
        // The cell is found by name, and FindChild returns the first match, so cell names must be
        // unique within MemoryCellsContent.
        int index = MemoryCellsContent.transform.FindChild(command.gameObject.transform.parent.name).GetSiblingIndex();
        curCellInMemoryIndex = index;//Позиция, куда будут добавлены циклы
        
        HiddenAllLoopWindow();
        
	    switch (CurMemoryMode){
	        //Добавить
	        case (int)ModeOfWork.Add:
	        
	            // Insert keeps the cell count fixed: a new cell goes in at index and the last cell
	            // is removed. Example: with 10 cells, clicking cell 3 adds a new cell 3, old cells
	            // 3 to 9 become 4 to 10, and the one now at 10 is destroyed. Only cells inside an
	            // operator accept an insert, and only while a command is chosen.
	            if(command.transform.parent.GetComponent<CellCommandEventTrigger>().inOper && CurMemoryCommand != NullMemoryCellCommandSprite)
	            {

                    GameObject tempCell = Instantiate(Resources.Load("CellCommand"), transform.position, transform.rotation) as GameObject;
                    tempCell.name = "UICellsCommand" + index;
                    // A function call sprite named "$1" copies the selected toggle's funcIndex
                    // into the cell.
                    if(CurMemoryCommand.name == "$1"){tempCell.GetComponent<CellCommandEventTrigger>().funcID = choosedButton.GetComponent<MemoryCommandSettings>().funcIndex;}
		            tempCell.transform.SetParent(MemoryCellsContent);
                    tempCell.transform.SetSiblingIndex(index);
                    
                    tempCell.transform.FindChild("main").GetComponent<Image>().sprite = CurMemoryCommand;
                    if(CurMemoryCommand != NullMemoryCellCommandSprite)
                    {
                        tempCell.transform.FindChild("main").GetComponent<Image>().type = Image.Type.Simple;
						tempCell.transform.FindChild("main").GetComponent<Image>().preserveAspect = true;
						// Function calls keep their toggle's colour; other commands are drawn
						// black.
						if(choosedButton.transform.FindChild("Background").GetComponent<Image>().sprite.name == "$1")
						{
							tempCell.transform.FindChild("main").GetComponent<Image>().color = choosedButton.transform.FindChild("Background").GetComponent<Image>().color;
						}
						else
						{
							tempCell.transform.FindChild("main").GetComponent<Image>().color = Color.black;
						}
                    }
                    
                    tempCell.GetComponent<CellCommandEventTrigger>().inOper = true;
                    
                        //если добавляем функцию
                    GameObject lastCell = MemoryCellsContent.GetChild(MemoryCellsContent.childCount-1).gameObject;
                    // A last cell with more than one child carries loop markers. Before that cell
                    // goes, its markers are either destroyed together with their loop or moved to
                    // the cell before it, which becomes last. operLink is then repointed by
                    // searching back for the LoopInfo whose closing marker sits in that cell.
                    if (lastCell.transform.childCount > 1)
                    {  
                        for (int i = 1, j = lastCell.transform.childCount; i < j; i++)
                        {
                            if (lastCell.GetComponent<CellCommandEventTrigger>().operLink.transform.GetSiblingIndex() != 0)
                            {
        						GameObject loop = lastCell.GetComponent<CellCommandEventTrigger>().operLink.gameObject;
        						loop.transform.SetParent(gameObject.transform);
        						Destroy(loop);
                                for (int loopIter = lastCell.transform.GetSiblingIndex(); loopIter >= 0; loopIter--)
                                {
                        			if (MemoryCellsContent.GetChild(loopIter).GetComponent<LoopInfo>() && MemoryCellsContent.GetChild(loopIter).GetComponent<LoopInfo>().closingStick.transform.parent.transform.GetSiblingIndex() == lastCell.transform.GetSiblingIndex())
        						{
                                    lastCell.GetComponent<CellCommandEventTrigger>().operLink = MemoryCellsContent.GetChild(loopIter).GetComponent<LoopInfo>();
                                    break;
        						}
                                }
                                Destroy(loop.GetComponent<LoopInfo>().closingStick.gameObject);
                            }
                            else
                            {
                                for (int iterator = 1; iterator < j; iterator++)
                                {
        					        lastCell.transform.GetChild(1).SetParent(MemoryCellsContent.GetChild(MemoryCellsContent.childCount - 2)); 
                                }

                                for (int loopIter = lastCell.transform.GetSiblingIndex(); loopIter >= 0; loopIter--)
                                {
                        			if (MemoryCellsContent.GetChild(loopIter).GetComponent<LoopInfo>() && MemoryCellsContent.GetChild(loopIter).GetComponent<LoopInfo>().closingStick.transform.parent.transform.GetSiblingIndex() == lastCell.transform.GetSiblingIndex())
        						{
        							//перепишем правильную ссылку
        							MemoryCellsContent.GetChild(MemoryCellsContent.childCount - 2).GetComponent<CellCommandEventTrigger>().operLink = MemoryCellsContent.GetChild(loopIter).GetComponent<LoopInfo>();
        							break;
        						}
                                }
                            }
                            
                        }
                        lastCell.transform.SetParent(gameObject.transform);
                        Destroy(lastCell);
                        // Cells from index on are renamed to match their new positions; only cells
                        // that have a Button are renamed.
                        for (int i = index; i < MemoryCellsContent.childCount; i++)
                        {
                        	if(MemoryCellsContent.GetChild(i).gameObject.GetComponent<Button>())
                        	{
                                MemoryCellsContent.GetChild(i).name = "UICellsCommand" + i;
                        	}
                        }
                    }
                    else
                    {
                        lastCell.transform.SetParent(gameObject.transform);
                        Destroy(lastCell);
                        for (int i = index; i < MemoryCellsContent.childCount; i++)
                        {
                        	if(MemoryCellsContent.GetChild(i).gameObject.GetComponent<Button>())
                        	{
                                MemoryCellsContent.GetChild(i).name = "UICellsCommand" + i;
                        	}
                        }
                    }
                    
                    // The new cell joins the clicked cell's operator, whose length grows by one.
                    tempCell.GetComponent<CellCommandEventTrigger>().operLink = command.transform.parent.GetComponent<CellCommandEventTrigger>().operLink;
                    tempCell.GetComponent<CellCommandEventTrigger>().operLink.length++;
                    tempCell.transform.FindChild("main").GetComponent<Image>().color = Color.black;
                    
	            }
	            
	            break;
	        //Меняем
	        case (int)ModeOfWork.Replace:

	            // Replace writes the chosen sprite into a cell inside an operator. With no command
	            // chosen, the cell gets the empty sprite but keeps its image type and colour.
	            if(command.transform.parent.GetComponent<CellCommandEventTrigger>().inOper)
	            {
					if(CurMemoryCommand != NullMemoryCellCommandSprite)
                    {
                        command.type = Image.Type.Simple;
						command.preserveAspect = true;
						if(choosedButton.transform.FindChild("Background").GetComponent<Image>().sprite.name == "$1")
						{
							command.color = choosedButton.transform.FindChild("Background").GetComponent<Image>().color;
						}
						else
						{
							command.color = Color.black;
						}
                    }
	                command.sprite = CurMemoryCommand;
	                if(CurMemoryCommand.name == "$1"){command.transform.parent.GetComponent<CellCommandEventTrigger>().funcID = choosedButton.GetComponent<MemoryCommandSettings>().funcIndex;}
	            }
	            
	        break;
	        
	        //Уделяем
	        case (int)ModeOfWork.Execution:
	            
	            // Delete blanks the cell and clears funcID if the cell held a function call.
	            if(command.transform.parent.GetComponent<CellCommandEventTrigger>().inOper)
	            {
	                if(command.sprite.name == "$1"){command.transform.parent.GetComponent<CellCommandEventTrigger>().funcID = 0;}
	                
		            command.sprite = NullMemoryCellCommandSprite;
                    command.type = Image.Type.Sliced;
                    command.color = Color.white;
		        }
		        
		        break;
		        
	        //Вставить впереди
	        case 4:

	            // Mode 4 writes in place like Replace, but uses black when no toggle is selected.
	            if(command.transform.parent.GetComponent<CellCommandEventTrigger>().inOper)
	            {
                    if(CurMemoryCommand != NullMemoryCellCommandSprite)
                    {
                        command.type = Image.Type.Simple;
						command.preserveAspect = true;
                    }
                    command.sprite = CurMemoryCommand;
					if(choosedButton && choosedButton.transform.FindChild("Background").GetComponent<Image>().sprite.name == "$1")
					{
						command.color = choosedButton.transform.FindChild("Background").GetComponent<Image>().color;
					}
					else
					{
						command.color = Color.black;
					}
                    if(CurMemoryCommand.name == "$1"){command.transform.parent.GetComponent<CellCommandEventTrigger>().funcID = choosedButton.GetComponent<MemoryCommandSettings>().funcIndex;}
                }
                
            break;
            
            //Циклы
            case 5:
                
                // Modes 5 to 9 open the for, while, do-while, if and if-else dialogs respectively,
                // only for an empty cell inside an operator.
                if(command.transform.parent.GetComponent<CellCommandEventTrigger>().inOper && MemoryCellsContent.GetChild(curCellInMemoryIndex).FindChild("main").GetComponent<Image>().sprite == NullMemoryCellCommandSprite)
	            {
                    forWindow.SetActive(true);
                    whileWindow.SetActive(false);
                    doWhileWindow.SetActive(false);
                    ifWindow.SetActive(false);
                    ifElseWindow.SetActive(false);
                    funcWindow.SetActive(false);
	            }
	            
            break;
            
            //циклы
            case 6:
             
                if(command.transform.parent.GetComponent<CellCommandEventTrigger>().inOper && MemoryCellsContent.GetChild(curCellInMemoryIndex).FindChild("main").GetComponent<Image>().sprite == NullMemoryCellCommandSprite)
	            {
                    forWindow.SetActive(false);
                    whileWindow.SetActive(true);
                    doWhileWindow.SetActive(false);
                    ifWindow.SetActive(false);
                    ifElseWindow.SetActive(false);
                    funcWindow.SetActive(false);
	            }
                
            break;
            
            //циклы
            case 7:
                //если пустая ячейка и(или) мы находимся в какой то функции
                if(command.transform.parent.GetComponent<CellCommandEventTrigger>().inOper && MemoryCellsContent.GetChild(curCellInMemoryIndex).FindChild("main").GetComponent<Image>().sprite == NullMemoryCellCommandSprite)
	            {
                    forWindow.SetActive(false);
                    whileWindow.SetActive(false);
                    doWhileWindow.SetActive(true);
                    ifWindow.SetActive(false);
                    ifElseWindow.SetActive(false);
                    funcWindow.SetActive(false);
	            }
                
            break;
            
            //циклы
            case 8:
            
                if(command.transform.parent.GetComponent<CellCommandEventTrigger>().inOper && MemoryCellsContent.GetChild(curCellInMemoryIndex).FindChild("main").GetComponent<Image>().sprite == NullMemoryCellCommandSprite)
	            {
                    forWindow.SetActive(false);
                    whileWindow.SetActive(false);
                    doWhileWindow.SetActive(false);
                    ifWindow.SetActive(true);
                    ifElseWindow.SetActive(false);
                    funcWindow.SetActive(false);
	            }
                
            break;
            
            //циклы
            case 9:
            
                if(command.transform.parent.GetComponent<CellCommandEventTrigger>().inOper && MemoryCellsContent.GetChild(curCellInMemoryIndex).FindChild("main").GetComponent<Image>().sprite == NullMemoryCellCommandSprite)
	            {
                    forWindow.SetActive(false);
                    whileWindow.SetActive(false);
                    doWhileWindow.SetActive(false);
                    ifWindow.SetActive(false);
                    ifElseWindow.SetActive(true);
                    funcWindow.SetActive(false);
	            }
                
            break;

            //Функции
            case 10:

                // The function dialog needs only an empty cell; there is no operator check.
                if(MemoryCellsContent.GetChild(curCellInMemoryIndex).FindChild("main").GetComponent<Image>().sprite == NullMemoryCellCommandSprite)
	            {
                    forWindow.SetActive(false);
                    whileWindow.SetActive(false);
                    doWhileWindow.SetActive(false);
                    ifWindow.SetActive(false);
                    ifElseWindow.SetActive(false);
                    funcWindow.SetActive(true);
	            }
            break;
        }
	}

	/// <summary>
	/// Adds a for block at the end of the function list after several checks. The repeat field must
	/// hold an integer above 0, and int.Parse throws on anything that is not a number. A slider
	/// whose maximum is 0 shows the error, and a slider at 0 only closes the dialog.
	/// </summary>
	public void AddForToMemory(InputField retryCountText)
	{
		//Сначало проверим, чтобы не было пустых строк, затем проверим не равно ли нулю кол-во
		if(string.IsNullOrEmpty(retryCountText.text) || int.Parse(retryCountText.text) <= 0)
	    {
	        forWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
	        return;    
	    }
	    
	    int commandsCount = (int)forWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().value;
		
		//проверим на кол-во
		if(forWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().maxValue == 0)
		{
	        forWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
			return;
		}
	    
	    int repeatCount = int.Parse(retryCountText.text);
	    if (commandsCount == 0){
	    	HiddenAllLoopWindow();
	    	return; //нечего создавать, если кол-во команд ровно 0
	    }
	    
	    //создаем функцию и помещаем в конец списка
	    MainMemoryController.Add(MemoryController.TypeDesigns.For, MainMemoryController.EndIndexFunction, commandsCount, retryCountText.text);
	    HiddenAllLoopWindow();
	}
	
	//Условный цикл while
	public void AddWhileToMemory()
	{
		AddConditionLoopToMemory(whileWindow, MemoryController.TypeDesigns.While);
	}

	public void AddDoWhileToMemory()
	{
		AddConditionLoopToMemory(doWhileWindow, MemoryController.TypeDesigns.DoWhile);
	}

	/// <summary>
	/// Shared by while and do-while: builds the condition text from the dialog and adds a block of
	/// the given type at the end of the function list.
	/// </summary>
	private void AddConditionLoopToMemory(GameObject window, MemoryController.TypeDesigns type)
	{
		 InputField first = window.transform.GetChild(0).FindChild("first").GetComponent<InputField>();
	     Text condition = window.transform.GetChild(0).FindChild("condition").transform.FindChild("Text").GetComponent<Text>();
	     InputField second = window.transform.GetChild(0).FindChild("second").GetComponent<InputField>();
	     
	     //Сначало проверим, чтобы не было пустых строк, затем проверим не равно ли нулю кол-во
	     if(string.IsNullOrEmpty(first.text) || string.IsNullOrEmpty(second.text))
	    {
	        window.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
	        return;    
	    }
	    
		//проверим на кол-во
		if(window.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().maxValue == 0)
		{
	        window.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
			return;
		}
		
	   	int h;
	   	string forActing = string.Empty;
		string forLeftText = string.Empty;
		string forRightText = string.Empty;

	    
		// Absolute directions select the range finder, and relative ones the local range finder.
		// forActing applies to the first operand and forLeftText to the second.
		if (first.text == "Север" || first.text == "Юг" || first.text == "Запад" || first.text == "Восток" || first.text == "Вверх" || first.text == "Вниз"){
			forActing = ".Дальномер";
		}else if (first.text == "Впереди" || first.text == "Сзади" || first.text == "Слева" || first.text == "Справа"){
			forActing = ".ЛокДальномер";
		}
		if (second.text == "Север" || second.text == "Юг" || second.text == "Запад" || second.text == "Восток" || second.text == "Вверх" || second.text == "Вниз"){
			forLeftText = ".Дальномер";
		}else if (second.text == "Впереди" || second.text == "Сзади" || second.text == "Слева" || second.text == "Справа"){
			forLeftText = ".ЛокДальномер";
		}

		// A number is used as it is; anything else becomes player.sensor.value. For player R1,
		// "Север" gives "R1.Дальномер.Север", and "Здоровье", which has no sensor suffix, gives
		// "R1.Здоровье".
		if (int.TryParse(first.text, out h)){ //если указано опред число 
			forRightText += first.text;
		} else { //если указан параметр(направление, здоровье)
			forRightText += GetCurrentSost().CurrentPlayer + forActing + '.' + first.text;
		}
			
		// char + string concatenates, so this adds the operator with one space on each side, e.g.
		// "R1.Дальномер.Север > 3". ReturnConditionInStringes splits this format back into its
		// three parts.
		forRightText += ' ' + condition.text + ' ';             
		                                                                                     
		if (int.TryParse(second.text, out h)){ //если указано опред число 
			forRightText += second.text;
		} else { //если указан параметр(направление, здоровье)
			forRightText += GetCurrentSost().CurrentPlayer + forLeftText + '.' + second.text;
		}
		
		int commandsCount = (int)window.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().value;
		
	    if (commandsCount == 0)
	    {
	    	HiddenAllLoopWindow();
	    	return; //нечего создавать, если кол-во команд ровно 0
	    }
	    
	    //создаем функцию и помещаем в конец списка
	    MainMemoryController.Add(type, MainMemoryController.EndIndexFunction, commandsCount, forRightText);
	    HiddenAllLoopWindow();
	}
	
	public void AddIfToMemory()
	{
	     // Builds the same condition text as the while dialog and adds it as an If block.
	     InputField first = ifWindow.transform.GetChild(0).FindChild("first").GetComponent<InputField>();
	     Text condition = ifWindow.transform.GetChild(0).FindChild("condition").transform.FindChild("Text").GetComponent<Text>();
	     InputField second = ifWindow.transform.GetChild(0).FindChild("second").GetComponent<InputField>();
	     
	     //Сначало проверим, чтобы не было пустых строк, затем проверим не равно ли нулю кол-во
	     if(string.IsNullOrEmpty(first.text) || string.IsNullOrEmpty(second.text))
	     {
	        ifWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
	        return;    
	     }
	    
		//проверим на кол-во
		if(ifWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().maxValue == 0)
		{
	        ifWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
			return;
		}
		
	   	int h;
	   	string forActing = string.Empty;
		string forLeftText = string.Empty;
		string forRightText = string.Empty;
	    
		if (first.text == "Север" || first.text == "Юг" || first.text == "Запад" || first.text == "Восток" || first.text == "Вверх" || first.text == "Вниз"){
			forActing = ".Дальномер";
		}else if (first.text == "Впереди" || first.text == "Сзади" || first.text == "Слева" || first.text == "Справа"){
			forActing = ".ЛокДальномер";
		}
		if (second.text == "Север" || second.text == "Юг" || second.text == "Запад" || second.text == "Восток" || second.text == "Вверх" || second.text == "Вниз"){
			forLeftText = ".Дальномер";
		}else if (second.text == "Впереди" || second.text == "Сзади" || second.text == "Слева" || second.text == "Справа"){
			forLeftText = ".ЛокДальномер";
		}

	    
		if (int.TryParse(first.text, out h)){ //если указано опред число 
			forRightText += first.text;
		} else { //если указан параметр(направление, здоровье)
			forRightText += GetCurrentSost().CurrentPlayer + forActing + '.' + first.text;
		}             
		forRightText += ' ' + condition.text + ' ';//операнды между переменными первое и второе
		if (int.TryParse(second.text, out h)){ //если указано опред число 
			forRightText += second.text;
		} else { //если указан параметр(направление, здоровье)
			forRightText += GetCurrentSost().CurrentPlayer + forLeftText + '.' + second.text;
		}
		
		int commandsCount = (int)ifWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().value;
		
	    if (commandsCount == 0)
	    {
	    	HiddenAllLoopWindow();
	    	return; //нечего создавать, если кол-во команд ровно 0
	    }
	    
	    //создаем функцию и помещаем в конец списка
	    MainMemoryController.Add(MemoryController.TypeDesigns.If, MainMemoryController.EndIndexFunction, commandsCount, forRightText);
	    HiddenAllLoopWindow();
	}
	
	public void AddIfElseToMemory()
	{
	    // Builds one condition, adds an If block for the then-part and an Else block right after
	    // it. Both slider counts must be above 0, or nothing is added.
	    string funcBodyIfElse = string.Empty;
	    InputField first = ifElseWindow.transform.GetChild(0).FindChild("first").GetComponent<InputField>();
	    Text condition = ifElseWindow.transform.GetChild(0).FindChild("condition").transform.FindChild("Text").GetComponent<Text>();
	    InputField second = ifElseWindow.transform.GetChild(0).FindChild("second").GetComponent<InputField>();
	    
		
	     //Сначало проверим, чтобы не было пустых строк, затем проверим не равно ли нулю кол-во
	     if(string.IsNullOrEmpty(first.text) || string.IsNullOrEmpty(second.text))
	   	 {
	        ifElseWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
	        return;    
	     }
	    
	     //Сначало проверим, чтобы не было пустых строк, затем проверим не равно ли нулю кол-во
	     if(string.IsNullOrEmpty(first.text) || string.IsNullOrEmpty(second.text))
	    {
	        ifElseWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
	        return;    
	    }
	    
		//проверим на кол-во
		if(ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().maxValue == 0)
		{
	        ifElseWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
			return;
		}
		//проверим на кол-во
		if(ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountSliderELSE").GetComponent<Slider>().maxValue == 0)
		{
	        ifElseWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
			return;
		}
	    
		
	   	int h;
	    string forActing = string.Empty;
		string forLeftText = string.Empty;
		string forRightText = string.Empty;
	    
		if (first.text == "Север" || first.text == "Юг" || first.text == "Запад" || first.text == "Восток" || first.text == "Вверх" || first.text == "Вниз"){
			forActing = ".Дальномер";
		}else if (first.text == "Впереди" || first.text == "Сзади" || first.text == "Слева" || first.text == "Справа"){
			forActing = ".ЛокДальномер";
		}
		if (second.text == "Север" || second.text == "Юг" || second.text == "Запад" || second.text == "Восток" || second.text == "Вверх" || second.text == "Вниз"){
			forLeftText = ".Дальномер";
		}else if (second.text == "Впереди" || second.text == "Сзади" || second.text == "Слева" || second.text == "Справа"){
			forLeftText = ".ЛокДальномер";
		}
	    
		if (int.TryParse(first.text, out h)){ //если указано опред число 
			forRightText += first.text;
		} else { //если указан параметр(направление, здоровье)
			forRightText += GetCurrentSost().CurrentPlayer + forActing + '.' + first.text;
		}             
		forRightText += ' ' + condition.text + ' ';            
		if (int.TryParse(second.text, out h)){ //если указано опред число 
			forRightText += second.text;
		} else { //если указан параметр(направление, здоровье)
			forRightText += GetCurrentSost().CurrentPlayer + forLeftText + '.' + second.text;
		}
		
		funcBodyIfElse = forRightText;
		
		int commandsCount = (int)ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().value;
		int commandsCount2 = (int)ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountSliderELSE").GetComponent<Slider>().value;
		
	    if (commandsCount == 0 || commandsCount2 == 0){
	    	HiddenAllLoopWindow();
	    	return; //нечего создавать, если кол-во команд ровно 0
	    }
	    
	    //создаем функцию и помещаем в конец списка
	    MainMemoryController.Add(MemoryController.TypeDesigns.If, MainMemoryController.EndIndexFunction, commandsCount, forRightText);
	    //указываем, что наше условие типа ифэлс
	    MainMemoryController.GetCellControllerIndex(MainMemoryController.EndIndexFunction).Is_IfElse = true;
	    //closingStickIndex является индексом ячейке с «Иначе». 
	    //StartIndex1(остается прежним), StartIndex2(передается аргументом).
	    //Прибавляем переменную commandsCount1 и 1, так как «Иначе» включена в функцию. Выодом в связке условия является аргумент
	    //forRightText(String). Так же инициализируем переменную с помощью переменной commandsCount2
	    MainMemoryController.Add(MemoryController.TypeDesigns.Else, MainMemoryController.EndIndexFunction + commandsCount + 1, commandsCount2, string.Empty);
	    HiddenAllLoopWindow();
	}

	/// <summary>
	/// Adds a function block, then a command toggle that calls it. The toggle's name and its
	/// funcIndex both read CountFunction after Add, with the name using one less.
	/// </summary>
	public void AddFuncToMemory(InputField len)
	{
	    int commands_count = (int)funcWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().value;
	    
	    //проверим равен ли нулю ползунок
	    if (commands_count == 0){
	    	HiddenAllLoopWindow();
	    	return;
	    }
		//проверим на кол-во
		if(funcWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().maxValue == 0)
		{
	        funcWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
			return;
		}
	    //создаем функцию и помещаем в конец списка
	    MainMemoryController.Add(MemoryController.TypeDesigns.Function, MainMemoryController.EndIndexFunction, commands_count, MainMemoryController.CountFunction.ToString());
	    HiddenAllLoopWindow();
	    
	    //Добавляем в САВЕ моментал, а потом будем в ChooseRobot работать с ним
	    GameObject cmdf = Instantiate(Resources.Load("MemoryCommand"), transform.position, transform.rotation) as GameObject;
	    cmdf.name = "Func," + (MainMemoryController.CountFunction - 1).ToString() + ",";
        cmdf.GetComponent<Toggle>().group = MemoryCommandsList.GetComponent<ToggleGroup>();
        
        cmdf.GetComponent<MemoryCommandSettings>().funcIndex = MainMemoryController.CountFunction;
        // The toggle takes the colour of the newest design in ListDictionaryDesigns, so cells
        // calling this function share that colour.
        cmdf.transform.FindChild("Background").GetComponent<Image>().color = MainMemoryController.ListDictionaryDesigns[MainMemoryController.EndListIndex - 1].color;
        cmdf.transform.SetParent(MemoryCommandsList);
	}

	//обновление элсового слайдера
	public void RefreshElseSlider(Slider sl)
	{
	    // Keeps the two if-else sliders within the free room addcount returned by GetAddIndexBody.
	    // When their sum exceeds it, the maximum of the slider that was not moved changes by
	    // addcount minus the moved slider's value. Example: with addcount 5, a then-slider at 3
	    // and an else-slider at 4, the sum 7 exceeds 5, so moving the then-slider raises the else
	    // maximum by 2.
	    Slider else_sl_ifelse = ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>();
	    Slider else_slElse_ifelse = ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountSliderELSE").GetComponent<Slider>();
        
        int addcount = MainMemoryController.GetAddIndexBody(MainMemoryController.EndIndexFunction, true);
        if (addcount < else_sl_ifelse.value + else_slElse_ifelse.value){
            if (sl == else_sl_ifelse){
                else_slElse_ifelse.maxValue +=  addcount - else_sl_ifelse.value;
            }
            else{
                else_sl_ifelse.maxValue += addcount - else_slElse_ifelse.value;
            }
        }
	}
	
	//---METODS FOR ADDING COMANDS IN LOOP BAR---
	//-------
	#region LoopFunction
	
	private void ChangeForSize() {
	    InputField howMatch = forWindow.transform.GetChild(0).FindChild("CommandsAmountField").GetComponent<InputField>();
	    
		if(
	        string.IsNullOrEmpty(howMatch.text) 
	        || int.Parse(howMatch.text) <= 0 
	        || (curCellInMemoryIndex + int.Parse(howMatch.text) > MemoryCellsContent.childCount)
	    )
	    {
	        forWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
	        return;    
	    }
		
	    if(
	        string.IsNullOrEmpty(howMatch.transform.parent.FindChild("RepeatAmountField").GetComponent<InputField>().text) 
	        || int.Parse(howMatch.transform.parent.FindChild("RepeatAmountField").GetComponent<InputField>().text) <= 0 
	    )
	    {
	        forWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(true);
	        return;    
	    }
		
		if(curLoopObj.length == int.Parse(howMatch.text)) {return;}
	}
	
	private void ChangeWhileSize(){
	    Debug.Log(curLoopObj.name);
	}

	private void ChangeIfSize(){
	    Debug.Log(curLoopObj.name);
	}

	private void ChangeIfElseSize(){
	    Debug.Log(curLoopObj.name);
	}
	
	private void ChangeFuncSize(){
	    Debug.Log(curLoopObj.name);
	}
	
	/// <summary>
	/// Closes every dialog and resets its fields: inputs unlocked and emptied, sliders back to 1,
	/// errors hidden.
	/// </summary>
	public void HiddenAllLoopWindow()
	{
	    forWindow.SetActive(false);
	    whileWindow.SetActive(false);
	    doWhileWindow.SetActive(false);
	    ifWindow.SetActive(false);
	    ifElseWindow.SetActive(false);
	    funcWindow.SetActive(false);
		
		//Чистим for
        forWindow.transform.GetChild(0).FindChild("RepeatAmountField").GetComponent<InputField>().interactable = true;
        forWindow.transform.GetChild(0).FindChild("RepeatAmountField").GetComponent<InputField>().text = string.Empty;
        forWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().value = 1;
	    forWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(false);

	    //Чистим while
	    foreach(GameObject conditionLoopWindow in new GameObject[]{whileWindow, doWhileWindow})
	    {
        conditionLoopWindow.transform.GetChild(0).FindChild("first").GetComponent<InputField>().interactable = true;
	    conditionLoopWindow.transform.GetChild(0).FindChild("first").GetComponent<InputField>().text = string.Empty;
	    conditionLoopWindow.transform.GetChild(0).FindChild("Scroll").gameObject.SetActive(false);
	    
	    conditionLoopWindow.transform.GetChild(0).FindChild("condition").GetComponent<Button>().interactable = true;
	    
        conditionLoopWindow.transform.GetChild(0).FindChild("second").GetComponent<InputField>().interactable = true;
	    conditionLoopWindow.transform.GetChild(0).FindChild("second").GetComponent<InputField>().text = string.Empty;
        conditionLoopWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().value = 1;
        conditionLoopWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(false);
	    }

	    //Чистим if
        ifWindow.transform.GetChild(0).FindChild("first").GetComponent<InputField>().interactable = true;
	    ifWindow.transform.GetChild(0).FindChild("first").GetComponent<InputField>().text = string.Empty;
	    ifWindow.transform.GetChild(0).FindChild("Scroll").gameObject.SetActive(false);
	    
	    ifWindow.transform.GetChild(0).FindChild("condition").GetComponent<Button>().interactable = true;
	    
        ifWindow.transform.GetChild(0).FindChild("second").GetComponent<InputField>().interactable = true;
	    ifWindow.transform.GetChild(0).FindChild("second").GetComponent<InputField>().text = string.Empty;
        ifWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().value = 1;
        ifWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(false);

	    //Чистим ifelse
        ifElseWindow.transform.GetChild(0).FindChild("first").GetComponent<InputField>().interactable = true;
	    ifElseWindow.transform.GetChild(0).FindChild("first").GetComponent<InputField>().text = string.Empty;
	    ifElseWindow.transform.GetChild(0).FindChild("Scroll").gameObject.SetActive(false);
	    
        ifElseWindow.transform.GetChild(0).FindChild("condition").GetComponent<Button>().interactable = true;
	    
        ifElseWindow.transform.GetChild(0).FindChild("second").GetComponent<InputField>().interactable = true;
	    ifElseWindow.transform.GetChild(0).FindChild("second").GetComponent<InputField>().text = string.Empty;
        ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().value = 1;
        ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountSliderELSE").GetComponent<Slider>().value = 1;
        ifElseWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(false);

	    //Чистим func
        funcWindow.transform.GetChild(0).FindChild("CommandsAmountSlider").GetComponent<Slider>().value = 1;
        funcWindow.transform.GetChild(0).FindChild("Error").gameObject.SetActive(false);
	}
	#endregion
	//---END METODS FOR ADDING COMANDS IN LOOP BAR---

	
	public void StartTestLevel()
	{
	    // Clears all robot, cell and command lists, including Saver's stores, and resets the flags
	    // so OnGUI rebuilds them for the level being tested.
	    foreach(Transform list in new Transform[]{RobotListContent, MemoryCellsContent, MemoryCommandsList, Saver.FindChild("MemoryCells"), Saver.FindChild("Commands")})
	        foreach(Transform child in list) Destroy(child.gameObject);
	    isBuildingRobotList = false;
	    cellIsRendered = false;
	    lastRobotIndex = 0;
		GameObject.Find("Canvas").transform.FindChild("MainMenu").gameObject.SetActive(false);
		GameObject.Find("Canvas").transform.FindChild("GameMenu").gameObject.SetActive(true);
	}

	public void ShowScoutConsol()
	{
	    ScoutConsol.SetActive(!ScoutConsol.activeInHierarchy);
	}

	public void ShowScoutConsolAfterReset()
	{
	    ScoutConsol.SetActive(false);
	}

	public void SetScoutConsolText(string text)
	{
	    ScoutConsol.transform.FindChild("CodeContent").GetComponent<Text>().text = text;
	}

	public void SetScoutAllOverlapCountText(string text)
	{
	    ScoutConsol.transform.FindChild("AllOverlap").GetComponent<Text>().text = text;
	}
	
	public void SetScoutTryCount(string text)
	{
	    // The count arrives as text and is placed inside the console title.
	    ScoutConsol.transform.FindChild("TopText").GetComponent<Text>().text = "Консоль (Осталось " + text + " попытки)";
	}

	public void SetScoutOverlap(string text)
	{
	    ScoutConsol.transform.FindChild("OverlapCount").GetComponent<Text>().text = text;
	}

	public void UIStopTime(Text text)
	{
        // Pausing sets timeScale to 0 and cancels TGame's invoked "Step". Resuming restores the
        // slider's speed and restarts stepping only when CurrentGame.ActiveStep is true.
        if (Time.timeScale > 0) {
            text.text = "Возобновить";
            Time.timeScale = 0;
            CurrentGame.CancelInvoke("Step");
            animSpeedSlider.interactable = false;
        }
        else if (Time.timeScale == 0)
        {
            Time.timeScale = animSpeedSlider.value;
            if(CurrentGame.ActiveStep){CurrentGame.BeginStepCurrentLevel();}
            text.text = "Пауза";
            animSpeedSlider.interactable = true;
        }
	}

    public void RefreshAnimSpeed(Text text)
    {
        // The speed is cast to int, so 1.5 prints as 1.
        text.text = "Скорость анимации: " + (int)Time.timeScale;
    }
    
	public void StopTime()
	{
		// The same pause toggle, without touching the button text or the stepping.
		if (Time.timeScale > 0) {
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = animSpeedSlider.value;
		}
	}

	public void CreateCodeToCore()
	{
		// Clears the win and lose flags and resets the level before GenerSTR runs.
		CurrentGame.ResetLevel();
		LOSE=false;
		WIN=false;
		CurrentGame.GenerSTR();
	}
	//Список квантов
	public void ShowKvantMenu()
	{
	    // Toggles the panel and adds a field per player the first time, named player +
	    // "KvantButton" + index.
	    showKvantMenu = !showKvantMenu;
	    KvantContent.parent.parent.gameObject.SetActive(!KvantContent.parent.parent.gameObject.activeInHierarchy);
	    
	    for(int i = 0; i < GetCurrentSost().PlayerNames.Count; i++)
	    {
    	    if(!KvantContent.FindChild(GetCurrentSost().PlayerNames[i] + "KvantButton" + i))
            {
                GameObject quantButton = Instantiate(Resources.Load("KvantListButton"), Vector3.zero, Quaternion.identity) as GameObject;
                quantButton.name = GetCurrentSost().PlayerNames[i] + "KvantButton" + i;
                quantButton.transform.SetParent(KvantContent);
                quantButton.transform.FindChild("Text").GetComponent<Text>().text = GetCurrentSost().PlayerNames[i];
            }
	    }
	    
	    if(!KvantContent.parent.parent.gameObject.activeInHierarchy)
	    {
	    }
	}

	public void CloseKvantMenu(Transform KvantContent)
	{
	    KvantContent.parent.parent.gameObject.SetActive(false);
	    showKvantMenu = false;
	}

	public void ApplyKvantsToPlayers(Transform KvantContent)
	{
	    // Field i is read as player i's kvant, so KvantContent's children must be in PlayerNames
	    // order. While the menu is shown, OnGUI strips the text down to digits and commas.
	    for(int i = 0; i < GetCurrentSost().PlayerQuants.Count; i++)
	    {
	        GetCurrentSost().PlayerQuants[i] = KvantContent.GetChild(i).transform.FindChild("InputField").GetComponent<InputField>().text;
	    }
	        
	    KvantContent.parent.parent.gameObject.SetActive(false);
	    showKvantMenu = false;
	}

	/// <summary>
	/// Builds each robot's stored command toggles and empty cells under Saver, with child j holding
	/// PlayerNames[j], and seeds that child's controller the way GameChooseLevel seeds the main
	/// one. OnGUI calls this once all Saver holders exist.
	/// </summary>
	public void FirstSaveRobotCommandsAndCells()
	{
	    //Получим всевозможные команды для каждого робота
	    //Commands
	    for(int j = 0; j < GetCurrentSost().PlayerNames.Count; j++)
	    {
	        for (int i = 0; i < GetCurrentSost().CommandSprites[GetCurrentSost().PlayerNames[j]].Count; i++){
		     	Sprite s = GetCurrentSost().CommandSprites[GetCurrentSost().PlayerNames[j]][i];         
	            if(!Saver.FindChild("Commands").GetChild(j).FindChild(s.name + "UICommand")){
	                GameObject cmd = Instantiate(Resources.Load("MemoryCommand"), transform.position, transform.rotation) as GameObject;
	                cmd.name = s.name + "UICommand";
	                cmd.transform.SetParent(Saver.FindChild("Commands").GetChild(j));

					// A numeric sprite name picks AllCommands[name], and a name starting with '$'
					// picks AllCommands[16 + its last digit], so "$2" shows AllCommands[18]. Any
					// other name makes int.Parse throw.
					if(s.name[0] != '$')
					{
		                cmd.transform.FindChild("Background").GetComponent<Image>().sprite = AllCommands[int.Parse(s.name)];
		                cmd.transform.FindChild("Background").transform.FindChild("Checkmark").GetComponent<Image>().sprite = AllCommands[int.Parse(s.name)];
		            }
		            else if(s.name[0] == '$')
		            {
		                cmd.transform.FindChild("Background").GetComponent<Image>().sprite = AllCommands[16 + int.Parse(s.name[s.name.Length-1].ToString())];
		                cmd.transform.FindChild("Background").transform.FindChild("Checkmark").GetComponent<Image>().sprite = AllCommands[16 + int.Parse(s.name[s.name.Length-1].ToString())];
		            }
	                cmd.GetComponent<Toggle>().group = MemoryCommandsList.GetComponent<ToggleGroup>();
	                cmd.GetComponent<MemoryCommandSettings>().ButtonAddListener(i);
	            }
	        }    
	        
	        //Второй цикл по количеству ячеек для конкрентого героя
		    string tempPlayerName = GetCurrentSost().PlayerNames[j];
	    	int maxCellAmount = GetCurrentSost().getMaxCellPlayer(tempPlayerName);

	        for (int i = 0; i < maxCellAmount; i++)
	        {
	            GameObject tempCell = Instantiate(Resources.Load("CellCommand"), transform.position, transform.rotation) as GameObject;
	            tempCell.transform.SetParent(Saver.FindChild("MemoryCells").GetChild(j));

	            tempCell.transform.FindChild("main").GetComponent<Image>().color = Color.grey;
		    	tempCell.name = "UICellsCommand " + tempCell.transform.GetSiblingIndex();
	        }
	        
	        Saver.FindChild("MemoryCells").GetChild(j).GetComponent<MemoryController>().Initial(maxCellAmount);
	        Saver.FindChild("MemoryCells").GetChild(j).GetComponent<MemoryController>().Add(MemoryController.TypeDesigns.Function, 0, 1, "0");
	    }
	}
	
	public Transform GetSavedCommands(string PlayerName, bool curPlayer = false)
	{
	    Transform forReturn;
	    // Finds a robot's stored cells by the name player + "_plMemory", or returns the visible
	    // cells when curPlayer is true.
	    if(!curPlayer)
		{
			forReturn = Saver.FindChild("MemoryCells").FindChild(PlayerName + "_plMemory").transform;
		   
		}
		else
		{
			forReturn = MemoryCellsContent.transform;
		}
	    return forReturn;
	}
	
	//Скайбокс
	public void HiddenSkyBox(Text text)
	{
	    // A null skybox means the skybox is off; the button text names the next action.
	    if(RenderSettings.skybox == null)
	    {
	        text.text = "Отключить скайбокс";
            RenderSettings.skybox = curSkyBox;

	    }else{
	        text.text = "Включить скайбокс";
	        RenderSettings.skybox = null;
	    }
	}
	
	/// <summary>
	/// Reverses the condition building in the dialogs. It splits the text at spaces into three
	/// tokens and keeps only what follows the last '.' in the first and third. Example:
	/// "R1.Дальномер.Север &gt; 3" gives "Север", "&gt;" and "3". A player name containing a space
	/// would shift the tokens.
	/// </summary>
	private void ReturnConditionInStringes(ref string first, ref string condition, ref string second, string loopCondition)
    {
        int loopStep = 0;
        for (; loopStep  < loopCondition.Length; loopStep ++)
        {
            if (loopCondition[loopStep ] == ' ')
                break;
            first += loopCondition[loopStep ];
            // The dot is appended and then everything so far is cleared, so both the prefix and
            // the dot drop out.
            if (loopCondition[loopStep] == '.')
                first = string.Empty;
        }
        loopStep++;
        for (; loopStep  < loopCondition.Length; loopStep ++)
        {
            if (loopCondition[loopStep ] == ' ')
                break;
            condition += loopCondition[loopStep];
            
        }
        loopStep++;
        for (; loopStep  < loopCondition.Length; loopStep ++)
        {
            if (loopCondition[loopStep ] == ' ')
                break;
            second += loopCondition[loopStep ];
            if (loopCondition[loopStep] == '.')
                second = string.Empty;
        }
    }

	public void ChangeLoopSize(LoopInfo loop)
	{
		// Opens the dialog matching the loop's type, prefilled from the loop. An else block opens
		// the if-else dialog, the same as an if block that has an else.
		HiddenAllLoopWindow();
		isChangeLoopSize = true;
		curCellInMemoryIndex = loop.transform.GetSiblingIndex();
		string firstIter = string.Empty,
			conditionIter = string.Empty,
		    secondIter = string.Empty;
		switch (loop.curType)
		{
			case LoopInfo.type.typeFor:
				forWindow.SetActive(true);
				forWindow.transform.GetChild(0).FindChild("RepeatAmountField").GetComponent<InputField>().text = loop.retryCount.ToString();
				forWindow.transform.GetChild(0).FindChild("CommandsAmountField").GetComponent<InputField>().text = loop.length.ToString();
				break;
			case LoopInfo.type.typeWhile:
				whileWindow.SetActive(true);
				ReturnConditionInStringes(ref firstIter, ref conditionIter, ref secondIter, loop.Condition);
				whileWindow.transform.GetChild(0).FindChild("first").GetComponent<InputField>().text = firstIter;
				whileWindow.transform.GetChild(0).FindChild("condition").FindChild("Text").GetComponent<Text>().text = conditionIter;
				whileWindow.transform.GetChild(0).FindChild("second").GetComponent<InputField>().text = secondIter;

				whileWindow.transform.GetChild(0).FindChild("CommandsAmountField").GetComponent<InputField>().text =
					loop.length.ToString();
				break;
			case LoopInfo.type.typeIf:
				if (loop.includeElse)
				{
					ifElseWindow.SetActive(true);
					ReturnConditionInStringes(ref firstIter, ref conditionIter, ref secondIter, loop.Condition);
					ifElseWindow.transform.GetChild(0).FindChild("first").GetComponent<InputField>().text = firstIter;
					ifElseWindow.transform.GetChild(0).FindChild("condition").FindChild("Text").GetComponent<Text>().text = conditionIter;
					ifElseWindow.transform.GetChild(0).FindChild("second").GetComponent<InputField>().text = secondIter;
					
					ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountField").GetComponent<InputField>().text = loop.length.ToString();
					ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountFieldELSE").GetComponent<InputField>().text = loop.elseLength.ToString();
				}
				else
				{
				    ifWindow.SetActive(true);
				    ReturnConditionInStringes(ref firstIter, ref conditionIter, ref secondIter, loop.Condition);
				    ifWindow.transform.GetChild(0).FindChild("first").GetComponent<InputField>().text = firstIter;
				    ifWindow.transform.GetChild(0).FindChild("condition").FindChild("Text").GetComponent<Text>().text = conditionIter;
				    ifWindow.transform.GetChild(0).FindChild("second").GetComponent<InputField>().text = secondIter;
				    
				    ifWindow.transform.GetChild(0).FindChild("CommandsAmountField").GetComponent<InputField>().text = loop.length.ToString();
				}
				break;
			case LoopInfo.type.typeElse:
			    ifElseWindow.SetActive(true);
			    ReturnConditionInStringes(ref firstIter, ref conditionIter, ref secondIter, loop.Condition);
			    ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountField").GetComponent<InputField>().text = loop.length.ToString();
				ifElseWindow.transform.GetChild(0).FindChild("first").GetComponent<InputField>().text = firstIter;
				ifElseWindow.transform.GetChild(0).FindChild("condition").FindChild("Text").GetComponent<Text>().text = conditionIter;
				ifElseWindow.transform.GetChild(0).FindChild("second").GetComponent<InputField>().text = secondIter;
				
				ifElseWindow.transform.GetChild(0).FindChild("CommandsAmountFieldELSE").GetComponent<InputField>().text = loop.elseLength.ToString();
				break;
			case LoopInfo.type.typeFunc:
				funcWindow.SetActive(true);
				funcWindow.transform.GetChild(0).FindChild("CommandsAmountField").GetComponent<InputField>().text = loop.length.ToString();
				break;
			default:
				break;
		}
	}

	public void RestartLevel()
	{
	    // Reloads the active scene, dropping all state held by this component.
	    Application.LoadLevel(Application.loadedLevel);
	}

	public void ShowLoop()
    {
        // Disables all block toggles, then enables the indices in the current player's
        // AccessControl list, or all of them when there is no list or no entry. Example: an entry
        // {0, 2} enables only loops[0] and loops[2]. An index at or beyond loops.Length throws.
        for(int i = 0; i < loops.Length; i++)
        {
            loops[i].GetComponent<Toggle>().interactable = false;
        }
        List<int> curLoop;
		if (GetCurrentSost().AccessControl != null && GetCurrentSost().AccessControl.TryGetValue(GetCurrentSost().CurrentPlayer, out curLoop)){
            foreach (int elem in curLoop){
                loops[elem].interactable = true;
            }
        }
        else
        {
            for(int i = 0; i < loops.Length; i++)
            {
                loops[i].GetComponent<Toggle>().interactable = true;
            }
        }
	}
	
	public void DelLoop(LoopInfo loop)
	{
		HiddenAllLoopWindow();
		curCellInMemoryIndex = loop.transform.GetSiblingIndex();
		for (int i = curCellInMemoryIndex + 1; i <= loop.GetClosingStickIndex(); i++)
		{
            GameObject tempCell = loop.closingStick.gameObject;
            tempCell.transform.SetParent(gameObject.transform);
            Destroy(tempCell);
		}
	}

	public void RefreshComandAmountSliderText(GameObject other)
	{
	    // The if-else dialog is recognised by its extra CommandsAmountELSE label, which gets the
	    // second slider's count.
	    if(!other.transform.FindChild("CommandsAmountELSE"))
	    {
	        other.transform.FindChild("CommandsAmount").GetComponent<Text>().text = "Количество команд: "
	            + (int)other.transform.FindChild("CommandsAmountSlider").GetComponent<Slider>().value;
	    }else{
	        other.transform.FindChild("CommandsAmount").GetComponent<Text>().text = "Количество команд: "
	            + (int)other.transform.FindChild("CommandsAmountSlider").GetComponent<Slider>().value;
	        
	        other.transform.FindChild("CommandsAmountELSE").GetComponent<Text>().text = "Количество команд: "
	            + (int)other.transform.FindChild("CommandsAmountSliderELSE").GetComponent<Slider>().value;
	    }
	}
	
	public Image GetChoosedCommandSprite()
	{
	    // Returns the Background image of the first command toggle that is on.
	    Image forReturn = null;
		foreach (Transform button in MemoryCommandsList)
        {
            if(button.GetComponent<Toggle>().isOn)
            {
            	Debug.Log(button.name);
                forReturn = button.transform.FindChild("Background").GetComponent<Image>();
                break;
            }
        }
        Debug.Log("inGet" + forReturn.name);
        return forReturn;
	}
	
	public void ShowLoopInfo(string temp)
	{
	    LoopHelper.gameObject.SetActive(true);
	    LoopHelper.GetComponent<Text>().text = temp;
	}
	
	public void HiddenLoopInfo()
	{
	    LoopHelper.gameObject.SetActive(false);
	}
	
	public void SetCellIsolationColor(int index)
	{
	    // Pairs with SetCellLastColor, which puts back a colour the caller kept.
	    MemoryCellsContent.GetChild(index).GetComponent<Image>().color = IsolationColor;
	}
	
	public void SetCellLastColor(int index, Color lastColor)
	{
	    MemoryCellsContent.GetChild(index).GetComponent<Image>().color = lastColor;
	}

	public void FillServerList(string name)
	{
	    // Adds one toggle per new server name, and switches the first one on so a server is
	    // selected by default. ChooseServer sends the sibling index, so toggles must be added in
	    // the network's server order.
	    if(!ServerListContent.FindChild(name))
	    {
            GameObject tempObject = Instantiate(Resources.Load("ServerToggle"), transform.position, transform.rotation) as GameObject;
		    tempObject.name = name;
		    tempObject.transform.SetParent(ServerListContent);
			
		    tempObject.transform.FindChild("Name").GetComponent<Text>().text = name;
		    tempObject.GetComponent<Toggle>().group = ServerListContent.GetComponent<ToggleGroup>();
		    if(tempObject.transform.GetSiblingIndex() == 0) {tempObject.GetComponent<Toggle>().isOn = true;}
	    }
	    
	}

	public void ChooseServer(Transform choosedButton)
	{
	    CurrentGame.Net.ChangeServer(choosedButton.transform.GetSiblingIndex());
	}
	

	//Создание области
	private void OnGUI() {
		
		// OnGUI can run several times per frame, once per GUI event, so everything built here is
		// guarded by a flag or a name check.
		GUI.skin 				= mainGUISkin;			//Применяем GUI скин
		GUI.skin.font 			= testFont;				//Жирный и немного сексуальный шрифт
        GUI.skin.button.fontSize = (int)optimizationScreenWH[0];
        GUI.skin.label.fontSize = (int)optimizationScreenWH[0];
        GUI.skin.box.fontSize = (int)optimizationScreenWH[0];
        GUI.skin.textField.fontSize = (int)optimizationScreenWH[0];

        GUI.skin.button.margin = cellsMargin;

		switch (windows) {
			//Окно авторизации	
			case Windows.winLogin:
				
				// On the login screen, a network error replaces the status text.
				if (CurrentGame.Net.textError!=string.Empty){
					status = CurrentGame.Net.textError;
				}

				// After a successful login, the login controls are hidden and a button is created
				// for each competition. Moving windows on stops this block from running on later
				// passes.
				if (CurrentGame.Net.CheckListSuccess){
					
	                GameObject.Find("MainButtonsFon").SetActive(false);
	                GameObject.Find("ChooseServer").SetActive(false);
	                
	                GameObject.Find("Canvas").transform.FindChild("MainMenu").transform.FindChild("Settings").gameObject.SetActive(false);
                    GameObject.Find("Canvas").transform.FindChild("MainMenu").transform.FindChild("AskForHelp").gameObject.SetActive(false);
                    
                    if(showSetting){showSetting = false;}
                    
					windows=Windows.winSelectEvents;
					status="Вход выполнен успешно";
						
					CompetitionList.transform.parent.transform.parent.gameObject.SetActive(true);

					if(competionsSelectString.Length==0){
							competionsSelectString = new string[CurrentGame.Net.NameEvents.Count];
					}
					
					for(int i=0;i<CurrentGame.Net.NameEvents.Count;i++){
					    
						competionsSelectString[i] = CurrentGame.Net.NameEvents[i];
						GameObject button = Instantiate(competitionAndLevelButton, transform.position, Quaternion.identity) as GameObject;
						button.gameObject.transform.parent = CompetitionList.transform;
						button.transform.FindChild("Text").GetComponent<Text>().text = competionsSelectString[i];
						button.GetComponent<CompetitionAndLevelButtonSettings>().curIndex = i;
						button.GetComponent<CompetitionAndLevelButtonSettings>().ChooseCompetition();
					}
				}

				break;
			//Окно выборы соревнований
			case Windows.winSelectEvents:
			    // Keeps the loading message instead of an error while the level list is being
			    // fetched.
			    if(status != "Загрузка списка уровней..." && CurrentGame.Net.textError != string.Empty)
                {
                    status = CurrentGame.Net.textError;
                }
				// Replaces CurrentGame.NLevels with the network level names and builds one button
				// for each. Switching windows makes this run only once per load.
				if (CurrentGame.Net.LoadSuccess){
						if(levelSelectString.Length!=CurrentGame.Net.NameLevels.Count){
							levelSelectString = new string[CurrentGame.Net.NameLevels.Count];
						}
						
                        CompetitionList.transform.parent.transform.parent.gameObject.SetActive(false);
                        LevelList.transform.parent.transform.parent.gameObject.SetActive(true);
                        
						CurrentGame.NLevels=new List<string>();

						for(int i=0;i<CurrentGame.Net.NameLevels.Count;i++){
							levelSelectString[i] = CurrentGame.Net.NameLevels[i];
							CurrentGame.NLevels.Add(levelSelectString[i]);
							GameObject button = Instantiate(competitionAndLevelButton, transform.position, Quaternion.identity) as GameObject;
							button.gameObject.transform.parent = LevelList.transform;
							button.transform.FindChild("Text").GetComponent<Text>().text = levelSelectString[i];
							button.GetComponent<CompetitionAndLevelButtonSettings>().curIndex = i;
							button.GetComponent<CompetitionAndLevelButtonSettings>().ChooseLevel();
						}
						
						windows=Windows.winSelectLevels;
				
						status="Список уровней успешно загружен";
				}
				break;
			
			//Окно выбора уровня	
			case Windows.winSelectLevels:
				break; 
				
			//Игра запущена
			case Windows.winGame:
				// Clears the level-loading message once the game is running.
				if(status == "Загрузка уровня...") {status = string.Empty;}
				if(showScoutCamera && !showSetting && !showHelp){
				    
				}

                if(WIN){
                    showHelp = false;
                    showSetting = false;
                    WinWindow.SetActive(true);
                }else if(LOSE){
                    showSetting = false;
                    showHelp = false;
                    LoseWindow.SetActive(true);
                }
                    
                GUILayout.BeginArea(optimizationRect[17], string.Empty);
                    // Built once per level: a toggle per robot, with the current robot's switched
                    // on, plus empty "_plCommands" and "_plMemory" holders under Saver. They are
                    // added in PlayerNames order, so Saver child j belongs to robot j.
                    if(!isBuildingRobotList)
                    {
                        for(int i = 0; i < GetCurrentSost().PlayerNames.Count; i++)
                        {
                            if(!RobotListContent.FindChild(GetCurrentSost().PlayerNames[i] + "UIRobot"))
                            {
                                GameObject robot = Instantiate(Resources.Load("RobotImage"), transform.position, transform.rotation) as GameObject;
                                robot.name = GetCurrentSost().PlayerNames[i] + "UIRobot";
                                robot.transform.SetParent(RobotListContent);
                                robot.GetComponent<RobotListButtonSettings>().curIndex = i;
                                
                                robot.GetComponent<Toggle>().group = RobotListContent.GetComponent<ToggleGroup>();
                                
                                if(robot.name == GetCurrentSost().CurrentPlayer + "UIRobot"){robot.GetComponent<Toggle>().isOn = true;}
                                
                                //================================
                                
                                GameObject tempObj = new GameObject();
	                            tempObj.transform.SetParent(Saver.FindChild("Commands"));
	                            tempObj.name = GetCurrentSost().PlayerNames[i] + "_plCommands";
	                            
	                            GameObject tempMemoryObj = new GameObject();
	                            tempMemoryObj.AddComponent<MemoryController>();
	                            tempMemoryObj.transform.SetParent(Saver.FindChild("MemoryCells"));
	                            tempMemoryObj.name = GetCurrentSost().PlayerNames[i] + "_plMemory";
	                        }
	                        
	                        // After the last robot every holder exists, so the stored toggles and
	                        // cells can be filled.
	                        if (i == GetCurrentSost().PlayerNames.Count - 1)
	                        {
	                            FirstSaveRobotCommandsAndCells();
	                        }
                        }
                        
                        RefreshRobotsStats();
                        
                        isBuildingRobotList = true;
                    }
                    
                    // Keeps the marker over the current robot on every pass.
                    playerDiamondTransform.position = CurrentGame.GetCurrentLevel().ArrayObject[GetCurrentSost().CurrentPlayer].GA.gameObject.transform.FindChild("DiamondPoint").transform.position;
                    // A scout's camera is on only while that scout is the current robot.
                    if(CurrentGame.GetCurrentLevel().ArrayObject[GetCurrentSost().CurrentPlayer].GA is GScout){
                        showScoutCamera = true;
                        (CurrentGame.GetCurrentLevel().ArrayObject[GetCurrentSost().CurrentPlayer].GA as GScout).scoutCamera.enabled = true;
                    }else{
                        for(int i = 0; i < GetCurrentSost().PlayerNames.Count; i++){    
                            if(CurrentGame.GetCurrentLevel().ArrayObject[GetCurrentSost().PlayerNames[i]].GA.GetComponent<GScout>()){
                                (CurrentGame.GetCurrentLevel().ArrayObject[GetCurrentSost().PlayerNames[i]].GA as GScout).scoutCamera.enabled = false;
                                showScoutCamera = false;
                            }
                        }
                    }
                GUILayout.EndArea();
                
				if(!showSelectLevelMenu)
                {
                    if(!showKvantMenu)
                    {
                    //--------------------
                    //Блок с памятью(помещение комнад в ячейки)
                        //начало памяти
                        SostInterface curSostr = GetCurrentSost();
                        // Adds any missing command toggle of the current player to the visible
                        // list; the name check keeps repeated passes from adding duplicates.
                        for (int i = 0; i < GetCurrentSost().CommandSprites[GetCurrentSost().CurrentPlayer].Count; i++){
			                Sprite s = GetCurrentSost().CommandSprites[GetCurrentSost().CurrentPlayer][i];
			                    
			                if(!MemoryCommandsList.FindChild(s.name + "UICommand")){
			                    GameObject cmd = Instantiate(Resources.Load("MemoryCommand"), transform.position, transform.rotation) as GameObject;
			                    cmd.name = s.name + "UICommand";
			                    cmd.transform.SetParent(MemoryCommandsList);

								if(s.name[0] != '$')
								{
				                    cmd.transform.FindChild("Background").GetComponent<Image>().sprite = AllCommands[int.Parse(s.name)];
    				                cmd.transform.FindChild("Background").transform.FindChild("Checkmark").GetComponent<Image>().sprite = AllCommands[int.Parse(s.name)];
				                }
				                else if(s.name[0] == '$')
				                {
				                    cmd.transform.FindChild("Background").GetComponent<Image>().sprite = AllCommands[16 + int.Parse(s.name[s.name.Length-1].ToString())];
				                    cmd.transform.FindChild("Background").transform.FindChild("Checkmark").GetComponent<Image>().sprite = AllCommands[16 + int.Parse(s.name[s.name.Length-1].ToString())];
				                }
			                    cmd.GetComponent<Toggle>().group = MemoryCommandsList.GetComponent<ToggleGroup>();
			                    cmd.GetComponent<MemoryCommandSettings>().ButtonAddListener(i);
			                }
			            }
			            
			            
	
				//конец памяти
	
       				      
					    GUILayout.BeginArea(optimizationRect[22], string.Empty);
					    string CurPlayerName = GetCurrentSost().CurrentPlayer;
						// Runs on the first game pass after Start or StartTestLevel.
						// GameChooseLevel builds its cells itself and does not touch this flag.
						if (!cellIsRendered) {
						    string text = CurrentGame.getSTR(FirstChoosedLevel);
						    if(!string.IsNullOrEmpty(text) && text != string.Empty)
				            {
				                FillLevelHelpWindow(text);
				            }
						    
						    int maxCellAmount = GetCurrentSost().getMaxCellPlayer(CurPlayerName);
						    for (int j = 0; j < maxCellAmount; j++) {
								GameObject tempCell = Instantiate(Resources.Load("CellCommand"),
									transform.position, transform.rotation) as GameObject;
								tempCell.transform.SetParent(MemoryCellsContent.transform);
	
								tempCell.transform.FindChild("main").GetComponent<Image>().color = Color.grey;
								tempCell.name = "UICellsCommand " + tempCell.transform.GetSiblingIndex();
							}
							
							MainMemoryController.Initial(maxCellAmount);
	        				MainMemoryController.Add(MemoryController.TypeDesigns.Function, 0, 1, "0");
							
							cellIsRendered = true;
						}
						GUILayout.EndArea();
                    }
                    else if(showKvantMenu)
                    {
         		   		for(int i = 0; i < GetCurrentSost().PlayerNames.Count; i++)
					    {
					        // Strips every character except digits and commas from each kvant
					        // field on each pass, so "1, 2a" becomes "1,2".
					        if(KvantContent.FindChild(GetCurrentSost().PlayerNames[i] + "KvantButton" + i))
					    	{
                        	    KvantContent.FindChild(GetCurrentSost().PlayerNames[i] + "KvantButton" + i).transform.FindChild("InputField").GetComponent<InputField>().text 
                                    = Regex.Replace(KvantContent.FindChild(GetCurrentSost().PlayerNames[i] + "KvantButton" + i).transform.FindChild("InputField").GetComponent<InputField>().text , "[^0-9,]","");
					   		}
					    }
					}
				}
				
				if(levelSelectString.Length==0){
				    levelSelectString = new string[CurrentGame.Net.NameLevels.Count];
				    for(int i=0;i<CurrentGame.NLevels.Count;i++){
					    levelSelectString[i] = CurrentGame.NLevels[i];
				    }
				}
				// Adds one task line per win condition, named by its text so it is added only
				// once. A condition not listed here gives an empty text.
				foreach (var item in CurrentGame.GetCurrentLevel().IfWin){

					string content = string.Empty;
					switch (item){
						case VictoryConditions.vicCollectAllResources:
							content = "Соберите все ресурсы";
							break;
                        case VictoryConditions.vicInPresence:
                            content = "Приведите всех роботов в указанное место";
                            break;
                        case VictoryConditions.vicActiveLamp:
                            content = "Уничтожьте всех паразитов";
                            break;
					}
				    if(!LevelTaskContent.FindChild(content)){
				        GameObject text = Instantiate(Resources.Load("LevelTask"), transform.position, transform.rotation) as GameObject;
				        text.gameObject.transform.SetParent(LevelTaskContent);
				        text.name = content;
				        text.GetComponent<Text>().text = content;
					}
				}
				
				// Spent charge and kvant of the running level, rewritten on every pass.
				EnergyCost.text = "Затраты энергии: " + CurrentGame.GetCurrentLevel().SpentCharge;
				UIKvantText.text = "Квант: " + CurrentGame.GetCurrentLevel().Quant;
				
				if(showHelp){
				}
				
				if(showSetting){
				}

				break;
		}

        // Runs for every window, so status always shows in LoadingProgress.
        LoadingProgress.text = status;
	}

	public void ClearConteiner(int IndexConteiner)
	{
		// Blanks one container of the current player. Each entry becomes a new sprite named "0",
		// which is the name ActionsDraw skips when building commands.
		for(int i=0;i<GetCurrentSost().ContainerPlayers[GetCurrentSost().CurrentPlayer][IndexConteiner].Count;i++){
		          Sprite tempSprite = new Sprite();
		          tempSprite.name = "0";
		          GetCurrentSost().ContainerPlayers[GetCurrentSost().CurrentPlayer][IndexConteiner][i] = tempSprite;
		}
	}
	
	public void FillLevelHelpWindow(string text)
	{
	    HelpLevelWindow.SetActive(true);
	    HelpLevelWindow.transform.FindChild("Text").GetComponent<Text>().text = text;
	}
	
	//Конец

	//Область управления и кнопок
	private void ActionsDraw () {
		// Builds each robot's command string from its containers, then starts the level.
		// Containers are joined by ';' and each is written as its index, "(", its commands joined
		// by ',', and ")". Entries named "0" are left out, and "17" and "18" are written as "$1"
		// and "$2". Example: containers [5, 0, 7] and [17] give "0(5,7);1($1)".
		modeI = GUILayout.SelectionGrid(modeI, mode,1);
		if(GUILayout.Button("Кванты")){
		    showKvantMenu = !showKvantMenu;
		}
		if(GUILayout.Button("<color=green><b>Старт</b></color>")){
			WIN=false;
			LOSE=false;
			CurrentGame.ResetLevel();
			
			int countPlayers = GetCurrentSost().PlayerNames.Count;
			string[] CommandArray=new string[countPlayers];
			for(int i = 0; i < countPlayers; i++)
			{
				string pName = GetCurrentSost().PlayerNames[i];

				CommandArray[i]=string.Empty; //Обнуление 
				for(int l = 0; l < GetCurrentSost().ContainerPlayers[pName].Count; l++)
				{
                    if(l != 0)
                    {
					    CommandArray[i]+=';';
                    }
					CommandArray[i]+=l+"(";

					for(int j = 0; j < GetCurrentSost().ContainerPlayers[pName][l].Count; j++)
					{
					    if(GetCurrentSost().ContainerPlayers[pName][l][j].name != "0")
					    {
                            if (j != 0)
                            {
                                CommandArray[i]+=',';
                            }
                            
                            switch(GetCurrentSost().ContainerPlayers[pName][l][j].name)
                            {
                                case "17":
                                    CommandArray[i]+="$1";
                                    break;
                                
                                case "18":
                                    CommandArray[i]+="$2";
                                    break;
                                
                                default:
                                    CommandArray[i]+=GetCurrentSost().ContainerPlayers[pName][l][j].name;
                                    break;
                            }
					    }
					}
				    
				    CommandArray[i]+=')';
				}
			}

			for (int i = 0; i < CommandArray.Length; i++)
			{
				CurrentGame.GOCommandObject(GetCurrentSost().PlayerNames[i], CommandArray[i]);
			}

			//генерируем квант
			var quant = new Dictionary<string, int[]>();
			List<int[]> quant2=new List<int[]>();
			List<string> quant3=new List<string>();
			for(int i = 0; i < GetCurrentSost().PlayerNames.Count; i++)
			{
			    quant2.Add(new int[0]);
			    // A player with no kvant text gets an empty array; otherwise the text is parsed as
			    // comma-separated integers.
			    if (GetCurrentSost().PlayerQuants[i] != string.Empty)
			    {
			        quant2[i] = StringToIntMas(GetCurrentSost().PlayerQuants[i]);
			    }
			}
			      
			for (int i = 0; i < GetCurrentSost().PlayerNames.Count; i++)
			{
				quant.Add(GetCurrentSost().PlayerNames[i], quant2[i]);
			}
			
			// Kvants are loaded before stepping starts.
			CurrentGame.GetCurrentLevel().LoadCountDown(quant);
			CurrentGame.BeginStepCurrentLevel();
		}
		if(GUILayout.Button("<color=red><b>Сброс</b></color>")){
			WIN=false;
			LOSE=false;
			CurrentGame.ResetLevel();
		}	
	}
	//Конец
	
	//Преобразование string в int
	public int[] StringToIntMas(string Com)
    {
		// Splits at commas and parses each piece, so "3,1,4" gives [3, 1, 4]. An empty piece, as
		// in "1,,2" or with a trailing comma, makes int.Parse throw FormatException.
		List<int> returnList = new List<int>();
		string[] tmpCom = Com.Split(',');
		
		foreach (var item in tmpCom){
			returnList.Add(int.Parse(item));
		}
		return returnList.ToArray();
	}


	//Обновление информации о роботах	
	public void RefreshRobotsStats()
    {
        // Writes the name, HP and charge into each robot's entry, shows the resource and energy
        // blocks for TPicker and TEnergyBot robots, and sets the compass arrow and local range
        // texts. Entries are found with GameObject.Find, so inactive ones are skipped. The values
        // come from the arrays Update filled last.
        for(int i = 0; i < GetCurrentSost().PlayerNames.Count; i++)
        {
            GameObject robot = GameObject.Find(GetCurrentSost().PlayerNames[i] + "UIRobot");
            if(robot != null)
            {
                robot.transform.FindChild("Name").transform.FindChild("Text").GetComponent<Text>().text = GetCurrentSost().PlayerNames[i];
                
                robot.transform.FindChild("Indicators").transform.FindChild("HP").FindChild("Text").GetComponent<Text>().text = HP[i].ToString();
                
                robot.transform.FindChild("Indicators").transform.FindChild("Charge").FindChild("Text").GetComponent<Text>().text = Charge[i].ToString();

                if(CurrentGame.GetCurrentLevel().ArrayObject[GetCurrentSost().PlayerNames[i]] is TPicker){
                    // Moves the block to sibling index 2 and shows its masks' graphics, which
                    // makes it visible among the indicators.
                    robot.transform.FindChild("Indicators").transform.FindChild("Resources").SetSiblingIndex(2);
                    foreach(Transform child in robot.transform.FindChild("Indicators").transform.FindChild("Resources"))
                    {
                        child.GetComponent<Mask>().showMaskGraphic = true;
                    }
                    
                    robot.transform.FindChild("Indicators").transform.FindChild("Resources").transform.FindChild("Text").GetComponent<Text>().text = res[i].ToString();
                }

                if (CurrentGame.GetCurrentLevel().ArrayObject[GetCurrentSost().PlayerNames[i]] is TEnergyBot){
                    robot.transform.FindChild("Indicators").transform.FindChild("Energy").SetSiblingIndex(2);
                    foreach(Transform child in robot.transform.FindChild("Indicators").transform.FindChild("Energy"))
                    {
                        child.GetComponent<Mask>().showMaskGraphic = true;
                    }
                    
                    robot.transform.FindChild("Indicators").transform.FindChild("Energy").FindChild("Text").GetComponent<Text>().text = resE[i].ToString();
                }


                TLevel CurLevel = CurrentGame.GetCurrentLevel();
                // Sensors are updated before reading, so the readings match the current state.
                CurLevel.UpdateSensors();

                Dictionary<string, string> tempForSensors = CurLevel.GetValueSensorsPlayer(GetCurrentSost().PlayerNames[i], TypeSensors.SCompas);
                // The compass value is parsed as an int and cast to Directions.
                Directions curdir = (Directions)(int.Parse(tempForSensors["Direction"]));

                Transform compasArrow = robot.transform.FindChild("Compas").FindChild("Arrow").transform;
                Transform locComp = robot.transform.FindChild("LocCompas");
                switch (curdir){
                    case Directions.dirNorth:
                        // Rotation about z turns the UI arrow counter-clockwise, so east is 270°
                        // and west is 90°.
                        compasArrow.transform.rotation = Quaternion.Euler(Vector3.zero);
                        break;
                    case Directions.dirEast:
                        compasArrow.transform.rotation = Quaternion.Euler(Vector3.forward * 270f);
                        break;
                    case Directions.dirSouth:
                        compasArrow.transform.rotation = Quaternion.Euler(Vector3.forward * 180f);
                        break;
                    case Directions.dirWest:
                        compasArrow.transform.rotation = Quaternion.Euler(Vector3.forward * 90f);
                        break;
                }

                tempForSensors = CurLevel.GetValueSensorsPlayer(GetCurrentSost().PlayerNames[i], TypeSensors.SRangeFinder);
                
                tempForSensors = CurLevel.GetValueSensorsPlayer(GetCurrentSost().PlayerNames[i], TypeSensors.SRelativelyRangeFinder);
                // Local range readings are keyed Forward, Backward, Right and Left.
                locComp.FindChild("Forward").GetComponent<Text>().text = "Впереди: " + tempForSensors["Forward"];
                locComp.FindChild("Backward").GetComponent<Text>().text = "Сзади: " + tempForSensors["Backward"];
                locComp.FindChild("Right").GetComponent<Text>().text = "Справа: " + tempForSensors["Right"];
                locComp.FindChild("Left").GetComponent<Text>().text = "Слева: " + tempForSensors["Left"];
            }
        }
	}

}
