/*
 * Drives the build menu UI. Start walks the active child RectTransforms, matches each one by name,
 * and wires its click and hover events to handlers on this component. A main toggle shows two
 * submenus, towers and buildings, and the handlers keep at most one of them expanded; lastOpen
 * records which one was expanded when the menu closed, so reopening restores it. Click handlers
 * first cancel any pending placement on the map controller, then start a tower or
 * resource-building placement or open an encyclopedia panel. Every frame, Update tints and enables
 * the build buttons of the expanded submenu from resource checks, the one-per-map flags and the
 * scouting phase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Must sit on a GameObject whose children carry the names matched in Start, and the scene must
/// hold an object named MapManager.
/// </summary>
public class BuildingMenuPanel : MonoBehaviour {

	/// <summary>
	/// Found by name in Start. Every handler reads placement state, sounds, built flags and
	/// resource checks through it.
	/// </summary>
	private MapManager mainMapController;

	//GO Pointer enter animations
	#region Go assets
	public Button openMenu;
	public Animator openMenuAnimator;
	/// <summary>
	/// True while the two submenus are shown. OpenBuildMenu toggles it, and Update only adjusts
	/// animator speeds while it is set.
	/// </summary>
	public bool menuOpen;

	public Button buildTowers;
	public Animator towersAnimator;
	/// <summary>
	/// Starts true in Start, so Update runs the tower affordability checks from the first frame.
	/// </summary>
	public bool towersOpen;
	public Image towerLine;

	public Button buildBuildings;
	public Animator buildingsAnimator;
	public bool buildingsOpen;
	public Image buildingsLine;

	public Button buildGuardsTower;
	public Animator guardsAnimator;
	public Button infoGuardsTower;
	public Image archery;

	public Button buildCatapult;
	public Animator catapultAnimator;
	public Button infoCatapult;
	public Image artillery;

	public Button buildScouts;
	public Animator scoutsAnimator;
	public Button infoScouts;
	public Image scouts;

	public Button buildLumberjack;
	public Animator lumberjackAnimator;
	public Button infoLumberjack;
	public Image lumberjack;

	public Button buildIronMine;
	public Animator mineAnimator;
	public Button infoMine;
	public Image ironMine;

	public Button buildQuarry;
	public Animator quarryAnimator;
	public Button infoQuarry;
	public Image quarry;

	public Button buildBuildersTent;
	public Animator buildersAnimator;
	public Button infoBuilders;
	public Image buildersTent;
	#endregion

	//Menu open animations
	public Animator towersMenu, buildingsMenu;

	//Stack menu
	//1 - towers, 2 - buildings
	public int lastOpen = 0;

	public float standardMenuSpeed = 5;

	// Use this for initialization
	void Start () {

		// GameObject.Find matches the exact name, so an active object called MapManager with a
		// MapManager component has to exist when Start runs.
		mainMapController = (GameObject.Find ("MapManager")).GetComponent<MapManager> ();
		towersOpen = true;
		// Includes this object's own RectTransform and only active children. A public field keeps
		// its inspector value only if no active child has the matching name.
		RectTransform[] buildButtons = gameObject.GetComponentsInChildren<RectTransform> ();
		foreach (RectTransform child in buildButtons) {
			// Each case expects the named child to carry the components it fetches: a Button and
			// an EventTrigger, plus an Animator (and an Image for build buttons). A missing one
			// leaves a null that the following calls use.
			switch (child.name) {
			//animators
			case "TowersMenu":
				towersMenu = child.GetComponent<Animator>();
				break;
			case "BuildingsMenu":
				buildingsMenu = child.GetComponent<Animator>();
				break;
			// The info buttons open an encyclopedia on click and only change the tooltip on hover;
			// they have no grow animation.
			case "InfoT1":
				infoGuardsTower = child.GetComponent<Button>();
				// The name string is later used as the lookup key into towerStats, so it has to
				// match the key spelling exactly.
				infoGuardsTower.onClick.AddListener(() => { TowerEncyclopedia("Guards Tower"); } );
				EventTrigger infoTrig1 = child.gameObject.GetComponent<EventTrigger>();
				// Hover goes through the helper that passes this child's GameObject, so
				// OnPointerEnter can switch on its name.
				AddPointerEnterTrigger(infoTrig1, OnPointerEnter, EventTriggerType.PointerEnter);
				// OnPointerExit takes no arguments, so this resolves to the parameterless-action
				// overload of AddEventTrigger.
				AddEventTrigger(infoTrig1, OnPointerExit, EventTriggerType.PointerExit);
				break;

			case "InfoT2":
				infoCatapult = child.GetComponent<Button>();
				infoCatapult.onClick.AddListener(() => { TowerEncyclopedia("Catapult"); } );
				EventTrigger infoTrig2 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(infoTrig2, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(infoTrig2, OnPointerExit, EventTriggerType.PointerExit);
				break;

			case "InfoT3":
				infoScouts = child.GetComponent<Button>();
				infoScouts.onClick.AddListener(() => { TowerEncyclopedia("Scouts"); } );
				EventTrigger infoTrig3 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(infoTrig3, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(infoTrig3, OnPointerExit, EventTriggerType.PointerExit);
				break;

			case "InfoB1":
				infoLumberjack = child.GetComponent<Button>();
				infoLumberjack.onClick.AddListener(() => { BuildingEncyclopedia("Lumberjack"); } );
				EventTrigger infoTrig4 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(infoTrig4, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(infoTrig4, OnPointerExit, EventTriggerType.PointerExit);
				break;

			case "InfoB2":
				infoQuarry = child.GetComponent<Button>();
				infoQuarry.onClick.AddListener(() => { BuildingEncyclopedia("Quarry"); } );
				EventTrigger infoTrig5 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(infoTrig5, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(infoTrig5, OnPointerExit, EventTriggerType.PointerExit);
				break;

			case "InfoB3":
				infoMine = child.GetComponent<Button>();
				infoMine.onClick.AddListener(() => { BuildingEncyclopedia("Iron Mine"); } );
				EventTrigger infoTrig6 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(infoTrig6, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(infoTrig6, OnPointerExit, EventTriggerType.PointerExit);
				break;

			case "InfoB4":
				infoBuilders = child.GetComponent<Button>();
				infoBuilders.onClick.AddListener(() => { BuildingEncyclopedia("Builders Tent"); } );
				EventTrigger infoTrig7 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(infoTrig7, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(infoTrig7, OnPointerExit, EventTriggerType.PointerExit);
				break;


				//buttons init
			case "Build":
				// The main toggle button. Its Animator drives the hover grow, while the submenu
				// slide comes from towersMenu and buildingsMenu.
				openMenu = child.GetComponent<Button> ();
				openMenuAnimator = child.GetComponent<Animator> ();
				EventTrigger trig = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(trig, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(trig, OnPointerExit, EventTriggerType.PointerExit);
				openMenu.onClick.AddListener(() => { OpenBuildMenu(); } );
				break;
				
			case "Towers":
				buildTowers = child.GetComponent<Button> ();
				towersAnimator = child.GetComponent<Animator> ();
				EventTrigger trig1 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(trig1, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(trig1, OnPointerExit, EventTriggerType.PointerExit);
				buildTowers.onClick.AddListener(() => { OpenTowers(); } );
				break;
				
			case "Buildings":
				buildBuildings = child.GetComponent<Button> ();
				buildingsAnimator = child.GetComponent<Animator> ();
				EventTrigger trig2 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(trig2, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(trig2, OnPointerExit, EventTriggerType.PointerExit);
				buildBuildings.onClick.AddListener(() => { OpenBuildings(); } );
				break;
				
			case "GuardsTower":
				buildGuardsTower = child.GetComponent<Button> ();
				guardsAnimator = child.GetComponent<Animator> ();
				EventTrigger trig3 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(trig3, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(trig3, OnPointerExit, EventTriggerType.PointerExit);
				// BuildTower maps these chars to tower names: 'A' Guards Tower, 'T' Catapult, 'S'
				// Scouts.
				buildGuardsTower.onClick.AddListener(() => { BuildTower ('A'); } );
				// Update later tints this Image red and disables the Button when the tower cannot
				// be afforded.
				archery = child.GetComponent<Image>();
				break;
				
			case "Catapult":
				buildCatapult = child.GetComponent<Button> ();
				catapultAnimator = child.GetComponent<Animator> ();
				EventTrigger trig4 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(trig4, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(trig4, OnPointerExit, EventTriggerType.PointerExit);
				buildCatapult.onClick.AddListener(() => { BuildTower ('T'); } );
				artillery = child.GetComponent<Image>();
				break;
				
			case "Scouts":
				buildScouts = child.GetComponent<Button> ();
				scoutsAnimator = child.GetComponent<Animator> ();
				EventTrigger trig5 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(trig5, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(trig5, OnPointerExit, EventTriggerType.PointerExit);
				buildScouts.onClick.AddListener(() => { BuildTower ('S'); } );
				scouts = child.GetComponent<Image>();
				break;

			case "Lumberjack":
				buildLumberjack = child.GetComponent<Button> ();
				lumberjackAnimator = child.GetComponent<Animator> ();
				EventTrigger trig6 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(trig6, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(trig6, OnPointerExit, EventTriggerType.PointerExit);
				// The same strings are passed to CheckResourcesResBuilding in Update and shown in
				// the tooltips.
				buildLumberjack.onClick.AddListener(() => { BuildBuilding("Lumberjack"); } );
				lumberjack = child.GetComponent<Image>();
				break;
				
			case "IronMine":
				buildIronMine = child.GetComponent<Button> ();
				mineAnimator = child.GetComponent<Animator> ();
				EventTrigger trig7 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(trig7, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(trig7, OnPointerExit, EventTriggerType.PointerExit);
				buildIronMine.onClick.AddListener(() => { BuildBuilding("Iron Mine"); } );
				ironMine = child.GetComponent<Image>();
				break;
				
			case "Quarry":
				buildQuarry = child.GetComponent<Button> ();
				quarryAnimator = child.GetComponent<Animator> ();
				EventTrigger trig8 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(trig8, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(trig8, OnPointerExit, EventTriggerType.PointerExit);
				buildQuarry.onClick.AddListener(() => { BuildBuilding("Quarry"); } );
				quarry = child.GetComponent<Image>();
				break;
				
			case "BuildersTent":
				buildBuildersTent = child.GetComponent<Button> ();
				buildersAnimator = child.GetComponent<Animator> ();
				EventTrigger trig9 = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(trig9, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(trig9, OnPointerExit, EventTriggerType.PointerExit);
				buildBuildersTent.onClick.AddListener(() => { BuildBuilding("Builders Tent"); } );
				buildersTent = child.GetComponent<Image>();
				break;

			}
		}
	}

	/// <summary>
	/// Clears other UI state before a menu action: deselects the map tower, closes the new-tower
	/// panel and closes the settings panel. The encyclopedia handlers skip it.
	/// </summary>
	public void Clicking(){
		mainMapController.DeselectTower ();
		GUIManager.GUIMain.newTowerGUI.ClosePanel ();

		GUIManager.GUIMain.lowerGUI.closeSettingsPanel();
	}

	/// <summary>
	/// Toggles the whole menu. Opening sets openMenu on both submenu animators and re-expands the
	/// submenu saved in lastOpen; closing goes through CloseMenu.
	/// </summary>
	public void OpenBuildMenu(){

		mainMapController.soundController.buttonClick.Play ();
		Clicking ();

		// Cancels any in-progress tower or resource-building placement, so toggling the menu never
		// leaves a pending construction attached to the mouse.
		if (mainMapController.buildingTower) {
			mainMapController.mouseController.DropConstruction();		
		}
		if (mainMapController.buildingResources) {
			mainMapController.mouseController.DropBuildingConstruction();		
		}
		if (!menuOpen) {
			menuOpen = true;
			towersMenu.SetBool ("openMenu", true);
			buildingsMenu.SetBool ("openMenu", true);
			// Example: towers were expanded when the menu last closed, so lastOpen is 1;
			// OpenTowers finds towersOpen false, sets it true and expands it. With lastOpen 0,
			// nothing expands. The restore also plays the click sound and runs Clicking a second
			// time.
			if (lastOpen == 1)
				OpenTowers ();
			else if (lastOpen == 2) {
				OpenBuildings();
			}

		} else {
			CloseMenu ();


		}

		// The tooltip is refreshed after the toggle so it names the action the next click will
		// perform.
		if (!menuOpen)
			GUIManager.GUIMain.ttp.SetTooltip ("Open building menu");
		else GUIManager.GUIMain.ttp.SetTooltip ("Close building menu");
	}

	/// <summary>
	/// Resets lastOpen to 0 before the close calls, so only a submenu that is actually expanded
	/// gets recorded. CloseTowers runs last, so it would win if both flags were set.
	/// </summary>
	public void CloseMenu(){
		menuOpen = false;
		lastOpen = 0;
		CloseBuildings ();
		CloseTowers ();
		towersMenu.SetBool ("openMenu", false);
		buildingsMenu.SetBool ("openMenu", false);
	}


	/// <summary>
	/// Toggles the towers submenu. Opening it collapses the buildings submenu first, so the two
	/// never stay expanded together.
	/// </summary>
	public void OpenTowers(){
		mainMapController.soundController.buttonClick.Play ();
		Clicking ();
		if (!towersOpen) {
			CloseBuildings();
			towersOpen = true;
			towersMenu.SetBool ("expandMenu", true);

		} else {
			// Collapsing here sets the flag directly instead of calling CloseTowers, so lastOpen
			// is not written; a submenu collapsed by hand is not restored on reopen.
			towersOpen = false;
			towersMenu.SetBool ("expandMenu", false);
			
		}
		
		if (!towersOpen)
			GUIManager.GUIMain.ttp.SetTooltip ("Open Towers building menu");
		else GUIManager.GUIMain.ttp.SetTooltip ("Close Towers building menu");

	}

	/// <summary>
	/// Does nothing when towers are already collapsed. Otherwise it records 1 in lastOpen for
	/// CloseMenu and OpenBuildMenu.
	/// </summary>
	public void CloseTowers(){
		if (towersOpen) {
			lastOpen = 1;
			towersOpen = false;
			towersMenu.SetBool ("expandMenu", false);
			
		}

	}

	/// <summary>
	/// Mirror of OpenTowers for the buildings submenu. Opening it collapses towers through
	/// CloseTowers.
	/// </summary>
	public void OpenBuildings(){
		mainMapController.soundController.buttonClick.Play ();
		Clicking ();
		if (!buildingsOpen) {
			CloseTowers();
			buildingsOpen = true;
			buildingsMenu.SetBool ("expandMenu", true);
		
		} else {
			buildingsOpen = false;
			buildingsMenu.SetBool ("expandMenu", false);
			
		}
		
		if (!buildingsOpen)
			GUIManager.GUIMain.ttp.SetTooltip ("Open Buildings menu");
		else GUIManager.GUIMain.ttp.SetTooltip ("Close Buildings menu");

	}

	/// <summary>
	/// Records 2 in lastOpen only when buildings were expanded, then collapses them.
	/// </summary>
	public void CloseBuildings(){
		if (buildingsOpen) {
			lastOpen = 2;
			buildingsOpen = false;
			buildingsMenu.SetBool ("expandMenu", false);
			
		}
		
	}
	/// <summary>
	/// Matches the UnityAction&lt;BaseEventData&gt; parameter of AddPointerEnterTrigger; the
	/// listener that helper registers calls the two-argument overload below.
	/// </summary>
	void OnPointerEnter (BaseEventData dataObject){}
	/// <summary>
	/// Switches on the hovered trigger's GameObject name. It sets that button's "grows" animator
	/// flag and picks a tooltip. An unmatched name does nothing.
	/// </summary>
	void OnPointerEnter (BaseEventData dataObject, GameObject hovered){
		switch (hovered.name) {
		// The tooltip text reflects the current open state, the same text the click handlers set
		// after toggling.
		case "Build":
			openMenuAnimator.SetBool("grows", true);
			//TOOLTIP
			if (!menuOpen)
				GUIManager.GUIMain.ttp.SetTooltip ("Open building menu");
			else GUIManager.GUIMain.ttp.SetTooltip ("Close building menu");
			break;

		case "Towers":
			towersAnimator.SetBool("grows", true);
			//TOOLTIP
			if (!towersOpen)
				GUIManager.GUIMain.ttp.SetTooltip ("Open Towers building menu");
			else GUIManager.GUIMain.ttp.SetTooltip ("Close Towers building menu");
			break;
			
		case "Buildings":
			buildingsAnimator.SetBool("grows", true);
			//TOOLTIP
			if (!buildingsOpen)
				GUIManager.GUIMain.ttp.SetTooltip ("Open Buildings menu");
			else GUIManager.GUIMain.ttp.SetTooltip ("Close Buildings menu");
			break;
			
		// Tower buttons use the Tttp tooltip, which takes the tower name with false; resource
		// buildings use BCttp with true.
		case "GuardsTower":
			guardsAnimator.SetBool("grows", true);
			//TOOLTIP
			GUIManager.GUIMain.Tttp.SetTooltip ("Guards Tower", false);
			break;
			
		case "Catapult":
			catapultAnimator.SetBool("grows", true);
			//TOOLTIP
			GUIManager.GUIMain.Tttp.SetTooltip ("Catapult", false);
			break;
			
		case "Scouts":
			scoutsAnimator.SetBool("grows", true);
			//TOOLTIP
			GUIManager.GUIMain.Tttp.SetTooltip ("Scouts", false);
			break;
			
		// Once the building exists on the map, the cost tooltip is replaced by the one-per-map
		// message. Update disables the button in the same case.
		case "Lumberjack":
			lumberjackAnimator.SetBool("grows", true);
			//TOOLTIP
			if (!mainMapController.lumberjackBuilt)
				GUIManager.GUIMain.BCttp.SetTooltip ("Lumberjack", true);
			else GUIManager.GUIMain.ttp.SetTooltip ("Only one Lumberjack per map can be built");
			break;
			
		case "Quarry":
			quarryAnimator.SetBool("grows", true);
			//TOOLTIP
			if (!mainMapController.quarryBuilt)
				GUIManager.GUIMain.BCttp.SetTooltip ("Quarry", true);
			else GUIManager.GUIMain.ttp.SetTooltip ("Only one Quarry per map can be built");
			break;
			
		case "IronMine":
			mineAnimator.SetBool("grows", true);
			//TOOLTIP
			if (!mainMapController.ironmineBuilt)
				GUIManager.GUIMain.BCttp.SetTooltip ("Iron Mine", true);
			else GUIManager.GUIMain.ttp.SetTooltip ("Only one Iron Mine per map can be built");
			break;
			
		case "BuildersTent":
			buildersAnimator.SetBool("grows", true);
			//TOOLTIP
			if (!mainMapController.hasBuildersTent)
				GUIManager.GUIMain.BCttp.SetTooltip ("Builders Tent", true);
			else GUIManager.GUIMain.ttp.SetTooltip ("Only one Builders Tent per map can be built");
			break;

		// Info buttons only set a text tooltip; the exit handler still resets every grow flag and
		// hides all tooltips.
		case "InfoT1":
			GUIManager.GUIMain.ttp.SetTooltip ("Tower Encyclopedia: Guards Tower");
			break;
		case "InfoT2":
			GUIManager.GUIMain.ttp.SetTooltip ("Tower Encyclopedia: Catapult Tower");
			break;
		case "InfoT3":
			GUIManager.GUIMain.ttp.SetTooltip ("Tower Encyclopedia: Scouts Tower");
			break;
		case "InfoB1":
			GUIManager.GUIMain.ttp.SetTooltip ("Buildings Encyclopedia: Lumberjack");
			break;
		case "InfoB2":
			GUIManager.GUIMain.ttp.SetTooltip ("Buildings Encyclopedia: Quarry");
			break;
		case "InfoB3":
			GUIManager.GUIMain.ttp.SetTooltip ("Buildings Encyclopedia: Iron Mine");
			break;
		case "InfoB4":
			GUIManager.GUIMain.ttp.SetTooltip ("Buildings Encyclopedia: Builders Tent");
			break;
		}
	}

	/// <summary>
	/// Closes the menu and drops any pending placement before asking the map controller to start
	/// placing the named resource building, so only one construction is pending at a time.
	/// </summary>
	public void BuildBuilding (string name){
		mainMapController.soundController.buttonClick.Play ();
		Clicking ();
		CloseMenu ();
		if (mainMapController.buildingTower) {
			mainMapController.mouseController.DropConstruction();		
		}
		if (mainMapController.buildingResources) {
			mainMapController.mouseController.DropBuildingConstruction();		
		}
		mainMapController.InitResourcesBuilding (name);

	}

	/// <summary>
	/// Unlike the build handlers, it neither calls Clicking nor closes the menu. The name has to be
	/// a key in towerStats, and the strings passed from Start are "Guards Tower", "Catapult" and
	/// "Scouts".
	/// </summary>
	public void TowerEncyclopedia(string name){
		mainMapController.soundController.buttonClick.Play ();
		if (mainMapController.buildingTower) {
			mainMapController.mouseController.DropConstruction();		
		}
		if (mainMapController.buildingResources) {
			mainMapController.mouseController.DropBuildingConstruction();		
		}
		GUIManager.GUIMain.towerEnGUI.OpenTowerEncyclopediaPanel (mainMapController.towerStats [name]);
	}

	/// <summary>
	/// Same flow as TowerEncyclopedia, but it passes the building name string straight to the
	/// resources panel instead of looking up stats.
	/// </summary>
	public void BuildingEncyclopedia(string name){
		mainMapController.soundController.buttonClick.Play ();
		if (mainMapController.buildingTower) {
			mainMapController.mouseController.DropConstruction();		
		}
		if (mainMapController.buildingResources) {
			mainMapController.mouseController.DropBuildingConstruction();		
		}
		GUIManager.GUIMain.buildingsEnGUI.OpenResourcesPanel (name);
	}

	/// <summary>
	/// Closes the menu before playing the sound, unlike BuildBuilding. It drops any pending
	/// placement, then maps the type char to a tower name for InitTowerBuilding.
	/// </summary>
	public void BuildTower (char type){
		CloseMenu ();
		mainMapController.soundController.buttonClick.Play ();
		Clicking ();
		if (mainMapController.buildingTower) {
			mainMapController.mouseController.DropConstruction();		
		}
		if (mainMapController.buildingResources) {
			mainMapController.mouseController.DropBuildingConstruction();		
		}
		switch (type) {
		case 'A':
			mainMapController.InitTowerBuilding("Guards Tower");
			break;
		case 'T':
			mainMapController.InitTowerBuilding("Catapult");
			break;
		case 'S':
			mainMapController.InitTowerBuilding("Scouts");
			break;
		// For 'M' and any other char, the menu is closed and placement dropped, but no new
		// placement starts.
		case 'M':
			break;
		}

	}

	/// <summary>
	/// Runs every frame. It keeps the menu animations at a fixed real-time pace and refreshes the
	/// availability of the buttons in whichever submenu is expanded.
	/// </summary>
	void Update(){
		if (menuOpen) {
			// Dividing by timeScale cancels the game speed. Example: at timeScale 2 the speed
			// becomes 0.5, so the animation advances at its normal real-time rate.
			openMenuAnimator.speed = 1f/Time.timeScale;
			buildingsMenu.speed = 1f/Time.timeScale;
			towersMenu.speed = 1f/Time.timeScale;
		}
		// Only the expanded submenu is refreshed, so a collapsed submenu keeps the tint and
		// enabled state from its last refresh.
		if (towersOpen) {
			// A tower is buildable only when its resources suffice and the GUI is not in the
			// scouting phase.
			if (mainMapController.CheckResources ("Guards Tower") && !GUIManager.GUIMain.scoutingPhase) {
				archery.color = new Color (1f, 1, 1, 1f);
				buildGuardsTower.enabled = true;
			} else {
				// Unaffordable buttons get a translucent red tint. Disabling the Button component
				// stops it from reacting to clicks.
				archery.color = new Color (0.8f, 0, 0, 0.8f);
				buildGuardsTower.enabled = false;
			}

			if (mainMapController.CheckResources ("Catapult") && !GUIManager.GUIMain.scoutingPhase) {
				artillery.color = new Color (1, 1, 1, 1f);
				buildCatapult.enabled = true;
			} else {
				artillery.color = new Color (0.8f, 0, 0, 0.8f);
				buildCatapult.enabled = false;
			}

			if (mainMapController.CheckResources ("Scouts") && !GUIManager.GUIMain.scoutingPhase) {
				scouts.color = new Color (1, 1, 1, 1f);
				buildScouts.enabled = true;
			} else {
				scouts.color = new Color (0.8f, 0, 0, 0.8f);
				buildScouts.enabled = false;
			}
		
		}
		if (buildingsOpen) {
			// Resource buildings also require that none of that kind has been built yet, the
			// one-per-map rule also shown in the hover tooltips.
			if (!mainMapController.lumberjackBuilt && mainMapController.CheckResourcesResBuilding ("Lumberjack") && !GUIManager.GUIMain.scoutingPhase) {
				lumberjack.color = new Color (1, 1, 1, 1f);
				buildLumberjack.enabled = true;
			} else {
				lumberjack.color = new Color (0.8f, 0, 0, 0.8f);
				buildLumberjack.enabled = false;
			}
			if (!mainMapController.ironmineBuilt && mainMapController.CheckResourcesResBuilding ("Iron Mine") && !GUIManager.GUIMain.scoutingPhase) {
				ironMine.color = new Color (1, 1, 1, 1f);
				buildIronMine.enabled = true;
			} else {
				ironMine.color = new Color (0.8f, 0, 0, 0.8f);
				buildIronMine.enabled = false;
			}
			if (!mainMapController.quarryBuilt && mainMapController.CheckResourcesResBuilding ("Quarry") && !GUIManager.GUIMain.scoutingPhase) {
				quarry.color = new Color (1, 1, 1, 1f);
				buildQuarry.enabled = true;
			} else {
				quarry.color = new Color (0.8f, 0, 0, 0.8f);
				buildQuarry.enabled = false;
			}
			if (!mainMapController.hasBuildersTent && mainMapController.CheckResourcesResBuilding ("Builders Tent") && !GUIManager.GUIMain.scoutingPhase) {
				buildersTent.color = new Color (1, 1, 1, 1f);
				buildBuildersTent.enabled = true;
			} else {
				buildersTent.color = new Color (0.8f, 0, 0, 0.8f);
				buildBuildersTent.enabled = false;
			}

			}
	}


	/// <summary>
	/// Shared by every trigger in the menu. Whichever button the pointer leaves, it hides all three
	/// tooltip kinds and clears the "grows" flag on all ten button animators.
	/// </summary>
	void OnPointerExit () {
		GUIManager.GUIMain.ttp.HideTooltip ();
		GUIManager.GUIMain.Tttp.HideTooltip ();
		GUIManager.GUIMain.BCttp.HideTooltip ();
		openMenuAnimator.SetBool("grows", false);
		towersAnimator.SetBool("grows", false);
		buildingsAnimator.SetBool("grows", false);
		guardsAnimator.SetBool("grows", false);
		catapultAnimator.SetBool("grows", false);
		scoutsAnimator.SetBool("grows", false);
		lumberjackAnimator.SetBool("grows", false);
		quarryAnimator.SetBool("grows", false);
		mineAnimator.SetBool("grows", false);
		buildersAnimator.SetBool("grows", false);

	}

	/// <summary>
	/// Wraps an action in a new TriggerEvent and appends it to the trigger's entry list under the
	/// given event type. Each call adds another entry, so the action runs once per registration.
	/// </summary>
	void AddEventTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType){

		EventTrigger.TriggerEvent trigEvent = new EventTrigger.TriggerEvent ();
		trigEvent.AddListener ((eventData) => { action(eventData); } );
		EventTrigger.Entry entry = new EventTrigger.Entry {callback = trigEvent, eventID = triggerType };
		evTrig.delegates.Add (entry);
	}

	/// <summary>
	/// Used for hover: registers a PointerEnter listener that ignores the action argument and calls
	/// the two-argument OnPointerEnter with the trigger's own GameObject.
	/// </summary>
	void AddPointerEnterTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType){

		EventTrigger.TriggerEvent trigEvent = new EventTrigger.TriggerEvent ();
		// The lambda captures evTrig, so the name switched on is the object that owns the trigger,
		// not whatever the event data reports.
		AddEventTrigger(evTrig, (d) => {  this.OnPointerEnter(d, evTrig.gameObject); }, EventTriggerType.PointerEnter);
		EventTrigger.Entry entry = new EventTrigger.Entry {callback = trigEvent, eventID = triggerType };
		evTrig.delegates.Add (entry);
	}
	/// <summary>
	/// Overload for actions without parameters. The event data is dropped, which lets the
	/// parameterless OnPointerExit be registered directly.
	/// </summary>
	void AddEventTrigger(EventTrigger evTrig, UnityAction action, EventTriggerType triggerType){
		
		EventTrigger.TriggerEvent trigEvent = new EventTrigger.TriggerEvent ();
		trigEvent.AddListener ((eventData) => {  action(); } );
		EventTrigger.Entry entry = new EventTrigger.Entry {callback = trigEvent, eventID = triggerType };
		evTrig.delegates.Add (entry);
	}
}
