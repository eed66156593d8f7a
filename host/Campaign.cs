/*
 * Registers the three campaign scenes (TacticalMap at build index 1, Region at 2, ResearchCenter
 * at -1, loaded by name) and three research UI prefabs, and builds each scene. Each builder
 * creates its managers first and then the canvas buttons. Wire labels a button through Label and
 * adds its click listener as a delegate bound to a manager instance, so that manager has to exist
 * before Wire is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameHost
{
	/// <summary>The campaign: the map (build index 1), the region screen (2), the research center, and the research prefabs.</summary>
	public static partial class Scenes
	{
		static partial void RegisterCampaign()
		{
			UnityEngine.Host.RegisterScene("TacticalMap", 1, TacticalMap);
			UnityEngine.Host.RegisterScene("Region", 2, RegionScreen);
			UnityEngine.Host.RegisterScene("ResearchCenter", -1, ResearchCenter);
			// TechButton and CategoryButton both carry an EventTrigger; only CategoryButton also
			// has a Button.
			UnityEngine.Host.RegisterPrefab("TacticalMap/Research/TechButton", () => Make.UI("TechButton", null, typeof(Image), typeof(EventTrigger)));
			UnityEngine.Host.RegisterPrefab("TacticalMap/Research/CategoryButton", () => Make.UI("CategoryButton", null, typeof(Image), typeof(Button), typeof(EventTrigger)));
			UnityEngine.Host.RegisterPrefab("TacticalMap/Research/Arrow", () => Make.UI("Arrow", null, typeof(Image)));
		}

		/// <summary>
		/// The campaign map: the managers, a camera over four regions in a square (1 and 2 the player's,
		/// 3 neutral, 4 the enemy's; 110 units each, centres ±60), and the end turn and research buttons.
		/// </summary>
		public static void TacticalMap()
		{
			Make.Obj("Main Camera", null, typeof(Camera)).Tagged("MainCamera").At(0, 0, -10).GetComponent<Camera>().orthographicSize = 200;
			Make.Obj("PlayerManager", null, typeof(PlayerManager));
			Make.Obj("TechnologyManager", null, typeof(TechnologyManager));
			// The reference is kept so that the two buttons below can bind to this instance's
			// NewTurn and ResearchCenter.
			TacticalMapManager manager = Make.Obj("Manager", null, typeof(TacticalMapManager)).GetComponent<TacticalMapManager>();
			Make.Obj("MouseManager", null, typeof(TacticalMouseManager));
			Make.Obj("KeyboardManager", null, typeof(TacticalKeyboardManager));
			// Neighbours are only the orthogonal squares: 1 at (-60, 60) touches 2 and 3, never
			// the diagonal 4.
			MapRegion("1", Regions.Player, -60, 60, 2, 3);
			MapRegion("2", Regions.Player, 60, 60, 1, 4);
			MapRegion("3", Regions.Neutral, -60, -60, 1, 4);
			MapRegion("4", Regions.Enemy, 60, -60, 2, 3);
			// The canvas keeps its default render mode; only the research center switches its
			// canvas to world space.
			Transform canvas = Make.UI("Canvas", null, typeof(Canvas)).transform;
			Wire(canvas, "EndTurnButton", "End turn", manager.NewTurn);
			Wire(canvas, "ResearchButton", "Research center", manager.ResearchCenter);
		}

		static void MapRegion(string id, Regions owner, float x, float y, params int[] neighbors)
		{
			Region region = Make.Obj(id, null, typeof(Region)).At(x, y).GetComponent<Region>();
			// The enum is stored as its integer value.
			region.regionOwner = (int)owner;
			// The params array is copied into a new list.
			region.neighbors = new List<int>(neighbors);
			// Each square is 110 units wide while the centres are 120 apart, so a 10-unit gap
			// separates neighbours; the 2D box lets a raycast hit the region's Color child.
			Make.Obj("Color", region.transform, typeof(SpriteRenderer), typeof(BoxCollider2D)).Tagged("regionColor").Scaled(110, 110);
		}

		/// <summary>The region screen: RegionManager on Manager, RegionInputManager, and a button per building.</summary>
		public static void RegionScreen()
		{
			RegionManager manager = Make.Obj("Manager", null, typeof(RegionManager)).GetComponent<RegionManager>();
			Make.Obj("InputManager", null, typeof(RegionInputManager));
			Transform canvas = Make.UI("Canvas", null, typeof(Canvas)).transform;
			// Each of the six buttons calls a different upgrade method on the same RegionManager.
			Wire(canvas, "CommandPost", "Command Post", manager.UpgradeCommandPost);
			Wire(canvas, "Laboratory", "Laboratory", manager.UpgradeLaboratory);
			Wire(canvas, "Forge", "Forge", manager.UpgradeForge);
			Wire(canvas, "LoggingCamp", "Logging camp", manager.UpgradeLoggingCamp);
			Wire(canvas, "Quarry", "Quarry", manager.UpgradeQuarry);
			Wire(canvas, "Mine", "Iron mine", manager.UpgradeMine);
		}

		/// <summary>The research center: a camera, the world-space TechTreeCanvas, the research scripts and a TechnologyManager.</summary>
		public static void ResearchCenter()
		{
			// Size 1000 gives a view 2000 units tall over the world-space tech tree.
			Make.Obj("Main Camera", null, typeof(Camera)).Tagged("MainCamera").At(0, 0, -10).GetComponent<Camera>().orthographicSize = 1000;
			Make.Obj("TechnologyManager", null, typeof(TechnologyManager));
			Make.UI("TechTreeCanvas", null, typeof(Canvas)).GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
			Make.Obj("ResearchManager", null, typeof(ResearchManager), typeof(ResearchCenterManager));
			Make.Obj("MouseManager", null, typeof(ResearchMouseManager));
		}

		static void Wire(Transform canvas, string name, string caption, UnityAction onClick)
		{
			// Label adds a Text child and returns the button's object, so Device.Screen prints the
			// caption as, for example, "Canvas/EndTurnButton/Text: End turn", and a device click
			// on the button runs onClick and then this listener.
			Label(Make.UI(name, canvas, typeof(Image), typeof(Button)), caption).GetComponent<Button>().onClick.AddListener(onClick);
		}
	}
}
