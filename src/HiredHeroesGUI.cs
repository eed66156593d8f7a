/*
 * Builds and rebuilds a column of hero portrait buttons inside the child named HHPanel, one for
 * each hero in the map manager's hired heroes, and sends hover and click on them to the shared
 * tooltip, the tower stats preview and the hero details panel. InitHeroesPanel runs once: it finds
 * the map manager and the details panel, builds the column in commands mode, registers itself with
 * GUIManager, and hides both panels. OpenHeroesPanel can then be called again with a mode, 0 or 1.
 * It clears the previous portraits and tower icons before laying out new ones. The mode stored in
 * panelState decides whether heroes already loaded in a tower can be clicked, and which tooltip
 * and details view they get.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class HiredHeroesGUI : MonoBehaviour
{
    private MapManager mainMapController;
    public bool panelOpen;
    /// <summary>
    /// Count of hired heroes plus available campaign heroes, recomputed on each open; it sets both
    /// the panel height and the slot spacing in AddHeroButton.
    /// </summary>
    private int numberOfHeroes;
    /// <summary>
    /// Tower icons created by AddHeroButton. They are not tagged HP, so OpenHeroesPanel removes
    /// them through this list rather than through the tag check.
    /// </summary>
    private List<GameObject> towers;
    private RectTransform scrollPanel;
    private RectTransform hhPanel;
    private int panelHeight;
    public ToolTip ttp;
    private RectTransform root;
    private HeroPanelGUI heroDetailsPanel;
    private GameObject heroPanel;
    /// <summary>
    /// Maps each hero name to its id, so a slot, whose GameObject carries its hero's name, can be
    /// looked up in hiredMapHeroes; rebuilt on every open.
    /// </summary>
    private Dictionary<string, int> nameIds;

    //Panel states: 0 - CommandsPanel 1 - SpellcraftPanel
    public int panelState;

	void Start ()
    {
	
	}
	
    public void InitHeroesPanel()
    {
        // Must be found before OpenHeroesPanel is called below, because that method reads the hero
        // collections from it.
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
        numberOfHeroes = mainMapController.hiredMapHeroes.Count + mainMapController.availableCampaignHeroes.Count;

        scrollPanel = gameObject.GetComponent<RectTransform>();
        scrollPanel.anchoredPosition = new Vector2(-547f, 203f);

        root = GetComponent<RectTransform>().root.GetComponent<RectTransform>();
        heroDetailsPanel = transform.parent.GetComponentInChildren<HeroPanelGUI>();
        heroPanel = heroDetailsPanel.gameObject;
        // The details panel is initialised here and hidden at the end of this method, so it is
        // ready before the first SelectHero shows it.
        heroDetailsPanel.InitDisplayPanel();

        towers = new List<GameObject>();

        //Commands panel open by default
        OpenHeroesPanel(0);

        GUIManager.GUIMain.heroScrollPanel = gameObject;
        GUIManager.GUIMain.hiredHeroesGUI = this;
        // OpenHeroesPanel sets this flag to true, so it has to be reset after that call to match
        // the hidden state set on the next line.
        GUIManager.GUIMain.hiredHeroesPanelOpen = false;
        gameObject.SetActive(false);
        heroPanel.SetActive(false);
    }

    //State param: 0 - CommandsPanel 1 - SpellcraftPanel
    public void OpenHeroesPanel(int state)
    {
        foreach (GameObject tower in towers)
        {
            // Tower icons from the previous build are removed first; the portrait slots are
            // removed further down by their tag.
            Destroy(tower);
        }

        GUIManager.GUIMain.hiredHeroesPanelOpen = true;
        ttp = GUIManager.GUIMain.ttp;
        panelState = state;
        nameIds = new Dictionary<string, int>();
        numberOfHeroes = mainMapController.hiredMapHeroes.Count + mainMapController.availableCampaignHeroes.Count;
        // Each slot takes 100 units, so 4 heroes make HHPanel 400 tall.
        panelHeight = numberOfHeroes * 100;

        // The child list is taken before any new slot is added. The tag check below therefore
        // destroys only slots left from the previous build, and the slots created in this call
        // survive.
        RectTransform[] childrenObj = gameObject.GetComponentsInChildren<RectTransform>();
        int it1 = 0;

        foreach (Hero hiredHero in mainMapController.hiredMapHeroes.Values)
        {
            AddHeroButton(hiredHero, it1, panelState);
            // Dictionary.Add throws on a repeated key, so two hired heroes with the same name
            // would stop the build here.
            nameIds.Add(hiredHero.heroName, hiredHero.heroId);
            it1++;
        }

        foreach (RectTransform obj in childrenObj)
        {
            if (obj.name == "HHPanel")
            {
                hhPanel = obj;
                obj.sizeDelta = new Vector2(obj.sizeDelta[0], panelHeight);
            }
            if (obj.tag == "HP")
            {
                // Detaching first takes the old slot out of the panel at once, because Destroy
                // only takes effect at the end of the frame.
                obj.SetParent(null);
                Destroy(obj.gameObject);
            }
        }
        
    }

    public void AddHeroButton(Hero hero, int num, int state)
    {
        bool even = false;
        int half = 0;
        // Slots are centred on zero at 100 unit steps, filling upward first and then downward.
        // With 4 heroes half is 2, so num 0 to 3 give 50, 150, -50, -150. With 3 heroes half is 1,
        // so num 0 to 2 give 0, 100, -100.
        if (numberOfHeroes % 2 == 0)
        {
            even = true;
            half = numberOfHeroes / 2;
        }
        else
        {
            half = numberOfHeroes / 2;
        }
        
        float pos = 0.0f;
        
        if (numberOfHeroes == 1)
        {
            pos = 0.0f;
        }
        else
        {
            if (even)
            {
                if (num < half)
                {
                    pos = num * 100f + 50f;
                }
                else
                {
                    pos = half * 100 - num * 100 - 50f;
                }
            }
            else
            {
                if (num <= half)
                {
                    pos = num * 100;
                }
                else
                {
                    pos = half * 100 - num * 100;
                }
            }
        }

        string name = hero.heroName;

        // The slot carries the hero's name, which OnPointerEnter and SelectHero use to find the
        // hero through nameIds.
        GameObject newSlot = new GameObject(name);
        Image newImage = newSlot.AddComponent<Image>();
        newImage.sprite = Resources.Load<Sprite>("Heroes/Graphics/" + hero.pictureFile);

        Button newButton = newSlot.AddComponent<Button>();

        EventTrigger eTrigger = newSlot.AddComponent<EventTrigger>();
        eTrigger.delegates = new List<EventTrigger.Entry>();

        // The enter trigger passes the slot itself to the handler, so the tooltip knows which hero
        // is hovered.
        AddPointerEnterTrigger(eTrigger, OnPointerEnter, EventTriggerType.PointerEnter);
        AddEventTrigger(eTrigger, OnPointerExit, EventTriggerType.PointerExit);

        newSlot.GetComponent<RectTransform>().SetParent(hhPanel, false);
        newSlot.GetComponent<RectTransform>().sizeDelta = new Vector2(90, 90);
        newSlot.transform.localPosition = new Vector3(0f, pos, 0f);

        GameObject tower = new GameObject("Tower");
        Image newTower = tower.AddComponent<Image>();
        newTower.sprite = Resources.Load<Sprite>("GUI/Graphics/InTower");
        towers.Add(tower);

        // In spellcraft mode (1), a hero already in a tower is tinted red and its button is
        // disabled; in commands mode it stays clickable. In both modes it gets the tower icon.
        if (hero.loadedInTower)
        {
            if (panelState == 1)
            {
                newSlot.GetComponent<Image>().color = new Color(0.8f, 0f, 0f, 0.8f);
                newButton.enabled = false;
            }
            else
            {
                newSlot.GetComponent<Image>().color = Color.white;
                // Copied into a local so that each click delegate captures its own hero name.
                string heroName = hero.heroName;
                newButton.onClick.AddListener(delegate { SelectHero(heroName); });
                newButton.enabled = true;
            }

            tower.GetComponent<RectTransform>().SetParent(hhPanel, false);
            tower.GetComponent<RectTransform>().sizeDelta = new Vector2(30, 55);
            // Offset right and down from the slot centre, so the 30 by 55 icon sits over the right
            // side of the 90 by 90 portrait, toward its bottom edge.
            tower.transform.localPosition = new Vector3(30f, pos - 18f, 0f);
        }
        else
        {
            newSlot.GetComponent<Image>().color = Color.white;
            string heroName = hero.heroName;
            newButton.onClick.AddListener(delegate { SelectHero(heroName); });
            newButton.enabled = true;
        }

        // The HP tag marks the slot for removal on the next OpenHeroesPanel call.
        newSlot.tag = "HP";
	}

    private void AddPointerEnterTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent tEvent = new EventTrigger.TriggerEvent();
        // Wraps OnPointerEnter so it also receives the GameObject that owns this trigger, which is
        // the hero slot.
        AddEventTrigger(evTrig, delegate (BaseEventData d) { OnPointerEnter(d, evTrig.gameObject); }, EventTriggerType.PointerEnter);
    }

    private void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => action.Invoke(eventData));
        EventTrigger.Entry entry = new EventTrigger.Entry { callback = trigger, eventID = triggerType };
        evTrig.delegates.Add(entry);
    }

    private void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        // Overload for handlers that take no parameters, such as OnPointerExit; the event data is
        // dropped.
        trigger.AddListener((eventData) => action.Invoke());
        EventTrigger.Entry entry = new EventTrigger.Entry { callback = trigger, eventID = triggerType };
        evTrig.delegates.Add(entry);
    }

    private void OnPointerEnter(BaseEventData dataObject, GameObject hovered)
    {
        if (hovered != null)
        {
            if (panelState == 0)
            {
                ttp.SetTooltip(hovered.name);
            }
            else
            {
                // In spellcraft mode, the hovered slot's name is resolved through nameIds to the
                // hero, so the slot name must still equal heroName. Only heroes not yet in a tower
                // get the stats preview.
                if (mainMapController.hiredMapHeroes[nameIds[hovered.name]].loadedInTower)
                {
                    ttp.SetTooltip(hovered.name + " is already in command of a tower");
                }
                else
                {
                    ttp.SetTooltip("Hire " + hovered.name);
                    GUIManager.GUIMain.towerStatsGUI.UpdateHeroPreview(mainMapController.hiredMapHeroes[nameIds[hovered.name]]);
                }
            }
            
        }
    }

    private void OnPointerEnter(BaseEventData dataObject)
    {
    }

    private void OnPointerExit()
    {
        // Clears both the tooltip and any preview that OnPointerEnter showed, in either mode.
        ttp.HideTooltip();
        GUIManager.GUIMain.towerStatsGUI.CleanHeroPreview();
    }

    private void SelectHero(string name)
    {
        
        //Open widget to arrange the hero command prefs or tower that will host the spell
        mainMapController.soundController.buttonClick.Play();

        // The flag passed to SetHeroPanel is true in commands mode and false in spellcraft mode;
        // the hero comes from the same name-to-id lookup that the hover handler uses.
        if (panelState==0)
        {
            heroPanel.SetActive(true);
            heroDetailsPanel.SetHeroPanel(mainMapController.hiredMapHeroes[nameIds[name]], true);
        }
        else
        {
            heroPanel.SetActive(true);
            heroDetailsPanel.SetHeroPanel(mainMapController.hiredMapHeroes[nameIds[name]], false);
        }
        
    }

    void Update ()
    {

    }
}
