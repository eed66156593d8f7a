/*
 * Shows a paused report of the coming wave: the amount recorded for each attack type, the scout
 * towers on the map, and one icon per enemy type with its count. Start finds the child widgets by
 * name, wires hover triggers and hides the panel. BuildPanel then pauses the game, rebuilds the
 * tower and enemy icons from the map manager and path shower, and fills the counters. Hovering an
 * enemy icon makes the matching path rows blink, and hovering a path row makes the icons of units
 * on those paths blink. Leaving any element stops all blinking and hides the tooltip, while
 * ClosePanel and Repath unpause and hide the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TowerReportPanel : MonoBehaviour {

    /// <summary>
    /// Path-type rows: each has an Image, a count Text showing "x" plus a number, and an Animator
    /// whose "isBlinking" bool highlights the row. Start fills them from children named after the
    /// type.
    /// </summary>
    public Image groundPath;
    public Text groundPathVar;
    public Animator groundAnimator;
    public Image waterPath;
    public Text waterPathVar;
    public Animator waterAnimator;
    public Image airPath;
    public Text airPathVar;
    public Animator airAnimator;
    public Image sapperPath;
    public Text sapperPathVar;
    public Animator sapperAnimator;
    public Image amphibianPath;
    public Text amphibianPathVar;
    public Animator amphibianAnimator;
    public Image unknownPath;
    public Text unknownPathVar;
    public Animator unknownAnimator;
    public Text wavesCounter;
    public Text waves;

    public Button rePath;
    public Button closeButton;

    public Button infoEnemies;
    public Button infoTowers;
    
    /// <summary>
    /// Found by name in Start; it supplies the sound controller, the enemies controller and the
    /// tower lists that BuildPanel reads.
    /// </summary>
    private MapManager mainMapController;

    public Sprite scoutTowerSprite;
    public Sprite rangersTowerSprite;

    public Sprite valBubble;
    public Sprite valField;

    /// <summary>
    /// Cached in Start and fetched again in BuildPanel, so each build reads the path data current
    /// at that moment.
    /// </summary>
    private PathsShower pathShower;

    /// <summary>
    /// Set by BuildPanel before any icon is added; the slot arithmetic in AddTowerIcon and
    /// AddEnemyIcon reads these counts.
    /// </summary>
    public int numScoutTowers;
    public int numEnemyTypes;

    /// <summary>
    /// Parents of the generated tower and enemy icons; icon positions are local to these panels.
    /// </summary>
    public RectTransform stPanel;
    public RectTransform eiPanel;

    /// <summary>
    /// totalWaveUnits is the path shower's own dictionary, not a copy, and maps enemy name to its
    /// count. unitsAnimators maps the same names to each icon's Animator and is rebuilt on every
    /// BuildPanel.
    /// </summary>
    public Dictionary<string, int> totalWaveUnits;
    public Dictionary<string, Animator> unitsAnimators;

    // Use this for initialization
    void Start()
    {
        // Start must run before the other methods here, because they all use this controller and
        // the widgets cached below.
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();

        scoutTowerSprite = Resources.Load<Sprite>("Buildings/Graphics/ScoutTower");

        valBubble = Resources.Load<Sprite>("Buildings/Graphics/EmptyBubble");
        valField = Resources.Load<Sprite>("GUI/Graphics/ValueBar");

        pathShower = mainMapController.enemiesController.pathShower;

        // Registers this panel with the GUI manager so other code can reach it.
        GUIManager.GUIMain.scoutReportsGUI = this;
        RectTransform[] allChildren = gameObject.GetComponentsInChildren<RectTransform>();

        foreach (RectTransform go in allChildren)
        {
            // Children are matched by exact GameObject name; a renamed child falls to the default
            // case and its field stays unset.
            switch (go.name)
            {
                case "Ground" :
                    groundPath = go.GetComponent<Image>();

                    groundAnimator = go.GetComponent<Animator>();

                    // Each path row and the RePath button must carry an EventTrigger, since the
                    // helpers add entries to its list without a null check.
                    EventTrigger EVCGround = go.gameObject.GetComponent<EventTrigger>();

                    // The one-parameter lambda binds to the BaseEventData overload and the
                    // parameterless one to the UnityAction overload. The enter trigger ends up
                    // calling the two-argument OnPointerEnter with this row's GameObject, whose
                    // name selects the path type.
                    AddPointerEnterTrigger(EVCGround, (d) => OnPointerEnter(d), EventTriggerType.PointerEnter);
                    AddEventTrigger(EVCGround, () => OnPointerExit(), EventTriggerType.PointerExit);

                    break;
                case "GroundPaths":
                    groundPathVar = go.GetComponent<Text>();
                    break;
                case "Water":
                    waterPath = go.GetComponent<Image>();

                    waterAnimator = go.GetComponent<Animator>();

                    EventTrigger EVCWater = go.gameObject.GetComponent<EventTrigger>();

                    AddPointerEnterTrigger(EVCWater, (d) => OnPointerEnter(d), EventTriggerType.PointerEnter);
                    AddEventTrigger(EVCWater, () => OnPointerExit(), EventTriggerType.PointerExit);
                    break;
                case "WaterPaths":
                    waterPathVar = go.GetComponent<Text>();
                    break;
                case "Air":
                    airPath = go.GetComponent<Image>();
                    airAnimator = go.GetComponent<Animator>();

                    EventTrigger EVCAir = go.gameObject.GetComponent<EventTrigger>();

                    AddPointerEnterTrigger(EVCAir, (d) => OnPointerEnter(d), EventTriggerType.PointerEnter);
                    AddEventTrigger(EVCAir, () => OnPointerExit(), EventTriggerType.PointerExit);
                    break;
                case "AirPaths":
                    airPathVar = go.GetComponent<Text>();
                    break;
                case "Amphibian":
                    amphibianPath = go.GetComponent<Image>();
                    amphibianAnimator = go.GetComponent<Animator>();

                    EventTrigger EVCAmphibian = go.gameObject.GetComponent<EventTrigger>();

                    AddPointerEnterTrigger(EVCAmphibian, (d) => OnPointerEnter(d), EventTriggerType.PointerEnter);
                    AddEventTrigger(EVCAmphibian, () => OnPointerExit(), EventTriggerType.PointerExit);
                    break;
                case "AmphibianPaths":
                    amphibianPathVar = go.GetComponent<Text>();
                    break;
                case "Sapper":
                    sapperPath = go.GetComponent<Image>();
                    sapperAnimator = go.GetComponent<Animator>();

                    EventTrigger EVCSapper = go.gameObject.GetComponent<EventTrigger>();

                    AddPointerEnterTrigger(EVCSapper, (d) => OnPointerEnter(d), EventTriggerType.PointerEnter);
                    AddEventTrigger(EVCSapper, () => OnPointerExit(), EventTriggerType.PointerExit);
                    break;
                case "SapperPaths":
                    sapperPathVar = go.GetComponent<Text>();
                    break;
                case "Unknown":
                    unknownPath = go.GetComponent<Image>();
                    unknownAnimator = go.GetComponent<Animator>();

                    EventTrigger EVCUnknown = go.gameObject.GetComponent<EventTrigger>();

                    AddPointerEnterTrigger(EVCUnknown, (d) => OnPointerEnter(d), EventTriggerType.PointerEnter);
                    AddEventTrigger(EVCUnknown, () => OnPointerExit(), EventTriggerType.PointerExit);
                    break;
                case "UnknownPaths":
                    unknownPathVar = go.GetComponent<Text>();
                    break;
                case "RePath":
                    rePath = go.GetComponent<Button>();

                    rePath.onClick.AddListener(delegate { Repath(); });

                    EventTrigger EVCr = go.gameObject.GetComponent<EventTrigger>();

                    AddPointerEnterTrigger(EVCr, (d) => OnPointerEnter(d), EventTriggerType.PointerEnter);
                    AddEventTrigger(EVCr, () => OnPointerExit(), EventTriggerType.PointerExit);

                    break;
                case "Waves":
                    waves = go.GetComponent<Text>();
                    break;
                case "CloseButton":
                    closeButton = go.GetComponent<Button>();
                    closeButton.onClick.AddListener(delegate { ClosePanel(); });
                    break;
                case "TowersIconsPanel":
                    stPanel = go;
                    break;
                case "EnemiesIconsPanel":
                    eiPanel = go;
                    break;
                default:
                    break;
            }            
        }
        // Hidden right after setup; BuildPanel is what shows it.
        gameObject.GetComponent<RectTransform>().position = new Vector3(0.0f, 4, 0.0f);
        gameObject.SetActive(false);
    }

    public void ClosePanel()
    {
        // Undoes BuildPanel's pause and the blinking, and also closes the enemy stats panel that
        // an icon click may have opened.
        mainMapController.soundController.buttonClick.Play();

        GUIManager.GUIMain.speedPanel.UnPauseGame();
        GUIManager.GUIMain.SetBlinking(false);
        gameObject.SetActive(false);
        GUIManager.GUIMain.enemiesPanelGUI.ClosePanel();
    }

    public void BuildPanel()
    {
        GUIManager.GUIMain.speedPanel.PauseGame();

        pathShower = mainMapController.enemiesController.pathShower;

        numScoutTowers = mainMapController.scoutTowersInMap;
        numEnemyTypes = pathShower.totalWaveUnits.Count;

        totalWaveUnits = pathShower.totalWaveUnits;
        // A fresh dictionary is needed because AddEnemyIcon uses Add, which throws on a key left
        // over from a previous build.
        unitsAnimators = new Dictionary<string, Animator>();

        // Activated before the child search because GetComponentsInChildren without
        // includeInactive skips inactive objects, so an inactive root would leave the old icons in
        // place.
        gameObject.SetActive(true);        

        RectTransform[] allChildren = gameObject.GetComponentsInChildren<RectTransform>();

        foreach (RectTransform node in allChildren)
        {
            if (node.tag == "enemyIcon")
            {
                // Destroy only takes effect at the end of the frame, so detaching first takes the
                // old icon out of the panel at once, before the new icons are added beside it.
                node.SetParent(null);
                Destroy(node.gameObject);
            }
            else if (node.tag == "towerIcon")
            {
                node.SetParent(null);
                Destroy(node.gameObject);
            }            
        }

        // Width is 65 per icon, so 3 scout towers give 195; the enemy panel counts enemy types.
        stPanel.sizeDelta = new Vector2(numScoutTowers * 65, stPanel.sizeDelta[1]);
        eiPanel.sizeDelta = new Vector2(numEnemyTypes * 65, eiPanel.sizeDelta[1]);        

        int towerIconIndex = 0;

        // Only towers whose name is "Scouts" get an icon, and the index counts just those, giving
        // slots 0, 1, 2 and so on.
        foreach (TowerManager tower in mainMapController.towersInMap)
        {
            if (tower.towerName == "Scouts")
            {
                AddTowerIcon(tower, towerIconIndex);
                towerIconIndex += 1;
            }
        }

        int enemyIconIndex = 0;

        // Icons follow the dictionary's key order, and each key's position picks its slot.
        foreach (string enemy in totalWaveUnits.Keys)
        {
            AddEnemyIcon(enemy, enemyIconIndex);
            enemyIconIndex += 1;
        }

        // Each row shows "x" and the amount stored for that attack type, or "x0" when the type has
        // no entry; key -1 holds the unknown type.
        if (pathShower.typesAmounts.ContainsKey((int) ATTACK_TYPES.ON_FOOT))
        {
            groundPathVar.text = "x" + pathShower.typesAmounts[(int)ATTACK_TYPES.ON_FOOT].ToString();
        }
        else
        {
            groundPathVar.text = "x0";
        }

        if (pathShower.typesAmounts.ContainsKey((int) ATTACK_TYPES.WATER))
        {
            waterPathVar.text = "x" + pathShower.typesAmounts[(int) ATTACK_TYPES.WATER].ToString();
        }
        else
        {
            waterPathVar.text = "x0";
        }

        if (pathShower.typesAmounts.ContainsKey((int) ATTACK_TYPES.AMPHIBIAN))
        {
            amphibianPathVar.text = "x" + pathShower.typesAmounts[(int) ATTACK_TYPES.AMPHIBIAN].ToString();
        }
        else
        {
            amphibianPathVar.text = "x0";
        }

        if (pathShower.typesAmounts.ContainsKey((int)ATTACK_TYPES.AIR))
        {
            airPathVar.text = "x" + pathShower.typesAmounts[(int)ATTACK_TYPES.AIR].ToString();
        }
        else
        {
            airPathVar.text = "x0";
        }

        if (pathShower.typesAmounts.ContainsKey((int)ATTACK_TYPES.SAPPER))
        {
            sapperPathVar.text = "x" + pathShower.typesAmounts[(int)ATTACK_TYPES.SAPPER].ToString();
        }
        else
        {
            sapperPathVar.text = "x0";
        }

        if (pathShower.typesAmounts.ContainsKey(-1))
        {
            unknownPathVar.text = "x" + pathShower.typesAmounts[-1].ToString();
        }
        else
        {
            unknownPathVar.text = "x0";
        }

        // One is added to currWave, so currWave 2 with numberOfWaves 5 reads "3/5".
        waves.text = (mainMapController.enemiesController.currWave + 1) + "/" + mainMapController.enemiesController.numberOfWaves;
    }

    public void AddEnemyIcon(string enemy, int num)
    {
        // Places icon number num symmetrically around the panel's centre, 76 units apart: the
        // first half goes right of centre and the rest mirrors to the left. With 4 types (even,
        // total 2) slots 0 to 3 land at 38, 114, -38, -114. With 3 types (odd, total 1) they land
        // at 0, 76, -76, so the middle icon sits at the centre. 76 / 2 is integer division, giving
        // 38.
        bool even = false;
        int total = 0;

        if (numEnemyTypes % 2 == 0)
        {
            even = true;
            total = numEnemyTypes / 2;   
        }
        else
        {
            total = numEnemyTypes / 2;
        }

        float cellPos = 0.0f;

        // A single icon sits at the centre; the odd branch would also give 0 here, since total is
        // 0.
        if (numEnemyTypes == 1)
        {
            cellPos = 0.0f;
        }
        else
        {
            if (even)
            {
                if (num < total)
                {
                    cellPos = num * 76 + (76 / 2);
                }
                else
                {
                    cellPos = (total * 76) - (num * 76) - (76 / 2);
                }
            }
            else
            {
                if (num <= total)
                {
                    cellPos = num * 76;
                }
                else
                {
                    cellPos = (total * 76) - (num * 76);
                }
            }
        }

        // Loaded and instantiated for each icon; the prefab must have children named "Icon" and
        // "Total".
        GameObject enemyPrefab = Resources.Load<GameObject>("GUI/EnemyIcon");

        GameObject enemyIcon = Instantiate(enemyPrefab);

        RectTransform[] allChildren = enemyIcon.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform node in allChildren)
        {
            switch (node.name)
            {
                case "Icon":                    
                    Image enemyImage = node.GetComponent<Image>();
                    // The portrait is looked up by enemy name, so each name needs a sprite at that
                    // path.
                    enemyImage.sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyPortraits/Sprites/" + enemy);
                    // Keyed by enemy name so the hover handlers can blink this icon; a prefab with
                    // two "Icon" children would throw on the duplicate key.
                    unitsAnimators.Add(enemy, node.GetComponent<Animator>());
                    // The "Unknown" icon gets no click handler; every other icon opens that
                    // enemy's stats.
                    if (enemy != "Unknown")
                    {
                        node.GetComponent<Button>().onClick.AddListener(delegate { OpenEnemyStats(enemy); });
                    }

                    break;
                case "Total":
                    Text amountText = node.GetComponent<Text>();
                    amountText.text = totalWaveUnits[enemy].ToString();                    
                    break;
                default:
                    break;
            }
        }

        // OnPointerEnter passes this name to BlinkPathsPerUnit and shows it in the tooltip, so it
        // must stay equal to the enemy key.
        enemyIcon.name = enemy;            

        // With worldPositionStays false the icon keeps its local values, so the size and position
        // set next are relative to eiPanel.
        enemyIcon.GetComponent<RectTransform>().SetParent(eiPanel, false);

        enemyIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(64, 64);

        enemyIcon.transform.localPosition = new Vector3(cellPos, 0.0f, 0.0f);

        // The trigger sits on the icon root, so the hovered object passed to OnPointerEnter is
        // this named, tagged root rather than the Icon child.
        EventTrigger EVC = enemyIcon.AddComponent<EventTrigger>();
        EVC.delegates = new List<EventTrigger.Entry>();

        AddPointerEnterTrigger(EVC, (d) => OnPointerEnter(d), EventTriggerType.PointerEnter);
        AddEventTrigger(EVC, () => OnPointerExit(), EventTriggerType.PointerExit);

        // The tag lets OnPointerEnter treat this as an enemy icon and lets the next BuildPanel
        // find and delete it.
        enemyIcon.tag = "enemyIcon";
    }

    public void AddTowerIcon(TowerManager tower, int num)
    {
        // Same slot arithmetic as AddEnemyIcon, counted over numScoutTowers; 2 towers land at 38
        // and -38.
        bool even = false;
        int total = 0;

        if (numScoutTowers % 2 == 0)
        {
            even = true;
            total = numScoutTowers / 2;
        }
        else
        {
            total = numScoutTowers / 2;
        }

        float cellPos = 0.0f;

        if (numScoutTowers == 1)
        {
            cellPos = 0.0f;
        }
        else
        {
            if (even)
            {
                if (num < total)
                {
                    cellPos = num * 76 + (76 / 2);
                }
                else
                {
                    cellPos = (total * 76) - (num * 76) - (76 / 2);
                }
            }
            else
            {
                if (num <= total)
                {
                    cellPos = num * 76;
                }
                else
                {
                    cellPos = (total * 76) - (num * 76);
                }
            }
        }

        string towerName = tower.towerName;

        // Built in code rather than from a prefab; adding the Image gives the object a
        // RectTransform, which the later GetComponent relies on.
        GameObject towerPrefab = new GameObject(towerName);        

        Image towerImage = towerPrefab.AddComponent<Image>();
        towerImage.sprite = Resources.Load<Sprite>("Buildings/Graphics/ScoutTower");

        Button towerButton = towerPrefab.AddComponent<Button>();

        EventTrigger EVC = towerPrefab.AddComponent<EventTrigger>();
        EVC.delegates = new List<EventTrigger.Entry>();

        // On a tower icon the tag is not "enemyIcon" and the name matches no case in
        // OnPointerEnter, so entering does nothing. Leaving still stops blinking and hides the
        // tooltip.
        AddPointerEnterTrigger(EVC, (d) => OnPointerEnter(d), EventTriggerType.PointerEnter);
        AddEventTrigger(EVC, () => OnPointerExit(), EventTriggerType.PointerExit);        

        towerPrefab.GetComponent<RectTransform>().SetParent(stPanel, false);

        towerPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(66, 66);

        towerPrefab.transform.localPosition = new Vector3(cellPos, 0.0f, 0.0f);

        // Tagged so the next BuildPanel removes it.
        towerPrefab.tag = "towerIcon";
    }

    public void OpenEnemyStats(string enemy)
    {
        mainMapController.soundController.buttonClick.Play();

        // The enemy name must be a key of unitStats, or the lookup throws.
        GUIManager.GUIMain.enemiesPanelGUI.OpenPanelStats(mainMapController.enemiesController.unitStats[enemy]);
    }

    /// <summary>
    /// For a named unit, every path that lists it makes the row of that path's type blink. A unit
    /// on one ground path and one air path lights the Ground and Air rows, and several paths of one
    /// type just set the same bool again. The "Unknown" icon lights only the Unknown row.
    /// </summary>
    public void BlinkPathsPerUnit(string unit)
    {
        if (unit == "Unknown")
        {
            unknownAnimator.SetBool("isBlinking", true);
        }
        else
        {            
            foreach (int pathIndex in pathShower.amountOfUnitsPerPath.Keys)
            {
                if (pathShower.amountOfUnitsPerPath[pathIndex].ContainsKey(unit))
                {
                    switch (pathShower.pathTypes[pathIndex])
                    {
                        case (int) ATTACK_TYPES.ON_FOOT:
                            groundAnimator.SetBool("isBlinking", true);
                            break;
                        case (int)ATTACK_TYPES.SAPPER:
                            sapperAnimator.SetBool("isBlinking", true);
                            break;
                        case (int)ATTACK_TYPES.WATER:
                            waterAnimator.SetBool("isBlinking", true);
                            break;
                        case (int)ATTACK_TYPES.AMPHIBIAN:
                            amphibianAnimator.SetBool("isBlinking", true);
                            break;
                        case (int)ATTACK_TYPES.AIR:
                            airAnimator.SetBool("isBlinking", true);
                            break;
                        case -1:
                            unknownAnimator.SetBool("isBlinking", true);
                            break;
                        default:
                            break;
                    }                    
                }
            }
        }
    }

    public void BlinkUnitsPerPath(int pathType)
    {
        // Type -1 blinks only the "Unknown" icon, which must then be in unitsAnimators. Other
        // types blink the icon of every unit on every path of that type, and each such unit must
        // have an icon or the lookup throws. A type with no entry in pathIndicesPerType blinks
        // nothing.
        if ((pathType == -1) && (pathShower.pathIndicesPerType.ContainsKey(pathType)))
        {
            unitsAnimators["Unknown"].SetBool("isBlinking", true);
        }
        else if (pathShower.pathIndicesPerType.ContainsKey(pathType))
        {
            foreach (int index in pathShower.pathIndicesPerType[pathType])
            {
                foreach (string unit in pathShower.amountOfUnitsPerPath[index].Keys)
                {
                    unitsAnimators[unit].SetBool("isBlinking", true);
                }
            }
        }
    }

    /// <summary>
    /// Clears the bool on all six path rows and every enemy icon. unitsAnimators must already
    /// exist, and BuildPanel creates it before showing the panel.
    /// </summary>
    public void StopAllBlinking()
    {
        groundAnimator.SetBool("isBlinking", false);
        waterAnimator.SetBool("isBlinking", false);
        airAnimator.SetBool("isBlinking", false);
        sapperAnimator.SetBool("isBlinking", false);
        unknownAnimator.SetBool("isBlinking", false);
        amphibianAnimator.SetBool("isBlinking", false);

        if (unitsAnimators.Count > 0)
        {
            foreach (KeyValuePair<string, Animator> unitAnimator in unitsAnimators)
            {
                unitAnimator.Value.SetBool("isBlinking", false);
            }
        }
    }

   // Update is called once per frame
   void Update()
    {        
    }

    void OnPointerEnter(BaseEventData dataObject)
    {

    }

    /// <summary>
    /// Called for every hover with the element that carries the trigger. Enemy icons are told apart
    /// by tag and use their name as the unit, while other elements are matched by name to a path
    /// type or to the RePath button.
    /// </summary>
    void OnPointerEnter(BaseEventData dataObject, GameObject hovered)
    {
        if ((hovered.tag == "enemyIcon"))
        {            
            BlinkPathsPerUnit(hovered.name);

            if (hovered.name != "Unknown")
            {
                GUIManager.GUIMain.ttp.SetTooltip("Click to display " + hovered.name + " stats");
            }
            else
            {
                // With no "Unknown" entry the tooltip is left unchanged; a count of zero means
                // every enemy is identified.
                if (totalWaveUnits.ContainsKey("Unknown"))
                {
                    if (totalWaveUnits["Unknown"] == 0)
                    {
                        GUIManager.GUIMain.ttp.SetTooltip("All the incoming enemies have been identified");
                    }
                    else
                    {
                        GUIManager.GUIMain.ttp.SetTooltip("Unidentified enemies");
                    }
                }                    
            }
        }
        else
        {
            switch (hovered.name)
            {
                case "Ground":
                    BlinkUnitsPerPath((int) ATTACK_TYPES.ON_FOOT);
                    break;
                case "Sapper":
                    BlinkUnitsPerPath((int)ATTACK_TYPES.SAPPER);
                    break;
                case "Water":
                    BlinkUnitsPerPath((int)ATTACK_TYPES.WATER);
                    break;
                case "Amphibian":
                    BlinkUnitsPerPath((int)ATTACK_TYPES.AMPHIBIAN);
                    break;
                case "Air":
                    BlinkUnitsPerPath((int)ATTACK_TYPES.AIR);
                    break;
                case "Unknown":
                    BlinkUnitsPerPath(-1);
                    break;
                case "RePath":
                    GUIManager.GUIMain.ttp.SetTooltip("Redisplay paths behaviors");
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Shared by every hover target, so leaving any one stops all blinking, not only what its own
    /// enter started.
    /// </summary>
    void OnPointerExit()
    {
        StopAllBlinking();

        GUIManager.GUIMain.ttp.HideTooltip();
    }

    /// <summary>
    /// ClosePanel unpauses the game, so the pause must come after it to keep the game stopped while
    /// the paths are redisplayed.
    /// </summary>
    public void Repath()
    {
        mainMapController.soundController.buttonClick.Play();

        GUIManager.GUIMain.ttp.HideTooltip();

        ClosePanel();
        GUIManager.GUIMain.speedPanel.PauseGame();
        pathShower.RedisplayPaths();
    }

    /// <summary>
    /// Wraps the action in a new TriggerEvent and appends an entry for the given event type, so
    /// several entries can live on one trigger.
    /// </summary>
    void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
                                                                 
        trigger.AddListener((eventData) => action.Invoke(eventData));

        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };

        evTrig.delegates.Add(entry);
    }

    /// <summary>
    /// The hover target is captured from the trigger's own GameObject, letting one shared handler
    /// serve every row and icon.
    /// </summary>
    void AddPointerEnterTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();

        AddEventTrigger(evTrig, (d) => OnPointerEnter(d, evTrig.gameObject), EventTriggerType.PointerEnter);

        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };

        evTrig.delegates.Add(entry);
    }    
    
    /// <summary>
    /// Works like the other overload but drops the event data, for handlers such as OnPointerExit
    /// that take no arguments.
    /// </summary>
    void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();

        trigger.AddListener((eventData) => action.Invoke());

        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };

        evTrig.delegates.Add(entry);
    }
}
