// The start program's prefabs and art placeholders, registered under the names Resources.Load asks for.
using System;
using UnityEngine;
using UnityEngine.UI;
using GalbeVia;
using static Player.Build;

namespace Player
{
	/// <summary>
	/// Everything here goes into Resources by name; Scenes later loads "Sky", "0" and "GameCube"
	/// from it, so Session calls Register before any scene is built.
	/// </summary>
	static class Prefabs
	{
		public static void Register()
		{
			// Twenty materials named "0" to "19"; the game scene's blocks use "0".
			for (int i = 0; i < 20; i++) Resources.Register(i.ToString(), new Material { name = i.ToString() });
			// One material per SkyBoxs name, keyed "Sky" plus that name, and a plain "Sky" that
			// the game scene sets as the starting skybox.
			foreach (string sky in Enum.GetNames(typeof(SkyBoxs))) Resources.Register("Sky" + sky, new Material { name = "Sky" + sky });
			Resources.Register("Sky", new Material { name = "Sky" });
			Resources.Register("BlockFon", new Texture2D(1, 1));
			// One texture per pair of TypeGameObject and Actions values, keyed by the two numbers
			// written one after the other, e.g. values 1 and 2 give "StaticObjectMat12".
			foreach (int tg in Enum.GetValues(typeof(TypeGameObject)))
				foreach (int act in Enum.GetValues(typeof(Actions)))
					Resources.Register("StaticObjectMat" + tg + act, new Texture2D(1, 1));
			// Three clips "Music 0" to "Music 2" whose lengths are 90 + 30 * i: 90, 120 and 150.
			for (int i = 0; i < 3; i++) Resources.Register("Music " + i, new AudioClip { length = 90 + 30 * i });

			UiPrefabs();
			WorldPrefabs();
		}

		static void UiPrefabs()
		{
			// Each UI prefab is a parentless object registered under its own name; its child names
			// match the ones Session paths use to reach it.
			GameObject button = Make("CompetitionAndLevelButton", null, typeof(Image), typeof(Button), typeof(LayoutElement), typeof(CompetitionAndLevelButtonSettings));
			Label("Text", button.transform);
			Resources.Register(button.name, button);

			// A click on the cell reaches CellController.OnClick through ClickWiring, not through
			// the Button's onClick.
			GameObject cell = Make("CellCommand", null, typeof(Image), typeof(Button), typeof(CellController), typeof(CellCommandEventTrigger), typeof(LayoutElement));
			Make("main", cell.transform, typeof(Image));
			ClickWiring.Add(cell, cell.GetComponent<CellController>(), "OnClick");
			Resources.Register(cell.name, cell);

			GameObject command = Make("MemoryCommand", null, typeof(Toggle), typeof(LayoutElement), typeof(MemoryCommandSettings));
			Image background = Make("Background", command.transform, typeof(Image)).GetComponent<Image>();
			// The background and its Checkmark child share one sprite object, and the background
			// is the Toggle's target graphic.
			background.sprite = Sprite("$1");
			Make("Checkmark", background.transform, typeof(Image)).GetComponent<Image>().sprite = background.sprite;
			command.GetComponent<Toggle>().targetGraphic = background;
			ClickWiring.Add(command, command.GetComponent<MemoryCommandSettings>(), "ButtonAction");
			Resources.Register(command.name, command);

			// RobotImage holds a Name label, an Indicators group of four bars, a Compas with an
			// Arrow, and LocCompas with four direction labels.
			GameObject robot = Make("RobotImage", null, typeof(Toggle), typeof(LayoutElement), typeof(RobotListButtonSettings));
			Label("Text", Make("Name", robot.transform).transform);
			Transform indicators = Make("Indicators", robot.transform).transform;
			foreach (string name in new[] { "HP", "Charge", "Resources", "Energy" })
			{
				Transform bar = Make(name, indicators).transform;
				Label("Text", bar);
				// Only the Resources and Energy bars get masks: GetChild(0) is the Text just
				// created under the bar, and a second child "Bar" holds an Image with its own
				// Mask; showMaskGraphic false keeps the masking graphic itself from drawing.
				if (name == "Resources" || name == "Energy")
				{
					bar.GetChild(0).gameObject.AddComponent<Mask>().showMaskGraphic = false;
					Make("Bar", bar, typeof(Image), typeof(Mask)).GetComponent<Mask>().showMaskGraphic = false;
				}
			}
			Make("Arrow", Make("Compas", robot.transform).transform, typeof(Image));
			Transform compas = Make("LocCompas", robot.transform).transform;
			foreach (string name in new[] { "Forward", "Backward", "Right", "Left" }) Label(name, compas);
			ClickWiring.Add(robot, robot.GetComponent<RobotListButtonSettings>(), "ButtonAddListener");
			Resources.Register(robot.name, robot);

			GameObject sensor = Make("WhileSensorsAndConditionsButton", null, typeof(Button), typeof(Image), typeof(LayoutElement), typeof(WhileSensorsAndConditionsButton));
			Label("Text", sensor.transform);
			GameObject directions = Make("Directions", sensor.transform);
			Label("Text", directions.transform);
			// names and texts are parallel arrays read by the same index, so they must keep the
			// same length and order.
			string[] names = { "Up", "Down", "North", "South", "West", "East" };
			string[] texts = { "Вверх", "Вниз", "Север", "Юг", "Запад", "Восток" };
			for (int i = 0; i < names.Length; i++)
			{
				Button direction = Button(names[i], directions.transform, texts[i]);
				DistanceSensorInfo info = direction.gameObject.AddComponent<DistanceSensorInfo>();
				// Each direction button passes its own caption (child 0 made by Build.Button) to
				// SetSensorText on the DistanceSensorInfo added to that button.
				ClickWiring.Add(direction.gameObject, info, "SetSensorText", direction.transform.GetChild(0).GetComponent<Text>());
			}
			// Directions is hidden only after all six buttons exist under it.
			directions.SetActive(false);
			Resources.Register(sensor.name, sensor);

			GameObject kvant = Make("KvantListButton", null, typeof(LayoutElement), typeof(KvantButtonSettings));
			Label("Text", kvant.transform);
			// The kvant prefab's input field starts with the text "1".
			Field("InputField", kvant.transform, "1");
			Resources.Register(kvant.name, kvant);

			Resources.Register("LevelTask", Make("LevelTask", null, typeof(Text), typeof(LayoutElement), typeof(LevelTaskTextSettings)));

			GameObject server = Make("ServerToggle", null, typeof(Toggle), typeof(LayoutElement), typeof(ServerButtonSettings));
			Label("Name", server.transform);
			ClickWiring.Add(server, server.GetComponent<ServerButtonSettings>(), "Choose");
			Resources.Register(server.name, server);
		}

