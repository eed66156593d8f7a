/*
 * Drives the stats panel for the selected tower: it finds its child widgets by name, fills them
 * from a TowerManager's fields, and shows tooltips when the pointer hovers them. InitPanel must
 * run first, because it builds the name-to-Text map, the five ability slots and the hover triggers
 * that every later method uses. OpenPanel binds the panel to one tower and writes its first
 * values. The Update* and UpdateTemp* methods rewrite single stat lines, and the matching Clear
 * methods empty the preview texts again. Update refreshes the experience bar and level each frame
 * while the panel is flagged open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.AI;
using System;
using System.Xml.Serialization;


/// <summary>
/// Every stat line uses the same formulas. Damage is base times (1 + sum of modifiers) plus a flat
/// hero bonus. Range is sprite radius times range times (1 + modifiers). Fire rate is shown as (1 +
/// modifiers) / fireRate per second. The "*Mod" texts hold a preview in parentheses beside the live
/// value.
/// </summary>
public class TowerStatsPanel : MonoBehaviour
{

    private MapManager mainMapController;
    /// <summary>
    /// Keyed by child object name, for example "DamageVar" or "RangeVarMod". Only the Text children
    /// listed in InitPanel's switch are added.
    /// </summary>
    private Dictionary<string, Text> elements;
    private RectTransform statsPanel;
    private Animator thisPanelAnimator;
    private TowerManager tower;
    public Image sk1, sk2, sk3, sk4, sk5;
    public List<Image> abilitiesList;
    /// <summary>
    /// Maps a slot index (0 to 4, in abilitiesList order) to the spAbId of the ability shown there.
    /// UpdateAbilities rebuilds it, and the skill tooltip reads it.
    /// </summary>
    public Dictionary<int, char> indexToAbility;
    public Image category, type, rank, damageType, damage, range, firerate, penetration, bleeding, bar;
    public SkillsTooltip sTtp;
    public ToolTip ttp;
    private Button infoButton;

    public void InitPanel()
    {
        this.mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
        this.elements = new Dictionary<string, Text>();
        this.statsPanel = GetComponent<RectTransform>();
        this.thisPanelAnimator = GetComponent<Animator>();

        // GetComponentsInChildren also returns this object's own RectTransform. Any child whose
        // name is not in the switch is ignored.
        RectTransform[] items = this.gameObject.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform item in items)
        {
            switch (item.name)
            {
                case "TowerName":
                    // Dictionary.Add throws on a repeated key, so two children with the same Text
                    // name would stop InitPanel here.
                    elements.Add(item.name, item.GetComponent<Text>());
                    break;
                case "InfoButton":
                    // The Button is kept so OpenPanel can rebind its click to the current tower.
                    // Each hoverable child must already carry an EventTrigger component, because
                    // GetComponent does not create one.
                    infoButton = item.GetComponent<Button>();
                    EventTrigger trigInfo = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigInfo, OnPointerEnter, EventTriggerType.PointerEnter);

                    // OnPointerExit takes no arguments, so this call uses the
                    // parameterless-UnityAction overload of AddEventTrigger.
                    AddEventTrigger(trigInfo, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "CatIcon":
                    this.category = item.GetComponent<Image>();
                    EventTrigger trigCategory = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigCategory, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigCategory, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "TypeIcon":
                    this.type = item.GetComponent<Image>();
                    EventTrigger trigType = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigType, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigType, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "RankIcon":
                    this.rank = item.GetComponent<Image>();
                    EventTrigger trigRank = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigRank, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigRank, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "DamTypeIcon":
                    this.damageType = item.GetComponent<Image>();
                    EventTrigger trigDamageType = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigDamageType, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigDamageType, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "BleedIcon":
                    this.bleeding = item.GetComponent<Image>();
                    EventTrigger trigBleed = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigBleed, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigBleed, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "PenetrationIcon":
                    this.penetration = item.GetComponent<Image>();
                    EventTrigger trigPenetration = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigPenetration, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigPenetration, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "DamageIcon":
                    this.damage = item.GetComponent<Image>();
                    EventTrigger trigDamage = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigDamage, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigDamage, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "RangeIcon":
                    this.range = item.GetComponent<Image>();
                    EventTrigger trigRange = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigRange, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigRange, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "FireRateIcon":
                    this.firerate = item.GetComponent<Image>();
                    EventTrigger trigFireRate = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigFireRate, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigFireRate, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "Bar":
                    this.bar = item.GetComponent<Image>();
                    EventTrigger trigBar = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigBar, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigBar, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                // Children named "1" to "5" are the ability slots. Their sprites start empty until
                // UpdateAbilities fills them.
                case "1":
                    this.sk1 = item.GetComponent<Image>();
                    sk1.sprite = null;
                    EventTrigger trigSk1 = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigSk1, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigSk1, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "2":
                    this.sk2 = item.GetComponent<Image>();
                    sk2.sprite = null;
                    EventTrigger trigSk2 = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigSk2, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigSk2, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "3":
                    this.sk3 = item.GetComponent<Image>();
                    sk3.sprite = null;
                    EventTrigger trigSk3 = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigSk3, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigSk3, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "4":
                    this.sk4 = item.GetComponent<Image>();
                    sk4.sprite = null;
                    EventTrigger trigSk4 = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigSk4, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigSk4, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "5":
                    this.sk5 = item.GetComponent<Image>();
                    sk5.sprite = null;
                    EventTrigger trigSk5 = item.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigSk5, OnPointerEnter, EventTriggerType.PointerEnter);

                    AddEventTrigger(trigSk5, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "LevelVar":
                    elements.Add(item.name, item.GetComponent<Text>());
                    break;
                case "DamageVar":
                    elements.Add(item.name, item.GetComponent<Text>());
                    break;
                case "DamageVarMod":
                    elements.Add(item.name, item.GetComponent<Text>());
                    break;
                case "RangeVar":
                    elements.Add(item.name, item.GetComponent<Text>());
                    break;
                case "RangeVarMod":
                    elements.Add(item.name, item.GetComponent<Text>());
                    break;
                case "FireRateVar":
                    elements.Add(item.name, item.GetComponent<Text>());
                    break;
                case "FireRateVarMod":
                    elements.Add(item.name, item.GetComponent<Text>());
                    break;
            }
        }
        indexToAbility = new Dictionary<int, char>();
        abilitiesList = new List<Image>();
        // The order sets the mapping: sk1 is index 0 and sk5 is index 4. OnPointerEnter relies on
        // this when it subtracts 1 from a slot's name.
        abilitiesList.Add(sk1);
        abilitiesList.Add(sk2);
        abilitiesList.Add(sk3);
        abilitiesList.Add(sk4);
        abilitiesList.Add(sk5);

        // The panel starts hidden. OpenPanel turns it back on.
        statsPanel.gameObject.SetActive(false);
    }

    public void TowerEncyclopedia(string name)
    {
        // towerStats is indexed by tower name. A name missing from it throws KeyNotFoundException
        // instead of opening the encyclopedia.
        GUIManager.GUIMain.towerEnGUI.OpenTowerEncyclopediaPanel(mainMapController.towerStats[name]);
    }


    public void OpenPanel(TowerManager ownerTower)
    {
        this.tower = ownerTower;
        // Old listeners are removed first, so reopening the panel for another tower doesn't stack
        // clicks for earlier towers.
        infoButton.onClick.RemoveAllListeners();
        // The lambda captures ownerTower, so the button keeps pointing at this tower until the
        // next OpenPanel call.
        infoButton.onClick.AddListener(() => TowerEncyclopedia(ownerTower.towerName));

        GUIManager.GUIMain.towerStatsPanelOpen = true;
        // The tooltip references are fetched again on each open from the shared GUIManager. The
        // hover handlers use them and do not check them for null.
        sTtp = GUIManager.GUIMain.sTtp;
        ttp = GUIManager.GUIMain.ttp;
        statsPanel.gameObject.SetActive(true);
        // Setting isClosing to false lets the animator leave its closing state before the values
        // are written.
        thisPanelAnimator.SetBool("isClosing", false);
        elements["TowerName"].text = tower.towerName;
        elements["LevelVar"].text = tower.level.ToString();
        // A category not listed here leaves the icon showing the sprite of the last tower opened.
        // The same holds for unknown towerType letters below.
        switch (tower.category)
        {
            case "Archery":
                this.category.sprite = Resources.Load<Sprite>("GUI/Graphics/Archery");
                break;
            case "Artillery":
                this.category.sprite = Resources.Load<Sprite>("GUI/Graphics/Artillery");
                break;
            case "Scout":
                this.category.sprite = Resources.Load<Sprite>("GUI/Graphics/Scout");
                break;
        }
        switch (tower.towerType)
        {
            case 'B':
                this.type.sprite = Resources.Load<Sprite>("GUI/Graphics/Basic Tower");
                break;
            case 'I':
                this.type.sprite = Resources.Load<Sprite>("GUI/Graphics/Intermediate Tower");
                break;
            case 'A':
                this.type.sprite = Resources.Load<Sprite>("GUI/Graphics/Advanced Tower");
                break;
        }
        // Damage Type
        switch (tower.damageType)
        {
            case 'P':
                this.damageType.gameObject.SetActive(true);
                this.damageType.sprite = Resources.Load<Sprite>("GUI/Graphics/Physical");
                break;
            case 'M':
                this.damageType.gameObject.SetActive(true);
                this.damageType.sprite = Resources.Load<Sprite>("GUI/Graphics/Magic");
                break;
            // Damage type 'S' hides the icon. A hidden icon cannot be hovered, so its tooltip
            // cannot show.
            case 'S':
                this.damageType.gameObject.SetActive(false);
                break;
        }
        if (tower.category != "Scout")
        {
            // Example: damage 10 with modifiers 0.2 and 0.1 (others 0) gives 10 × 1.3 = 13. Adding
            // a hero bonus of 2 gives 15, which prints as "15". The "#.#" format drops trailing
            // zeros and prints a zero result as an empty string.
            elements["DamageVar"].text = ((tower.damage) * (1 + tower.upgradeDamageMod + tower.damageTempMod + tower.damageMod + tower.heroDamageMod) + tower.heroDamageBonus).ToString("#.#");
            // Example: radius 1.5, range 4 and modifiers summing to 0.25 give 1.5 × 4 × 1.25 =
            // 7.5.
            elements["RangeVar"].text = ((tower.baseRangeAreaSpriteRadius) * (tower.range) * (1 + tower.upgradeRangeMod + tower.rangeTempMod + tower.rangeMod + tower.heroRangeMod)).ToString("#.#");
            // Example: fireRate 2 with modifiers summing to 0.5 gives 1 / (2 / 1.5) = 0.75. The
            // "#.##" format prints this as ".75/s", with no leading zero.
            elements["FireRateVar"].text = string.Empty + (1 / (tower.fireRate / (1 + tower.upgradeFirerateMod + tower.fireRateTempMod + tower.rateMod + tower.heroFirerateMod))).ToString("#.##") + @"/s";

            // Any leftover preview from a previous tower is cleared.
            elements["DamageVarMod"].text = string.Empty;
            elements["RangeVarMod"].text = string.Empty;
            elements["FireRateVarMod"].text = string.Empty;
        }
        else
        {
            // Towers in the "Scout" category show only range. Damage and fire rate are shown as
            // dashes.
            elements["DamageVar"].text = "-";
            elements["RangeVar"].text = ((tower.baseRangeAreaSpriteRadius) * (tower.range) * (1 + tower.upgradeRangeMod + tower.rangeTempMod + tower.rangeMod + tower.heroRangeMod)).ToString("#.#");
            elements["FireRateVar"].text = "-";

            elements["DamageVarMod"].text = string.Empty;
            elements["RangeVarMod"].text = string.Empty;
            elements["FireRateVarMod"].text = string.Empty;
        }
        // The float cast keeps the division from truncating when both values are integers.
        // Example: 30 of 120 experience fills a quarter of the bar.
        bar.fillAmount = (float)(tower.experience) / (tower.experienceToNext);

        // The icon shows only when the effective value is non-zero. A base of 0, or a modifier of
        // exactly -1, hides it.
        if (tower.penetration * (1 + tower.penetrationMod) != 0)
        {
            penetration.enabled = true;
        } else { penetration.enabled = false; }

        if (tower.bleeding * (1 + tower.bleedingMod) != 0)
        {
            bleeding.enabled = true;
        } else { bleeding.enabled = false; }


        // UpdateAbilities reads mainMapController.selectedTower, not ownerTower. The slots match
        // the panel's tower only when the two are the same.
        UpdateAbilities();
        thisPanelAnimator.SetBool("isClosing", false);
    }

    public void ClosePanel()
    {
        // Clearing the flag stops Update's per-frame refresh. The object stays active; the
        // animator's isClosing state performs the close.
        GUIManager.GUIMain.towerStatsPanelOpen = false;

        thisPanelAnimator.SetBool("isClosing", true);
    }

    public void UpdateAbilities()
    {
        // All five slots are hidden first. Slots beyond the current ability count then stay hidden
        // when a tower with fewer abilities is shown.
        foreach (Image image in abilitiesList)
        {
            image.enabled = false;
        }
        int index = 0;
        indexToAbility.Clear();
        foreach (SpecialAbility spAb in mainMapController.selectedTower.towerAbilities)
        {
            // At most five abilities fit. A sixth would index past the end of abilitiesList.
            indexToAbility.Add(index, spAb.spAbId);
            abilitiesList[index].enabled = true;
            // The sprite path is built from the ability name. For example, an ability named
            // "Frost" would load "Buildings/SpecialAbilities/Bubbles/FrostBubble".
            abilitiesList[index].sprite = Resources.Load<Sprite>("Buildings/SpecialAbilities/Bubbles/" + spAb.name + "Bubble");
            index++;
        }
    }

    public void UpdateDamage(TowerManager tower)
    {
        elements["DamageVar"].text = ((tower.damage) * (1 + tower.upgradeDamageMod + tower.damageTempMod + tower.damageMod + tower.heroDamageMod) + tower.heroDamageBonus).ToString("#.#");
    }
    public void UpdateTempDamage(TowerManager tower)
    {
        // Preview of the next damage upgrade. It adds upgrades[damageUpgradeLevel] into the
        // multiplier and writes the result in parentheses beside the live value.
        // ClearTempUpdateDamage removes it.
        elements["DamageVarMod"].text = "(" + ((tower.damage) * (1 + tower.upgradeDamageMod + tower.upgrades[tower.damageUpgradeLevel] + tower.damageTempMod + tower.damageMod + tower.heroDamageMod) + tower.heroDamageBonus).ToString("#.#") + ")";
    }

    public void ClearTempUpdateDamage()
    {
        elements["DamageVarMod"].text = string.Empty;
    }

    public void UpdateRange(TowerManager tower)
    {
        elements["RangeVar"].text = ((tower.baseRangeAreaSpriteRadius) * (tower.range) * (1 + tower.upgradeRangeMod + tower.rangeTempMod + tower.rangeMod + tower.heroRangeMod)).ToString("#.#");
    }
    public void UpdateTempRange(TowerManager tower)
    {
        // The range preview works the same way, adding the upgrade step at rangeUpgradeLevel into
        // the range multiplier.
        elements["RangeVarMod"].text = "(" + ((tower.baseRangeAreaSpriteRadius) * (tower.range) * (1 + tower.upgradeRangeMod + tower.upgrades[tower.rangeUpgradeLevel] + tower.rangeTempMod + tower.rangeMod + tower.heroRangeMod)).ToString("#.#") + ")";
    }
    public void ClearTempUpdateRange()
    {
        elements["RangeVarMod"].text = string.Empty;
    }

    public void UpdateFireRate(TowerManager tower)
    {
        elements["FireRateVar"].text = string.Empty + (1 / (tower.fireRate / (1 + tower.upgradeFirerateMod + tower.fireRateTempMod + tower.rateMod + tower.heroFirerateMod))).ToString("#.##") + @"/s";
    }

    public void UpdateTempFireRate(TowerManager tower)
    {
        // The fire-rate preview works the same way. The upgrade step at firerateUpgradeLevel
        // raises the numerator of (1 + modifiers) / fireRate, so shots per second increase.
        elements["FireRateVarMod"].text = "(" + (1 / (tower.fireRate / (1 + tower.upgradeFirerateMod + tower.upgrades[tower.firerateUpgradeLevel] + tower.fireRateTempMod + tower.rateMod + tower.heroFirerateMod))).ToString("#.##") + @"/s)";
    }

    public void ClearTempUpdateFireRate()
    {
        elements["FireRateVarMod"].text = string.Empty;
    }

    private void AddEventTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        // Each call adds a new Entry to the trigger's list, so calling it twice for one event
        // makes the handler run twice.
        EventTrigger.TriggerEvent trig = new EventTrigger.TriggerEvent();
        trig.AddListener((eventData) => action(eventData));
        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trig,
            eventID = triggerType
        };
        evTrig.delegates.Add(entry);
    }

    private void AddPointerEnterTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trig = new EventTrigger.TriggerEvent();
        // The wrapper passes the trigger's own GameObject to the two-argument OnPointerEnter, so
        // one shared handler can tell which child is hovered by its name.
        AddEventTrigger(evTrig, (d) => OnPointerEnter(d, evTrig.gameObject), EventTriggerType.PointerEnter);
        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trig,
            eventID = triggerType
        };
        evTrig.delegates.Add(entry);
    }

    private void AddEventTrigger(EventTrigger evTrig, UnityAction action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trig = new EventTrigger.TriggerEvent();
        // The event data is dropped, which lets parameterless handlers such as OnPointerExit be
        // registered.
        trig.AddListener((eventData) => action());
        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trig,
            eventID = triggerType
        };
        evTrig.delegates.Add(entry);
    }

    private void OnPointerEnter(BaseEventData dataObject)
    {
    }

    /// <summary>
    /// The hovered object's name chooses the tooltip. Names not listed here show nothing.
    /// </summary>
    private void OnPointerEnter(BaseEventData dataObject, GameObject hovered)
    {
        switch (hovered.name)
        {
            case "1":
            case "2":
            case "3":
            case "4":
            case "5":
                // Slot "3" becomes key 2. That key exists only if UpdateAbilities filled that
                // slot; an unfilled slot has no entry and the lookup would throw.
                sTtp.SetTooltip(indexToAbility[int.Parse(hovered.name) - 1]);
                break;
            case "CatIcon":
                // The tooltip text is the loaded sprite asset's name, for example "Archery" or
                // "Advanced Tower".
                ttp.SetTooltip(category.sprite.name);
                break;
            case "TypeIcon":
                ttp.SetTooltip(type.sprite.name);
                break;
            case "RankIcon":
                ttp.SetTooltip("Rank: " + tower.level);
                break;
            case "DamTypeIcon":
                ttp.SetTooltip("Damage type: " + damageType.sprite.name);
                break;
            case "BleedIcon":
                // This is the same effective value used to show or hide the icon in OpenPanel.
                ttp.SetTooltip("Bleeding: " + tower.bleeding * (1 + tower.bleedingMod));
                break;
            case "PenetrationIcon":
                ttp.SetTooltip("Penetration: " + tower.penetration * (1 + tower.penetrationMod));
                break;
            case "Bar":
                ttp.SetTooltip("Experience: " + tower.experience + @"/" + tower.experienceToNext);
                break;
            case "DamageIcon":
                ttp.SetTooltip("Damage");
                break;
            case "RangeIcon":
                ttp.SetTooltip("Range");
                break;
            case "FireRateIcon":
                ttp.SetTooltip("Fire rate");
                break;
            case "InfoButton":
                ttp.SetTooltip("Tower Encyclopedia");
                break;
        }
    }

    private void OnPointerExit()
    {
        // Both tooltips are hidden, because the handler does not know which kind the hovered icon
        // showed.
        sTtp.HideTooltip();
        ttp.HideTooltip();
    }


    // Use this for initialization
    void Start()
    {

    }

    public void UpdateHeroPreview(Hero hero)
    {
        // Previews a hero's effect. The hero's damageMod and damageBonus take the place of the
        // tower's heroDamageMod and heroDamageBonus in the usual formula. CleanHeroPreview removes
        // the result.
        elements["DamageVarMod"].text = "(" + ((tower.damage) * (1 + tower.upgradeDamageMod + tower.damageTempMod + tower.damageMod + hero.damageMod) + hero.damageBonus).ToString("#.#") + ")";
        // The range preview uses hero.rangeMod in place of the tower's heroRangeMod.
        elements["RangeVarMod"].text = "(" + ((tower.baseRangeAreaSpriteRadius) * (tower.range) * (1 + tower.upgradeRangeMod + tower.rangeTempMod + tower.rangeMod + hero.rangeMod)).ToString("#.#") + ")";
        // The fire-rate preview uses hero.fireRateMod in place of heroFirerateMod.
        elements["FireRateVarMod"].text = "(" + (1 / (tower.fireRate / (1 + tower.upgradeFirerateMod + tower.fireRateTempMod + tower.rateMod + hero.fireRateMod))).ToString("#.##") + @"/s)";
    }

    public void CleanHeroPreview()
    {
        elements["DamageVarMod"].text = string.Empty;
        elements["RangeVarMod"].text = string.Empty;
        elements["FireRateVarMod"].text = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        // Past max level the bar and level text stop updating and keep the values of the level-up
        // that reached it.
        if (GUIManager.GUIMain.towerStatsPanelOpen && (tower.level < tower.maxLevel || tower.levelReached))
        {
            // The bar uses the panel's tower, but the level text is read from selectedTower. These
            // differ only if the selection changes while the panel is open.
            bar.fillAmount = (float)(tower.experience) / (tower.experienceToNext);
            elements["LevelVar"].text = mainMapController.selectedTower.level.ToString();
            // levelReached is a one-shot signal. The three stat lines are recomputed once, and the
            // flag is reset so later frames skip the work.
            if (tower.levelReached)
            {
                UpdateDamage(tower);
                UpdateFireRate(tower);
                UpdateRange(tower);
                tower.levelReached = false;
            }
        }
    }
}
