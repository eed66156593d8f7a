/*
 * Drives a tower encyclopedia panel: Start walks every child RectTransform, binds Image, Text and
 * Button references by child name, attaches hover handlers, registers the component on
 * GUIManager.GUIMain and hides the panel. OpenTowerEncyclopediaPanel then fills those references
 * from a Tower with sprites loaded from Resources paths, formatted stats, costs, fixed rank and
 * upgrade caps per type letter, and up to five ability bubbles. Hovering a bound child goes
 * through one OnPointerEnter that switches on the child's name and shows either the ability
 * tooltip (sTtp) or the general tooltip (ttp); leaving any of them hides both. Start must run
 * before the panel is opened, because the collections it reads are created there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TowersEncyclopediaGUI : MonoBehaviour
{
    //Special ability tooltip
    public bool tooltipIn, tooltipOut;
    public string tooltipName;
    //images
    public Image sk1, sk2, sk3, sk4, sk5, portrait, category, type, damageType, maxRank, maxUpgrade, damage, range, firerate, penetration, bleeding, aoe, health;
    public Image gold, wood, stone, iron;
    //buttons
    public Button closePanel;
    //texts
    public Text name, description, maxRankVar, maxUpgradeVar, damageVar, rangeVar, firerateVar, penetrationVar, bleedingVar, aoeVar, goldVar, woodVar, stoneVar, ironVar, healthVar;

    /// <summary>
    /// Slot Images in child-name order, so list index i is the child named i.ToString();
    /// OpenTowerEncyclopediaPanel indexes this list and specialAbilities with the same counter.
    /// </summary>
    public List<Image> abilitiesList;
    public Dictionary<int, char> indexToAbility;
    /// <summary>
    /// Maps a visible slot index to the ability code shown in it; rebuilt on every opening and read
    /// by OnPointerEnter to choose the ability tooltip.
    /// </summary>
    Dictionary<int, char> indexAbilities;


    // Use this for initialization
    void Start()
    {
        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 35); // put position here since it's dynamic
        // This includes inactive children: GetComponentsInChildren searches inactive children only
        // when includeInactive is true, so a child that is inactive in the prefab is found too.
        RectTransform[] tooltipsImages = gameObject.GetComponentsInChildren<RectTransform>(true); //get reference to the rects to set dims
        // Keyed by the slot child names "0" to "4"; Add throws ArgumentException if two children
        // share one of those names.
        specialAbilities = new Dictionary<string, RectTransform>();

        // Children are matched by exact GameObject name; unlisted names are ignored, and for
        // non-slot names a later duplicate overwrites the earlier reference.
        foreach (RectTransform rect in tooltipsImages)
        {
            switch (rect.name)
            {
                case "Type":
                    type = rect.GetComponent<Image>();
                    // Each hover-enabled child needs its own EventTrigger component, because
                    // GetComponent returns null otherwise and the helper's evTrig.delegates access
                    // then throws NullReferenceException.
                    var typeTrig = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(typeTrig, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(typeTrig, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "DamageType":
                    damageType = rect.GetComponent<Image>();
                    var dmgType = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(dmgType, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(dmgType, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "CloseButton":
                    closePanel = rect.GetComponent<Button>();
                    // The click listener closes the panel, while the same child also gets hover
                    // handlers so its own tooltip appears.
                    closePanel.onClick.AddListener(() => ClosePanel());
                    var clsPanel = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(clsPanel, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(clsPanel, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "Name":
                    name = rect.GetComponent<Text>();
                    break;
                case "Portrait":
                    portrait = rect.GetComponent<Image>();
                    break;
                case "Category":
                    category = rect.GetComponent<Image>();
                    var cat = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(cat, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(cat, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "Damage":
                    damage = rect.GetComponent<Image>();
                    var dmg = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(dmg, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(dmg, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "DamageVar":
                    damageVar = rect.GetComponent<Text>();
                    break;
                case "FireRate":
                    firerate = rect.GetComponent<Image>();
                    var fireRate = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(fireRate, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(fireRate, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "FireRateVar":
                    firerateVar = rect.GetComponent<Text>();
                    break;
                case "Range":
                    range = rect.GetComponent<Image>();
                    var rng = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(rng, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(rng, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "RangeVar":
                    rangeVar = rect.GetComponent<Text>();
                    break;
                case "Penetration":
                    penetration = rect.GetComponent<Image>();
                    var pen = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(pen, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(pen, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "PenetrationVar":
                    penetrationVar = rect.GetComponent<Text>();
                    break;
                case "Bleeding":
                    bleeding = rect.GetComponent<Image>();
                    var blding = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(blding, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(blding, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "BleedingVar":
                    bleedingVar = rect.GetComponent<Text>();
                    break;
                case "AoE":
                    aoe = rect.GetComponent<Image>();
                    var ao = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(ao, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(ao, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "AoEVar":
                    aoeVar = rect.GetComponent<Text>();
                    break;
                case "Gold":
                    gold = rect.GetComponent<Image>();
                    var gld = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(gld, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(gld, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "GoldVar":
                    goldVar = rect.GetComponent<Text>();
                    break;
                case "Wood":
                    wood = rect.GetComponent<Image>();
                    var wd = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(wd, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(wd, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "WoodVar":
                    woodVar = rect.GetComponent<Text>();
                    break;
                case "Stone":
                    stone = rect.GetComponent<Image>();
                    var st = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(st, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(st, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "StoneVar":
                    stoneVar = rect.GetComponent<Text>();
                    break;
                case "Iron":
                    iron = rect.GetComponent<Image>();
                    var ir = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(ir, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(ir, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "IronVar":
                    ironVar = rect.GetComponent<Text>();
                    break;
                case "Rank":
                    maxRank = rect.GetComponent<Image>();
                    var rk = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(rk, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(rk, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "RankVar":
                    maxRankVar = rect.GetComponent<Text>();
                    break;
                case "Upgrade":
                    maxUpgrade = rect.GetComponent<Image>();
                    var upgr = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(upgr, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(upgr, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "UpgradeVar":
                    maxUpgradeVar = rect.GetComponent<Text>();
                    break;
                case "Health":
                    health = rect.GetComponent<Image>();
                    var hth = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(hth, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(hth, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "HealthVar":
                    healthVar = rect.GetComponent<Text>();
                    break;
                case "Description":
                    description = rect.GetComponent<Text>();
                    break;
                case "0":
                    sk1 = rect.GetComponent<Image>();
                    // The slot RectTransform is kept so OpenTowerEncyclopediaPanel can reactivate
                    // it later through specialAbilities[index.ToString()].
                    specialAbilities.Add(rect.name, rect);
                    var spSkTrig = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(spSkTrig, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(spSkTrig, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "1":
                    sk2 = rect.GetComponent<Image>();
                    specialAbilities.Add(rect.name, rect);
                    var spSkTrig1 = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(spSkTrig1, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(spSkTrig1, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "2":
                    sk3 = rect.GetComponent<Image>();
                    specialAbilities.Add(rect.name, rect);
                    var spSkTrig2 = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(spSkTrig2, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(spSkTrig2, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "3":
                    sk4 = rect.GetComponent<Image>();
                    specialAbilities.Add(rect.name, rect);
                    var spSkTrig4 = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(spSkTrig4, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(spSkTrig4, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "4":
                    sk5 = rect.GetComponent<Image>();
                    specialAbilities.Add(rect.name, rect);
                    var spSkTrig5 = rect.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(spSkTrig5, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(spSkTrig5, OnPointerExit, EventTriggerType.PointerExit);
                    break;
            }
        }
        //Add abilities to list
        indexToAbility = new Dictionary<int, char>();

        // Built after the loop because sk1 to sk5 are only assigned inside it; the add order makes
        // index 0 the child "0" and index 4 the child "4", and a missing slot child adds null.
        abilitiesList = new List<Image>();
        abilitiesList.Add(sk1);
        abilitiesList.Add(sk2);
        abilitiesList.Add(sk3);
        abilitiesList.Add(sk4);
        abilitiesList.Add(sk5);

        indexAbilities = new Dictionary<int, char>();

        // Publishes this instance on the shared GUIManager so it stays reachable through
        // GUIManager.GUIMain.towerEnGUI after the GameObject is deactivated.
        GUIManager.GUIMain.towerEnGUI = this;

        // Hidden only after every reference above is bound; OpenTowerEncyclopediaPanel activates
        // it again.
        gameObject.SetActive(false);
    }

    public void ClosePanel()
    {
        GUIManager.GUIMain.mainMapController.soundController.buttonClick.Play();
        // The general tooltip is hidden because the close button's own hover tooltip is shown
        // through ttp while the pointer is still over it.
        GUIManager.GUIMain.ttp.HideTooltip();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Expects tower.name to be a key of towersDescriptions and to match a portrait under
    /// GUI/Graphics/TowerPortraits; every switch below leaves its icons and texts as the previous
    /// opening set them when the tower's value matches no case.
    /// </summary>
    public void OpenTowerEncyclopediaPanel(Tower tower)
    {
        // Activated first so the children set up below are live when their values change.
        gameObject.SetActive(true);
        //set sprites and variables up

        //--------- PORTRAIT ------------//
        portrait.sprite = Resources.Load<Sprite>("GUI/Graphics/TowerPortraits/" + tower.name);

        //--------- ABILITIES -----------//

        sk1.gameObject.SetActive(false);
        // All five slots start hidden and only slots filled by the ability loop are shown again,
        // so a tower with two abilities shows slots "0" and "1" only.
        sk2.gameObject.SetActive(false);
        sk3.gameObject.SetActive(false);
        sk4.gameObject.SetActive(false);
        sk5.gameObject.SetActive(false);

        //---------- NAME ---------------//

        name.text = tower.name;

        //------- DESCRIPTION ------------//

        description.text = GUIManager.GUIMain.towersDescriptions[tower.name];

        //-------- BASIC STATS -----------//

        if (tower.name != "Scouts") {
            // The custom format "#.#" keeps at most one decimal and drops a leading zero: 12.34
            // gives "12.3", 0.5 gives ".5" and 0 gives an empty string.
            damageVar.text = tower.damage.ToString("#.#");
            // Range is scaled by 13 for display: a range of 2.5 shows as "32.5".
            rangeVar.text = (13.0f * tower.range).ToString("#.#");
            // fireRate is inverted into shots per second: 0.8 gives 1.25, shown as "1.25/s", and
            // "#.##" keeps up to two decimals.
            firerateVar.text = (1.0f / tower.fireRate).ToString("#.##") + "/s";
        } else {
            // Scouts show dashes for damage and fire rate, while range is still computed the same
            // way as for other towers.
            damageVar.text = "-";
            rangeVar.text = (13.0f * tower.range).ToString("#.#");
            firerateVar.text = "-";
        }


        //------- CONSTRUCTION COSTS -----//

        goldVar.text = tower.gold.ToString();
        woodVar.text = tower.wood.ToString();
        stoneVar.text = tower.stone.ToString();
        ironVar.text = tower.iron.ToString();

        //---- CATEGORIES -------------//
        switch (tower.category)
        {
            // Only Artillery shows the AoE icon; the loaded sprite's asset name is also the
            // Category tooltip text in OnPointerEnter.
            case "Archery":
                category.sprite = Resources.Load<Sprite>("GUI/Graphics/Archery");
                aoe.gameObject.SetActive(false);
                break;
            case "Artillery":
                category.sprite = Resources.Load<Sprite>("GUI/Graphics/Artillery");
                aoe.gameObject.SetActive(true);
                break;
            case "Scout":
                category.sprite = Resources.Load<Sprite>("GUI/Graphics/Scout");
                aoe.gameObject.SetActive(false);
                break;
        }

        //---- TYPE ---------//
        switch (tower.towerType)
        {
            // Caps are fixed per type letter rather than read from the tower: basic Scouts get 5
            // upgrades, other basic towers 2, and every basic tower has rank 3.
            case 'B':
                // This sprite's asset name becomes the Type tooltip text in OnPointerEnter, so
                // renaming the asset changes that tooltip.
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/Basic Tower");
                if (tower.name == "Scouts")
                {
                    maxUpgradeVar.text = "5";
                }
                else
                {
                    maxUpgradeVar.text = "2";
                }
                maxRankVar.text = "3";
                break;
            case 'I':
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/Intermediate Tower");
                maxUpgradeVar.text = "4";
                maxRankVar.text = "5";
                break;
            case 'A':
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/Advanced Tower");
                maxUpgradeVar.text = "5";
                maxRankVar.text = "10";
                break;
        }

        //---- DAMAGE TYPE ---------//
        switch (tower.attackType)
        {
            // Physical and magic show the icon whose sprite name, followed by " damage", forms the
            // DamageType tooltip; 'S' hides the icon.
            case 'P':
                damageType.gameObject.SetActive(true);
                damageType.sprite = Resources.Load<Sprite>("GUI/Graphics/Physical");
                break;
            case 'M':
                damageType.gameObject.SetActive(true);
                damageType.sprite = Resources.Load<Sprite>("GUI/Graphics/Magic");
                break;
            case 'S':
                damageType.gameObject.SetActive(false);
                break;
        }

        //---- SPECIAL ABILITIES -------------//

        indexAbilities.Clear();
        // sk is both the slot index and the dictionary key; abilitiesList holds five entries, so a
        // sixth ability would make abilitiesList[5] throw ArgumentOutOfRangeException.
        int sk = 0;
        // A tower without an entry shows no ability slots, since all five were hidden above.
        if (GUIManager.GUIMain.mainMapController.abilitiesPerTowerType.ContainsKey(tower.name))
        {
            foreach (char ability in GUIManager.GUIMain.mainMapController.abilitiesPerTowerType[tower.name])
            {
                // The Clear above is required because Dictionary.Add throws on an existing key,
                // which slot 0 would already be on a second opening.
                indexAbilities.Add(sk, ability);
                // The bubble path joins the ability's display name from abilitiesNames with
                // "Bubble"; an ability code missing from abilitiesNames stops the loop at this
                // slot.
                abilitiesList[sk].sprite = Resources.Load<Sprite>("Buildings/SpecialAbilities/Bubbles/" + GUIManager.GUIMain.mainMapController.abilitiesNames[ability] + "Bubble");
                // Reset to opaque white so the sprite shows with its own colours whatever tint the
                // slot image had before.
                abilitiesList[sk].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                // The slot is found by the string form of sk, which matches the child names bound
                // in Start.
                specialAbilities[sk.ToString()].gameObject.SetActive(true);
                sk++;
            }
        }

    }


    /// <summary>
    /// Builds a new TriggerEvent whose single listener forwards the event data to action, wraps it
    /// in an Entry for the given event type and appends it, so repeated calls stack handlers
    /// instead of replacing them.
    /// </summary>
    private void AddEventTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => { action(eventData); });
        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigger, eventID = triggerType};
        evTrig.delegates.Add(entry);
    }

    /// <summary>
    /// Registers a PointerEnter handler that passes the trigger's own GameObject to
    /// OnPointerEnter(BaseEventData, GameObject); capturing evTrig in the lambda lets one method
    /// tell hovered children apart by name.
    /// </summary>
    private void AddPointerEnterTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        AddEventTrigger(evTrig, (d) => OnPointerEnter(d, evTrig.gameObject), EventTriggerType.PointerEnter);
        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigger, eventID = triggerType};
        evTrig.delegates.Add(entry);
    }

    /// <summary>
    /// Overload for parameterless handlers such as OnPointerExit: the event data arrives but is
    /// discarded.
    /// </summary>
    private void AddEventTrigger(EventTrigger evTrig, UnityAction action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => { action(); });
        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigger, eventID = triggerType};
        evTrig.delegates.Add(entry);
    }

    private void OnPointerEnter(BaseEventData dataObject)
    {
    }
    /// <summary>
    /// Both tooltips are hidden because the child being left may have shown either the ability
    /// tooltip or the general one.
    /// </summary>
    private void OnPointerExit()
    {
        GUIManager.GUIMain.sTtp.HideTooltip();
        GUIManager.GUIMain.ttp.HideTooltip();
    }

    /// <summary>
    /// Chooses tooltip text from the hovered child's name; a name not listed shows nothing.
    /// </summary>
    private void OnPointerEnter(BaseEventData dataObject, GameObject hovered)
    {
        switch(hovered.name)
        {
            case "0":
            case "1":
            case "2":
            case "3":
            case "4":
                    // The slot name parses back to the index used as key in indexAbilities, which
                    // holds only because a slot is visible only after the ability loop filled that
                    // index.
                    GUIManager.GUIMain.sTtp.SetTooltip(indexAbilities[int.Parse(hovered.name)]);
                break;
            case "Damage":
                GUIManager.GUIMain.ttp.SetTooltip("Damage");
                break;
            case "Range":
                GUIManager.GUIMain.ttp.SetTooltip("Range");
                break;
            case "FireRate":
                GUIManager.GUIMain.ttp.SetTooltip("FireRate");
                break;
            case "Type":
                // The tooltip text comes from the sprite asset loaded by
                // OpenTowerEncyclopediaPanel, so it reflects the type of the last tower opened.
                GUIManager.GUIMain.ttp.SetTooltip(type.sprite.name);
                break;
            case "DamageType":
                GUIManager.GUIMain.ttp.SetTooltip(damageType.sprite.name + " damage");
                break;
            case "Category":
                GUIManager.GUIMain.ttp.SetTooltip(category.sprite.name);
                break;
            case "Rank":
                GUIManager.GUIMain.ttp.SetTooltip("Maximum tower rank");
                break;
            case "Upgrade":
                GUIManager.GUIMain.ttp.SetTooltip("Maximum upgrades level");
                break;
            case "Gold":
                GUIManager.GUIMain.ttp.SetTooltip("Tower gold cost");
                break;
            case "Wood":
                GUIManager.GUIMain.ttp.SetTooltip("Tower wood cost");
                break;
            case "Stone":
                GUIManager.GUIMain.ttp.SetTooltip("Tower stone cost");
                break;
            case "Iron":
                GUIManager.GUIMain.ttp.SetTooltip("Tower iron cost");
                break;
            case "Health":
                GUIManager.GUIMain.ttp.SetTooltip("Tower health");
                break;
            case "Bleeding":
                GUIManager.GUIMain.ttp.SetTooltip("Tower bleeding effect");
                break;
            case "Penetration":
                GUIManager.GUIMain.ttp.SetTooltip("Tower penetration effect");
                break;
            case "AoE":
                GUIManager.GUIMain.ttp.SetTooltip("Tower attacks area of effect");
                break;
            case "CloseButton":
                GUIManager.GUIMain.ttp.SetTooltip("Close encyclopedia panel");
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Created and filled in Start, and read by OpenTowerEncyclopediaPanel to show the slots of the
    /// current tower's abilities.
    /// </summary>
    Dictionary<string, RectTransform> specialAbilities;

}
