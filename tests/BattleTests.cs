using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static Play Battle(string difficulty, params string[] menu)
	{
		return new Play("IntroMenu").Do(menu).Do("click " + difficulty, "wait 3");
	}

	static MapManager Map { get { return Play.Find<MapManager>("MapManager"); } }

	[Fact]
	public void J3_Map01OpensWithTheDifficultysResourcesAndTheLowerBarShowsThem()
	{
		Play play = Battle("D1");
		Assert.Equal(new[] { 300, 180, 180, 180, 150, 2 }, new[] { Map.gold, Map.wood, Map.stone, Map.iron, Map.castleHealth, Map.freeBuilders });
		string screen = play.Screen();
		Assert.Contains("GoldVar: 300", screen);
		Assert.Contains("IronVar: 180", screen);
		Assert.Contains("WaveCounter: Wave: 1/3", screen);
		Assert.Equal(8, Map.towerStats.Count);
		play.NoErrors();
	}

	[Fact]
	public void J5_StartBattleScoutsThenUnitsWalkToTheCastleAndNewWavePaysTheTimeLeft()
	{
		Play play = Battle("D2").Do("click StartBattleButton", "wait 600");
		Assert.True(Play.Find<TowerReportPanel>("TowerReportPanel") != null);
		play.Do("click TowerReportPanel/CloseButton", "wait 200");
		Assert.Contains(UnityEngine.Host.Objects(), o => o.GetComponent<BaseEnemy>() != null);
		play.Do("wait 1800");
		Assert.True(Map.currentCastleHealth < 100);
		Assert.True(Map.wood > 120);
		EnemiesManager enemies = Map.enemiesController;
		Assert.False(enemies.spawning);
		int gold = Map.gold, bonus = (int)(enemies.waveTimer * 0.85f);
		Assert.True(bonus < 76);
		play.Do("click NewWaveButton", "wait 1");
		Assert.Equal(gold + bonus, Map.gold);
		Assert.Equal(1, enemies.currWave);
		play.NoErrors();
	}

	[Fact]
	public void J13_CastleHealthAtZeroOpensTheGameOverPanelAndRestartReloadsTheMap()
	{
		Play play = Battle("D4").Do("click StartBattleButton");
		for (int i = 0; i < 16 && !Map.mapEnded; i++) play.Do("wait 1000", "click TowerReportPanel/CloseButton");
		Assert.True(Map.currentCastleHealth <= 0);
		Assert.Contains("GameOverPanel/Health: ", play.Screen());
		play.Do("click GameOverPanel/RestartButton", "wait 2");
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
		Map.mapStarted = true;
		enemies.pathShower.allFinished = true;
		enemies.currWave = enemies.numberOfWaves - 1;
		enemies.stillToBeSpawned = 0;
		enemies.stillOnThePath = 1;
		enemies.waveTimer = 0;
		UnityEngine.Host.Frame();
		Assert.False(Map.mapEnded || Map.isPaused);
		Assert.Null(GameHost.Device.Find("WinPanel"));
		enemies.stillOnThePath = 0;
		UnityEngine.Host.Frame();
		Assert.True(Map.mapEnded);
	}

	[Fact]
	public void TheGridFileGivesTheMapItsCellsAndTheSceneMarksCastleTreesAndQuarryCells()
	{
		Battle("D2");
		int[,] grid = Map.grid;
		Assert.Equal(64, grid.GetLength(0));
		Assert.Equal(64, grid.GetLength(1));
		Assert.Equal(15, grid[32, 57]);
		Assert.Equal(10, grid[16, 3]);
		Assert.Equal(2, grid[12, 0]);
		Assert.Equal(18, Map.gridController.mineQuarryCells.Count);
		Assert.All(Map.gridController.mineQuarryCells, c => Assert.Equal(3, grid[c[0], c[1]]));
	}

	[Fact]
	public void AFixedWaveSendsUnitsOfAClosedPathToTheFirstOpenOneAndKeepsSappersOnTheirs()
	{
		Battle("D2", "click PseudoButton");
		EnemiesManager enemies = Map.enemiesController;
		Assert.Equal(1, enemies.amountOfUnitsPerPath[1]["Sapper"]);
		Assert.Equal(3, enemies.amountOfUnitsPerPath[0]["Footman"]);
		enemies.PrepareNextWave();
		Assert.Equal(new[] { 0, 3, 4, 5 }, enemies.amountOfUnitsPerPath.Keys.OrderBy(k => k));
		Assert.Equal(6, enemies.amountOfUnitsPerPath[0]["Footman"]);
		Assert.Equal(1, enemies.amountOfUnitsPerPath[0]["Captain"]);
	}
}
