/*
 * Tests that run scenes through Play and Session: loading the game one second after start, the
 * free camera flying into the teleport, and music cycling through its clips and surviving a
 * reload. Dispose calls Engine.Reset after each test.
 */
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ComponentTests : System.IDisposable
	{
		/// <summary>No scene is left behind for the tests that build their own objects.</summary>
		public void Dispose()
		{
			Engine.Reset();
		}

		[Fact]
		public void FirstSceneLoadsTheGameOneSecondAfterStart()
		{
			Session session = new Session(new Play().Data, false);
			FirstScene first = Object.FindObjectOfType<FirstScene>();
			// 0.9 s falls short of one second and 0.9 + 0.2 = 1.1 s passes it, so the loaded scene
			// must change between the two waits.
			session.Execute("wait 0.9");
			Assert.Equal(0, Engine.LoadedScene);
			session.Execute("wait 0.2");
			Assert.Equal(1, Engine.LoadedScene);
			Assert.Equal(100f, first.loadProgress);
			// A destroyed Object converts to false, so this checks that FirstScene went away with
			// the load.
			Assert.False(first);
			Assert.True(Play.Active("TGame"));
			Assert.True(Play.Active("Music"));
		}

		[Fact]
		public void FreeCameraFliesIntoTheTeleportWhichMovesItAndTheBlocksAreCombined()
		{
			Play play = new Play();
			Transform free = Session.Find("FreeCamera").transform;
			Vector3 start = free.position;
			play.Do("key J");   // outside the teleport's trigger
			Assert.Equal(start, free.position);
			play.Do("axis Vertical 1", "key Space+Vertical=1", "axis Mouse X 2");
			Assert.Equal(start.z + 30 * Engine.Step, free.position.z, 3);
			Assert.Equal(10, free.eulerAngles.y, 1);
			play.Do("key J");
			Assert.Equal(Session.Find("Teleport/Target").transform.position + Vector3.up * 2, free.position);

			Assert.Equal(24, Play.Get<MeshFilter>("Blocks").sharedMesh.vertices.Length);
			// Only the renderer on Blocks itself may be enabled, and those of its children must be
			// off.
			Assert.All(Session.Find("Blocks").GetComponentsInChildren<MeshRenderer>(true), r => Assert.Equal(r.gameObject.name == "Blocks", r.enabled));
		}

		[Fact]
		public void MusicPlaysTheNextClipWhenOneEnds()
		{
			Play play = new Play();
			MusicController music = Play.Get<MusicController>("Music");
			AudioSource source = Play.Get<AudioSource>("Music");
			for (int i = 0; i < 3; i++) Assert.Equal("Music " + i, music.audios[i].name);
			for (int i = 0; i < 3; i++)
			{
				int cur = music.curMusic;
				Assert.Same(music.audios[cur], source.clip);
				Assert.True(source.isPlaying);
				play.Do("wait " + music.audios[cur].length);
				Assert.Equal((cur + 1) % 3, music.curMusic);
			}
			Application.LoadLevel(0);   // the loader scene, which holds the music, once more
			play.Do("wait 1.5");
			// Reloading scene 0 must leave exactly one object with a MusicController, and it must
			// be the original instance.
			Assert.Same(music, Assert.Single(Engine.AllObjects(), o => o.GetComponent<MusicController>()).GetComponent<MusicController>());
		}
	}
}
