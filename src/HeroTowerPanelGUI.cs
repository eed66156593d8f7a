/*
 * Runs the hero slot on a tower's panel: it shows the loaded hero's portrait with either an unload
 * or a hire button, and shows hover tooltips for each control. InitHeroPanel must run first. It
 * registers this component with GUIManager, finds the named children and hooks PointerEnter and
 * PointerExit triggers to them. OpenHeroPanel then sets the controls by whether the given tower
 * holds a hero. HireHero opens the hired heroes list, and DismissHero removes the hero from
 * MapManager's selected tower and refreshes the slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class HeroTowerPanelGUI : MonoBehaviour 
{
	private GUIManager GUIMain;
	private TowerManager ownerTower;
	RectTransform portrait;
	Sprite heroSprite;
	Image heroImage;
	RectTransform unloadButton;
	RectTransform hireButton;
	RectTransform closeButton;

	GameObject heroScrollPanel;
	HiredHeroesGUI heroPanelScript;
	public ToolTip ttp;

	public void InitHeroPanel(TowerManager tower, GUIManager mainGUI){
		ttp = GUIManager.GUIMain.ttp;
		GUIMain = mainGUI;
		GUIMain.heroPanelTower = this;
		heroScrollPanel = mainGUI.heroScrollPanel;
		
		// Only active children are returned, so the named controls must be active when this runs.
		// The portrait is hidden afterwards inside the loop.
		RectTransform[] panelsWithinCanvas = this.gameObject.GetComponentsInChildren<RectTransform>();

		foreach(RectTransform curr in panelsWithinCanvas){
			if(curr.name == "Portrait"){
				portrait = curr;
				heroImage = curr.GetComponent<Image>();
				curr.gameObject.SetActive(false);
			}
			if(curr.name == "PortraitPanel"){
				
					EventTrigger portraitTrigger = curr.gameObject.GetComponent<EventTrigger>();
					AddPointerEnterTrigger(portraitTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
					AddEventTrigger(portraitTrigger, OnPointerExit, EventTriggerType.PointerExit);
			}
			if(curr.name == "UnloadButton"){
				unloadButton = curr;
				
					EventTrigger unloadTrigger = unloadButton.gameObject.GetComponent<EventTrigger>();
					AddPointerEnterTrigger(unloadTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
					AddEventTrigger(unloadTrigger, OnPointerExit, EventTriggerType.PointerExit);
			}
			if(curr.name == "HireButton"){
				hireButton = curr;
				
					EventTrigger hireTrigger = hireButton.gameObject.GetComponent<EventTrigger>();
					AddPointerEnterTrigger(hireTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
					AddEventTrigger(hireTrigger, OnPointerExit, EventTriggerType.PointerExit);
			}
			if(curr.name == "CloseButton"){
				closeButton = curr;
				EventTrigger closeTrigger = closeButton.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(closeTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(closeTrigger, OnPointerExit, EventTriggerType.PointerExit);
			}
		}
	}

	/// <summary>
	/// Needs InitHeroPanel to have run, since it uses GUIMain, portrait and the buttons. The
	/// portrait sprite is loaded from Heroes/Graphics by the hero's heroName. With no hero the
	/// sprite is cleared and only the hire button is shown.
	/// </summary>
	public void OpenHeroPanel(TowerManager tower){
		GUIMain.mainMapController.soundController.buttonClick.Play();
		// Refreshes the tooltip reference each time the slot opens.
		ttp = GUIManager.GUIMain.ttp;
		ownerTower = tower;
		if(ownerTower.towerHero != null){
			portrait.gameObject.SetActive(true);
			heroImage.sprite = Resources.Load<Sprite>("Heroes/Graphics/" + ownerTower.towerHero.heroName);
			unloadButton.gameObject.SetActive(true);
			hireButton.gameObject.SetActive(false);
		}else{
			heroImage.sprite = null;
			portrait.gameObject.SetActive(false);
			unloadButton.gameObject.SetActive(false);
			hireButton.gameObject.SetActive(true);
		}
	}
	
	public int HireHero(){
		GUIMain.mainMapController.soundController.buttonClick.Play();
		heroScrollPanel.SetActive(true);
		heroPanelScript = heroScrollPanel.GetComponent<HiredHeroesGUI>();
		heroPanelScript.gameObject.SetActive(true);
		// Opens the hired heroes list with 1, whereas the tavern flow reopens it with 0.
		heroPanelScript.OpenHeroesPanel(1);
		return 0;
	}

	public int DismissHero(){
		GUIMain.mainMapController.soundController.buttonClick.Play();
		// The tower keeps its hero until the hero's minimum stay is over; the panel shows either.
		GUIManager.GUIMain.mainMapController.selectedTower.RemoveHeroFromTower();
		OpenHeroPanel(GUIManager.GUIMain.mainMapController.selectedTower);
		return 0;
    }

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnPointerEnter(BaseEventData dataObject){
	}
	
	/// <summary>
	/// Chooses the tooltip text by the hovered object's name. Turns left is the minimum stay minus
	/// the waves since loading: a stay of 3, loaded in wave 5, at current wave 6 gives 3 - (6 - 5)
	/// = 2. At zero or below, only the name is shown.
	/// </summary>
	void OnPointerEnter(BaseEventData dataObject, GameObject hovered){
		
		if(hovered.name == "PortraitPanel"){
			if(GUIMain.mainMapController.selectedTower.towerHero != null){
				int turnsLeft = GUIMain.mainMapController.selectedTower.towerHero.wavesBetweenMovingFromTower -
					(GUIMain.mainMapController.enemiesController.currWave - GUIMain.mainMapController.selectedTower.towerHero.roundOfLoading);
				if(turnsLeft > 0){
					ttp.SetTooltip(GUIMain.mainMapController.selectedTower.towerHero.heroName + " - Turns left: " + turnsLeft); 
				}else ttp.SetTooltip(GUIMain.mainMapController.selectedTower.towerHero.heroName);
			}else ttp.SetTooltip("No hero commandereeing this tower yet"); 
		}
		// Reads towerHero with no null check, relying on OpenHeroPanel showing the unload button
		// only while a hero is loaded.
		if(hovered.name == "UnloadButton"){
			int turnsLeft = GUIMain.mainMapController.selectedTower.towerHero.wavesBetweenMovingFromTower -
				(GUIMain.mainMapController.enemiesController.currWave - GUIMain.mainMapController.selectedTower.towerHero.roundOfLoading);
			if(turnsLeft > 0){
				ttp.SetTooltip(GUIMain.mainMapController.selectedTower.towerHero.heroName + " can leave the tower in: " + turnsLeft + " turns"); 
			}else ttp.SetTooltip("Remove hero"); 
		}
		if(hovered.name == "HireButton"){
			ttp.SetTooltip("Assign new hero to tower"); 
		}
		if(hovered.name == "CloseButton"){
			ttp.SetTooltip("Close hero panel"); 
		}
		
	}
	
	/// <summary>
	/// Bound through the parameterless AddEventTrigger overload, which drops the event data.
	/// </summary>
	void OnPointerExit(){
		ttp.HideTooltip();
	}
	
	private void AddEventTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType){
		EventTrigger.TriggerEvent trigEvent = new EventTrigger.TriggerEvent();
		trigEvent.AddListener((eventData) => action(eventData));
		EventTrigger.Entry entry = new EventTrigger.Entry{
			callback = trigEvent,
			eventID = triggerType
		};
		evTrig.delegates.Add(entry);
	}
	
	
	/// <summary>
	/// The hover entry calls the two-argument OnPointerEnter with this trigger's own GameObject,
	/// and that object's name is how the tooltip text is chosen.
	/// </summary>
	private void AddPointerEnterTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType){
		EventTrigger.TriggerEvent trigEvent = new EventTrigger.TriggerEvent();
		AddEventTrigger(evTrig, (eventData) => OnPointerEnter(eventData, evTrig.gameObject), EventTriggerType.PointerEnter);
		EventTrigger.Entry entry = new EventTrigger.Entry{
			callback = trigEvent,
			eventID = triggerType
		};
		evTrig.delegates.Add(entry);
	}
	
	/// <summary>
	/// Adapts a parameterless action by ignoring the event data; otherwise it appends an entry the
	/// same way as the other overload.
	/// </summary>
	private void AddEventTrigger(EventTrigger evTrig, UnityAction action, EventTriggerType triggerType){
		EventTrigger.TriggerEvent trigEvent = new EventTrigger.TriggerEvent();
		trigEvent.AddListener((eventData) => action());
		EventTrigger.Entry entry = new EventTrigger.Entry{
			callback = trigEvent,
			eventID = triggerType
		};
		evTrig.delegates.Add(entry);
	}
	
}
