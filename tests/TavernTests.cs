/*
 * Tests heroes on D2: hiring them in the tavern, which pauses the map and charges gold, and
 * loading them into towers through the tower panel or TowerManager.LoadHeroInTower. It also checks
 * the stat modifiers and price reductions a loaded hero gives, and the experience and levels the
 * hero gains. LoadHeroInTower returns a number for each outcome, and the tests compare those
 * numbers directly. A hero stays tied to its tower for waves after loading, and selling the tower
 * frees it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TavernTests
{
	static MapManager Map { get { return Play.Find<MapManager>("MapManager"); } }

	/// <summary>D2 offers Edda 90, Falk 120, Aldric 60, Brenna 70, Dagny 55 (portraits Hero1..Hero5); gold 200.</summary>
	static Play Battle() { return new Play("IntroMenu").Do("click D2", "wait 3"); }

	/// <summary>
	/// Selects the single built tower and opens the load dialog of its hero panel.
	/// </summary>
	static readonly string[] LoadFromTowerPanel = { "click Tower(Clone)/Body", "click ModernTowerPanel/Hero", "click HeroPanel/LoadButton" };

	[Fact]
	public void J11_TheTavernPausesAHiredHeroLoadsIntoATowerWithItsBonusesGainsExperienceAndLeavesAfterItsWaves()
	{
		Play play = Battle().Do("click Build", "click Towers", "click GuardsTower", "mouse 696 422", "wait 12", "press left", "wait 1000");
		play.Do("click StartBattleButton", "wait 600", "click TowerReportPanel/CloseButton", "click Tavern", "wait 1");
		Assert.True(Map.isPaused);
		play.Do("click Hero2", "click HireButton", "click LeaveButton", "wait 1");
		Assert.False(Map.isPaused);
		// D2 starts at 200 gold; the Guards Tower takes 60 and Falk 120, leaving 20.
		Assert.Equal(140 - 120, Map.gold);
		play.Do(LoadFromTowerPanel).Do("click HHPanel/Falk", "click LoadInTowerButton", "wait 1");
		string screen = play.Screen();
		Assert.Contains("TowerStatsPanel/DamageVar: 13", screen);
		// Falk's 10% range bonus turns 19.5 into 21.45, which is shown as 21.5.
		Assert.Contains("TowerStatsPanel/RangeVar: 21.5", screen);
		Assert.Contains("TowerStatsPanel/FireRateVar: 1.1/s", screen);
		TowerManager tower = Map.towersInMap.Single();
		Hero falk = tower.towerHero;
		Assert.Equal("Falk", falk.heroName);
		Assert.Contains(tower.transform.Cast<Transform>(), c => c.name == "HeroIcon(Clone)");
		play.Do("click HeroPanel/UnloadButton", "wait 3000");
		// Unloading straight after loading is refused: Falk is still in the tower 3000 frames
		// later.
		Assert.Same(falk, tower.towerHero);
		Assert.True(falk.heroExperience > 0);
		for (int i = 0; i < 2; i++) play.Do("click NewWaveButton", "wait 300", "click TowerReportPanel/CloseButton", "wait 300");
		play.Do("wait 900");
		Assert.Equal(2, Map.enemiesController.currWave);
		Assert.Equal(2, falk.heroLevel);
		// Reaching level 2 raises the damage modifier from 0.1 to 0.12; unloading after the waves
		// then clears it to 0.
		Assert.Equal(0.12f, tower.heroDamageMod, 3);
		play.Do("click HeroPanel/UnloadButton", "wait 1");
		Assert.Null(tower.towerHero);
		Assert.False(falk.loadedInTower);
		Assert.Equal(0f, tower.heroDamageMod);
		play.NoErrors();
	}

	[Fact]
	public void HiringTakesThePriceOrIsRefusedAndTheHiredHeroLeavesTheTavernForTheHeroesList()
	{
		Play play = Battle().Do("click Tavern", "wait 1", "click Hero1", "click HireButton", "wait 1");
		Assert.Equal(110, Map.gold);
		Assert.Equal("Edda", Map.hiredMapHeroes[4].heroName);
		// Edda, on portrait Hero1, is keyed 4 in the heroes' dictionaries, and afterwards the
		// screen lists Hero5 as hidden.
		Assert.Contains("hidden images: soundX, musicX, Hero5", play.Screen());
		play.Do("click Hero5");
		Assert.EndsWith("no active object Hero5" + System.Environment.NewLine, play.Output.ToString());
		play.Do("click Hero1", "click HireButton", "wait 1");
		// The tavern now shows Falk at 120, more than the 110 gold left, so the hire is refused
		// and key 5 stays available.
		Assert.Equal(110, Map.gold);
		Assert.True(Map.availableMapHeroes.ContainsKey(5));
		Assert.Contains("TavernGUI/HeroPanel/HeroName: Falk", play.Screen());
		play.Do("click LeaveButton", "click HeroButton", "click HHPanel/Edda");
		Assert.Contains("HiredHeroesGUI/HeroPanelGUI/HeroName: Edda", play.Screen());
		play.NoErrors();
	}

	[Fact]
	public void AHeroLoadsOnlyIntoACompatibleTowerAndStaysItsWavesUnlessTheTowerIsSold()
	{
		// The heroes' file as an editor saves it, with a final newline.
		Play play = new Play("IntroMenu");
		UnityEngine.Host.RegisterAsset("Heroes/MapHeroes", new TextAsset(Resources.Load<TextAsset>("Heroes/MapHeroes").text + "\n"));
		play.Do("click D2", "wait 3");
		Hero aldric = Map.availableMapHeroes[0], dagny = Map.availableMapHeroes[3], edda = Map.availableMapHeroes[4], falk = Map.availableMapHeroes[5];
		TowerManager guards = Play.NewTower("Guards Tower"), catapult = Play.NewTower("Catapult");
		// Loading Aldric on the catapult returns 0, and Dagny and Edda return 2. Falk returns 4
		// while his towerMinLevel is 1, and 1, a successful load, once it is 0 and the wave is 1.
		Assert.Equal(new[] { 0, 2, 2 }, new[] { catapult.LoadHeroInTower(aldric), catapult.LoadHeroInTower(dagny), guards.LoadHeroInTower(edda) });
		falk.towerMinLevel = 1;
		Assert.Equal(4, guards.LoadHeroInTower(falk));
		falk.towerMinLevel = 0;
		Map.enemiesController.currWave = 1;
		Assert.Equal(1, guards.LoadHeroInTower(falk));
		Assert.Equal(new[] { 0.1f, 0.1f, 0.1f, 2f, 0.05f, 0.05f }, new[] { guards.heroDamageMod, guards.heroRangeMod, guards.heroFirerateMod, guards.heroDamageBonus, guards.heroGoldReduction, guards.heroIronReduction });
		Map.gold = Map.iron = 1000;
		guards.upgradeDamage();
		guards.upgradeDamage();
		// With the 5% gold and iron reductions, upgrades of 30 and 45 gold cost 28 and 42, and 5
		// iron costs 4, which is consistent with rounding down.
		Assert.Equal(new[] { 1000 - 28 - 42, 1000 - 4 }, new[] { Map.gold, Map.iron });
		// Loading Aldric in place of Falk in the same wave returns 5; at wave 3 it succeeds and
		// Falk is freed.
		Assert.Equal(5, guards.LoadHeroInTower(aldric));
		Map.enemiesController.currWave = 3;
		Assert.Equal(1, guards.LoadHeroInTower(aldric));
		Assert.False(falk.loadedInTower);
		Assert.Equal(3, aldric.roundOfLoading);
		guards.GetExperience(60);
		UnityEngine.Host.Frame();
		Assert.Equal(new[] { 2, 10 }, new[] { aldric.heroLevel, aldric.heroExperience });
		Assert.Equal(0.12f, guards.heroDamageMod, 3);
		Assert.Equal(1, catapult.LoadHeroInTower(falk));
		// The catapult is placed on an empty cell list before it is sold, and the sale unloads
		// Falk.
		catapult.PlaceOnGrid(new List<int[]>());
		catapult.SellTower();
		Assert.False(falk.loadedInTower);
	}
}
