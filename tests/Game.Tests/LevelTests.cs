/*
 * Checks the level model and the program runners without the screen: level texts are split and fed
 * to a TLevel whose robots get programs and are stepped, or a Carriage is given program text and
 * asked for one command per tick. The constructor puts a TGame with an Interface into an empty
 * scene, since TLevel.Initial and the sensor reads go through them. Load makes the loaded level
 * TGame's only and current one. Scout and turret adapters are replaced with subclasses whose
 * GResetLevel does nothing, so ResetMap runs without prefabs.
 */
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Adapters whose GResetLevel needs what the prefab's Start sets up; the rest of it only draws.</summary>
	class QuietScout : GScout
	{
		public override void GResetLevel(Position pos, Directions dir) { }
	}

	class QuietTurret : GTurret
	{
		public override void GResetLevel(Position pos, Directions dir = Directions.dirNull) { }
	}

	public class LevelTests : System.IDisposable
	{
		/// <summary>A corridor five cubes long (y 0..4, x 0..1) with the scout Bot at its south end, facing north.</summary>
		const string Corridor = "Win>2{x:0,y:0,z:1}#MaxNC>Bot:10#SB>1&Add=x:0*2,y:0*5,z:0\\"
			+ "AddO=x:0,y:4,z:1=Type>3&Name>Bot&Direction>1&Charge>100&MaxCharge>100&AccessCommands>1,8&CommandEnergyCosts>1=1,8=1";

		/// <summary>The scene's TGame object, where LogPoliz reads sensors (every condition) and TLevel.Initial the command sprites.</summary>
		readonly TGame Game;

		/// <summary>
		/// Every test starts from a reset engine, with 22 empty sprites in AllCommands for
		/// TLevel.Initial.
		/// </summary>
		public LevelTests()
		{
			Engine.Reset();
			GameObject Go = new GameObject("TGame");
			Game = Go.AddComponent<TGame>();
			List<Sprite> AllCommands = new List<Sprite>();
			for (int i = 0; i < 22; i++) AllCommands.Add(new Sprite());
			Go.AddComponent<Interface>().AllCommands = AllCommands;
		}

		public void Dispose()
		{
			Engine.Reset();
		}

		/// <summary>Feeds a level text to a TLevel as TGame.LoadFileLevels and LevelLoadFromFile do, without drawing it.</summary>
		TLevel Load(string Text)
		{
			// A level text is a header, then "&", then the map entries split on backslashes; a
			// count of 2 keeps the later "&" between object properties inside the map part.
			string[] SplitMaps = Text.Split("&".ToCharArray(), 2);
			CreateMap CM = null;
			TLevel Level = new TLevel("Test", ref CM);
			Level.LoadMap(SplitMaps[1].Split(new char[] { '\\' }));
			foreach (TGameObject Obj in Level.ArrayObject.Values)
			{
				if (Obj is TScout) Obj.GA = new GameObject().AddComponent<QuietScout>();
				if (Obj is TTurret) Obj.GA = new GameObject().AddComponent<QuietTurret>();
			}
			// Initial reads the header part: victory conditions, each robot's cell limit and the
			// skybox.
			Level.Initial("Test", SplitMaps[0]);
			Game.Levels = new TLevel[] { Level };
			Game.CurrentIndLevel = 0;
			return Level;
		}

		/// <summary>Starts a robot's program as Interface.CreateCodeToCore, TGame.GenerSTR and BeginStepCurrentLevel do.</summary>
		static TPlayer Start(TLevel Level, string Name, string Program)
		{
			// ResetMap comes first, so each Start on the same level puts the robots back at their
			// start, which the tests that run several programs in a row depend on.
			Level.ResetMap();
			TPlayer Robot = (TPlayer)Level.ArrayObject[Name];
			Robot.NewCommand(Program);
			// Quant 1 for this robot alone makes it act from the first Step.
			Level.LoadCountDown(new Dictionary<string, int[]> { { Name, new int[] { 1 } } });
			// Sensors are read before the first Step so the first condition sees the start state.
			Level.UpdateSensors();
			return Robot;
		}

		/// <summary>Checks the command each tick gives (0: none, the program is over).</summary>
		static void Ticks(Carriage Trans, string Program, params int[] Commands)
		{
			for (int i = 0; i < Commands.Length; i++)
			{
				int Got = (int)Trans.GetCommand();
				// The message names the program and the tick, counted from 1.
				Assert.True(Got == Commands[i], Program + ": tick " + (i + 1) + " gave " + Got + ", not " + Commands[i]);
			}
		}

		/// <summary>Runs a program as Parser.ProgramParse sets it: Initial, then ResetPosition.</summary>
		static void Expect(string Program, params int[] Commands)
		{
			// A new Carriage for each call keeps the programs independent; Initial comes before
			// ResetPosition(true).
			Carriage Trans = new Carriage(0);
			Trans.Initial(Program);
			Trans.ResetPosition(true);
			Ticks(Trans, Program, Commands);
		}

		[Fact]
		public void LevelTextBuildsMapAndObjects()
		{
			TLevel Level = Load(Corridor);

			// x:0*2 and y:0*5 give two columns and five rows, so maxX is 2 and maxY 5.
			Assert.Equal(new int[] { 2, 5, 3 }, new int[] { Level.CurMap.maxX, Level.CurMap.maxY, Level.CurMap.maxZ });
			// Map is indexed z, y, x: Map[0][4][1] is a floor cube, and Map[1][4][0], Bot's cell
			// at x 0, y 4, z 1, has no relief and holds Bot's name.
			Assert.Equal(Reliefs.rlfCube, Level.CurMap.Map[0][4][1].CurrentRelief);
			Assert.Equal(Reliefs.rlfNone, Level.CurMap.Map[1][4][0].CurrentRelief);
			Assert.Equal(new List<string> { "Bot" }, Level.CurMap.Map[1][4][0].MasNamebject);
			TScout Bot = Assert.IsType<TScout>(Level.ArrayObject["Bot"]);
			Assert.Equal(new Position(0, 4, 1), Bot.CurPosition);
			// HP is not in the text, yet it reads 100.
			Assert.Equal("100", Bot.Properties["HP"]);
			// AccessCommands>1,8 allows cmdMoveBackward, so 8 is that command; turning left is not
			// allowed.
			Assert.True(Bot.AccessCommand[Commands.cmdMoveBackward]);
			Assert.False(Bot.AccessCommand[Commands.cmdTurnLeft]);
			Assert.Equal(new List<string> { "Bot" }, Level.CurrentPlayers);
			// Win>2 gives vicInPresence, and MaxNC>Bot:10 gives Bot ten cells.
			Assert.Equal(new List<VictoryConditions> { VictoryConditions.vicInPresence }, Level.IfWin);
			Assert.Equal(SkyBoxs.skyBlueGalaxy, Level.CurrentSB);
			Assert.Equal(10, Level.InterfaceLevel.getMaxCellPlayer("Bot"));
		}

		[Fact]
		public void ProgramGivesItsCommandsTickByTick()
		{
			// {0'2'1,2} runs its two-item body twice, $1 runs function 1 in place, and 0 marks the
			// end.
			Expect("0(1,2,3)", 1, 2, 3, 0);
			Expect("0({0'2'1,2},3)", 1, 2, 1, 2, 3, 0);
			Expect("0($1,3);1(1,2)", 1, 2, 3, 0);
			Expect("0({0'2'$1});1(2)", 2, 2, 0);

			// forward while more than two cubes are free ahead, else back: 4 and 3 free, then 2
			TLevel Level = Load(Corridor);
			TPlayer Bot = Start(Level, "Bot", "0({0'3'[Bot.ra.North>2'1'8]})");
			Assert.False(Level.Step());
			Assert.False(Level.Step());
			Assert.Equal(2, Bot.CurPosition.y);
			// Third pass: with only two cubes free, 8 takes Bot back to y 3; the fourth Step finds
			// the three passes done and reports the end.
			Assert.False(Level.Step());
			Assert.True(Level.Step());
			Assert.Equal(3, Bot.CurPosition.y);
		}

		[Fact]
		public void WhileAsLastItemEndsItsBlock()
		{
			TLevel Level = Load(Corridor);
			// Both loop kinds, as the only item of main, take Bot from y 4 to 0 in four Steps, and
			// the fifth Step ends the program.
			foreach (string Program in new string[] { "0({1'Bot.ra.North>0'1})", "0({2'Bot.ra.North>0'1})" })
			{
				TPlayer Bot = Start(Level, "Bot", Program);
				for (int i = 0; i < 4; i++) Assert.False(Level.Step());
				Assert.True(Level.Step());
				Assert.Equal(0, Bot.CurPosition.y);
			}
			// A false While ends function 1's body, so control returns to main's 9, and function
			// 2's 8 never runs.
			Expect("0($1,9);1({1'0'1});2(8)", 9, 0);
			// The inner While's condition is false, so each outer pass gives one 1 before the 9.
			Expect("0({0'2'1,{1'0'8}},9)", 1, 1, 9, 0);
		}

		[Fact]
		public void FalseIfAsLastItemRunsNothing()
		{
			// [0'1] has a false condition, so as the last item it gives nothing and the program
			// ends.
			Expect("0(9,[0'1])", 9, 0);
			Expect("0([0'1])", 0);
			Expect("0(9,[0'1]);1(2)", 9, 0);
		}

		[Fact]
		public void ForOfNoRepeatsSkipsItsBody()
		{
			// A count of 0 skips the body, so the outer loop's passes give only its 8.
			Expect("0({0'0'1},9)", 9, 0);
			Expect("0({0'2'{0'0'1},8})", 8, 8, 0);
		}

		[Fact]
		public void DoWhileChecksItsConditionAfterEachPass()
		{
			TLevel Level = Load(Corridor);
			// With ==3, pass one reaches y 3 where the range is 3, so a second pass goes to y 2
			// and stops; with ==9, one pass to y 3 and the trailing 1 also end at y 2.
			foreach (string Program in new string[] { "0({2'Bot.ra.North==3'1})", "0({2'Bot.ra.North==9'1},1)" })
			{
				TPlayer Bot = Start(Level, "Bot", Program);
				for (int i = 0; i < 4; i++) Level.Step();
				Assert.True(Bot.CurPosition.y == 2, Program + " ended at y " + Bot.CurPosition.y);
			}
		}

		[Fact]
		public void EmptyBlockDoesNothing()
		{
			// Empty loop, if and else parts give no command, and the item after them runs next.
			Expect("0({0'3'},1)", 1, 0);
			Expect("0([1'],1)", 1, 0);
			Expect("0({1'1'},{2'1'},9)", 9, 0);
			Expect("0(1,{0'3'})", 1, 0);
			Expect("0(9,[1''])", 9, 0);
			Expect("0([0''],[1''1],9)", 9, 0);
		}

		[Fact]
		public void EmptyFunctionDoesNothing()
		{
			// Empty function bodies are skipped, and an empty main ends the program even when a
			// function holds commands.
			Expect("0($1,9);1()", 9, 0);
			Expect("0($1,9);1();2(8)", 9, 0);
			Expect("0();1(1)", 0);

			Transporter Trans = new Transporter();   // the list-based runner gives no command for an empty main or function
			Trans.Initial(3, new List<int> { 5, 5, 5 });
			Assert.Equal(Commands.cmdNone, Trans.GetCommand());
			Trans.AddCommand(0, 1);
			Assert.Equal(Commands.cmdNone, Trans.GetCommand());
		}

		[Fact]
		public void NewCommandStartsTheProgramAfresh()
		{
			TLevel Level = Load(Corridor);
			TPlayer Bot = (TPlayer)Level.ArrayObject["Bot"];
			Bot.NewCommand("0(1,1)");
			Level.LoadCountDown(new Dictionary<string, int[]> { { "Bot", new int[] { 1 } } });
			Level.UpdateSensors();
			Assert.False(Level.Step());
			Assert.False(Level.Step());
			Assert.True(Level.Step());
			Assert.Equal(2, Bot.CurPosition.y);

			// NewCommand on a robot whose program has ended replaces it without ResetMap: the next
			// Step runs the 8 and moves Bot back from y 2 to 3.
			Bot.NewCommand("0(8)");
			Assert.False(Level.Step());
			Assert.Equal(3, Bot.CurPosition.y);
		}

		[Fact]
		public void TurretProgramRunsAgainAfterReset()
		{
			// MaxNC gains Gun:1, and a turret Gun at (1,0,1) facing 1 has its own program 0(2),
			// which changes its direction from 1 to 4.
			TLevel Level = Load(Corridor.Replace("Bot:10", "Bot:10;Gun:1")
				+ "\\AddO=x:1,y:0,z:1=Type>4&Name>Gun&Direction>1&HP>10&Charge>10&AccessCommands>2&CommandEnergyCosts>2=0&Program>0(2)");
			TPlayer Gun = (TPlayer)Level.ArrayObject["Gun"];
			for (int Run = 0; Run < 2; Run++)
			{
				// Each ResetMap must restore direction 1 and let the program start again; the
				// second run checks it does.
				Level.ResetMap();
				Assert.Equal("1", Gun.Properties["Direction"]);
				Level.Step();
				Assert.Equal("4", Gun.Properties["Direction"]);
				Level.Step();   // the program ends
			}
		}

		[Fact]
		public void CompasAndPickSensorsServeConditions()
		{
			// the level gives the programs (Parser.ProgramParse); they run as TPlayer.Do runs them, after the sensors' update
			TLevel Level = Load("Win>1#MaxNC>Bot:10;P:5#SB>1&Add=x:0*2,y:0*5,z:0\\"
				+ "AddO=x:0,y:4,z:1=Type>3&Name>Bot&Direction>1&Charge>100&MaxCharge>100&AccessCommands>1,8&CommandEnergyCosts>1=1,8=1"
				+ "&Program>0([Bot.compas==1'1'8],[Bot.compas==3'1'8])\\"
				+ "AddO=x:1,y:4,z:1=Type>1&Name>P&Direction>1&Charge>100&MaxCharge>100&AccessCommands>1,8&CommandEnergyCosts>1=1,8=1"
				+ "&CostOneResorce>0&CurrentCapacity>2&MaxCurrentCapacity>5&Program>0([P.pick==2'1'8],[P.pick!=2'1'8])");
			// Bot faces north, so compas is 1: the first if gives 1 and the second its else 8. P
			// carries 2, so pick==2 gives 1 and pick!=2 its else 8.
			Level.UpdateSensors();
			Ticks(((TPlayer)Level.ArrayObject["Bot"]).TransPlayer, "Bot", 1, 8, 0);
			Ticks(((TPlayer)Level.ArrayObject["P"]).TransPlayer, "P", 1, 8, 0);
		}

		[Fact]
		public void ConditionsJoinComparisonsWithLogicalOperators()
		{
			// Bot faces north (compas 1) with four free cubes ahead (ra.North 4)
			TLevel Level = Load(Corridor);
			// & joins comparisons; !Bot.compas is false because compas is 1, so the second if
			// takes its else 8, while the true While condition gives a 1 on its first tick.
			TPlayer Bot = Start(Level, "Bot", "0([Bot.ra.North==4&Bot.compas==1'1'8],[!Bot.compas&Bot.ra.North>2'1'8])");
			Ticks(Bot.TransPlayer, "if", 1, 8, 0);
			Bot = Start(Level, "Bot", "0({1'Bot.ra.North==4&Bot.compas==1'1},8)");
			Ticks(Bot.TransPlayer, "while", 1);
		}

		[Fact]
		public void TurretInTheWinZoneDoesNotStandInForARobot()
		{
			// A turret stands on the win cell (0,0,1), yet WinCheck stays false until Bot itself
			// is moved there.
			TLevel Level = Load(Corridor + "\\AddO=x:0,y:0,z:1=Type>4&Name>Gun&Direction>1&HP>10&Charge>10&AccessCommands>2&CommandEnergyCosts>2=0");
			Assert.False(Level.WinCheck());
			Level.ArrayObject["Bot"].CurPosition = new Position(0, 0, 1);
			Assert.True(Level.WinCheck());
		}
	}
}
