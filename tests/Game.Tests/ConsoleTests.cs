/*
 * Tests that drive the Player's scene through Play: solving the scout's word puzzle, typing and
 * running a program in the developer console, and editing, reloading and writing back the test
 * level. Each test clicks, types and presses keys as a user would, then checks robot positions and
 * UI text. Dispose resets Engine so no scene outlives a test.
 */
using System;
using System.IO;
using GalbeVia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The scout's word console, the developer console and the test level, through the Player's scene.</summary>
	public class ConsoleTests : IDisposable
	{
		const string Scout = "Canvas/GameMenu/ScoutConsol";
		const string Dev = "Canvas/GameMenu/ConsolObj";

		public void Dispose()
		{
			Engine.Reset();
		}

		static string Text(string Path)
		{
			return Play.Get<Text>(Path).text;
		}

		/// <summary>
		/// Looks a robot up by name in the current level's object table and casts it to TPlayer.
		/// </summary>
		static TPlayer Robot(string Name)
		{
			return (TPlayer)Play.Get<TGame>("TGame").GetCurrentLevel().ArrayObject[Name];
		}

		/// <summary>
		/// Types the word into the Answer field, then clicks Check, which spends one attempt unless
		/// the word is right.
		/// </summary>
		static void Guess(Play P, string Word)
		{
			P.Do("type " + Scout + "/Answer " + Word, "click " + Scout + "/Check");
		}

		[Fact]
		public void ScoutHackOpensTheWordConsoleAndTheRightWordLetsTheRunGoOn()
		{
			Play P = new Play();
			P.Do("click Canvas/MainMenu/MainButtonsFon/Offline", "wait 1", "click Canvas/MainMenu/SelectLevel/Scroll/LevelList/#3", "wait 1");
			P.Program("R1", 15, 1, 1, 16, 19);
			P.Program("H1", 1, 1, 1, 1, 1, 1, 1, 1, 1, 5);
			P.Do("click Canvas/GameMenu/Run", "wait 10");

			TGame Game = Play.Get<TGame>("TGame");
			GeneratorWord Gener = Game.gener;
			// An open word console pauses the run: stepping stops and timeScale is 0 until the
			// right word is entered.
			Assert.True(Play.Active(Scout));
			Assert.False(Game.ActiveStep);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal("Консоль (Осталось 3 попытки)", Text(Scout + "/TopText"));
			Assert.Contains("<color=green>" + Gener.CurWord + "</color>", Text(Scout + "/CodeContent"));
			Assert.Equal(Gener.NumberOver, Text(Scout + "/AllOverlap"));

			string Decoy = Gener.FailWord[0];
			Guess(P, Decoy);
			// Shows how many letters the guess shares with the answer, out of 5, as
			// SearchSimilarWords counts them.
			Assert.Equal(SearchSimilarWords.Search(Gener.CurWord, Decoy) + "/5", Text(Scout + "/OverlapCount"));
			Assert.Equal("Консоль (Осталось 2 попытки)", Text(Scout + "/TopText"));

			// each spent puzzle is replaced by a new one whose hints are its own decoys only
			for (int Puzzle = 0; Puzzle < 4; Puzzle++)
			{
				// Spending every attempt on a wrong word replaces the puzzle, which brings the
				// count back to 3 attempts.
				for (int Left = Gener.NumberAttempts; Left > 0; Left--) Guess(P, "ъъъъъ");
				Assert.Equal("Консоль (Осталось 3 попытки)", Text(Scout + "/TopText"));
				Assert.InRange(Gener.FailWord.Count, 1, 4);   // fewer only when an overlap group has no word to give
				Assert.All(Gener.FailWord, w => Assert.Contains("<color=green>" + w + "</color>", Text(Scout + "/CodeContent")));
				Assert.Equal(Gener.NumberOver, Text(Scout + "/AllOverlap"));
			}

			// The right word closes the console, switches off Turret1 and resumes the run at
			// timeScale 1.
			Guess(P, Gener.CurWord);
			Assert.False(Play.Active(Scout));
			Assert.False(Robot("Turret1").active);
			Assert.True(Game.ActiveStep);
			Assert.Equal(1f, Time.timeScale);
			P.Do("wait 22");
			Assert.True(Play.Active("Canvas/GameMenu/WinWindow"));
		}

		[Fact]
		public void DeveloperConsoleRunsATypedProgramResetsAndCloses()
		{
			Play P = new Play();
			// The Alt+5+8+0 chord opens the developer console only once a level is on screen.
			P.Do("key LeftAlt+Alpha5+Alpha8+Alpha0");
			Assert.False(Play.Active(Dev));   // only in the game screen
			P.Do("click Canvas/MainMenu/MainButtonsFon/Offline", "wait 1", "click Canvas/MainMenu/SelectLevel/Scroll/LevelList/#1", "wait 1");
			P.Do("key LeftAlt+Alpha5+Alpha8+Alpha0");
			Assert.True(Play.Active(Dev));

			P.Do("type " + Dev + "/RobotName H1", "click " + Dev + "/SaveRobotName",
				"type " + Dev + "/Code 0(1)", "click " + Dev + "/SetRobotCommands", "click " + Dev + "/Run", "wait 4");
			// One step from the start at (0, 5, 1), where ResetLvl puts H1 back below.
			Assert.Equal(new Position(0, 4, 1), Robot("H1").CurPosition);
			Assert.Equal("49", Text("Canvas/GameMenu/RobotListContent/H1UIRobot/Indicators/Charge/Text"));   // refreshed with no Start before

			P.Do("click " + Dev + "/ResetLvl", "wait 1");
			Assert.Equal(new Position(0, 5, 1), Robot("H1").CurPosition);
			P.Do("click " + Dev + "/CloseConsol");
			Assert.False(Play.Active(Dev));
		}

		[Fact]
		public void TestLevelLoadsReloadsAndIsWrittenBackAsALevel()
		{
			Play P = new Play();
			P.Do("key LeftAlt+L", "wait 1");
			Assert.True(Play.Active("Canvas/GameMenu"));
			Assert.Equal(new Position(4, 4, 1), Robot("P1").CurPosition);
			string Test = Path.Combine(P.Data, "EventsTest", "3_Test.txt");
			// The first '&'-separated part of Events/3.txt must match the first line of the test's
			// description file.
			Assert.Equal(File.ReadAllText(Path.Combine(P.Data, "Events", "3.txt")).Split('&')[0], File.ReadAllLines(Path.Combine(P.Data, "EventsTest", "3_TestDis.txt"))[0]);

			// Moves P1 from y 4 to y 3 and adds a robot P2, so the F5 reload below can show that
			// both edits were read.
			File.WriteAllText(Test, File.ReadAllText(Test).Replace("AddO=x:4,y:4,z:1=Type>1&Name>P1", "AddO=x:4,y:3,z:1=Type>1&Name>P1")
				+ "AddO=x:2,y:4,z:1=Type>1&Name>P2&Direction>1&Charge>50&MaxCharge>50&AccessCommands>1&CommandEnergyCosts>1=1&CostOneResorce>0&CurrentCapacity>0&MaxCurrentCapacity>1&TakeStep>1\n");
			File.WriteAllText(Path.Combine(P.Data, "EventsTest", "3_TestDis.txt"), "Win>1;3#MaxNC>H1:16;P1:16;P2:4#SB>2");
			P.Do("key F5", "wait 1");
			Assert.Equal(new Position(4, 3, 1), Robot("P1").CurPosition);
			P.Program("P2", 1);   // the added robot gets its panel and its program store
			P.Do("click Canvas/GameMenu/Run", "wait 4");
			Assert.Equal(new Position(2, 3, 1), Robot("P2").CurPosition);

			// F7 writes the test level out as EventsTest/3.txt. A fresh Play then installs it as
			// Events/3.txt, and the reload must show P1 where the edit put it.
			P.Do("key F7");
			string Written = File.ReadAllText(Path.Combine(P.Data, "EventsTest", "3.txt"));

			P = new Play(setup: data => File.WriteAllText(Path.Combine(data, "Events", "3.txt"), Written));
			P.Do("key LeftAlt+L", "wait 1");
			Assert.True(Play.Active("Canvas/GameMenu"));
			Assert.Equal(new Position(4, 3, 1), Robot("P1").CurPosition);
		}
	}
}
