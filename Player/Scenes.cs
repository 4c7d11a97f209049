// The start program's scenes: 0 the loader, 1 the game, laid out as the editor would hold them,
// with the scene's buttons wired to the scripts' handlers.
using System;
using UnityEngine;
using UnityEngine.UI;
using GalbeVia;
using static Player.Build;

namespace Player
{
	/// <summary>
	/// Session adds Loader first and Game second, so they are scenes 0 and 1.
	/// </summary>
	static class Scenes
	{
		public static void Loader()
		{
			FirstScene first = Make("Loader", null, typeof(FirstScene)).GetComponent<FirstScene>();
			// FirstScene's skin carries one custom style, "LoaderStyle", and its cursor is a 32 by
			// 32 texture.
			first.mainSkin = new GUISkin { name = "MainSkin", customStyles = new[] { new GUIStyle("LoaderStyle") } };
			first.cursorTexture = new Texture2D(32, 32);
			// The Music object carries MusicController together with the AudioSource on the same
			// object.
			Make("Music", null, typeof(MusicController), typeof(AudioSource));
		}

		/// <summary>
		/// debug only decides whether a NetworkTest object is created; the rest of the scene is the
		/// same either way.
		/// </summary>
		public static void Game(bool debug)
		{
			GameObject camera = Make("Main Camera", null, typeof(Camera));
			camera.tag = "MainCamera";
			Make("MapCreator", null, typeof(CreateMap));
			Make("Player Diamond", null, typeof(PlayerDiamondRotate));
			// targetConnect is placed at (1000, 1000, 1000).
			Make("targetConnect", null).transform.position = Vector3.one * 1000f;
			// Saver has two empty children, MemoryCells and Commands.
			GameObject saver = Make("Saver", null);
			Make("MemoryCells", saver.transform);
			Make("Commands", saver.transform);
			Label("LoadingProgress", null);
			if (debug) Make("NetworkTest", null, typeof(NetworkTest));

			// TGame, Interface, Network and ConsolInput share one object, so GetComponent on it
			// reaches each of them.
			GameObject game = Make("TGame", null, typeof(TGame), typeof(Interface), typeof(Network), typeof(ConsolInput), typeof(AudioSource));
			TGame tgame = game.GetComponent<TGame>();
			tgame.VerBuild = new Versions().Ver;
			Interface ui = game.GetComponent<Interface>();
			ui.distanceMax = 30;
			ui.height = 2;
			// Six comparison operators, kept in this order.
			ui.LoopOperations = new[] { ">", "<", ">=", "<=", "==", "!=" };
			ui.NullMemoryCellCommandSprite = Sprite("Null");
			ui.forIcon = Sprite("For");
			ui.whileIcon = Sprite("While");
			ui.doWhileIcon = Sprite("DoWhile");
			ui.ifIcon = Sprite("If");
			ui.ifElseIcon = Sprite("IfElse");
			ui.funcIcon = Sprite("Func");
			// Depends on Prefabs.Register having registered "Sky"; the same material is also set
			// as the render skybox.
			ui.curSkyBox = Resources.Load<Material>("Sky");
			RenderSettings.skybox = ui.curSkyBox;
			// One sprite per Commands value, named by its number, e.g. value 3 gives sprite "3",
			// appended in the order of the enum's values.
			foreach (int command in Enum.GetValues(typeof(Commands))) ui.AllCommands.Add(Sprite(command.ToString()));

			Transform canvas = Make("Canvas", null).transform;
			ui.CurTime = Label("Timer", canvas);
			MainMenu(canvas, ui, tgame);
			// MainMenu and GameMenu both hang under the canvas; GameMenu deactivates itself at its
			// end, so only the main menu shows at start.
			GameMenu(canvas, ui, tgame, game.GetComponent<ConsolInput>());
			GameObject updater = Panel("UpdaterWindow", canvas, false);
			Label("SecondText", updater.transform);
			Button("Update", updater.transform, "Обновить", tgame.UpdateSB);
			// The updater's Close button only hides the window; Update calls TGame.UpdateSB.
			Button("Close", updater.transform, "Закрыть", () => updater.SetActive(false));
			ui.UpdaterWindow = updater;
			OwnObjects();
		}

