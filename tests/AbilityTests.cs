using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AbilityTests
{
	static MapManager Map { get { return Play.Find<MapManager>("MapManager"); } }

	static bool Exists(string name) { return UnityEngine.Host.Objects().Any(o => o.name == name); }

	static Play Battle(string difficulty) { return new Play("IntroMenu").Do("click " + difficulty, "wait 3"); }

	static Play Fight(Play play) { return play.Do("click StartBattleButton", "wait 600", "click TowerReportPanel/CloseButton", "wait 20"); }

	/// <summary>Runs frames, showing each live unit to look, and gives the health losses seen for each kind of unit.</summary>
	static Dictionary<string, HashSet<float>> Watch(Play play, int frames, System.Action<BaseEnemy> look)
	{
		Dictionary<string, HashSet<float>> losses = new Dictionary<string, HashSet<float>>();
		Dictionary<BaseEnemy, float> health = new Dictionary<BaseEnemy, float>();
		for (int i = 0; i < frames; i++)
		{
			play.Do("wait 1");
			foreach (BaseEnemy unit in Play.All<BaseEnemy>())
			{
				float before;
				if (health.TryGetValue(unit, out before) && before != unit.currentHealth)
				{
					if (!losses.ContainsKey(unit.name)) losses[unit.name] = new HashSet<float>();
					losses[unit.name].Add(Mathf.Round((before - unit.currentHealth) * 100) / 100);
				}
				health[unit] = unit.currentHealth;
				look(unit);
			}
		}
		return losses;
	}

	[Fact]
	public void J8_TheAbilitiesPanelBuysCriticalCaltropsAndNetsThatActOnTheWave()
	{
		Play play = Battle("D1").Do("click Build", "click Towers", "click GuardsTower", "mouse 696 422", "wait 12", "press left", "wait 1000");
		play.Do("click Tower(Clone)/Body", "click ModernTowerPanel/Abilities", "enter s2");
		string screen = play.Screen();
		Assert.Contains("SkillsTooltip/SkillName: Caltrops", screen);
		Assert.Contains("SkillsTooltip/GoldImg/Gold: 50", screen);
		Assert.Contains("SkillsTooltip/St1/St1_val: 5", screen);
		play.Do("click s2", "exit s2", "enter s1", "click s1", "exit s1", "enter s3", "click s3", "exit s3");
		TowerManager tower = Map.towersInMap.Single();
		Assert.Equal(new[] { 'B', 'A', 'C' }, tower.towerAbilities.Select(a => a.spAbId));
		Assert.Equal(240 - 50 - 40 - 50, Map.gold);
		Assert.Equal(new Color(0.8f, 1f, 0.8f), Play.Find<Image>("Ab2").color);
		Assert.False(Play.Find<Button>("s2").enabled);

		// Footmen at D1: arrows take 10 - 1, critical arrows 15 - 1, caltrops 5 - 1; nets slow by 0.3.
		bool critical = false, netted = false;
		Dictionary<string, HashSet<float>> losses = Watch(Fight(play), 1500, unit =>
		{
			critical |= Exists("Critical(Clone)");
			netted |= unit.modSpeed == -0.3f && Play.All<Net>().Length > 0;
		});
		Assert.True(critical && netted);
		Assert.Equal(new HashSet<float> { 9, 14, 4 }, losses["Footman"]);
		play.NoErrors();
	}

	[Fact]
	public void CaltropsHurtNoUnitWhileTheGameIsPausedAndHurtAgainOnceItResumes()
	{
		Play play = Fight(Battle("D2"));
		TowerManager guards = Play.NewTower("Guards Tower", letters: "B");
		guards.damage = 0;
		SpecialAbility caltrops = guards.towerAbilities.Single();
		for (int i = 0; i < 1500 && caltrops.enemiesInSpecialArea.Count == 0; i++) play.Do("wait 1");
		BaseEnemy unit = caltrops.enemiesInSpecialArea[0].GetComponentInChildren<BaseEnemy>();
		play.Do("click PauseButton");
		float health = unit.currentHealth;
		play.Do("wait 100");
		Assert.Equal(health, unit.currentHealth);
		play.Do("click PauseButton", "wait 50");
		Assert.True(unit.currentHealth < health);
		play.NoErrors();
	}

	[Fact]
	public void AnAbilityIsBoughtOnlyWithItsGoldForALetterOfTheTowerAndOnlyOnce()
	{
		Play play = Battle("D2");
		TowerManager guards = Play.NewTower("Guards Tower");
		Map.gold = 100;
		foreach (char letter in "FAABC") guards.AddSpecialAbility(letter, 0);
		Assert.Equal(new[] { 'A', 'B' }, guards.towerAbilities.Select(a => a.spAbId));
		Assert.Equal(100 - 40 - 50, Map.gold);
		// In the panel an owned slot is closed, and a slot the gold cannot pay is red and buys nothing.
		play.Do("click Tower(Clone)/Body", "click ModernTowerPanel/Abilities", "enter s3", "click s3", "exit s3", "wait 1");
		Assert.False(Play.Find<Button>("s1").enabled);
		Assert.Equal(Color.red, Play.Find<Image>("s3").color);
		Assert.Equal(2, guards.towerAbilities.Count);
		Assert.Equal(10, Map.gold);
		// During the scouting every slot is red and buys nothing, whatever the gold.
		Map.gold = 100;
		play.Do("click StartBattleButton", "wait 1", "enter s3", "click s3", "exit s3", "wait 1");
		Assert.Equal(Color.red, Play.Find<Image>("s3").color);
		Assert.Equal(2, guards.towerAbilities.Count);
		// Hunters, poison and flaming arrows change the tower's own arrows; harpoons, dogs and discipline are only bought.
		Map.gold = 1000;
		TowerManager sniper = Play.NewTower("Sniper", -400, -250, "DEIJ");
		Play.NewTower("Scouts", -400, 250, "KL");
		Assert.True(sniper.isHunter && sniper.poisonArrows && sniper.flamingArrows);
		Assert.Equal(1000 - 60 - 70 - 60 - 70 - 60 - 60, Map.gold);
		play.NoErrors();
	}

	static T Throw<T>(string prefab, BaseEnemy unit) where T : Component
	{
		return ((GameObject)Object.Instantiate(Resources.Load("Buildings/SpecialAbilities/" + prefab), unit.transform.position, Quaternion.identity)).GetComponent<T>();
	}

	/// <summary>Runs frames until the effect is gone; the game time it lasted.</summary>
	static float Lasts(Play play, Component effect)
	{
		float start = Time.time;
		while (effect != null) play.Do("wait 1");
		return Time.time - start;
	}

	[Fact]
	public void PoisonAndFireHurtAtTheirRateForTheirTimeOneOfEachAtATimeAndKillForTheirTower()
	{
		Play play = Fight(Battle("D2"));
		TowerManager tower = Play.NewTower("Guards Tower", -400, -250);
		BaseEnemy footman = Play.All<BaseEnemy>().First(e => e.name == "Footman");
		// Poison 2 a second for 4 seconds, at game speed x3: three hits, then the unit is white again.
		play.Do("click Sp3");
		Poison poison = Throw<Poison>("Poison", footman), second = Throw<Poison>("Poison", footman);
		poison.InitializePoison(2, 4, 1, footman, footman.sprite, tower);
		second.InitializePoison(2, 4, 1, footman, footman.sprite, tower);
		Assert.InRange(Lasts(play, poison), 4f, 4.1f);
		Assert.True(second == null);
		Assert.Equal(40 - 6, footman.currentHealth);
		Assert.Equal(Color.white, footman.sprite.color);
		Assert.False(footman.poisoned);
		// Fire 3 a second for 3 seconds, less the unit's fire resistance; nothing while paused.
		play.Do("click Sp2");
		Fire fire = Throw<Fire>("Fire", footman);
		fire.InitializeFlame(3, 3, 1, footman, footman.sprite, tower, 0.5f);
		footman.fireResistance = 1;
		play.Do("click PauseButton", "wait 100");
		Assert.Equal(34, footman.currentHealth);
		play.Do("click PauseButton");
		Assert.InRange(Lasts(play, fire), 3f, 3.1f);
		Assert.Equal(34 - 4, footman.currentHealth);
		Assert.False(footman.burning);
		// A poison that kills counts for its tower.
		Throw<Poison>("Poison", footman).InitializePoison(50, 4, 1, footman, footman.sprite, tower);
		play.Do("wait 60");
		Assert.True(footman == null);
		Assert.Equal(1, tower.kills);
		Assert.Equal(10, tower.experience);
		play.NoErrors();
	}

	[Fact]
	public void SmokeOilCaltropsBarrageAndPoisonArrowsActOnTheUnitsTheyReachAndAreaKillsPayTheHero()
	{
		Play play = Battle("D2");
		Map.gold = 1000;
		// A catapult that throws harmless boulders where the base road, the water and the air paths come near,
		// and a bow out of the base road's reach, by the amphibian and blow paths.
		TowerManager catapult = Play.NewTower("Catapult", 259, 54, "BGH");
		catapult.damage = 0;
		catapult.towerHero = new Hero { heroLevel = 1, ownerTower = catapult };
		Play.NewTower("Composite Bow", 39, -100, "FI");
		// The abilities stand still while the scout report pauses the game: 6 s before the battle put the smoke's
		// cycle (4 s shown, 8 s hidden) over the Harpy's way. The first Footman, weakened, dies in the catapult's area.
		Fight(play.Do("wait 300"));
		Play.All<BaseEnemy>().First(e => e.name == "Footman").currentHealth = 10;
		int arrows = 0;
		bool smoked = false, poisoned = false;
		Dictionary<string, HashSet<float>> losses = Watch(play, 1500, unit =>
		{
			arrows = System.Math.Max(arrows, Play.All<Arrow>().Length);
			smoked |= unit.name == "Harpy" && unit.modSpeed == -0.3f;
			poisoned |= unit.poisoned;
		});
		// At D2: smoke 2 a second on the flying Harpy (no armour), oil 15 - 2 and caltrops 5 - 2 on Footmen.
		Assert.True(smoked);
		Assert.Equal(new HashSet<float> { 2 }, losses["Harpy"]);
		Assert.Equal(new HashSet<float> { 13, 3 }, losses["Footman"]);
		// The bow alone has one arrow in the air at a time (0.4 s flights, 0.9 s apart); its barrage looses 4 arrows 0.15 s apart.
		Assert.True(arrows >= 3 && poisoned);
		Assert.Equal(1, catapult.kills);
		Assert.Equal(10, catapult.towerHero.heroExperience);
		play.NoErrors();
	}

	[Fact]
	public void ABarrageCountsItsTargetsAgainWhenOneLeavesTheRangeBetweenItsSteps()
	{
		Play play = Fight(Battle("D2"));
		TowerManager bow = Play.NewTower("Composite Bow", -400, -250, "F");
		bow.damage = 0;
		BaseEnemy footman = Play.All<BaseEnemy>().First(e => e.name == "Footman");
		GameObject other = Play.All<BaseEnemy>().First(e => e != footman).transform.root.gameObject;
		footman.currentHealth = 1000;
		bow.enemiesInRange.AddRange(new[] { footman.transform.root.gameObject, other });
		play.Do("wait 1");
		bow.enemiesInRange.Remove(other);
		play.Do("wait 100");
		// All four arrows (14 - 2) go to the unit still in range.
		Assert.Equal(1000 - 4 * 12, footman.currentHealth);
		// Two units killed in one frame stay side by side in a second bow's range list, and the tower's own pick drops
		// the first only: the barrage counts the three live units, the Footman among them, and looses its four arrows.
		TowerManager second = Play.NewTower("Composite Bow", -400, -250, "F");
		second.damage = 0;
		GameObject[] units = Play.All<BaseEnemy>().Where(e => e != footman).OrderBy(e => e.underCover).Take(4).Select(e => e.transform.root.gameObject).ToArray();
		foreach (GameObject unit in units.Take(2)) unit.GetComponentInChildren<BaseEnemy>().dealDamage(1000, 'P', 0);
		second.enemiesInRange.AddRange(new[] { units[0], units[1], footman.transform.root.gameObject, units[2], units[3] });
		play.Do("wait 100");
		Assert.Equal(1000 - 5 * 12, footman.currentHealth);
		play.NoErrors();
	}

	[Fact]
	public void OilAndNetsGoOnPastAUnitKilledInTheirArea()
	{
		Play play = Fight(Battle("D2")).Do("wait 100");
		SpecialAbility oil = Play.NewTower("Catapult", -400, -250, "H").towerAbilities.Single();
		SpecialAbility nets = Play.NewTower("Guards Tower", -400, -250, "C").towerAbilities.Single();
		GameObject[] footmen = Play.All<BaseEnemy>().Where(e => e.name == "Footman").Select(e => e.transform.root.gameObject).ToArray();
		// The oil (15 - 2) kills the first Footman listed and still reaches the next.
		footmen[0].GetComponentInChildren<BaseEnemy>().currentHealth = 1;
		oil.enemiesInSpecialArea.AddRange(new[] { footmen[0], footmen[1] });
		footmen[2].GetComponentInChildren<BaseEnemy>().dealDamage(1000, 'P', 0);
		play.Do("wait 1");
		Assert.Equal(40 - 13, footmen[1].GetComponentInChildren<BaseEnemy>().currentHealth);
		// The first unit in the nets' area was killed before its net: the next one is netted.
		nets.enemiesInSpecialArea.AddRange(new[] { footmen[2], footmen[1] });
		play.Do("wait 2");
		Assert.Single(Play.All<Net>());
		Assert.Empty(nets.enemiesInSpecialArea);
		play.NoErrors();
	}
}
