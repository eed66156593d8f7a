/*
 * Shows a tooltip for a tower, either one the player may build or one already on the map, and
 * keeps it next to the mouse. Start binds the child UI elements by GameObject name, exposes the
 * instance through GUIManager and hides it. SetTooltip activates it and calls UpdateTooltip to
 * fill in costs, stats, icons and ability slots from MapManager. It then places the tooltip
 * according to the parent canvas render mode. While `inside` is true, FixedUpdate keeps
 * repositioning it with the offsets and sizes SetTooltip left behind, until HideTooltip clears the
 * temporary costs and deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class TowerTooltip : MonoBehaviour {
    /// <summary>
    /// These are public, but Start overwrites each one for which a child with the matching name
    /// exists, so an inspector assignment only survives when no such child is found.
    /// </summary>
    public Text name, gold, wood, stone, iron, damage, range, firerate;
    private Text text;
    /// <summary>
    /// sk1 to sk5 are bound in Start to the children named "0" to "4" and act as the five ability
    /// slots.
    /// </summary>
    public Image type, category, damageType, goldImg, woodImg, stoneImg, ironImg, sk1, sk2, sk3, sk4, sk5;
    public List<Image> abilitiesList;
    public Dictionary<int, char> indexToAbility;
    /// <summary>
    /// Maps a slot position to the ability character shown in it for the current upgrade tooltip;
    /// it is cleared and refilled on each upgrade-mode update.
    /// </summary>
    private Dictionary<int, char> indexAbilities;
    /// <summary>
    /// Keyed by the child names "0" to "4", so UpdateTooltip can reach the slot for position count
    /// through the string count + "".
    /// </summary>
    private Dictionary<string, RectTransform> specialAbilities;
    private CanvasGroup thisCG;
    /// <summary>
    /// Tech modifiers kept between calls. Upgrade mode resets them to zero for towers it does not
    /// list, while build mode overwrites them only when TechnologyManager.techCtrl exists.
    /// </summary>
    private float damageMod, rangeMod, rateMod, penetrationMod, bleedingMod;
    private MapManager mainMapController;
    /// <summary>
    /// inside is true while the tooltip is shown and FixedUpdate should follow the mouse. yShifted
    /// marks that the vertical offset has already been flipped; HideTooltip resets it to false.
    /// </summary>
    private bool inside, xShifted, yShifted;
    private int textLength;
    private float width, height;
    private int screenWidth, screenHeight;
    private float canvasWidth, canvasHeight;
    /// <summary>
    /// Subtracted from the mouse position to place the tooltip. With the Start values -140 and -80,
    /// a mouse at (500, 300) gives (640, 380), to the right of and above the cursor in screen
    /// coordinates, where y grows upward.
    /// </summary>
    private float yShift, xShift;
    private int canvasMode;
    /// <summary>
    /// Read from the parent Canvas in Start; it chooses which of the three positioning branches
    /// SetTooltip, HideTooltip and FixedUpdate take.
    /// </summary>
    private RenderMode GUIMode;
    private Camera GUICamera;   //The camera required for ScreenSpaceCamera (only for children classes or standalone usage, not in every case)

    void Start() {
        // GameObject.Find returns null when no object has this name, so the GetComponent call then
        // throws and the rest of Start does not run.
        GUICamera = GameObject.Find("GUICamera").GetComponent<Camera>();   //Gets the camera attached to the GUICanvas
        inside = false;
        // The screen size is cached once here, so the overlay clamping keeps using the resolution
        // from startup.
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        xShift = -140;
        yShift = -80;
        xShifted = yShifted = false;
        // The tooltip must be a direct child of a Canvas; the Canvas component is read from
        // transform.parent.
        GUIMode = transform.parent.GetComponent<Canvas>().renderMode;
        specialAbilities = new Dictionary<string, RectTransform>();

        RectTransform[] recs;
        // Matches children by GameObject name, and the array also contains this object's own
        // RectTransform. If two children share a name, the last one found wins, except for "0" to
        // "4", where a duplicate makes specialAbilities.Add throw ArgumentException.
        recs = gameObject.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform g in recs) {
            switch (g.name) {
                case "TowerName":
                    name = g.GetComponent<Text>();
                    break;
                case "GoldVar":
                    gold = g.GetComponent<Text>();
                    break;
                case "WoodVar":
                    wood = g.GetComponent<Text>();
                    break;
                case "StoneVar":
                    stone = g.GetComponent<Text>();
                    break;
                case "IronVar":
                    iron = g.GetComponent<Text>();
                    break;
                case "DamageVar":
                    damage = g.GetComponent<Text>();
                    break;
                case "RangeVar":
                    range = g.GetComponent<Text>();
                    break;
                case "FireRateVar":
                    firerate = g.GetComponent<Text>();
                    break;
                case "Gold":
                    goldImg = g.GetComponent<Image>();
                    break;
                case "Wood":
                    woodImg = g.GetComponent<Image>();
                    break;
                case "Stone":
                    stoneImg = g.GetComponent<Image>();
                    break;
                case "Iron":
                    ironImg = g.GetComponent<Image>();
                    break;
                // Each ability slot is stored both as an Image field and in specialAbilities under
                // the same name string.
                case "0":
                    sk1 = g.GetComponent<Image>();
                    specialAbilities.Add(g.name, g);
                    break;
                case "1":
                    sk2 = g.GetComponent<Image>();
                    specialAbilities.Add(g.name, g);
                    break;
                case "2":
                    sk3 = g.GetComponent<Image>();
                    specialAbilities.Add(g.name, g);
                    break;
                case "3":
                    sk4 = g.GetComponent<Image>();
                    specialAbilities.Add(g.name, g);
                    break;
                case "4":
                    sk5 = g.GetComponent<Image>();
                    specialAbilities.Add(g.name, g);
                    break;
                case "Type":
                    type = g.GetComponent<Image>();
                    break;
                case "DamageType":
                    damageType = g.GetComponent<Image>();
                    break;
                case "Category":
                    category = g.GetComponent<Image>();
                    break;
            }
        }

        indexToAbility = new Dictionary<int, char>();
        // The order sk1 to sk5 matches the names "0" to "4", so abilitiesList[count] and
        // specialAbilities[count + ""] refer to the same slot.
        abilitiesList = new List<Image>();
        abilitiesList.Add(sk1);
        abilitiesList.Add(sk2);
        abilitiesList.Add(sk3);
        abilitiesList.Add(sk4);
        abilitiesList.Add(sk5);

        // The canvas size is only needed for WorldSpace clamping, which keeps the tooltip inside
        // plus or minus half these sizes around zero.
        if (GUIMode == RenderMode.WorldSpace) {
            canvasWidth = transform.parent.GetComponent<RectTransform>().sizeDelta[0];
            canvasHeight = transform.parent.GetComponent<RectTransform>().sizeDelta[1];
        }

        indexAbilities = new Dictionary<int, char>();

        // Exposes this instance through GUIManager.GUIMain.Tttp.
        GUIManager.GUIMain.Tttp = this;
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
        thisCG = gameObject.GetComponentInChildren<CanvasGroup>();
        // Start runs only once per component, so every lookup above must be done before the object
        // hides itself; later SetActive(true) calls do not repeat it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// With state false, tower is a tower to build and only the three cases below fill the tooltip.
    /// With state true, tower names a tower on the map, and the stats use modifiers from
    /// mainMapController.selectedTower. All slots are hidden first and only upgrade mode turns any
    /// back on, so build tooltips show no abilities.
    /// </summary>
    public void UpdateTooltip(string tower, bool state){
        sk1.gameObject.SetActive(false);
        sk2.gameObject.SetActive(false);
        sk3.gameObject.SetActive(false);
        sk4.gameObject.SetActive(false);
        sk5.gameObject.SetActive(false);
        // The Scouts branch hides the damage-type icon, so it is shown again for every tooltip.
        damageType.color = new Color(1f, 1f, 1f, 1f);

        if (!state) { //tower to build
            switch (tower) {
                case "Guards Tower":
                    // Build costs are scaled by this per-type factor from MapManager and truncated
                    // by the int cast. For example, 75 * 1.3 = 97.5 is shown as 97.
                    float mod1 = mainMapController.towersTypesInMapMod[tower];
                    name.text = "Guards Tower";
                    gold.text = "" + (int)(mainMapController.towerCosts["Guards Tower"][0] * mod1);
                    // The text just written is parsed back and compared with current stock. An
                    // amount equal to the stock counts as affordable and stays white; only a
                    // larger cost tints the icon red.
                    if (int.Parse(gold.text) > mainMapController.gold) {
                        goldImg.color = new Color(0.8f, 0f, 0f, 0.8f);
                    } else {
                        goldImg.color = new Color(1f, 1f, 1f, 1f);
                    }
                    wood.text = "" + (int)(mainMapController.towerCosts["Guards Tower"][1] * mod1);
                    if (int.Parse(wood.text) > mainMapController.wood) {
                        woodImg.color = new Color(0.8f, 0f, 0f, 0.8f);
                    } else {
                        woodImg.color = new Color(1f, 1f, 1f, 1f);
                    }
                    stone.text = "" + (int)(mainMapController.towerCosts["Guards Tower"][2] * mod1);
                    if (int.Parse(stone.text) > mainMapController.stone) {
                        stoneImg.color = new Color(0.8f, 0f, 0f, 0.8f);
                    } else {
                        stoneImg.color = new Color(1f, 1f, 1f, 1f);
                    }
                    iron.text = "" + (int)(mainMapController.towerCosts["Guards Tower"][3] * mod1);
                    if (int.Parse(iron.text) > mainMapController.iron) {
                        ironImg.color = new Color(0.8f, 0f, 0f, 0.8f);
                    } else {
                        ironImg.color = new Color(1f, 1f, 1f, 1f);
                    }
                    // Sends the same four costs to the lower GUI as temporary costs; HideTooltip
                    // clears them unless MapManager is building a tower.
                    GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), int.Parse(wood.text), int.Parse(stone.text), int.Parse(iron.text));
                    if (TechnologyManager.techCtrl != null) {
                        damageMod = TechnologyManager.techCtrl.bowTotalDamageMod;
                        rangeMod = TechnologyManager.techCtrl.bowTotalRangeMod;
                        rateMod = TechnologyManager.techCtrl.bowTotalRateMod;
                    }
                    // The base damage is raised by the tech percentage, so 10 * (1 + 0.2) = 12.
                    // This value is not formatted, so the default float text is shown.
                    damage.text = "" + (mainMapController.towerStats["Guards Tower"].damage * (1 + damageMod));
                    // Range is multiplied by 13 for display, so 2.5 becomes "32.5". With the "#.#"
                    // format a value below 1 shows without a leading zero, and exactly 0 gives an
                    // empty string.
                    range.text = "" + (13 * mainMapController.towerStats["Guards Tower"].range).ToString("#.#");
                    // The stored fireRate is inverted to shots per second and then raised by the
                    // tech percentage: fireRate 0.5 gives 1/0.5 * 1.1 = 2.2 "/s".
                    firerate.text = "" + (1 / mainMapController.towerStats["Guards Tower"].fireRate * (1 + rateMod)).ToString("#.##") + "/s";
                    // Resources.Load returns null for a missing path, which leaves the image with
                    // no sprite.
                    category.sprite = Resources.Load<Sprite>("GUI/Graphics/Archery");
                    type.sprite = Resources.Load<Sprite>("GUI/Graphics/Basic Tower");
                    damageType.sprite = Resources.Load<Sprite>("GUI/Graphics/Physical");
                    break;
                case "Catapult":
                    float mod2 = mainMapController.towersTypesInMapMod[tower];
                    name.text = "Catapult Tower";
                    gold.text = "" + (int)(mainMapController.towerCosts["Catapult"][0] * mod2);
                    if (int.Parse(gold.text) > mainMapController.gold) {
                        goldImg.color = new Color(0.8f, 0f, 0f, 0.8f);
                    } else {
                        goldImg.color = new Color(1f, 1f, 1f, 1f);
                    }
                    wood.text = "" + (int)(mainMapController.towerCosts["Catapult"][1] * mod2);
                    if (int.Parse(wood.text) > mainMapController.wood) {
                        woodImg.color = new Color(0.8f, 0f, 0f, 0.8f);
                    } else {
                        woodImg.color = new Color(1f, 1f, 1f, 1f);
                    }
                    stone.text = "" + (int)(mainMapController.towerCosts["Catapult"][2] * mod2);
                    if (int.Parse(stone.text) > mainMapController.stone) {
                        stoneImg.color = new Color(0.8f, 0f, 0f, 0.8f);
                    } else {
                        stoneImg.color = new Color(1f, 1f, 1f, 1f);
                    }
                    iron.text = "" + (int)(mainMapController.towerCosts["Catapult"][3] * mod2);
                    if (int.Parse(iron.text) > mainMapController.iron) {
                        ironImg.color = new Color(0.8f, 0f, 0f, 0.8f);
                    } else {
                        ironImg.color = new Color(1f, 1f, 1f, 1f);
                    }
                    GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), int.Parse(wood.text), int.Parse(stone.text), int.Parse(iron.text));
                    //no techs for catapults
                    damage.text = "" + mainMapController.towerStats["Catapult"].damage;
                    range.text = "" + (13 * mainMapController.towerStats["Catapult"].range).ToString("#.#");
                    firerate.text = "" + (1 / mainMapController.towerStats["Catapult"].fireRate).ToString("#.##") + "/s";
                    category.sprite = Resources.Load<Sprite>("GUI/Graphics/Artillery");
                    type.sprite = Resources.Load<Sprite>("GUI/Graphics/Basic Tower");
                    damageType.sprite = Resources.Load<Sprite>("GUI/Graphics/Physical");
                    break;
                case "Scouts":
                    float mod3 = mainMapController.towersTypesInMapMod[tower];
                    name.text = "Scouts Tower";
                    gold.text = "" + (int)(mainMapController.towerCosts["Scouts"][0] * mod3);
                    if (int.Parse(gold.text) > mainMapController.gold) {
                        goldImg.color = new Color(0.8f, 0f, 0f, 0.8f);
                    } else {
                        goldImg.color = new Color(1f, 1f, 1f, 1f);
                    }
                    wood.text = "" + (int)(mainMapController.towerCosts["Scouts"][1] * mod3);
                    if (int.Parse(wood.text) > mainMapController.wood) {
                        woodImg.color = new Color(0.8f, 0f, 0f, 0.8f);
                    } else {
                        woodImg.color = new Color(1f, 1f, 1f, 1f);
                    }
                    stone.text = "" + (int)(mainMapController.towerCosts["Scouts"][2] * mod3);
                    if (int.Parse(stone.text) > mainMapController.stone) {
                        stoneImg.color = new Color(0.8f, 0f, 0f, 0.8f);
                    } else {
                        stoneImg.color = new Color(1f, 1f, 1f, 1f);
                    }
                    iron.text = "" + (int)(mainMapController.towerCosts["Scouts"][3] * mod3);
                    if (int.Parse(iron.text) > mainMapController.iron) {
                        ironImg.color = new Color(0.8f, 0f, 0f, 0.8f);
                    } else {
                        ironImg.color = new Color(1f, 1f, 1f, 1f);
                    }
                    GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), int.Parse(wood.text), int.Parse(stone.text), int.Parse(iron.text));
                    // Scouts have no damage or rate, so dashes are shown in place of numbers.
                    damage.text = "-";
                    range.text = "" + (13 * mainMapController.towerStats["Scouts"].range).ToString("#.#");
                    firerate.text = "-";
                    category.sprite = Resources.Load<Sprite>("GUI/Graphics/Scout");
                    type.sprite = Resources.Load<Sprite>("GUI/Graphics/Basic Tower");
                    // This alpha of 0 is reset at the start of the next UpdateTooltip.
                    damageType.color = new Color(0f, 0f, 0f, 0f);
                    break;

                // For any other name the text and icons from the previous tooltip stay; only the
                // slots are hidden and the damage-type tint is reset.
                default:
                    break;
            }
        }
        else {      //tower in map to upgrade
            //load tower stats
            Tower selecTower = mainMapController.towerStats[tower];
            // selectedTower supplies the per-tower upgrade, temporary and hero modifiers read
            // below, so it must be set whenever state is true.
            TowerManager selecTowerController = mainMapController.selectedTower;

            //load cost and tooltip
            name.text = "" + tower;
            // Upgrade costs are shown unscaled and without a cast, so int.Parse below needs each
            // stored cost to print as a whole number.
            gold.text = "" + mainMapController.towerCosts[tower][0];
            if (int.Parse(gold.text) > mainMapController.gold) {
                goldImg.color = new Color(0.8f, 0f, 0f, 0.8f);
            } else {
                goldImg.color = new Color(1f, 1f, 1f, 1f);
            }
            wood.text = "" + mainMapController.towerCosts[tower][1];
            if (int.Parse(wood.text) > mainMapController.wood) {
                woodImg.color = new Color(0.8f, 0f, 0f, 0.8f);
            } else {
                woodImg.color = new Color(1f, 1f, 1f, 1f);
            }
            stone.text = "" + mainMapController.towerCosts[tower][2];
            if (int.Parse(stone.text) > mainMapController.stone) {
                stoneImg.color = new Color(0.8f, 0f, 0f, 0.8f);
            } else {
                stoneImg.color = new Color(1f, 1f, 1f, 1f);
            }
            iron.text = "" + mainMapController.towerCosts[tower][3];
            if (int.Parse(iron.text) > mainMapController.iron) {
                ironImg.color = new Color(0.8f, 0f, 0f, 0.8f);
            } else {
                ironImg.color = new Color(1f, 1f, 1f, 1f);
            }

            GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), int.Parse(wood.text), int.Parse(stone.text), int.Parse(iron.text));

            // Bow and crossbow lines take their modifiers from separate tech trees. Towers not
            // listed here take none.
            switch (tower) {
                case "Composite Bow":
                    if (TechnologyManager.techCtrl != null) {
                        damageMod = TechnologyManager.techCtrl.bowTotalDamageMod;
                        rateMod = TechnologyManager.techCtrl.bowTotalRateMod;
                        rangeMod = TechnologyManager.techCtrl.bowTotalRangeMod;
                        bleedingMod = TechnologyManager.techCtrl.bowBleedingVal;
                        penetrationMod = TechnologyManager.techCtrl.bowPenetrationVal;
                    }
                    break;
                case "Crossbow":
                    if (TechnologyManager.techCtrl != null) {
                        damageMod = TechnologyManager.techCtrl.crossbowTotalDamageMod;
                        rateMod = TechnologyManager.techCtrl.crossbowTotalRateMod;
                        rangeMod = TechnologyManager.techCtrl.crossbowTotalRangeMod;
                        bleedingMod = TechnologyManager.techCtrl.crossbowBleedingVal;
                        penetrationMod = TechnologyManager.techCtrl.crossbowPenetrationVal;
                    }
                    break;
                case "Repeating Crossbow":
                    if (TechnologyManager.techCtrl != null) {
                        damageMod = TechnologyManager.techCtrl.crossbowTotalDamageMod;
                        rateMod = TechnologyManager.techCtrl.crossbowTotalRateMod;
                        rangeMod = TechnologyManager.techCtrl.crossbowTotalRangeMod;
                        bleedingMod = TechnologyManager.techCtrl.crossbowBleedingVal;
                        penetrationMod = TechnologyManager.techCtrl.crossbowPenetrationVal;
                    }
                    break;
                case "Rangers":
                    if (TechnologyManager.techCtrl != null) {
                        damageMod = TechnologyManager.techCtrl.bowTotalDamageMod;
                        rateMod = TechnologyManager.techCtrl.bowTotalRateMod;
                        rangeMod = TechnologyManager.techCtrl.bowTotalRangeMod;
                        bleedingMod = TechnologyManager.techCtrl.bowBleedingVal;
                        penetrationMod = TechnologyManager.techCtrl.bowPenetrationVal;
                    }
                    break;

                case "Sniper":
                    if (TechnologyManager.techCtrl != null) {
                        damageMod = TechnologyManager.techCtrl.crossbowTotalDamageMod;
                        rateMod = TechnologyManager.techCtrl.crossbowTotalRateMod;
                        rangeMod = TechnologyManager.techCtrl.crossbowTotalRangeMod;
                        bleedingMod = TechnologyManager.techCtrl.crossbowBleedingVal;
                        penetrationMod = TechnologyManager.techCtrl.crossbowPenetrationVal;
                    }
                    break;
                default:
                    // Resets all five modifiers so values from an earlier bow or crossbow tooltip
                    // are not applied to this tower.
                    damageMod = rateMod = rangeMod = bleedingMod = penetrationMod = 0;
                    break;
            }

            // The percentage modifiers add up before multiplying, and the flat hero bonus is added
            // afterwards. For base 20, upgrade 0.1, temporary 0, tech 0.2, hero 0 and bonus 5, the
            // result is 20 * 1.3 + 5 = 31.
            damage.text = "" + (mainMapController.towerStats[tower].damage * (1 + selecTowerController.upgradeDamageMod + selecTowerController.damageTempMod + damageMod + selecTowerController.heroDamageMod) + selecTowerController.heroDamageBonus).ToString("#.#");
            // The same additive sum scales range before the display factor of 13: 13 * 2 * (1 +
            // 0.5) = 39.
            range.text = "" + (13 * mainMapController.towerStats[tower].range * (1 + selecTowerController.upgradeRangeMod + selecTowerController.rangeTempMod + rangeMod + selecTowerController.heroRangeMod)).ToString("#.#");
            // The modifiers divide the stored interval before it is inverted. For fireRate 1 and
            // modifiers summing to 0.5, the interval becomes 1 / 1.5 and the rate is 1.5 "/s".
            firerate.text = "" + (1 / (mainMapController.towerStats[tower].fireRate / (1 + selecTowerController.upgradeFirerateMod + selecTowerController.fireRateTempMod + rateMod + selecTowerController.heroFirerateMod))).ToString("#.##") + "/s";


            // A category other than these two leaves the previous sprite; the same holds for
            // unlisted tower types and attack types below.
            switch (mainMapController.towerStats[tower].category) {
                case "Archery":
                    category.sprite = Resources.Load<Sprite>("GUI/Graphics/Archery");
                    break;
                case "Artillery":
                    category.sprite = Resources.Load<Sprite>("GUI/Graphics/Artillery");
                    break;
            }

            switch (mainMapController.towerStats[tower].towerType) {
                case 'B':
                    type.sprite = Resources.Load<Sprite>("GUI/Graphics/Basic Tower");
                    break;
                case 'I':
                    type.sprite = Resources.Load<Sprite>("GUI/Graphics/Intermediate Tower");
                    break;
                case 'A':
                    type.sprite = Resources.Load<Sprite>("GUI/Graphics/Advanced Tower");
                    break;
            }

            switch (mainMapController.towerStats[tower].attackType) {
                case 'P':
                    damageType.sprite = Resources.Load<Sprite>("GUI/Graphics/Physical");
                    break;
                case 'M':
                    damageType.sprite = Resources.Load<Sprite>("GUI/Graphics/Magic");
                    break;
            }

            // Cleared before refilling, because Add throws on a key that is already present.
            indexAbilities.Clear();

            int count = 0;
            // Only five slots exist, so a sixth ability for one tower makes abilitiesList[count]
            // throw ArgumentOutOfRangeException. Slots past the tower's ability count stay hidden
            // from the reset at the top.
            if (mainMapController.abilitiesPerTowerType.ContainsKey(tower)) {
                foreach (char abil in mainMapController.abilitiesPerTowerType[tower]) {
                    indexAbilities.Add(count, abil);
                    // The sprite path is built from the ability's display name from abilitiesNames
                    // followed by "Bubble".
                    abilitiesList[count].sprite = Resources.Load<Sprite>("Buildings/SpecialAbilities/Bubbles/" + mainMapController.abilitiesNames[abil] + "Bubble");
                    abilitiesList[count].color = new Color(1f, 1f, 1f, 1f);
                    specialAbilities[count + ""].gameObject.SetActive(true);
                    count++;
                }
            }
        }
    }

    public void SetTooltip(string tower, bool towerUpgrade) {         //towerUpgrade true means an already built tower around which we set the tooltip, false means new tower to be built
        gameObject.SetActive(true);
        // The content is filled in before positioning, and the size used for clamping is read
        // afterwards from the RectTransform.
        UpdateTooltip(tower, towerUpgrade);

        if (GUIMode == RenderMode.ScreenSpaceOverlay) {
            width = transform.GetComponent<RectTransform>().sizeDelta[0];
            height = transform.GetComponent<RectTransform>().sizeDelta[1];

            // Clamps the tooltip horizontally to the screen, treating its position as its middle.
            // With width 200 and the mouse at 950, xShift -140 gives 1090. The right edge would be
            // at 1190, past 1024, so x drops by 166 to 924.
            Vector3 mousePos = Input.mousePosition - new Vector3(xShift, yShift, 0);
            float dX = mousePos.x - width / 2;
            if (dX <= 0)
                mousePos.x += -dX;
            dX = mousePos.x + width / 2;
            if (dX > screenWidth)
                mousePos.x -= (dX - screenWidth);
            // dY is the room left between the tooltip's top and the screen's top. When it runs
            // out, yShift goes from -80 to 105, so later positions sit 105 below the cursor
            // instead of 80 above it. yShifted prevents flipping back.
            float dY = screenHeight - mousePos.y - height / 2;
            if (dY <= 0 && !yShifted) {
                yShift = -yShift + 25;
                mousePos.y += yShift * 2;
                yShifted = true;
            }
            // In an overlay canvas, the world position is in screen pixels, so the adjusted mouse
            // position can be assigned directly.
            transform.position = mousePos;
            gameObject.SetActive(true);
            inside = true;
        }
        else if (GUIMode == RenderMode.WorldSpace) {
            width = transform.GetComponent<RectTransform>().sizeDelta[0];
            height = transform.GetComponent<RectTransform>().sizeDelta[1];

            // The same offsets are subtracted from the world point under the mouse, and the
            // clamping uses canvas bounds of plus or minus half canvasWidth around zero.
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(xShift, yShift, 0);
            float dX = mousePos.x - width / 2;
            if (dX <= (-canvasWidth / 2))
                mousePos.x += (-canvasWidth / 2) - dX;
            dX = mousePos.x + width / 2;
            if (dX > canvasWidth / 2)
                mousePos.x -= (dX - (canvasWidth / 2));
            float dY = mousePos.y + height / 2;
            // The top check flips yShift as in the overlay branch, here measured against half the
            // canvas height.
            if (dY >= (canvasHeight / 2)) {
                yShift = -yShift + 25;
                mousePos.y += yShift * 2;
                yShifted = true;
            }

            // z is forced to 0 so the tooltip stays in the canvas plane whatever depth
            // ScreenToWorldPoint returned.
            transform.position = new Vector3(mousePos.x, mousePos.y, 0);
            gameObject.SetActive(true);
            inside = true;
        }
        else if (GUIMode == RenderMode.ScreenSpaceCamera) {
            // The tooltip neither takes input nor blocks raycasts, so pointer events pass through
            // to the elements under the cursor.
            thisCG.interactable = false;
            thisCG.blocksRaycasts = false;

            OnScreenSpaceCamera();
            gameObject.SetActive(true);
            inside = true;
        }
    }

    public void HideTooltip() {
        // While MapManager reports a tower being built, the temporary costs stay on the lower GUI.
        if (!mainMapController.buildingTower)
            GUIManager.GUIMain.lowerGUI.CleanTempCosts();
        if (GUIMode == RenderMode.ScreenSpaceOverlay) {
            // xShift becomes 40, not the -140 set in Start, so after the first hide the tooltip is
            // placed 40 pixels left of the cursor: a mouse at x 500 gives 460.
            xShift = 40;
            yShift = -80;
            // Resetting yShifted lets the next tooltip flip its vertical offset again if it
            // reaches the top.
            xShifted = yShifted = false;
            transform.position = Input.mousePosition - new Vector3(xShift, yShift, 0);
            gameObject.SetActive(false);
            inside = false;
        }
        else if (GUIMode == RenderMode.WorldSpace) {
            xShift = 40;
            yShift = -80;
            xShifted = yShifted = false;
            transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(xShift, yShift, 0);
            gameObject.SetActive(false);
            inside = false;
        }
        else if (GUIMode == RenderMode.ScreenSpaceCamera) {
            // The camera mode keeps its offsets, since OnScreenSpaceCamera uses xShift only and a
            // fixed vertical offset.
            gameObject.SetActive(false);
            inside = false;
        }
    }

    /// <summary>
    /// Runs at the fixed physics step, so the tooltip follows the mouse at that rate. It reuses the
    /// width and height cached by the last SetTooltip.
    /// </summary>
    void FixedUpdate() {
        if (inside) {
            if (GUIMode == RenderMode.ScreenSpaceOverlay) {
                Vector3 mousePos = Input.mousePosition - new Vector3(xShift, yShift, 0);
                float dX = mousePos.x - width / 2;
                if (dX <= 0)
                    mousePos.x += -dX;
                dX = mousePos.x + width / 2;
                if (dX > screenWidth)
                    mousePos.x -= (dX - screenWidth);
                float dY = screenHeight - mousePos.y - height / 2;
                // The same flip rule as in SetTooltip; once yShifted is set, the offset stays at
                // its flipped value until HideTooltip.
                if (dY <= 0 && !yShifted) {
                    yShift = -yShift + 25;
                    mousePos.y += yShift * 2;
                    yShifted = true;
                }
                transform.position = mousePos;
            }
            else if (GUIMode == RenderMode.WorldSpace) {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(xShift, yShift, 0);
                float dX = mousePos.x - width / 2;
                if (dX <= (-canvasWidth / 2))
                    mousePos.x += (-canvasWidth / 2) - dX;
                dX = mousePos.x + width / 2;
                if (dX > canvasWidth / 2)
                    mousePos.x -= (dX - canvasWidth / 2);
                float dY = mousePos.y + height / 2;
                // Unlike SetTooltip's WorldSpace branch, this check also requires that no flip has
                // happened yet.
                if (dY >= canvasHeight / 2 && !yShifted) {
                    yShift = -yShift + 25;
                    mousePos.y += yShift * 2;
                    yShifted = true;
                }

                transform.position = new Vector3(mousePos.x, mousePos.y, 0);

            }
            else if (GUIMode == RenderMode.ScreenSpaceCamera) {
                OnScreenSpaceCamera();
                gameObject.SetActive(true);
                inside = true;
            }
        }
    }

    /// <summary>
    /// Works in viewport coordinates of GUICamera and compares the tooltip's edges with the
    /// camera's corners converted to world space. It sets the position, activates the object and
    /// sets inside itself, so SetTooltip and FixedUpdate can call it directly.
    /// </summary>
    public void OnScreenSpaceCamera() { //Uses viewport coordonate system!!!
        width = transform.GetComponent<RectTransform>().sizeDelta[0];
        height = transform.GetComponent<RectTransform>().sizeDelta[1];
        // yShift is not used here. The vertical offset of -height/2 - 15 lifts the point by half
        // the tooltip height plus 15 above the cursor.
        Vector3 posOnScreen = GUICamera.ScreenToViewportPoint(Input.mousePosition - new Vector3(xShift, -height / 2 - 15, 0));
        float vertextPosOnScreen;
        // These are the world positions of the bottom-left and top-right viewport corners; the
        // second one's y also serves as the top edge.
        Vector3 spaceLeftViewport = GUICamera.ViewportToWorldPoint(new Vector3(0, 0, 0));
        Vector3 spaceRightViewport = GUICamera.ViewportToWorldPoint(new Vector3(1, 1, 0));

        //For right side

        vertextPosOnScreen = GUICamera.ViewportToWorldPoint(posOnScreen).x + width / 2;
        // When the right edge passes the viewport, the tooltip moves left by the overflow plus 5
        // more units. Only the x of the converted point is kept.
        if (vertextPosOnScreen > spaceRightViewport.x) {
            Vector3 distanceX = new Vector3(vertextPosOnScreen - spaceRightViewport.x, 0, 0);
            Vector3 tooltipTransformedInScreen = new Vector3(GUICamera.ViewportToWorldPoint(posOnScreen).x - distanceX.x - 5, posOnScreen.y, 0);
            posOnScreen.x = GUICamera.WorldToViewportPoint(tooltipTransformedInScreen).x;
        }

        //For left side

        vertextPosOnScreen = GUICamera.ViewportToWorldPoint(posOnScreen).x - width / 2;
        // The left side is pushed right by exactly the overflow, with no extra margin.
        if (vertextPosOnScreen < spaceLeftViewport.x) {
            Vector3 distanceX = new Vector3(spaceLeftViewport.x - vertextPosOnScreen, 0, 0);
            Vector3 tooltipTransformedInScreen = new Vector3(GUICamera.ViewportToWorldPoint(posOnScreen).x + distanceX.x, posOnScreen.y, 0);
            posOnScreen.x = GUICamera.WorldToViewportPoint(tooltipTransformedInScreen).x;
        }

        //For upper side

        vertextPosOnScreen = GUICamera.ViewportToWorldPoint(posOnScreen).y + height / 2;
        // When the top edge passes the viewport, the tooltip is not clamped; it moves down by 15
        // plus its height, which puts it below the cursor.
        if (vertextPosOnScreen > spaceRightViewport.y) {
            Vector3 distanceY = new Vector3(0, 15 + height, 0);
            Vector3 tooltipTransformedInScreen = new Vector3(posOnScreen.x, GUICamera.ViewportToWorldPoint(posOnScreen).y - distanceY.y, 0);
            posOnScreen.y = GUICamera.WorldToViewportPoint(tooltipTransformedInScreen).y;
        }

        // Both coordinates come from converting the final viewport point back to world space, with
        // z fixed at 0.
        transform.position = new Vector3(GUICamera.ViewportToWorldPoint(posOnScreen).x, GUICamera.ViewportToWorldPoint(posOnScreen).y, 0);
        gameObject.SetActive(true);
        inside = true;
    }
}
