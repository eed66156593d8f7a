using System.Linq;
using UnityEngine;
using Xunit;

public class TavernTests
{
	static MapManager Map { get { return Play.Find<MapManager>("MapManager"); } }

	/// <summary>D2 offers Edda 90, Falk 120, Aldric 60, Brenna 70, Dagny 55 (portraits Hero1..Hero5); gold 200.</summary>
	static Play Tavern()
	{
		return new Play("IntroMenu").Do("click D2", "wait 3", "click Tavern", "wait 1");
	}

	[Fact]
	public void J11_TheTavernPausesTheBattleAHeroIsHiredAndLeavingResumes()
	{
		Play play = new Play("IntroMenu").Do("click D2", "wait 3", "click StartBattleButton", "wait 600", "click TowerReportPanel/CloseButton", "click Tavern", "wait 1");
		Assert.True(Map.isPaused);
		play.Do("click Hero3", "click HireButton", "click LeaveButton", "wait 1");
		Assert.False(Map.isPaused);
		Assert.Equal(140, Map.gold);
		Assert.True(Map.hiredMapHeroes.ContainsKey(0));
		play.NoErrors();
	}

	[Fact]
	public void HiringTakesThePriceOrIsRefusedAndTheHiredHeroLeavesTheTavernForTheHeroesList()
	{
		Play play = Tavern().Do("click Hero1", "click HireButton", "wait 1");
		Assert.Equal(110, Map.gold);
		Assert.Equal("Edda", Map.hiredMapHeroes[4].heroName);
		Assert.Contains("hidden images: soundX, musicX, Hero5", play.Screen());
		play.Do("click Hero1", "click HireButton", "wait 1");
		Assert.Equal(110, Map.gold);
		Assert.True(Map.availableMapHeroes.ContainsKey(5));
		Assert.Contains("TavernGUI/HeroPanel/HeroName: Falk", play.Screen());
		play.Do("click LeaveButton", "click HeroButton", "click HHPanel/Edda");
		Assert.Contains("HiredHeroesGUI/HeroPanelGUI/HeroName: Edda", play.Screen());
		play.NoErrors();
	}
}
