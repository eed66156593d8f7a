/*
 * Drives the hero sub-panel for a tower. Start finds named children, wires their clicks and
 * pointer enter/exit tooltips, and hides the portrait and unload button. OpenHeroPanel relies on
 * the fields Start fills, and shows either the assigned hero's portrait with an unload button or a
 * hire button. Hiring opens the shared hero scroll panel. Dismissing reads the main map
 * controller's selected tower, removes its hero only once enough waves have passed, and then
 * refreshes the panel. The tooltips compute the same remaining-wave count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroPanel : MonoBehaviour {

	/// <summary>
	/// Tower whose hero the panel last showed; each OpenHeroPanel call replaces it.
	/// </summary>
	private TowerManager ownerTower;

	private RectTransform portrait;
	private Sprite heroSprite;
	private Image heroImage;

	public ModernTowerPanel towerPanel;

	private Button unloadButton, hireButton, closeButton;

	private HiredHeroesGUI heroPanelScript;

	private GameObject heroScrollPanel;

	// Use this for initialization
	void Start() {

		// Cached once here; HireHero activates it later.
		heroScrollPanel = GUIManager.GUIMain.heroScrollPanel;

		// GetComponentsInChildren includes this object itself and, by default, only active
		// children, so the named children must be active when Start runs.
		RectTransform[] temp = GetComponentsInChildren<RectTransform>();
		
		foreach(RectTransform g in temp) {
			if(g.name == "Portrait") {
				portrait = g;
				heroImage = g.GetComponent<Image>();
				// Hidden until OpenHeroPanel finds a hero on the tower.
				g.gameObject.SetActive(false);
			}

			if(g.name == "PanelMask") {
				
				EventTrigger p = g.gameObject.GetComponent<EventTrigger>();
				// Each matched child needs an EventTrigger component. Enter events reach the
				// two-argument OnPointerEnter with that child as hovered, and exit events hide the
				// tooltip.
				AddPointerEnterTrigger(p, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(p, OnPointerExit, EventTriggerType.PointerExit);
			}

			if(g.name == "UnloadButton") {
				unloadButton = g.GetComponent<Button>();
				unloadButton.onClick.AddListener(delegate {DismissHero();});
				unloadButton.gameObject.SetActive(false);
				
				EventTrigger p = unloadButton.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(p, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(p, OnPointerExit, EventTriggerType.PointerExit);
			}

			if(g.name == "LoadButton") {
				hireButton = g.GetComponent<Button>();
				hireButton.onClick.AddListener(delegate {HireHero();});
				
				EventTrigger p = hireButton.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(p, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(p, OnPointerExit, EventTriggerType.PointerExit);
			}

			if(g.name == "CloseButton") {
				closeButton = g.GetComponent<Button>();
				closeButton.onClick.AddListener(delegate {CloseHeroPanel();});
				
				EventTrigger p = closeButton.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(p, OnPointerEnter, EventTriggerType.PointerEnter);
				AddEventTrigger(p, OnPointerExit, EventTriggerType.PointerExit);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OpenHeroPanel(TowerManager tower) {
		
		gameObject.SetActive(true);
		
		GUIManager.GUIMain.mainMapController.soundController.buttonClick.Play();
		
		ownerTower = tower;
		// With a hero, the unload button replaces the hire button; without one it is the reverse.
		// The sprite is cleared so an earlier hero's portrait does not stay set.
		if(ownerTower.towerHero != null) {
			portrait.gameObject.SetActive(true);
			// Loads the portrait by hero name from the Heroes/Graphics path under a Resources
			// folder.
			heroImage.sprite = Resources.Load<Sprite>("Heroes/Graphics/"+ownerTower.towerHero.heroName);
			unloadButton.gameObject.SetActive(true);
			hireButton.gameObject.SetActive(false);
		}
		else {
			heroImage.sprite = null;
			portrait.gameObject.SetActive(false);
			unloadButton.gameObject.SetActive(false);
			hireButton.gameObject.SetActive(true);
		}
	}
	
	public void CloseHeroPanel() {
		
		gameObject.SetActive(false);
		// Clears the flag on the assigned tower panel so it knows this sub-panel is closed.
		towerPanel.heroPanelOpen = false;
	}
	
	public int HireHero() {
		GUIManager.GUIMain.mainMapController.soundController.buttonClick.Play();
		heroScrollPanel.SetActive(true);
		heroPanelScript = heroScrollPanel.GetComponent<HiredHeroesGUI>();
		heroPanelScript.gameObject.SetActive(true);
		heroPanelScript.OpenHeroesPanel(1);
		
		return 0;
	}
	
	public int DismissHero() {
		GUIManager.GUIMain.mainMapController.soundController.buttonClick.Play();
		if(GUIManager.GUIMain.mainMapController.selectedTower.towerHero != null) {
			Debug.Log(GUIManager.GUIMain.mainMapController.enemiesController.currWave +"-"+GUIManager.GUIMain.mainMapController.selectedTower.towerHero.roundOfLoading
			          +">="+GUIManager.GUIMain.mainMapController.selectedTower.towerHero.wavesBetweenMovingFromTower);
			// Removal needs enough waves since loading. For example, with currWave 5,
			// roundOfLoading 2 and wavesBetweenMovingFromTower 3, 5 - 2 = 3 >= 3, so the hero is
			// removed; at wave 4 it stays.
			if(GUIManager.GUIMain.mainMapController.enemiesController.currWave - GUIManager.GUIMain.mainMapController.selectedTower.towerHero.roundOfLoading
			   >= GUIManager.GUIMain.mainMapController.selectedTower.towerHero.wavesBetweenMovingFromTower) {
				
				GUIManager.GUIMain.mainMapController.selectedTower.RemoveHeroFromTower();
				
			}
		}
		
		// Reopening refreshes the portrait and buttons whether or not the hero was removed.
		OpenHeroPanel(GUIManager.GUIMain.mainMapController.selectedTower);
		
		return 0;
	}



	// EVENT TRIGGERS
	void OnPointerEnter(BaseEventData dataObject) {}
	
	// tooltips system
	void OnPointerEnter(BaseEventData dataObject, GameObject hovered) {
		
		if(hovered.name == "PanelMask") {
			if(GUIManager.GUIMain.mainMapController.selectedTower.towerHero != null) {
				// Remaining waves before the hero may leave. For example, 3 - (4 - 2) = 1 shows
				// "Turns left before removal: 1"; zero or less shows only the name.
				int turns = GUIManager.GUIMain.mainMapController.selectedTower.towerHero.wavesBetweenMovingFromTower - 
					(GUIManager.GUIMain.mainMapController.enemiesController.currWave - GUIManager.GUIMain.mainMapController.selectedTower.towerHero.roundOfLoading);
				if(turns > 0) GUIManager.GUIMain.ttp.SetTooltip(GUIManager.GUIMain.mainMapController.selectedTower.towerHero.heroName + " - Turns left before removal: " + turns);
				else GUIManager.GUIMain.ttp.SetTooltip(GUIManager.GUIMain.mainMapController.selectedTower.towerHero.heroName);
			}
			else {
				GUIManager.GUIMain.ttp.SetTooltip("No hero commandereeing this tower yet");
			}
		}		
		

		if(hovered.name == "UnloadButton") {
			int turns = GUIManager.GUIMain.mainMapController.selectedTower.towerHero.wavesBetweenMovingFromTower - 
				(GUIManager.GUIMain.mainMapController.enemiesController.currWave - GUIManager.GUIMain.mainMapController.selectedTower.towerHero.roundOfLoading);
			if(turns > 0) GUIManager.GUIMain.ttp.SetTooltip(GUIManager.GUIMain.mainMapController.selectedTower.towerHero.heroName + " can leave the tower in: " + turns + " turns");
			else GUIManager.GUIMain.ttp.SetTooltip("Remove hero");
		}

		if(hovered.name == "LoadButton") {
			GUIManager.GUIMain.ttp.SetTooltip("Assign new hero to tower");
		}

		if(hovered.name == "CloseButton") {
			GUIManager.GUIMain.ttp.SetTooltip("Close hero panel");
		}		
	}
	
	/// <summary>
	/// Takes no event data; it is registered through the parameterless AddEventTrigger overload.
	/// </summary>
	void OnPointerExit() {
		GUIManager.GUIMain.ttp.HideTooltip();
	}

	/// <summary>
	/// Adds the event trigger.
	/// </summary>
	/// <param name="evTrig">Ev trig.</param>
	/// <param name="action">Action.</param>
	/// <param name="triggerType">Trigger type.</param>
	void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType) {
		EventTrigger.TriggerEvent trig = new EventTrigger.TriggerEvent();
		trig.AddListener((eventData) => { action(eventData); } );
		EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trig, eventID = triggerType };
		evTrig.delegates.Add(entry);
	}

	/// <summary>
	/// Routes a PointerEnter entry to OnPointerEnter with evTrig's own object as hovered, so one
	/// handler can tell which child is under the pointer.
	/// </summary>
	void AddPointerEnterTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType) {
		EventTrigger.TriggerEvent trig = new EventTrigger.TriggerEvent();
		AddEventTrigger(evTrig, (BaseEventData d) => { OnPointerEnter(d, evTrig.gameObject); }, EventTriggerType.PointerEnter );
		EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trig, eventID = triggerType };
		evTrig.delegates.Add(entry);
		
	}

	/// <summary>
	/// Wraps a parameterless action so it fits the BaseEventData callback that EventTrigger entries
	/// expect.
	/// </summary>
	void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction action, EventTriggerType triggerType) {
		EventTrigger.TriggerEvent trig = new EventTrigger.TriggerEvent();
		trig.AddListener((eventData) => { action(); } );
		EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trig, eventID = triggerType };
		evTrig.delegates.Add(entry);
	}
}
