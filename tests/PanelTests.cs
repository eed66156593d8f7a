using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PanelTests
{
	static MapManager Map { get { return Play.Find<MapManager>("MapManager"); } }

	[Fact]
	public void TheReportCountsUndetectedPathsAndTheirUnitsAsUnknownAndSapperPathsTogether()
	{
		Play play = new Play("IntroMenu").Do("click PseudoButton", "click D2", "wait 3", "click StartBattleButton", "wait 600", "click TowerReportPanel/CloseButton");
		PathsShower paths = Map.enemiesController.pathShower;
		// Paths 0 base, 1 blow, 2 tunnel, 3 water, 4 amphibian, 5 air; the tunnel is seen before the blow path.
		paths.detectedPaths = new Dictionary<int, bool> { { 0, true }, { 2, true }, { 1, false }, { 3, false }, { 4, false }, { 5, true } };
		paths.BuildReport();
		Assert.Equal(new[] { -1, 0, 1, 6 }, paths.typesAmounts.Keys.OrderBy(k => k));
		Assert.Equal(new[] { 1, 3, 4 }, paths.pathIndicesPerType[-1].OrderBy(p => p));
		Assert.Equal(new[] { 2 }, paths.pathIndicesPerType[1]);
		Assert.Equal(new Dictionary<string, int> { { "Unknown", 3 }, { "Footman", 3 }, { "Sapper", 1 }, { "Harpy", 1 } }, paths.totalWaveUnits);
		play.Do("click ScoutsButton", "enter TowerReportPanel/Unknown");
		string screen = play.Screen();
		Assert.Contains("TowerReportPanel/Sapper/SapperPaths: x1", screen);
		Assert.Contains("TowerReportPanel/Unknown/UnknownPaths: x3", screen);
		Assert.Contains("EnemiesIconsPanel/Unknown/Total: 3", screen);
		Assert.Equal(4 * 65, ((RectTransform)GameHost.Device.Find("EnemiesIconsPanel").transform).sizeDelta.x);
		play.NoErrors();
	}
	[Fact]
	public void J15_HoverTooltipsEncyclopediasTipsIntroTheClickedUnitsPanelAndSettings()
	{
		Play play = new Play("IntroMenu").Do("click D2", "wait 3");
		Assert.Null(GameHost.Device.Find("CostsTooltip"));
		Assert.Null(GameHost.Device.Find("EnemyDescriptionTooltip"));
		play.Do("enter Wood");
		Assert.Contains("ProductionTooltip/Name: Wood production", play.Screen());
		play.Do("exit Wood", "enter GuardsTower");
		Assert.Contains("TowerTooltip/TowerName: Guards Tower", play.Screen());
		play.Do("exit GuardsTower", "enter Lumberjack");
		Assert.Contains("BuildingsCostTooltip/UpgradeName: Build Lumberjack", play.Screen());
		play.Do("exit Lumberjack", "click InfoT3");
		Assert.Contains("TowersEncyclopedia/Name: Scouts", play.Screen());
		play.Do("click TowersEncyclopedia/CloseButton", "click InfoB4");
		Assert.Contains("ResourcesBuildingPanel/Name: Builders Tent", play.Screen());
		play.Do("click ResourcesBuildingPanel/CloseButton");

		string tip = Play.Find<UnityEngine.UI.Text>("TipsPanel/Text").text;
		play.Do("click NextButton");
		Assert.NotEqual(tip, Play.Find<UnityEngine.UI.Text>("TipsPanel/Text").text);
		Assert.Equal("Next tip", Play.Find<UnityEngine.UI.Text>("NextButton/Text").text);
		play.Do("wait 50");
		Assert.True(((RectTransform)GameHost.Device.Find("IntroText").transform).anchoredPosition.y > 30);
		play.Do("mouse 640 600", "press left");
		Assert.Null(GameHost.Device.Find("IntroPanel"));

		play.Do("click StartBattleButton", "wait 600", "click TowerReportPanel/CloseButton", "wait 300", "click Footman(Clone)/Footman", "enter EnemiesPanel/InfoButton");
		string screen = play.Screen();
		Assert.Contains("EnemiesPanel/Name: Footman", screen);
		Assert.Contains("EnemiesPanel/Health/HealthVarMod: /40", screen);
		Assert.Contains("EnemyDescriptionTooltip/Description: A foot soldier", screen);

		play.Do("exit EnemiesPanel/InfoButton", "click Settings", "click Restart");
		Assert.Contains("RestartPanel/Question: Restart the map?", play.Screen());
		play.Do("click Leave");
		Assert.Null(GameHost.Device.Find("RestartPanel"));
		play.Do("click CancelLeave", "click Restart", "click ConfirmRestart", "wait 2");
		Assert.Equal(0, Map.enemiesController.stillOnThePath);
		Assert.Contains("StartBattleButton", play.Screen());
		play.Do("click Settings", "click Leave", "click ConfirmLeave", "wait 2");
		Assert.Equal("IntroMenu", Application.loadedLevelName);
		play.NoErrors();
	}
}
