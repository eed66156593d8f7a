/*
 * Shows a details panel for one resource building and fills its labels from the map controller's
 * levels, amounts and cost table. Start finds the child widgets by GameObject name, wires the
 * hover tooltips and the close button, registers the panel with GUIManager.GUIMain.buildingsEnGUI
 * and then hides it. OpenResourcesPanel reactivates the panel and fills the widgets for the named
 * building. While the panel is shown, Update keeps the Builders Tent's builder count current.
 * Hover enter picks a tooltip text from the hovered object's name and caches the shared tooltip in
 * ttp, which hover exit and ClosePanel hide again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine.EventSystems;

public class ResourcesBuildingPanelGUI : MonoBehaviour {

	/// <summary>
	/// Set on each OpenResourcesPanel call, and Update reads it. Update cannot run before that
	/// first call, because Start leaves the panel inactive.
	/// </summary>
	MapManager mainMapController;
	RectTransform mainPanel;
	public Image portrait;
	public Image level;
	/// <summary>
	/// Hides the inherited Object.name. In this class name.text is the building title label, while
	/// element.name in Start is a hierarchy object's name.
	/// </summary>
	public Text name;
	public Text description;
	public Image workersImage;
	public Text workersVar;
	public RectTransform resPanel;
	public Image gold;
	public Text goldVar;
	public Image wood;
	public Text woodVar;
	public Image stone;
	public Text stoneVar;
	public Image iron;
	public Text ironVar;
	public Image upgrade;
	public Text upgradeVar;
	public Image productionIcon;
	public Text productionVar;
	public Text fullProduction;
	public Button closePanel;
	/// <summary>
	/// Reassigned from GUIManager.GUIMain.ttp on each pointer enter, so OnPointerExit hides the
	/// tooltip fetched by the latest enter.
	/// </summary>
	public ToolTip ttp;
	/// <summary>
	/// True from OpenResourcesPanel until ClosePanel. This class only writes it.
	/// </summary>
	public bool enPanelOpen = false;

	public void ClosePanel(){
		// Bound to the close button in Start. The tooltip is hidden before the panel is
		// deactivated, so it is not left showing over a closed panel.
		GUIManager.GUIMain.mainMapController.soundController.buttonClick.Play();
		GUIManager.GUIMain.ttp.HideTooltip();
		enPanelOpen = false;
		gameObject.SetActive(false);
	}

	void Start () {
		mainPanel = gameObject.GetComponent<RectTransform>();
		// Pins the panel at an anchored offset of 35 units above its anchor, whatever position the
		// layout gave it.
		mainPanel.anchoredPosition = new Vector2(0, 35);
		// The result includes the panel's own RectTransform. Children that are inactive at this
		// point are not returned, so their fields keep their Inspector values.
		RectTransform[] elements = gameObject.GetComponentsInChildren<RectTransform>();

		foreach(RectTransform element in elements){
			// Binding goes by exact GameObject name, so renaming a child leaves its field unbound.
			// Each hover target needs an EventTrigger component, or the trigger registration
			// dereferences null.
			switch(element.name){
			case "Portrait":
				portrait = element.GetComponent<Image>();
				break;
			case "ResPanel":
				resPanel = element;
				break;
			case "Worker":
				workersImage = element.GetComponent<Image>();
				EventTrigger evWorkerTrigger = element.gameObject.GetComponent<EventTrigger>();
				// Wires a pointer-enter callback that passes this child's GameObject to
				// OnPointerEnter. That method chooses the tooltip text by the object's name, and
				// pointer exit hides the tooltip.
				AddPointerEnterTrigger(evWorkerTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(evWorkerTrigger, OnPointerExit, EventTriggerType.PointerExit);
				break;
			case "WorkerVar":
				workersVar = element.GetComponent<Text>();
				break;
			case "CloseButton":
				closePanel = element.GetComponent<Button>();
				closePanel.onClick.AddListener(() => ClosePanel());
				EventTrigger evCloseButtonTrigger = element.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(evCloseButtonTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(evCloseButtonTrigger, OnPointerExit, EventTriggerType.PointerExit);
				break;
			case "Name":
				name = element.GetComponent<Text>();
				break;
			case "Description":
				description = element.GetComponent<Text>();
				break;
			case "Stone":
				stone = element.GetComponent<Image>();
				EventTrigger evStoneTrigger = element.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(evStoneTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(evStoneTrigger, OnPointerExit, EventTriggerType.PointerExit);
				break;
			case "StoneVar":
				stoneVar = element.GetComponent<Text>();
				break;
			case "Iron":
				iron = element.GetComponent<Image>();
				EventTrigger evIronTrigger = element.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(evIronTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(evIronTrigger, OnPointerExit, EventTriggerType.PointerExit);
				break;
			case "IronVar":
				ironVar = element.GetComponent<Text>();
				break;
			case "Wood":
				wood = element.GetComponent<Image>();
				EventTrigger evWoodTrigger = element.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(evWoodTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(evWoodTrigger, OnPointerExit, EventTriggerType.PointerExit);
				break;
			case "WoodVar":
				woodVar = element.GetComponent<Text>();
				break;
			case "Gold":
				gold = element.GetComponent<Image>();
				EventTrigger evGoldTrigger = element.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(evGoldTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(evGoldTrigger, OnPointerExit, EventTriggerType.PointerExit);
				break;
			case "GoldVar":
				goldVar = element.GetComponent<Text>();
				break;
			case "Upgrade":
				upgrade = element.GetComponent<Image>();
				EventTrigger evUpgradeTrigger = element.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(evUpgradeTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(evUpgradeTrigger, OnPointerExit, EventTriggerType.PointerExit);
				break;
			case "UpgradeVar":
				upgradeVar = element.GetComponent<Text>();
				break;
			case "Production":
				productionIcon = element.GetComponent<Image>();
				EventTrigger evProductionTrigger = element.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(evProductionTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(evProductionTrigger, OnPointerExit, EventTriggerType.PointerExit);
				break;
			case "ProductionVar":
				productionVar = element.GetComponent<Text>();
				break;
			case "FullProduction":
				fullProduction = element.GetComponent<Text>();
				EventTrigger evFullProductionTrigger = element.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(evFullProductionTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(evFullProductionTrigger, OnPointerExit, EventTriggerType.PointerExit);
				break;
			}

		}
		// Registers this panel as GUIManager.GUIMain.buildingsEnGUI, then hides it until
		// OpenResourcesPanel shows it.
		GUIManager.GUIMain.buildingsEnGUI = this;
		gameObject.SetActive (false);
	}

	/// <summary>
	/// The name parameter hides the title field, so this.name is the label and bare name is the
	/// building key. An unknown key falls to default, which leaves the panel open with whatever the
	/// previous call wrote.
	/// </summary>
	public void OpenResourcesPanel(string name){
		enPanelOpen = true;
		gameObject.SetActive(true);
		// Refreshed on every open, so the panel reads the controller that GUIManager holds at that
		// moment.
		mainMapController = GUIManager.GUIMain.mainMapController;
		switch(name){
		case "Lumberjack":
			this.name.text = name;
			portrait.sprite = Resources.Load<Sprite>("Buildings/Graphics/ResProduction/Lumberjack");
			workersImage.gameObject.SetActive(false);
			resPanel.gameObject.SetActive(true);
			productionIcon.sprite = Resources.Load<Sprite>("GUI/Graphics/WoodBubble");
			// An unbuilt building shows no bonus and level 0 of 5.
			if (mainMapController.lumberjackBuilt == false){
				productionVar.text = "-";
				upgradeVar.text = "0/5";
			}else{
				// The level is zero-based: lumberjackLevel 2 shows +60% and 3/5. The product is at
				// least 20, so the "#" format never gives an empty string.
				productionVar.text = "+" + ((mainMapController.lumberjackLevel + 1) * 20).ToString("#") + "%";
				upgradeVar.text = (mainMapController.lumberjackLevel + 1).ToString() + "/5";
			}
			// With a nonzero log-camp modifier, the map's wood bonus scales the amount. Otherwise
			// a fixed 20% is added, so woodAmount 150 gives 180. The "#" format rounds to a whole
			// number.
			if (mainMapController.logCampMapBonusMod != 0f) {
				fullProduction.text = (mainMapController.woodAmount * (1f + mainMapController.woodMapBonus)).ToString("#");
			} else {
				fullProduction.text = (mainMapController.woodAmount * 1.2f).ToString("#");
			}

			// Each cost row is picked by the current level and holds gold, wood, stone and iron at
			// positions 0 to 3.
			goldVar.text = mainMapController.resourcesBuildingsCosts[name][mainMapController.lumberjackLevel][0].ToString();
			woodVar.text = mainMapController.resourcesBuildingsCosts[name][mainMapController.lumberjackLevel][1].ToString();
			stoneVar.text = mainMapController.resourcesBuildingsCosts[name][mainMapController.lumberjackLevel][2].ToString();
			ironVar.text = mainMapController.resourcesBuildingsCosts[name][mainMapController.lumberjackLevel][3].ToString();
			description.text = GUIManager.GUIMain.resourcesDescriptions[name];
			break;
		case "Quarry":
			this.name.text = name;
			portrait.sprite = Resources.Load<Sprite>("Buildings/Graphics/ResProduction/Quarry");
			workersImage.gameObject.SetActive(false);
			resPanel.gameObject.SetActive(true);
			productionIcon.sprite = Resources.Load<Sprite>("GUI/Graphics/StoneBubble");
			if (mainMapController.quarryBuilt == false){
				productionVar.text = "-";
				upgradeVar.text = "0/5";
			}else{
				productionVar.text = "+" + ((mainMapController.quarryLevel + 1) * 20).ToString("#") + "%";
				upgradeVar.text = (mainMapController.quarryLevel + 1).ToString() + "/5";
			}
			// Unlike the lumberjack, the stone total always applies the map bonus.
			fullProduction.text = (mainMapController.stoneAmount * (1f + mainMapController.stoneMapBonus)).ToString("#");

			goldVar.text = mainMapController.resourcesBuildingsCosts[name][mainMapController.quarryLevel][0].ToString();
			woodVar.text = mainMapController.resourcesBuildingsCosts[name][mainMapController.quarryLevel][1].ToString();
			stoneVar.text = mainMapController.resourcesBuildingsCosts[name][mainMapController.quarryLevel][2].ToString();
			ironVar.text = mainMapController.resourcesBuildingsCosts[name][mainMapController.quarryLevel][3].ToString();
			description.text = GUIManager.GUIMain.resourcesDescriptions[name];
			break;
		case "Iron Mine":
			this.name.text = name;
			portrait.sprite = Resources.Load<Sprite>("Buildings/Graphics/ResProduction/Iron Mine");
			workersImage.gameObject.SetActive(false);
			resPanel.gameObject.SetActive(true);
			productionIcon.sprite = Resources.Load<Sprite>("GUI/Graphics/IronBubble");
			if (mainMapController.ironmineBuilt == false){
				upgradeVar.text = "0/5";
				productionVar.text = "-";
			}else{
				upgradeVar.text = (mainMapController.ironmineLevel + 1).ToString() + "/5";
			productionVar.text = "+" + ((mainMapController.ironmineLevel + 1) * 20).ToString("#") + "%";
			}
			// Formatted with plain ToString, so the iron total can show decimals where the other
			// totals are rounded.
			fullProduction.text = (mainMapController.ironAmount * (1f + mainMapController.ironMapBonus)).ToString();

			goldVar.text = mainMapController.resourcesBuildingsCosts[name][mainMapController.ironmineLevel][0].ToString();
			woodVar.text = mainMapController.resourcesBuildingsCosts[name][mainMapController.ironmineLevel][1].ToString();
			stoneVar.text = mainMapController.resourcesBuildingsCosts[name][mainMapController.ironmineLevel][2].ToString();
			ironVar.text = mainMapController.resourcesBuildingsCosts[name][mainMapController.ironmineLevel][3].ToString();
			description.text = GUIManager.GUIMain.resourcesDescriptions[name];
			break;
		case "Builders Tent":
			this.name.text = name;
			portrait.sprite = Resources.Load<Sprite>("Buildings/Graphics/ResProduction/Builders Tent");
			// The tent swaps the resource panel for the worker counter, which is shown as free/all
			// builders.
			workersImage.gameObject.SetActive(true);
			resPanel.gameObject.SetActive(false);
			workersVar.text = string.Empty + mainMapController.freeBuilders + "/" 
				+ mainMapController.allBuilders;
			// The tent has a single cost row.
			goldVar.text = mainMapController.resourcesBuildingsCosts[name][0][0].ToString();
			woodVar.text = mainMapController.resourcesBuildingsCosts[name][0][1].ToString();
			stoneVar.text = mainMapController.resourcesBuildingsCosts[name][0][2].ToString();
			ironVar.text = mainMapController.resourcesBuildingsCosts[name][0][3].ToString();
			description.text = GUIManager.GUIMain.resourcesDescriptions[name];
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Reached through the lambda built in AddPointerEnterTrigger. A name with no case leaves the
	/// tooltip text unchanged.
	/// </summary>
	private void OnPointerEnter(BaseEventData dataObject, GameObject hovered)
	{
		ttp = GUIManager.GUIMain.ttp;
		switch(hovered.name){
		case "Worker":
			ttp.SetTooltip("Available workers");
			break;
		case "CloseButton":
			ttp.SetTooltip("Close building panel");
			break;
		case "Stone":
			ttp.SetTooltip("Stone cost");
			break;
		case "Iron":
			ttp.SetTooltip("Iron cost");
			break;
		case "Wood":
			ttp.SetTooltip("Wood cost");
			break;
		case "Gold":
			ttp.SetTooltip("Gold cost");
			break;
		case "Upgrade":
			ttp.SetTooltip("Current level of upgrade of the building");
			break;
		case "Production":
			ttp.SetTooltip("Building production bonus");
			break;
		case "FullProduction":
			ttp.SetTooltip("Total map production");
			break;
		}
	}

	void Update(){
		// Runs only while the panel is active. It re-reads the builder counts every frame, so the
		// tent's counter follows changes while the panel is open.
		if (name.text == "Builders Tent") {
			workersVar.text = string.Empty + mainMapController.freeBuilders + "/" 
				+ mainMapController.allBuilders;			
		}
	}

	private void OnPointerExit()
	{
		// Uses the tooltip cached by the most recent OnPointerEnter.
		ttp.HideTooltip();
	}


	private void OnPointerEnter(BaseEventData dataObject)
	{

	}

	void AddEventTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType)
	{
		// Wraps the action in a new TriggerEvent and appends an entry of the given type. Each call
		// adds a separate entry rather than replacing an existing one.
		EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
		trigger.AddListener((eventData) => { action(eventData); });
		EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigger, eventID = triggerType };
		evTrig.delegates.Add(entry);
	}

	void AddPointerEnterTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType)
	{
		EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
		// The listener wired here fires on PointerEnter and calls OnPointerEnter with evTrig's own
		// GameObject. This is how the tooltip knows which widget is hovered.
		AddEventTrigger (evTrig, (d) => OnPointerEnter (d, evTrig.gameObject), EventTriggerType.PointerEnter);
		EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigger, eventID = triggerType };
		evTrig.delegates.Add(entry);
	}

	void AddEventTrigger(EventTrigger evTrig, UnityAction action, EventTriggerType triggerType)
	{
		EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
		// The event data is discarded, so a parameterless handler such as OnPointerExit can be
		// bound directly.
		trigger.AddListener((eventData) => { action(); });
		EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigger, eventID = triggerType};
		evTrig.delegates.Add(entry);
	}


}
