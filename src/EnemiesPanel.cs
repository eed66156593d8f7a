/*
 * Displays one enemy's stats in an animated panel and feeds hover tooltips for its icons. Start
 * reads a name-to-description table from a Resources text file and binds the child UI elements by
 * GameObject name. It then wires PointerEnter/PointerExit entries onto each icon's EventTrigger,
 * registers itself as GUIManager.GUIMain.enemiesPanelGUI and hides the panel, so Start must have
 * run before either open method. OpenPanel takes a live BaseEnemy, which Update keeps re-reading
 * every frame. OpenPanelStats takes a Unit's fixed stats and sets statsOnly, so Update leaves the
 * texts alone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class EnemiesPanel : MonoBehaviour {
    MapManager mainMapController;

    Animator panelAnimator;
    /// <summary>
    /// Live enemy stored by OpenPanel. Update reads it each frame while panelOpen is set and
    /// statsOnly is not; OpenPanelStats leaves it untouched.
    /// </summary>
    BaseEnemy enemyUnit;
    Unit enemyUnitStats;

    ToolTip ttp;

    public Image portrait;
    public Image type;
    public Button infoButton;
    public bool panelOpen;
    /// <summary>
    /// Set by OpenPanelStats so Update skips the live refresh; OpenPanel and ClosePanel clear it.
    /// </summary>
    public bool statsOnly;
    //Stats
    public Image damage;
    public Image health;
    public Image speed;
    public Image gold;
    public Image experience;
    public Image physical;
    public Image magic;

    //Stats variables
    public Text name;
    public Text damageVar;
    public Text damageVarMod;
    public Text healthVar;
    public Text healthVarMod;
    public Text speedVar;
    public Text speedVarMod;
    public Text goldVar;
    public Text goldVarMod;
    public Text experienceVar;
    public Text experienceVarMod;
    public Text physicalVar;
    public Text physicalVarMod;
    public Text magicVar;
    public Text magicVarMod;

    /// <summary>
    /// Keyed by the text before the first '|' of each line of the descriptions file; the InfoButton
    /// tooltip looks it up by the name currently shown in the panel.
    /// </summary>
    public Dictionary<string, string> unitsDescriptions;
    /// <summary>
    /// Set by the type switch in both open methods and read by the Type tooltip; a type character
    /// outside the five cases keeps the previous enemy's value.
    /// </summary>
    private string typeName;

	// Use this for initialization
	void Start () {
        // Must exist before LoadDescriptions, which adds into it.
        unitsDescriptions = new Dictionary<string, string>();
        LoadDescriptions("UnitsDescriptions");
        panelAnimator = this.gameObject.GetComponent<Animator>();

        // Without includeInactive, only active objects come back, so an inactive child keeps
        // whatever reference the Inspector gave its field.
        RectTransform[] allChildren = GetComponentsInChildren<RectTransform>();
        foreach( RectTransform child in allChildren) {
            // Children are matched by GameObject name; unlisted names are ignored, and if two
            // children share a name the later one in the returned order wins.
            switch(child.name){
                case "Name": name = child.GetComponent<Text>();        break;
                case "Portrait": portrait = child.GetComponent<Image>();break;
                case "Type":
                    type = child.GetComponent<Image>();
                    // Each icon child needs an EventTrigger already attached; without one
                    // GetComponent returns null and adding the entries throws.
                    EventTrigger eventTrigger4 = child.gameObject.GetComponent<EventTrigger>();
                    // AddPointerEnterTrigger ignores the OnPointerEnter passed here and hooks the
                    // two-argument overload with this child, so the tooltip text is chosen by the
                    // child's name.
                    AddPointerEnterTrigger(eventTrigger4,OnPointerEnter, EventTriggerType.PointerEnter);
                    // OnPointerExit takes no arguments, so this resolves to the UnityAction
                    // overload of AddEventTrigger.
                    AddEventTrigger(eventTrigger4,OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "Damage":
                    damage = child.GetComponent<Image>();
                    EventTrigger eventTrigger = child.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eventTrigger,OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eventTrigger,OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "DamageVar": damageVar = child.GetComponent<Text>();      break;
                case "DamageVarMod": damageVarMod = child.GetComponent<Text>();      break;
                case "Health":
                    health = child.GetComponent<Image>();
                    EventTrigger eventTrigger2 = child.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eventTrigger2,OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eventTrigger2,OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "HealthVar": healthVar = child.GetComponent<Text>();      break;
                case "HealthVarMod": healthVarMod = child.GetComponent<Text>();      break;
                case "Speed":
                    speed = child.GetComponent<Image>();
                    EventTrigger eventTrigger6 = child.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eventTrigger6,OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eventTrigger6,OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "SpeedVar": speedVar = child.GetComponent<Text>();        break;
                case "SpeedVarMod": speedVarMod = child.GetComponent<Text>();        break;
                case "Gold":
                    gold = child.GetComponent<Image>();
                    EventTrigger eventTrigger3 = child.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eventTrigger3,OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eventTrigger3,OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "GoldVar": goldVar = child.GetComponent<Text>();          break;
                case "GoldVarMod": goldVarMod = child.GetComponent<Text>();          break;
                case "Experience":
                    experience = child.GetComponent<Image>();
                    EventTrigger eventTrigger5 = child.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eventTrigger5,OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eventTrigger5,OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "ExperienceVar": experienceVar = child.GetComponent<Text>();      break;
                case "ExperienceVarMod": experienceVarMod = child.GetComponent<Text>();      break;
                case "Physical":
                    physical = child.GetComponent<Image>();
                    EventTrigger eventTrigger7 = child.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eventTrigger7,OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eventTrigger7,OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "PhysicalVar": physicalVar = child.GetComponent<Text>();  break;
                case "PhysicalVarMod": physicalVarMod = child.GetComponent<Text>();  break;
                case "Magic":
                    magic = child.GetComponent<Image>();
                    EventTrigger eventTrigger8 = child.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eventTrigger8,OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eventTrigger8,OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "MagicVar": magicVar = child.GetComponent<Text>();        break;
                case "MagicVarMod": magicVarMod = child.GetComponent<Text>();        break;
                case "InfoButton":
                    infoButton = child.GetComponent<Button>();
                    EventTrigger eventTrigger11 = child.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eventTrigger11,OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eventTrigger11,OnPointerExit, EventTriggerType.PointerExit);
                    break;
                case "CloseButton":
                    // Clicking plays the button sound before closing; hovering shows its own
                    // tooltip like the icons.
                    child.GetComponent<Button>().onClick.AddListener(() => CloseFromButton());
                    EventTrigger eventTrigger12 = child.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(eventTrigger12,OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(eventTrigger12,OnPointerExit, EventTriggerType.PointerExit);
                    break;
            }
            
        }
        // Registered before hiding so other code can reach the panel through GUIManager while it
        // is inactive.
        GUIManager.GUIMain.enemiesPanelGUI = this;
		// The panel stays hidden until OpenPanel or OpenPanelStats activates it.
		this.gameObject.SetActive(false);
	}

    /// <summary>
    /// Shows a live enemy: sets the flags that let Update keep refreshing, stores the enemy,
    /// activates the object and fills every field once so the first frame is already correct. The
    /// portrait comes from Resources at GUI/Graphics/EnemyPortraits/&lt;enemyName&gt;Portrait, e.g.
    /// enemyName Orc loads OrcPortrait; a missing asset loads null and the Image gets no sprite.
    /// </summary>
    public void OpenPanel(BaseEnemy enemy){
        panelOpen = true;
        statsOnly = false;
        enemyUnit = enemy;
        this.gameObject.SetActive(true);
        portrait.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyPortraits/"+enemyUnit.enemyName+"Portrait");
        name.text = enemyUnit.enemyName;
        // Maps the one-letter type code to its bubble sprite and a readable name; any other
        // character leaves both as they were.
        switch(enemyUnit.type){
            case 'G':
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/GroundBubble");
                typeName = "Ground";
                break;
            case 'F':
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/FlyingBubble");
                typeName = "Flying";
                break;
            case 'S':
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/SapperBubble");
                typeName = "Sapper";
                break;
            case 'W':
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/WaterEnemyBubble");
                typeName = "Water";
                break;
            case 'A':
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/AmphibianBubble");
                typeName = "Amphibian";
                break;
        }
        
        damageVar.text = enemyUnit.damage.ToString();
        // The modifier text shows only a non-zero damage modifier and is blanked otherwise, so the
        // previous enemy's value does not linger.
        if(enemyUnit.modDamage != 0){
            damageVarMod.text = enemyUnit.modDamage.ToString();
        } else {
            damageVarMod.text = string.Empty;
        }
        
        // The "#.#" format prints at most one decimal with no trailing or leading zero: 3.0 prints
        // "3", 0.5 prints ".5" and 0 prints an empty string.
        speedVar.text = enemyUnit.originalSpeed.ToString("#.#");
        if(enemyUnit.modSpeed != 0 || enemyUnit.specModSpeed != 0){
            // The modifiers are fractions added to 1 and applied to the base value: originalSpeed
            // 2 with modSpeed -0.5 and specModSpeed 0 shows "(1)".
            speedVarMod.text = "("+(enemyUnit.originalSpeed * (1+enemyUnit.modSpeed + enemyUnit.specModSpeed)).ToString("#.#")+")";
        } else {
            speedVarMod.text = string.Empty;
        }
        
        // Health reads as two texts, current in one and "/max" in the other, e.g. "40" and "/100".
        healthVar.text = (enemyUnit.currentHealth).ToString();
        healthVarMod.text = "/"+(enemyUnit.maxHealth).ToString();
        
        physicalVar.text = enemyUnit.phys_res.ToString();
        // Same rule as speed, on physical resistance: phys_res 10 with modPhysicalRes 0.2 and
        // specModPhys 0.1 shows "(13)".
        if(enemyUnit.modPhysicalRes != 0 || enemyUnit.specModPhys != 0){
            physicalVarMod.text = "("+(enemyUnit.phys_res * (1+enemyUnit.modPhysicalRes + enemyUnit.specModPhys)).ToString("#.#")+")";
        } else {
            physicalVarMod.text = string.Empty;
        }

        magicVar.text = enemyUnit.mag_res.ToString();
        // Magic resistance follows the same base times (1 + modifiers) rule.
        if(enemyUnit.modMagicalRes != 0 || enemyUnit.specModMag != 0){
            magicVarMod.text = (enemyUnit.modMagicalRes + enemyUnit.specModMag).ToString("#.#");
            magicVarMod.text = "("+(enemyUnit.mag_res * (1+enemyUnit.modMagicalRes + enemyUnit.specModMag)).ToString("#.#")+")";
        } else {
            magicVarMod.text = string.Empty;
        }
        
        goldVar.text = enemyUnit.gold.ToString();
        experienceVar.text = enemyUnit.exp.ToString();
        // Resets the ClosePanel parameter that ClosePanel sets to true, so each open starts from
        // false.
        panelAnimator.SetBool("ClosePanel",false);
    }

    /// <summary>
    /// Shows a Unit's fixed stats rather than a live enemy: statsOnly stops Update from refreshing,
    /// every modifier text is blanked and health shows the unit's health with no "/max". The
    /// parameter shadows the enemyUnit field, so the field still holds whatever OpenPanel last
    /// stored.
    /// </summary>
    public void OpenPanelStats(Unit enemyUnit){
        panelOpen = true;
        statsOnly = true;
        this.gameObject.SetActive(true);
        portrait.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyPortraits/"+enemyUnit.name+"Portrait");
        name.text = enemyUnit.name;
        switch(enemyUnit.type){
            case 'G':
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/GroundBubble");
                typeName = "Ground";
                break;
            case 'F':
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/FlyingBubble");
                typeName = "Flying";
                break;
            case 'S':
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/SapperBubble");
                typeName = "Sapper";
                break;
            case 'W':
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/WaterEnemyBubble");
                typeName = "Water";
                break;
            case 'A':
                type.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/AmphibianBubble");
                typeName = "Amphibian";
                break;
        }
        
        damageVar.text = enemyUnit.damage.ToString();
        damageVarMod.text = string.Empty;
        speedVar.text = enemyUnit.speed.ToString("#.#");
        speedVarMod.text = string.Empty;        
        healthVar.text = (enemyUnit.health).ToString();
        healthVarMod.text = string.Empty;        
        physicalVar.text = enemyUnit.phys_res.ToString();
        physicalVarMod.text = string.Empty;        
        magicVar.text = enemyUnit.mag_res.ToString();
        magicVarMod.text = string.Empty;        
        goldVar.text = enemyUnit.gold.ToString();
        experienceVar.text = enemyUnit.exp.ToString();
        panelAnimator.SetBool("ClosePanel",false);
    }

    /// <summary>
    /// Acts only while the object is active. It sets the animator parameter and clears both flags,
    /// which stops Update's refresh; it does not deactivate the object itself.
    /// </summary>
    public void ClosePanel(){
        if(this.gameObject.activeSelf){
            panelAnimator.SetBool("ClosePanel",true);
            panelOpen = false;
            statsOnly = false;
        }
    }

    /// <summary>
    /// Button handler wired in Start: plays the click sound through GUIManager's map controller,
    /// then closes.
    /// </summary>
    public void CloseFromButton(){
        GUIManager.GUIMain.mainMapController.soundController.buttonClick.Play();
        ClosePanel();
    }
	
	// Update is called once per frame
	void Update () {
        // Refreshes every frame only for a live enemy from OpenPanel, so changing stats and
        // modifiers show as they happen.
        if (!statsOnly && panelOpen) {
            // Closing starts once currentHealth falls below zero, not at zero, and the rest of
            // this frame's refresh still runs.
            if (enemyUnit.currentHealth < 0) { ClosePanel(); }

            damageVar.text = enemyUnit.damage.ToString();
            if(!statsOnly && enemyUnit.modDamage != 0){                    
                damageVarMod.text = enemyUnit.modDamage.ToString();
            }
            else{
                damageVarMod.text = string.Empty;
            }

            speedVar.text = enemyUnit.originalSpeed.ToString("#.#");
            if (enemyUnit.modSpeed != 0 || enemyUnit.specModSpeed != 0) {
                speedVarMod.text = "(" + (enemyUnit.originalSpeed * (1 + enemyUnit.modSpeed + enemyUnit.specModSpeed)).ToString("#.#") + ")";
            }
            else {
                speedVarMod.text = string.Empty;
            }

            healthVar.text = (enemyUnit.currentHealth).ToString();
            healthVarMod.text = "/" + (enemyUnit.maxHealth).ToString();

            physicalVar.text = enemyUnit.phys_res.ToString();
            if (enemyUnit.modPhysicalRes != 0 || enemyUnit.specModPhys != 0) {
                physicalVarMod.text = "(" + (enemyUnit.phys_res * (1 + enemyUnit.modPhysicalRes + enemyUnit.specModPhys)).ToString("#.#") + ")";
            }
            else {
                physicalVarMod.text = string.Empty;
            }

            magicVar.text = enemyUnit.mag_res.ToString();
            if (enemyUnit.modMagicalRes != 0 || enemyUnit.specModMag != 0) {
                magicVarMod.text = "(" + (enemyUnit.mag_res * (1 + enemyUnit.modMagicalRes + enemyUnit.specModMag)).ToString("#.#") + ")";
            }
            else {
                magicVarMod.text = string.Empty;
            }

            goldVar.text = enemyUnit.gold.ToString();
            experienceVar.text = enemyUnit.exp.ToString();
        }
	}

    /// <summary>
    /// This one-argument overload lets OnPointerEnter be passed as a
    /// UnityAction&lt;BaseEventData&gt; in Start; the hover text comes from the two-argument
    /// overload below.
    /// </summary>
    private void OnPointerEnter(BaseEventData dataObject) {
    }

    //Medieval popup - shows info
    private void OnPointerEnter(BaseEventData dataObject, GameObject hovered) {

        // Chooses the tooltip by the hovered child's name. Most icons show fixed text on the
        // general tooltip; Type adds typeName, and InfoButton shows the description tooltip with
        // the displayed name and its entry in unitsDescriptions, which throws KeyNotFoundException
        // if the file has no line for that name. Names not listed show nothing.
        switch (hovered.name) {
            case "Damage":
                GUIManager.GUIMain.ttp.SetTooltip("Attack damage");
                break;
            case "Type":
                GUIManager.GUIMain.ttp.SetTooltip("Unit type: "+typeName);
                break;
            case "Health":
                GUIManager.GUIMain.ttp.SetTooltip("Health");
                break;
            case "Speed":
                GUIManager.GUIMain.ttp.SetTooltip("Speed");
                break;
            case "Magic":
                GUIManager.GUIMain.ttp.SetTooltip("Magic resistance");
                break;
            case "Physical":
                GUIManager.GUIMain.ttp.SetTooltip("Physical Resistance");
                break;
            case "Gold":
                GUIManager.GUIMain.ttp.SetTooltip("Gold earned on death");
                break;
            case "Experience":
                GUIManager.GUIMain.ttp.SetTooltip("Experience earned on death");
                break;
            case "InfoButton":
                GUIManager.GUIMain.edTtp.SetTooltip(name.text, unitsDescriptions[name.text]);
                break;
            case "CloseButton":
                GUIManager.GUIMain.ttp.SetTooltip("Close enemies panel");
                break;
        }
    }

    //Close popup
    private void OnPointerExit() {
        // Hides both tooltips, whichever one the hover opened, so one exit handler serves every
        // icon and button.
        GUIManager.GUIMain.ttp.HideTooltip();
        GUIManager.GUIMain.edTtp.HideTooltip();
    }

    /// <summary>
    /// Wraps the action in a new TriggerEvent and appends it as an entry for triggerType, after any
    /// entries the trigger already holds.
    /// </summary>
    private void AddEventTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType) {
        EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
        triggerEvent.AddListener((eventData) => action.Invoke(eventData));

        EventTrigger.Entry entry = new EventTrigger.Entry {
            callback = triggerEvent,
            eventID = triggerType
        };
        evTrig.delegates.Add(entry);
    }

    /// <summary>
    /// Registers, through AddEventTrigger, a PointerEnter entry that calls the two-argument
    /// OnPointerEnter with the trigger's own GameObject; the action argument is not used. It then
    /// appends a second entry of triggerType whose TriggerEvent has no listeners.
    /// </summary>
    private void AddPointerEnterTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType) {
        EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
        AddEventTrigger(evTrig, (d) => OnPointerEnter(d, evTrig.gameObject), EventTriggerType.PointerEnter);

        EventTrigger.Entry entry = new EventTrigger.Entry {
            callback = triggerEvent,
            eventID = triggerType
        };
        evTrig.delegates.Add(entry);
    }

    /// <summary>
    /// Overload for parameterless actions; the event data is dropped.
    /// </summary>
    private void AddEventTrigger(EventTrigger evTrig, UnityAction action, EventTriggerType triggerType) {
        EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
        triggerEvent.AddListener((eventData) => action.Invoke());

        EventTrigger.Entry entry = new EventTrigger.Entry {
            callback = triggerEvent,
            eventID = triggerType
        };
        evTrig.delegates.Add(entry);
    }

    #region ReadTowerDescriptions
    /// <summary>
    /// Loads the TextAsset at Resources path Units/&lt;fileName&gt; and feeds each non-empty line
    /// not starting with '#' to ReadDescriptions; the result is always true. A missing asset makes
    /// Resources.Load return null, and reading its text then throws.
    /// </summary>
    bool LoadDescriptions(string fileName) {
        TextAsset testFile = (TextAsset)Resources.Load("Units/"+fileName, typeof(TextAsset));
            string[] readedFile;
            string dataAsText = testFile.text;
            // Lines are split on '\n' alone, so any '\r' stays at the end of the line's last
            // field.
            readedFile = dataAsText.Split(new char[] { '\n' });
            foreach (string s in readedFile) {
                if (s.Length > 0 && s[0] != '#') {
                    ReadDescriptions(s);
                }
            }
        return true;
    }

    /// <summary>
    /// Splits on '|': "Orc|Big and slow" adds key Orc with value Big and slow. Lines with no '|'
    /// are skipped, fields after the second are ignored, and a name already present makes
    /// Dictionary.Add throw ArgumentException.
    /// </summary>
    void ReadDescriptions(string line) {
        string[] data = line.Split(new char[] { '|' });
        if (data.Length > 1) {
            unitsDescriptions.Add(data[0],data[1]);
        }    
    }
    #endregion
}
