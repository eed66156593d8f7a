/*
 * Builds the battle screen's whole interface as a tree of named UI objects under one 1280 x 720
 * MapGUI canvas, so that the game's scripts can find each child by name. Creation order matters
 * because the scripts wake and start in that order. Component order within each call also matters,
 * because Make.UI adds the components in the order given. The helpers turn compact specs into
 * objects: GuiButtons takes name and caption pairs, GuiIcons takes space-separated names crossed
 * with suffixes, and GuiText adds a Text with a value. HeroCardTexts builds a hero card's fields
 * and the shared ToolTip, and the tavern's canvas calls it too.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameHost
{
	/// <summary>The battle's GUI: the MapGUI canvas and every panel that a script finds or registers at start.</summary>
	public static partial class Scenes
	{
		/// <summary>
		/// The MapGUI canvas (Screen Space - Camera with GUICamera) and its panels, each with the children its
		/// scripts look up by name. Scripts wake and start in creation order: GUIManager first (the panels register
		/// with it; the tooltips write to it in Awake); HeroPanel and TowerAbilitiesPanel before ModernTowerPanel;
		/// the tooltips, then the heroes container with the shared ToolTip, last (drawn on top).
		/// </summary>
		public static void MapGUI()
		{
			// Component sets reused below: img for plain images and txt for texts. hover is an
			// image with an EventTrigger for pointer enter and exit. press, btn and anim are
			// buttons with more and more parts, in that order.
			Type[] img = { typeof(Image) }, txt = { typeof(Text) }, hover = { typeof(Image), typeof(EventTrigger) };
			Type[] press = { typeof(Image), typeof(Button) }, btn = { typeof(Image), typeof(Button), typeof(EventTrigger) };
			Type[] anim = { typeof(Image), typeof(Button), typeof(Animator), typeof(EventTrigger) };

			// GuiSize casts the transform to RectTransform, which works because Make.UI gives
			// every object a RectTransform before anything else.
			GameObject gui = GuiSize(Make.UI("MapGUI", null, typeof(Canvas), typeof(GUIManager), typeof(AudioSource)), 1280, 720);
			Canvas canvas = gui.GetComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			// The camera is looked up by name among the scene's objects. When none is found, the
			// canvas is left with no world camera.
			GameObject guiCamera = GameObject.Find("GUICamera");
			if (guiCamera != null) canvas.worldCamera = guiCamera.GetComponent<Camera>();
			Transform root = gui.transform;

			// LowerBarManager: resources, wave counter, Settings opens Restart and Leave, each asks to confirm.
			Transform bar = Make.UI("LowerBar", root, typeof(Image), typeof(LowerBarManager)).transform;
			// GuiIcons crosses names with suffixes: here an image Gold with the Texts GoldVar and
			// GoldMod under it. The next line makes three hover icons, Wood, Stone and Iron, each
			// with its own Var and Mod texts.
			GuiIcons(bar, img, "Gold", "Var Mod");
			GuiIcons(bar, hover, "Wood Stone Iron", "Var Mod");
			Make.UI("WaveCounter", bar, txt);
			GuiButtons(bar, btn, "Settings", "Settings");
			// LeaveMap is a bare container, and its two captioned buttons are its children.
			GuiButtons(Make.UI("LeaveMap", bar).transform, btn, "Restart", "Restart map", "Leave", "Leave map");
			Transform restart = Make.UI("RestartPanel", bar, img).transform;
			GuiText(restart, "Question", "Restart the map?");
			GuiButtons(restart, btn, "ConfirmRestart", "Yes", "CancelRestart", "No");
			Transform leave = Make.UI("LeavePanel", bar, img).transform;
			GuiText(leave, "Question", "Leave to the main menu?");
			GuiButtons(leave, btn, "ConfirmLeave", "Yes", "CancelLeave", "No");

			// BuildingMenuPanel: Build opens the towers and buildings menus; Info buttons open the encyclopedias.
			Transform menu = Make.UI("BuildingMenu", root, typeof(BuildingMenuPanel)).transform;
			GuiButtons(menu, anim, "Build", "Build");
			// The sub-menus carry an Animator of their own, next to the animated buttons inside
			// them.
			Transform towers = Make.UI("TowersMenu", menu, typeof(Animator)).transform;
			GuiButtons(towers, anim, "Towers", "Towers", "GuardsTower", "Guards Tower", "Catapult", "Catapult", "Scouts", "Scouts");
			// Three Info buttons sit next to the Towers toggle and its three tower buttons.
			GuiButtons(towers, btn, "InfoT1", "Info", "InfoT2", "Info", "InfoT3", "Info");
			Transform buildings = Make.UI("BuildingsMenu", menu, typeof(Animator)).transform;
			GuiButtons(buildings, anim, "Buildings", "Buildings", "Lumberjack", "Lumberjack", "IronMine", "Iron Mine", "Quarry", "Quarry",
				"BuildersTent", "Builders Tent");
			GuiButtons(buildings, btn, "InfoB1", "Info", "InfoB2", "Info", "InfoB3", "Info", "InfoB4", "Info");
			// The Barracks button, which BuildingMenuPanel does not scan: its OnClick set as in the inspector.
			Label(Make.UI("Barracks", buildings, anim), "Barracks").GetComponent<Button>().onClick.AddListener(() => menu.GetComponent<BuildingMenuPanel>().BuildBuilding("Barracks"));

			// TowerStatsPanel, found by name; GUIManager.Start inits it.
			Transform stats = Make.UI("TowerStatsPanel", root, typeof(Image), typeof(Animator), typeof(TowerStatsPanel)).transform;
			// Make.UIs splits the string on spaces and makes one object per word, each with a Text
			// here.
			Make.UIs(stats, "TowerName LevelVar DamageVar DamageVarMod RangeVar RangeVarMod FireRateVar FireRateVarMod", txt);
			GuiButtons(stats, btn, "InfoButton", "Info");
			// Bar and 1 to 5 are six separate objects, not one name.
			Make.UIs(stats, "CatIcon TypeIcon RankIcon DamTypeIcon BleedIcon PenetrationIcon DamageIcon RangeIcon FireRateIcon Bar 1 2 3 4 5", hover);

			// ModernTowerPanel, added after its TowerAbilitiesPanel and HeroPanel: it closes the hero panel in its Start.
			Transform panel = Make.UI("ModernTowerPanel", root).transform;
			// Four frames for the panel's layouts. At moves the abilities frame 40 units up and
			// the hero frame 40 units down.
			GuiSize(Make.UI("CompactFrame", panel), 300, 220);
			GuiSize(Make.UI("AbilitiesFrame", panel), 420, 300).At(0, 40);
			GuiSize(Make.UI("HeroFrame", panel), 420, 300).At(0, -40);
			GuiSize(Make.UI("AllFrame", panel), 520, 380);
			GuiButtons(panel, anim, "Abilities", "Abilities", "Sell", "Sell", "Settings", "Settings", "Hero", "Hero", "CenterOnTower", "Center on tower");
			// Label adds the caption Text first, so the Damage button's children are Text, then
			// d0.
			Make.UI("d0", Label(Make.UI("Damage", panel, anim), "Damage +").transform, img);
			Make.UI("r0", Label(Make.UI("Range", panel, anim), "Range +").transform, img);
			Make.UI("f0", Label(Make.UI("Firerate", panel, anim), "Fire rate +").transform, img);
			Make.UIs(panel, "DamageBar RangeBar FireRateBar", hover);
			GuiButtons(panel, btn, "ConfirmSell", "Confirm sale", "CancelSell", "Cancel");
			// Each pair is a frame name and a word. For example, LTower holds LowerTowerIcon and
			// the button InfoLower.
			foreach (string[] up in new[] { new[] { "LTower", "Lower" }, new[] { "UTower", "Upper" }, new[] { "SingleTower", "Single" } })
			{
				Transform frame = Make.UI(up[0], panel).transform;
				Make.UI(up[1] + "TowerIcon", frame, anim);
				GuiButtons(frame, btn, "Info" + up[1], "Info");
			}
			Transform abilities = Make.UI("TowerAbilitiesPanel", panel, typeof(Animator), typeof(TowerAbilitiesPanel)).transform;
			Make.UIs(abilities, "Ab1 Ab2 Ab3 Ab4 Ab5", img);
			// The slots s1 to s5 each hold two images, Locked and FillUp, next to the icons Ab1 to
			// Ab5.
			for (int i = 1; i <= 5; i++) Make.UIs(Make.UI("s" + i, abilities, anim).transform, "Locked FillUp", img);
			Transform hero = Make.UI("HeroPanel", panel, typeof(Image), typeof(HeroPanel)).transform;
			Make.UI("Portrait", hero, img);
			Make.UI("PanelMask", hero, hover);
			GuiButtons(hero, btn, "UnloadButton", "Unload hero", "LoadButton", "Load a hero", "CloseButton", "Close");
			// The component is added only after every child above exists, including
			// TowerAbilitiesPanel and HeroPanel.
			panel.gameObject.AddComponent<ModernTowerPanel>();

			// EnemiesPanel: the selected unit's stats.
			Transform enemies = Make.UI("EnemiesPanel", root, typeof(Image), typeof(Animator), typeof(EnemiesPanel)).transform;
			Make.UI("Name", enemies, txt);
			Make.UI("Portrait", enemies, img);
			Make.UI("Type", enemies, hover);
			// Seven icons, each with a Var and a VarMod text. For example, Health holds HealthVar
			// and HealthVarMod.
			GuiIcons(enemies, hover, "Damage Health Speed Gold Experience Physical Magic", "Var VarMod");
			GuiButtons(enemies, btn, "InfoButton", "Info", "CloseButton", "Close");

			// TowerReportPanel: the scout report.
			Transform report = Make.UI("TowerReportPanel", root, typeof(Image), typeof(TowerReportPanel)).transform;
			// Each kind becomes a hoverable, animated image holding one Text. For example, Ground
			// holds GroundPaths.
			foreach (string kind in new[] { "Ground", "Water", "Air", "Amphibian", "Sapper", "Unknown" })
				Make.UI(kind + "Paths", Make.UI(kind, report, typeof(Image), typeof(Animator), typeof(EventTrigger)).transform, txt);
			GuiText(report, "Waves", "");
			GuiButtons(report, btn, "RePath", "Scout again");
			GuiButtons(report, press, "CloseButton", "Close");
			// With no components given, these two are bare RectTransform containers.
			Make.UIs(report, "TowersIconsPanel EnemiesIconsPanel");

			// ResGUIPanel: the selected resource building's buttons.
			Transform res = Make.UI("ResGUIPanel", root, typeof(ResGUIPanel)).transform;
			GuiButtons(res, btn, "UpgradeButton", "Upgrade", "SellButton", "Sell", "InfoButton", "Info", "ConfirmButton", "Confirm sale",
				"CancelButton", "Cancel");
			// The Level text sits inside the hoverable LevelBubble, not directly under the panel.
			Make.UI("Level", Make.UI("LevelBubble", res, hover).transform, txt);

			// ResourcesBuildingPanelGUI: the buildings' encyclopedia.
			Transform building = Make.UI("ResourcesBuildingPanel", root, typeof(Image), typeof(ResourcesBuildingPanelGUI)).transform;
			Make.UI("Portrait", building, img);
			Make.UIs(building, "Name Description", txt);
			// A single suffix, so each icon gets one Text: Worker holds WorkerVar, and so on
			// through Iron.
			GuiIcons(building, hover, "Worker Gold Wood Stone Iron", "Var");
			Transform production = Make.UI("ResPanel", building).transform;
			GuiIcons(production, hover, "Upgrade Production", "Var");
			// FullProduction is a Text that also takes pointer events through its own
			// EventTrigger.
			Make.UI("FullProduction", production, typeof(Text), typeof(EventTrigger));
			GuiButtons(building, btn, "CloseButton", "Close");

			// TowersEncyclopediaGUI: a tower's card.
			Transform cards = Make.UI("TowersEncyclopedia", root, typeof(Image), typeof(TowersEncyclopediaGUI)).transform;
			Make.UI("Portrait", cards, img);
			Make.UIs(cards, "Name Description", txt);
			// Besides Type, DamageType and Category, the names 0 to 4 make five more hoverable
			// objects.
			Make.UIs(cards, "Type DamageType Category 0 1 2 3 4", hover);
			GuiIcons(cards, hover, "Damage FireRate Range Penetration Bleeding AoE Gold Wood Stone Iron Rank Upgrade Health", "Var");
			GuiButtons(cards, btn, "CloseButton", "Close");

			// WavesTimer: the countdown between waves; GUIManager.Update drives it.
			Transform timer = Make.UI("WavesTimer", root, typeof(Image), typeof(Animator), typeof(WavesTimer)).transform;
			Make.UI("TimerRed", timer, img);
			Make.UI("TimerVal", timer, txt);
			Make.UI("Panel", timer, hover);

			Transform speed = Make.UI("SpeedPanel", root, typeof(SpeedPanelGUI)).transform;
			// Six buttons: PauseButton and Sp1 to Sp5, with captions from x0.5 to x10.
			GuiButtons(speed, press, "PauseButton", "Pause", "Sp1", "x0.5", "Sp2", "x1", "Sp3", "x3", "Sp4", "x5", "Sp5", "x10");

			Transform sound = Make.UI("SoundPanel", root, typeof(SoundGUI)).transform;
			// Each toggle holds its caption Text and then an image, soundX or musicX.
			Make.UI("soundX", Label(Make.UI("SoundButton", sound, press), "Sound effects").transform, img);
			Make.UI("musicX", Label(Make.UI("MusicButton", sound, press), "Music").transform, img);

			Transform tips = Make.UI("TipsPanel", root, typeof(Image), typeof(TipsPanel)).transform;
			Make.UI("Text", tips, txt);
			GuiButtons(tips, press, "NextButton", "Next tip", "CloseButton", "Close");

			GuiText(Make.UI("IntroPanel", root, typeof(Image), typeof(IntroPanel)).transform, "IntroText",
				"The scouts bring word of an army on the march. Raise towers along the roads, gather wood, stone and iron, "
				+ "and hold the castle until the last wave is broken.");

			// GameOverPanel: its first Button is Restart.
			Transform lost = Make.UI("GameOverPanel", root, typeof(Image), typeof(GameOverPanel)).transform;
			GuiText(lost, "Title", "The castle has fallen");
			Make.UIs(lost, "Kills Experience Health Total", txt);
			GuiButtons(lost, press, "RestartButton", "Restart");

			Transform won = Make.UI("WinPanel", root, typeof(Image), typeof(WinPanel)).transform;
			GuiText(won, "Title", "Victory!");
			// Three images St1 to St3 exist only on the win panel. The stats texts match the
			// game-over panel's.
			Make.UIs(won, "St1 St2 St3", img);
			Make.UIs(won, "Kills Experience Health Total", txt);
			GuiButtons(won, press, "RestartButton", "Restart", "MenuButton", "Main menu");

			// CastleHealthBar writes "curr/max" into the first Text under its parent.
			Transform castle = Make.UI("CastleHealth", root).transform;
			Make.UI("CastleHealthBar", castle, typeof(Image), typeof(CastleHealthBar));
			// CastleHealthVal is the only Text under CastleHealth, so it is the one the bar writes
			// into.
			Make.UI("CastleHealthVal", castle, txt);

			// Found by name in GUIManager.Start.
			GuiButtons(root, btn, "HeroButton", "Heroes", "ScoutsButton", "Scout report");
			GuiText(Make.UI("ScoutingPanel", root, img).transform, "ScoutingText", "Scouting the enemy paths...");
			// These sets match btn with an Animator added, and for NewWaveButton an AudioSource as
			// well, in that order.
			GuiButtons(root, new[] { typeof(Image), typeof(Button), typeof(EventTrigger), typeof(Animator) }, "StartBattleButton", "Start battle");
			GuiButtons(root, new[] { typeof(Image), typeof(Button), typeof(EventTrigger), typeof(Animator), typeof(AudioSource) }, "NewWaveButton", "New wave");

			// Tooltips: children of the canvas (they read its render mode).
			Transform costs = GuiSize(Make.UI("BuildingsCostTooltip", root, typeof(Image), typeof(BuildingsCostTooltip)), 220, 110).transform;
			Make.UI("UpgradeName", costs, txt);
			Make.UIs(costs, "Prod Timer", img);
			// The "Img" icon suffix names the icons GoldImg, WoodImg and so on, with each Text
			// under its icon.
			GuiIcons(costs, img, "Gold Wood Stone Iron", "", "Img");
			costs = GuiSize(Make.UI("CostsTooltip", root, typeof(Image), typeof(CostsTooltip)), 220, 90).transform;
			Make.UI("UpgradeName", costs, txt);
			GuiIcons(costs, img, "Gold Wood Stone Iron", "", "Img");
			Transform prod = GuiSize(Make.UI("ProductionTooltip", root, typeof(Image), typeof(ProductionTooltip)), 200, 90).transform;
			Make.UIs(prod, "Portrait Production Timer", img);
			Make.UIs(prod, "Name Upgrade ProductionVar", txt);
			Transform skills = GuiSize(Make.UI("SkillsTooltip", root, typeof(Image), typeof(CanvasGroup), typeof(SkillsTooltip)), 200, 270).transform;
			Make.UI("SkillName", skills, txt);
			Make.UI("Bubble", skills, img);
			Make.UI("Gold", Make.UI("GoldImg", skills, img).transform, txt);
			// Each stat is a Text holding another Text. For example, St3 holds St3_val.
			for (int i = 1; i <= 6; i++) Make.UI("St" + i + "_val", Make.UI("St" + i, skills, txt).transform, txt);
			Make.UI("Description", Make.UI("DescPanel", skills).transform, txt);
			// Bottom is a bare container for three images named 1, 2 and 3.
			Make.UIs(Make.UI("Bottom", skills).transform, "1 2 3", img);
			Transform tower = GuiSize(Make.UI("TowerTooltip", root, typeof(Image), typeof(CanvasGroup), typeof(TowerTooltip)), 240, 160).transform;
			Make.UI("TowerName", tower, txt);
			GuiIcons(tower, img, "Gold Wood Stone Iron", "Var");
			Make.UIs(tower, "DamageVar RangeVar FireRateVar", txt);
			Make.UIs(tower, "Type DamageType Category 0 1 2 3 4", img);
			Transform enemy = GuiSize(Make.UI("EnemyDescriptionTooltip", root, typeof(Image), typeof(EnemyDescriptionTooltip)), 300, 120).transform;
			Make.UIs(enemy, "Name Description", txt);

			// HiredHeroesGUI container: the heroes list on a child, the hero's card beside it, and the shared ToolTip.
			Transform heroes = Make.UI("HiredHeroesGUI", root).transform;
			// The HiredHeroesGUI component lives on the HeroesScroll child, not on the container
			// of the same name.
			Transform list = Make.UI("HeroesScroll", heroes, typeof(Image), typeof(HiredHeroesGUI)).transform;
			GuiText(list, "Title", "Hired heroes");
			Make.UI("HHPanel", list);
			Transform card = Make.UI("HeroPanelGUI", heroes, typeof(Image), typeof(HeroPanelGUI)).transform;
			Make.UI("Portrait", card, img);
			GuiButtons(card, press, "DismissButton", "Dismiss", "ExitButton", "Close", "LoadInTowerButton", "Load in tower");
			GuiButtons(card, hover, "InventoryButton", "Inventory");
			// Passing heroes as the tip parent makes the ToolTip a sibling of the card, created
			// after it. The returned object is not used here.
			HeroCardTexts(card, heroes);
		}

		/// <summary>A hero card's texts and RequiredBox, tagged HeroPanelVar, then the ToolTip with its Text under tipParent.</summary>
		static GameObject HeroCardTexts(Transform card, Transform tipParent)
		{
			// Twelve Texts, each tagged HeroPanelVar. Required below makes thirteen, but it sits
			// one level deeper, inside RequiredBox.
			foreach (string name in "HeroName Profession Description Exp Level ExpToNext Damage Range FireRate DamageBonus Gold MinStay".Split(' '))
				Make.UI(name, card, typeof(Text)).Tagged("HeroPanelVar");
			Make.UI("Required", Make.UI("RequiredBox", card, typeof(Image)).transform, typeof(Text)).Tagged("HeroPanelVar");
			// The ToolTip goes under tipParent, not the card, and is returned so that a caller can
			// tag it, as the tavern does.
			GameObject tip = Make.UI("ToolTip", tipParent, typeof(Image), typeof(ToolTip));
			Make.UI("Text", tip.transform, typeof(Text));
			return tip;
		}

		/// <summary>Buttons under parent from name, caption pairs, each with the components and a Text caption.</summary>
		static void GuiButtons(Transform parent, Type[] components, params string[] namesAndCaptions)
		{
			// Steps over the array in pairs. A trailing name with no caption is dropped because i
			// + 1 must be in range. For example, four strings give i = 0 and 2, so two buttons.
			for (int i = 0; i + 1 < namesAndCaptions.Length; i += 2) Label(Make.UI(namesAndCaptions[i], parent, components), namesAndCaptions[i + 1]);
		}

		/// <summary>For each name, an icon name+iconSuffix with the components and, under it, a Text name+suffix for each suffix.</summary>
		static void GuiIcons(Transform parent, Type[] components, string names, string suffixes, string iconSuffix = "")
		{
			// For each name, one icon named name plus iconSuffix is made, and one Text per suffix
			// goes under it.
			foreach (string name in names.Split(' '))
			{
				Transform icon = Make.UI(name + iconSuffix, parent, components).transform;
				foreach (string suffix in suffixes.Split(' ')) Make.UI(name + suffix, icon, typeof(Text));
			}
		}

		/// <summary>
		/// Adds a Text child already holding the given value and returns it.
		/// </summary>
		static GameObject GuiText(Transform parent, string name, string text)
		{
			GameObject go = Make.UI(name, parent, typeof(Text));
			go.GetComponent<Text>().text = text;
			return go;
		}

		/// <summary>
		/// The cast needs a RectTransform, so this only suits objects made by Make.UI. An object
		/// from Make.Obj has a plain Transform, and the cast would throw InvalidCastException.
		/// </summary>
		static GameObject GuiSize(GameObject go, float width, float height)
		{
			((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
			return go;
		}
	}
}
