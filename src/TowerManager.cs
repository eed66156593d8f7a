/*
 * Runs one placed tower from build to sale. Awake caches the map manager, ammo prefabs and audio
 * source. initTower then turns a Tower description into stats, records the tech-discounted build
 * cost as the tower's value without deducting it, and spawns the sprite, halo and range preview.
 * Each unpaused FixedUpdate counts down the reload, picks a target from enemiesInRange using the
 * strategy in shootMode, and fires an arrow or a boulder. OnTriggerEnter and OnTriggerExit keep
 * enemiesInRange and each enemy's towersInAreaOf in step, or reveal path elements for Scouts.
 * Upgrades, level-ups and heroes feed shared additive modifier sums, so most live stats are base ×
 * (1 + sum of mods).
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Linq;
using System.Xml.Schema;

/// <summary>
/// Tower Manager Class
/// </summary>
public class TowerManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake from the scene object named "MapManager". Nearly every method reads resources,
	/// the grid, pause state or settings through it, so Awake must run before initTower.
	/// </summary>
	public MapManager mainMapController;

	/// <summary>
	/// BaseEnemy of the current target, refreshed whenever a new target is chosen. Shoot reads its
	/// dead flag and sprite position, so it must match targetEnemy before Shoot runs.
	/// </summary>
	private BaseEnemy enemyScript;

	//Basic variables
	public string towerName;
	/// <summary>
	/// Shoot compares this with "Archery" to choose the arrow path, initTower uses it to keep or
	/// drop the Flag child, and it is the first key into the map's upgrade cost table.
	/// </summary>
	public string category;
	//A - Area damage, T - Traps, I - Instakill
	public char towerType;
	/// <summary>
	/// Base stat copied from the Tower description. Shoot multiplies it by one plus the summed
	/// damage modifiers, then adds heroDamageBonus.
	/// </summary>
	public float damage;
	/// <summary>
	/// Base range. The range sprite is scaled by baseRangeAreaSpriteRadius times this, and the
	/// collider by the X and Y radii times this, each times one plus the range modifiers.
	/// </summary>
	public float range;
	/// <summary>
	/// Base reload time in seconds. The live reload is fireRate divided by one plus the rate
	/// modifiers, so a larger modifier sum means faster fire.
	/// </summary>
	public float fireRate;
	/// <summary>
	/// Tech modifiers read from TechnologyManager for the bow and crossbow tower names; other names
	/// keep the default value.
	/// </summary>
	public float damageMod;
	public float rangeMod;
	public float rateMod;
	/// <summary>
	/// Built up from the upgrades list by the per-stat upgrade methods, one entry per level bought.
	/// </summary>
	public float upgradeDamageMod;
	public float upgradeRangeMod;
	public float upgradeFirerateMod;
	/// <summary>
	/// Raised by LevelUp (0.02 on even levels, 0.01 on odd ones) and set to zero in initTower.
	/// </summary>
	public float damageTempMod;
	public float rangeTempMod;
	public float fireRateTempMod;
	/// <summary>
	/// Fractional tech discounts. The resource cost is multiplied by one minus the mod, so costsMod
	/// 0.2 turns 100 wood into 80.
	/// </summary>
	public float costsMod;
	public float goldCostMod;
	/// <summary>
	/// Shoot scales the tower's own penetration as penetration × (1 + penetrationMod).
	/// </summary>
	public float penetrationMod;
	public float bleedingMod;

	/// <summary>
	/// Icon created when a hero is loaded and destroyed when a type-1 hero leaves. heroIconLoad is
	/// its prefab, loaded in initTower.
	/// </summary>
	private GameObject heroIcon;
	private GameObject heroIconLoad;

	//Hero Variables
	public Hero towerHero;
	/// <summary>
	/// Hero currently loaded, or null. UpdateHeroBonus copies its modifiers into the hero fields
	/// below, and RemoveHeroBonus sets them to zero.
	/// </summary>
	public float heroDamageMod;
	public float heroRangeMod;
	public float heroFirerateMod;
	/// <summary>
	/// Flat damage added after the multiplier, unlike heroDamageMod, which joins the multiplier
	/// sum.
	/// </summary>
	public float heroDamageBonus;
	/// <summary>
	/// Hero resource reductions. Tower upgrades subtract them together with the tech discounts;
	/// stat upgrades subtract them alone. Every use is clamped so at least 30% of the price is
	/// paid.
	/// </summary>
	public float heroGoldReduction;
	public float heroWoodReduction;
	public float heroStoneReduction;
	public float heroIronReduction;
	/// <summary>
	/// While this is false, LoadHeroInTower refuses with code 6.
	/// </summary>
	public bool heroSlotOpen = true;

	//Collider variables
	private float rangeColliderRadius;
	//Values of the radius X and Y of the Collider at range = 1, scaled by current range Variable.
	private float baseRangeColliderRadiusX = 131;
	/// <summary>
	/// Collider radii at range 1. They become the X and Z scale of the AreaEffectCollider child,
	/// whose Y scale stays at 40.
	/// </summary>
	private float baseRangeColliderRadiusY = 98;
	/// <summary>
	/// Range sprite scale per unit of range. Range 2 with a 10% range mod gives 13 × 2 × 1.1 =
	/// 28.6.
	/// </summary>
	public float baseRangeAreaSpriteRadius = 13;

	//Trail material for flaming arrows
	private Material trailFlame;

	//shot arc height for boulder
	private float arcHeight = 120;
	public bool isShooting;

	//Destroying variables and OnBuy costs
	private int goldCost;
	private int woodCost;
	private int stoneCost;
	private int ironCost;
	/// <summary>
	/// Fraction of the tracked value returned on sale, further scaled by valueMod.
	/// </summary>
	private float sellModifier = 0.5f;
	/// <summary>
	/// Running total spent on this tower: the initial build cost plus every tower upgrade and stat
	/// upgrade. Selling returns value × valueMod × sellModifier of each resource.
	/// </summary>
	private int goldValue;
	private int woodValue;
	private int stoneValue;
	private int ironValue;

	//Damage type - P - piercing / C - crushing - if we ever want to implement some consequences of the way the enemy was killed - currently not used
	public char damageType;

	//Shooting flag - can the tower shoot air or undewater enemies
	private bool canShootFlying;

	//Lists
	//***********************/
	//Special ability critical hit related variables
	private bool hasCriticalSkill;
	/// <summary>
	/// Position of the critical ability inside towerAbilities, recorded when it is added so Shoot
	/// can reach it directly.
	/// </summary>
	private int indexCritical;

	//Level variables
	public int level;
	/// <summary>
	/// Level cap from the Tower description; CheckLevel stops levelling once level reaches it.
	/// </summary>
	public int maxLevel;
	public int experience;
	/// <summary>
	/// Experience needed for the next level, level × 30: 30 at level 1, 60 at level 2.
	/// </summary>
	public int experienceToNext;
	/// <summary>
	/// Set by CheckLevel when a level is gained; this class does not reset it.
	/// </summary>
	public bool levelReached;

	//The looters/pastor's house log
	public int kills;

	//Local upgrade info
	//***********************/
	public int damageUpgradeLevel;
	/// <summary>
	/// Stat upgrade counters and caps. A new tower's cap is 2; Scouts get 0/0/5 (range only); the
	/// evolved names in upgradeTower raise it to 4 or 5. The counter indexes both the five-entry
	/// upgrades list and the cost table, so a cap above 5 would run past that list.
	/// </summary>
	public int maxDamageUpgradeLevel;
	public int rangeUpgradeLevel;
	public int maxRangeUpgradeLevel;
	public int firerateUpgradeLevel;
	public int maxFirerateUpgradeLevel;

	//variable for checking if Enemy is dead and the towers should reload immidetly
	private bool changeTarget;

	//variable for tower to know game speed
	public float gameSpeed;
	private float previousSpeed;

	//Sprite for dislaying tower in the scene
	private SpriteRenderer sprite;
	/// <summary>
	/// Transform of the current tower sprite. Its world z is reused to place the hero icon just in
	/// front of it.
	/// </summary>
	public Transform spriteTransform;
	private Transform towerTransform;
	/// <summary>
	/// World position cached in Awake. Shot origins and sprite depths are offsets from it.
	/// </summary>
	public Vector3 towerPosition;
	/// <summary>
	/// Reference point for distance-based targeting. Awake sets a default offset, and initTower
	/// replaces it for the three base tower names.
	/// </summary>
	public Vector3 towerCenter;

	//Tower shooting related variables
	//***********************/
	public GameObject targetEnemy;
	/// <summary>
	/// Child named "Target" on the enemy, used as the aim point for arrows and boulders.
	/// </summary>
	private Transform targetEnemyItem;
	/// <summary>
	/// Set true when ChooseTarget starts and cleared by a strategy once it assigns a target.
	/// </summary>
	public bool searchingForTarget;
	/// <summary>
	/// Seconds left until the tower may fire again. ReloadTimer counts it down only while reload is
	/// true.
	/// </summary>
	private double timer;
	/// <summary>
	/// Set true after a shot. Shoot does nothing until ReloadTimer clears it.
	/// </summary>
	public bool reload;
	/// <summary>
	/// True while the tower is dropping a target it expects to die or that left range. It blocks
	/// Shoot and pauses the reload countdown until a strategy picks a new target and clears it.
	/// </summary>
	public bool changingTarget;

	//Upgrade bonus per upgrade level
	//***********************/	
	public List<float> upgrades;

	//List of tiles occupued by tower and grid tile type below it
	//***********************/
	public List<int> terrainBelow;
	/// <summary>
	/// Grid cells the tower covers, in the same order as terrainBelow, so index i in both lists
	/// names the same cell.
	/// </summary>
	public List<int[]> gridPlacement;

	//Possible upgrades
	//***********************/
	private List<string> possibleUpgrades;

	//List of special abilities and their Gameobjects
	//***********************/
	public List<SpecialAbility> towerAbilities;
	/// <summary>
	/// Indices into towerAbilities of abilities flagged onShootingOnly.
	/// </summary>
	public List<int> onShootingAbilities;
	public List<GameObject> towerAbilitiesObjects;
	/// <summary>
	/// Flag and index pairs set by AddSpecialAbility. Shoot uses the index to read that ability's
	/// poison or flame parameters.
	/// </summary>
	public bool poisonArrows;
	public int indexPoison;
	public bool flamingArrows;
	public int indexFlaming;
	/// <summary>
	/// When true, every arrow is sent with damage type 'H' instead of damageType.
	/// </summary>
	public bool isHunter;

	//Tags - AoE, Armor piercing, bleeding
	//***********************/
	public Sprite areaOfEffect;
	/// <summary>
	/// Base armor penetration passed with each arrow after scaling by penetrationMod.
	/// </summary>
	public float penetration;
	public float bleeding;

	//Ammo prefabs and instances
	private GameObject arrow;
	private GameObject boulder;
	/// <summary>
	/// Last projectile spawned by Shoot, configured straight after Instantiate.
	/// </summary>
	private GameObject bulletInstance;

	//Sound
	private AudioClip SFX;
	/// <summary>
	/// AudioSource on the tower object. Its clip is swapped by tower name, and initTower registers
	/// it with the map's sound controller.
	/// </summary>
	private AudioSource arrowSound;


	//Preview of range
	private GameObject previewRange;
	/// <summary>
	/// Renderer of the "PreviewArea" object created in initTower. It is null before then, which is
	/// why HidePreviewRange checks it.
	/// </summary>
	private SpriteRenderer previewRangeSR;

	//Local list of enemies in range
	//***********************/	
	public List<GameObject> enemiesInRange;

	//Animator
	public Animator haloAnimator;
	/// <summary>
	/// Extra multiplier applied with sellModifier when the tower is sold or its sale value is
	/// quoted; it is assigned outside this class.
	/// </summary>
	public float valueMod;
	/// <summary>
	/// Halo object, replaced on each tower upgrade. Its Animator is exposed as haloAnimator.
	/// </summary>
	private GameObject haloInstance;

	//Lock on target
	public bool lockOnTarget;

	//Targeting choice:
	public int shootMode;
	/// <summary>
	/// Tracks whether the range sprite is shown. LevelUp and UpdateRangeAndCollider leave it alone
	/// while towerSelected is true.
	/// </summary>
	public bool showArea;
	public bool towerSelected;

	//Reference to flag
	public FlagPosition flag;

	//Variable for choosing target - skip frame to somewhat average the calculation over a couple of frames
	public int skipFramesInChoosingTarget;

	//Time difference iterator for arrow based towers
	private float timeDifferential;
	/// <summary>
	/// Set to zero, with a real-time stamp in timeDifferential, each time a reload completes.
	/// </summary>
	private int framesBetweenShots;

	//Parameter for checking whether the towr is selling itself
	private bool selling;

	/// <summary>
	/// Runs before initTower. It creates the lists that the triggers and ability code fill, loads
	/// the arrow and boulder prefabs, and places any child tagged BuildingSprite, plus the Rank
	/// badge, at a z depth derived from the tower's y position.
	/// </summary>
	void Awake ()
	{
		towerAbilities = new List<SpecialAbility>();
		onShootingAbilities = new List<int>();
		towerAbilitiesObjects = new List<GameObject>();
		hasCriticalSkill = false;
		isHunter = false;

		terrainBelow = new List<int>();

		isShooting = false;

		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>(); 

		arrow = Resources.Load("Buildings/Arrow") as GameObject;
		boulder = Resources.Load("Buildings/Boulder") as GameObject;

		arrowSound = this.gameObject.GetComponent<AudioSource>();

		enemiesInRange = new List<GameObject>();
		towerTransform = this.gameObject.transform;
		towerPosition = towerTransform.position;
		// Default targeting centre, 31 left of and 24 below the tower origin. initTower overrides
		// it for Guards Tower, Catapult and Scouts.
		towerCenter = new Vector3(towerPosition.x - 31.0f, towerPosition.y - 24.0f, towerPosition.z);

		//Get tower sprite and init first position
		Transform[] allChildren = this.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform child in allChildren)
		{
			if (child.gameObject.tag == "BuildingSprite")
			{
				sprite = child.gameObject.GetComponent<SpriteRenderer>();
				spriteTransform = sprite.transform;
				// A z of y − 274.5 ties depth to screen height. Halos use 255 instead of 256,
				// keeping them one unit from the sprite's depth.
				spriteTransform.localPosition = new Vector3(0.0f, 0.0f, towerPosition.y - 18.5f - 256.0f);
			}
			if(child.gameObject.name == "Rank")
			{
				child.gameObject.GetComponent<SpriteRenderer>().transform.localPosition = new Vector3(-50.0f, 63.0f, towerPosition.y - 18.5f - 256.0f - 5.0f);
			}
		}

		changingTarget = false;
		searchingForTarget = false;
		poisonArrows = false;
		flamingArrows = false;
	}

	/// <summary>
	/// Call once after Awake with the stats for name; it returns true whenever it completes. Tech
	/// and cost mods are read before costs and range scales are computed, and the upgrade,
	/// temporary and hero modifiers are set to zero before the loop that scales the range children.
	/// </summary>
	public bool initTower(string name, Tower tS, Vector3 position)
	{
		towerName = name;
		damage = tS.damage;
		range = tS.range;
		fireRate = tS.fireRate;
		damageType = tS.attackType;
		canShootFlying = tS.attackFlying;
		category = tS.category;
		maxLevel = tS.maxLevel;
		towerType = tS.towerType;

		GameObject TowerPrefab, TowerInstance, HaloPrefab;

		//Current mods for damage reduce the amount of gold that can be gained, so also reduces the amount in 
		//which it is selling itself.
		//Set from tech mods for other types of towers

		switch(towerName){
		case "Guards Tower":
			arrowSound.clip = Resources.Load("Sounds/Bow") as AudioClip;
			towerCenter = new Vector3(towerPosition.x - 40.0f, towerPosition.y + 25.0f, towerPosition.z);
			if(TechnologyManager.techCtrl != null){
				damageMod = TechnologyManager.techCtrl.bowTotalDamageMod;
				rangeMod = TechnologyManager.techCtrl.bowTotalRangeMod;
				rateMod = TechnologyManager.techCtrl.bowTotalRateMod;
				penetrationMod = TechnologyManager.techCtrl.bowPenetrationVal;
				bleedingMod = TechnologyManager.techCtrl.bowBleedingVal;
			}
			break;
		case "Catapult":
			arrowSound.clip = Resources.Load("Sounds/Catapult") as AudioClip;
			towerCenter = new Vector3(towerPosition.x - 42.0f, towerPosition.y + 30.0f, towerPosition.z);
			break;
		case "Scouts":
			towerCenter = new Vector3(towerPosition.x - 15.0f, towerPosition.y + 10.0f, towerPosition.z);
			break;
		default:
			break;
		}

		//Other mods for specific types of towers
		if(TechnologyManager.techCtrl != null){
			costsMod = TechnologyManager.techCtrl.buildingCost;
			goldCostMod = TechnologyManager.techCtrl.buildingGold;
		}

		// Build cost after the tech discount, which also seeds the tower's value. 100 gold with
		// goldCostMod 0.15 gives 85 for both; the int cast truncates, so 55 wood at costsMod 0.1
		// gives 49.
		goldValue = goldCost = (int)(tS.gold * (1 - goldCostMod));
		woodValue = woodCost = (int)(tS.wood * (1 - costsMod));
		stoneValue = stoneCost = (int)(tS.stone * (1 - costsMod));
		ironValue = ironCost = (int)(tS.iron * (1 - costsMod));

		level = 1;
		experience = 0;
		experienceToNext = level * 30;

		lockOnTarget = false;
		// Mode 7 selects ShootFirstInPaths in ChooseTarget.
		shootMode = 7;

		reload = false;
		showArea = false;
		towerSelected = false;

		// Sprite and halo prefabs are looked up by tower name, so every name needs matching
		// "_Sprite" and "_Halo" resources.
		TowerPrefab = Resources.Load("Buildings/TowerSprites/" + towerName + "_Sprite") as GameObject;
		TowerInstance = Instantiate(TowerPrefab, Vector3.zero, Quaternion.identity);

		TowerInstance.transform.parent = this.gameObject.transform;
		TowerInstance.transform.localPosition = Vector3.zero;

		HaloPrefab = Resources.Load("Buildings/TowerSprites/Halos/" + towerName + "_Halo") as GameObject;
		haloInstance = Instantiate(HaloPrefab, Vector3.zero, Quaternion.identity);

		haloInstance.transform.parent = this.gameObject.transform;
		haloAnimator = haloInstance.GetComponent<Animator>();

		if(towerName != "Scouts"){
			haloInstance.transform.localPosition = new Vector3(0.0f, 0.0f, towerPosition.y - 18.5f - 255.0f);
		}else{
			haloInstance.transform.localPosition = new Vector3(0.0f, -3.3f, towerPosition.y - 18.5f - 255.0f);
		}


		sprite = TowerInstance.transform.gameObject.GetComponent<SpriteRenderer>();
		spriteTransform = sprite.transform;

		if(towerName != "Scouts"){
			spriteTransform.localPosition = new Vector3(0.0f, 0.0f, towerPosition.y - 18.5f - 256.0f);
		}else{
			spriteTransform.localPosition = new Vector3(0.0f, -3.5f, towerPosition.y - 18.5f - 256.0f);
			// The map counts Scouts towers, and the GUI is told only on the step from zero to one.
			mainMapController.scoutTowersInMap += 1;
			if(mainMapController.scoutTowersInMap == 1){
				GUIManager.GUIMain.ScoutsTowersInMap(true);
			}
		}

		heroIconLoad = Resources.Load("Buildings/HeroIcon") as GameObject;

		if(mainMapController.isPaused){
			sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.6f);
		}

		mainMapController.soundController.AddSFXTrack(arrowSound);

		// Five equal 10% steps. Upgrade level n adds upgrades[n] to the matching upgrade mod, so
		// two damage upgrades give +0.20.
		upgrades = new List<float>();
		upgrades.Add(0.10f);
		upgrades.Add(0.10f);
		upgrades.Add(0.10f);
		upgrades.Add(0.10f);
		upgrades.Add(0.10f);

		damageUpgradeLevel = 0;
		maxDamageUpgradeLevel = 2;
		rangeUpgradeLevel = 0;
		maxRangeUpgradeLevel = 2;
		firerateUpgradeLevel = 0;
		maxFirerateUpgradeLevel = 2;

		// Scouts may upgrade only range, up to five times.
		if(towerName == "Scouts"){
			maxRangeUpgradeLevel = 5;
			maxDamageUpgradeLevel = 0;
			maxFirerateUpgradeLevel = 0;
		}

		damageTempMod = 0.0f;
		rangeTempMod = 0.0f;
		fireRateTempMod = 0.0f;

		upgradeDamageMod = 0.0f;
		upgradeRangeMod = 0.0f;
		upgradeFirerateMod = 0.0f;

		heroDamageMod = 0.0f;
		heroRangeMod = 0.0f;
		heroFirerateMod = 0.0f;
		heroDamageBonus = 0.0f;

		changeTarget = false;

		//Aura FOr placement Start
		previewRange = new GameObject("PreviewArea");
		previewRangeSR = previewRange.AddComponent<SpriteRenderer>();

		Transform[] allhildren = transform.GetComponentsInChildren<Transform>();
		foreach (var child in allhildren)
		{
			if(child.tag == "AreaEffect"){
				//scale the area of effect sprite based on the range of the tower damage sources - can this be done once at the beginning of the tower? OR should be done for every range change?
				child.transform.localScale = new Vector3((baseRangeAreaSpriteRadius * range * (1 + rangeMod)), (baseRangeAreaSpriteRadius * range * (1 + rangeMod)), 1);

				previewRange.transform.parent = transform;
				previewRange.transform.localScale = child.transform.localScale;

				//If the tower is the scout - child X position has to be changes as well
				if(towerName != "Scouts"){
					previewRange.transform.localPosition = child.transform.localPosition;
				}else{
					// Scouts shift the range area 27 units right; the collider below gets the same
					// shift, so sprite and trigger stay aligned.
					child.localPosition = new Vector3(child.localPosition.x + 27.0f, child.localPosition.y, child.localPosition.z);
					previewRange.transform.localPosition = child.transform.localPosition;
				}

				//Update to check the params for turning area on and off in the beginning
				if(mainMapController.showTowersArea)
				{
					child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
					showArea = true;
				}
				else
				{
					child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
					showArea = false;
				}
				child.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			}

			//scale the collider attached to the tower damage - same thing here - should be called whenever the range changes
			if(child.tag == "AreaEffectCollider")
			{
				// The Y scale is fixed at 40, and X and Z use different radii, forming an ellipse.
				// Range 2 with no mods gives 262 by 196.
				child.transform.localScale = new Vector3((baseRangeColliderRadiusX * range * (1 + rangeMod)), 40.0f, (baseRangeColliderRadiusY * range * (1 + rangeMod)));
				if(towerName == "Scouts"){
					child.localPosition = new Vector3(child.localPosition.x + 27.0f, child.localPosition.y, child.localPosition.z);
				}
			}
			//If we need an additional clip to the flag - destroyin the tower also destoryes the flag.
			if(child.gameObject.name == "Flag" && category != "Archery")
			{
				if(towerName == "Scouts"){
					child.localPosition = new Vector3(-20.0f, 43.0f, child.localPosition.z);
				}else{
					Destroy(child.gameObject);
				}
			}
		}

		//Aura FOr placement End
		previewRangeSR.sprite = Resources.Load<Sprite>("Buildings/Graphics/AreaEffect");
		// Components 105, 204 and 0 out of 255 give a green tint at 70% opacity.
		previewRange.GetComponent<Renderer>().material.color = new Color(105.0f / 255.0f, 204.0f / 255.0f, 0.0f/255.0f, 0.7f);
		previewRangeSR.enabled = false;
		
		possibleUpgrades = PossibleTowerUpgrades();

		// Initial reload delay: fireRate 2 with rateMod 0.25 gives 1.6 seconds.
		timer = fireRate / (1 + rateMod);
		return true;
	}

	/// <summary>
	/// Maps a tower name to the names it may evolve into. Unlisted names return an empty list, so
	/// upgradeTower refuses any evolution from them.
	/// </summary>
	public List<string> PossibleTowerUpgrades()
	{
		List<string> upgrades = new List<string>();
		switch (towerName)
		{	
			case "Guards Tower":
				upgrades.Add("Composite Bow");
				upgrades.Add("Crossbow");
				break;
			
			case "Composite Bow":
				upgrades.Add("Rangers");
				break;

			case "Crossbow":
				upgrades.Add("Sniper");
				upgrades.Add("Repeating Crossbow");
				break;
		}

		return upgrades;
	}
	/// <summary>
	/// Same affordability test as upgradeTower, but it neither checks the evolution list nor spends
	/// anything. Hero reductions are not applied.
	/// </summary>
	public bool CheckUpgradeToTower(Tower tS)
	{
		if(((int)(tS.gold * (1 - goldCostMod)) <= mainMapController.gold) && ((int)(tS.wood * (1 - costsMod)) <= mainMapController.wood) && ((int)(tS.stone * (1 - costsMod)) <= mainMapController.stone) && ((int)(tS.iron * (1 - costsMod)) <= mainMapController.iron))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The argument is used as the scale directly, not multiplied by a radius, so callers pass a
	/// ready sprite scale.
	/// </summary>
	public void PreviewRange(float range)
	{
		previewRangeSR.enabled = true;
		previewRange.transform.localScale = new Vector3(range, range, 1);
	}

	public void HidePreviewRange()
	{
		if(previewRangeSR != null)
			previewRangeSR.enabled = false;
	}

	/// <summary>
	/// Returns false and logs when name is not a permitted evolution or resources are short.
	/// Otherwise it pays, swaps stats, sprite, halo and tech mods, rescales the range children and
	/// resets the reload time. Upgrade, temporary and hero modifiers carry over to the new form.
	/// </summary>
	public bool upgradeTower(string name, Tower tS)
	{
		if (possibleUpgrades.Contains(name))
		{
			if(((int)(tS.gold * (1 - goldCostMod)) <= mainMapController.gold) && ((int)(tS.wood * (1 - costsMod)) <= mainMapController.wood) && ((int)(tS.stone * (1 - costsMod)) <= mainMapController.stone) && ((int)(tS.iron * (1 - costsMod)) <= mainMapController.iron))
			{
				//Substract the new tower cost from the player resource pool, and add the same amount to the towers value	
				//												( 0.3 -> 1 ) - caps reduction at 70%
   				mainMapController.gold -= (int)(tS.gold * Mathf.Clamp(1-goldCostMod - heroGoldReduction, 0.30f, 1.0f));
   				mainMapController.wood -= (int)(tS.wood * Mathf.Clamp(1-costsMod - heroWoodReduction, 0.30f, 1.0f));
   				mainMapController.stone -= (int)(tS.stone * Mathf.Clamp(1-costsMod - heroStoneReduction, 0.30f, 1.0f));
   				mainMapController.iron -= (int)(tS.iron * Mathf.Clamp(1-costsMod - heroIronReduction, 0.30f, 1.0f));

   				//Call mod to get the new tower type and its attributes 
				towerName = name;
				towerType = tS.towerType;
				damage = tS.damage;
				range = tS.range;
				fireRate = tS.fireRate;
				damageType = tS.attackType;
				canShootFlying = tS.attackFlying;
				maxLevel = tS.maxLevel;
				// The tower's value grows by the tech-discounted price, not by the amount actually
				// paid after the hero discount.
				goldCost = (int)(tS.gold * (1f - goldCostMod));	
				woodCost = (int)(tS.wood * (1 - costsMod));	
				stoneCost = (int)(tS.stone * (1 - costsMod));	
				ironCost = (int)(tS.iron * (1 - costsMod));
				
				goldValue += goldCost;
				woodValue += woodCost;
				stoneValue += stoneCost;
				ironValue += ironCost;

				//Destroy the current building sprite
				Transform[] allChildren = this.gameObject.transform.GetComponentsInChildren<Transform>();
				foreach (Transform child in allChildren)
				{
					// Old sprites are removed by tag before the new prefab is created.
					if (child.gameObject.tag == "BuildingSprite")
					{
						Destroy(child.gameObject);
					}
				}
				//Draw a sprite
				GameObject TowerPrefab, TowerInstance;
				TowerPrefab = Resources.Load("Buildings/TowerSprites/" + towerName + "_Sprite") as GameObject;
				TowerInstance = Instantiate(TowerPrefab, Vector3.zero, Quaternion.identity);
				
				TowerInstance.transform.parent = this.gameObject.transform;
				TowerInstance.transform.localPosition = Vector3.zero;

				sprite = TowerInstance.transform.gameObject.GetComponent<SpriteRenderer>();
				spriteTransform = sprite.transform;
				spriteTransform.localPosition = new Vector3(0.0f, 0.0f, towerPosition.y - 18.5f - 256.0f);

				//Destroy Aura Pulse
				Destroy(haloInstance);
				//Redraw
				GameObject HaloPrefab, HaloInstance;
				HaloPrefab = Resources.Load("Buildings/TowerSprites/Halos/" + towerName + "_Halo") as GameObject;
				haloInstance = Instantiate(HaloPrefab, Vector3.zero, Quaternion.identity);
				
				haloInstance.transform.parent = this.gameObject.transform;
				haloAnimator = haloInstance.GetComponent<Animator>();

				if(towerName != "Scouts"){
					haloInstance.transform.localPosition = new Vector3(0.0f, 0.0f, towerPosition.y - 18.5f - 255.0f);
				}else{
					haloInstance.transform.localPosition = new Vector3(0.0f, -3.3f, towerPosition.y - 18.5f - 255.0f);
				}

				// The new halo starts with "mouseIn" set.
				haloAnimator.SetBool("mouseIn", true);

				if(mainMapController.isPaused){
					sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.60f);
				}

				// Stat upgrade caps rise with the evolved form: 4 for Composite Bow and Crossbow,
				// 5 for their successors. Bow-line names read the bow tech mods, and crossbow-line
				// names the crossbow ones.
				switch(towerName){
				
				case "Composite Bow":
					maxRangeUpgradeLevel = 4;
					maxFirerateUpgradeLevel = 4;
					maxDamageUpgradeLevel = 4;

					if(TechnologyManager.techCtrl != null){
						damageMod = TechnologyManager.techCtrl.bowTotalDamageMod;
						rateMod = TechnologyManager.techCtrl.bowTotalRateMod;
						rangeMod = TechnologyManager.techCtrl.bowTotalRangeMod;
						bleedingMod = TechnologyManager.techCtrl.bowBleedingVal;
						penetrationMod = TechnologyManager.techCtrl.bowPenetrationVal;
					}
					break;
				case "Crossbow":
					maxRangeUpgradeLevel = 4;
					maxFirerateUpgradeLevel = 4;
					maxDamageUpgradeLevel = 4;
					
					if(TechnologyManager.techCtrl != null){
						damageMod = TechnologyManager.techCtrl.crossbowTotalDamageMod;
						rateMod = TechnologyManager.techCtrl.crossbowTotalRateMod;
						rangeMod = TechnologyManager.techCtrl.crossbowTotalRangeMod;
						bleedingMod = TechnologyManager.techCtrl.crossbowBleedingVal;
						penetrationMod = TechnologyManager.techCtrl.crossbowPenetrationVal;
					}

					arrowSound.clip = Resources.Load("Sounds/Crossbow") as AudioClip;
					break;
				case "Repeating Crossbow":
					maxRangeUpgradeLevel = 5;
					maxFirerateUpgradeLevel = 5;
					maxDamageUpgradeLevel = 5;
					
					if(TechnologyManager.techCtrl != null){
						damageMod = TechnologyManager.techCtrl.crossbowTotalDamageMod;
						rateMod = TechnologyManager.techCtrl.crossbowTotalRateMod;
						rangeMod = TechnologyManager.techCtrl.crossbowTotalRangeMod;
						bleedingMod = TechnologyManager.techCtrl.crossbowBleedingVal;
						penetrationMod = TechnologyManager.techCtrl.crossbowPenetrationVal;
					}

					arrowSound.clip = Resources.Load("Sounds/Crossbow") as AudioClip;
					break;
				case "Rangers":
					maxRangeUpgradeLevel = 5;
					maxFirerateUpgradeLevel = 5;
					maxDamageUpgradeLevel = 5;
					
					if(TechnologyManager.techCtrl != null){
						damageMod = TechnologyManager.techCtrl.bowTotalDamageMod;
						rateMod = TechnologyManager.techCtrl.bowTotalRateMod;
						rangeMod = TechnologyManager.techCtrl.bowTotalRangeMod;
						bleedingMod = TechnologyManager.techCtrl.bowBleedingVal;
						penetrationMod = TechnologyManager.techCtrl.bowPenetrationVal;
					}
					break;
				case "Sniper":
					maxRangeUpgradeLevel = 5;
					maxFirerateUpgradeLevel = 5;
					maxDamageUpgradeLevel = 5;
					
					if(TechnologyManager.techCtrl != null){
						damageMod = TechnologyManager.techCtrl.crossbowTotalDamageMod;
						rateMod = TechnologyManager.techCtrl.crossbowTotalRateMod;
						rangeMod = TechnologyManager.techCtrl.crossbowTotalRangeMod;
						bleedingMod = TechnologyManager.techCtrl.crossbowBleedingVal;
						penetrationMod = TechnologyManager.techCtrl.crossbowPenetrationVal;
					}
					break;
				default:
					break;
				}

				Transform[] allhildren = transform.GetComponentsInChildren<Transform>();
				
				foreach (var child in allhildren)
				{
					if(child.tag == "AreaEffect"){
						// Unlike initTower, this scale includes every range modifier, since
						// upgrades and levels may already apply.
						child.transform.localScale = new Vector3((baseRangeAreaSpriteRadius * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)), (baseRangeAreaSpriteRadius * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)), 1);

						//Update to check the params for turning area on and off in the beginning
						if(mainMapController.showTowersArea)
						{
							child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
							showArea = true;
						}
						else
						{
							child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
							showArea = false;
						}

						child.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
					}
					if (child.tag == "AreaEffectCollider")
					{
						child.transform.localScale = new Vector3((baseRangeColliderRadiusX * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)), 40.0f, (baseRangeColliderRadiusY * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)));
					}

				}
				// Resets the countdown for the new fireRate. ReloadTimer recomputes it after each
				// completed reload.
				timer = fireRate / (1f + fireRateTempMod + rateMod + heroFirerateMod);
				possibleUpgrades = PossibleTowerUpgrades ();
				return true;
			}
			Debug.Log("NOT ENOUGH RESOURCES");
			return false;
		}
		Debug.Log(name);
		Debug.Log("upgrade not possible for this type of tower");
		return false;
	}

	/// <summary>
	/// Enables each AreaEffect renderer and asks every special ability to show its own area.
	/// </summary>
	public void showAreaVisualization()
	{
		showArea = true;

		Transform[] allhildren = transform.GetComponentsInChildren<Transform>();
		
		foreach (var child in allhildren)
		{
			if(child.tag == "AreaEffect")
			{
				if(!child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled)
				{
					child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
				}
			}
		}

		foreach (SpecialAbility ability in towerAbilities) 
		{
			ability.ShowArea();
		}
	}

	/// <summary>
	/// Mirror of showAreaVisualization: disables the AreaEffect renderers and hides every ability's
	/// area.
	/// </summary>
	public void hideAreaVisualization()
	{
		showArea = false;

		Transform[] allhildren = transform.GetComponentsInChildren<Transform>();
		
		foreach (var child in allhildren)
		{
			if(child.tag == "AreaEffect")
			{
				if(child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled)
				{
					child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
				}
			}
		}

		foreach (SpecialAbility ability in towerAbilities) 
		{
			ability.HideArea();
		}
	}

	/// <summary>
	/// Flips showArea and the AreaEffect renderers. Unlike show and hide, it leaves the special
	/// abilities' areas untouched.
	/// </summary>
	public void toggleAreaVisualization()
	{
		//If alredy displaying - hide and vice versa
		if (showArea) 
		{
			showArea = false;

			Transform[] allhildren = transform.GetComponentsInChildren<Transform>();
			
			foreach (var child in allhildren)
			{
				if(child.tag == "AreaEffect")
				{
					if(child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled)
					{
						child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
					}
				}
			}
		} else 
		{
			showArea = true;
			
			Transform[] allhildren = transform.GetComponentsInChildren<Transform>();
			
			foreach (var child in allhildren)
			{
				if(child.tag == "AreaEffect")
				{
					if(!child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled)
					{
						child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
					}
				}
			}	
		}
	
	}

	/// <summary>
	/// Returns 1 when bought, 0 when any resource is short, 2 at the cap. The price is
	/// upgradesCosts[category]['D'][current level]; entries 0–3 are gold, wood, stone and iron,
	/// each times one minus the hero reduction, with at least 30% paid. The amount paid is added to
	/// the tower's value and partly returned at sale.
	/// </summary>
	public int upgradeDamage()
	{
		if (damageUpgradeLevel < maxDamageUpgradeLevel)
		{
			// A listed 50 gold with heroGoldReduction 0.2 costs (int)(50 × 0.8) = 40.
			int goldC = (int)(mainMapController.upgradesCosts[category]['D'][damageUpgradeLevel][0]* Mathf.Clamp(1-heroGoldReduction, 0.30f, 1.0f));
			int woodC = (int)(mainMapController.upgradesCosts[category]['D'][damageUpgradeLevel][1]* Mathf.Clamp(1-heroWoodReduction, 0.30f, 1.0f));
			int stoneC = (int)(mainMapController.upgradesCosts[category]['D'][damageUpgradeLevel][2]* Mathf.Clamp(1-heroStoneReduction, 0.30f, 1.0f));
			int ironC = (int)(mainMapController.upgradesCosts[category]['D'][damageUpgradeLevel][3]* Mathf.Clamp(1-heroIronReduction, 0.30f, 1.0f));
			if (goldC <= mainMapController.gold && woodC <= mainMapController.wood && stoneC <= mainMapController.stone && ironC <= mainMapController.iron)
			{
				goldValue += goldC;
				woodValue += woodC;
				stoneValue += stoneC;
				ironValue += ironC;

				mainMapController.gold -= goldC;
				mainMapController.wood -= woodC;
				mainMapController.stone -= stoneC;
				mainMapController.iron -= ironC;
				// The level is read before the increment, so the first upgrade uses upgrades[0].
				upgradeDamageMod += upgrades[damageUpgradeLevel];
				damageUpgradeLevel++;
				return 1;
			}
			else
			{	
				return 0;
			}


		}
		else
		{
			//Upgreade lvl max
			return 2;
		}
	}

	/// <summary>
	/// Same return codes and pricing as upgradeDamage, keyed by 'F'. After buying, it recomputes
	/// the timer so the faster rate applies at once.
	/// </summary>
	public int upgradeFireRate()
	{
		if (firerateUpgradeLevel < maxFirerateUpgradeLevel)
		{
			int goldC = (int)(mainMapController.upgradesCosts[category]['F'][firerateUpgradeLevel][0]* Mathf.Clamp(1-heroGoldReduction, 0.30f, 1.0f));
			int woodC = (int)(mainMapController.upgradesCosts[category]['F'][firerateUpgradeLevel][1]* Mathf.Clamp(1-heroWoodReduction, 0.30f, 1.0f));
			int stoneC = (int)(mainMapController.upgradesCosts[category]['F'][firerateUpgradeLevel][2]* Mathf.Clamp(1-heroStoneReduction, 0.30f, 1.0f));
			int ironC = (int)(mainMapController.upgradesCosts[category]['F'][firerateUpgradeLevel][3]* Mathf.Clamp(1-heroIronReduction, 0.30f, 1.0f));
			if (goldC <= mainMapController.gold && woodC <= mainMapController.wood && stoneC <= mainMapController.stone && ironC <= mainMapController.iron)
			{
				goldValue += goldC;
				woodValue += woodC;
				stoneValue += stoneC;
				ironValue += ironC;

				mainMapController.gold -= goldC;
				mainMapController.wood -= woodC;
				mainMapController.stone -= stoneC;
				mainMapController.iron -= ironC;
				upgradeFirerateMod +=  upgrades[firerateUpgradeLevel];
				firerateUpgradeLevel++;
				// Replaces whatever was left of the countdown with a full new reload period.
				timer = fireRate / (1f + upgradeFirerateMod + fireRateTempMod + rateMod + heroFirerateMod);
				return 1;
			}
			else
			{	
				return 0;
			}
		}
		else
		{
			//Upgreade lvl max
			return 2;
		}
	}

	/// <summary>
	/// Same return codes and pricing, keyed by 'R'. After buying, it rescales the range sprite and
	/// trigger collider, because enemies enter range through that collider; without the rescale,
	/// targeting would not change.
	/// </summary>
	public int upgradeRange()
	{
		if (rangeUpgradeLevel < maxRangeUpgradeLevel)
		{
			int goldC = (int)(mainMapController.upgradesCosts[category]['R'][rangeUpgradeLevel][0]* Mathf.Clamp(1-heroGoldReduction, 0.30f, 1.0f));
			int woodC = (int)(mainMapController.upgradesCosts[category]['R'][rangeUpgradeLevel][1]* Mathf.Clamp(1-heroWoodReduction, 0.30f, 1.0f));
			int stoneC = (int)(mainMapController.upgradesCosts[category]['R'][rangeUpgradeLevel][2]* Mathf.Clamp(1-heroStoneReduction, 0.30f, 1.0f));
			int ironC = (int)(mainMapController.upgradesCosts[category]['R'][rangeUpgradeLevel][3]* Mathf.Clamp(1-heroIronReduction, 0.30f, 1.0f));
			if (goldC <= mainMapController.gold && woodC <= mainMapController.wood && stoneC <= mainMapController.stone && ironC <= mainMapController.iron)
			{
				goldValue += goldC;
				woodValue += woodC;
				stoneValue += stoneC;
				ironValue += ironC;

				mainMapController.gold -= goldC;
				mainMapController.wood -= woodC;
				mainMapController.stone -= stoneC;
				mainMapController.iron -= ironC;
				upgradeRangeMod += upgrades[rangeUpgradeLevel];
				rangeUpgradeLevel++;

				Transform[] allhildren = transform.GetComponentsInChildren<Transform>();
				
				foreach (var child in allhildren)
				{
					if(child.tag == "AreaEffect"){
						child.transform.localScale = new Vector3((baseRangeAreaSpriteRadius * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)), (baseRangeAreaSpriteRadius * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)), 1);
					}
					if (child.tag == "AreaEffectCollider")
					{
						child.transform.localScale = new Vector3((baseRangeColliderRadiusX * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)), 40.0f, (baseRangeColliderRadiusY * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)));
					}
				}
				return 1;
			}
			else
			{
				return 0;
			}
		}
		else
		{
			//Upgreade lvl max
			return 2;
		}
	}

	/// <summary>
	/// Forwards the change to the flag, if any, and dims the sprite to half opacity while paused.
	/// </summary>
	public void ChangeSpeed()
	{
		if(flag != null){
			flag.ChangeFlagSpeed();
		}
		if(mainMapController.isPaused){
			sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.50f);
		}else{
			sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
	}

	/// <summary>
	/// Does nothing while paused. Each step it advances the reload, then picks a new target
	/// whenever there is none or lock-on is off, so an unlocked tower may switch every step. A
	/// locked tower keeps shooting its live target. Finally it checks tower and hero level-ups.
	/// </summary>
	void FixedUpdate () {

		if(mainMapController.isPaused == false){
			ReloadTimer();
				//Choose target which is the first enemy in the list
				if((targetEnemy == null) || (lockOnTarget == false)){
					if(enemiesInRange.Count > 0){
						if(lockOnTarget == false){
							//Check first closest target mode on the list
							ChooseTarget();
							if(targetEnemy != null){
								enemyScript = targetEnemy.GetComponentInChildren<BaseEnemy>();
								// The "Target" child is the aim point; if several exist, the last
								// one found wins.
								Transform[] allChildren = targetEnemy.GetComponentsInChildren<Transform>();
								foreach (Transform child in allChildren){
									if(child.name == "Target"){
										targetEnemyItem = child;
									}
								}
								if(targetEnemy != null && changingTarget == false){
									Shoot(targetEnemy, targetEnemyItem);
								}
							}
						}else{
							ChooseTarget();
							if(targetEnemy != null){
								enemyScript = targetEnemy.GetComponentInChildren<BaseEnemy>();
								Transform[] allChildren = targetEnemy.GetComponentsInChildren<Transform>();
								foreach (Transform child in allChildren){
									if(child.name == "Target"){
										targetEnemyItem = child;
									}
								}
								if(targetEnemy != null && changingTarget == false){
									Shoot(targetEnemy, targetEnemyItem);
								}
							}
						}
					}else{
						// With nobody in range, a target that is still set is fired at anyway.
						if(targetEnemy != null && changingTarget == false){
							Shoot(targetEnemy, targetEnemyItem);
						}
					}
				}else{
					if(targetEnemy != null && changingTarget == false){
						Shoot(targetEnemy, targetEnemyItem);
					}
				}

			// The frame-skip counter restarts at zero whenever the range is empty.
			if(enemiesInRange.Count <= 0){
				skipFramesInChoosingTarget = 0;
			}
			
			CheckLevel();
			if(towerHero != null){
				towerHero.CheckLevel();
			}
		}
	}

	/// <summary>
	/// Counts down by fixedDeltaTime only while reload is set and no retarget is pending. At zero
	/// it clears reload and loads the next full period, so fireRate 1 with mods summing to 0 fires
	/// about once per second of fixed time.
	/// </summary>
	private void ReloadTimer()
	{
		if (reload == true && changingTarget == false)
		{
			if (timer <= 0)
			{
				reload = false;
				timer = fireRate / (1f + upgradeFirerateMod + fireRateTempMod + rateMod + heroFirerateMod);
				timeDifferential = Time.realtimeSinceStartup;
				framesBetweenShots = 0;
			}
			else
			{
				timer -= Time.fixedDeltaTime;
			}	
		}
	}

	/// <summary>
	/// Dispatches on shootMode 0–7. Any other value leaves targetEnemy unchanged and
	/// searchingForTarget true.
	/// </summary>
	public void ChooseTarget()
	{
		searchingForTarget = true;
		switch (shootMode)
		{
			case 0:
				ShootEnemy();
				break;
			case 1:
				ShootClosest();
				break;
			case 2:
				ShootFarthest();
				break;
			case 3:
				ShootStrongest();
				break;
			case 4:
				ShootWeakest();
				break;
			case 5:
				ShootFastest();
				break;
			case 6:
				ShootSlowest();
				break;
			case 7:
				ShootFirstInPaths();
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// Takes the first non-null entry in list order, which is the earliest arrival still present.
	/// If every entry is null, the previous target stays.
	/// </summary>
	private void ShootEnemy()
	{
		if (enemiesInRange.Count > 0)
		{
			foreach (GameObject enemy in enemiesInRange)
			{
				if (enemy != null)
				{
					targetEnemy = enemy;
					changingTarget = false;
					searchingForTarget = false;
					break;
				}
				else
				{
					continue;
				}
			}
		}
	}

	/// <summary>
	/// Picks the enemy with the smallest totalDist from its BaseEnemy, starting from a ceiling of
	/// 100000. Ties keep the earlier entry, index 0 is the fallback, and null entries met in the
	/// loop are removed from the list.
	/// </summary>
	private void ShootFirstInPaths()
	{
		float maxDist = 100000;
		float enemyDist;
		int enemyToShoot = 0;
		for(int en = 0; en < enemiesInRange.Count; en++)
		{
			if(enemiesInRange[en] != null)
			{
				enemyDist = enemiesInRange[en].GetComponentInChildren<BaseEnemy>().totalDist;
				if(enemyDist < maxDist)
				{
					maxDist = enemyDist;
					enemyToShoot = en;
				}
			}
			else
			{
				enemiesInRange.RemoveAt(en);
				enemiesInRange.TrimExcess();
			}
		}
		if (enemiesInRange.Count > 0)
		{
			targetEnemy = enemiesInRange[enemyToShoot];
			changingTarget = false;
			searchingForTarget = false;
		}
		else
		{
			targetEnemy = null;
		}
	}

	/// <summary>
	/// Nearest by straight-line distance from towerCenter. A distance of 1000 or more never beats
	/// the start value, so if all are that far, index 0 is chosen.
	/// </summary>
	private void ShootClosest()
	{
		float minDist = 1000;
		float enemyDist;
		int enemyToShoot = 0;
		for (int en = 0; en < enemiesInRange.Count; en++)
		{
			if (enemiesInRange[en] != null)
			{
				enemyDist = Vector3.Distance(this.towerCenter, enemiesInRange[en].transform.position);
				if (enemyDist < minDist)
				{
					minDist = enemyDist;
					enemyToShoot = en;
				}
			}
			else
			{
				enemiesInRange.RemoveAt(en);
				enemiesInRange.TrimExcess();
			}
		}
		if(enemiesInRange.Count > 0){
			targetEnemy = enemiesInRange[enemyToShoot];
			changingTarget = false;
			searchingForTarget = false;
		}else{
			targetEnemy = null;
		}
	}
	/// <summary>
	/// Farthest from towerCenter; ties keep the earlier entry, and index 0 is the fallback.
	/// </summary>
	private void ShootFarthest()
	{
		float maxDist = 0;
		float enemyDist;
		int enemyToShoot = 0;
		for (int en = 0; en < enemiesInRange.Count; en++)
		{
			if (enemiesInRange[en] != null)
			{
				enemyDist = Vector3.Distance(towerCenter, enemiesInRange[en].transform.position);
				if (enemyDist > maxDist)
				{
					maxDist = enemyDist;
					enemyToShoot = en;
				}
			}
			else
			{
				enemiesInRange.RemoveAt(en);
				enemiesInRange.TrimExcess();
			}
		}
		if (enemiesInRange.Count > 0)
		{
			targetEnemy = enemiesInRange[enemyToShoot];
			changingTarget = false;
			searchingForTarget = false;
		}
		else
		{
			targetEnemy = null;
		}
	}
	/// <summary>
	/// Uses the enemy's exp as strength: the highest wins and ties keep the earlier entry. If all
	/// are 0, index 0 is chosen.
	/// </summary>
	private void ShootStrongest()
	{
		int maxExp = 0;
		int enemyExp;
		int enemyToShoot = 0;
		for (int en = 0; en < enemiesInRange.Count; en++)
		{
			if (enemiesInRange[en] != null)
			{
				enemyExp = enemiesInRange[en].GetComponentInChildren<BaseEnemy>().exp;
				if (enemyExp > maxExp)
				{
					maxExp = enemyExp;
					enemyToShoot = en;
				}
			}
			else
			{
				enemiesInRange.RemoveAt(en);
				enemiesInRange.TrimExcess();
				changingTarget = false;
				searchingForTarget = false;
			}
		}
		if (enemiesInRange.Count > 0)
		{
			targetEnemy = enemiesInRange[enemyToShoot];
			changingTarget = false;
			searchingForTarget = false;
		}
		else
		{
			targetEnemy = null;
		}
	}
	/// <summary>
	/// Lowest exp below 10000; if none is lower, index 0 is chosen.
	/// </summary>
	private void ShootWeakest()
	{
		int minExp = 10000;
		int enemyExp;
		int enemyToShoot = 0;
		for (int en = 0; en < enemiesInRange.Count; en++)
		{
			if (enemiesInRange[en] != null)
			{
				enemyExp = enemiesInRange[en].GetComponentInChildren<BaseEnemy>().exp;
				if (enemyExp < minExp)
				{
					minExp = enemyExp;
					enemyToShoot = en;
				}
			}
			else
			{
				enemiesInRange.RemoveAt(en);
				enemiesInRange.TrimExcess();
				changingTarget = false;
				searchingForTarget = false;
			}
		}
		if (enemiesInRange.Count > 0)
		{
			targetEnemy = enemiesInRange[enemyToShoot];
			changingTarget = false;
			searchingForTarget = false;
		}
		else
		{
			targetEnemy = null;
		}
	}
	/// <summary>
	/// Highest speed wins; if every speed is 0, index 0 is chosen.
	/// </summary>
	private void ShootFastest()
	{
		float maxSpeed = 0;
		float enemySpeed;
		int enemyToShoot = 0;
		for (int en = 0; en < enemiesInRange.Count; en++)
		{
			if (enemiesInRange[en] != null)
			{
				enemySpeed = enemiesInRange[en].GetComponentInChildren<BaseEnemy>().speed;
				if (enemySpeed > maxSpeed)
				{
					maxSpeed = enemySpeed;
					enemyToShoot = en;
				}
			}
			else
			{
				enemiesInRange.RemoveAt(en);
				enemiesInRange.TrimExcess();
				changingTarget = false;
				searchingForTarget = false;
			}
		}
		if (enemiesInRange.Count > 0)
		{
			targetEnemy = enemiesInRange[enemyToShoot];
			changingTarget = false;
			searchingForTarget = false;
		}
		else
		{
			targetEnemy = null;
		}
	}
	/// <summary>
	/// Lowest speed below 1000; index 0 is the fallback.
	/// </summary>
	private void ShootSlowest()
	{
		float minSpeed = 1000;
		float enemySpeed;
		int enemyToShoot = 0;
		for (int en = 0; en < enemiesInRange.Count; en++)
		{
			if (enemiesInRange[en] != null)
			{
				enemySpeed = enemiesInRange[en].GetComponentInChildren<BaseEnemy>().speed;
				if (enemySpeed < minSpeed)
				{
					minSpeed = enemySpeed;
					enemyToShoot = en;
				}
			}
			else
			{
				enemiesInRange.RemoveAt(en);
				enemiesInRange.TrimExcess();
			}
		}
		if (enemiesInRange.Count > 0)
		{
			targetEnemy = enemiesInRange[enemyToShoot];
			changingTarget = false;
			searchingForTarget = false;
		}
		else
		{
			targetEnemy = null;
		}
	}

	/// <summary>
	/// Fires only when reload is false. The Archery category spawns an arrow at the target's
	/// "Target" point; a tower named Catapult lobs a boulder. Any other tower spawns nothing.
	/// </summary>
	private void Shoot(GameObject enemy, Transform target)
	{
		if (reload == false)
		{
			if (category == "Archery")
			{
				if (target != null)
				{
					arrowSound.Play();

					Vector3 flyingDirection = new Vector3(towerPosition.x - 35.0f, towerPosition.y + 26.0f, towerPosition.z) - target.position;
					
					bulletInstance = Instantiate(arrow, new Vector3(towerPosition.x - 35.0f, towerPosition.y + 26.0f, towerPosition.z), Quaternion.identity);
					bulletInstance.GetComponentInChildren<SpriteRenderer>().transform.localPosition = new Vector3(0,0,towerPosition.y-12.5f-256.0f);
					
					// Damage 10 with mods summing to 0.3 and heroDamageBonus 2 gives 10 × 1.3 + 2
					// = 15.
					float damageToProcess = damage * (1f + upgradeDamageMod + damageTempMod + damageMod + heroDamageMod) + heroDamageBonus;
					char damageTypeToProcess = damageType;
					//Check if the critical strike specail ability was used
					if(hasCriticalSkill)
					{
						if(towerAbilities[indexCritical].isCritical())
						{
							//Increase bullet damage based on the crit multiplier.
							damageToProcess = towerAbilities[indexCritical].calculateCriticalDamage(damage) * (1f + upgradeDamageMod + damageTempMod + damageMod + heroDamageMod) + heroDamageBonus;
							towerAbilities[indexCritical].ShowCriticalHitIcon(new Vector3(enemyScript.spriteTransform.position.x, enemyScript.spriteTransform.position.y, enemyScript.spriteTransform.position.z - 1.0f));
						}
					}

					if(isHunter)
					{
						damageTypeToProcess = 'H';
					}

					if(enemyScript.dead == false)
					{
						// checkKill reports whether this hit will kill. If so, the tower drops the
						// enemy from its list, clears the target and sets changingTarget, so the
						// next step picks another enemy instead of firing at this one again.
						if(enemyScript.checkKill(damageToProcess, damageTypeToProcess, penetration * (1 + penetrationMod)))
						{
							bulletInstance.GetComponent<Arrow>().ShootArrow(target, this, enemyScript, 1.0f, arcHeight, damageToProcess, damageTypeToProcess, penetration * (1 + penetrationMod),  enemy.transform.root.GetComponentInChildren<SpriteRenderer>());

							//Make the arrow bigger if its a point of attack
							Vector3 tempVector = bulletInstance.transform.localScale;
							// The arrow's y scale grows by the map's arrowSize.
							bulletInstance.transform.localScale = new Vector3(tempVector.x, tempVector.y + mainMapController.arrowSize, tempVector.z);

							//Add poison to arrow if special ability was bought
							if(poisonArrows){
								bulletInstance.GetComponent<Arrow>().poisonArrow(towerAbilities[indexPoison].poisonDamage, towerAbilities[indexPoison].poisonDuration, towerAbilities[indexPoison].poisonDamageRate);
							}

							//Same for flaming arrows - but then the trail has to be colored
							if(flamingArrows){
								bulletInstance.GetComponent<TrailRenderer>().material = trailFlame;
								bulletInstance.GetComponent<Arrow>().flamingArrow(towerAbilities[indexFlaming].flamingDamage, towerAbilities[indexFlaming].flamingDuration, towerAbilities[indexFlaming].flamingDamageRate, towerAbilities[indexFlaming].diminishingRate);
							}

							enemiesInRange.Remove(enemy);
							enemiesInRange.TrimExcess();
							targetEnemy = null;
							changingTarget = true;
							reload = true;
						}
						else
						{
							bulletInstance.GetComponent<Arrow>().ShootArrow(target, this, enemyScript, 1.0f, arcHeight, damageToProcess, damageTypeToProcess,  penetration * (1 + penetrationMod), enemy.transform.root.GetComponentInChildren<SpriteRenderer>());
							
							//Make the arrow bigger if its a point of attack
							Vector3 tempVector = bulletInstance.transform.localScale;
							bulletInstance.transform.localScale = new Vector3(tempVector.x, tempVector.y + mainMapController.arrowSize, tempVector.z);

							//Add poison to arrow if special ability was bought
							if(poisonArrows){
								bulletInstance.GetComponent<Arrow>().poisonArrow(towerAbilities[indexPoison].poisonDamage, towerAbilities[indexPoison].poisonDuration, towerAbilities[indexPoison].poisonDamageRate);
							}
							
							//Same for flaming arrows - but then the trail has to be colored
							if(flamingArrows){
								bulletInstance.GetComponent<TrailRenderer>().material = trailFlame;
								bulletInstance.GetComponent<Arrow>().flamingArrow(towerAbilities[indexFlaming].flamingDamage, towerAbilities[indexFlaming].flamingDuration, towerAbilities[indexFlaming].flamingDamageRate, towerAbilities[indexFlaming].diminishingRate);
							}
							reload = true;
						}
					}
					else
					{
						//Set lockout to skip the frame cycle for searching tharget
						timer = 0;
					}
				}
			}
			else if (towerName == "Catapult")
			{
					//Cannonball as an instance
					bulletInstance = Instantiate(boulder, new Vector3(towerPosition.x - 31.0f, towerPosition.y + 46.0f, towerPosition.z), Quaternion.identity);
					//Move boulder to the right layer
					bulletInstance.GetComponentInChildren<SpriteRenderer>().transform.localPosition = new Vector3(0,0,towerPosition.y-12.5f-256.0f);
						
					// Aims at the target's position at launch, with arc height 180 and the same
					// damage formula; crit, hunter and penetration are not applied.
					bulletInstance.GetComponent<AreaProjectile>().Shoot(target.position, this, 1.0f, 180.0f, damage * (1f + damageMod + upgradeDamageMod + damageTempMod + heroDamageMod) + heroDamageBonus, damageType, 1f);
						reload = true;
			}
		}
	}

	/// <summary>
	/// Must run before RemoveFromGrid. It saves each cell's value into terrainBelow and marks the
	/// cell 6; RemoveFromGrid writes the saved values back in the same order.
	/// </summary>
	public void PlaceOnGrid(List<int[]> occupiedCells)
	{
		gridPlacement = occupiedCells;
		foreach (int[] pos in gridPlacement)
		{
			terrainBelow.Add(mainMapController.gridController.grid[pos[0], pos[1]]);	
			mainMapController.gridController.grid[pos[0], pos[1]] = 6;
		}
	}

	/// <summary>
	/// Setting selling first lets RemoveHeroFromTower ignore the wave wait. It then lowers the type
	/// modifier by 0.20, pays out, frees the grid through RemoveFromGrid, and updates the Scouts
	/// count, telling the GUI when it drops to zero.
	/// </summary>
	public void SellTower()
	{
		if(towerHero != null){
			selling = true;
			RemoveHeroFromTower();
		}

		//Remove funds from tower typoes upgrade variable
		// The mods hold only the three base names; an evolved (Archery) tower was built as a Guards Tower.
		mainMapController.towersTypesInMapMod[category == "Archery" ? "Guards Tower" : towerName] -= 0.20f;

		// goldValue 200 with valueMod 1 returns 100 gold; each resource is truncated separately.
		mainMapController.gold += (int)(goldValue * valueMod * sellModifier);
		mainMapController.wood += (int)(woodValue * valueMod * sellModifier);
		mainMapController.stone += (int)(stoneValue * valueMod * sellModifier);
		mainMapController.iron += (int)(ironValue * valueMod * sellModifier);
		RemoveFromGrid();
		mainMapController.selectedTower = null;
		if(towerName == "Scouts"){
			mainMapController.scoutTowersInMap -= 1;
			if(mainMapController.scoutTowersInMap == 0){
				GUIManager.GUIMain.ScoutsTowersInMap(false);
			}
		}
		Destroy(this);
	}

	/// <summary>
	/// Same payout figures as SellTower, ordered gold, wood, stone, iron, without changing
	/// anything.
	/// </summary>
	public int[] SellTowerValue()
	{
		int[] sellValues = new int[4];

		sellValues[0] = (int)(goldValue * valueMod * sellModifier);
		sellValues[1] = (int)(woodValue * valueMod * sellModifier);
		sellValues[2] = (int)(stoneValue * valueMod * sellModifier);
		sellValues[3] = (int)(ironValue * valueMod * sellModifier);

		return sellValues;
	}
	/// <summary>
	/// Releases any hero (subject to the wave wait unless selling), removes the tower from
	/// towersInMap, restores the saved grid cells, and destroys the GameObject.
	/// </summary>
	public void RemoveFromGrid()
	{
		//if the tower used to have a hero, make sure that it returns to its home
		RemoveHeroFromTower();

		//remove this from the count in the mapManager
		mainMapController.towersInMap.Remove(this);
		mainMapController.selectedTower = null;
		for (int gridPosition = 0; gridPosition < gridPlacement.Count; gridPosition++)
		{
			int[] pos = gridPlacement[gridPosition];
			mainMapController.gridController.grid[pos[0], pos[1]] = terrainBelow[gridPosition];
		}
		Destroy(transform.gameObject);
	}

	/// <summary>
	/// For Scouts it hides path elements that leave range. Other towers drop the departing enemy; a
	/// tower that can hit flyers also retargets and may shoot in the same call, while the others
	/// only set changeTarget and choose a new target.
	/// </summary>
	void OnTriggerExit(Collider collider)
	{
		//Collider refactor - if air - ignore undewater objects, otherise ignore just flyin ones
		//Refactored for the scouts - they go only through path elements
		//Do not refactore because it will cause problems in the enemycontroller script - for some reason the child of the root does not have the tower tag on if we search in path element detector
		
		//If the detected object is a Scout Tower
		if(towerName == "Scouts")
		{
			//If the detected object is from the Path
			if(collider.gameObject.tag == "pathElement")
			{
				collider.gameObject.GetComponent<PathDisplayElement>().visible = false;
			}
		}
		//If the detected object is not form the Path and it is an enemy
		else if(collider.gameObject.tag != "pathElement")
		{
			// Enemy colliders sit on a child, so identity and tag are read from the parent.
			var targetTag = collider.gameObject.transform.parent.gameObject.tag;
			if (canShootFlying)
			{
				if (targetTag == "Enemy" || targetTag == "FlyingEnemy" || targetTag == "WaterEnemy")
				{
					var enemyGO = collider.gameObject.transform.parent.gameObject;
					enemiesInRange.Remove(enemyGO);
					// Removing from both sides keeps the enemy's towersInAreaOf in step with
					// enemiesInRange.
					enemyGO.GetComponentInChildren<BaseEnemy>().towersInAreaOf.Remove(this);
					enemiesInRange.TrimExcess();
					
					if (targetEnemy != null && collider.gameObject.transform.parent.gameObject.GetInstanceID() == targetEnemy.GetInstanceID())
					{
						targetEnemy = null;
						changingTarget = true;
						ChooseTarget();
						
						if(targetEnemy != null)
						{
							enemyScript = targetEnemy.GetComponentInChildren<BaseEnemy>();
							Transform[] allChildren = targetEnemy.GetComponentsInChildren<Transform>();
							foreach (Transform child in allChildren)
							{
								if(child.name == "Target")
								{
									targetEnemyItem = child;
								}
							}
							if(targetEnemy != null && changingTarget == false)
							{
								Shoot(targetEnemy, targetEnemyItem);
							}
						}
					}
				}
			}
			else
			{
				// Towers that cannot hit flying enemies accept "UnderwaterEnemy" instead of
				// "FlyingEnemy".
				if (targetTag == "Enemy" || targetTag == "UnderwaterEnemy" || targetTag == "WaterEnemy")
				{
					var enemyGO = collider.gameObject.transform.parent.gameObject;
					enemiesInRange.Remove(enemyGO);
					enemyGO.GetComponentInChildren<BaseEnemy>().towersInAreaOf.Remove(this);
					enemiesInRange.TrimExcess();
					if (targetEnemy != null && collider.gameObject.transform.parent.gameObject.GetInstanceID() == targetEnemy.GetInstanceID())
					{
						targetEnemy = null;
						changeTarget = true;
						ChooseTarget();
					}
				}
			}
		}

	}

	/// <summary>
	/// Terrain colliders are ignored. Scouts reveal path elements and call PathDetected. Towers
	/// that can hit flyers add an enemy only if it is not already listed; other towers add without
	/// that check.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		//If the tower is not placing hero
		if(collider.gameObject.tag != "Terrain")
		{
			//If the detected object is a Scout Tower
			if(towerName == "Scouts")
			{
				//If the detected object is from the Path
				if(collider.gameObject.tag == "pathElement")
				{	
					PathDisplayElement inPath = collider.gameObject.GetComponent<PathDisplayElement>();
					inPath.visible = true;

					inPath.PathDetected();
				}
			}
			//If the detected object is not form the Path and it is an enemy
			else if(collider.gameObject.tag != "pathElement")
			{
				var targetTag = collider.gameObject.transform.parent.gameObject.tag;

				if (canShootFlying)
				{
					if (targetTag == "Enemy" || targetTag == "FlyingEnemy" || targetTag == "WaterEnemy")
					{
						if(!enemiesInRange.Contains(collider.gameObject.transform.parent.gameObject))
						{
							var enemyGO = collider.gameObject.transform.parent.gameObject;
							enemiesInRange.Add(enemyGO);
							enemyGO.GetComponentInChildren<BaseEnemy>().towersInAreaOf.Add(this);
						}
					}
				}
				else
				{
					if (targetTag == "Enemy" || targetTag == "UnderwaterEnemy" || targetTag == "WaterEnemy")
					{
						var enemyGO = collider.gameObject.transform.parent.gameObject;
						enemiesInRange.Add(enemyGO);
						enemyGO.GetComponentInChildren<BaseEnemy>().towersInAreaOf.Add(this);
					}
				}
			}
		}
	}

	/// <summary>
	/// The loaded hero, if any, gains the same amount.
	/// </summary>
	public void GetExperience(int experience)
	{
		this.experience += experience;
		if(towerHero != null){
			towerHero.heroExperience += experience;
		}
	}

	/// <summary>
	/// At most one level per call; FixedUpdate calls it every step. Overflow carries over: 45
	/// experience with 30 needed reaches level 2 with 15 toward the next 60.
	/// </summary>
	public void CheckLevel()
	{
		if (level < maxLevel && experience >= experienceToNext)
		{
			int xpLeft = experienceToNext - experience;
			levelReached = true;
			LevelUp();
			
			experience -= xpLeft;
		}
	}

	/// <summary>
	/// Sets experience to zero, raises the temporary mods, rescales the range children with every
	/// modifier, and swaps the Rank sprite for the new level.
	/// </summary>
	public void LevelUp()
	{
		level++;
		experience = 0;
		experienceToNext = level * 30;

		if (level % 2 == 0)
		{
			rangeTempMod += 0.02f;
			fireRateTempMod += 0.02f;
			damageTempMod += 0.02f;
		}
		else
		{
			rangeTempMod += 0.01f;
			fireRateTempMod += 0.01f;
			damageTempMod += 0.01f;
		}

		Transform[] allhildren = transform.GetComponentsInChildren<Transform>();

		foreach (var child in allhildren)
		{
			if (child.tag == "AreaEffect")
			{

					child.transform.localScale = new Vector3((baseRangeAreaSpriteRadius * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)), (baseRangeAreaSpriteRadius * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)), 1);

				//Do not change the tower presentation if it is being selecected
				if(!towerSelected){
					if(mainMapController.showTowersArea)
					{
						child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
						showArea = true;
					}
					else
					{
						child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
						showArea = false;
					}
				}

				child.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			}
			if (child.tag == "AreaEffectCollider")
			{
				child.transform.localScale = new Vector3((baseRangeColliderRadiusX * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)), 40.0f, (baseRangeColliderRadiusY * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)));
			}
			if(child.gameObject.name == "Rank")
			{
				Sprite newSprite;
				if(level < 10)
				{
					// Levels below 10 are zero-padded, so level 5 loads "Ranks/05" and level 12
					// loads "Ranks/12".
					newSprite = Resources.Load<Sprite>("Buildings/Graphics/Ranks/0" + level);
				}
				else
				{
					newSprite = Resources.Load<Sprite>("Buildings/Graphics/Ranks/" + level);
				}
				child.gameObject.GetComponent<SpriteRenderer>().sprite = newSprite;
			}
		}
	}

	/// <summary>
	/// Recomputes the range sprite and collider from every range modifier. Call it after any change
	/// to range or a range mod, for instance a new hero bonus.
	/// </summary>
	public void UpdateRangeAndCollider()
	{
		Transform[] allhildren = transform.GetComponentsInChildren<Transform>();
		
		foreach (var child in allhildren)
		{
			if (child.tag == "AreaEffect")
			{
				child.transform.localScale = new Vector3((baseRangeAreaSpriteRadius * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)), (baseRangeAreaSpriteRadius * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)), 1);
				
				//Do not change the tower presentation if it is being selecected
				if(!towerSelected){
					if(mainMapController.showTowersArea){
						child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
						showArea = true;
					}else{
						child.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
						showArea = false;
					}
				}
				
				child.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			}
			if (child.tag == "AreaEffectCollider")
			{
				child.transform.localScale = new Vector3((baseRangeColliderRadiusX * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)), 40.0f, (baseRangeColliderRadiusY * range * (1 + upgradeRangeMod + rangeTempMod + rangeMod + heroRangeMod)));
			}
		}
	}

	/// <summary>
	/// Linear search of towerAbilities by spAbId.
	/// </summary>
	public bool TowerHasAbility(char abname)
	{
		foreach (SpecialAbility ability in towerAbilities) 
		{
			if(ability.spAbId == abname)
			{
				return true;
			}
		}

		return false;
	}

	public void RemoveSpecialAbility(char ability)
	{

	}

	/// <summary>
	/// Needs the ability to be affordable, allowed for this tower name, and not already owned. The
	/// description is read at the requested level, but the gold charged comes from the level-0
	/// entry. Abilities are parented to the tower's root, and their positions in towerAbilities are
	/// recorded for use in Shoot.
	/// </summary>
	public void AddSpecialAbility(char ability, int level)
	{
		if(mainMapController.CheckAbilityCost(ability) && mainMapController.abilitiesPerTowerType[towerName].Contains(ability) && !TowerHasAbility(ability)){
			//ability prepered - now do the switch to maintain the ability abilities effects on the certain type of tower abilities - add it to the pool

			Ability ab = mainMapController.specialAbilitiesDesc[ability][level];

			GameObject AbilityPrefab = Resources.Load("Buildings/SpecialAbilityObj") as GameObject;
			GameObject AbilityInstance = Instantiate(AbilityPrefab, Vector3.zero, Quaternion.identity);
			SpecialAbility newAbility = AbilityInstance.GetComponent<SpecialAbility>();
			
			newAbility.initAbility(ability, this, ab);

			AbilityInstance.transform.parent = transform.root;
			
			//Additional refactor for scouts - localpositions
			if(towerName != "Scouts"){
				AbilityInstance.transform.localPosition = new Vector3(-39.0f, -19.0f, sprite.transform.position.z);
			}else{
				AbilityInstance.transform.localPosition = new Vector3(-12.0f, -19.0f, sprite.transform.position.z);
			}
			//Add to both lits
			towerAbilities.Add(newAbility);
			towerAbilitiesObjects.Add(AbilityInstance);
			// Matching uses the ability object's name, not the id character.
			if(newAbility.name == "Critical")
			{
				hasCriticalSkill = true;
				indexCritical = towerAbilities.IndexOf(newAbility);
			}

			if(newAbility.name == "Poison Arrows")
			{
				poisonArrows = true;
				indexPoison = towerAbilities.IndexOf(newAbility);
			}

			if(newAbility.name == "Flaming Arrows")
			{
				flamingArrows = true;
				indexFlaming = towerAbilities.IndexOf(newAbility);
				trailFlame = Resources.Load("Buildings/ArrowTrail") as Material;
			}

			if(newAbility.name == "Hunter")
			{
				isHunter = true;
			}

			//find index of the ability that should be only available on shots fired
			if(newAbility.onShootingOnly == true)
			{
				onShootingAbilities.Add(towerAbilities.IndexOf(newAbility));
			}
			
			//Substract gold for the new ability
			mainMapController.gold -= mainMapController.specialAbilitiesDesc[ability][0].goldCost;
		}
	}
	/// <summary>
	/// Returns 0 for a category mismatch, 2 for a name mismatch, 4 when hero.towerMinLevel is at or
	/// above the tower level, and 1 when compatible. A minimum of 3 accepts only level 4 and up. A
	/// null list imposes no restriction; all-towers heroes skip both list checks.
	/// </summary>
	public int CheckHeroCompatibility(Hero hero)
	{
		if(hero.allTowersCompatible == true)
		{
			if(hero.towerMinLevel >= level){
				Debug.Log("4");
				return 4;
			}
		}
		else
		{
			if(hero.categoriesOfTowersCompatible != null)
			{
				if(hero.categoriesOfTowersCompatible.Contains(category))
				{}
				else
				{
					Debug.Log("0");
					return 0;
				}
			}

			if(hero.specificTowersCompatible != null)
			{
				if(hero.specificTowersCompatible.Contains(towerName))
				{}
				else
				{
					Debug.Log("2");
					return 2;
				}
			}

			if(hero.towerMinLevel >= level){
				Debug.Log("4");
				return 4;
			}
		}
		Debug.Log("1");
		return 1;
	}

	/// <summary>
	/// Returns 1 when loaded, 6 when the slot is closed, 5 when the current hero may not leave yet,
	/// and otherwise the compatibility code. A present hero is swapped out first through
	/// RemoveHeroFromTower.
	/// </summary>
	public int LoadHeroInTower(Hero hero)
	{
		if(heroSlotOpen == true)
		{
			int compatibleTower = CheckHeroCompatibility(hero);
			if(compatibleTower == 1)
			{
				//If the tower does not contain a hero at the moment - add the hero
				if(towerHero == null)
				{
					towerHero = hero;
					// Loading stamps the current wave, as a swap below does; RemoveHeroFromTower
					// measures time against it.
					towerHero.roundOfLoading = mainMapController.enemiesController.currWave;
					towerHero.ownerTower = this;
					UpdateHeroBonus(hero);
					hero.loadedInTower = true;
					heroIcon = Instantiate(heroIconLoad, Vector3.zero, Quaternion.identity);
					heroIcon.transform.parent = this.gameObject.transform;
					heroIcon.transform.localPosition = new Vector3(-48.0f, 80.0f, spriteTransform.position.z - 1.0f);

					return 1;
				}
				//Else - unload the current hero and load the new one
				else
				{
					if(RemoveHeroFromTower() == 1){
						towerHero = hero;
						towerHero.ownerTower = this;
						UpdateHeroBonus(hero);

						towerHero.roundOfLoading = mainMapController.enemiesController.currWave;
						hero.loadedInTower = true;
						heroIcon = Instantiate(heroIconLoad, Vector3.zero, Quaternion.identity);
						heroIcon.transform.parent = this.gameObject.transform;
						heroIcon.transform.localPosition = new Vector3(-48.0f, 80.0f, spriteTransform.position.z - 1.0f);

						return 1;
					}
					else{
						return 5;
					}

				}

			}

			return compatibleTower;
		}

		return 6;
	}

	public bool CheckHeroTowerType(char heroType)
	{
		switch(heroType){
			case 'B':
				return true;
			case 'I':
				if(towerType == 'I' || towerType == 'A'){
					return true;
				}
				else{
					return false;
				}
			case 'A':
				if(towerType == 'A'){
					return true;
				}
				else{
					return false;
				}
		}
		return false;
	}

	/// <summary>
	/// Replaces, not adds, all hero modifiers, then rescales the range so heroRangeMod takes
	/// effect.
	/// </summary>
	public void UpdateHeroBonus(Hero hero){
		heroDamageMod = hero.damageMod;
		heroRangeMod = hero.rangeMod;
		heroFirerateMod = hero.fireRateMod;
		heroDamageBonus = hero.damageBonus;
		heroGoldReduction = hero.goldReduction;
		heroWoodReduction = hero.woodReduction;
		heroStoneReduction = hero.stoneReduction;
		heroIronReduction = hero.ironReduction;

		UpdateRangeAndCollider();
	}

	/// <summary>
	/// Returns 0 with no hero, 2 while the wait has not passed, and 1 when removed. A hero loaded
	/// in wave 3 with wavesBetweenMovingFromTower 2 can leave from wave 5; selling skips the wait.
	/// </summary>
	public int RemoveHeroFromTower()
	{
		if(towerHero != null){
			if((mainMapController.enemiesController.currWave - towerHero.roundOfLoading) >= towerHero.wavesBetweenMovingFromTower || selling)
			{
				// Type-1 heroes are fully detached and their icon destroyed. Other types only lose
				// their bonuses and the tower's reference, keeping their own ownerTower and
				// loadedInTower values.
				if(towerHero.heroType == 1){
					RemoveHeroBonus(towerHero);
					towerHero.loadedInTower = false;
					towerHero.ownerTower = null;
					towerHero = null;
					Destroy(heroIcon);
					return 1;
				}
				else{
					RemoveHeroBonus(towerHero);
					towerHero = null;
					return 1;
				}
				
			}
			return 2;
		}
		return 0;
	}

	/// <summary>
	/// Sets every hero modifier to zero; the hero argument is not read. The range sprite and
	/// collider keep their scale until a later call rescales them.
	/// </summary>
	public void RemoveHeroBonus(Hero hero){
		heroDamageMod = 0f;
		heroRangeMod = 0f;
		heroFirerateMod = 0f;
		heroDamageBonus = 0f;
		heroGoldReduction = 0f;
		heroWoodReduction = 0f;
		heroStoneReduction = 0f;
		heroIronReduction = 0f;
	}
}
