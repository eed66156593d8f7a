/*
 * Drives whole battles through the Play step runner: each test opens the IntroMenu scene and
 * clicks a difficulty button, then reads MapManager and EnemiesManager fields or the text from
 * play.Screen(). Battle builds that shared opening. Each read of Map calls Play.Find again, so a
 * reloaded scene's manager is found. Some tests swap data assets with Host.RegisterAsset before
 * the click that loads the map. Others set manager fields by hand and step single frames with
 * Host.Frame to reach a state at once. Most end with play.NoErrors().
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// Any menu steps run before the difficulty click, so a menu button such as PseudoButton takes
	/// effect before the map opens; "wait 3" follows the click.
	/// </summary>
	static Play Battle(string difficulty, params string[] menu)
	{
		return new Play("IntroMenu").Do(menu).Do("click " + difficulty, "wait 3");
	}

	static MapManager Map { get { return Play.Find<MapManager>("MapManager"); } }

	[Fact]
	public void J3_Map01OpensWithTheDifficultysResourcesAndTheLowerBarShowsThem()
	{
		// The data files as an editor saves them, with a final newline.
		Play play = new Play("IntroMenu");
		// Each asset is registered with a newline appended, before the D1 click loads the map, so
		// loading has to cope with a blank last line.
		foreach (string file in new[] { "Maps/map01_grid", "Buildings/TowerStats", "Buildings/SpecialTowersAbilities", "Buildings/SoldiersStats", "Buildings/UpgradesCosts", "Buildings/ResourcesCampsCosts" })
			UnityEngine.Host.RegisterAsset(file, new TextAsset(Resources.Load<TextAsset>(file).text + "\n"));
		play.Do("click D1", "wait 3");
		// D1 opens with 300 gold, 180 each of wood, stone and iron, 150 castle health and 2 free
		// builders.
		Assert.Equal(new[] { 300, 180, 180, 180, 150, 2 }, new[] { Map.gold, Map.wood, Map.stone, Map.iron, Map.castleHealth, Map.freeBuilders });
		string screen = play.Screen();
		Assert.Contains("GoldVar: 300", screen);
		Assert.Contains("IronVar: 180", screen);
		Assert.Contains("WaveCounter: Wave: 1/3", screen);
		// Eight tower rows have to come from TowerStats even with the extra newline.
		Assert.Equal(8, Map.towerStats.Count);
		play.NoErrors();
	}

	[Fact]
	public void J5_StartBattleScoutsThenUnitsWalkToTheCastleAndNewWavePaysTheTimeLeft()
	{
		// After 600 waits the tower report panel is expected to be open; closing it lets the
		// battle go on.
		Play play = Battle("D2").Do("click StartBattleButton", "wait 600");
		Assert.True(Play.Find<TowerReportPanel>("TowerReportPanel") != null);
		play.Do("click TowerReportPanel/CloseButton", "wait 200");
		Assert.Contains(UnityEngine.Host.Objects(), o => o.GetComponent<BaseEnemy>() != null);
		play.Do("wait 1800");
		Assert.True(Map.currentCastleHealth < 100);
		Assert.True(Map.wood > 120);
		EnemiesManager enemies = Map.enemiesController;
		Assert.False(enemies.spawning);
		// Both values are taken before the click. The bonus is 85% of the wave timer, truncated: a
		// timer of 80 gives (int)68.0 = 68 gold.
		int gold = Map.gold, bonus = (int)(enemies.waveTimer * 0.85f);
		Assert.True(bonus < 76);
		play.Do("click NewWaveButton", "wait 1");
		Assert.Equal(gold + bonus, Map.gold);
		// The new wave moves currWave from 0 to 1.
		Assert.Equal(1, enemies.currWave);
		play.NoErrors();
	}

	[Fact]
	public void J13_CastleHealthAtZeroOpensTheGameOverPanelAndRestartReloadsTheMap()
	{
		Play play = Battle("D4").Do("click StartBattleButton");
		// Runs up to 16 passes of a 1000-step wait plus a click on the report panel's close
		// button, and stops early once mapEnded is set.
		for (int i = 0; i < 16 && !Map.mapEnded; i++) play.Do("wait 1000", "click TowerReportPanel/CloseButton");
		Assert.True(Map.currentCastleHealth <= 0);
		Assert.Contains("GameOverPanel/Health: ", play.Screen());
		play.Do("click GameOverPanel/RestartButton", "wait 2");
		// After the restart the castle is back at 80, the D4 value.
		Assert.Equal(80, Map.currentCastleHealth);
		play.NoErrors();
	}

	[Fact]
	public void J13_ClearingTheLastWaveOpensTheWinPanelWithStarsAndMenuLeaves()
	{
		Play play = Battle("D1").Do("click StartBattleButton");
		for (int i = 0; i < 30 && !Map.mapEnded; i++) play.Do("wait 1000", "click TowerReportPanel/CloseButton");
		Assert.True(Map.currentCastleHealth > 0);
		string screen = play.Screen();
		// The win panel shows current health over the D1 maximum of 150.
		Assert.Contains("WinPanel/Health: " + Map.currentCastleHealth + "/150", screen);
		Assert.Contains("hidden images: soundX, musicX, St3", screen);
		play.Do("click WinPanel/MenuButton", "wait 2");
		Assert.Equal("IntroMenu", Application.loadedLevelName);
		play.NoErrors();
	}

	[Fact]
	public void TheLastWavesTimerDoesNotDeclareVictoryWhileUnitsStillWalk()
	{
		Battle("D2");
		EnemiesManager enemies = Map.enemiesController;
		// Sets fields by hand to the moment after the last wave's timer runs out: nothing left to
		// spawn, one unit still on a path, timer at zero.
		Map.mapStarted = true;
		enemies.pathShower.allFinished = true;
		enemies.currWave = enemies.numberOfWaves - 1;
		enemies.stillToBeSpawned = 0;
		enemies.stillOnThePath = 1;
		enemies.waveTimer = 0;
		enemies.PrepareNextWave();
		// One frame with a unit still walking must neither end nor pause the map, and must not
		// open WinPanel.
		UnityEngine.Host.Frame();
		Assert.False(Map.mapEnded || Map.isPaused);
		Assert.Null(GameHost.Device.Find("WinPanel"));
		// Once no unit is left on a path, the next frame ends the map.
		enemies.stillOnThePath = 0;
		UnityEngine.Host.Frame();
		Assert.True(Map.mapEnded);
	}

	[Fact]
	public void AHelperSappersDeathLeavesTheWorkerOfItsPathInPlace()
	{
		Play play = Battle("D2");
		EnemiesManager enemies = Map.enemiesController;
		BaseEnemy[] sappers = new BaseEnemy[2];
		for (int i = 0; i < 2; i++)
		{
			// Each sapper is created at the origin with the Sapper row of unitStats. A frame runs
			// after each one, so the first reaches waypoint 2 and claims the work before the
			// second is set up.
			sappers[i] = Object.Instantiate(Resources.Load<GameObject>("TotalUnits/Sapper"), Vector3.zero, Quaternion.identity).GetComponentInChildren<BaseEnemy>();
			sappers[i].InitEnemy(1, enemies.unitStats["Sapper"]);
			// At the blow path's blow point: the first to arrive works, the second helps.
			sappers[i].waypoint = 2;
			UnityEngine.Host.Frame();
		}
		GameObject worker = sappers[0].transform.root.gameObject;
		Assert.Same(worker, enemies.workingSappers[1]);
		// Destroying the helper's root must leave slot 1 of workingSappers holding the first
		// sapper's root.
		Object.Destroy(sappers[1].transform.root.gameObject);
		UnityEngine.Host.Frame();
		Assert.Same(worker, enemies.workingSappers[1]);
		play.NoErrors();
	}

	[Fact]
	public void TheGridFileGivesTheMapItsCellsAndTheSceneMarksCastleTreesAndQuarryCells()
	{
		Battle("D2");
		int[,] grid = Map.grid;
		// The grid file gives a 64 by 64 array.
		Assert.Equal(64, grid.GetLength(0));
		Assert.Equal(64, grid.GetLength(1));
		Assert.Equal(15, grid[32, 57]);
		Assert.Equal(10, grid[16, 3]);
		Assert.Equal(2, grid[12, 0]);
		// Eighteen cells are listed as mine or quarry cells, and each of them holds 3 in the grid.
		Assert.Equal(18, Map.gridController.mineQuarryCells.Count);
		Assert.All(Map.gridController.mineQuarryCells, c => Assert.Equal(3, grid[c[0], c[1]]));

		// A path object with a child that is not a waypoint.
		GameObject road = new GameObject("6_base");
		foreach (float x in new[] { 0f, 32f, 64f })
		{
			GameObject waypoint = new GameObject("WP" + x) { tag = "Waypoints" };
			waypoint.transform.parent = road.transform;
			waypoint.transform.position = new Vector3(x, 0, 0);
		}
		// Sign has no Waypoints tag, so InitPath has to skip it. Three waypoints 32 apart give two
		// distances of 32.
		new GameObject("Sign").transform.parent = road.transform;
		PathDescriptor descriptor = road.AddComponent<PathDescriptor>();
		descriptor.waypoints = new List<Vector3>();
		descriptor.distances = new List<float>();
		Assert.Equal(3, descriptor.InitPath().waypoints.Count);
		Assert.Equal(new[] { 32f, 32f }, descriptor.distances);
	}

	[Fact]
	public void AFixedWaveSendsUnitsOfAClosedPathToTheFirstOpenOneAndKeepsSappersOnTheirs()
	{
		Battle("D2", "click PseudoButton");
		EnemiesManager enemies = Map.enemiesController;
		// Before PrepareNextWave, path 1 has one Sapper and path 0 has three Footmen.
		Assert.Equal(1, enemies.amountOfUnitsPerPath[1]["Sapper"]);
		Assert.Equal(3, enemies.amountOfUnitsPerPath[0]["Footman"]);
		enemies.PrepareNextWave();
		// Afterwards only paths 0, 3, 4 and 5 are keys, and path 0 holds six Footmen and one
		// Captain.
		Assert.Equal(new[] { 0, 3, 4, 5 }, enemies.amountOfUnitsPerPath.Keys.OrderBy(k => k));
		Assert.Equal(6, enemies.amountOfUnitsPerPath[0]["Footman"]);
		Assert.Equal(1, enemies.amountOfUnitsPerPath[0]["Captain"]);
		// For every path, the unit names in amountOfUnitsPerPath must match unitsPerPath, in any
		// order.
		foreach (int path in enemies.amountOfUnitsPerPath.Keys)
			Assert.Equal(enemies.amountOfUnitsPerPath[path].Keys.OrderBy(u => u), enemies.unitsPerPath[path].OrderBy(u => u));
	}

	[Fact]
	public void DataFilesWithWindowsLineEndingsLoadABlockPastTheLastSubRoundJoinsItAndARollPastTheOddsTakesTheBlocksLast()
	{
		// The files as saved on Windows, with a last newline.
		Play play = new Play("IntroMenu");
		// An extra block line is appended, then every \n becomes \r\n. Its Captain entry names
		// sub-round 5,0, past the last one.
		UnityEngine.Host.RegisterAsset("Maps/map01_newWavesSystem", new TextAsset((Resources.Load<TextAsset>("Maps/map01_newWavesSystem").text + "\n2%0,0|1-Footman;1,0|1-Footman;5,0|1-Captain\n").Replace("\n", "\r\n")));
		UnityEngine.Host.RegisterAsset("Units/units_stats", new TextAsset((Resources.Load<TextAsset>("Units/units_stats").text + "\n").Replace("\n", "\r\n")));
		play.Do("click PseudoButton", "click D2", "wait 3");
		// With the added line the map has 4 waves.
		Assert.Equal(4, Map.enemiesController.numberOfWaves);
		// The Footman row's type is still read as 'G' from the \r\n file.
		Assert.Equal('G', Map.enemiesController.unitStats["Footman"].type);
		var wave = Map.enemiesController.GetComponent<WavesTotalManager>().ElaborateSubRounds(3, 1);
		// The 5,0 Captain comes back as 1,0, joined to the last sub-round of the block.
		Assert.Equal(new[] { "0,0 Footman", "1,0 Footman", "1,0 Captain" }, wave.Select(e => e.Key.Key + "," + e.Key.Value + " " + e.Value));
		play.NoErrors();

		TotalPseudoWave pseudo = new TotalPseudoWave(1);
		KeyValuePair<int, int> first = new KeyValuePair<int, int>(0, 0), second = new KeyValuePair<int, int>(0, 1);
		pseudo.enemiesPerBlock[first] = pseudo.enemiesPerBlock[second] = 1;
		pseudo.probsPerBlock[first] = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(60, "Footman"), new KeyValuePair<int, string>(100, "Captain") };
		pseudo.probsPerBlock[second] = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(100, "Harpy") };
		// Forty rolls of -20 against odds of 60 and 100 must each give Footman or Captain from the
		// first block, never the second block's Harpy.
		Assert.All(Enumerable.Range(0, 40).Select(i => pseudo.generateRandomEnemy(first, -20)), e => Assert.Contains(e, new[] { "Footman", "Captain" }));
	}
}
