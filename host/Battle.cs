/*
 * Registers map01 under build index -1 together with every prefab a battle spawns, and builds the
 * scene when it loads. RegisterBattle maps each prefab path to a factory lambda assembled from
 * Make helpers, then calls the partial tower, ability and building registrations. Map01 creates
 * objects in a fixed order: cameras and input, the terrain and managers, the six paths, the props,
 * the castle, then the GUI and the tavern. Path returns a PathDescriptor whose lists are all
 * empty, so Paths only fills in each route's special points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameHost
{
	/// <summary>The battle scene map01: the world objects, the paths, the GUI (BattleGUI.cs) and the battle's prefabs.</summary>
	public static partial class Scenes
	{
		static partial void RegisterBattle()
		{
			// Build index -1 keeps map01 out of the build order, so it is loaded by name.
			UnityEngine.Host.RegisterScene("map01", -1, Map01);
			foreach (string unit in new[] { "Footman", "Sapper", "Captain", "Harpy", "Boat", "Frogman" })
			{
				string name = unit;
				UnityEngine.Host.RegisterPrefab("TotalUnits/" + name, () => Unit(name));
			}
			UnityEngine.Host.RegisterPrefab("TotalUnits/HB/HealthBar", HealthBar);
			UnityEngine.Host.RegisterPrefab("Units/EarnedMoney", () =>
			{
				GameObject go = Make.Obj("EarnedMoney", null, typeof(MoneyOnDeath));
				Make.Obj("Text", go.transform, typeof(TextMesh));
				return go;
			});
			// All seven keys build the same object, named Sprite, with a SpriteRenderer and an
			// Animator; the path is only the key and is not captured.
			foreach (string path in new[] { "Units/BloodSplash", "Units/ExplosionSprite", "Units/DirtPatch", "Maps/tunnel00", "Maps/tunnel01", "Maps/tunnel02", "Maps/tunnel03" })
				UnityEngine.Host.RegisterPrefab(path, () => Make.Obj("Sprite", null, typeof(SpriteRenderer), typeof(Animator)));
			// The element is tagged pathElement, scaled 8 x 8, and carries a MeshCollider beside
			// its PathDisplayElement.
			UnityEngine.Host.RegisterPrefab("Paths/PathDisplayElem", () => Make.Obj("PathDisplayElem", null, typeof(SpriteRenderer), typeof(PathDisplayElement), typeof(MeshCollider)).Tagged("pathElement").Scaled(8, 8));
			UnityEngine.Host.RegisterPrefab("Special/PathElem", () => Make.Obj("PathElem", null, typeof(SpriteRenderer)));
			UnityEngine.Host.RegisterPrefab("GUI/PathMarker", () =>
			{
				GameObject marker = Make.UI("PathMarker", null);
				Make.UI("Marker", marker.transform, typeof(Image));
				// The Arrow image sits under ArrowEngine, not directly under the marker.
				Transform engine = Make.UI("ArrowEngine", marker.transform).transform;
				Make.UI("Arrow", engine, typeof(Image));
				Make.UI("PathNum", marker.transform, typeof(Text));
				return marker;
			});
			UnityEngine.Host.RegisterPrefab("GUI/EnemyIcon", () =>
			{
				GameObject icon = Make.UI("EnemyIcon", null);
				Make.UI("Icon", icon.transform, typeof(Image), typeof(Button), typeof(Animator));
				Make.UI("Total", icon.transform, typeof(Text));
				return icon;
			});
			// These run after this method's own registrations, so all of the battle's prefab keys
			// exist once RegisterBattle returns.
			RegisterTowerPrefabs();
			RegisterAbilityPrefabs();
			RegisterBuildingPrefabs();
		}

		static partial void RegisterTowerPrefabs();
		static partial void RegisterAbilityPrefabs();
		static partial void RegisterBuildingPrefabs();
		/// <summary>The tavern and its GUI, where the map holds one.</summary>
		static partial void Tavern();

		/// <summary>A unit: the root tagged by kind, a child named like the unit with BaseEnemy (a click hits the 2D box below it), a Target and a collider child.</summary>
		static GameObject Unit(string name)
		{
			// Harpy gives FlyingEnemy, Boat gives WaterEnemy, and every other name, Frogman
			// included, gives Enemy.
			string tag = name == "Harpy" ? "FlyingEnemy" : name == "Boat" ? "WaterEnemy" : "Enemy";
			GameObject root = Make.Obj(name, null).Tagged(tag);
			if (name == "Sapper") for (int i = 0; i < 3; i++) root.AddComponent<AudioSource>();
			// The child takes the root's name, so Device.Find by the bare name returns the root,
			// which was made first.
			GameObject unit = Make.Obj(name, root.transform, typeof(SpriteRenderer), typeof(Animator), typeof(BaseEnemy), typeof(EnemyInteractionHandler));
			// Device.Press raycasts this 16 x 16 box, and Send walks up from it to the unit child,
			// the first object with handlers, where EnemyInteractionHandler sits.
			Make.Obj("ClickBox", unit.transform, typeof(BoxCollider2D)).Scaled(16, 16);
			Make.Obj("Target", root.transform);
			// This 3D collider carries the same tag as the root and is separate from the 2D click
			// box.
			Make.Obj("Collider", root.transform, typeof(MeshCollider)).Tagged(tag).Scaled(16, 16);
			return root;
		}

		static GameObject HealthBar()
		{
			GameObject bar = Make.Obj("HealthBar", null);
			Make.Obj("Border", bar.transform, typeof(SpriteRenderer)).Tagged("healthBarBorder");
			Make.Obj("Health", bar.transform, typeof(SpriteRenderer)).Tagged("healthBar");
			return bar;
		}

		/// <summary>map01: cameras, managers, the castle, the paths and props, then the GUI.</summary>
		public static void Map01()
		{
			// An orthographic size of 256 is half the view height, so the view is 512 units tall,
			// the height of the 1024 x 512 terrain.
			Camera main = Make.Obj("Main Camera", null, typeof(Camera)).Tagged("MainCamera").At(0, 0, -500).GetComponent<Camera>();
			main.orthographicSize = 256;
			// Size 360 gives a 720-unit-tall view, matching the 1280 x 720 TavernGUI; Tavern finds
			// this camera with GameObject.Find, so it has to exist before Tavern runs.
			Make.Obj("GUICamera", null, typeof(Camera)).At(0, 0, -1000).GetComponent<Camera>().orthographicSize = 360;
			Make.Obj("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));
			Make.UI("MarkersSpace", null, typeof(Canvas)).GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
			Make.Obj("OST", null, typeof(AudioSource));
			// The ground: a left press that reaches no object made after it clears every selection.
			Make.Obj("Terrain", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(TerrainInteractionHandler)).Tagged("Terrain").Scaled(1024, 512);
			// The grid sprites exist but start with their renderers disabled.
			Make.Obj("GridMap", null, typeof(SpriteRenderer)).Scaled(1024, 512).GetComponent<SpriteRenderer>().enabled = false;
			Make.Obj("colorGrid", null, typeof(SpriteRenderer)).Scaled(1024, 512).GetComponent<SpriteRenderer>().enabled = false;
			Make.Obj("SelectionManager", null, typeof(SelectionManager));
			Make.Obj("EnemiesManager", null, typeof(EnemiesManager));
			Paths();
			// Six trees in two rows of three: y 142 and 102, x -448, -400 and -352.
			foreach (float y in new[] { 142f, 102f })
				foreach (float x in new[] { -448f, -400f, -352f })
					Make.Obj("SmallTree", null, typeof(SpriteRenderer), typeof(MapProp)).Tagged("SmallTree").At(x, y);
			Make.Obj("MapManager", null, typeof(PathsShower), typeof(MapManager));
			// (408, 12) is the last waypoint of all six paths, so every route ends at the castle.
			GameObject castle = Make.Obj("Castle", null, typeof(SpriteRenderer), typeof(Rigidbody), typeof(CastleManager)).At(408, 12);
			// The walls have no Rigidbody of their own, so their collider's messages reach the
			// castle's Rigidbody and CastleManager.
			Make.Obj("Walls", castle.transform, typeof(MeshCollider)).Scaled(96, 56);
			// The offset is local: with the castle unscaled, the pathfinder stands at world (344,
			// -4).
			Make.Obj("Pathfinder", castle.transform, typeof(AStarManager)).At(-64, -16);
			Make.Obj("Controls", null, typeof(MouseManager), typeof(KeyboardManager));
			MapGUI();
			Tavern();
		}

		/// <summary>The paths of the wave files: 0 base, 1 blow, 2 tunnel, 3 water, 4 amphibian, 5 air.</summary>
		static void Paths()
		{
			Path("0_base", -504, 76, -120, 76, -120, 12, 408, 12);
			// The rocks at (-312, -124) lie on the segment from WP01 (-344, -124) to WP02 (-152,
			// -124).
			PathDescriptor blow = Path("1_blow", -504, -124, -344, -124, -152, -124, -152, -100, 408, -100, 408, 12);
			blow.obstacles.Add(Make.Obj("Rocks", null, typeof(SpriteRenderer)).At(-312, -124));
			blow.blowPoints = new List<int> { 2 };
			// WP02 (136, -172) and WP03 (136, -140) are the points that the entrance and exit
			// lists below name as 2 and 3.
			PathDescriptor tunnel = Path("2_tunnel", 136, -252, 136, -228, 136, -172, 136, -140, 408, -140, 408, 12);
			tunnel.tunnelsEntrances = new List<int> { 2 };
			tunnel.tunnelsExits = new List<int> { 3 };
			Path("3_water", -504, 156, 264, 156, 264, 44, 408, 44, 408, 12);
			PathDescriptor amphibian = Path("4_amphibian", -504, 172, -280, 172, -280, 132, -280, -76, 408, -76, 408, 12);
			amphibian.startInWater = true;
			amphibian.exitWaterPoints = new List<int> { 2 };
			// Two waypoints: the air path runs straight from (-504, 236) to the castle.
			Path("5_air", -504, 236, 408, 12);
		}

		/// <summary>A path object named N_kind, tagged kindPath, with its waypoints as WP00, WP01... children.</summary>
		static PathDescriptor Path(string name, params float[] xy)
		{
			// The tag is the text after the first underscore plus Path: "1_blow" gives "blowPath";
			// with no underscore, IndexOf returns -1 and the whole name is used.
			GameObject go = Make.Obj(name, null).Tagged(name.Substring(name.IndexOf('_') + 1) + "Path");
			// Coordinates come in x, y pairs; an odd count leaves the last x without a y, and xy[i
			// + 1] throws.
			for (int i = 0; i < xy.Length; i += 2)
				Make.Obj("WP" + (i / 2).ToString("00"), go.transform).Tagged("Waypoints").At(xy[i], xy[i + 1]);
			PathDescriptor p = go.AddComponent<PathDescriptor>();
			// Every list starts empty and non-null, so callers can add to any of them or replace
			// it without a null check.
			p.waypoints = new List<Vector3>(); p.distances = new List<float>();
			p.tunnelsEntrances = new List<int>(); p.tunnelsExits = new List<int>();
			p.specialSegmentsEntrances = new List<int>(); p.specialSegmentsExits = new List<int>();
			p.obstacles = new List<GameObject>(); p.blowPoints = new List<int>();
			p.exitWaterPoints = new List<int>(); p.enterWaterPoints = new List<int>();
			return p;
		}
	}
}