		/// <summary>The objects of their own: a free camera (the Player-tagged body the teleport moves), the teleport,
		/// a group of cubes (with a unit cube's mesh) combined into one mesh, an animated object HumanController drives,
		/// the bundle loader and the old login screen (OnGUI).</summary>
		static void OwnObjects()
		{
			GameObject free = Make("FreeCamera", null, typeof(Camera), typeof(CameraMove), typeof(BoxCollider));
			free.tag = "Player";
			// The camera is at z -22.3 and the teleport at z -20; the trigger box, 3 units wide
			// and centred on the teleport, spans z -21.5 to -18.5, so the camera's position starts
			// 0.8 outside its near face.
			free.transform.position = new Vector3(0, 5, -22.3f);
			GameObject teleport = Make("Teleport", null, typeof(Rigidbody));
			teleport.transform.position = new Vector3(0, 5, -20);
			GameObject trigger = Make("Trigger", teleport.transform, typeof(BoxCollider), typeof(Rigidbody), typeof(TeleportTrigger));
			trigger.GetComponent<BoxCollider>().isTrigger = true;
			trigger.GetComponent<BoxCollider>().size = Vector3.one * 3;
			GameObject target = Make("Target", teleport.transform);
			// Target is 30 units ahead along the teleport's local z, which is world z 10 while the
			// teleport is unrotated.
			target.transform.localPosition = new Vector3(0, 0, 30);
			trigger.GetComponent<TeleportTrigger>().targetTeleport = target;

			Vector3[] corners = new Vector3[8];
			// Bits 0, 1 and 2 of i choose x, y and z as -0.5 or +0.5, e.g. i = 5 (binary 101)
			// gives (0.5, -0.5, 0.5); the eight corners make a unit cube centred on the origin.
			for (int i = 0; i < 8; i++) corners[i] = new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f);
			// 36 indices: 12 triangles, two per face, indexing the corners above.
			Mesh mesh = new Mesh { name = "Cube", vertices = corners, triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 } };
			Transform blocks = Make("Blocks", null, typeof(CombineChildren)).transform;
			blocks.position = new Vector3(-20, 0, 0);
			for (int i = 0; i < 3; i++)
			{
				// Instances go under Blocks at local x 0, 1 and 2, so with Blocks at x -20 they
				// sit at world x -20, -19 and -18, touching because each cube is one unit wide.
				GameObject cube = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GameCube"), blocks);
				cube.name = "Block" + i;
				cube.transform.localPosition = new Vector3(i, 0, 0);
				// Each instance uses material "0" and the cube mesh built above, both shared.
				cube.GetComponent<Renderer>().sharedMaterial = Resources.Load<Material>("0");
				cube.GetComponent<MeshFilter>().sharedMesh = mesh;
			}

