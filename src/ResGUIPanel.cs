/*
 * Shows and runs the floating action panel for a selected resource building. Start finds the child
 * buttons by name, hooks up their clicks and hover events, registers the panel with GUIManager and
 * then hides it. OpenPanel takes the building selected on the MapManager, shows the level and
 * upgrade controls only for the three resource buildings, and rebinds the upgrade and info clicks.
 * While the panel is open, Update recolours and enables the upgrade button based on level and
 * resources, and keeps the panel over the building on screen. Selling takes two steps: the sell
 * button reveals confirm and cancel, and confirm sells the building and then closes the panel,
 * which clears the map's selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResGUIPanel : MonoBehaviour {

    /* Basic GUI for the resources */

    // Will disappear when the mouse won't hover over a resources building

    // 3 Buttons
    // 1. UpgradeButton - visible only when the mouse hovers over the building that does have a level 2 and that have enough resources to upgrade
    // 2. SellButton - visible all the time
    // 3. InfoButton - visible all the time
    private MapManager mainMapController;
    /// <summary>
    /// Cached from the map's selection in OpenPanel. Update and the hover handler read it, and
    /// Update does nothing until it is set.
    /// </summary>
    private ResourceBuildingManager selectedBuilding;
    public Button upgradeButton;
    public Button sellButton;
    public Button infoButton;
    public Button confirmButton;
    public Button cancelButton;

    public Text level;
    public Image levelBubble;

    public Image upgrade;

    public ToolTip ttp;
    public CostsTooltip cttp;
    public BuildingsCostTooltip bcttp;

    private RectTransform mainPanel;
    private Camera GUICamera;
    /// <summary>
    /// Refreshed from the panel's RectTransform size every frame in Update.
    /// </summary>
    public float width, height;

    // Use this for initialization
    void Start () {

        /* Buttons needs to be pressed */
        RectTransform[] transforms = this.gameObject.GetComponentsInChildren<RectTransform>();
        // Looked up once by name. Update maps the building's viewport position through this camera
        // to place the panel.
        GUICamera = GameObject.Find("GUICamera").GetComponent<Camera>();

        foreach (RectTransform trans in transforms)
        {
            // Children are matched by exact GameObject name, so renaming one in the scene leaves
            // its field unassigned. Each hoverable child is expected to carry an EventTrigger
            // component.
            switch (trans.name)
            {
                /* 
                 * Upgrade button : should be visible when the building is not max level
                 * when the player has enough resources, the button should be then available
                 */

                case "UpgradeButton":
                    upgradeButton = trans.GetComponent<Button>();
                    upgrade = trans.GetComponent<Image>();
                    EventTrigger eTrigUp = trans.gameObject.GetComponent<EventTrigger>();
                    // Hover enter shows the tooltip chosen by this child's name, and hover exit
                    // hides every tooltip.
                    AddPointerEnterTrigger(eTrigUp, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eTrigUp, OnPointerExit, EventTriggerType.PointerExit);
                    break;

                case "SellButton":
                    sellButton = trans.GetComponent<Button>();
                    sellButton.onClick.AddListener(() => { StartSellingBuilding(); });
                    EventTrigger eTrigSell = trans.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eTrigSell, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eTrigSell, OnPointerExit, EventTriggerType.PointerExit);
                    break;

                case "InfoButton":
                    infoButton = trans.GetComponent<Button>();
                    EventTrigger eTrigInfo = trans.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eTrigInfo, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eTrigInfo, OnPointerExit, EventTriggerType.PointerExit);
                    break;

                case "CancelButton":
                    cancelButton = trans.GetComponent<Button>();
                    // Confirm and cancel start hidden and only appear after the sell button is
                    // pressed.
                    trans.gameObject.SetActive(false);
                    cancelButton.onClick.AddListener(() => { Cancel(); });
                    EventTrigger eTrigCanc = trans.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eTrigCanc, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eTrigCanc, OnPointerExit, EventTriggerType.PointerExit);
                    break;

                case "ConfirmButton":
                    confirmButton = trans.GetComponent<Button>();
                    trans.gameObject.SetActive(false);
                    confirmButton.onClick.AddListener(() => { Sell(); });
                    EventTrigger eTrigConf = trans.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eTrigConf, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eTrigConf, OnPointerExit, EventTriggerType.PointerExit);
                    break;

                /* 
                 * Level Indicator: there are 5 levels for the resource building, each is marked with a bubble
                 */

                case "LevelBubble":
                    levelBubble = trans.GetComponent<Image>();
                    EventTrigger eTrigLvl = trans.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eTrigLvl, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eTrigLvl, OnPointerExit, EventTriggerType.PointerExit);
                    break;

                /* 
                 * Level text : Shows the current level of the selected building
                 */
                case "Level":
                    level = trans.GetComponent<Text>();
                    break;
            }
        }
        mainPanel = this.gameObject.GetComponent<RectTransform>();
        // The panel registers with GUIManager and then hides, so it must be active at scene start
        // for Start to run. OpenPanel reactivates it later.
        GUIManager.GUIMain.resGUI = this;
        this.gameObject.SetActive(false);
    }

    /* Opens the base GUI for resource building 
     * Takes the MapManager To check the available resources for upgrade */

    public void OpenPanel(MapManager mm)
    {
        this.gameObject.SetActive(true);
        mainMapController = mm;
        selectedBuilding = mainMapController.selectedResourcesBuilding;

        // Levels are stored from 0, so a stored 2 shows as "3". A name outside these four cases
        // leaves the controls and listeners from the previous open unchanged.
        switch(selectedBuilding.buildingName)
        {

            case "Lumberjack":
                levelBubble.gameObject.SetActive(true);
                level.text = (mainMapController.selectedResourcesBuilding.level + 1).ToString();
                upgradeButton.gameObject.SetActive(true);
                // Clearing first keeps one runtime listener per open. Without it, each reopen
                // would add another listener, and a single click would upgrade several times.
                upgradeButton.onClick.RemoveAllListeners();
                upgradeButton.onClick.AddListener(() => { UpgradeBuilding(); });
                infoButton.onClick.RemoveAllListeners();
                // The lambda reads the selectedBuilding field when clicked, not when it is bound.
                infoButton.onClick.AddListener(() => { OpenBuildingInfo(selectedBuilding.buildingName); });
                break;

            case "Iron Mine":
                levelBubble.gameObject.SetActive(true);
                level.text = (mainMapController.selectedResourcesBuilding.level + 1).ToString();
                upgradeButton.gameObject.SetActive(true);
                upgradeButton.onClick.RemoveAllListeners();
                upgradeButton.onClick.AddListener(() => { UpgradeBuilding(); });
                infoButton.onClick.RemoveAllListeners();
                infoButton.onClick.AddListener(() => { OpenBuildingInfo(selectedBuilding.buildingName); });
                break;

            case "Quarry":
                levelBubble.gameObject.SetActive(true);
                level.text = (mainMapController.selectedResourcesBuilding.level + 1).ToString();
                upgradeButton.gameObject.SetActive(true);
                upgradeButton.onClick.RemoveAllListeners();
                upgradeButton.onClick.AddListener(() => { UpgradeBuilding(); });
                infoButton.onClick.RemoveAllListeners();
                infoButton.onClick.AddListener(() => { OpenBuildingInfo(selectedBuilding.buildingName); });
                break;

            case "Builders Tent":
                // The tent has no levels, so only the info button stays bound.
                levelBubble.gameObject.SetActive(false);
                upgradeButton.gameObject.SetActive(false);
                infoButton.onClick.RemoveAllListeners();
                infoButton.onClick.AddListener(() => { OpenBuildingInfo(selectedBuilding.buildingName); });
                break;

        }
    }

    /* Closes entire panel, toggling of confirm and cancel buttons, removing selection from the buidling */
    public void ClosePanel()
    {
        // ClosePanel can run before any OpenPanel, while mainMapController is still null.
        if (mainMapController != null)
        {

            if (mainMapController.selectedResourcesBuilding != null)
            {
                mainMapController.selectedResourcesBuilding.DeselectBuilding();
            }

            mainMapController.selectedResourcesBuilding = null;
        }      
        ToggleConfCanc(false);
        // Hides any tooltip still shown from a hovered button before the panel disappears.
        OnPointerExit();
        this.gameObject.SetActive(false);
    }

    /* There is no upgrade button check in here 
     * It's done separately creating code redundancy because the panel remains open
     */

    public void UpgradeBuilding()
    {
        // Level limits and costs are not checked here. Update disables the upgrade button when the
        // level is 4 or resources fall short.
        selectedBuilding.UpgradeResBuildingLevel();
        level.text = (selectedBuilding.level + 1).ToString();
        mainMapController.soundController.buttonClick.Play();

        // If the encyclopedia panel is open, it is opened again for this building after the
        // upgrade.
        if(GUIManager.GUIMain.buildingsEnGUI.enPanelOpen)
        {
            GUIManager.GUIMain.buildingsEnGUI.OpenResourcesPanel(selectedBuilding.buildingName);
        }

    }

    /* Sets up an EnclycBuildingsGUI with a specific image */
    /* From here it also opens EncyclBuildingGUI panel */
    public void OpenBuildingInfo(string name)
    {
        
        GUIManager.GUIMain.buildingsEnGUI.OpenResourcesPanel(name);
        mainMapController.soundController.buttonClick.Play();
    }

    /*  Nothing  */
    private void OnPointerEnter(BaseEventData dataObject)
    {

    }

    /* Confirmation buttons switches */
    public void ToggleConfCanc(bool val)
    {
        cancelButton.gameObject.SetActive(val);
        confirmButton.gameObject.SetActive(val);
    }

    /* When pressed sell begins -> confirm and cancel buttons are shown*/
    public void StartSellingBuilding()
    {
        mainMapController.soundController.buttonClick.Play();
        // Only reveals confirm and cancel. Nothing is sold until Sell runs.
        ToggleConfCanc(true);
    }

    /* When confirmed deletes selected building*/
    public void Sell()
    {
        // Sells before closing, because ClosePanel clears selectedResourcesBuilding on the map.
        mainMapController.selectedResourcesBuilding.SellBuilding();
        ToggleConfCanc(false);
        ClosePanel();
    }

    /* When selling is cancelled hides all the confirmation buttons */
    public void Cancel()
    {
        ToggleConfCanc(false);
    }

    private void OnPointerEnter(BaseEventData dataObject, GameObject hovered)
    {
        // Tooltip references are fetched again from GUIManager on each hover. OnPointerExit hides
        // only those fetched so far, which is why it checks each for null.
        ttp = GUIManager.GUIMain.ttp;
        cttp = GUIManager.GUIMain.Cttp;
        bcttp = GUIManager.GUIMain.BCttp;

        switch (hovered.name)
        {
            case "UpgradeButton":
                // Levels 0 to 3 can still be upgraded. At 4 (shown as 5/5), a plain message
                // replaces the cost tooltip.
                if(selectedBuilding.level < 4)
                {
                    bcttp.SetTooltip(mainMapController.selectedResourcesBuilding.buildingName, false);
                }
                else
                {
                    ttp.SetTooltip("Maximum level reached");
                }
                break;

            case "SellButton":
                /* "Sell" tooltip is shown in here because after the player clicks on the disaply is overrides the "cancel sell" "confirm sell"  tooltips"  */
                cttp.SaleBuildingTooltip(selectedBuilding.buildingName, selectedBuilding.ReturnSaleValue());
                break;

            case "InfoButton":
                ttp.SetTooltip("Buildings Encyclopedia: " + mainMapController.selectedResourcesBuilding.buildingName);
                break;

            case "CancelButton":
                ttp.SetTooltip("Cancel selling");
                break;

            case "ConfirmButton":
                ttp.SetTooltip("Confirm selling");
                break;

            case "LevelBubble":
                ttp.SetTooltip(mainMapController.selectedResourcesBuilding.buildingName + " level: " + (mainMapController.selectedResourcesBuilding.level + 1) + "/5");
                break;
        }
    }

    /* Hides tooltips */
    private void OnPointerExit()
    {

        if(ttp != null)
        {
            ttp.HideTooltip();
        }

        if(cttp != null)
        {
            cttp.HideTooltip();
        }

        if(bcttp != null)
        {
            bcttp.HideTooltip();
        }
    }

    private void Update()
    {
        if (selectedBuilding != null)
        {
            // Checked every frame, so the button turns red as soon as resources drop or the level
            // tops out. For example, level 4 always gives red and disabled, whatever resources are
            // held.
            if (selectedBuilding.level < 4 && mainMapController.CheckResourcesResBuilding(selectedBuilding.buildingName))
            {
                upgrade.color = Color.white;
                // Disabling the Button component, not just recolouring it, stops clicks from
                // reaching UpgradeBuilding.
                upgradeButton.enabled = true;
            }
            else
            {
                upgrade.color = Color.red;
                upgradeButton.enabled = false;
            }

            // The building's world position goes through the main camera to viewport coordinates,
            // then back out through the GUI camera, so the panel follows the building as the main
            // camera moves. The z value is flattened to 0.
            Vector3 viewport_pos = Camera.main.WorldToViewportPoint(selectedBuilding.transform.position);

            width = transform.GetComponent<RectTransform>().sizeDelta[0];
            height = transform.GetComponent<RectTransform>().sizeDelta[1];
            transform.position = new Vector3(GUICamera.ViewportToWorldPoint(viewport_pos).x, GUICamera.ViewportToWorldPoint(viewport_pos).y, 0);
        }
    }

    public void GUIPosition(Vector3 pos)
    {
        // Offsets the given position by -38 in x and +138 in y, plus the GUIManager tower panel
        // shifts. For example, pos (100, 50) with towerPanelX 10 and towerPanelY 20 gives a local
        // position of (72, 168).
        mainPanel.localPosition = new Vector3(pos.x - 38f + GUIManager.GUIMain.towerPanelX, pos.y + 138f - GUIManager.GUIMain.towerPanelY, mainPanel.localPosition.z);
    }

    /// <summary>
    /// Wraps a handler that needs the event data in its own TriggerEvent entry and appends it to
    /// the trigger. Each call adds another entry, so registering twice for the same event runs the
    /// handler twice.
    /// </summary>
    private void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigEvent = new EventTrigger.TriggerEvent();
        trigEvent.AddListener((eventData) => action.Invoke(eventData));
        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigEvent, eventID = triggerType };
        evTrig.delegates.Add(entry);
    }

    private void AddPointerEnterTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigEvent = new EventTrigger.TriggerEvent();
        // The registered listener passes this trigger's own GameObject, so the two-argument
        // OnPointerEnter can switch on the hovered child's name.
        AddEventTrigger(evTrig, d => OnPointerEnter(d, evTrig.gameObject), EventTriggerType.PointerEnter);
        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigEvent, eventID = triggerType };
        evTrig.delegates.Add(entry);
    }

    /// <summary>
    /// Chosen for parameterless handlers such as OnPointerExit. The event data is dropped.
    /// </summary>
    private void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigEvent = new EventTrigger.TriggerEvent();
        trigEvent.AddListener((eventData) => action.Invoke());
        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigEvent, eventID = triggerType };
        evTrig.delegates.Add(entry);
    }
}
