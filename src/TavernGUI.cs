/*
 * Shows a tavern window that lists the map's available heroes as portraits. InitTG must be called
 * first with the Tavern: it registers the door sound and runs RebuildTavern, which finds the hero
 * panel, tooltip and portrait slots and fills them. It then hides the hero panel and the window
 * until Visualize shows them. Hovering a portrait shows the hero's name in the tooltip, leaving it
 * hides the tooltip, and clicking it opens the hero panel for that hero through
 * HeroPanelGUI.InitPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Events;

public class TavernGUI : MonoBehaviour {
	public Tavern tv;
	public ToolTip ttp;
	private RectTransform tavernPanel;
	private RectTransform heroPanel;
	private HeroPanelGUI heroPanelGUI;
	private AudioSource doorSound;
	private List<KeyValuePair<int, Sprite>> heroesPortraits;
	private List<Image> portraits;

	void Start () {
		
	}

	public void InitTG(Tavern tavernScript){
		tv = tavernScript;
		doorSound = tv.gameObject.GetComponent<AudioSource>();
		tv.mainMapController.soundController.AddSFXTrack (doorSound);
		RectTransform[] elems = gameObject.GetComponentsInChildren<RectTransform>();
		foreach (RectTransform rt in elems) {
			if (rt.name == "Panel")
				tavernPanel = rt;
		}
		tavernPanel.anchoredPosition = new Vector2(0,0);
		// RebuildTavern must run before the next two lines, since it is what assigns heroPanel.
		RebuildTavern ();
		heroPanel.anchoredPosition = new Vector2 (0, 28);
		heroPanel.gameObject.SetActive (false);
		gameObject.SetActive (false);
		GetComponent<RectTransform>().anchoredPosition = new Vector2 (0, 0);
	}

	public void Visualize(){
		gameObject.SetActive (true);
		PlayDoorSound ();
	}

	public void PlayDoorSound(){
		doorSound.Play ();
	}

	/// <summary>
	/// Slots are filled in the enumeration order of availableMapHeroes. With three heroes and five
	/// tagged slots, slots 0 to 2 get a sprite, name and id, and slots 3 and 4 have their Image
	/// disabled; heroes beyond the slot count are not shown. GetComponentsInChildren without
	/// arguments skips inactive objects, so once the hero panel is hidden, a rebuild keeps the
	/// earlier heroPanel reference.
	/// </summary>
	public void RebuildTavern(){
		heroesPortraits = new List<KeyValuePair<int, Sprite>> ();
		portraits = new List<Image> ();
		RectTransform[] elems = gameObject.GetComponentsInChildren<RectTransform>();
		foreach (RectTransform rt in elems) {
			if (rt.name == "HeroPanel"){
				heroPanel = rt.GetComponent<RectTransform>();
				heroPanelGUI = rt.GetComponent<HeroPanelGUI> ();
			}
			// Each portrait gets hover, exit and click handlers. The click lambda captures evt, so
			// the handler knows which portrait was clicked.
			if (rt.tag == "heroPortrait") {// the portraits in the tavern
				portraits.Add(rt.GetComponent<Image>());
				EventTrigger evt = rt.gameObject.GetComponent<EventTrigger> ();
				AddPointerEnterTrigger (evt,OnPointerEnter,EventTriggerType.PointerEnter);
				AddEventTrigger (evt,OnPointerExit,EventTriggerType.PointerExit);
				AddEventTrigger (evt,(d)=>OnPointerClick(d,evt.gameObject),EventTriggerType.PointerClick);
			} else if (rt.tag == "tooltip") {
				ttp = rt.GetComponent<ToolTip>();
			}
		}
		foreach (var h in tv.mainMapController.availableMapHeroes) {
			// Resources.Load returns null when no sprite exists at the path, which leaves that
			// portrait blank.
			KeyValuePair<int, Sprite> pair = new KeyValuePair<int, Sprite> (h.Value.heroId, Resources.Load <Sprite>("Heroes/Graphics/"+h.Value.pictureFile) );
			heroesPortraits.Add (pair);

		}
		int j = 0;
		foreach (Image i in portraits) {
			if(j < heroesPortraits.Count){
				i.gameObject.GetComponent<Image> ().enabled = true;
				i.sprite = heroesPortraits[j].Value;
				// Looking up by heroesPortraits[j].Key works only if availableMapHeroes is keyed
				// by each hero's heroId.
				i.GetComponent<HeroPortraitGUI> ().heroName =tv.mainMapController.availableMapHeroes[heroesPortraits[j].Key].heroName;
				i.GetComponent<HeroPortraitGUI> ().heroID = heroesPortraits[j].Key;
			}
			else{
				i.gameObject.GetComponent<Image> ().enabled = false;
			}
			j++;
		}
	}


	/// <summary>
	/// Wraps an action in a new TriggerEvent entry for one event type. The parameterless overload
	/// below serves OnPointerExit.
	/// </summary>
	void AddEventTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType){
		EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent ();
		trigger.AddListener((BaseEventData eventData) => action(eventData) );
		EventTrigger.Entry entry = new EventTrigger.Entry  
		{  
			callback = trigger,
			eventID = triggerType,
		};  
		evTrig.delegates.Add(entry);  
	}
	void AddPointerEnterTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType){
		EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent ();
		AddEventTrigger (evTrig, (d)=>OnPointerEnter(d,evTrig.gameObject), EventTriggerType.PointerEnter);
		EventTrigger.Entry entry = new EventTrigger.Entry  
		{  
			callback = trigger,
			eventID = triggerType,
		};  
		evTrig.delegates.Add(entry);  
	}
	void AddEventTrigger(EventTrigger evTrig, UnityAction action, EventTriggerType triggerType){
		EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent ();
		trigger.AddListener((BaseEventData eventData) => action() );
		EventTrigger.Entry entry = new EventTrigger.Entry  
		{  
			callback = trigger,
			eventID = triggerType,
		};  
		evTrig.delegates.Add(entry);  
	}
	void OnPointerEnter(BaseEventData dataObject){

	}
	/// <summary>
	/// The check skips objects without a HeroPortraitGUI. ttp must already have been found by
	/// RebuildTavern.
	/// </summary>
	void OnPointerEnter(BaseEventData dataObject, GameObject hovered){
		if(hovered != null && hovered.GetComponent<HeroPortraitGUI> () != null){
			ttp.SetTooltip (hovered.GetComponent<HeroPortraitGUI>().heroName);
		}
	}
	/// <summary>
	/// The clicked portrait is passed in, as to the hover handler: a plain image is never the event
	/// system's selected object.
	/// </summary>
	void OnPointerClick(BaseEventData dataObject, GameObject clicked){
		if (clicked.GetComponent<HeroPortraitGUI> () != null) {
			GUIManager.GUIMain.mainMapController.soundController.buttonClick.Play ();
			heroPanel.gameObject.SetActive (true);
			heroPanelGUI.InitPanel(tv.mainMapController.availableMapHeroes[clicked.GetComponent<HeroPortraitGUI>().heroID],this);
		}
	}
	void OnPointerExit(){
		ttp.HideTooltip ();
	}

	// Update is called once per frame
	void Update () {
	
	}
}
