using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MapManager : MonoBehaviour {
	// ---------------------------------------MAIN DATA---------------------------------
	public int mapLevel;

	// check if the game is paused
	public bool isPaused = false;
    // check if the player is in the GUI
	public bool isInGUI = false;
	public bool isPseudoRandom;

	// variables for building placement
	public GameObject towerMenu;

	//Controllers
	public EnemiesManager enemiesController;
	public MouseManager mouseController;
	public SelectionManager selectionController;
	public BaseEnemy selectedEnemy;
	public SoundsManager soundController;

	// used to check what I am building
	public bool buildingTower = false;
	public bool buildingResources = false;
	// an instance of the GridManager class
	public GridManager gridController;
	// bidimensional array the represent the map grid
	public int[,] grid;
	// Renderer to show/hide the map grid
	public Renderer gridRenderer;
	private float timeBetweenWaves = 0;
	private int bonusToSkipWaves = 0;
	public int gameRound;
	public int scoutTowersInMap;
	public List<int[]> lumberJackBuilding;
	public List<int[]> ironMineQuarryBuilding;

	public Dictionary<string, float> towersTypesInMapMod;

	private Dictionary<string, Unit> unitStats;
	public Dictionary<string, Tower> towerStats;
	public Dictionary<string, List<int>> towerCosts;
	public Dictionary<string, Dictionary<char, List<List<int>>>> upgradesCosts;
	public Dictionary<string, List<List<int>>> resourcesBuildingsCosts;
	public Dictionary<string, List<int>> resourcesBuildingsSizes;

	public bool mapStarted;
	public bool mapEnded;

	public int diffLevel = 1;

	// Resource variables
	public int gold;
	public int wood;
	public int stone;
	public int iron;
	public int experience;
	public int totalKills;
	public int totalEnemies;
	public int castleHealth;
	public int currentCastleHealth;

	// strings for the UI
	public string goldLabel;
	public string goldCostLabel;
	public string woodLabel;
	public string woodCostLabel;
	public string stoneLabel;
	public string stoneCostLabel;
	public string ironLabel;
	public string ironCostLabel;
	public string expLabel;
	public string healthLabel;

	public bool showHealthBars = true;

	public List<TowerManager> towersInMap;
	public TowerManager selectedTower;
    public ConstructionSiteManager selectedConstructionSite;

	public bool showOnlySelectedArea;

	// --------------------SPECIAL ABILITIES DATA---------------------
	public Dictionary<char, List<Ability>> specialAbilitiesDesc;
	public Dictionary<char, int> abilitiesLevels;
	public Dictionary<string, List<char>> abilitiesPerTowerType;
	public Dictionary<char, string> abilitiesNames;

	public float arrowSize;

	public bool ThorMode = false;

	// INCUBATOR RELATED DATA
	public Dictionary<int, Hero> availableMapHeroes;
    public Dictionary<int, Hero> hiredMapHeroes;
	public Dictionary<int, Hero> availableCampaignHeroes;

	// ---------------------------------------TAVERN DATA---------------------------------
	// check if the player has clicked on the tavern
	public bool tavernExists;
	public bool tavernSelected;
	// should maintain the gui open if the mouse passes on other objects
	public Tavern tavernController;
	// variable to determine if the player is hiring
	public bool hiringSoldier;
	public string tempSoldierName;

    //-----------------------------------------RESOURCES PRODUCTION DATA-----------------------------------------
    // variables to show the status of resources underlying update process
    public bool resourcesUpdateActive;

    public bool lumberjackBuilt;
	public int lumberjackLevel;

	public bool ironmineBuilt;
	public int ironmineLevel;

	public bool quarryBuilt;
	public int quarryLevel;

	public bool barracksBuilt;
	public int barracksLevel;

	public string resBuildingInConstruction;

	// -----------------------------------------RESOURCES BUILDINGS - BUILDING DATA-----------------------------------------
	public ResourceBuildingManager selectedResourcesBuilding;
	// data to manage wood regular gift
	public float woodTimer;
	public float woodSubtimer;
	public float woodAmount;
	public float woodBonus;
	public float woodMapBonus;
	public float logCampBonusMod;
	public float logCampMapBonusMod;

	// data to manage stone regular gift
	public float stoneTimer;
	public float stoneSubtimer;
	public float stoneAmount;
	public float stoneBonus;
	public float stoneMapBonus;
	public float quarryBonusMod;
	public float quarryMapBonusMod;

	// data to manage iron regular gift
	public float ironTimer;
	public float ironSubtimer;
	public float ironAmount;
	public float ironBonus;
	public float ironMapBonus;
	public float mineBonusMod;
	public float mineMapBonusMod;

	// Soldier stats dictionary
	public Dictionary<string, Soldier> soldierStats;

	//------------------------------------------BUILDING LOGIC RELATED DATA------------------------------------------
	// reference to the pathfinder
	public AStarManager pathfinderManager;

	// beginning of the paths
	private int[] startBuilders;

	// Values relative to walkable terrain
	private List<int> terrOk;

	// -----------------------------------BUILDERS DATA-----------------------------------
	public int freeBuilders;
	public float buildersRespawnTime;
	public int currBuilder = 0;
	public int allBuilders;
	public int[] BuilderStart;

	public ConstructionSiteManager selectedSite;

	public Dictionary<int, BuilderRespawnTimer> buildersRespawnTimers;

	public List<ConstructionSiteManager> sitesQueues;
    public bool hasBuildersTent;
    public CellGrid tentStartingPoint;

    PathsShower pS;

	public bool showTowersArea;

	// placeholder object for placing buildings on the map
	public GameObject towerPlaceHolder;
	public GameObject resBuildingPlaceHolder;
    public GameObject areaPlaceHolder;
    public GameObject gridTowerHolder;
	public string tempTowerName;

	public int[,] placement;

    public GameObject site;

    // managing player experience

    // calculate player score result
    public int CalculateTotalScore()
    {
        float t1;
        float t2;

        // A destroyed castle still counts 0.1 rather than 0, so the score keeps a share of the
        // experience.
        if(currentCastleHealth > 0)
        {
            // castleHealth is set above zero in InitMap, so this division only runs with a
            // positive divisor.
            t1 = (float)currentCastleHealth / castleHealth;
        }
        else
        {
            t1 = 0.1f;
        }

        // Guards against dividing by zero when no enemies were counted. No kills also falls to
        // 0.1.
        if(totalKills == 0 || totalEnemies == 0)
        {
            t2 = 0.1f;
        }
        else
        {
            t2 = (float)totalKills / totalEnemies;
        }

        // Score is experience times the sum of two ratios. For example, experience 1000, castle
        // 80/100 (0.8) and kills 45/50 (0.9) give 1700, and difficulty 2 doubles that to 3400.
        float result = experience * (t1 + t2);

        // Difficulty 0 scales by 0.75 and truncates, 1 keeps the value, 2 doubles it, and any
        // higher level triples it.
        switch(diffLevel)
        {
            case 0: return (int)(result * 0.75f);
            case 1: return (int)result;
            case 2: return (int)(result * 2);
            default: return (int)(result * 3);
        }
    }

	// Use this for initialization
	void Awake () {
		// The pseudo-random default and difficulty 1 hold unless a persistent player manager
		// supplies other values.
		isPseudoRandom = true;
		pS = gameObject.GetComponent<PathsShower>();

		// We receive the diffLevel from the TempPlayerManager class, which belongs to the Persistent object
		if(TempPlayerManager.tPM != null)
		{
			diffLevel = TempPlayerManager.tPM.diffLevel;
			isPseudoRandom = TempPlayerManager.tPM.pseudoRandom;
		}



		// initialize the map
		InitMap(diffLevel, isPseudoRandom);
	}

	// Level 1 regular map initialization
	void initBaseMap()
	{
		// Initially set the mods to 1
		towersTypesInMapMod = new Dictionary<string, float>();
		towersTypesInMapMod.Add("Guards Tower", 1);
		towersTypesInMapMod.Add("Catapult", 1);
		towersTypesInMapMod.Add("Scouts", 1);

		// get the instance of the SelectionManager
		selectionController = GameObject.Find("SelectionManager").GetComponent<SelectionManager>();

        gridController = gameObject.AddComponent<GridManager>();
		// grid refers to the grid controller's array, so cell changes made there show here.
		grid = gridController.grid;
        gridController.BuildMineQuarryCells();

		// initialize the dictionary/list needed and read from resource directory
		unitStats = new Dictionary<string, Unit>();
		towerStats = new Dictionary<string, Tower>();
		towerCosts = new Dictionary<string, List<int>>();
		upgradesCosts = new Dictionary<string, Dictionary<char, List<List<int>>>>();
		resourcesBuildingsCosts = new Dictionary<string, List<List<int>>>();
		resourcesBuildingsSizes = new Dictionary<string, List<int>>();
		specialAbilitiesDesc = new Dictionary<char, List<Ability>>();
		abilitiesLevels = new Dictionary<char, int>();
		abilitiesLevels.Add('A', 0);
		abilitiesLevels.Add('B', 0);
		abilitiesLevels.Add('C', 0);
		abilitiesLevels.Add('D', 0);
		abilitiesLevels.Add('E', 0);
		abilitiesLevels.Add('F', 0);
		abilitiesLevels.Add('G', 0);
		abilitiesLevels.Add('H', 0);
		abilitiesLevels.Add('I', 0);
		abilitiesLevels.Add('J', 0);
		abilitiesLevels.Add('K', 0);
		abilitiesLevels.Add('L', 0);

		abilitiesPerTowerType = new Dictionary<string, List<char>>();
		abilitiesNames = new Dictionary<char, string>();
		abilitiesNames.Add('A', "Critical");
		abilitiesNames.Add('B', "Caltrops");
		abilitiesNames.Add('C', "Nets");
		abilitiesNames.Add('D', "Hunter");
		abilitiesNames.Add('E', "Harpoon");
		abilitiesNames.Add('F', "Barrage Fire");
		abilitiesNames.Add('G', "Cloud of Smoke");
		abilitiesNames.Add('H', "Boiling Oil");
		abilitiesNames.Add('I', "Poison Arrows");
		abilitiesNames.Add('J', "Flaming Arrows");
		abilitiesNames.Add('K', "Dog Kennels");
		abilitiesNames.Add('L', "Iron Discipline");

		soldierStats = new Dictionary<string, Soldier>();

		// read from file
		LoadTowers("TowerStats");
		LoadSpecialAbilities("SpecialTowersAbilities");
		LoadSoldierStats("SoldiersStats");

		// calculate towers relative cost
		initTowerCosts();

		// load towers and buildings upgrade costs and buildings cost
		LoadUpgradeCosts("UpgradesCosts");
		LoadBuildingsCosts("ResourcesCampsCosts");

		// only show the area of influence of the selected tower
		showOnlySelectedArea = true;

		// set general arrow size
		arrowSize = 1.5f;

		availableMapHeroes = new Dictionary<int, Hero>();
		hiredMapHeroes = new Dictionary<int, Hero>();
		availableCampaignHeroes = new Dictionary<int, Hero>();

		lumberJackBuilding = new List<int[]>();
        ironMineQuarryBuilding = new List<int[]>();

        soundController = gameObject.AddComponent<SoundsManager>();

        // grid renderer get the SpriteRenderer referenced in the main Map scene
        gridRenderer = GameObject.Find ("GridMap").GetComponent<SpriteRenderer>().GetComponent<Renderer>();

        // Initialize the EnemiesController
		enemiesController = GameObject.Find("EnemiesManager").GetComponent<EnemiesManager>();
		// The enemy system is started last, once difficulty, randomness and this manager are all
		// set.
		enemiesController.InitEnemiesSystem(diffLevel, isPseudoRandom, this, pS);
	}

	// Getter
	public int getDifficultLevel()
	{
		return diffLevel;
	}

	// Function to check if player can use an ability given its gold requirement
	public bool CheckAbilityCost(char ability) {
		// Only the first level's gold cost is checked. The loader gives all three levels of an
		// ability the same gold cost.
		if (specialAbilitiesDesc [ability] [0].goldCost <= gold) {
			return true;
		}

		return false;
	}

	// initialize the tower cost dictionaries
	void initTowerCosts()
	{
		// Must run after LoadTowers, because it copies each tower's gold, wood, stone and iron
		// cost into a list in that order.
		foreach (Tower tow in towerStats.Values) {
			List<int> newList = new List<int>();
			newList.Add(tow.gold);
			newList.Add(tow.wood);
			newList.Add(tow.stone);
			newList.Add(tow.iron);
			towerCosts.Add(tow.name, newList);
		}
	}

	// Function to pause the map
	public void Pause()
	{
        // Pause and UnPause only toggle on a real state change, so towers are told to change speed
        // once per transition.
        if (!isPaused) {
            isPaused = true;
            changeSpeedTowers();
        }
	}

	public void UnPause()
	{
        // Unpausing is refused while the player is in the GUI, so a menu keeps the game paused.
        if (!isInGUI && isPaused) {
            isPaused = false;
            changeSpeedTowers();
        }
	}

	// function to initialize the base values of the map
	void InitMap(int diffLevel, bool wavePseudoRandom)
	{
		// initBaseMap has to run first, because it builds the stat tables and controllers that the
		// rest of InitMap and the build methods depend on.
		initBaseMap();

		// get all the towers
		towersInMap = new List<TowerManager>();
		// Towers already placed in the scene are found by their "Tower" tag and joined to the
		// managed list.
		GameObject[] objectsInMap = GameObject.FindGameObjectsWithTag("Tower");
		foreach(GameObject obj in objectsInMap)
		{
			towersInMap.Add(obj.GetComponent<TowerManager>());
		}

		// set the initial values based on the diffLevel
		switch(diffLevel)
		{
		// Difficulty 0 gives the most starting resources and castle health, and 1 gives fewer.
		// Every other level gets the lowest values.
		case 0:
			gold = 300;
			wood = stone = iron = 180;
			castleHealth = currentCastleHealth = 150;
			break;
		case 1:
			gold = 200;
			wood = stone = iron = 120;
			castleHealth = currentCastleHealth = 100;
			break;
		default:
			gold = 170;
			wood = stone = iron = 100;
			castleHealth = currentCastleHealth = 80;
			break;
		}


		// Each resource pays out 5 about every 4 seconds at the start. Map bonuses start at 0 and
		// multipliers at 1.
		woodTimer = 4;
		woodSubtimer = woodTimer;
		woodBonus = 1;
		woodMapBonus = 0;
		logCampBonusMod = 1;
		logCampMapBonusMod = 0;

		stoneTimer = 4;
		stoneSubtimer = stoneTimer;
		stoneBonus = 1;
		stoneMapBonus = 0;
		quarryBonusMod = 1;
		quarryMapBonusMod = 0;

		ironTimer = 4;
		ironSubtimer = ironTimer;
		ironBonus = 1;
		ironMapBonus = 0;
        mineBonusMod = 1;
		mineMapBonusMod = 0;

		woodAmount = 5;
		stoneAmount = 5;
		ironAmount = 5;

		buildersRespawnTimers = new Dictionary<int, BuilderRespawnTimer>();

		sitesQueues = new List<ConstructionSiteManager>();

		buildersRespawnTime = 5;
		// Two builders are available at the start and all of them are free.
		freeBuilders = 2;
		currBuilder = 0;
		allBuilders = 2;

    }

    // Use this for initialization
    void Start () {
        
        // Runs after Awake, so InitMap has finished. Builders start from the castle pathfinder's
        // grid cell.
        pathfinderManager = (AStarManager) GameObject.Find("Castle").GetComponentInChildren(typeof(AStarManager));

        // builders start position
        startBuilders = new int[2];
        startBuilders[0] = pathfinderManager.gridPos[0];
        startBuilders[1] = pathfinderManager.gridPos[1];

        terrOk = new List<int>();
		// Grid values 0, 1 and 4 count as walkable terrain here.
		terrOk.Add(0);
		terrOk.Add(1);
        terrOk.Add(4);
    }

	//----------------------------------------------------------------------------------------
	//---------------------------RESOURCES UPDATE METHODS-------------------------------------
	//----------------------------------------------------------------------------------------

	public void ResourcesUpdate()
	{
		WoodUpdate ();
		StoneUpdate ();
		IronUpdate ();
	}

	// function that updates every timer around values of 'woodAmount' and set amount of 'wood' variable accordingly
	public void WoodUpdate()
	{
		// Each call either counts down by one fixed step or, once the timer is at or below zero,
		// resets it and pays out. The payout step itself does not count down, so one period is the
		// timer plus one step. For example, an amount of 5 with a bonus of 1 gives +5 wood about
		// every 4 seconds.
		if (woodSubtimer <= 0) {
			woodSubtimer = woodTimer;
			// The product is truncated to an int. For example, 5 × (1 + 0.25) = 6.25 adds 6.
			wood += (int) (woodAmount * (woodBonus + woodMapBonus));
		} else {
			// Uses fixedDeltaTime, so these updates are meant to be driven from the fixed-rate
			// loop.
			woodSubtimer -= Time.fixedDeltaTime;
		}
	}

	// function that updates every timer around values of 'stoneAmount' and set amount of 'stone' variable accordingly
	public void StoneUpdate()
	{
		if (stoneSubtimer <= 0) {
			stoneSubtimer = stoneTimer;
			stone += (int) (stoneAmount * (stoneBonus + stoneMapBonus));
		} else {
			stoneSubtimer -= Time.fixedDeltaTime;
		}
	}

	// function that updates every timer around values of 'ironAmount' and set amount of 'iron' variable accordingly
	public void IronUpdate()
	{
		if (ironSubtimer <= 0) {
			ironSubtimer = ironTimer;
			iron += (int) (ironAmount * (ironBonus + ironMapBonus));
		} else {
			ironSubtimer -= Time.fixedDeltaTime;
		}
	}


	//----------------------------------------------------------------------------------------
	//---------------------------VISUALIZATION METHODS (TOWERS RANGE AREA)------------------------------------------
	//----------------------------------------------------------------------------------------

	public void ToggleTowersAreaVisualization()
	{
		foreach(TowerManager tower in towersInMap)
		{
			tower.toggleAreaVisualization();
		}
	}

	public void hideAllAreas()
	{
		showTowersArea = false;

		foreach(TowerManager tower in towersInMap)
		{
			tower.hideAreaVisualization();
		}
	}

	public void showAllAreas()
	{
		showTowersArea = true;
		foreach(TowerManager tower in towersInMap)
		{
			tower.showAreaVisualization();
		}
	}

	public void changeSpeedTowers() {
		foreach (TowerManager tower in towersInMap) {
			tower.ChangeSpeed();
		}
	}

	//----------------------------------------------------------------------------------------
	//---------------------------TOWERS LOADING AND BUILDING METHODS-----------------------------
	//----------------------------------------------------------------------------------------

    // Reading from the main text file with towers data
	private bool LoadTowers(string fileName)
	{
		TextAsset assetFile = (TextAsset) Resources.Load ("Buildings/" + fileName, typeof(TextAsset));
		string[] lines;

		// Lines are split on '\n' only. Empty lines, such as the one after a final newline, and
		// lines starting with '#' are skipped.
		lines = assetFile.text.Split("\n"[0]);
		foreach (string line in lines)
		{
			if(line.Length > 0 && line[0] != '#')
			{
				ReadTowerStats(line);
			}
		}

		return true;
	}

    // Function to read a line of the towers file
	private void ReadTowerStats(string line)
	{
		string[] data = line.Split('|');
		if (data.Length > 0)
		{
			// A tower line must have at least 13 '|' fields: a name, then numeric, char, bool and
			// string values in the order this constructor takes them.
			Tower currentTower = new Tower(data[0], int.Parse(data[1]), float.Parse(data[2]), float.Parse(data[3]), int.Parse(data[4]), int.Parse(data[5]), int.Parse(data[6]), int.Parse(data[7]), int.Parse(data[8]), char.Parse(data[9]), bool.Parse(data[10]), data[11], char.Parse(data[12]));
			// Dictionary.Add throws if two lines use the same tower name.
			towerStats.Add(data[0], currentTower);
		}
	}

	// Function to load towers upgrades cost from text file
	private bool LoadUpgradeCosts(string fileName)
	{
		TextAsset assetFile = (TextAsset) Resources.Load ("Buildings/" + fileName, typeof(TextAsset));
		string[] lines;

		lines = assetFile.text.Split("\n"[0]);
		foreach (string line in lines)
		{
			if(line.Length > 0 && line[0] != '#')
			{
				ReadUpgradeCosts(line);
			}
		}

		return true;
	}

	// Function to read a line of the upgrade costs file
	private void ReadUpgradeCosts(string line)
	{
		string[] data = line.Split('|');
		if (data.Length > 0)
		{
			// Order to read : name | category | gold | wood | stone | iron | exp
			string name;
			char category;
			List<List<int>> allUpgradesCost = new List<List<int>>();
			name = data[0];
			category = char.Parse(data[1]);
			string[] goldR = data[2].Split ('-');
			string[] woodR = data[3].Split ('-');
			string[] stoneR = data[4].Split ('-');
			string[] ironR = data[5].Split ('-');
			string[] expActual = data [6].Split ('-');
			List<int> goldCost = new List<int> ();
			List<int> woodCost = new List<int> ();
			List<int> stoneCost = new List<int> ();
			List<int> ironCost = new List<int> ();
			List<int> expCost = new List<int> ();
			// Every cost field must hold at least five '-' separated integers, one per upgrade
			// level (a tower has up to five). Fewer throws, and extra values are ignored.
			for (int i = 0; i < 5; ++i) {
				goldCost.Add (int.Parse (goldR [i]));
				woodCost.Add (int.Parse (woodR [i]));
				stoneCost.Add (int.Parse (stoneR [i]));
				ironCost.Add (int.Parse (ironR [i]));
				expCost.Add (int.Parse (expActual [i]));
			}
			// The stored lists are ordered by level, as the readers take costs[level][resource]:
			// each one holds that level's gold, wood, stone, iron, then experience.
			for (int i = 0; i < 5; ++i) {
				allUpgradesCost.Add (new List<int> { goldCost [i], woodCost [i], stoneCost [i], ironCost [i], expCost [i] });
			}

			// Add costs for a specific upgrade to dict with costs of all upgrades of the tower with that name
			if (upgradesCosts.ContainsKey (name)) { // if tower already exists
				// Add the new upgrade cost of that tower's category to old dict
				upgradesCosts[name].Add(category, allUpgradesCost);
			} else { // if it is not there already
				// Create the tower name dict & add to main upcost dictionary
				Dictionary<char, List<List<int>>> orderedUpgrades = new Dictionary<char, List<List<int>>>();
				orderedUpgrades.Add (category, allUpgradesCost);
				upgradesCosts.Add(name, orderedUpgrades);
			}

		}
	}


	// Function to manage respawn times
	public void UpdateBuilderRespawnTimers()
	{
		// Every timer that reports a finished respawn adds one free builder. Timers that are not
		// respawning are skipped.
		foreach (KeyValuePair<int, BuilderRespawnTimer> t in buildersRespawnTimers) {
			if (t.Value.respawning) {
				if (t.Value.UpdateTimer ()) {
					freeBuilders++;
					Debug.Log ("Respawned");
				}
			}
		}
	}

	void FixedUpdate() {
		// Labels are refreshed before the pause check, so cost labels still update while the game
		// is paused or ended.
		updateGUIData ();
		if (!isPaused && !mapEnded)
        {
			// update respawn builders timers!
			UpdateBuilderRespawnTimers();

			// check if there are more construction sites to build and if there are enough builders to build it
			if (sitesQueues.Count > 0 && freeBuilders > 0)
            {
                // A site with path number 0 sends its builder from the castle start cell. Any
                // other path number sends it from the builders tent.
                if(sitesQueues[0].pathNumber == 0)
                {
                    pathfinderManager.GenerateBuilder(startBuilders, sitesQueues[0].coords, sitesQueues[0].pathToSite, sitesQueues[0]);
                }
                else
                {
                    // The tent cell stores X and Y, but the pathfinder takes [row, column]. That
                    // is why Y goes first.
                    int[] tentStart = new int[2];
                    tentStart[0] = tentStartingPoint.Y;
                    tentStart[1] = tentStartingPoint.X;
                    pathfinderManager.GenerateBuilder(tentStart, sitesQueues[0].coords, sitesQueues[0].pathToSite, sitesQueues[0]);
                }
                

				// remove from queue
				sitesQueues.RemoveAt (0);
			}
		}
	}

	//--------------------------------------------------------------------------------------
	//---------------------------BUILDINGS AND CELLS METHODS-----------------------------
	//--------------------------------------------------------------------------------------
	public List<int[]> generatePlacement(int[] gridIndex)
	{
		List<int[]> occupiedCells = new List<int[]>();

        // A fixed footprint of 4 rows (y = -2..1) by 3 columns (x = -1..1), which is 12 cells
        // around the anchor. Index 0 is the row and index 1 the column.
        for (int y = -2; y < 2; ++y)
        {
            for(int x = -1; x < 2; ++x)
            {
                int[] occCell = new int[2];
                occCell[0] = gridIndex[0] + y;
                occCell[1] = gridIndex[1] + x;
                occupiedCells.Add(occCell);
            }
        }

		return occupiedCells;
	}

    public List<int[]> generateFlexiblePlacement(int[] gridIndex, int width, int height)
    {
        List<int[]> occupiedCells = new List<int[]>();
        int[] occCell;

        int evenWidthLeft;
        int evenWidthRight;
        int evenHeightUp;
        int evenHeightDown;

        // Works out how many cells lie on each side of the anchor. An odd size is split evenly. An
        // even size puts one more cell on the negative side. For example, width 4 spans j = -2..1
        // and width 3 spans j = -1..1.
        int wEven = width % 2;
        int hEven = height % 2;

        // parameters needed to correctly position the cells from which a tower acquires its power
        if (wEven == 0) // if width is even
        {
            evenWidthLeft = width / 2 - 1;
            evenWidthRight = width / 2;
        }
        else
        {
            evenWidthLeft = width / 2;
            evenWidthRight = width / 2;
        }

        if (hEven == 0) // if height is even
        {
            evenHeightUp = height / 2 - 1;
            evenHeightDown = height / 2;
        }
        else
        {
            evenHeightUp = height / 2;
            evenHeightDown = height / 2;
        }

        // Rows run from -evenHeightDown to +evenHeightUp and columns from -evenWidthRight to
        // +evenWidthLeft, so exactly height × width cells are returned.
        for (int i = -evenHeightDown; i <= evenHeightUp; ++i) // i iterator heigth placement
        {
            for (int j = -evenWidthRight; j <= evenWidthLeft; ++j) // j iterator width placement
            {
                occCell = new int[2];
                occCell[0] = gridIndex[0] + i;
                occCell[1] = gridIndex[1] + j;
                occupiedCells.Add(occCell);
            }
        }
        return occupiedCells;
    }

	public bool checkPlacement(List<int[]> occupiedCells) {
		foreach (int[] cell in occupiedCells) {
            // check that we are not out of the grid boundaries
            if (cell[0] < 0 || cell[0] > 63 || cell[1] < 0 || cell[1] > 63) {
                return false;
            }
            // check that terrain is appropriate to build (by formula of occupied cells if build is >= 2)
            if (gridController.grid[cell[0], cell[1]] != 1) {         
                return false;
			}
        }

		return true;
	}

    // check terrain and resources building lists for valid placement for resources buildings
    public bool checkPlacementResources(List<int[]> occupiedCells)
    {
        foreach (int[] cell in occupiedCells)
        {
            // check that we are not out of the grid boundaries
            if (cell[0] < 0 || cell[0] > 63 || cell[1] < 0 || cell[1] > 63)
            {
                return false;
            }
            // check that terrain is appropriate to build lumberjack
            if(resBuildingInConstruction == "Lumberjack")
            {
                if (CheckResListContains(cell) == false)
                {
                    return false;
                }
            }

            // check that terrain is appropriate to build mine or quarry
            if(resBuildingInConstruction == "Iron Mine" || resBuildingInConstruction == "Quarry")
            {
                if (CheckMineQuarryListContains(cell) == false)
                {
                    return false;
                }
            }

            // check if terrain is free to be built for barracks or builders tent
            if(resBuildingInConstruction == "Barracks" || resBuildingInConstruction == "Builders Tent")
            {
                if (gridController.grid[cell[0], cell[1]] != 1)
                {
                    return false;
                }
            }
        }

        return true;
    }

    //check if list of lumberjack buildable cells contains element given
    public bool CheckResListContains(int[] newElement)
    {
        foreach(int[] el in lumberJackBuilding)
        {
            if(el[0] == newElement[0] && el[1] == newElement[1])
            {
                return true;
            }
        }

        return false;
    }

    //check if list of iron mine or quarry buildable cells contains element given
    public bool CheckMineQuarryListContains(int[] newElement)
    {
        foreach(int[] el in gridController.mineQuarryCells)
        {
            if(el[0] == newElement[0] && el[1] == newElement[1])
            {
                return true;
            }
        }

        return false;
    }

    // method that enable changing mouse pointer sprite for towers and shows placeholder for the construction
    public void InitResourcesBuilding(string name)
    {
        // set the name of the building currently in construction
        resBuildingInConstruction = name;
        // show the map grid for selecting an available position
        gridController.DrawGridResourcesPositionLand(name);
        gridRenderer.enabled = true;

        // change the player cursor with the specific resource building
        GameObject loadRes = (GameObject)Resources.Load("Buildings/" + name + "_Sprite");
        // The placeholder starts at the mouse's world position plus a fixed offset, with its alpha
        // set to 0.6 for a preview look.
        resBuildingPlaceHolder = Instantiate(loadRes, new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x + 9 , Camera.main.ScreenToWorldPoint(Input.mousePosition).y), Quaternion.identity);
        resBuildingPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.6f);
        buildingResources = true;

        // set the costs strings
        setResBuildingCostLabels(name);

    }

    // method that enable changing mouse pointer sprite for towers and shows a placeholder for the construction
    // also shows the area of effect for the new tower
    public void InitTowerBuilding(string name)
	{
        // show the map grid for selecting an available position
		gridController.DrawGridPositionsLand();
		gridRenderer.enabled = true;
		string file;
		file = name;
		tempTowerName = name;

		GameObject loadSprite = (GameObject)Resources.Load("Buildings/TowerSprites/" + file + "_Sprite");
		towerPlaceHolder = Instantiate(loadSprite, new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x + 31, Camera.main.ScreenToWorldPoint(Input.mousePosition).y + 24), Quaternion.identity);
		towerPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.6f);

		// effect area & placeholder
		GameObject loadEffectArea = (GameObject)Resources.Load("Buildings/AreaEffect");
		areaPlaceHolder = Instantiate(loadEffectArea, towerPlaceHolder.transform.position, Quaternion.identity);

        GameObject loadGridBasement;

        // The catapult and the guards tower get their own base sprite. Every other tower uses the
        // small one.
        if (name == "Catapult")
        {
            loadGridBasement = (GameObject)Resources.Load("Buildings/TestBasementLarger");
        }
        else if(name == "Guards Tower")
        {
            loadGridBasement = (GameObject)Resources.Load("Buildings/TestBasement");
        }
        else
        {
            loadGridBasement = (GameObject)Resources.Load("Buildings/SmallBasement");
        }

        gridTowerHolder = Instantiate(loadGridBasement, towerPlaceHolder.transform.position, Quaternion.identity);
        gridTowerHolder.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.6f);

        areaPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.6f);
		// The area sprite's scale is multiplied by the tower range, so the prefab's own scale is
		// the unit radius.
		areaPlaceHolder.transform.localScale *= towerStats[name].range;
		buildingTower = true;

		// set the costs strings
		setCostLabels(name);
	}

	// method that actually builds a resource building in the map
	public bool BuildResBuilding(string name, float x, float y, List<int[]> occupiedCells)
	{
        // The building is created before the cost check and destroyed again if resources are
        // short, so a failed attempt leaves nothing behind.
        GameObject res = (GameObject)Resources.Load("Buildings/" + name + "");
        GameObject newRes = Instantiate(res, new Vector2(x, y), Quaternion.identity);

        // check resources
        if (CheckResourcesResBuilding(name))
        {
            // Resources are subtracted only after CheckResourcesResBuilding has passed for the
            // same name and level. A name outside this switch costs nothing.
            switch (name)
            {
                case "Lumberjack":
                    gold -= resourcesBuildingsCosts[name][lumberjackLevel][0];
                    wood -= resourcesBuildingsCosts[name][lumberjackLevel][1];
                    stone -= resourcesBuildingsCosts[name][lumberjackLevel][2];
                    iron -= resourcesBuildingsCosts[name][lumberjackLevel][3];
                    break;

                case "Quarry":
                    gold -= resourcesBuildingsCosts[name][quarryLevel][0];
                    wood -= resourcesBuildingsCosts[name][quarryLevel][1];
                    stone -= resourcesBuildingsCosts[name][quarryLevel][2];
                    iron -= resourcesBuildingsCosts[name][quarryLevel][3];
                    break;

                case "Iron Mine":
                    gold -= resourcesBuildingsCosts[name][ironmineLevel][0];
                    wood -= resourcesBuildingsCosts[name][ironmineLevel][1];
                    stone -= resourcesBuildingsCosts[name][ironmineLevel][2];
                    iron -= resourcesBuildingsCosts[name][ironmineLevel][3];
                    break;

                case "Barracks":
                    gold -= resourcesBuildingsCosts[name][barracksLevel][0];
                    wood -= resourcesBuildingsCosts[name][barracksLevel][1];
                    stone -= resourcesBuildingsCosts[name][barracksLevel][2];
                    iron -= resourcesBuildingsCosts[name][barracksLevel][3];
                    break;

                case "Builders Tent":
                    // The builders tent always uses level 0 costs, unlike the other buildings,
                    // which use their current level.
                    gold -= resourcesBuildingsCosts[name][0][0];
                    wood -= resourcesBuildingsCosts[name][0][1];
                    stone -= resourcesBuildingsCosts[name][0][2];
                    iron -= resourcesBuildingsCosts[name][0][3];
                    break;

                default:
                    break;
            }

            // pass current occupied cells to the resources building object
            newRes.GetComponent<ResourceBuildingManager>().InitOccupiedCells(occupiedCells);

            // hide the grid
            gridController.HideGridPositions();
            gridRenderer.enabled = false;

            // destroy the building placeholder
            Destroy(resBuildingPlaceHolder);
            buildingResources = false;
            resetCostLabels();
            return true;
        }
        else
        {
            Destroy(newRes);
            resetCostLabels();
            return false;
        }
    }

    // Check all the values for a resources building
    public bool CheckResourcesResBuilding(string name)
    {
        // Each resource is compared against the cost at the building's current level. An unknown
        // name passes.
        switch (name)
        {
            case "Lumberjack":
                if (gold < resourcesBuildingsCosts[name][lumberjackLevel][0])
                {
                    return false;
                }
                if (wood < resourcesBuildingsCosts[name][lumberjackLevel][1])
                {
                    return false;
                }
                if (stone < resourcesBuildingsCosts[name][lumberjackLevel][2])
                {
                    return false;
                }
                if (iron < resourcesBuildingsCosts[name][lumberjackLevel][3])
                {
                    return false;
                }
                break;
            case "Quarry":
                if (gold < resourcesBuildingsCosts[name][quarryLevel][0])
                {
                    return false;
                }
                if (wood < resourcesBuildingsCosts[name][quarryLevel][1])
                {
                    return false;
                }
                if (stone < resourcesBuildingsCosts[name][quarryLevel][2])
                {
                    return false;
                }
                if (iron < resourcesBuildingsCosts[name][quarryLevel][3])
                {
                    return false;
                }
                break;
            case "Iron Mine":
                if (gold < resourcesBuildingsCosts[name][ironmineLevel][0])
                {
                    return false;
                }
                if (wood < resourcesBuildingsCosts[name][ironmineLevel][1])
                {
                    return false;
                }
                if (stone < resourcesBuildingsCosts[name][ironmineLevel][2])
                {
                    return false;
                }
                if (iron < resourcesBuildingsCosts[name][ironmineLevel][3])
                {
                    return false;
                }
                break;
            case "Barracks":
                if (gold < resourcesBuildingsCosts[name][barracksLevel][0])
                {
                    return false;
                }
                if (wood < resourcesBuildingsCosts[name][barracksLevel][1])
                {
                    return false;
                }
                if (stone < resourcesBuildingsCosts[name][barracksLevel][2])
                {
                    return false;
                }
                if (iron < resourcesBuildingsCosts[name][barracksLevel][3])
                {
                    return false;
                }
                break;
            case "Builders Tent":
                if (gold < resourcesBuildingsCosts[name][0][0])
                {
                    return false;
                }
                if (wood < resourcesBuildingsCosts[name][0][1])
                {
                    return false;
                }
                if (stone < resourcesBuildingsCosts[name][0][2])
                {
                    return false;
                }
                if (iron < resourcesBuildingsCosts[name][0][3])
                {
                    return false;
                }
                break;
            default:
                break;
        }

        return true;
    }

	// method that actually build a construction site in the map
	public bool BuildConstructionSite(string name, float x, float y, int[] coord, List<int[]> occupiedCells, GameObject pathVis, List<CellGrid> pathVal)
	{			
		// instantiate a new construction site, change background sprite, init fondations size and animate to complete
		GameObject s = (GameObject)Resources.Load("Special/" + name);
		site = Instantiate(s, new Vector2(x, y), Quaternion.identity);
        
		// The site is given the tower's base costs from towerStats, read through tempTowerName
		// rather than the name argument. tempTowerName must still be set from InitTowerBuilding.
		if (site.GetComponent<ConstructionSiteManager>().InitSite(coord, occupiedCells, pathVis, pathVal, towerStats[tempTowerName].gold, towerStats[tempTowerName].wood, towerStats[tempTowerName].stone, towerStats[tempTowerName].iron, x, y))
		{
			// hide the grid
			gridController.HideGridPositions();
			gridRenderer.enabled = false;

			// destroy the towerph
			Destroy(towerPlaceHolder);
			Destroy(areaPlaceHolder);
            Destroy(gridTowerHolder);
			buildingTower = false;

			// Cells are marked only after InitSite succeeds. A failed site is destroyed without
			// touching the grid.
			site.GetComponent<ConstructionSiteManager>().PlaceOnGrid(occupiedCells);
			// When a tower is selected it is only deselected (let go, its panel closed), and the new
			// site is not selected. Otherwise the new site takes over the selection.
			if(selectedTower != null)
			{
				if(showOnlySelectedArea)
				{
					selectedTower.hideAreaVisualization();
				}
				selectedTower.towerSelected = false;
				selectedTower = null;
				GUIManager.GUIMain.newTowerGUI.ClosePanel();
			}
			else
			{
				if(selectedSite != null)
				{
					selectedSite.selected = false;
					selectedSite.HidePath();
				}
				selectedSite = site.GetComponent<ConstructionSiteManager>();
				selectedSite.selected = true;
			}
			// Clearing the name ends the placement, so the next build must start from
			// InitTowerBuilding again.
			tempTowerName = "";
			resetCostLabels();
			return true;
		}
		else
		{
			Destroy(site);
			resetCostLabels();
			return false;
		}

	}

	// method that actually build a tower on the map
	public bool BuildTower(string name, float x, float y, List<int[]> occupiedCells)
	{
		GameObject tower;
		GameObject t = (GameObject)Resources.Load("Buildings/Tower");
		tower = Instantiate(t, new Vector2(x, y), Quaternion.identity);

		// Again uses tempTowerName, so InitTowerBuilding must have run first.
		if(tower.GetComponent<TowerManager>().initTower(tempTowerName, towerStats[tempTowerName], new Vector2(x, y)))
		{
			// hide the grid
			gridController.HideGridPositions();
			gridRenderer.enabled = false;

			// The tower joins towersInMap only on success, so area toggling and speed changes
			// reach it.
			towersInMap.Add (tower.GetComponent<TowerManager>());

			// destroy the towerph
			Destroy(towerPlaceHolder);
			Destroy(areaPlaceHolder);
            Destroy(gridTowerHolder);
			buildingTower = false;

			tower.GetComponent<TowerManager>().PlaceOnGrid(occupiedCells);
			// The new tower becomes the selected one only in selected-area mode.
			if(showOnlySelectedArea)
			{
				if(selectedTower != null)
				{
					if(showOnlySelectedArea)
					{
						selectedTower.hideAreaVisualization();
					}
					selectedTower.towerSelected = false;
				}
				selectedTower = tower.GetComponent<TowerManager>();
				if(showOnlySelectedArea)
				{
					selectedTower.showAreaVisualization();
				}
				selectedTower.towerSelected = true;
			}
			// Any selected site loses its highlight and path after a tower is built, but
			// selectedSite itself is kept.
			if(selectedSite != null)
			{
				selectedSite.selected = false;
				selectedSite.HidePath();
			}
			tempTowerName = "";
			resetCostLabels();
			return true;
		}
		else
		{
			Destroy(tower);
			resetCostLabels();
			return false;
		}
	}

	public bool UpgradeTower(string name)
	{
		if(selectedTower != null)
		{
			if(selectedTower.upgradeTower(name, towerStats[name]))
			{
				if(showOnlySelectedArea)
				{
					selectedTower.showAreaVisualization();
				}
				return true;
			}
			else
			{ return false; }
		}
		else
		{ return false; }
	}

	/// <summary>
	/// selTower must not be null. The previous tower's halo animation is switched off before the
	/// selection moves.
	/// </summary>
	public void SelectTower(TowerManager selTower)
	{
		if(selectedTower != null)
		{
			if(showOnlySelectedArea)
			{
				selectedTower.hideAreaVisualization();
			}
			selectedTower.towerSelected = false;
			selectedTower.haloAnimator.SetBool("mouseIn", false);
		}
		selectedTower = selTower;
		if(showOnlySelectedArea)
		{
			selTower.showAreaVisualization();
		}
		selectedTower.towerSelected = true;
	}

	public void DeselectTower()
	{
		if(selectedTower != null)
		{
			if(showOnlySelectedArea)
			{
				selectedTower.hideAreaVisualization();
			}
			selectedTower.towerSelected = false;
			selectedTower.haloAnimator.SetBool("mouseIn", false);
			selectedTower = null;
		}
	}

    /// <summary>
    /// With a tower selected, this only deselects the tower (let go, its panel closed) and leaves
    /// the site unselected. A second call then selects the site.
    /// </summary>
    public void SelectSite(ConstructionSiteManager site)
    {
        if(selectedTower != null)
        {
            if (showOnlySelectedArea)
            {
                selectedTower.hideAreaVisualization();
            }
            selectedTower.towerSelected = false;
            selectedTower = null;
            GUIManager.GUIMain.newTowerGUI.ClosePanel();
        }
		else
		{
			if(selectedSite != null)
			{
				selectedSite.selected = false;
				selectedSite.HidePath();
			}
			selectedSite = site.GetComponent<ConstructionSiteManager>();
			selectedSite.DisplayPath();
			selectedSite.selected = true;
		}
    }

	/// <summary>
	/// Clearing the reference after hiding the path keeps later Select calls from touching a stale
	/// site.
	/// </summary>
	public void DeselectSite()
	{
		if(selectedSite != null)
		{
			selectedSite.selected = false;
			selectedSite.HidePath();
			selectedSite = null;
		}
	}

    // Function to check if there are available resources to build a tower
	public bool CheckResources(string name)
	{
		// Tower costs are scaled by the per-type map modifier and truncated. For example, 150 gold
		// × 1.2 needs 180. Only "Guards Tower", "Catapult" and "Scouts" have modifiers, so any
		// other name throws KeyNotFoundException.
		if(gold < (int)(towerStats[name].gold * towersTypesInMapMod[name]))
		{
			return false;
		}
		if(wood < (int)(towerStats[name].wood * towersTypesInMapMod[name]))
		{
			return false;
		}
		if(stone < (int)(towerStats[name].stone * towersTypesInMapMod[name]))
		{
			return false;
		}
		if(iron < (int)(towerStats[name].iron * towersTypesInMapMod[name]))
		{
			return false;
		}
		return true;
	}

	// Function to check if there are resurces to upgrade a given cell category
	public bool CheckResourcesUpgrade(char cat)
	{
		// 'D', 'F' and 'R' check damage, fire rate and range. A level at its max fails first. Any
		// other category falls through and returns true. selectedTower must be non-null.
		switch (cat) {
		case 'D':
			if (selectedTower.damageUpgradeLevel >= selectedTower.maxDamageUpgradeLevel) {
				return false;
			}
			if (gold < upgradesCosts [selectedTower.category] [cat] [selectedTower.damageUpgradeLevel] [0]) {
				return false;
			}
			if (wood < upgradesCosts [selectedTower.category] [cat] [selectedTower.damageUpgradeLevel] [1]) {
				return false;
			}
			if (stone < upgradesCosts [selectedTower.category] [cat] [selectedTower.damageUpgradeLevel] [2]) {
				return false;
			}
			if (iron < upgradesCosts [selectedTower.category] [cat] [selectedTower.damageUpgradeLevel] [3]) {
				return false;
			}
			break;
		case 'F':
			if (selectedTower.firerateUpgradeLevel >= selectedTower.maxFirerateUpgradeLevel) {
				return false;
			}
			if (gold < upgradesCosts [selectedTower.category] [cat] [selectedTower.firerateUpgradeLevel] [0]) {
				return false;
			}
			if (wood < upgradesCosts [selectedTower.category] [cat] [selectedTower.firerateUpgradeLevel] [1]) {
				return false;
			}
			if (stone < upgradesCosts [selectedTower.category] [cat] [selectedTower.firerateUpgradeLevel] [2]) {
				return false;
			}
			if (iron < upgradesCosts [selectedTower.category] [cat] [selectedTower.firerateUpgradeLevel] [3]) {
				return false;
			}
			break;
		case 'R':
			if (selectedTower.rangeUpgradeLevel >= selectedTower.maxRangeUpgradeLevel) {
				return false;
			}

			if (gold < upgradesCosts [selectedTower.category] [cat] [selectedTower.rangeUpgradeLevel] [0]) {
				return false;
			}
			if (wood < upgradesCosts [selectedTower.category] [cat] [selectedTower.rangeUpgradeLevel] [1]) {
				return false;
			}
			if (stone < upgradesCosts [selectedTower.category] [cat] [selectedTower.rangeUpgradeLevel] [2]) {
				return false;
			}
			if (iron < upgradesCosts [selectedTower.category] [cat] [selectedTower.rangeUpgradeLevel] [3]) {
				return false;
			}
			break;
		}
		return true;
	}

	public void resetCostLabels()
	{
		// Empty cost labels make updateGUIData show plain amounts again.
		goldCostLabel = woodCostLabel = stoneCostLabel = ironCostLabel = "";
	}

	// set the GUI elemtns for putting towers cost labels
	public void setCostLabels(string name)
	{
		goldCostLabel = "(-" + towerStats[name].gold + ")";
        woodCostLabel = "(-" + towerStats[name].wood + ")";
        stoneCostLabel = "(-" +towerStats[name].stone + ")";
        ironCostLabel = "(-" + towerStats[name].iron + ")";
	}

    // set the GUI elements for puttin the resources buildings cost labet
	public void setResBuildingCostLabels(string name)
	{
		switch (name) {
            case "Lumberjack":
                goldCostLabel = "(-" + resourcesBuildingsCosts[name][lumberjackLevel][0] + ")";
                woodCostLabel = "(-" + resourcesBuildingsCosts[name][lumberjackLevel][1] + ")";
                stoneCostLabel = "(-" + resourcesBuildingsCosts[name][lumberjackLevel][2] + ")";
                ironCostLabel = "(-" + resourcesBuildingsCosts[name][lumberjackLevel][3] + ")";
                break;

            case "Quarry":
                goldCostLabel = "(-" + resourcesBuildingsCosts[name][quarryLevel][0] + ")";
                woodCostLabel = "(-" + resourcesBuildingsCosts[name][quarryLevel][1] + ")";
                stoneCostLabel = "(-" + resourcesBuildingsCosts[name][quarryLevel][2] + ")";
                ironCostLabel = "(-" + resourcesBuildingsCosts[name][quarryLevel][3] + ")";
                break;

            case "Iron Mine":
                goldCostLabel = "(-" + resourcesBuildingsCosts[name][ironmineLevel][0] + ")";
                woodCostLabel = "(-" + resourcesBuildingsCosts[name][ironmineLevel][1] + ")";
                stoneCostLabel = "(-" + resourcesBuildingsCosts[name][ironmineLevel][2] + ")";
                ironCostLabel = "(-" + resourcesBuildingsCosts[name][ironmineLevel][3] + ")";
                break;

            case "Barracks":
                goldCostLabel = "(-" + resourcesBuildingsCosts[name][barracksLevel][0] + ")";
                woodCostLabel = "(-" + resourcesBuildingsCosts[name][barracksLevel][1] + ")";
                stoneCostLabel = "(-" + resourcesBuildingsCosts[name][barracksLevel][2] + ")";
                ironCostLabel = "(-" + resourcesBuildingsCosts[name][barracksLevel][3] + ")";
                break;

            default:
                break;
        }
	}

    // Method to update the data shown in the GUI
	public void updateGUIData()
	{
		// Each amount is followed by the pending cost. For example, gold 200 while placing a
		// 50-gold tower reads "200(-50)".
		goldLabel = "" + gold + goldCostLabel;
		woodLabel = "" + wood + woodCostLabel;
		stoneLabel = "" + stone + stoneCostLabel;
		ironLabel = "" + iron + ironCostLabel;
	}

	// Function to read towers special abilities from text file
	private bool LoadSpecialAbilities(string fileName)
	{
		TextAsset assetFile = (TextAsset) Resources.Load ("Buildings/" + fileName, typeof(TextAsset));
		string[] lines;

		lines = assetFile.text.Split("\n"[0]);
		foreach (string line in lines)
		{
			if(line.Length > 0 && line[0] != '#')
			{
				// '@' lines map a tower type to its ability letters and '%' lines define one
				// ability. Any other non-comment line is ignored.
				if (line [0] == '@') {
					ReadAbilitiesToTowers (line);
				} else if (line [0] == '%') {
					ReadSpecialAbilities (line);
				}
			}
		}
		
		return true;
	}

	// Function to read abilities of main towers categories
	// @|T|Type|Type|..|Type
	private void ReadAbilitiesToTowers(string line)
	{
		string[] data = line.Split('|');
		if(data.Length > 0)
		{
			List<char> abilities = new List<char>();
			// Fields from index 2 onward are single-character ability letters. Index 1 is the
			// tower type key.
			for (int i = 2; i < data.Length; ++i) {
				abilities.Add (char.Parse (data [i]));
			}
			// A tower type listed twice makes Add throw.
			abilitiesPerTowerType.Add (data [1], abilities);
		}
	}

	// Function to read abilities specials
	private void ReadSpecialAbilities(string line)
	{
		string[] data = line.Split('|');
		if (data.Length > 0)
		{
			// Order to read : name | changeDuration | cooldown | goldCost
			List<Ability> abilities = new List<Ability>();
			switch (data[1]) {
			// Each ability builds three levels from the first three '-' values of each field. A
			// fourth value, if present, is not used.
			case "A":
				string[] criticalRateD = data [3].Split ('-');
				string[] criticalRateM = data [4].Split ('-');

				Ability a1 = new Ability (int.Parse (criticalRateD [0]), float.Parse (criticalRateM [0]), bool.Parse (data [2]));
				Ability a2 = new Ability (int.Parse (criticalRateD [1]), float.Parse (criticalRateM [1]), bool.Parse (data [2]));
				Ability a3 = new Ability (int.Parse (criticalRateD [2]), float.Parse (criticalRateM [2]), bool.Parse (data [2]));

				a1.coolDown = bool.Parse (data [5]);
				a1.goldCost = int.Parse (data [6]);
				a2.coolDown = bool.Parse (data [5]);
				a2.goldCost = int.Parse (data [6]);
				a3.coolDown = bool.Parse (data [5]);
				a3.goldCost = int.Parse (data [6]);
				abilities.Add (a1);
				abilities.Add (a2);
				abilities.Add (a3);
				// A second '%' line for the same letter makes Add throw.
				specialAbilitiesDesc.Add ('A', abilities);
				break;
			case "B":
				// %|B|true|0-2-100-10|0.1-0.2-2-5|10-10-10-12|200-20-20-30|true|80

				string[] caltropsC = data [3].Split ('-');
				string[] caltropsP = data [4].Split ('-');
				string[] caltropsDMG = data [5].Split ('-');
				string[] caltropsI = data [6].Split ('-');

				Ability c1 = new Ability (float.Parse (caltropsC [0]), float.Parse (caltropsP [0]), int.Parse (caltropsDMG [0]), float.Parse (caltropsI [0]), bool.Parse (data [2]));
				Ability c2 = new Ability (float.Parse (caltropsC [1]), float.Parse (caltropsP [1]), int.Parse (caltropsDMG [1]), float.Parse (caltropsI [1]), bool.Parse (data [2]));
				Ability c3 = new Ability (float.Parse (caltropsC [2]), float.Parse (caltropsP [2]), int.Parse (caltropsDMG [2]), float.Parse (caltropsI [2]), bool.Parse (data [2]));

				c1.coolDown = bool.Parse (data [7]);
				c1.goldCost = int.Parse (data [8]);
				c2.coolDown = bool.Parse (data [7]);
				c2.goldCost = int.Parse (data [8]);
				c3.coolDown = bool.Parse (data [7]);
				c3.goldCost = int.Parse (data [8]);
				abilities.Add (c1);
				abilities.Add (c2);
				abilities.Add (c3);
				specialAbilitiesDesc.Add ('B', abilities);
				break;
			case "C":
				// %|C|true|0.8-3-100-0.8|0.4-0.8-1-1.5|0.3-0.2-0.1-0.15|3-4-5-3|true|60

				string[] slowC = data [3].Split ('-');
				string[] slowD = data [4].Split ('-');
				string[] slowM = data [5].Split ('-');
				string[] slowR = data [6].Split ('-');

				// slowed speed, duration, max enemies, resist
				Ability s1 = new Ability (float.Parse (slowC [0]), float.Parse (slowD [0]), float.Parse (slowM [0]), float.Parse (slowR [0]), bool.Parse (data [2]), 1);
				Ability s2 = new Ability (float.Parse (slowC [1]), float.Parse (slowD [1]), float.Parse (slowM [1]), float.Parse (slowR [1]), bool.Parse (data [2]), 1);
				Ability s3 = new Ability (float.Parse (slowC [2]), float.Parse (slowD [2]), float.Parse (slowM [2]), float.Parse (slowR [2]), bool.Parse (data [2]), 1);

				s1.coolDown = bool.Parse (data [7]);
				s1.goldCost = int.Parse (data [8]);
				s2.coolDown = bool.Parse (data [7]);
				s2.goldCost = int.Parse (data [8]);
				s3.coolDown = bool.Parse (data [7]);
				s3.goldCost = int.Parse (data [8]);
				abilities.Add (s1);
				abilities.Add (s2);
				abilities.Add (s3);
				specialAbilitiesDesc.Add ('C', abilities);
				break;
			case "D":
				// The same Ability instance is added three times, so all three levels share one
				// object and a change to one shows in all.
				Ability h1 = new Ability (bool.Parse (data [2]));
				h1.coolDown = bool.Parse (data [3]);
				h1.goldCost = int.Parse (data [4]);
				abilities.Add (h1);
				abilities.Add (h1);
				abilities.Add (h1);
				specialAbilitiesDesc.Add ('D', abilities);
				break;
			case "E":
				// %|E|true|2.5-3.5-5-8|2-3-5-6|3-4-5-6|5-15-25-40|true|120
				string[] harpoonC = data [3].Split ('-');
				string[] harpoonR = data [4].Split ('-');
				string[] harpoonP = data [5].Split ('-');
				string[] harpoonS = data [6].Split ('-');

				Ability he1 = new Ability (float.Parse(harpoonC[0]), float.Parse(harpoonR[0]), float.Parse(harpoonP[0]), float.Parse(harpoonS[0]), bool.Parse (data [2]));
				Ability he2 = new Ability (float.Parse(harpoonC[1]), float.Parse(harpoonR[1]), float.Parse(harpoonP[1]), float.Parse(harpoonS[1]), bool.Parse (data [2]));
				Ability he3 = new Ability (float.Parse(harpoonC[2]), float.Parse(harpoonR[2]), float.Parse(harpoonP[2]), float.Parse(harpoonS[2]), bool.Parse (data [2]));
				he1.coolDown = bool.Parse (data [7]);
				he1.goldCost = int.Parse (data [8]);
				he2.coolDown = bool.Parse (data [7]);
				he2.goldCost = int.Parse (data [8]);
				he3.coolDown = bool.Parse (data [7]);
				he3.goldCost = int.Parse (data [8]);
				abilities.Add (he1);
				abilities.Add (he2);
				abilities.Add (he3);
				specialAbilitiesDesc.Add ('E', abilities);
				break;
			case "F":
				// %|F|true|4-4-7-8|3.5-3.5-3.5-5.0|true|100
				string[] barrageN = data [3].Split ('-');
				string[] barrageR = data [4].Split ('-');

				Ability b1 = new Ability (float.Parse(barrageR[0]), int.Parse(barrageN[0]), bool.Parse (data [2]));
				Ability b2 = new Ability (float.Parse(barrageR[1]), int.Parse(barrageN[1]), bool.Parse (data [2]));
				Ability b3 = new Ability (float.Parse(barrageR[2]), int.Parse(barrageN[2]), bool.Parse (data [2]));

				b1.coolDown = bool.Parse (data [5]);
				b1.goldCost = int.Parse (data [6]);
				b2.coolDown = bool.Parse (data [5]);
				b2.goldCost = int.Parse (data [6]);
				b3.coolDown = bool.Parse (data [5]);
				b3.goldCost = int.Parse (data [6]);
				abilities.Add (b1);
				abilities.Add (b2);
				abilities.Add (b3);
				specialAbilitiesDesc.Add ('F', abilities);
				break;
			case "G":
				// Reduced enemy rate - duration of cloud - stop time - max enemies - sphere radius
				string[] cloudR = data [3].Split ('-');
				string[] cloudD = data [4].Split ('-');
				string[] cloudS = data [5].Split ('-');
				string[] cloudM = data [6].Split ('-');
				string[] cloudE = data [7].Split ('-');
				string[] cloudA = data [8].Split ('-');

				Ability cl1 = new Ability (float.Parse(cloudR[0]), float.Parse(cloudD[0]), float.Parse(cloudS[0]), float.Parse(cloudM[0]),
					float.Parse(cloudE[0]), bool.Parse (data [2]), float.Parse(cloudA[0]));
				Ability cl2 = new Ability (float.Parse(cloudR[1]), float.Parse(cloudD[1]), float.Parse(cloudS[1]), float.Parse(cloudM[1]),
					float.Parse(cloudE[1]), bool.Parse (data [2]), float.Parse(cloudA[1]));
				Ability cl3 = new Ability (float.Parse(cloudR[2]), float.Parse(cloudD[2]), float.Parse(cloudS[2]), float.Parse(cloudM[2]),
					float.Parse(cloudE[2]), bool.Parse (data [2]), float.Parse(cloudA[2]));

				cl1.coolDown = bool.Parse (data [9]);
				cl1.goldCost = int.Parse (data [10]);
				cl2.coolDown = bool.Parse (data [9]);
				cl2.goldCost = int.Parse (data [10]);
				cl3.coolDown = bool.Parse (data [9]);
				cl3.goldCost = int.Parse (data [10]);
				abilities.Add (cl1);
				abilities.Add (cl2);
				abilities.Add (cl3);
				specialAbilitiesDesc.Add ('G', abilities);
				break;
			case "H":
				// Explosion distance damage delay spill oil slowrate extinguish
				string[] oilE = data [3].Split ('-');
				string[] oilD = data [4].Split ('-');
				string[] oilT = data [5].Split ('-');
				string[] oilP = data [6].Split ('-');
				string[] oilS = data [7].Split ('-');
				string[] oilX = data [8].Split ('-');

				Ability o1 = new Ability (float.Parse(oilE[0]), float.Parse(oilD[0]), float.Parse(oilT[0]), bool.Parse(oilP[0]), 
					float.Parse(oilS[0]), float.Parse(oilX[0]), bool.Parse (data [2]));
				Ability o2 = new Ability (float.Parse(oilE[1]), float.Parse(oilD[1]), float.Parse(oilT[1]), bool.Parse(oilP[1]), 
					float.Parse(oilS[1]), float.Parse(oilX[1]), bool.Parse (data [2]));
				Ability o3 = new Ability (float.Parse(oilE[2]), float.Parse(oilD[2]), float.Parse(oilT[2]), bool.Parse(oilP[2]), 
					float.Parse(oilS[2]), float.Parse(oilX[2]), bool.Parse (data [2]));

				o1.coolDown = bool.Parse (data [9]);
				o1.goldCost = int.Parse (data [10]);
				o2.coolDown = bool.Parse (data [9]);
				o2.goldCost = int.Parse (data [10]);
				o3.coolDown = bool.Parse (data [9]);
				o3.goldCost = int.Parse (data [10]);
				abilities.Add (o1);
				abilities.Add (o2);
				abilities.Add (o3);
				specialAbilitiesDesc.Add ('H', abilities);
				break;
			case "I":
				// %|I|true|0.12-0.15-0.15-0.15|12-12-16-20|0.1-0.2-0.3-0.4|true|120
				// Poison Damage - Poison Duration - Slow% - Turn Mortal
				string[] poisonD = data [3].Split ('-');
				string[] poisonT = data [4].Split ('-');
				string[] poisonS = data [5].Split ('-');

				Ability po1 = new Ability (float.Parse(poisonD[0]), float.Parse(poisonT[0]), float.Parse(poisonS[0]), bool.Parse (data [2]));
				Ability po2 = new Ability (float.Parse(poisonD[1]), float.Parse(poisonT[1]), float.Parse(poisonS[1]), bool.Parse (data [2]));
				Ability po3 = new Ability (float.Parse(poisonD[2]), float.Parse(poisonT[2]), float.Parse(poisonS[2]), bool.Parse (data [2]));

				po1.coolDown = bool.Parse (data [6]);
				po1.goldCost = int.Parse (data [7]);
				po2.coolDown = bool.Parse (data [6]);
				po2.goldCost = int.Parse (data [7]);
				po3.coolDown = bool.Parse (data [6]);
				po3.goldCost = int.Parse (data [7]);
				abilities.Add (po1);
				abilities.Add (po2);
				abilities.Add (po3);
				specialAbilitiesDesc.Add ('I', abilities);
				break;
			case "J":
				// Fire Damage* - Crit Damage - Fire Duration - Flying Fire Trail Duration
				string[] firearrowD = data [3].Split ('-');
				string[] firearrowC = data [4].Split ('-');
				string[] firearrowW = data [5].Split ('-');
				string[] firearrowT = data [6].Split ('-');

				Ability fr1 = new Ability (float.Parse(firearrowD[0]), float.Parse(firearrowC[0]), float.Parse(firearrowW[0]), float.Parse(firearrowT[0]), 0, bool.Parse (data [2]));
				Ability fr2 = new Ability (float.Parse(firearrowD[1]), float.Parse(firearrowC[1]), float.Parse(firearrowW[1]), float.Parse(firearrowT[1]), 0, bool.Parse (data [2]));
				Ability fr3 = new Ability (float.Parse(firearrowD[2]), float.Parse(firearrowC[2]), float.Parse(firearrowW[2]), float.Parse(firearrowT[2]), 0, bool.Parse (data [2]));

				fr1.coolDown = bool.Parse (data [7]);
				fr1.goldCost = int.Parse (data [8]);
				fr2.coolDown = bool.Parse (data [7]);
				fr2.goldCost = int.Parse (data [8]);
				fr3.coolDown = bool.Parse (data [7]);
				fr3.goldCost = int.Parse (data [8]);
				abilities.Add (fr1);
				abilities.Add (fr2);
				abilities.Add (fr3);
				specialAbilitiesDesc.Add ('J', abilities);
				break;
			case "K":
				Ability k1 = new Ability (bool.Parse (data [2]));
				k1.coolDown = bool.Parse (data [3]);
				k1.goldCost = int.Parse (data [4]);
				abilities.Add (k1);
				abilities.Add (k1);
				abilities.Add (k1);
				specialAbilitiesDesc.Add ('K', abilities);
				break;
			case "L":
				Ability l1 = new Ability (bool.Parse (data [2]));
				l1.coolDown = bool.Parse (data [3]);
				l1.goldCost = int.Parse (data [4]);
				abilities.Add (l1);
				abilities.Add (l1);
				abilities.Add (l1);
				specialAbilitiesDesc.Add ('L', abilities);
				break;
			}
		}
	}

	// Function to load the text file for resources buildings costs
	private bool LoadBuildingsCosts(string fileName)
	{
		TextAsset assetFile = (TextAsset) Resources.Load ("Buildings/" + fileName, typeof(TextAsset));
		string[] lines;

		lines = assetFile.text.Split("\n"[0]);
		foreach (string line in lines)
		{
			if(line.Length > 0 && line[0] != '#')
			{
				ReadResourcesBuildingCosts(line);
			}
		}

		return true;
	}

	private void ReadResourcesBuildingCosts(string line)
	{
		string[] data = line.Split('|');
		if (data.Length > 0)
		{
			string firstChar = data[0];
			string name;
			// "L", "I" and "Q" lines carry four resources plus health. "B" lines carry gold, wood
			// and stone. "T" lines carry gold only; a resource a line does not carry costs 0. Each
			// kind stores one list per level (gold, wood, stone, iron[, health]), as every reader
			// takes costs[level][resource], and a size per level in resourcesBuildingsSizes.
			if(firstChar == "L" || firstChar == "I" || firstChar == "Q") // resource building with levels
			{
				List<List<int>> allLevelsCost = new List<List<int>>();
				List<int> sizes = new List<int>();
				// Order to read : [L] | name | gold1-gold2-gold3-gold4-gold5 | wood1-...-wood5 | stone1-...-stone5 
				// | iron1-...-iron5 | health1-...-health5 | size1-...-size5 (as many levels as gold has)
				name = data[1];
				string[] goldL = data [2].Split ('-');
				string[] woodL = data [3].Split ('-');
				string[] stoneL = data [4].Split ('-');
				string[] ironL = data [5].Split ('-');
				// On level lines the sizes are field 7 and health is field 6.
				string[] sizesL = data[7].Split('-');
				string[] healthL = data[6].Split('-');
				List<int> sizeCost = new List<int>();

				for (int i = 0; i < goldL.Length; ++i) {
					allLevelsCost.Add (new List<int> { int.Parse (goldL [i]), int.Parse (woodL [i]), int.Parse (stoneL [i]), int.Parse (ironL [i]), int.Parse (healthL [i]) });
					sizeCost.Add(int.Parse(sizesL[i]));
				}
				resourcesBuildingsCosts.Add (name, allLevelsCost);
				resourcesBuildingsSizes.Add(name, sizeCost);
			}
			else if(firstChar == "B") // resource building without levels (normal barracks)
			{
				List<List<int>> allLevelsCost = new List<List<int>>();
				List<int> sizes = new List<int>();
				// Order to read : [B] | name | gold1-...-gold5 | wood1-...-wood5 | stone1-...-stone5 
				// | size1-...-size5 (as many levels as gold has)
				name = data[1];
				string[] goldL = data [2].Split ('-');
				string[] woodL = data [3].Split ('-');
				string[] stoneL = data [4].Split ('-');
				string[] sizesL = data[5].Split('-');
				List<int> sizeCost = new List<int>();

				for (int i = 0; i < goldL.Length; ++i) {
					allLevelsCost.Add (new List<int> { int.Parse (goldL [i]), int.Parse (woodL [i]), int.Parse (stoneL [i]), 0 });
					sizeCost.Add(int.Parse(sizesL[i]));
				}
				resourcesBuildingsCosts.Add (name, allLevelsCost);
				resourcesBuildingsSizes.Add(name, sizeCost);

			} 
			else if(firstChar == "T") // building with a gold cost only
			{
				List<List<int>> allLevelsCost = new List<List<int>>();
				List<int> sizes = new List<int>();
				// Order to read : [T] | name | gold1 | size1 (as many levels as gold has)
				name = data[1];
				string[] goldL = data [2].Split ('-');
				string[] sizesL = data[3].Split('-');
				List<int> sizeCost = new List<int>();

				for (int i = 0; i < goldL.Length; ++i) {
					allLevelsCost.Add (new List<int> { int.Parse (goldL [i]), 0, 0, 0 });
					sizeCost.Add(int.Parse(sizesL[i]));
				}
				resourcesBuildingsCosts.Add (name, allLevelsCost);
				resourcesBuildingsSizes.Add(name, sizeCost);
			}
		}
	}

	// Function to read from the soldiers file
	private bool LoadSoldierStats(string fileName)
	{
		TextAsset assetFile = (TextAsset) Resources.Load ("Buildings/" + fileName, typeof(TextAsset));
		string[] lines;

		lines = assetFile.text.Split("\n"[0]);
		foreach (string line in lines)
		{
			if(line.Length > 0 && line[0] != '#')
			{
				ReadSoldiersStats(line);
			}
		}
		
		return true;
	}

	private void ReadSoldiersStats(string line)
	{
		string[] data = line.Split('|');
		if (data.Length > 0)
		{
			// Order to read : name | health | speed | resistance | attack (int-int-int-int)
			Soldier receivedSoldier;
			string[] atkL = data[4].Split ('-');
			// The attack field must hold four '-' separated integers. Health, speed and resistance
			// are floats.
			receivedSoldier = new Soldier (data [0], float.Parse (data [1]), float.Parse (data [2]), float.Parse (data [3]),
				int.Parse (atkL [0]), int.Parse (atkL [1]), int.Parse (atkL [2]), int.Parse (atkL [3]));
			// A duplicate soldier name makes Add throw.
			soldierStats.Add(data[0], receivedSoldier);
		}
	}
}
