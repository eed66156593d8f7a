/*
 * Exercises the battle's information panels on map01: the Scouts report that PathsShower builds
 * from detected paths, the enemy and tower stats panels, tooltips, encyclopedias, tips, the intro
 * and the settings dialogs. Most steps go through Play's text commands (click, enter, exit, mouse,
 * press, wait) and then read UI Text by object path. The report tests also write PathsShower's
 * detectedPaths directly and call BuildReport to check the counts it produces. Opening the report
 * pauses the MapManager and closing it resumes, and several steps rely on that.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PanelTests
{
	/// <summary>
	/// Looked up again on each use, because every test starts a new game through Play.
	/// </summary>
	static MapManager Map { get { return Play.Find<MapManager>("MapManager"); } }

	/// <summary>
	/// Reads the text of the UI Text component found at that object path.
	/// </summary>
	static string Text(string name) { return Play.Find<UnityEngine.UI.Text>(name).text; }

	// The Scouts tower at world (-24, 52) and a Guards Tower at (40, 44), by the base road (host/Battle.cs, Resources/Maps/map01_grid.txt).
	static readonly string[] Towers = { "click Build", "click Towers", "click Scouts", "mouse 606 433", "wait 12", "press left",
		"click Build", "click Towers", "click GuardsTower", "mouse 696 422", "wait 12", "press left", "wait 1000" };

	[Fact]
	public void J12_AScoutsTowerSpotsThePathsInItsRangeAndTheReportCountsTheRestAsUnknown()
	{
		Play play = new Play("IntroMenu").Do("click D2", "wait 3", "enter ScoutsButton");
		// With no Scouts tower on the map, the button is disabled and its tooltip explains why.
		Assert.Equal("No Scouts towers available on map", Text("ToolTip/Text"));
		Assert.False(Play.Find<UnityEngine.UI.Button>("ScoutsButton").enabled);
		play.Do("exit ScoutsButton").Do(Towers).Do("enter ScoutsButton");
		// A built Scouts tower is not enough: the report only exists once a battle has started.
		Assert.Equal("No Scouts report available yet", Text("ToolTip/Text"));
		play.Do("exit ScoutsButton", "click StartBattleButton", "wait 600");
		string screen = play.Screen();
		// There are six paths in all: the four known types count one each, and the two outside the
		// Scouts' range count as Unknown, with their units listed under an Unknown icon.
		foreach (string count in new[] { "Ground/GroundPaths: x1", "Water/WaterPaths: x1", "Air/AirPaths: x1", "Amphibian/AmphibianPaths: x1",
			"Sapper/SapperPaths: x0", "Unknown/UnknownPaths: x2", "EnemiesIconsPanel/Unknown/Total: 2", "EnemiesIconsPanel/Footman/Total: 3" })
			Assert.Contains("TowerReportPanel/" + count, screen);
		// The path labels drawn on the map belong to the four spotted paths, in the numbering the
		// next test uses: 0 base, 3 water, 4 amphibian, 5 air.
		Assert.Equal(new[] { "0", "3", "4", "5" }, UnityEngine.Host.Objects().Where(o => o.name == "PathNum").Select(o => o.GetComponent<UnityEngine.UI.Text>().text).OrderBy(n => n));
		play.Do("enter TowerReportPanel/Ground");
		// Hovering the Ground row makes the Footman icon, a unit on that path, blink.
		Assert.True(Play.Find<Animator>("Footman/Icon").GetBool("isBlinking"));
		play.Do("exit TowerReportPanel/Ground", "click Footman/Icon");
		// Clicking an icon shows the unit type's base stats: 40 health and no '/max' suffix, which
		// only a clicked live unit gets.
		Assert.Equal("40", Text("EnemiesPanel/Health/HealthVar"));
		Assert.Equal("", Text("EnemiesPanel/Health/HealthVarMod"));
		// The open report keeps the map paused until its close button is clicked.
		Assert.True(Map.isPaused);
		play.Do("click TowerReportPanel/CloseButton", "wait 500");
		Assert.False(Map.isPaused);

		// Reopened in battle: a walking unit clicked after an icon's stats shows its live health.
		play.Do("click ScoutsButton", "click Footman/Icon", "click Footman(Clone)/Footman", "key P", "wait 500");
		// After the wait, the selected footman has lost health, and the panel shows that live
		// value rather than the icon's 40.
		Assert.True(Map.selectedEnemy.currentHealth < 40);
		Assert.Equal(Map.selectedEnemy.currentHealth.ToString(), Text("EnemiesPanel/Health/HealthVar"));
		// RePath replaces the report with the scouting panel; the report returns only after
		// further frames.
		play.Do("click RePath", "wait 1");
		Assert.NotNull(GameHost.Device.Find("ScoutingPanel"));
		Assert.Null(GameHost.Device.Find("TowerReportPanel"));
		play.Do("wait 600");
		Assert.NotNull(GameHost.Device.Find("TowerReportPanel"));
		play.NoErrors();
	}

	[Fact]
	public void TheReportCountsUndetectedPathsAndTheirUnitsAsUnknownAndSapperPathsTogether()
	{
		Play play = new Play("IntroMenu").Do("click PseudoButton", "click D2", "wait 3", "click StartBattleButton", "wait 600", "click TowerReportPanel/CloseButton");
		PathsShower paths = Map.enemiesController.pathShower;
		// Paths 0 base, 1 blow, 2 tunnel, 3 water, 4 amphibian, 5 air; the tunnel is seen before the blow path.
		paths.detectedPaths = new Dictionary<int, bool> { { 0, true }, { 2, true }, { 1, false }, { 3, false }, { 4, false }, { 5, true } };
		// BuildReport recomputes typesAmounts, pathIndicesPerType and totalWaveUnits from
		// detectedPaths.
		paths.BuildReport();
		// Key -1 gathers the three unseen paths 1, 3 and 4, while key 1 holds only the seen
		// tunnel, so the unseen blow path counts as unknown rather than as a sapper path.
		Assert.Equal(new[] { -1, 0, 1, 6 }, paths.typesAmounts.Keys.OrderBy(k => k));
		Assert.Equal(new[] { 1, 3, 4 }, paths.pathIndicesPerType[-1].OrderBy(p => p));
		Assert.Equal(new[] { 2 }, paths.pathIndicesPerType[1]);
		Assert.Equal(new Dictionary<string, int> { { "Unknown", 3 }, { "Footman", 3 }, { "Sapper", 1 }, { "Harpy", 1 } }, paths.totalWaveUnits);
		play.Do("click ScoutsButton", "wait 1", "enter TowerReportPanel/Unknown");
		Assert.True(Play.Find<Animator>("Unknown/Icon").GetBool("isBlinking"));
		Assert.Equal("x1", Text("SapperPaths"));
		Assert.Equal("x3", Text("UnknownPaths"));
		Assert.Equal("3", Text("EnemiesIconsPanel/Unknown/Total"));
		// Each entry in totalWaveUnits takes one 65-wide slot, so four unit types give a width of
		// 260.
		Assert.Equal(4 * 65, ((RectTransform)GameHost.Device.Find("EnemiesIconsPanel").transform).sizeDelta.x);

		// All seen: no unknown paths, and the Unknown icon says so.
		foreach (int path in paths.detectedPaths.Keys.ToArray()) paths.detectedPaths[path] = true;
		paths.BuildReport();
		// Once every path is seen, key -1 disappears and both sapper paths, blow and tunnel, count
		// under type 1.
		Assert.False(paths.typesAmounts.ContainsKey(-1));
		Assert.Equal(2, paths.typesAmounts[1]);
		play.Do("exit TowerReportPanel/Unknown", "click TowerReportPanel/CloseButton", "click ScoutsButton", "wait 1", "enter EnemiesIconsPanel/Unknown");
		// The Unknown icon stays on the panel, showing 0 and a tooltip saying all enemies are
		// identified.
		Assert.Equal("0", Text("EnemiesIconsPanel/Unknown/Total"));
		Assert.Equal("All the incoming enemies have been identified", Text("ToolTip/Text"));
		play.NoErrors();
	}

	[Fact]
	public void AFirstScoutingOverNoPathsStillOpensTheReport()
	{
		Play play = new Play("IntroMenu").Do("click D2", "wait 3");
		PathsShower paths = Map.enemiesController.pathShower;
		// A wave that sends nobody.
		Map.enemiesController.amountOfUnitsPerPath = new Dictionary<int, Dictionary<string, int>>();
		paths.Init(Map.enemiesController, Map);
		paths.DisplayPaths(new List<int>());
		play.Do("wait 1");
		Assert.NotNull(GameHost.Device.Find("TowerReportPanel"));
		play.NoErrors();
	}

	[Fact]
	public void APressOnAUnitSelectsItEvenInTheFrameItSpawned()
	{
		Play play = new Play("IntroMenu").Do("click D2", "wait 3", "click StartBattleButton", "wait 600", "click TowerReportPanel/CloseButton");
		BaseEnemy unit = null;
		// Steps one frame at a time until the first unit exists, so the press below lands in the
		// same frame the unit appeared.
		while (unit == null)
		{
			play.Do("wait 1");
			unit = Play.All<BaseEnemy>().FirstOrDefault();
		}
		Vector3 at = Camera.main.WorldToScreenPoint(unit.transform.position);
		play.Do("mouse " + at.x + " " + at.y, "press left");
		Assert.Same(unit, Map.selectedEnemy);
		play.NoErrors();
	}

	[Fact]
	public void J15_HoverTooltipsTowerStatsEncyclopediasTipsIntroTheClickedUnitsPanelAndSettings()
	{
		Play play = new Play("IntroMenu").Do("click D2", "wait 3");
		Assert.Null(GameHost.Device.Find("CostsTooltip"));
		Assert.Null(GameHost.Device.Find("EnemyDescriptionTooltip"));
		play.Do("enter Wood");
		Assert.Equal("Wood production", Text("ProductionTooltip/Name"));
		play.Do("exit Wood", "enter Scouts", "exit Scouts", "enter GuardsTower");
		Assert.Equal("Guards Tower", Text("TowerTooltip/TowerName"));
		// The damage-type image is fully opaque for the Guards Tower.
		Assert.Equal(1f, Play.Find<UnityEngine.UI.Image>("TowerTooltip/DamageType").color.a);
		play.Do("exit GuardsTower", "enter Lumberjack");
		Assert.Equal("Build Lumberjack", Text("BuildingsCostTooltip/UpgradeName"));
		play.Do("exit Lumberjack", "click InfoT1", "enter TowersEncyclopedia/0");
		Assert.Equal("Guards Tower", Text("TowersEncyclopedia/Name"));
		// No tower is selected: the critical damage row, which reads one, stays empty.
		Assert.Equal("Critical", Text("SkillsTooltip/SkillName"));
		Assert.Equal("", Text("SkillsTooltip/St3/St3_val"));
		play.Do("exit TowersEncyclopedia/0", "click TowersEncyclopedia/CloseButton", "click InfoB4");
		Assert.Equal("Builders Tent", Text("ResourcesBuildingPanel/Name"));
		play.Do("click ResourcesBuildingPanel/CloseButton");

		string tip = Text("TipsPanel/Text");
		play.Do("click NextButton");
		Assert.NotEqual(tip, Text("TipsPanel/Text"));
		Assert.Equal("Next tip", Text("NextButton/Text"));
		play.Do("wait 50");
		// After 50 frames the intro text has scrolled up past y 30; a press anywhere then closes
		// the intro panel.
		Assert.True(((RectTransform)GameHost.Device.Find("IntroText").transform).anchoredPosition.y > 30);
		play.Do("mouse 640 600", "press left");
		Assert.Null(GameHost.Device.Find("IntroPanel"));

		play.Do("click Build", "click Towers", "click GuardsTower", "mouse 696 422", "wait 12", "press left", "wait 1000", "click Tower(Clone)/Body");
		Assert.Equal("Guards Tower", Text("TowerStatsPanel/TowerName"));
		// 19.5 is the Guards Tower's base range; TavernTests sees 21.5 once a hero adds 10%.
		Assert.Equal("19.5", Text("TowerStatsPanel/RangeVar"));
		// Level-ups while the panel is open show, the one to the Guards Tower's maximum (3) too.
		TowerManager guards = Map.towersInMap.Single();
		// Giving 30 and then 60 experience, each followed by frames for the panel to refresh,
		// reaches level 3 with damage 10.3.
		guards.GetExperience(30);
		play.Do("wait 2");
		guards.GetExperience(60);
		play.Do("wait 2");
		Assert.Equal("3", Text("TowerStatsPanel/LevelVar"));
		Assert.Equal("10.3", Text("TowerStatsPanel/DamageVar"));
		play.Do("enter TowerStatsPanel/CatIcon");
		Assert.Equal("Archery", Text("ToolTip/Text"));
		play.Do("exit TowerStatsPanel/CatIcon", "enter ModernTowerPanel/Damage");
		Assert.Equal("Damage upgrade", Text("CostsTooltip/UpgradeName"));
		// The hero and abilities panels open together take the AllFrame's place (520 wide), the abilities alone the AbilitiesFrame's (420).
		play.Do("exit ModernTowerPanel/Damage", "click ModernTowerPanel/Hero", "click ModernTowerPanel/Abilities", "wait 1");
		Assert.Equal(520, Play.Find<ModernTowerPanel>("ModernTowerPanel").width);
		play.Do("click ModernTowerPanel/Hero", "wait 1");
		Assert.Equal(420, Play.Find<ModernTowerPanel>("ModernTowerPanel").width);
		play.Do("enter s1");
		Assert.Equal("Critical", Text("SkillsTooltip/SkillName"));
		play.Do("exit s1", "click TowerStatsPanel/InfoButton");
		Assert.Equal("Guards Tower", Text("TowersEncyclopedia/Name"));

		play.Do("click TowersEncyclopedia/CloseButton", "click StartBattleButton", "wait 600", "click TowerReportPanel/CloseButton", "wait 300",
			"click Footman(Clone)/Footman", "enter EnemiesPanel/InfoButton");
		Assert.Equal("Footman", Text("EnemiesPanel/Name"));
		// A clicked live unit shows '/40' after its health, unlike the icon view earlier in J12.
		Assert.Equal("/40", Text("EnemiesPanel/Health/HealthVarMod"));
		Assert.StartsWith("A foot soldier", Text("EnemyDescriptionTooltip/Description"));

		play.Do("exit EnemiesPanel/InfoButton", "click Settings", "click Restart");
		Assert.Equal("Restart the map?", Text("RestartPanel/Question"));
		// Pressing Leave while the restart question is open closes it; CancelLeave then dismisses
		// the leave question.
		play.Do("click Leave");
		Assert.Null(GameHost.Device.Find("RestartPanel"));
		play.Do("click CancelLeave", "click Restart", "click ConfirmRestart", "wait 2");
		// A confirmed restart removes the built tower and resets gold to D2's starting 200.
		Assert.Empty(Map.towersInMap);
		Assert.Equal(200, Map.gold);
		play.Do("click Settings", "click Leave", "click ConfirmLeave", "wait 2");
		Assert.Equal("IntroMenu", Application.loadedLevelName);
		play.NoErrors();
	}
}
