/*
 * Runs the battle screen's interface as a scene-wide singleton. Awake claims GUIManager.GUIMain,
 * and Start loads three pipe-separated description files into dictionaries, finds panels and
 * buttons by GameObject name, and wires click listeners and hover triggers. Button handlers drive
 * the MapManager's enemies controller: the battle starts once, and the game skips to the next wave
 * while the newWaveClicked latch is clear. The scouts button's colour, enabled state and
 * reportState change together in ScoutsTowersInMap and OpenScoutsReport, and the hover tooltip
 * reads reportState to choose its text. Update checks castle health each frame to raise the
 * game-over panel once, and it ticks the waves timer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class GUIManager : MonoBehaviour
{

	//+++++++++++++++++++++
	// SINGLETON
	public static GUIManager GUIMain;
	//+++++++++++++++++++++
	public HiredHeroesGUI hhGUI;
	/// <summary>
	/// Found by name in Start. Most handlers here reach the enemies controller, the sound
	/// controller and the castle state through it.
	/// </summary>
	public MapManager mainMapController;
	public HeroTowerPanelGUI heroPanelTower;
	private RectTransform mapGUI;

	public TowerPanelGUI towerGUI;
	public EnemiesPanel enemiesPanelGUI;
	public ModernTowerPanel newTowerGUI;
	public TowerStatsPanel towerStatsGUI;


	/// <summary>
	/// Both are reset to 0 in Start.
	/// </summary>
	public float towerPanelY, towerPanelX;
	public GameObject heroScrollPanel;

	//HIRED HEROES PANEL
	public bool hiredHeroesPanelOpen;
	/// <summary>
	/// Start assigns hhGUI, not this field. HiredHeroesButton shows and hides this one, so it needs
	/// its own reference before the hero button is clicked.
	/// </summary>
	public HiredHeroesGUI hiredHeroesGUI;
	private RectTransform hiredHeroesButton;

	public bool towerStatsPanelOpen;
	//tooltips
	public SkillsTooltip sTtp;
	public ToolTip ttp;
	public TowerTooltip Tttp;
	public ProductionTooltip Pttp;
	public CostsTooltip Cttp;
	public BuildingsCostTooltip BCttp;
	public EnemyDescriptionTooltip edTtp;
	/// <summary>
	/// Keyed by the single-character ability code and filled from SpecialAbilitiesDetails. A
	/// repeated code throws from Dictionary.Add while Start is loading.
	/// </summary>
	public Dictionary<char, AbilityDetails> abilityDetails;

	//game over panel
	public GameOverPanel gameOver;

	//WIN PANEL
	public WinPanel victoryPanel;

	//speed panel
	public SpeedPanelGUI speedPanel;

	//sound panel
	public SoundGUI soundPanel;

	/// <summary>
	/// Ticked from Update every frame but never looked up in Start, so it has to be assigned before
	/// the first frame.
	/// </summary>
	public WavesTimer wavesTimer;

	//control panel!!!! xD
	public LowerBarManager lowerGUI;

	public TowersEncyclopediaGUI towerEnGUI;
	public ResourcesBuildingPanelGUI buildingsEnGUI;

	public ResGUIPanel resGUI;

	/// <summary>
	/// Maps the first pipe-separated field of each TowersDescriptions line to its second field.
	/// resourcesDescriptions does the same for BuildingsDescriptions.
	/// </summary>
	public Dictionary <string, string> towersDescriptions;
	public Dictionary<string, string> resourcesDescriptions;

	//SCOUT STUFF
	public TowerReportPanel scoutReportsGUI;
	public Button scoutsButton;
	public Image scoutsImage;
	public Animator scoutsButtonAnimator;
	public RectTransform blinkingScoutingPanel;

	//HERO STUFF
	private Button heroButton;

	//START BATTLE STUFF
	public Button startBattle;
	public Animator startBattleAnimator;
	private AudioSource warHorn;
	public bool scoutingPhase;
	/// <summary>
	/// One-way latch: once StartBattle has run, later clicks do nothing, and nothing here resets
	/// it.
	/// </summary>
	public bool startClicked;

	//NEW WAVE STUFF
	public Button newWave;
	public Animator newWaveAnimator;
	private AudioSource coinsSound;
	/// <summary>
	/// -1 means no scouts towers are on the map, 0 means towers exist but no report yet, and 1
	/// means a report is ready. The scouts tooltip switches on this value.
	/// </summary>
	public int reportState;
	/// <summary>
	/// Set by NewWave and NewWaveDown and cleared only by NewWaveUp. While it is true, NewWave
	/// ignores clicks.
	/// </summary>
	public bool newWaveClicked;

	/// <summary>
	/// Awake runs before any Start, so GameOverPanel.Start can safely write itself into GUIMain.
	/// Later instances destroy their whole GameObject, not just this component.
	/// </summary>
	private void Awake()
	{
		if (GUIMain == null)
		{
			GUIMain = this;
		}
		else if (GUIMain != this)
		{
            Destroy(gameObject);
		}
	}

	private void Start()
	{
		//LOAD TOWER DESCRIPTIONS
		towersDescriptions = new Dictionary<string, string>();
		// Each dictionary is created just before its loader runs, because the Read methods Add
		// into it directly.
		LoadTowersDescriptions("TowersDescriptions");
        resourcesDescriptions = new Dictionary<string, string>();
        LoadResourcesDescriptions("BuildingsDescriptions");

        //BEGIN LOADING ALL THE GUI STUFF

		mapGUI = this.gameObject.GetComponent<RectTransform>();
		// GameObject.Find returns null when no object has that name, and the chained GetComponent
		// then throws. The scene needs each named object to be present and active.
		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
		hhGUI = GameObject.Find("HiredHeroesGUI").GetComponentInChildren<HiredHeroesGUI>();
		hhGUI.InitHeroesPanel();
		towerGUI = GetComponentInChildren<TowerPanelGUI>();
		towerPanelX = towerPanelY = 0;
		towerStatsGUI = GameObject.Find("TowerStatsPanel").GetComponent<TowerStatsPanel>();
		towerStatsGUI.InitPanel();

		abilityDetails = new Dictionary<char, AbilityDetails>();
		LoadAbilitiesDetails("SpecialAbilitiesDetails");

		sTtp = GetComponentInChildren<SkillsTooltip>();
		// Both tooltips start hidden. ttp is the one the hover handlers below write into.
		sTtp.gameObject.SetActive(false);

		ttp = GameObject.Find("HiredHeroesGUI").GetComponentInChildren<ToolTip>();
		ttp.gameObject.SetActive(false);

		heroButton = GameObject.Find("HeroButton").GetComponent<Button>();
		heroButton.onClick.AddListener(() => { HiredHeroesButton(); });


        //SCOUTS!!!
		GameObject sButton = GameObject.Find("ScoutsButton");
		scoutsButton = sButton.GetComponent<Button> ();
		// The scouts button starts red, disabled and in state -1 until ScoutsTowersInMap reports
		// scouts towers.
		scoutsButton.GetComponent<Image> ().color = Color.red;
		scoutsButton.enabled = false;
		reportState = -1;
		scoutsButton.onClick.AddListener (() => {OpenScoutsReport();});

		EventTrigger scoutsTrigger = scoutsButton.gameObject.GetComponent<EventTrigger>();
		// The enter trigger passes the button's own GameObject, so one OnPointerEnter can pick
		// text by name. The exit trigger hides the tooltip.
		AddPointerEnterTrigger(scoutsTrigger, OnPointerEnter,EventTriggerType.PointerEnter);
		AddEventTrigger(scoutsTrigger, OnPointerExit,EventTriggerType.PointerExit);

		scoutsImage = sButton.GetComponent<Image> ();

		blinkingScoutingPanel = GameObject.Find ("ScoutingPanel").GetComponent<RectTransform> ();
		// The scouting panel is placed at its anchor origin and hidden.
		blinkingScoutingPanel.anchoredPosition = new Vector2(0,0);
		blinkingScoutingPanel.gameObject.SetActive (false);

		//START BATTLE!!!
		startBattle = GameObject.Find ("StartBattleButton").GetComponent<Button> ();

		EventTrigger startBattleTrigger = startBattle.gameObject.GetComponent<EventTrigger>();
		AddPointerEnterTrigger(startBattleTrigger, OnPointerEnter,EventTriggerType.PointerEnter);
		AddEventTrigger(startBattleTrigger, OnPointerExit,EventTriggerType.PointerExit);
		startBattle.onClick.AddListener (() => {StartBattle();});
		startBattleAnimator = startBattle.gameObject.GetComponent<Animator> ();
		warHorn = this.gameObject.GetComponent<AudioSource> ();
		// The horn and the coins sound are both registered with the map's sound controller as SFX
		// tracks.
		mainMapController.soundController.AddSFXTrack (warHorn);


		//NEW WAVE!!!
		newWave = GameObject.Find ("NewWaveButton").GetComponent<Button> ();

		EventTrigger newWaveTrigger = newWave.gameObject.GetComponent<EventTrigger>();
		AddPointerEnterTrigger(newWaveTrigger, OnPointerEnter,EventTriggerType.PointerEnter);
		AddEventTrigger(newWaveTrigger, OnPointerExit,EventTriggerType.PointerExit);
		newWave.onClick.AddListener (() => {NewWave();});
		newWaveAnimator  = newWave.gameObject.GetComponent<Animator> ();
		coinsSound = newWave.gameObject.GetComponent<AudioSource> ();
		mainMapController.soundController.AddSFXTrack (coinsSound);
	}

	public void SetBlinking(bool val)
	{
	}

	/// <summary>
	/// Runs only on the first call: it calls the enemies controller's Shower, marks the map
	/// started, enables spawning, plays the horn and clears the button animator's goesUp flag.
	/// </summary>
	public void StartBattle()
	{
		if (!startClicked) {
			startClicked = true;
			mainMapController.enemiesController.Shower ();
			mainMapController.mapStarted = true;
			mainMapController.enemiesController.spawning = true;
			warHorn.Play();
			startBattleAnimator.SetBool("goesUp",false);
		}
	}

	/// <summary>
	/// newWaveClicked blocks repeat clicks until NewWaveUp clears it; the game is paused through
	/// the speed panel, the skip bonus is paid for the time left, then the next wave is prepared and
	/// spawning resumes.
	/// </summary>
	public void NewWave()
	{
		if (!newWaveClicked) {
			newWaveClicked = true;
			GUIMain.speedPanel.PauseGame ();
			mainMapController.enemiesController.SkipWaitingTime ();
			mainMapController.enemiesController.PrepareNextWave();			
			mainMapController.enemiesController.spawning = true;
			// The timer is reset only after the next wave has been prepared and spawning has been
			// switched back on.
			mainMapController.enemiesController.resetWavesTimer ();
			// The coroutine plays the coins sound now and the horn half a second later, so the
			// handler returns without waiting.
			StartCoroutine (NewWaveSounds ());
			newWaveAnimator.SetBool ("goesUp", false);
		}
	}

	/// <summary>
	/// Re-arms NewWave by clearing the latch and setting goesUp on the button animator. NewWaveDown
	/// does the reverse.
	/// </summary>
	public void NewWaveUp()
	{
		newWaveClicked = false;
		GUIMain.newWaveAnimator.SetBool ("goesUp", true);
	}

	public void NewWaveDown()
	{
		newWaveClicked = true;
		GUIMain.newWaveAnimator.SetBool ("goesUp", false);
	}

	IEnumerator NewWaveSounds()
	{
		coinsSound.Play ();
		// WaitForSeconds counts scaled game time.
		yield return new WaitForSeconds (0.5f);
		warHorn.Play ();
	}

	/// <summary>
	/// With val true and a non-null amountOfUnitsPerPath, the button turns white, is enabled and
	/// enters state 1. With val true and a null value, it turns white but stays disabled in state
	/// 0. With val false, it turns red and disabled in state -1.
	/// </summary>
	public void ScoutsTowersInMap(bool val)
	{
		if (val) {
			if (mainMapController.enemiesController.pathShower.amountOfUnitsPerPath!=null ) {
                
				scoutsButton.GetComponent<Image> ().color = Color.white;
				scoutsButton.enabled = true;
                
                reportState = 1;
			} else {
				scoutsButton.GetComponent<Image> ().color = Color.white;
				scoutsButton.enabled = false;
				reportState = 0;
			}
		} else {
			scoutsButton.GetComponent<Image> ().color = Color.red;
			scoutsButton.enabled = false;
			reportState = -1;

		}
	}

	/// <summary>
	/// Forces the ready state whatever reportState was before, plays the click sound and rebuilds
	/// the scouts report panel.
	/// </summary>
	public void OpenScoutsReport()
	{
		scoutsButton.GetComponent<Image> ().color = Color.white;
		scoutsButton.enabled = true;
		reportState = 1;
		mainMapController.soundController.buttonClick.Play ();
		SetBlinking (true);
		scoutReportsGUI.BuildPanel ();
	}
		
	//UPDATE!!!
	private void Update()
	{
		//check if you lost the map
		if (mainMapController.currentCastleHealth <= 0 && mainMapController.mapEnded == false && !mainMapController.ThorMode)
		{
		    mainMapController.mapEnded = true;
		    gameOver.GameOver();
		}
        // The timer is ticked every frame, including after the map has ended.
        wavesTimer.TimerUpdate();
	}

	//CLICKING FUNCTIONS!!!
	public void HiredHeroesButton()
	{
		mainMapController.soundController.buttonClick.Play ();

		if (hiredHeroesPanelOpen == false)
		{
			hiredHeroesPanelOpen = true;
			hiredHeroesGUI.gameObject.SetActive (true);
			hiredHeroesGUI.OpenHeroesPanel(0);

		}
		else
		{
			hiredHeroesPanelOpen = false;
			hiredHeroesGUI.gameObject.SetActive(false);
		}
	}

	public bool LoadResourcesDescriptions(string file)
	{
		// Files are loaded from Resources/Buildings. A missing asset leaves dataAsText null, and
		// the next line throws.
		TextAsset dataAsText = (TextAsset) Resources.Load("Buildings/" + file, typeof(TextAsset));
		// "\n"[0] is the char '\n'. Lines split only on it, so a preceding '\r' stays at the end
		// of the line and of its last field.
		string[] lines = dataAsText.text.Split("\n"[0]);
		for(int i = 0;i < (lines.Length);i++){	
			// Empty lines and lines starting with '#' are skipped. A line of only spaces is still
			// parsed.
			if(lines[i].Length > 0 && lines[i][0] != '#')
			{
				ReadResourcesDescription(lines[i]);
			}
		}
		// The method returns true whenever it gets this far; failures surface as exceptions, not
		// as false.
		return true;
	}
	
	public void ReadResourcesDescription(string line)
	{
		// For "A|B|C", the key is "A", the value is "B", and "C" is ignored. A line without '|'
		// throws at data[1], and a repeated key throws from Add.
		string[] data = line.Split('|');
		resourcesDescriptions.Add(data[0],data[1]);
	}

	public bool LoadTowersDescriptions(string file)
	{
		TextAsset dataAsText = (TextAsset) Resources.Load("Buildings/" + file, typeof(TextAsset));
		string[] lines = dataAsText.text.Split("\n"[0]);
		for(int i = 0;i < (lines.Length);i++){	
			if(lines[i].Length > 0 && lines[i][0] != '#')
			{
				ReadTowerDescription(lines[i]);
			}
		}
		return true;
	}
	
	/// <summary>
	/// Uses the same format and failure cases as ReadResourcesDescription, but writes into
	/// towersDescriptions.
	/// </summary>
	public void ReadTowerDescription(string line)
	{
		string[] data = line.Split('|');
		towersDescriptions.Add(data[0],data[1]);
	}

	public bool LoadAbilitiesDetails(string file)
	{
		TextAsset dataAsText = (TextAsset) Resources.Load("Buildings/" + file, typeof(TextAsset));
		string[] lines = dataAsText.text.Split("\n"[0]);
		for(int i = 0;i < (lines.Length);i++){	
			if(lines[i].Length > 0 && lines[i][0] != '#')
			{
				ReadAbilityDetail(lines[i]);
			}
		}
		return true;
	}

	public void ReadAbilityDetail(string line)
	{
		string[] data = line.Split('|');

		char code;
		string desc;
		List<string> descriptors = new List<string>();
		
		// char.Parse throws FormatException unless the first field is exactly one character.
		code = char.Parse(data[0]);
		desc = data[1];
		
		// For "X|Desc|p|q", the code is 'X', the description is "Desc" and the descriptors are
		// ["p", "q"]. With only two fields, the descriptor list stays empty.
		if (data.Length > 2) {
			for(int i=2; i<data.Length; ++i) descriptors.Add(data[i]);
		}

		AbilityDetails tmp = new AbilityDetails (code, desc, descriptors);

		abilityDetails.Add (code, tmp);
	}

	private void OnPointerEnter(BaseEventData dataObject)
	{
	}

	/// <summary>
	/// Only the scouts button's text depends on reportState. A hovered name or state value not
	/// listed leaves the tooltip text unchanged.
	/// </summary>
	private void OnPointerEnter(BaseEventData dataObject, GameObject hovered)
	{
		if (hovered.name == "ScoutsButton") {
			switch (reportState) {
			case -1:
				ttp.SetTooltip ("No Scouts towers available on map");
				break;
			case 0:
				ttp.SetTooltip ("No Scouts report available yet");
				break;
			case 1:
				ttp.SetTooltip ("Scouts report ready for analysis");
				break;
			}
		} else {
			switch (hovered.name) {
			case "StartBattleButton":
				ttp.SetTooltip ("Let the battle begin!");
				break;
			case "NewWaveButton":
				ttp.SetTooltip ("Skip waiting time and start new wave");
				break;
			}
		}
	}

	/// <summary>
	/// Checks ttp for null before hiding it, so hovering off a button before the tooltip is found
	/// does not throw.
	/// </summary>
	private void OnPointerExit()
	{
		if (ttp != null) {
			ttp.HideTooltip ();
		}
	}
		
	/// <summary>
	/// Wraps the action in a new TriggerEvent and appends an Entry for the given event type. Each
	/// call adds another entry, so registering twice runs the handler twice.
	/// </summary>
	private void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
	{
		EventTrigger.TriggerEvent pointerTrig = new EventTrigger.TriggerEvent();
		pointerTrig.AddListener((eventData) => { action.Invoke(eventData); });

		EventTrigger.Entry entry =  new EventTrigger.Entry
		{
			callback = pointerTrig,
			eventID = triggerType
		};

		evTrig.delegates.Add(entry);
	}

	/// <summary>
	/// The registered callback forwards the trigger's own GameObject to the two-argument
	/// OnPointerEnter, so one handler serves the scouts, start-battle and new-wave buttons.
	/// </summary>
	private void AddPointerEnterTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
	{
		EventTrigger.TriggerEvent pointerTrig = new EventTrigger.TriggerEvent();

        AddEventTrigger(evTrig,
            (d)=>{OnPointerEnter(d,evTrig.gameObject);},EventTriggerType.PointerEnter);


		EventTrigger.Entry entry =  new EventTrigger.Entry
		{
			callback = pointerTrig,
			eventID = triggerType
		};

		evTrig.delegates.Add(entry);
	}

	/// <summary>
	/// This overload discards the event data and calls a parameterless action, as used for
	/// OnPointerExit.
	/// </summary>
	private void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction action, EventTriggerType triggerType)
	{
		EventTrigger.TriggerEvent pointerTrig = new EventTrigger.TriggerEvent();
		pointerTrig.AddListener((eventData) => { action.Invoke(); });

		EventTrigger.Entry entry =  new EventTrigger.Entry
		{
			callback = pointerTrig,
			eventID = triggerType
		};

		evTrig.delegates.Add(entry);
	}
	//+++++++++++++++
}
