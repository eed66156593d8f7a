/*
 * Places resource buildings and a barracks on map01 at D1 by scripted mouse steps, then checks
 * what they cost, produce and refund and where they may stand. Battle opens the build menu and,
 * for each name, clicks it, moves to its pixel in Spot, waits and clicks left. The expected
 * resources are therefore 300 gold and 180 of each other resource, less each placed building's
 * cost. Fits calls the placement check directly without input. Key chords such as LeftControl
 * LeftShift T, RightControl L and RightControl K are used as steps whose results the assertions
 * then read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildingTests
{
	static MapManager Map { get { return Play.Find<MapManager>("MapManager"); } }

	/// <summary>Screen pixels over the cells of Resources/Maps/map01_grid.txt where each building may stand.</summary>
	static readonly Dictionary<string, string> Spot = new Dictionary<string, string>
	{
		{ "Lumberjack", "mouse 89 512" }, { "Quarry", "mouse 224 107" }, { "IronMine", "mouse 359 107" },
		{ "Barracks", "mouse 606 321" }, { "BuildersTent", "mouse 966 321" },
	};

	/// <summary>D1 (300 gold, 180 of the rest), then each building placed from the build menu at its spot.</summary>
	static Play Battle(params string[] buildings)
	{
		Play play = new Play("IntroMenu").Do("click D1", "wait 3", "click Build", "click Buildings");
		foreach (string b in buildings) play.Do("click " + b, Spot[b], "wait 2", "press left", "wait 1");
		return play;
	}

	[Fact]
	public void J9_BuildingsChargeRaiseProductionUpgradeToFiveSellForHalfAndTheTentAddsABuildersStart()
	{
		Play play = Battle("Lumberjack", "Quarry", "IronMine", "BuildersTent");
		// Gold is 300 - (60+60+70+50) = 60, wood 180 - (10+30+30) = 110, stone 180 - (10+0+20) =
		// 150, and iron is untouched.
		Assert.Equal(new[] { 300 - 60 - 60 - 70 - 50, 180 - 10 - 30 - 30, 180 - 10 - 0 - 20, 180 }, new[] { Map.gold, Map.wood, Map.stone, Map.iron });
		// Each placed production building gives its map bonus 0.2.
		Assert.Equal(new[] { 0.2f, 0.2f, 0.2f }, new[] { Map.woodMapBonus, Map.stoneMapBonus, Map.ironMapBonus });
		Assert.Equal(new[] { 37, 47 }, new[] { Map.tentStartingPoint.Y, Map.tentStartingPoint.X });
		play.Do("click Towers", "click GuardsTower", "mouse 831 309", "wait 12");
		// With a tower ordered, the pathfinder picks path 1, and the route ends at row 37, column
		// 46, next to the tent start at column 47.
		Assert.Equal(1, Play.Find<AStarManager>("Pathfinder").bestPath);
		CellGrid next = Play.Find<MouseManager>("Controls").pathToTarget.Last();
		Assert.Equal(new[] { 37, 46 }, new[] { next.Y, next.X });
		play.Do("press right", "wait 1");

		// Hovering the upgrade button shows the next upgrade's price of 60 gold.
		play.Do("key LeftControl LeftShift T", Spot["Lumberjack"], "press left", "enter ResGUIPanel/UpgradeButton", "wait 1");
		Assert.Contains("BuildingsCostTooltip/GoldImg/Gold: 60", play.Screen());
		int gold = Map.gold;
		// Four upgrades cost 60, 80, 100 and 130. After them the cost tooltip is no longer shown.
		for (int i = 0; i < 4; i++) play.Do("click ResGUIPanel/UpgradeButton", "wait 1");
		Assert.DoesNotContain("BuildingsCostTooltip/", play.Screen());
		// A fifth click charges nothing more: the level field stays at 4, the bubble reads Level:
		// 5, and woodMapBonus is 1.
		play.Do("click ResGUIPanel/UpgradeButton", "wait 1", "key RightControl L", "wait 1");
		Assert.Equal(4, Play.Find<ResourceBuildingManager>("Lumberjack(Clone)").level);
		Assert.Equal(gold - 60 - 80 - 100 - 130, Map.gold);
		Assert.Contains("ResGUIPanel/LevelBubble/Level: 5", play.Screen());
		Assert.Equal(1f, Map.woodMapBonus, 3);

		play.Do("click StartBattleButton", "wait 400", "click TowerReportPanel/CloseButton", "wait 200");
		int wood = Map.wood, stone = Map.stone, iron = Map.iron;
		play.Do("wait 1000");
		// Over 1000 waits wood rises by 50, and stone and iron by 30 each.
		Assert.Equal(10 * 5, Map.wood - wood);
		Assert.Equal(6 * 5, Map.stone - stone);
		Assert.Equal(6 * 5, Map.iron - iron);

		play.Do("click Quarry(Clone)", "key RightControl K", "enter BuildingsMenu/Quarry");
		// Hovering the Quarry menu entry previews its 60 gold price as (-60) on the lower bar.
		Assert.Contains("LowerBar/Gold/GoldMod: (-60)", play.Screen());
		gold = Map.gold;
		play.Do("exit BuildingsMenu/Quarry", "click Lumberjack(Clone)", "click ResGUIPanel/SellButton", "click ResGUIPanel/ConfirmButton", "wait 1");
		// The sale refunds half of the 60 build price plus 370 in upgrades: 430 / 2 = 215. It also
		// takes the wood bonus back to 0.
		Assert.Equal(gold + (60 + 60 + 80 + 100 + 130) / 2, Map.gold);
		Assert.Equal(0f, Map.woodMapBonus);
		Assert.Null(GameObject.Find("Lumberjack(Clone)"));
		play.NoErrors();
	}

	[Fact]
	public void J10_WithABarracksShiftAHiresAnArcherAClickOnAFreeCellDeploysAndPaysRightClickCancels()
	{
		Play play = Battle("Barracks");
		// The Barracks costs 80 gold, 40 wood and 30 stone.
		Assert.Equal(new[] { 300 - 80, 180 - 40, 180 - 30, 180 }, new[] { Map.gold, Map.wood, Map.stone, Map.iron });
		play.Do("click Barracks(Clone)", "wait 1", "key LeftShift A", "mouse 674 321", "wait 1");
		Assert.True(Map.hiringSoldier);
		play.Do("press left", "wait 1");
		Assert.NotNull(GameObject.Find("Soldier_Archer(Clone)"));
		// An archer costs 40 gold, 10 wood and 5 iron.
		Assert.Equal(new[] { 220 - 40, 140 - 10, 150, 180 - 5 }, new[] { Map.gold, Map.wood, Map.stone, Map.iron });
		Assert.False(Map.hiringSoldier);
		// The overlay sprite is kept from before the cancel. After a right-click it compares equal
		// to null, which in Unity also holds for a destroyed object.
		Sprite overlay = GameObject.Find("colorGrid").GetComponent<SpriteRenderer>().sprite;
		play.Do("key LeftShift A", "press right", "wait 1");
		Assert.False(Map.hiringSoldier);
		Assert.True(overlay == null);
		// The cancelled hire charges nothing, so gold stays at 180.
		Assert.Equal(180, Map.gold);
		play.NoErrors();
	}

	/// <summary>
	/// Stores the building name on the map manager, then checks a placement built around the row
	/// and column. Barracks passes 4 as the last argument where the others pass 3.
	/// </summary>
	static bool Fits(string building, int row, int col)
	{
		Map.resBuildingInConstruction = building;
		return Map.checkPlacementResources(Map.generateFlexiblePlacement(new[] { row, col }, 3, building == "Barracks" ? 4 : 3));
	}

	[Fact]
	public void LumberjacksGoByTreesQuarriesAndMinesOnRockTheOthersOnFreeDirtAndARedPlacementBuildsNothing()
	{
		Play play = Battle("Barracks");
		Assert.True(Fits("Lumberjack", 18, 4) && Fits("Lumberjack", 19, 10));
		Assert.False(Fits("Lumberjack", 18, 3) || Fits("Lumberjack", 20, 7) || Fits("Lumberjack", 35, 40));
		Assert.True(Fits("Quarry", 54, 13) && Fits("Iron Mine", 54, 19));
		Assert.False(Fits("Quarry", 54, 14) || Fits("Iron Mine", 51, 8) || Fits("Quarry", 35, 40));
		Assert.True(Fits("Builders Tent", 35, 40) && Fits("Barracks", 25, 35));
		Assert.False(Fits("Builders Tent", 54, 13) || Fits("Barracks", 35, 50) || Fits("Builders Tent", 35, 31) || Fits("Barracks", 0, 0));

		// A Lumberjack over the barracks spot is tinted red (1, 0, 0, 0.6), builds nothing and
		// leaves gold at 220.
		play.Do("click Lumberjack", Spot["Barracks"], "wait 2", "press left", "wait 1");
		Assert.Equal(new Color(1, 0, 0, 0.6f), Map.resBuildingPlaceHolder.GetComponent<SpriteRenderer>().color);
		Assert.Null(GameObject.Find("Lumberjack(Clone)"));
		Assert.Equal(220, Map.gold);
		// At 59 gold, one short of the Lumberjack's 60, a valid spot still builds nothing.
		Map.gold = 59;
		play.Do(Spot["Lumberjack"], "wait 1", "press left", "wait 1");
		Assert.Null(GameObject.Find("Lumberjack(Clone)"));
		play.NoErrors();
	}

	[Fact]
	public void CostsAreReadPerLevelTheTentHasOneRowAndASaleTakesBackOnlyItsOwnBonus()
	{
		Play play = Battle("Lumberjack", "Quarry", "IronMine", "BuildersTent");
		// Lumberjack's level-1 row has five values. Barracks' row 0 and the only Builders Tent row
		// have four.
		Assert.Equal(new[] { 80, 20, 20, 10, 150 }, Map.resourcesBuildingsCosts["Lumberjack"][1]);
		Assert.Equal(new[] { 80, 40, 30, 0 }, Map.resourcesBuildingsCosts["Barracks"][0]);
		Assert.Equal(new[] { 50, 0, 0, 0 }, Map.resourcesBuildingsCosts["Builders Tent"].Single());

		play.Do("key LeftControl LeftShift T", "click Builders Tent(Clone)", "click ResGUIPanel/InfoButton", "wait 1");
		Assert.Contains("ResourcesBuildingPanel/Gold/GoldVar: 50", play.Screen());
		int gold = Map.gold;
		play.Do("key RightControl L", "click Quarry(Clone)", "key RightControl K", "click Iron Mine(Clone)", "key RightControl K", "wait 1");
		// The steps change gold by 30 + 35, half the Quarry's 60 and the Iron Mine's 70. Only the
		// stone and iron bonuses drop; the wood bonus stays 0.2.
		Assert.Equal(gold + 30 + 35, Map.gold);
		Assert.Equal(new[] { 0.2f, 0f, 0f }, new[] { Map.woodMapBonus, Map.stoneMapBonus, Map.ironMapBonus });
		play.NoErrors();
	}

	[Fact]
	public void AnArcherGoesOnlyOnAFreeDeployCellAndOnlyIfItCanStillBePaidAndEscapeCancels()
	{
		Play play = Battle("Barracks");
		// At 616 321 the soldier placeholder is tinted red and the left click deploys nothing.
		play.Do("click Barracks(Clone)", "key LeftShift A", "mouse 616 321", "wait 1", "press left", "wait 1");
		Assert.Equal(new Color(1, 0, 0, 0.6f), Map.selectedResourcesBuilding.barracks.tempSoldierPlaceholder.GetComponent<SpriteRenderer>().color);
		play.Do("mouse 674 321", "wait 1");
		// At 39 gold, one short of the archer's 40, the click deploys nothing and charges nothing.
		Map.gold = 39;
		play.Do("press left", "wait 1");
		Assert.Null(GameObject.Find("Soldier_Archer(Clone)"));
		Assert.Equal(new[] { 39, 140 }, new[] { Map.gold, Map.wood });
		// Shift+A a second time ends hiring.
		play.Do("key LeftShift A", "wait 1");
		Assert.False(Map.hiringSoldier);
		Map.gold = 40;
		// With 40 gold, Escape also ends hiring and leaves no archer.
		play.Do("key LeftShift A", "key Escape", "wait 1");
		Assert.False(Map.hiringSoldier);
		Assert.Null(GameObject.Find("Archer(Clone)"));
		play.NoErrors();
	}
}