		/// <summary>
		/// Registers the object before returning it, so components and children added by the caller
		/// afterwards are part of the registered prefab. DiamondPoint sits 1.5 units above the
		/// origin.
		/// </summary>
		static GameObject Robot(string name, params Type[] components)
		{
			GameObject go = Make(name, null, components);
			go.AddComponent<MeshRenderer>();
			Make("DiamondPoint", go.transform).transform.localPosition = new Vector3(0, 1.5f, 0);
			Resources.Register(name, go);
			return go;
		}

		/// <summary>
		/// Writes the public field named "animations" by reflection on the robot's runtime type, so
		/// every type passed here has to declare that field. Clips are named "Animation 0" upward,
		/// each 0.5 long.
		/// </summary>
		static void Animations(GOAdapter robot, int count)
		{
			AnimationClip[] clips = new AnimationClip[count];
			for (int i = 0; i < count; i++) clips[i] = new AnimationClip { name = "Animation " + i, length = 0.5f };
			robot.GetType().GetField("animations").SetValue(robot, clips);
		}

		static void WorldPrefabs()
		{
			// GameCube gets no mesh here; Scenes.OwnObjects assigns one to its instances.
			Resources.Register("GameCube", Make("GameCube", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider), typeof(CubeInfo), typeof(CubeOptimize)));

			// The three robots with an Animator each get 16 clips; Scout and Turret get neither an
			// Animator nor clips.
			Animations(Robot("HumanPrefub", typeof(GHuman), typeof(Animator), typeof(CapsuleCollider)).GetComponent<GHuman>(), 16);
			Animations(Robot("CollectorBotPrefab", typeof(GPiker), typeof(Animator), typeof(BoxCollider)).GetComponent<GPiker>(), 16);
			Animations(Robot("EnergyBot", typeof(GEnergyBot), typeof(Animator), typeof(BoxCollider)).GetComponent<GEnergyBot>(), 16);
			GameObject scout = Robot("Scout", typeof(GScout), typeof(BoxCollider));
			// The camera is a child of the scout and is stored in GScout's scoutCamera field.
			scout.GetComponent<GScout>().scoutCamera = Make("ScoutCamera", scout.transform, typeof(Camera)).GetComponent<Camera>();
			GameObject turret = Robot("Turret", typeof(GTurret), typeof(BoxCollider));
			Make("AttackRay", turret.transform, typeof(LineRenderer));
			// Three nested children: TurretModel, then RotObj, then AttackPoint.
			Make("AttackPoint", Make("RotObj", Make("TurretModel", turret.transform).transform).transform);

			GameObject sw = Make("Switch", null, typeof(GSwitch), typeof(MeshRenderer));
			Make("ErekiBall", Make("Ball", sw.transform).transform, typeof(ParticleSystem));
			Resources.Register(sw.name, sw);
			GameObject crystals = Make("Crystals", null, typeof(GResource), typeof(MeshRenderer));
			// Ten child renderers, Crystal0 to Crystal9, under one GResource.
			for (int i = 0; i < 10; i++) Make("Crystal" + i, crystals.transform, typeof(MeshRenderer));
			Resources.Register(crystals.name, crystals);
			Resources.Register("Barrier", Make("Barrier", null, typeof(GBarrier), typeof(MeshRenderer), typeof(BoxCollider)));
			foreach (string name in new[] { "Teleporter", "Lamp" })
			{
				// Teleporter and Lamp differ only in their script; both get a MeshRenderer, a
				// ParticleSystem and an ErekiBall particle child.
				GameObject go = Make(name, null, name == "Lamp" ? typeof(GLamp) : typeof(GTeleport), typeof(MeshRenderer), typeof(ParticleSystem));
				Make("ErekiBall", go.transform, typeof(ParticleSystem));
				Resources.Register(name, go);
			}
		}
	}
}
