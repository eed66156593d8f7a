/*
 * Covers towers on map01: placing sites with the placeholder, builders walking out to build them,
 * stock costs, per-type price growth, shooting, area shells, target modes, upgrades, evolutions,
 * selling, selection by mouse press, and the pathfinder's choice between two builder starts. The
 * const mouse commands point at screen spots over dirt cells. The helpers Place and Build turn a
 * tower button and a spot into the commands that open the build menu and move the placeholder
 * there; Build adds the press that places the site. Several tests skip the UI: they use
 * Play.NewTower and call TowerManager methods directly on a stock raised to 1000.
 */
using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class TowerTests
{
	// Screen points over map01's dirt (Resources/Maps/map01_grid.txt): world (40, 44), (-360, 100), (136, -28), (-24, 52); and grass.
	const string GuardsSpot = "mouse 696 422", WestSpot = "mouse 134 501", CatapultSpot = "mouse 831 321", ScoutsSpot = "mouse 606 433", Grass = "mouse 300 300";
	/// <summary>
	/// The placeholder's tint: green where a site can go, red where it cannot.
	/// </summary>
	static readonly Color Green = new Color(0, 1, 0, 0.6f), Red = new Color(1, 0, 0, 0.6f);

	static MapManager Map { get { return Play.Find<MapManager>("MapManager"); } }

	static Play Battle(string difficulty) { return new Play("IntroMenu").Do("click " + difficulty, "wait 3"); }

	static string[] Place(string button, string spot) { return new[] { "click Build", "click Towers", "click " + button, spot, "wait 12" }; }

	static string[] Build(string button, string spot) { return Place(button, spot).Concat(new[] { "press left" }).ToArray(); }

	static Color Placeholder { get { return Map.towerPlaceHolder.GetComponent<SpriteRenderer>().color; } }

	/// <summary>
	/// Gold, wood, stone and iron, in that order, as every stock assertion lists them.
	/// </summary>
	static int[] Stock() { return new[] { Map.gold, Map.wood, Map.stone, Map.iron }; }

	/// <summary>
	/// Throws unless exactly one tower of that name is on the map.
	/// </summary>
	static TowerManager Tower(string name) { return Map.towersInMap.Single(t => t.towerName == name); }

	[Fact]
	public void J4_APlacedTowerBecomesASiteThatABuilderFromTheCastleBuildsBeforeWalkingHome()
	{
		Play play = Battle("D2").Do(Build("GuardsTower", Grass));
		// Over grass the placeholder is red and a press places no site.
		Assert.Equal(Red, Placeholder);
		Assert.Empty(Play.All<ConstructionSiteManager>());
		play.Do(WestSpot, "wait 12");
		Assert.Equal(Green, Placeholder);
		play.Do(GuardsSpot, "press left");
		// D2's stock of 200 gold and 120 of each other resource, less the Guards Tower's 60 gold
		// and 20 wood.
		Assert.Equal(new[] { 200 - 60, 120 - 20, 120, 120 }, Stock());
		CellGrid end = Play.All<Builder>().Single().path.Last();
		// The builder's path ends on the site's cell; the site stores its coordinates as row then
		// column, so Y comes first.
		Assert.Equal(Map.site.GetComponent<ConstructionSiteManager>().coords, new[] { end.Y, end.X });
		Transform builder = Play.All<Builder>().Single().transform.parent;
		Assert.Equal(new Vector2(344, 4), (Vector2)builder.position);
		// One of the two builders is out, and it returns to the count only after walking home.
		Assert.Equal(1, Map.freeBuilders);
		play.Do("wait 400");
		// After 400 frames the builder is working on the site but the tower does not exist yet;
		// 300 more frames finish it.
		Assert.True(Play.All<ConstructionSiteManager>().Single().buildingOn);
		Assert.Empty(Map.towersInMap);
		play.Do("wait 300");
		Assert.Equal(new Vector2(79, 68), (Vector2)Tower("Guards Tower").transform.position);
		Assert.Empty(Play.All<ConstructionSiteManager>());
		// The site's cell at row 26, column 34 holds 6 once the tower stands; selling in J7 sets
		// it back to 1.
		Assert.Equal(6, Map.grid[26, 34]);
		play.Do("wait 300");
		Assert.Empty(Play.All<Builder>());
		Assert.Equal(2, Map.freeBuilders);
		// A builder home from a Scouts site, whose cells the builder's last step does not reach, leaves no mark on the grid.
		play.Do(Build("Scouts", ScoutsSpot)).Do("wait 1200");
		Assert.Equal(2, Map.freeBuilders);
		Assert.DoesNotContain(Map.grid.Cast<int>(), v => v >= 30);
		play.NoErrors();
	}

	[Fact]
	public void J6_TowersShootUnitsInRangeAndKillsPayGoldAndExperienceThatRaiseTheirLevel()
	{
		Play play = Battle("D2").Do(Build("GuardsTower", GuardsSpot)).Do(Build("Catapult", CatapultSpot));
		play.Do("wait 1000", "click StartBattleButton", "wait 600", "click TowerReportPanel/CloseButton");
		TowerManager guards = Tower("Guards Tower"), catapult = Tower("Catapult");
		bool arrows = false, blast = false;
		// Arrows and shells exist only briefly, so each of the 2400 frames is checked and the
		// flags only accumulate.
		for (int i = 0; i < 2400; i++)
		{
			play.Do("wait 1");
			arrows |= Play.All<Arrow>().Length > 0;
			// A blast counts only at impact, and only if its area holds more than one distinct
			// unit.
			blast |= Play.All<AreaProjectile>().Any(b => b.onImpact && b.enemiesInArea.Distinct().Count() > 1);
		}
		Assert.True(arrows && blast);
		Assert.True(guards.kills > 0 && catapult.kills > 0);
		Assert.Equal(guards.kills + catapult.kills, Map.totalKills);
		Assert.True(Map.gold > 20 && Map.experience > 0);
		// The catapult's kills bring it to level 2, where it needs 60 experience for the next
		// level.
		Assert.Equal(2, catapult.level);
		Assert.Equal(60, catapult.experienceToNext);
		play.NoErrors();
	}

	[Fact]
	public void AShellHurtsAUnitOnceHoweverManyOfItsCollidersAreInItsArea()
	{
		Play play = Battle("D2").Do("click StartBattleButton", "wait 600", "click TowerReportPanel/CloseButton", "wait 20");
		// The catapult is passed to Shoot and gives the boulder its starting position.
		TowerManager catapult = Play.NewTower("Catapult", -400, -250);
		// A Footman (40 health, armour 2) that stands still with a second collider takes a shell of 20 once.
		BaseEnemy footman = Play.All<BaseEnemy>().First(e => e.name == "Footman");
		footman.modSpeed = -1;
		// The extra Enemy-tagged collider sits under the unit's root, so the shell's area sees two
		// colliders belonging to one unit.
		Make.Obj("Shield", footman.transform.root, typeof(MeshCollider)).Tagged("Enemy").Scaled(16, 16);
		GameObject shell = (GameObject)Object.Instantiate(Resources.Load("Buildings/Boulder"), catapult.transform.position, Quaternion.identity);
		shell.GetComponent<AreaProjectile>().Shoot(footman.transform.root.position, catapult, 1, 180, 20, 'P', 1);
		play.Do("wait 100");
		// 20 damage less armour 2 is 18, dealt once despite the two colliders.
		Assert.Equal(40 - 18, footman.currentHealth);
		play.NoErrors();
	}

	[Fact]
	public void ATowerAimingAtTheStrongestWeakestOrFastestUnitShootsOnAfterAKill()
	{
		Play play = Battle("D2");
		TowerManager guards = Play.NewTower("Guards Tower");
		guards.damage = 100;
		play.Do("click StartBattleButton", "wait 600", "click TowerReportPanel/CloseButton");
		// Every shot kills. After the first (first in paths) each mode in turn, set after a killing shot, shoots again.
		HashSet<Arrow> arrows = new HashSet<Arrow>();
		foreach (int mode in new[] { 7, 3, 4, 5 })
		{
			guards.shootMode = mode;
			// The set keeps every arrow seen, so its count rises only when a new arrow appears;
			// the loop waits at most 1500 frames for one.
			int shots = arrows.Count;
			for (int i = 0; i < 1500 && arrows.Count == shots; i++)
			{
				play.Do("wait 1");
				arrows.UnionWith(Play.All<Arrow>());
			}
			Assert.Equal(shots + 1, arrows.Count);
		}
		play.NoErrors();
	}

	[Fact]
	public void J7_TheTowerPanelUpgradesToTheMaximumEvolvesAndSellsShowingTheCosts()
	{
		Play play = Battle("D1").Do(Build("GuardsTower", GuardsSpot)).Do("wait 1000", "click Tower(Clone)/Body");
		Assert.Contains("TowerStatsPanel/TowerName: Guards Tower", play.Screen());
		play.Do("enter ModernTowerPanel/Damage");
		string screen = play.Screen();
		// D1's first damage upgrade costs 30 gold and 10 wood.
		Assert.Contains("CostsTooltip/GoldImg/Gold: 30", screen);
		Assert.Contains("CostsTooltip/WoodImg/Wood: 10", screen);
		play.Do("click ModernTowerPanel/Damage", "click ModernTowerPanel/Damage", "click ModernTowerPanel/Damage", "exit ModernTowerPanel/Damage");
		// Only two of the three clicks are charged: 30+45 gold, 10+15 wood, 5 stone and 5 iron.
		// The third click charges nothing.
		Assert.Equal(new[] { 240 - 30 - 45, 160 - 10 - 15, 175, 175 }, Stock());
		Assert.Contains("TowerStatsPanel/DamageVar: 12", play.Screen());
		play.Do("click ModernTowerPanel/Range", "click ModernTowerPanel/Firerate", "enter ModernTowerPanel/LTower/LowerTowerIcon");
		screen = play.Screen();
		Assert.Contains("TowerTooltip/TowerName: Composite Bow", screen);
		Assert.Contains("TowerTooltip/Gold/GoldVar: 80", screen);
		// Evolving keeps damage at level 2, but the Composite Bow allows up to 4.
		play.Do("click ModernTowerPanel/LTower/LowerTowerIcon", "wait 1");
		TowerManager tower = Tower("Composite Bow");
		Assert.Equal(new[] { 2, 4, 1, 1 }, new[] { tower.damageUpgradeLevel, tower.maxDamageUpgradeLevel, tower.rangeUpgradeLevel, tower.firerateUpgradeLevel });
		// 80 gold is the evolution price the tooltip showed; the other terms are the range and
		// fire-rate upgrades.
		Assert.Equal(new[] { 165 - 25 - 30 - 80, 135 - 10 - 10 - 20, 175, 165 }, Stock());
		play.Do("enter ModernTowerPanel/Sell", "click ModernTowerPanel/Sell");
		Assert.Contains("CostsTooltip/GoldImg/Gold: 135", play.Screen());
		play.Do("click ModernTowerPanel/ConfirmSell", "wait 1");
		// 30 gold is left after the upgrades, plus the 135 sale price; the sale also restores the
		// type's cost modifier and the site's grid cell.
		Assert.Equal(30 + 135, Map.gold);
		Assert.Empty(Map.towersInMap);
		Assert.Equal(1f, Map.towersTypesInMapMod["Guards Tower"], 3);
		Assert.Equal(1, Map.grid[26, 34]);
		play.NoErrors();
	}

	[Fact]
	public void PlacementIsRedOnTakenOrUnaffordableCellsAndEachSiteOfATypeRaisesItsCost()
	{
		Play play = Battle("D2").Do(Build("GuardsTower", GuardsSpot)).Do(Place("GuardsTower", GuardsSpot));
		Assert.Equal(Red, Placeholder);
		play.Do(WestSpot, "wait 12");
		Assert.Equal(Green, Placeholder);
		play.Do("press left");
		// The second Guards Tower costs 72 gold and 24 wood, the base 60 and 20 times 1.2; after
		// it, the type's modifier reads 1.4.
		Assert.Equal(new[] { 140 - 72, 100 - 24, 120, 120 }, Stock());
		Assert.Equal(1.4f, Map.towersTypesInMapMod["Guards Tower"], 3);
		play.Do(Place("Scouts", ScoutsSpot));
		Assert.Equal(Green, Placeholder);
		// Gold is cut to 39 after the placeholder turned green, so the press places nothing: the
		// placeholder turns red and only two sites remain.
		Map.gold = 39;
		play.Do("wait 1", "press left");
		Assert.Equal(Red, Placeholder);
		Assert.Equal(2, Play.All<ConstructionSiteManager>().Length);
		play.NoErrors();
	}

	[Fact]
	public void WithNoFreeBuilderTheThirdSiteWaitsInTheQueueForABuilderComingHome()
	{
		Play play = Battle("D1").Do(Build("GuardsTower", GuardsSpot)).Do(Build("Catapult", CatapultSpot)).Do(Build("Scouts", ScoutsSpot));
		// D1 starts at 300 gold and 180 of each other resource; the subtracted terms are the three
		// sites' prices.
		Assert.Equal(new[] { 300 - 60 - 90 - 40, 180 - 20 - 30 - 20, 180 - 20, 180 }, Stock());
		Assert.Equal(0, Map.freeBuilders);
		// Both builders are out, so the Scouts site waits as the only queue entry until a builder
		// returns.
		Assert.Single(Map.sitesQueues);
		Assert.Equal(2, Play.All<Builder>().Length);
		play.Do("wait 700");
		Assert.Equal(2, Map.towersInMap.Count);
		play.Do("wait 1300");
		Assert.Equal(3, Map.towersInMap.Count);
		Assert.Equal(2, Map.freeBuilders);
		play.NoErrors();
	}

	static int[] Upgrades(System.Func<int> upgrade, int times)
	{
		// Calls upgrade the given number of times and returns each result in order.
		return Enumerable.Range(0, times).Select(i => upgrade()).ToArray();
	}

	[Fact]
	public void UpgradesCostTheirLevelsRowAndStopAtEachTowersMaximumAndEvolutionsFollowTheTree()
	{
		Battle("D2");
		// The Archery damage row for level 1 is the second upgrade's price: 45 gold, 15 wood, 5
		// stone and 5 iron.
		Assert.Equal(new List<int> { 45, 15, 5, 5, 0 }, Map.upgradesCosts["Archery"]['D'][1]);
		Map.gold = Map.wood = Map.stone = Map.iron = 1000;
		TowerManager guards = Play.NewTower("Guards Tower");
		// The third damage upgrade returns 2 and charges nothing, as the stock below shows.
		Assert.Equal(new[] { 1, 1, 2 }, Upgrades(guards.upgradeDamage, 3));
		Assert.Equal(new[] { 1000 - 30 - 45, 1000 - 10 - 15, 995, 995 }, Stock());
		TowerManager scouts = Play.NewTower("Scouts");
		Assert.Equal(new[] { 2, 2 }, new[] { scouts.upgradeDamage(), scouts.upgradeFireRate() });
		// Scouts refuse damage and fire-rate upgrades outright, but accept five range upgrades
		// before refusing.
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 2 }, Upgrades(scouts.upgradeRange, 6));

		// Evolution follows the tree: Sniper is only reachable after Crossbow.
		Assert.False(guards.upgradeTower("Sniper", Map.towerStats["Sniper"]));
		Assert.True(guards.upgradeTower("Crossbow", Map.towerStats["Crossbow"]));
		Assert.Equal(new List<string> { "Sniper", "Repeating Crossbow" }, guards.PossibleTowerUpgrades());
		Assert.Equal(new[] { 1, 1, 2 }, Upgrades(guards.upgradeDamage, 3));
		Assert.True(guards.upgradeTower("Repeating Crossbow", Map.towerStats["Repeating Crossbow"]));
		Assert.Empty(guards.PossibleTowerUpgrades());
		Map.gold = 2000;
		// After the Repeating Crossbow evolution, one more damage upgrade costing 100 gold reaches
		// the maximum.
		Assert.Equal(new[] { 1, 2 }, Upgrades(guards.upgradeDamage, 2));
		Assert.Equal(2000 - 100, Map.gold);
		Map.gold = 0;
		// With no gold, the upgrade returns 0 and the range level stays at 0.
		Assert.Equal(0, guards.upgradeRange());
		Assert.Equal(0, guards.rangeUpgradeLevel);
	}

	[Fact]
	public void PlacingASiteWhileATowerIsSelectedLetsTheTowerGoAndClosesItsPanel()
	{
		Play play = Battle("D1").Do(Build("GuardsTower", GuardsSpot)).Do("wait 1000").Do(Place("Catapult", CatapultSpot));
		// The click selects the Guards Tower while the Catapult placeholder is out; the following
		// press places the site and releases the selection.
		play.Do("click Tower(Clone)/Body", "press left", "wait 1");
		Assert.Null(Map.selectedTower);
		Assert.Null(GameHost.Device.Find("ModernTowerPanel"));
		play.Do("click Tower(Clone)/Body");
		Assert.True(Tower("Guards Tower").towerSelected);
		play.NoErrors();
	}

	[Fact]
	public void APressClicksTheTowerUnderTheMouseNotOnlyTheFirstOneBuiltAndBareGroundClearsTheSelection()
	{
		// The towers' bodies stand at world (39, 93) and (135, 21).
		Play play = Battle("D2").Do(Build("GuardsTower", GuardsSpot)).Do(Build("Catapult", CatapultSpot)).Do("wait 1000");
		play.Do("mouse 830 390", "press left");
		Assert.Same(Tower("Catapult"), Map.selectedTower);
		play.Do("mouse 695 491", "press left");
		Assert.Same(Tower("Guards Tower"), Map.selectedTower);
		play.Do("mouse 400 300", "press left");
		Assert.Null(Map.selectedTower);
		Assert.Null(GameHost.Device.Find("ModernTowerPanel"));
		play.NoErrors();
	}

	[Fact]
	public void ATowerThatCannotHitFlyingUnitsTargetsAnAmphibianUnderWater()
	{
		Battle("D2").Do(Build("Catapult", CatapultSpot)).Do("wait 1000");
		TowerManager catapult = Tower("Catapult");
		// The map is paused before the frogman is moved onto the catapult's own position, so a
		// single frame puts it in range.
		Map.Pause();
		GameObject frogman = Object.Instantiate(Resources.Load<GameObject>("TotalUnits/Frogman"), Vector3.zero, Quaternion.identity);
		frogman.GetComponentInChildren<BaseEnemy>().InitEnemy(4, Map.enemiesController.unitStats["Frogman"]);
		Assert.Equal("UnderwaterEnemy", frogman.tag);
		frogman.transform.position = catapult.transform.position;
		UnityEngine.Host.Frame();
		Assert.Contains(frogman, catapult.enemiesInRange);
	}

	[Fact]
	public void AUnitStruckByABoulderAtAWaypointWalksOnAndAShotCheckedToKillKillsExactly()
	{
		Play play = Battle("D2");
		GameObject footman = Object.Instantiate(Resources.Load<GameObject>("TotalUnits/Footman"), Vector3.zero, Quaternion.identity);
		BaseEnemy unit = footman.GetComponentInChildren<BaseEnemy>();
		unit.InitEnemy(0, Map.enemiesController.unitStats["Footman"]);
		Vector3 waypoint = unit.nextWPPosition;
		unit.unitMain.position = waypoint;
		// A boulder impact exactly at the waypoint must not stop the unit: 30 frames later it has
		// moved.
		unit.OnImpact(waypoint);
		play.Do("wait 30");
		Assert.NotEqual(waypoint, unit.unitMain.position);

		// A Footman's armour 2, with penetration 0.5: 11 damage leaves 1 of 10 health.
		unit.currentHealth = 10;
		Assert.False(unit.checkKill(11, 'P', 0.5f));
		Assert.True(unit.dealDamage(11, 'P', 0.5f));
		Assert.Equal(1, unit.currentHealth);
		play.NoErrors();
	}

	[Fact]
	public void WhenOneBuildersStartCannotReachTheSiteThePathfinderNamesTheStartWhosePathItGives()
	{
		Battle("D2");
		AStarManager pathfinder = Play.Find<AStarManager>("Pathfinder");
		int[] castle = { 32, 53 }, river = { 11, 20 }, site = { 26, 34 };
		// bestPath names the start whose path is returned, so swapping the two starts changes the
		// answer from 0 to 1.
		List<CellGrid> path = pathfinder.GetShortestPath(castle, river, site);
		Assert.Equal(0, pathfinder.bestPath);
		Assert.NotNull(path);
		path = pathfinder.GetShortestPath(river, castle, site);
		Assert.Equal(1, pathfinder.bestPath);
		Assert.NotNull(path);
	}
}
