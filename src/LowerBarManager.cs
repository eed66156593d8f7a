/*
 * Drives the bottom bar of the map screen: resource and wave counters, pending cost or sale
 * previews, hover tooltips, and a settings menu whose restart and leave buttons each open a
 * confirmation panel. Start walks every child RectTransform once and matches each by name to fill
 * its fields and attach click listeners and pointer enter and exit triggers. It then hides the
 * menu and the confirmation panels and registers itself as GUIManager's lowerGUI. Update copies
 * the map manager's gold, wood, stone, iron and wave values into the texts every frame. Other
 * scripts call UpdateTempCosts, UpdateTempSale and CleanTempCosts to show or clear the bracketed
 * changes next to those values.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class LowerBarManager : MonoBehaviour
{

    public Button buildArchery;
    public Image archery;
    public Button buildArtillery;
    public Image artillery;
    public Button buildMagic;
    public Image magic;
    public Button buildScout;
    public Image scout;

    public Button buildLumberjack;
    public Image lumberjack;
    public Button infoLumberjack;
    public Button buildQuarry;
    public Image quarry;
    public Button infoQuarry;
    public Button buildMine;
    public Image mine;
    public Button infoMine;
    public Button buildTent;
    public Image tent;
    public Button infoTent;
    public Text goldVal;


    public Text goldValMod;
    public Text woodVal;
    public Text woodValMod;
    public Text stoneVal;
    public Text stoneValMod;
    public Text ironVal;
    public Text ironValMod;
    public Button infoArchery;
    public Button infoArtillery;
    public Button infoScouts;

    /// <summary>
    /// Set while the pointer is over one of the wired elements and cleared on exit.
    /// </summary>
    public bool onElement = false;

    public Text wavesCounter;
    /// <summary>
    /// Tttp and BCttp are assigned only in the hovered OnPointerEnter, so they become set after the
    /// first hover on a wired element.
    /// </summary>
    ToolTip ttp;
    TowerTooltip Tttp;
    BuildingsCostTooltip BCttp;
    MapManager mainMapController;
    private Button settingsButton;
    private RectTransform leaveMap;
    private Button leave;
    private Button restart;
    private RectTransform restartPanel;
    private Button confirmRestart;
    private Button cancelRestart;
    private RectTransform leavePanel;
    private Button confirmLeave;
    private Button cancelLeave;
    /// <summary>
    /// Tracks whether the restart and leave buttons are shown. It starts false, matching the closed
    /// state that Start leaves the menu in.
    /// </summary>
    private bool settingsOpen;
	// Use this for initialization
	void Start ()
    {
        //Getting the elements
        RectTransform[] childrenObj = gameObject.GetComponentsInChildren<RectTransform>();
        // Matching uses the exact GameObject name, so renaming a child in the scene leaves its
        // field unset or its handlers unattached. Children whose names match no case are skipped.
        foreach (RectTransform children in childrenObj)
        {
            switch (children.name)
            {
                case "GoldVar":
                    goldVal = children.GetComponent<Text>();
                    break;
                case "GoldMod":
                    goldValMod = children.GetComponent<Text>();
                    // Modifier texts start blank until a cost or sale preview is shown.
                    goldValMod.text = string.Empty;
                    break;
                case "WoodVar":
                    woodVal = children.GetComponent<Text>();
                    break;
                case "WoodMod":
                    woodValMod = children.GetComponent<Text>();
                    woodValMod.text = string.Empty;
                    break;
                case "StoneVar":
                    stoneVal = children.GetComponent<Text>();
                    break;
                case "StoneMod":
                    stoneValMod = children.GetComponent<Text>();
                    stoneValMod.text = string.Empty;
                    break;
                case "IronVar":
                    ironVal = children.GetComponent<Text>();
                    break;
                case "IronMod":
                    ironValMod = children.GetComponent<Text>();
                    ironValMod.text = string.Empty;
                    break;
                case "Wood":
                    // These elements need an EventTrigger already on them in the scene; the
                    // handlers are appended to its existing list.
                    EventTrigger woodEvTg = children.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(woodEvTg, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(woodEvTg, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "Stone":
                    EventTrigger stoneEvTg = children.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(stoneEvTg, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(stoneEvTg, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "Iron":
                    EventTrigger ironEvTg = children.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(ironEvTg, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(ironEvTg, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "Settings":
                    settingsButton = children.GetComponent<Button>();
                    // The settings button only toggles the restart and leave buttons; the
                    // confirmation panels open from those buttons.
                    settingsButton.onClick.AddListener(delegate { toggleSettingsPanel(); });
                    EventTrigger sEvTg = children.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(sEvTg, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(sEvTg, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "WaveCounter":
                    wavesCounter = children.GetComponent<Text>();
                    break;
                case "LeaveMap":
                    leaveMap = children;
                    break;
                case "RestartPanel":
                    restartPanel = children;
                    break;
                case "LeavePanel":
                    leavePanel = children;
                    break;
                case "Restart":
                    restart = children.GetComponent<Button>();
                    restart.onClick.AddListener(delegate { openConfirmRestart(); });
                    EventTrigger rEvTg = children.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(rEvTg, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(rEvTg, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "Leave":
                    leave = children.GetComponent<Button>();
                    leave.onClick.AddListener(delegate { openConfirmLeave(); });
                    EventTrigger leEvTg = children.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(leEvTg, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(leEvTg, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "CancelRestart":
                    cancelRestart = children.GetComponent<Button>();
                    cancelRestart.onClick.AddListener(delegate { closeConfirmRestart(); });
                    EventTrigger cResEvTg = children.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(cResEvTg, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(cResEvTg, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "ConfirmRestart":
                    confirmRestart = children.GetComponent<Button>();
                    confirmRestart.onClick.AddListener(delegate { RestartLevel(); });
                    EventTrigger cRestEvTg = children.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(cRestEvTg, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(cRestEvTg, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "CancelLeave":
                    cancelLeave = children.GetComponent<Button>();
                    cancelLeave.onClick.AddListener(delegate { closeConfirmLeave(); });
                    EventTrigger cLEvTg = children.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(cLEvTg, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(cLEvTg, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "ConfirmLeave":
                    confirmLeave = children.GetComponent<Button>();
                    confirmLeave.onClick.AddListener(delegate { ReturnToMenu(); });
                    EventTrigger cLeaEvTg = children.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(cLeaEvTg, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(cLeaEvTg, OnPointerExit, EventTriggerType.PointerExit);
                    break;
            }
        }
        // These calls come after the loop because they use the panels and buttons it found. They
        // hide both confirmation panels and the restart and leave buttons, so the menu starts
        // closed.
        closeConfirmLeave();
        closeConfirmRestart();
        closeSettingsPanel();
        // The tooltip is taken from GUIManager here and taken again on each hover.
        ttp = GUIManager.GUIMain.ttp;
        GUIManager.GUIMain.lowerGUI = this;
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
        // The map manager must be found on the line above before this runs. currWave counts from
        // zero, so it is shown plus one: currWave 0 of 10 waves reads Wave: 1/10.
        wavesCounter.text = "Wave: " + (mainMapController.enemiesController.currWave + 1) + "/" + mainMapController.enemiesController.numberOfWaves;
    }

    public void RestartLevel()
    {
        // The tooltip is hidden before the scene changes; the click sound is played through
        // GUIManager's map manager.
        ttp.HideTooltip();
        GUIManager.GUIMain.mainMapController.soundController.buttonClick.Play();
        // Loads the scene named map01 by name, so that scene must be in the build settings.
        Application.LoadLevel("map01");
    }

    public void ReturnToMenu()
    {
        ttp.HideTooltip();
        GUIManager.GUIMain.mainMapController.soundController.buttonClick.Play();
        Application.LoadLevel("IntroMenu");
    }

    private void toggleSettingsPanel()
    {
        mainMapController.soundController.buttonClick.Play();
        // settingsOpen is flipped only here, so each click alternates between showing and hiding
        // the two buttons.
        if (settingsOpen)
        {
            closeSettingsPanel();
            settingsOpen = false;
        }
        else
        {
            openSettingsPanel();
            settingsOpen = true;
        }
        
    }

    private void openSettingsPanel()
    {
        restart.gameObject.SetActive(true);
        leave.gameObject.SetActive(true);
    }
    public void closeSettingsPanel()
    {
        // Closing the menu also closes any open confirmation, so no confirmation stays visible
        // without its button.
        closeConfirmLeave();
        closeConfirmRestart();
        restart.gameObject.SetActive(false);
        leave.gameObject.SetActive(false);
    }

    private void openConfirmLeave()
    {
        mainMapController.soundController.buttonClick.Play();
        leavePanel.gameObject.SetActive(true);
        // Opening one confirmation closes the other, so at most one of leave and restart is open
        // at a time.
        closeConfirmRestart();
    }

    private void closeConfirmLeave()
    {
        leavePanel.gameObject.SetActive(false);
    }

    private void openConfirmRestart()
    {
        mainMapController.soundController.buttonClick.Play();
        restartPanel.gameObject.SetActive(true);
        // Same rule as openConfirmLeave: the leave confirmation is closed whenever restart's
        // opens.
        closeConfirmLeave();
    }

    private void closeConfirmRestart()
    {
        restartPanel.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update ()
    {
        // Refreshed every frame rather than on change, so the texts always match the map manager's
        // current values.
        goldVal.text = mainMapController.gold.ToString();
        woodVal.text = mainMapController.wood.ToString();
        stoneVal.text = mainMapController.stone.ToString();
        ironVal.text = mainMapController.iron.ToString();

        wavesCounter.text = "Wave: " + (mainMapController.enemiesController.currWave + 1) + "/" + mainMapController.enemiesController.numberOfWaves;
    }

    public void UpdateTempCosts(int gold, int wood, int stone, int iron)
    {
        // The cost preview is skipped while buildingTower is set, and the texts keep whatever they
        // held. Values are shown with a minus sign: gold 50 becomes (-50).
        if (!mainMapController.buildingTower)
        {
            goldValMod.text = "(-" + gold.ToString() + ")";
            woodValMod.text = "(-" + wood.ToString() + ")";
            stoneValMod.text = "(-" + stone.ToString() + ")";
            ironValMod.text = "(-" + iron.ToString() + ")";
        }
    }

    public void UpdateTempSale(int gold, int wood, int stone, int iron)
    {
        // Unlike UpdateTempCosts, this has no buildingTower check; wood 20 shows (+20).
        goldValMod.text = "(+" + gold.ToString() + ")";
        woodValMod.text = "(+" + wood.ToString() + ")";
        stoneValMod.text = "(+" + stone.ToString() + ")";
        ironValMod.text = "(+" + iron.ToString() + ")";
    }

    public void CleanTempCosts()
    {
        // Empty text hides the modifiers until the next preview.
        goldValMod.text = string.Empty;
        woodValMod.text = string.Empty;
        stoneValMod.text = string.Empty;
        ironValMod.text = string.Empty;
    }

    private void OnPointerEnter(BaseEventData dataObject)
    {
        
    }

    private void OnPointerExit()
    {
        // Hides every tooltip the bar can show, because the exit handler does not know which one
        // the element opened. Tttp and BCttp come from OnPointerEnter, so an enter event must have
        // fired first.
        ttp.HideTooltip();
        Tttp.HideTooltip();
        GUIManager.GUIMain.Pttp.HideTooltip();
        BCttp.HideTooltip();
        onElement = false;
    }

    private void OnPointerEnter(BaseEventData dataObject,GameObject hovered)
    {
        // Tooltip references are fetched again from GUIManager on every hover.
        ttp = GUIManager.GUIMain.ttp;
        Tttp = GUIManager.GUIMain.Tttp;
        BCttp = GUIManager.GUIMain.BCttp;
        onElement = true;
        // Resource icons use GUIManager's Pttp tooltip and the buttons use the general one. Names
        // with no case here only set onElement.
        switch (hovered.name)
        {
            case "Wood":
                GUIManager.GUIMain.Pttp.SetTooltip("Wood");
                break;
            case "Stone":
                GUIManager.GUIMain.Pttp.SetTooltip("Stone");
                break;
            case "Iron":
                GUIManager.GUIMain.Pttp.SetTooltip("Iron");
                break;
            case "Settings":
                ttp.SetTooltip("Options Panel");
                break;
            case "Restart":
                ttp.SetTooltip("Restart map");
                break;
            case "Leave":
                ttp.SetTooltip("Back to main menu");
                break;
            case "CancelRestart":
                ttp.SetTooltip("Cancel");
                break;
            case "ConfirmRestart":
                //secondary elements
                ttp.SetTooltip("Confirm");
                break;
            case "CancelLeave":
                //secondary elements
                ttp.SetTooltip("Cancel");
                break;
            case "ConfirmLeave":
                //secondary elements
                ttp.SetTooltip("Confirm");
                break;
        }
    }

    private void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        // Each call appends a new entry, so wiring the same element twice would run the handler
        // twice.
        trigger.AddListener((eventData) => action.Invoke(eventData));
        EventTrigger.Entry entry = new EventTrigger.Entry { callback = trigger, eventID = triggerType };
        evTrig.delegates.Add(entry);
    }

    private void AddPointerEnterTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent tEvent = new EventTrigger.TriggerEvent();

        // Wraps OnPointerEnter so it receives the element that owns the trigger; that element's
        // name picks the tooltip text.
        AddEventTrigger(evTrig, delegate (BaseEventData d) { OnPointerEnter(d, evTrig.gameObject); }, EventTriggerType.PointerEnter);
        EventTrigger.Entry entry = new EventTrigger.Entry { callback = tEvent, eventID = triggerType };
        evTrig.delegates.Add(entry);
    }

    private void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        // Used for OnPointerExit, which takes no arguments; the event data is dropped.
        trigger.AddListener((eventData) => action.Invoke());
        EventTrigger.Entry entry = new EventTrigger.Entry { callback = trigger, eventID = triggerType };
        evTrig.delegates.Add(entry);
    }
}
