/*
 * Drives the whole game through the Player, from the main menu into offline levels, and checks
 * what the screen shows and what the robots do. Each test builds a Play, sometimes rewriting level
 * files in its data folder first, and then sends it scripted clicks, typing, slides, keys and
 * waits by scene path. Programs placed in the memory cells are read back through
 * MemoryController.Parse as text such as "0(1,9)". A run ends in the win or lose window, or in
 * robot positions checked to one decimal place.
 */
using System;
using System.IO;
using GalbeVia;
using UnityEngine;
using UnityEngine.UI;
using Player;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start, the offline levels and programming the robots in the game screen, through the Player.</summary>
	public class GameScreenTests : IDisposable
	{
		/// <summary>
		/// Cells are addressed as children by index: "/#1" is the first command slot and right
		/// clicks on "/#0" add slots before they are filled, as the Lane tests do before placing
		/// six commands.
		/// </summary>
		const string Memory = "Canvas/GameMenu/MemoryCellsContent";
		/// <summary>A picker at the south end of a six-cell lane, facing north, a crystal at the north end.</summary>
		const string Lane = "Win>1#MaxNC>P1:10#SB>1&Add=x:0,y:0*6,z:0\\AddO=x:0,y:5,z:1=Type>1&Name>P1&Direction>1&Charge>100&MaxCharge>100"
			+ "&AccessCommands>1,6,7,8,9&CommandEnergyCosts>1=1,6=1,7=1,8=1,9=1&CostOneResorce>0&CurrentCapacity>0&MaxCurrentCapacity>5&TakeStep>1"
			+ "\\AddO=x:0,y:0,z:1=Type>5&Name>Crystal1&Capacity>1";

		/// <summary>
		/// xUnit disposes the class instance after each test, so resetting the Engine here keeps
		/// one test's scene from carrying into the next.
		/// </summary>
		public void Dispose() { Engine.Reset(); }

		/// <summary>
		/// Starts the game with Lane as its only level and opens it; the callback gets the game's
		/// data folder and edits its Levels files before the level list is built.
		/// </summary>
		static Play OpenLane()
		{
			Play p = new Play(setup: data =>
			{
				// Deleting every shipped level first is what makes entry #0 of the offline list
				// the Lane level and no other.
				foreach (string f in Directory.GetFiles(Path.Combine(data, "Levels"))) File.Delete(f);
				File.WriteAllText(Path.Combine(data, "Levels", "Lane.txt"), Lane);
			});
			p.Do("click Canvas/MainMenu/MainButtonsFon/Offline", "click Canvas/MainMenu/SelectLevel/Scroll/LevelList/#0");
			return p;
		}

		/// <summary>
		/// Picks a command in the palette, then clicks the cell that receives it; the digit in a
		/// palette name such as "9UICommand" is the number that later appears in Program()'s text.
		/// </summary>
		static void Put(Play p, string command, int cell)
		{
			p.Do("click Canvas/GameMenu/MemoryCommandsList/" + command, "click " + Memory + "/#" + cell);
		}

		/// <summary>
		/// Parses the selected robot's visible cells; "0(...)" is the main function,
		/// {kind'argument'body} a loop, [condition'then'else] an if and $n a call, so
		/// "0({0'5'1},9)" repeats one step five times and then runs 9.
		/// </summary>
		static string Program() { return Play.Get<MemoryController>(Memory).Parse(); }

		/// <summary>
		/// Gives the picker's world x position; the Lane tests take it after a run, where one
		/// forward step leaves 4 and two leave 3.
		/// </summary>
		static float RobotY() { return Session.Find("Lane/Picker_1").transform.position.x; }

		/// <summary>
		/// Callers pick a wait long enough for the whole program to run before the win window is
		/// checked.
		/// </summary>
		static bool Won(Play p, float seconds)
		{
			p.Do("click Canvas/GameMenu/Run", "wait " + seconds);
			return Play.Active("Canvas/GameMenu/WinWindow");
		}

		[Fact]
		public void StartReachesTheMainMenu()
		{
			// Everything the engine logs during start goes into this list, and the list must stay
			// empty, so any new log line at start fails the test.
			System.Collections.Generic.List<string> printed = new System.Collections.Generic.List<string>();
			Action<string> console = Engine.Log;
			Engine.Log = printed.Add;   // without the server the version check and the bundle download fail quietly
			// The finally restores the original log even if the start throws, so later tests log
			// normally.
			try { new Play(); }
			finally { Engine.Log = console; }
			Assert.Empty(printed);
			foreach (string path in new[] { "Canvas/MainMenu/LoginInputField", "Canvas/MainMenu/PasswordInputField", "Canvas/MainMenu/MainButtonsFon/Join",
				"Canvas/MainMenu/MainButtonsFon/Offline", "Canvas/MainMenu/MainButtonsFon/Exit" })
				Assert.True(Play.Active(path), path);
			// The Local server toggle is on from the start, and LoadingProgress ends with the
			// message shown when no server answers.
			Assert.True(Play.Get<Toggle>("Canvas/MainMenu/ChooseServer/Scroll/ServerListContent/Local").isOn);
			Assert.StartsWith("59:5", Play.Get<Text>("Canvas/Timer").text);
			Assert.Equal("Сервер временно недоступен!", Play.Get<Text>("LoadingProgress").text);
		}

		[Fact]
		public void OfflineLevelIsBuiltWithItsRobotsAndMemoryCells()
		{
			Play p = new Play();
			p.Do("click Canvas/MainMenu/MainButtonsFon/Offline");
			Transform list = Session.Find("Canvas/MainMenu/SelectLevel/Scroll/LevelList").transform;
			// Four shipped levels are listed, and the first is labelled 1_Crystals, the same name
			// its objects carry in the scene below.
			Assert.Equal(4, list.childCount);
			Assert.Equal("1_Crystals", list.GetChild(0).GetChild(0).GetComponent<Text>().text);
			p.Do("click Canvas/MainMenu/SelectLevel/Scroll/LevelList/#0");
			Assert.True(Play.Active("Canvas/GameMenu"));
			Transform picker = Session.Find("1_Crystals/Picker_1").transform;
			// The picker's start is checked both by position and by a yaw of 270 degrees, within
			// one decimal place.
			Assert.Equal(new Vector3(4, 0.5f, 0), picker.position);
			Assert.Equal(270, picker.eulerAngles.y, 1);
			Assert.Equal(3, Session.Find("1_Crystals").GetComponentsInChildren<GResource>().Length);
			// This level gives fourteen command cells; the panel has one child more than that.
			Assert.Equal(14 + 1, Session.Find(Memory).transform.childCount);
			Assert.Equal(5, Session.Find("Canvas/GameMenu/MemoryCommandsList").transform.childCount);
			Assert.True(Play.Active("Canvas/GameMenu/LevelTaskContent/Соберите все ресурсы"));
			Assert.True(Play.Active("Canvas/GameMenu/RobotListContent/P1UIRobot"));
		}

		[Fact]
		public void CommandsInCellsWinAndAnUnsolvedProgramLoses()
		{
			Play p = OpenLane();
			// A lone 9 does not solve Lane, so after six seconds the lose window opens instead of
			// the win window.
			Put(p, "9UICommand", 1);
			Assert.Equal("0(9)", Program());
			Assert.False(Won(p, 6));
			Assert.True(Play.Active("Canvas/GameMenu/LoseWindow"));

			// In delete mode a click empties the cell and the helper line turns red with its
			// notice, leaving "0()".
			p.Do("click Canvas/GameMenu/Modes/Delete", "click " + Memory + "/#1");
			Assert.Equal("Вы находитесь в режиме удаления", Play.Get<Text>("Canvas/GameMenu/LoopHelper").text);
			Assert.Equal(Color.red, Play.Get<Text>("Canvas/GameMenu/LoopHelper").color);
			Assert.Equal("0()", Program());
			// Replace mode is chosen again before placing, and five right clicks on #0 make cells
			// 1 to 6 available for five steps and the 9.
			p.Do("click Canvas/GameMenu/Modes/Replace");
			for (int i = 0; i < 5; i++) p.Do("rclick " + Memory + "/#0");
			for (int i = 1; i <= 5; i++) Put(p, "1UICommand", i);
			Put(p, "9UICommand", 6);
			Assert.Equal("0(1,1,1,1,1,9)", Program());
			// Five forward steps cross the six-cell lane to the crystal, and the 9 that follows
			// wins; fourteen seconds covers all six commands.
			Assert.True(Won(p, 14));
		}

		/// <summary>Each block is built through its window and gives the text Carriage runs; a range-finder loop brings the picker to the crystal.</summary>
		[Theory]
		[InlineData("For", "", "0({0'5'1},9)")]
		[InlineData("While", "SensorДальномер/Directions/North", "0({1'P1.ra.North>0'1},9)")]
		[InlineData("DoWhile", "SensorДальномер/Directions/North", "0({2'P1.ra.North>0'1},9)")]
		[InlineData("While", "SensorКристаллы", "0({1'P1.pick>0'1},9)")]
		public void LoopBlocksGiveTheirProgram(string block, string sensor, string program)
		{
			Play p = OpenLane();
			// One added slot is enough: the block goes in cell 1, its single-cell body in cell 2,
			// and the 9 in cell 3 lands after the block.
			p.Do("rclick " + Memory + "/#0", "click Canvas/GameMenu/Blocks/" + block, "click " + Memory + "/#1");
			string window = "Canvas/GameMenu/" + block + "Window/Panel/";
			// For takes only a repeat count; While and DoWhile take a sensor on the left and 0 on
			// the right, which gives conditions such as P1.ra.North>0.
			if (block == "For") p.Do("type " + window + "RepeatAmountField 5");
			else p.Do("click " + window + "first", "click " + window + "Scroll/Content/" + sensor, "type " + window + "second 0");
			p.Do("click " + window + "OK");
			Put(p, "1UICommand", 2);
			Put(p, "9UICommand", 3);
			Assert.Equal(program, Program());
			// The crystal-sensor While is checked only for its text; the other three must take the
			// picker five cells and win.
			if (!program.Contains("pick")) Assert.True(Won(p, 16));
		}

		[Fact]
		public void IfElseAndFunctionCallGiveTheirProgram()
		{
			Play p = OpenLane();
			string window = "Canvas/GameMenu/IfElseWindow/Panel/";
			// The condition is range-finder North, operator <, value 3; the 9 in cell 2 becomes
			// the then part and the 1 in cell 4 the third part of the if's text.
			p.Do("rclick " + Memory + "/#0", "click Canvas/GameMenu/Blocks/IfElse", "click " + Memory + "/#1",
				"click " + window + "first", "click " + window + "Scroll/Content/SensorДальномер/Directions/North",
				"click " + window + "condition", "click " + window + "Scroll/Content/LoopOperation<UI", "type " + window + "second 3",
				"click " + window + "OK");
			Put(p, "9UICommand", 2);
			Put(p, "1UICommand", 4);
			Assert.Equal("0([P1.ra.North<3'9'1])", Program());
			p.Do("click Canvas/GameMenu/Run", "wait 6");
			// At the lane's start the range to the north is not below 3, so the third part's
			// single step runs and the picker stops at x 4.
			Assert.Equal(4, RobotY(), 1);

			p = OpenLane();
			// The slider gives the function two cells; "Func,1," places a call to function 1 in
			// cell 1, and cells 3 and 4 hold that function's two steps.
			p.Do("click Canvas/GameMenu/Blocks/Func", "slide Canvas/GameMenu/FuncWindow/Panel/CommandsAmountSlider 2", "click Canvas/GameMenu/FuncWindow/Panel/OK");
			Put(p, "Func,1,", 1);
			Put(p, "1UICommand", 3);
			Put(p, "1UICommand", 4);
			Assert.Equal("0($1);1(1,1)", Program());
			p.Do("click Canvas/GameMenu/Run", "wait 8");
			// The function's two steps take the picker one cell further than the if's single step,
			// to x 3.
			Assert.Equal(3, RobotY(), 1);
		}

		/// <summary>A click on a block's icon shrinks it; when its body ends with an inner block, all of that block's cells return to the outer one.</summary>
		[Fact]
		public void ShrinkingABlockThatEndsWithAnInnerBlockFreesAllItsCells()
		{
			Play p = OpenLane();
			// Four extra slots hold an outer For in cell 1 with a four-cell body, a step in cell 2
			// and an inner For in cell 3 with a three-cell body.
			for (int i = 0; i < 4; i++) p.Do("rclick " + Memory + "/#0");
			p.Do("click Canvas/GameMenu/Blocks/For", "click " + Memory + "/#1", "type Canvas/GameMenu/ForWindow/Panel/RepeatAmountField 2",
				"slide Canvas/GameMenu/ForWindow/Panel/CommandsAmountSlider 4", "click Canvas/GameMenu/ForWindow/Panel/OK");
			Put(p, "1UICommand", 2);
			p.Do("click Canvas/GameMenu/Blocks/For", "click " + Memory + "/#3", "type Canvas/GameMenu/ForWindow/Panel/RepeatAmountField 3",
				"slide Canvas/GameMenu/ForWindow/Panel/CommandsAmountSlider 3", "click Canvas/GameMenu/ForWindow/Panel/OK");
			// Clicking the outer block's icon in replace mode shrinks it; the text shows only the
			// step left in the loop, no inner For, and the 9 in cell 4 after the loop.
			p.Do("click Canvas/GameMenu/Modes/Replace", "click " + Memory + "/#1");
			Put(p, "9UICommand", 4);
			Assert.Equal("0({0'2'1},9)", Program());
		}

		[Fact]
		public void EachRobotKeepsItsOwnProgram()
		{
			Play p = new Play();
			// Level #1 has two robots, and the one selected on opening is H1, whose program is
			// kept in Saver/MemoryCells/H1_plMemory.
			p.Do("click Canvas/MainMenu/MainButtonsFon/Offline", "click Canvas/MainMenu/SelectLevel/Scroll/LevelList/#1");
			p.Do("rclick " + Memory + "/#0", "click Canvas/GameMenu/Blocks/For", "click " + Memory + "/#1",
				"type Canvas/GameMenu/ForWindow/Panel/RepeatAmountField 2", "click Canvas/GameMenu/ForWindow/Panel/OK");
			Put(p, "1UICommand", 2);
			Assert.Equal("0({0'2'1})", Program());
			// Choosing P1 swaps in its own empty cells and its palette, which has the 9 command,
			// while H1's loop stays in its memory object.
			p.Do("click Canvas/GameMenu/RobotListContent/P1UIRobot");
			Assert.True(Play.Active("Canvas/GameMenu/MemoryCommandsList/9UICommand"));
			Assert.Equal("0()", Program());
			Assert.Equal("0({0'2'1})", Session.Find("Saver/MemoryCells/H1_plMemory").GetComponent<MemoryController>().Parse());
			Put(p, "9UICommand", 1);
			// Switching back restores H1's loop to the visible cells while P1's 9 stays in its own
			// memory object.
			p.Do("click Canvas/GameMenu/RobotListContent/H1UIRobot");
			Assert.Equal("0({0'2'1})", Program());
			Assert.Equal("0(9)", Session.Find("Saver/MemoryCells/P1_plMemory").GetComponent<MemoryController>().Parse());
		}

		[Fact]
		public void PauseStopsTheProgramAndResumeGoesOn()
		{
			Play p = OpenLane();
			for (int i = 0; i < 5; i++) p.Do("rclick " + Memory + "/#0");
			for (int i = 1; i <= 5; i++) Put(p, "1UICommand", i);
			Put(p, "9UICommand", 6);
			// After four seconds Pause freezes the run: the button is relabelled and the picker's
			// x stays the same, to two decimal places, for six more seconds.
			p.Do("click Canvas/GameMenu/Run", "wait 4", "click Canvas/GameMenu/Pause");
			Assert.Equal("Возобновить", Play.Get<Text>("Canvas/GameMenu/Pause/Text").text);
			float paused = RobotY();
			p.Do("wait 6");
			Assert.Equal(paused, RobotY(), 2);
			// A second press resumes; twelve more seconds finish the route, the button label
			// returns and the win window opens.
			p.Do("click Canvas/GameMenu/Pause", "wait 12");
			Assert.Equal("Пауза", Play.Get<Text>("Canvas/GameMenu/Pause/Text").text);
			Assert.True(Play.Active("Canvas/GameMenu/WinWindow"));
		}

		[Fact]
		public void LevelsChosenInTheGameGiveEachRobotItsCellsPaletteAndProgram()
		{
			Play p = new Play();
			// From level #1 with P1 selected, the in-game level list reopens level #0, 1_Crystals;
			// Next then goes to a level with both P1 and H1 and twelve cells.
			p.Do("click Canvas/MainMenu/MainButtonsFon/Offline", "click Canvas/MainMenu/SelectLevel/Scroll/LevelList/#1", "click Canvas/GameMenu/RobotListContent/P1UIRobot",
				"click Canvas/GameMenu/LevelListButton", "click Canvas/GameMenu/GameLevelPanel/Scroll/GameLevelList/#0");
			Assert.NotNull(Session.Find("1_Crystals"));
			p.Do("click Canvas/GameMenu/Next", "click Canvas/GameMenu/RobotListContent/P1UIRobot");
			Assert.True(Play.Active("Canvas/GameMenu/MemoryCommandsList/9UICommand"));
			Assert.Equal(12 + 1, Session.Find(Memory).transform.childCount);
			p.Program("P1", 1, 1, 1, 9, 9, 1, 1);
			// The text shows P1's seven commands stored in the order they were given.
			Assert.Equal("0(1,1,1,9,9,1,1)", Program());
			p.Program("H1", 1, 4, 4, 1, 1);
			// Only with both robots programmed is the level won within sixteen seconds.
			Assert.True(Won(p, 16));
		}

		[Fact]
		public void RobotWaitingForItsQuantStartsThenAndThePanelsFollowTheOthers()
		{
			Play p = new Play();
			p.Do("click Canvas/MainMenu/MainButtonsFon/Offline", "click Canvas/MainMenu/SelectLevel/Scroll/LevelList/#1");
			p.Program("H1", 1, 1);
			p.Program("P1", 1);
			// Entry #1 in the quant panel gets 5; after 7.5 seconds the picker is still at x 5 and
			// four seconds later it has stepped to 4, while H1's charge panel already reads 48.
			p.Do("click Canvas/GameMenu/KvantButton", "type Canvas/GameMenu/KvantPanel/Scroll/KvantContent/#1/InputField 5",
				"click Canvas/GameMenu/KvantPanel/Apply", "click Canvas/GameMenu/Run", "wait 7.5");
			Assert.Equal("48", Play.Get<Text>("Canvas/GameMenu/RobotListContent/H1UIRobot/Indicators/Charge/Text").text);
			Assert.Equal(5, Session.Find("2_TwoRobots/Picker_1").transform.position.x, 1);
			p.Do("wait 4");
			Assert.Equal(4, Session.Find("2_TwoRobots/Picker_1").transform.position.x, 1);
			// Reset puts the quant counter back to 1 and the picker back at x 5.
			p.Do("click Canvas/GameMenu/Reset");
			Assert.Equal("Квант: 1", Play.Get<Text>("Canvas/GameMenu/KvantText").text);
			Assert.Equal(5, Session.Find("2_TwoRobots/Picker_1").transform.position.x, 1);
		}

		[Fact]
		public void SettingsHelpRestartAndExit()
		{
			Play p = OpenLane();
			const string Settings = "Canvas/GameMenu/Settings";
			p.Do("click Canvas/GameMenu/SettingsButton");
			Assert.True(Play.Active(Settings));
			// The skybox button clears RenderSettings.skybox and relabels itself to offer turning
			// it on again.
			p.Do("click " + Settings + "/SkyBox");
			Assert.Null(RenderSettings.skybox);
			Assert.Equal("Включить скайбокс", Play.Get<Text>(Settings + "/SkyBox/Text").text);
			// Quality1 sets quality level 1, and the volume slider sets the AudioSource on TGame.
			p.Do("click " + Settings + "/Quality1", "slide " + Settings + "/Volume 0.25");
			Assert.Equal(1, QualitySettings.GetQualityLevel());
			Assert.Equal(0.25f, Play.Get<AudioSource>("TGame").volume);
			p.Do("click " + Settings + "/Close");
			Assert.False(Play.Active(Settings));
			p.Do("click Canvas/GameMenu/HelpButton");
			Assert.True(Play.Active("Canvas/GameMenu/GameHelp"));

			// A second after Restart the main menu shows again and the level is gone, with exactly
			// one root each of Music, TGame, Canvas and Main Camera, so restarting does not
			// duplicate them.
			p.Do("click Canvas/GameMenu/Restart", "wait 1");
			Assert.True(Play.Active("Canvas/MainMenu/MainButtonsFon/Offline"));
			Assert.False(Play.Active("Lane"));
			foreach (string root in new[] { "Music", "TGame", "Canvas", "Main Camera" })
				Assert.Single(Engine.AllObjects(), o => o.name == root && o.transform.parent == null);
			p.Do("click Canvas/MainMenu/MainButtonsFon/Exit");
			// The Exit button ends the session through Quit rather than returning to a menu.
			Assert.True(p.Session.Quit);
		}

		/// <summary>The second level with a barrier on the step before the human and turning left taken from its commands.</summary>
		[Fact]
		public void TheHumanNeitherJumpsOntoATakenCellNorRunsACommandItLacks()
		{
			Play p = new Play(setup: data =>
			{
				string level = Path.Combine(data, "Levels", "2_TwoRobots.txt");
				// Command 2 is removed from the human's access list, and an active type 8 object
				// B1, the barrier, is added at (0,3,2).
				File.WriteAllText(level, File.ReadAllText(level).Replace("AccessCommands>1,2,3,4&", "AccessCommands>1,3,4&") + "\\AddO=x:0,y:3,z:2=Type>8&Name>B1&Active>1");
			});
			p.Do("click Canvas/MainMenu/MainButtonsFon/Offline", "click Canvas/MainMenu/SelectLevel/Scroll/LevelList/#1");
			TGameObject human = Play.Get<TGame>("TGame").GetCurrentLevel().ArrayObject["H1"];
			p.Program("H1", 1, 4);
			p.Do("click Canvas/GameMenu/Run", "wait 6");
			// With the barrier on the cell ahead, the 1,4 program leaves H1 at (0,4,1).
			Assert.Equal(new Position(0, 4, 1), human.CurPosition);

			const string Dev = "Canvas/GameMenu/ConsolObj/";
			// After Reset, the Alt+5+8+0 chord brings up the console panel, which names H1, sets
			// program 0(2,1) and runs it; command 2 is not allowed, and H1 again ends at (0,4,1).
			p.Do("click Canvas/GameMenu/Reset", "key LeftAlt+Alpha5+Alpha8+Alpha0", "type " + Dev + "RobotName H1", "click " + Dev + "SaveRobotName",
				"type " + Dev + "Code 0(2,1)", "click " + Dev + "SetRobotCommands", "click " + Dev + "Run", "wait 5");
			Assert.Equal(new Position(0, 4, 1), human.CurPosition);
		}

		/// <summary>A human on a cell with a lamp the level starts off and one it starts on: one switch turns the first on and the second off.</summary>
		[Fact]
		public void TheHumanSwitchesEachLampFromItsLevelStateAndTheOffBallShrinksToNothing()
		{
			// A two-cell level: H1 at y 1 with commands 1 and 5, and on y 0 lamp L1 with Active 0
			// and lamp L2 with no Active given.
			Play p = new Play(setup: data => File.WriteAllText(Path.Combine(data, "Levels", "5_Lamp.txt"), "Win>3#MaxNC>H1:4#SB>1&Add=x:0,y:0*2,z:0"
				+ "\\AddO=x:0,y:1,z:1=Type>0&Name>H1&Direction>1&Charge>10&MaxCharge>10&AccessCommands>1,5&CommandEnergyCosts>1=1,5=1"
				+ "\\AddO=x:0,y:0,z:1=Type>9&Name>L1&Active>0\\AddO=x:0,y:0,z:1=Type>9&Name>L2"));
			// The new file sorts fifth among the level files, so it is entry #4.
			p.Do("click Canvas/MainMenu/MainButtonsFon/Offline", "click Canvas/MainMenu/SelectLevel/Scroll/LevelList/#4");
			p.Program("H1", 1, 5);
			p.Do("click Canvas/GameMenu/Run", "wait 8");
			// After the step and the switch, L1's Active is "1" and the level is not won; Lamp1's
			// ball is near full size while Lamp2's has shrunk to almost zero.
			Assert.Equal("1", Play.Get<TGame>("TGame").GetCurrentLevel().ArrayObject["L1"].Properties["Active"]);
			Assert.False(Play.Active("Canvas/GameMenu/WinWindow"));
			Assert.InRange(Play.Get<ParticleSystem>("5_Lamp/Lamp1/ErekiBall").startSize, 0.7f, 0.75f);
			Assert.InRange(Play.Get<ParticleSystem>("5_Lamp/Lamp2/ErekiBall").startSize, 0, 0.05f);
		}

		[Fact]
		public void CameraOrbitsAndZoomsTheDiamondMarksTheChosenRobotAndTheHumanWalks()
		{
			Play p = new Play();
			p.Do("click Canvas/MainMenu/MainButtonsFon/Offline", "click Canvas/MainMenu/SelectLevel/Scroll/LevelList/#1");
			Interface ui = Play.Get<Interface>("TGame");
			Transform camera = Session.Find("Main Camera").transform;
			float yaw = camera.eulerAngles.y;
			// A held drag from x 300 to 400 orbits the camera and changes its yaw.
			p.Do("mouse 300 400", "mouse 300 400 held", "mouse 400 400 held", "mouse 400 400");
			Assert.NotEqual(yaw, camera.eulerAngles.y, 1);
			p.Do("axis Mouse ScrollWheel 100");
			// A large scroll in clamps the distance at distanceMin, putting the camera
			// sqrt(height² + distanceMin²) from its target; a large scroll out clamps it at
			// distanceMax.
			Assert.Equal(Math.Sqrt(ui.height * ui.height + ui.distanceMin * ui.distanceMin), Vector3.Distance(camera.position, ui.target), 3);
			p.Do("axis Mouse ScrollWheel -100");
			Assert.Equal(ui.distanceMax, ui.distance);

			p.Do("click Canvas/GameMenu/RobotListContent/P1UIRobot");
			// Selecting P1 moves the Player Diamond onto the picker's DiamondPoint.
			Assert.Equal(Session.Find("2_TwoRobots/Picker_1/DiamondPoint").transform.position, Session.Find("Player Diamond").transform.position);
			p.Program("H1", 1);
			p.Do("click Canvas/GameMenu/Run", "wait 1.3");
			// 1.3 seconds into H1's step, its Animator's State is 1.
			Assert.Equal(1, Play.Get<Animator>("2_TwoRobots/Human_1").GetInteger("State"));
		}
	}
}
