/*
 * Drives a hero detail panel in two modes: a tavern mode set up by InitPanel, where the hero can
 * be hired, and a display mode set up by InitDisplayPanel, where a hired hero is shown with
 * dismiss, load-into-tower and inventory buttons. Both initializers scan the panel's child
 * RectTransforms by name, wire button and EventTrigger handlers, and collect Text fields tagged
 * HeroPanelVar into a name-keyed dictionary. EvalVar writes one hero stat into the matching Text.
 * InitPanel calls it as it finds each field, while display mode fills the fields later through
 * SetHeroPanel. Loading a hero works on the tower currently selected in MapManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class HeroPanelGUI : MonoBehaviour {

	private Hero hero;
	private GUIManager GUIMain;
	private MapManager mainMapController;

	/// <summary>
	/// Text fields keyed by their GameObject name; these names are the cases EvalVar switches on.
	/// </summary>
	private Dictionary<string, Text> elements;
	RectTransform panel;
	RectTransform portrait;
	RectTransform hireButton;
	RectTransform reqPanel;
	bool reqPanelShifted;
	RectTransform dismissButton;
	RectTransform loadButton;
	RectTransform inventoryButton;
	private ToolTip ttp;

	/// <summary>
	/// Tavern that opened this panel in hire mode; it supplies the tooltip and the HireHero call
	/// used by OnHiring.
	/// </summary>
	TavernGUI tg;

	public void InitPanel(Hero hero, TavernGUI tg){
		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
		elements = new Dictionary<string, Text>();
		panel = GetComponent<RectTransform>();
		this.hero = hero;
		this.tg = tg;
		// GetComponentsInChildren without arguments skips inactive objects, so each named child
		// must be active when this runs or its field stays null.
		RectTransform[] panelsWithinCanvas = gameObject.GetComponentsInChildren<RectTransform>();
		
		ttp = tg.ttp;
		
		foreach(RectTransform curr in panelsWithinCanvas){
			if(curr.name == "Portrait"){
				portrait = curr.GetComponent<RectTransform>();
				// The sprite path is built from the hero's pictureFile; Resources.Load returns
				// null when no asset matches.
				portrait.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Heroes/Graphics/" + hero.pictureFile);
			} else if(curr.name == "ExitButton"){
				curr.GetComponent<Button>().onClick.AddListener(
					() => {ExitPanel();
					});
			} else if(curr.name == "HireButton"){
				hireButton = curr.GetComponent<RectTransform>();
				EventTrigger hireEventTrigger = curr.gameObject.GetComponent<EventTrigger>();
				AddEventTrigger(hireEventTrigger, OnHiring, EventTriggerType.PointerClick);
            } else if (curr.tag == "HeroPanelVar") {
				// Dictionary.Add throws on a duplicate key, so two tagged children with the same
				// name fail here.
				elements.Add(curr.name, curr.GetComponent<Text>());
				if(curr.name == "Required"){
					// reqPanel is set before EvalVar runs on this same child, and the Required
					// case needs it to resize the box.
					reqPanel = curr.parent.GetComponent<RectTransform>();
				}
                EvalVar(curr.name, hero);
            }
        }
    }

    public void InitDisplayPanel() {
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
        // Display mode takes the tooltip from the global GUIManager instead of from a tavern.
        ttp = GUIManager.GUIMain.ttp;
        elements = new Dictionary<string, Text>();
        panel = GetComponent<RectTransform>();
        panel.position = new Vector2(0f, 28f);
        RectTransform[] panelsWithinCanvas = gameObject.GetComponentsInChildren<RectTransform>();

        foreach (RectTransform curr in panelsWithinCanvas) {
            if (curr.name == "Portrait") {
                portrait = curr.GetComponent<RectTransform>();
            }else if (curr.name == "DismissButton") {
                dismissButton = curr.GetComponent<RectTransform>();
                dismissButton.GetComponent<Button>().onClick.AddListener(
                    () => { DismissHero();
                    }
                );
                // The buttons are forced visible here; SetHeroPanel later hides the ones its mode
                // does not use.
                dismissButton.gameObject.SetActive(true);
            } else if (curr.name == "ExitButton") {
                curr.GetComponent<Button>().onClick.AddListener(
                    () => { 
						ExitPanel();
                    });
            } else if (curr.name == "LoadInTowerButton") {
                loadButton = curr.GetComponent<RectTransform>();
                loadButton.GetComponent<Button>().onClick.AddListener(
                    () => { LoadOnTower();});
                loadButton.gameObject.SetActive(true);
            } else if(curr.name == "InventoryButton") {
				inventoryButton = curr.GetComponent<RectTransform>();
				EventTrigger inventoryEventTrigger = curr.gameObject.GetComponent<EventTrigger>();
				AddEventTrigger(inventoryEventTrigger, EnterInventory, EventTriggerType.PointerClick);
                inventoryButton.gameObject.SetActive(true);
            } else if (curr.tag == "HeroPanelVar") {
                elements.Add(curr.name, curr.GetComponent<Text>());
                if (curr.name == "Required") {
                    reqPanel = curr.parent.GetComponent<RectTransform>();
                }
            }
        }
    }

    /// <summary>
    /// Requires InitDisplayPanel first, since it uses portrait, the buttons and the collected
    /// elements. The bool picks the mode: true shows dismiss and inventory, while false shows only
    /// the load button and also needs MapManager.selectedTower to be non-null for the compatibility
    /// check.
    /// </summary>
    public void SetHeroPanel(Hero hero, bool panel) {
        this.hero = hero;
        portrait.GetComponent<Image>().sprite = Resources.Load<Sprite>("Heroes/Graphics/" + hero.pictureFile);
        foreach (KeyValuePair<string, Text> curr in elements) {
            EvalVar(curr.Key, hero);
        }
        if (panel) {
            dismissButton.gameObject.SetActive(true);
            loadButton.gameObject.SetActive(false);
            inventoryButton.gameObject.SetActive(true);
        } else {
            dismissButton.gameObject.SetActive(false);
            loadButton.gameObject.SetActive(true);

            // Any result other than 1 counts as incompatible, so the button turns red and its
            // Button component is disabled. The else branch restores white and re-enables it,
            // because the same panel is reused for each hero.
            if (mainMapController.selectedTower.CheckHeroCompatibility(this.hero) != 1) {
                Debug.Log(
                    mainMapController.selectedTower.CheckHeroCompatibility(this.hero));
                loadButton.GetComponent<Image>().color = Color.red;
                loadButton.GetComponent<Button>().enabled = false;
            } else {
                // InitDisplayPanel's listener loads the hero.
                loadButton.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                loadButton.GetComponent<Button>().enabled = true;
            }
            inventoryButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Writes one hero value into the Text registered under name. Names with no case are ignored,
    /// but a case name missing from elements throws on the lookup.
    /// </summary>
    public void EvalVar(string name, Hero hero){
		switch(name){
			case "HeroName":
				elements[name].text = hero.heroName.ToString();
				break;
			case "Profession":
				elements[name].text = hero.profession.ToString() + ", " + hero.race.ToString();
				break;
			case "Description":
				elements[name].text = hero.heroDescription.ToString();
				break;
			case "Exp":
				elements[name].text = hero.heroExperience.ToString();
				break;
			case "Level":
				elements[name].text = hero.heroLevel.ToString();
				break;
			case "ExpToNext":
				// Example: level 2 gives (2 + 1) * 30 = 90.
				elements[name].text = ((hero.heroLevel + 1) * 30).ToString();
				break;
			case "Damage":
				// Modifiers are fractions shown as a percent: a damageMod of 0.25 gives "+25%".
				elements[name].text = "+" + (hero.damageMod*100).ToString() + "%";
				break;
			case "Range":
				elements[name].text = "+" + (hero.rangeMod*100).ToString() + "%";
				break;
			case "FireRate":
				elements[name].text = "+" + (hero.fireRateMod*100).ToString() + "%";
				break;
			case "DamageBonus":
				elements[name].text = "+" + hero.damageBonus;
				break;
			case "Required":
				// The first matching rule wins: all towers, then the category list, then the
				// specific tower list, then the single minTowerType letter. If none applies, the
				// Text keeps its previous contents.
				if(hero.allTowersCompatible){
					elements[name].text = "All towers";
				}else if(hero.categoriesOfTowersCompatible != null){
					string categoryList = string.Empty;
					// Entries are joined with "," and no space, and each is compared against
					// Last() so the final entry gets no separator: A and B become "A,B".
					foreach (string currType in hero.categoriesOfTowersCompatible) {
						if (hero.categoriesOfTowersCompatible.Last() != currType){
							categoryList += (currType + ",");
						}else {
							categoryList += currType;
						}
					}
					elements[name].text = categoryList;
				}else if(hero.specificTowersCompatible != null){
					string towerList = string.Empty;
					// Same joining as the category list, but with ", " between entries.
					foreach (string currType in hero.specificTowersCompatible) {
						if (hero.specificTowersCompatible.Last() != currType){
							towerList += (currType + ", ");
						}else {
							towerList += currType;
						}
					}
					elements[name].text = towerList;
				}else if(hero.minTowerType != 'B'){
					elements[name].text = hero.minTowerType.ToString();
				}
				// The box width follows the text. A preferred width of 80 gives 100, and the
				// height is kept from sizeDelta[1].
				reqPanel.sizeDelta = new Vector2(elements[name].preferredWidth + 20, reqPanel.sizeDelta[1]);
				// Shifts the box 2 units right on the first evaluation only, so repeated SetHeroPanel
				// and InitPanel calls leave it in place.
				if(!reqPanelShifted){
					reqPanel.localPosition = new Vector3(reqPanel.localPosition.x + 2, reqPanel.localPosition.y, 0);
					reqPanelShifted = true;
				}
				break;
			case "Gold":
				elements[name].text = hero.hiringCost.ToString();
				break;
			case "MinStay":
				elements[name].text = hero.wavesBetweenMovingFromTower.ToString() + " turns";
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// The tavern's HireHero decides success. Only then is the tavern rebuilt and this panel
	/// hidden, and the hired heroes list is reopened through OpenHeroesPanel(0) if it is open.
	/// </summary>
	private void OnHiring(BaseEventData dataObject){
        mainMapController.soundController.buttonClick.Play();
        if (tg.tv.HireHero(hero.heroId)) {
            tg.RebuildTavern();
            panel.gameObject.SetActive(false);
            if (GUIManager.GUIMain.hiredHeroesPanelOpen) {
                GUIManager.GUIMain.hhGUI.OpenHeroesPanel(0);
            }
        }
    }

	private void DismissHero(){
        mainMapController.soundController.buttonClick.Play();
    }

	/// <summary>
	/// Does nothing when no tower is selected. A LoadHeroInTower result of 1 reopens the tower
	/// stats panel. If the tower then holds a hero, its hero slot is refreshed. This panel and the
	/// hired heroes list are closed, and the open flag is cleared.
	/// </summary>
	private void LoadOnTower() {

        mainMapController.soundController.buttonClick.Play();
        if (mainMapController.selectedTower != null) {
            if (mainMapController.selectedTower.LoadHeroInTower(hero) == 1) {
                GUIManager.GUIMain.towerStatsGUI.OpenPanel(mainMapController.selectedTower);
            }
            if (mainMapController.selectedTower.towerHero != null) {
                GUIManager.GUIMain.newTowerGUI.heroPanel.OpenHeroPanel(mainMapController.selectedTower);
            }
            gameObject.SetActive(false);
            GUIManager.GUIMain.hhGUI.gameObject.SetActive(false);
            GUIManager.GUIMain.hiredHeroesPanelOpen = false;
        }
    }
	
	/// <summary>
	/// Only hides the panel, so the object and its wired listeners stay for the next use.
	/// </summary>
	public void ExitPanel(){
        mainMapController.soundController.buttonClick.Play();
        gameObject.SetActive(false);
    }

	private void EnterInventory(BaseEventData dataObject){
        mainMapController.soundController.buttonClick.Play();
    }

	/// <summary>
	/// Wraps the action in a new TriggerEvent and appends it as an entry. Each call appends, so
	/// running an initializer twice on the same objects makes one click fire the handler twice.
	/// </summary>
	private void AddEventTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType){
		EventTrigger.TriggerEvent trigEvent = new EventTrigger.TriggerEvent();
		trigEvent.AddListener((eventData) => action(eventData));
		EventTrigger.Entry entry = new EventTrigger.Entry{
			callback = trigEvent,
			eventID = triggerType
		};
		evTrig.delegates.Add(entry);
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
