/*
 * Exercises the campaign scenes TacticalMap, Region and ResearchCenter through
 * PlayerManager.playerControl and TechnologyManager.techCtrl, whose fields the tests read across
 * scene loads. MouseOn turns a named region object's world position into a mouse step through the
 * main camera. Stock reads the four main resources in gold, wood, stone, iron order. Upgrades are
 * clicked in the Region scene that opens when a region is clicked. The expected stocks are counted
 * from 5000 of each resource.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CampaignTests
{
	static string MouseOn(string region)
	{
		// Uses the main camera to find the screen pixel of the named object's position.
		Vector3 p = Camera.main.WorldToScreenPoint(GameHost.Device.Find(region).transform.position);
		return "mouse " + p.x + " " + p.y;
	}

	static int[] Stock()
	{
		PlayerManager pm = PlayerManager.playerControl;
		return new[] { pm.mainGold, pm.mainWood, pm.mainStone, pm.mainIron };
	}

	[Fact]
	public void J16_EndTurnPaysThePlayersRegionsThePanAndZoomMoveTheCameraAndAClickOpensTheRegion()
	{
		Play play = new Play("TacticalMap").Do("click EndTurnButton", "wait 1");
		// One end turn adds 20 to each resource and leaves 22 research points.
		Assert.Equal(new[] { 5020, 5020, 5020, 5020 }, Stock());
		Assert.Equal(22, TechnologyManager.techCtrl.researchPoints);
		// Region 1's rebellious activity moves off 40, while region 3's stays at 40.
		Assert.NotEqual(40, PlayerManager.playerControl.regions[1].rebelliousActivity);
		Assert.Equal(40, PlayerManager.playerControl.regions[3].rebelliousActivity);
		Assert.Contains("label: Game Turn : 2", play.Screen());

		// One wheel notch out gives size 210; the middle press at 740 360 leaves the camera x at
		// -100.
		play.Do("scroll -1", "mouse 740 360", "press middle");
		Assert.Equal(210f, Camera.main.orthographicSize);
		Assert.Equal(-100f, Camera.main.transform.position.x, 3);

		play.Do(MouseOn("2"), "press left", "wait 1");
		Assert.Equal("Region", Application.loadedLevelName);
		Assert.Contains("label: Gold Production : 10", play.Screen());
		// The opened region's id is stored in PlayerPrefs under OpenRegion.
		Assert.Equal(2, PlayerPrefs.GetInt("OpenRegion"));
		play.NoErrors();
	}

	[Fact]
	public void J17_RegionScreenUpgradesABuildingShowsTheProductionAndEscapeReturnsToTheMap()
	{
		Play play = new Play("TacticalMap");
		play.Do(MouseOn("1"), "press left", "wait 1", "click LoggingCamp", "wait 1");
		Assert.Equal(1, PlayerManager.playerControl.regions[1].loggingCampLvl);
		// One LoggingCamp upgrade costs 100 gold, 50 wood and 50 stone, and wood production
		// becomes 12.
		Assert.Equal(new[] { 4900, 4950, 4950, 5000 }, Stock());
		Assert.Contains("label: Wood Production : 12", play.Screen());

		play.Do("key Escape", "wait 1", "click EndTurnButton");
		Assert.Equal("TacticalMap", Application.loadedLevelName);
		// The end turn adds 10 + 12 gold and 12 + 10 wood to the stock left after the upgrade.
		Assert.Equal(4900 + 10 + 12, PlayerManager.playerControl.mainGold);
		Assert.Equal(4950 + 12 + 10, PlayerManager.playerControl.mainWood);
		// After returning, the map still has four regions and only one object named 1.
		Assert.Equal(4, Play.Find<TacticalMapManager>("Manager").regions.Count);
		Assert.Single(UnityEngine.Host.Objects(), o => o.name == "1");
		play.NoErrors();

		// The costs file as an editor saves it, with a final newline.
		UnityEngine.Host.RegisterAsset("TacticalMap/RegionAssetsCosts", new TextAsset(Resources.Load<TextAsset>("TacticalMap/RegionAssetsCosts").text + "\n"));
		PlayerManager.playerControl.assetsCosts.Clear();
		PlayerManager.playerControl.LoadAssetsCosts("RegionAssetsCosts");
		// Even with the trailing newline, exactly six cost rows load, one for each upgrade the
		// theory below covers.
		Assert.Equal(6, PlayerManager.playerControl.assetsCosts.Count);
	}

	[Fact]
	public void J18_ResearchCenterBuildsTheTreeUnlocksTopicFourAndEscapeReturnsToTheMap()
	{
		Play play = new Play("TacticalMap").Do("click ResearchButton", "wait 2");
		Assert.Equal("ResearchCenter", Application.loadedLevelName);
		Transform canvas = GameHost.Device.Find("TechTreeCanvas").transform;
		// The canvas children that have an EventTrigger and no Button are named 4, 6, 8, 10, 127
		// and 12, in this order; three other children have Buttons.
		Assert.Equal(new[] { "4", "6", "8", "10", "127", "12" }, canvas.Cast<Transform>().Where(t => t.GetComponent<EventTrigger>() != null && t.GetComponent<Button>() == null).Select(t => t.name));
		Assert.Equal(3, canvas.Cast<Transform>().Count(t => t.GetComponent<Button>() != null));
		Image[] arrows = UnityEngine.Host.Objects().Where(o => o.name == "Arrow(Clone)").Select(o => o.GetComponent<Image>()).ToArray();
		// Of the three arrows, the first is disabled and the other two are enabled.
		Assert.Equal(new[] { false, true, true }, arrows.Select(a => a.enabled));

		play.Do("key LeftShift A", "key LeftShift A");
		TechnologyManager tech = TechnologyManager.techCtrl;
		// Two Shift+A presses take points from 22 to 10, unlock Carpenters and set
		// carpentersNumber to 1.
		Assert.Equal(10, tech.researchPoints);
		Assert.Equal(1, tech.carpentersNumber);
		Assert.Contains("Carpenters", tech.unlockedTopics);

		play.Do("key Escape", "wait 1");
		Assert.Equal("TacticalMap", Application.loadedLevelName);
		// After the scene change techCtrl is the same instance and still holds 10 points.
		Assert.Same(tech, TechnologyManager.techCtrl);
		Assert.Equal(10, tech.researchPoints);

		// A straight arrow (no waypoints) off the highlighted path is drawn, and dimmed.
		string straight = "<mxCell id=\"23\" value=\"\" style=\"endArrow=classic;html=1;\" edge=\"1\" parent=\"1\" source=\"6\" target=\"12\"><mxGeometry relative=\"1\" as=\"geometry\"/></mxCell>";
		string diagram = Resources.Load<TextAsset>("TacticalMap/Research/TechTreeOrganized").text;
		// The straight edge from 6 to 12 goes in before cell 30, so a fourth arrow is made, and it
		// is disabled.
		UnityEngine.Host.RegisterAsset("TacticalMap/Research/TechTreeOrganized", new TextAsset(diagram.Replace("<mxCell id=\"30\"", straight + "<mxCell id=\"30\"")));
		play.Do("click ResearchButton", "wait 2");
		arrows = UnityEngine.Host.Objects().Where(o => o.name == "Arrow(Clone)").Select(o => o.GetComponent<Image>()).ToArray();
		Assert.Equal(new[] { false, true, true, false }, arrows.Select(a => a.enabled));
		play.NoErrors();
	}

	[Theory]
	[InlineData("CommandPost", "Command Post", "commandPostLvl")]
	[InlineData("Laboratory", "Laboratory", "laboratoryLvl")]
	[InlineData("Forge", "Forge", "forgeLvl")]
	[InlineData("LoggingCamp", "Logging camp", "loggingCampLvl")]
	[InlineData("Quarry", "Quarry", "quarryLvl")]
	[InlineData("Mine", "Iron mine", "mineLvl")]
	public void AnUpgradePaysItsRowOfRegionAssetsCostsAndStopsAtLevelThree(string button, string row, string level)
	{
		Play play = new Play("TacticalMap");
		play.Do(MouseOn("1"), "press left", "wait 1", "click " + button, "click " + button, "click " + button, "click " + button);
		// The level field is read by reflection under the given name; four clicks leave it at 3.
		Assert.Equal(3, (int)typeof(Region).GetField(level).GetValue(PlayerManager.playerControl.regions[1]));
		// The expected spend is each resource column summed over every entry of the row.
		int[] paid = Enumerable.Range(0, 4).Select(i => PlayerManager.playerControl.assetsCosts[row].Sum(c => c[i])).ToArray();
		Assert.Equal(paid.Select(p => 5000 - p), Stock());
		play.NoErrors();
	}

	[Fact]
	public void AnUpgradeThePlayerCannotPayChangesNothing()
	{
		Play play = new Play("TacticalMap");
		play.Do(MouseOn("1"), "press left", "wait 1");
		// At 49 iron the command post upgrade fails, so the level, authority 15 and the stock all
		// stay.
		PlayerManager.playerControl.mainIron = 49;
		play.Do("click CommandPost");
		Region region = PlayerManager.playerControl.regions[1];
		Assert.Equal(0, region.commandPostLvl);
		Assert.Equal(15, region.authorityValue);
		Assert.Equal(new[] { 5000, 5000, 5000, 49 }, Stock());
	}

	[Fact]
	public void LaboratoryGivesFiveResearchALevelAndEachForgeLevelAddsTenPercent()
	{
		Play play = new Play("TacticalMap");
		play.Do(MouseOn("1"), "press left", "wait 1", "click Laboratory", "click Laboratory", "click Forge", "click Forge");
		Region region = PlayerManager.playerControl.regions[1];
		// Two laboratory levels give 12 research points of production.
		Assert.Equal(12, region.researchPointsProduction);
		// Gold production is asserted as 10 + 2 + 2 + 3 + 3 = 20 after two laboratory and two
		// forge levels.
		Assert.Equal(10 + 2 + 2 + 3 + 3, region.goldProduction);
	}

	[Fact]
	public void ATopicNeedsItsRequirementsAndPointsAndAppliesItsUnlockOrModifiers()
	{
		new Play("ResearchCenter").Do("wait 1");
		ResearchManager research = Play.Find<ResearchManager>("ResearchManager");
		TechnologyManager tech = TechnologyManager.techCtrl;
		// Topic 4 at 9 points, and topic 8 at 100 points with nothing unlocked yet, both fail and
		// leave 100 points.
		tech.researchPoints = 9;
		research.ActivateTechnology(4);
		tech.researchPoints = 100;
		research.ActivateTechnology(8);
		Assert.Empty(tech.unlockedTopics);
		Assert.Equal(100, tech.researchPoints);

		// Six calls charge five prices, 10 + 20 + 10 + 15 + 10 = 65, leaving 35; the repeated 12
		// charges nothing.
		foreach (int id in new[] { 6, 8, 4, 10, 12, 12 }) research.ActivateTechnology(id);
		Assert.Equal(100 - 10 - 20 - 10 - 15 - 10, tech.researchPoints);
		Assert.Equal(new[] { "Crossbow" }, tech.unlockedTowers);
		Assert.Equal(new[] { "Forge" }, tech.unlockedBuildings);
		Assert.Equal(0.1f, tech.bowTotalDamageMod);
		Assert.Equal(0.2f, tech.buildingGold);
		Assert.Equal(0f, tech.buildingCost);
		Assert.Equal(1, tech.carpentersNumber);
	}
}