			Make("HumanController", null, typeof(Animator), typeof(HumanController));
			// Urls.txt under dataPath/DataResources must exist; the part before the first '=' is
			// kept, e.g. "a=b" gives "a", and text without '=' is kept whole.
			string server = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.dataPath, "DataResources", "Urls.txt")).Split('=')[0];
			Make("BundleLoader", null, typeof(BundleLoader)).GetComponent<BundleLoader>().url = server + "/files/Bundle.unity3d";

			// The login screen gets a 1920 by 1080 background and a skin whose one custom style,
			// "LoginBar", has a 512 by 256 background.
			MainGUI login = Make("LoginScreen", null, typeof(MainGUI)).GetComponent<MainGUI>();
			login.mainTexture = new Texture[] { new Texture2D(1920, 1080) { name = "MainBackground" } };
			GUIStyle bar = new GUIStyle("LoginBar");
			bar.normal.background = new Texture2D(512, 256) { name = "LoginBar" };
			login.mainGUISkin = new GUISkin { name = "MainGUISkin", customStyles = new[] { bar } };
		}

		static void MainMenu(Transform canvas, Interface ui, TGame tgame)
		{
			Transform menu = Make("MainMenu", canvas).transform;
			Field("LoginInputField", menu);
			// Only the password field is kept in a variable, because the Join lambda needs it.
			InputField password = Field("PasswordInputField", menu);
			Transform buttons = Panel("MainButtonsFon", menu).transform;
			// The settings panel is built before the buttons so the SettingsButton lambda can
			// capture it.
			GameObject settings = Settings(menu, ui);
			Button("Join", buttons, "Войти", () => ui.Join(password));
			Button("Offline", buttons, "Офлайн", ui.OfflineMode);
			Button("SettingsButton", buttons, "Настройки", () => ui.ShowOrHiddenElem(settings));
			Button("Exit", buttons, "Выход", ui.ExitGame);
			Button("AskForHelp", menu, "Помощь", () => ui.OpenUrl("http://127.0.0.1:18080/help"));
			// Scroll returns the content; the server list is visible and grouped by a ToggleGroup,
			// while the competition and level lists start hidden.
			ui.ServerListContent = Scroll("ChooseServer", menu, true, "ServerListContent", typeof(ToggleGroup));
			ui.CompetitionList = Scroll("SelectCompetition", menu, false, "CompetitionList");
			// parent.parent is the SelectCompetition panel, so the results button sits on that
			// panel beside its scroll view.
			Button("ReturnResult", ui.CompetitionList.parent.parent, "Отправить результаты", tgame.ReturnResult);
			ui.LevelList = Scroll("SelectLevel", menu, false, "LevelList");
		}

		/// <summary>
		/// Called once by each menu, so two separate panels named "Settings" exist, one under
		/// MainMenu and one under GameMenu.
		/// </summary>
		static GameObject Settings(Transform parent, Interface ui)
		{
			GameObject settings = Panel("Settings", parent, false);
			for (int i = 0; i < ui.quality.Length; i++)
			{
				// The loop variable is copied so each lambda keeps its own index; capturing i
				// itself would give every button the value it has after the loop. With three
				// quality names the buttons are Quality0 to Quality2 calling SetQuality(0) to
				// SetQuality(2).
				int level = i;
				Button("Quality" + i, settings.transform, ui.quality[i], () => ui.SetQuality(level));
			}
			Slider volume = Slider("Volume", settings.transform, 0, 1, 0.5f);
			// The listener ignores the new value and passes the slider itself.
			volume.onValueChanged.AddListener(v => ui.SetVolume(volume));
			// sky is declared first so the lambda can refer to the caption Text, which is assigned
			// once Button returns and before any click can run the lambda.
			Text sky = null;
			sky = Button("SkyBox", settings.transform, "Отключить скайбокс", () => ui.HiddenSkyBox(sky)).transform.GetChild(0).GetComponent<Text>();
			Button("Close", settings.transform, "Закрыть", () => ui.ShowOrHiddenElem(settings));
			return settings;
		}

		static void GameMenu(Transform canvas, Interface ui, TGame tgame, ConsolInput consol)
		{
			GameObject menuObject = Make("GameMenu", canvas);
			Transform menu = menuObject.transform;
			Button("Run", menu, "Старт", ui.CreateCodeToCore);
			Text pause = null;
			// Same pattern as the skybox button: the lambda reads pause, which is the button's
			// caption.
			pause = Button("Pause", menu, "Пауза", () => ui.UIStopTime(pause)).transform.GetChild(0).GetComponent<Text>();
			Button("Reset", menu, "Сброс", ui.UIResetLevel);
			Button("Next", menu, "Следующий уровень", ui.UINextLevel);
			ui.GameLevelList = Scroll("GameLevelPanel", menu, false, "GameLevelList");
			// The level list button flips GameLevelPanel's active state and then calls
			// OpenLevelList.
			GameObject levelPanel = ui.GameLevelList.parent.parent.gameObject;
			ui.OpenLevelListText = Button("LevelListButton", menu, "Открыть список уровней", () => { levelPanel.SetActive(!levelPanel.activeSelf); ui.OpenLevelList(); }).transform.GetChild(0).GetComponent<Text>();
			ui.SelectedLevelName = Label("SelectedLevelName", menu);
			ui.EnergyCost = Label("EnergyCost", menu);
			ui.UIKvantText = Label("KvantText", menu);
			ui.LoopHelper = Label("LoopHelper", menu);
			ui.LevelTaskContent = Make("LevelTaskContent", menu).transform;
			ui.RobotListContent = Make("RobotListContent", menu, typeof(ToggleGroup)).transform;
			ui.MemoryCommandsList = Make("MemoryCommandsList", menu, typeof(ToggleGroup), typeof(GridLayoutGroup), typeof(MemoryButtonsSettings)).transform;
			ui.MemoryCellsContent = Make("MemoryCellsContent", menu, typeof(MemoryController), typeof(GridLayoutGroup)).transform;
			// MainMemoryController is the MemoryController on MemoryCellsContent.
			ui.MainMemoryController = ui.MemoryCellsContent.GetComponent<MemoryController>();

			Button("KvantButton", menu, "Кванты", ui.ShowKvantMenu);
			ui.KvantContent = Scroll("KvantPanel", menu, false, "KvantContent");
			// Apply and Close are placed on the KvantPanel, two parents above the content they
			// pass.
			Button("Apply", ui.KvantContent.parent.parent, "Применить", () => ui.ApplyKvantsToPlayers(ui.KvantContent));
			Button("Close", ui.KvantContent.parent.parent, "Закрыть", () => ui.CloseKvantMenu(ui.KvantContent));

			Transform modes = Make("Modes", menu, typeof(ToggleGroup)).transform;
			string[] modeNames = { "Add", "Replace", "Delete" };
			for (int i = 0; i < modeNames.Length; i++)
			{
				// Modes get the values 1, 2 and 3 for Add, Replace and Delete; Replace starts on
				// and is kept as replaceToggle.
				int mode = i + 1;
				Toggle t = Toggle(modeNames[i], modes, modeNames[i], modes.GetComponent<ToggleGroup>());
				// isOn is set before the listener is added, so the starting state does not call
				// ChangeCurMemoryMode.
				t.isOn = mode == 2;
				// ChangeCurMemoryMode is only called for the toggle that turns on, not for the one
				// the group turns off.
				t.onValueChanged.AddListener(on => { if (on) ui.ChangeCurMemoryMode(mode); });
				if (mode == 2) ui.replaceToggle = t;
			}
			Transform blocks = Make("Blocks", menu).transform;
			string[] blockNames = { "For", "While", "DoWhile", "If", "IfElse", "Func" };
			ui.loops = new Toggle[blockNames.Length];
			for (int i = 0; i < blockNames.Length; i++)
			{
				// The first five blocks get control codes 100 to 104; the sixth, Func, calls
				// AddFunction instead. Both listeners run whether the toggle turns on or off.
				int control = 100 + i;
				ui.loops[i] = Toggle(blockNames[i], blocks, blockNames[i]);
				if (i < 5) ui.loops[i].onValueChanged.AddListener(on => ui.ChooseCurCommandControl(control));
				else ui.loops[i].onValueChanged.AddListener(on => ui.MainMemoryController.AddFunction());
			}

			// Animation speed runs from 1 to 5 starting at 1, and each change updates the speed
			// label.
			ui.animSpeedSlider = Slider("AnimSpeed", menu, 1, 5, 1);
			Text speed = Label("AnimSpeedText", menu, "Скорость анимации: 1");
			ui.animSpeedSlider.onValueChanged.AddListener(v => { ui.SetAnimSpeed(ui.animSpeedSlider); ui.RefreshAnimSpeed(speed); });

			GameObject settings = Settings(menu, ui);
			Button("SettingsButton", menu, "Настройки", () => ui.ShowOrHiddenElem(settings));
			GameObject help = Panel("GameHelp", menu, false);
			Label("Text", help.transform, "Справка: выберите команду, поместите её в ячейку памяти и нажмите Старт.");
			Button("OpenUrl", help.transform, "Справочник", () => ui.OpenUrl("http://127.0.0.1:18080/help"));
			Button("HelpButton", menu, "Помощь", () => ui.ShowOrHiddenElem(help));
			Button("Exit", menu, "Выход", ui.ExitGame);
			Button("Restart", menu, "Заново", ui.RestartLevel);

			// Win, lose and level help windows start hidden and close themselves.
			ui.WinWindow = Window("WinWindow", menu, "Уровень пройден!");
			ui.LoseWindow = Window("LoseWindow", menu, "Уровень не пройден.");
			ui.HelpLevelWindow = Window("HelpLevelWindow", menu, "");

			// ScoutConsol holds four labels, an Answer field and a Check button that passes that
			// field to TGame.
			GameObject scout = Panel("ScoutConsol", menu, false);
			foreach (string name in new[] { "TopText", "CodeContent", "AllOverlap", "OverlapCount" }) Label(name, scout.transform);
			InputField answer = Field("Answer", scout.transform);
			Button("Check", scout.transform, "Ввод", () => tgame.CheckScoutConsolText(answer));
			ui.ScoutConsol = scout;

			// ConsolObj starts hidden and is given to ConsolInput; its buttons call ConsolInput
			// with their fields.
			GameObject dev = Panel("ConsolObj", menu, false);
			InputField robotName = Field("RobotName", dev.transform);
			InputField code = Field("Code", dev.transform);
			Button("SaveRobotName", dev.transform, "Робот", () => consol.SaveRobotName(robotName));
			Button("SetRobotCommands", dev.transform, "Программа", () => consol.SetRobotCommands(code));
			Button("Run", dev.transform, "Запуск", consol.Run);
			Button("ResetLvl", dev.transform, "Сброс", consol.ResetLvl);
			Button("CloseConsol", dev.transform, "Закрыть", consol.CloseConsol);
			consol.ConsolObj = dev;

			LoopWindows(menu, ui);
			// Hides the whole game menu only after all its children, including the block windows,
			// are built.
			menuObject.SetActive(false);
		}

		static GameObject Window(string name, Transform parent, string text)
		{
			GameObject window = Panel(name, parent, false);
			Label("Text", window.transform, text);
			Button("Close", window.transform, "Закрыть", () => window.SetActive(false));
			return window;
		}

		/// <summary>The block windows: each lookup is window.GetChild(0).FindChild(...).</summary>
		static void LoopWindows(Transform menu, Interface ui)
		{
			// Every block except For and Func has a condition, and only IfElse has an else part.
			ui.forWindow = LoopWindow("ForWindow", menu, ui, false, false);
			ui.whileWindow = LoopWindow("WhileWindow", menu, ui, true, false);
			ui.doWhileWindow = LoopWindow("DoWhileWindow", menu, ui, true, false);
			ui.ifWindow = LoopWindow("IfWindow", menu, ui, true, false);
			ui.ifElseWindow = LoopWindow("IfElseWindow", menu, ui, true, true);
			ui.funcWindow = LoopWindow("FuncWindow", menu, ui, false, false);
			// Child 0 of each window is the "Panel" LoopWindow creates first, so the OK buttons
			// added here land inside it.
			Transform forPanel = ui.forWindow.transform.GetChild(0);
			InputField repeat = Field("RepeatAmountField", forPanel);
			Button("OK", forPanel, "OK", () => ui.AddForToMemory(repeat));
			Button("OK", ui.whileWindow.transform.GetChild(0), "OK", ui.AddWhileToMemory);
			Button("OK", ui.doWhileWindow.transform.GetChild(0), "OK", ui.AddDoWhileToMemory);
			Button("OK", ui.ifWindow.transform.GetChild(0), "OK", ui.AddIfToMemory);
			Button("OK", ui.ifElseWindow.transform.GetChild(0), "OK", ui.AddIfElseToMemory);
			Transform funcPanel = ui.funcWindow.transform.GetChild(0);
			// The Func window's field is looked up by name at click time rather than kept from
			// LoopWindow.
			Button("OK", funcPanel, "OK", () => ui.AddFuncToMemory(funcPanel.FindChild("CommandsAmountField").GetComponent<InputField>()));
		}

		static GameObject LoopWindow(string name, Transform menu, Interface ui, bool condition, bool withElse)
		{
			GameObject window = Panel(name, menu, false);
			Transform panel = Panel("Panel", window.transform).transform;
			// The commands-amount slider starts at 1 on a 0 to 1 range; each change refreshes the
			// panel's text.
			Slider slider = Slider("CommandsAmountSlider", panel, 0, 1, 1);
			Field("CommandsAmountField", panel);
			Label("CommandsAmount", panel, "Количество команд: 1");
			slider.onValueChanged.AddListener(v => ui.RefreshComandAmountSliderText(panel.gameObject));
			if (withElse)
			{
				Slider elseSlider = Slider("CommandsAmountSliderELSE", panel, 0, 1, 1);
				Field("CommandsAmountFieldELSE", panel);
				Label("CommandsAmountELSE", panel, "Количество команд: 1");
				// With an else part the main slider also refreshes the else slider, and the else
				// slider refreshes itself and then the text.
				slider.onValueChanged.AddListener(v => ui.RefreshElseSlider(slider));
				elseSlider.onValueChanged.AddListener(v => { ui.RefreshElseSlider(elseSlider); ui.RefreshComandAmountSliderText(panel.gameObject); });
			}
			// The error label is created hidden.
			Label("Error", panel, "Ошибка: проверьте параметры").gameObject.SetActive(false);
			if (condition)
			{
				// A hidden "Scroll" panel holds Content; the condition button opens it and lists
				// the operations, and a condition side lists sensors in it only while it is open.
				Transform content = Make("Content", Panel("Scroll", panel, false).transform).transform;
				foreach (string side in new[] { "first", "second" })
				{
					// The two condition sides are input fields named "first" and "second".
					InputField field = Field(side, panel);
					SensorChoice(field.gameObject, ui, content);
				}
				Button conditionButton = Button("condition", panel, ">");
				conditionButton.onClick.AddListener(() => { content.parent.gameObject.SetActive(true); ui.ShowAllOperations(conditionButton.transform); });
			}
			return window;
		}

		/// <summary>Choosing a condition's side opens the list of the robot's sensors under it.</summary>
		static void SensorChoice(GameObject field, Interface ui, Transform content)
		{
			// A Button is added to the InputField's own object, so a click on the field runs
			// CheckSensorInput and then lists the sensors if the Scroll panel is already open.
			Button choose = field.AddComponent<Button>();
			choose.onClick.AddListener(() =>
			{
				ui.CheckSensorInput(field.transform);
				if (content.parent.gameObject.activeSelf) ui.ShowAllSensors(content);
			});
		}
	}
}
