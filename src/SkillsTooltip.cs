/*
 * Shows a tooltip for special abilities that follows the cursor. Awake finds the tooltip's child
 * texts, images and stat rows by object name and caches the screen and canvas sizes. UpdateTooltip
 * fills in the name, stars, gold cost and up to six stat rows from the map manager's ability
 * tables, then resizes the panel for that ability. SetTooltip calls it, places the panel near the
 * cursor and shows it; while it is shown, FixedUpdate refreshes the gold tint and moves the panel
 * each physics step. HideTooltip clears the temporary cost display and hides the panel. Placement
 * uses one of three code paths, chosen by the parent canvas's render mode, and the shift fields
 * carry a vertical flip from one frame to the next.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SkillsTooltip : MonoBehaviour
{
	private Text text;
    private CanvasGroup thisCG;
	private MapManager mainMapController;
	/// <summary>
	/// Set by each show path and cleared by HideTooltip; FixedUpdate only repositions and recolours
	/// while this is true.
	/// </summary>
	private bool inside;
    private bool xShifted;
    private bool yShifted;
    private int textLength;
    private float width;
    private float height;
    /// <summary>
    /// Screen size in pixels, read once in Awake; the ScreenSpaceOverlay clamps compare against
    /// these values.
    /// </summary>
    private int screenWidth;
    private int screenHeight;
    /// <summary>
    /// Parent canvas size, filled only for a WorldSpace canvas. The WorldSpace clamps treat the
    /// canvas as centred on the origin, so its edges are at plus or minus half of these values.
    /// </summary>
    private float canvasWidth;
    private float canvasHeight;

    private int canvasMode;

    /// <summary>
    /// Render mode of the parent canvas, read once in Awake. Every placement and hide method
    /// branches on it.
    /// </summary>
    private RenderMode GUIMode;
    private Camera GUICamera;

    /// <summary>
    /// Vertical cursor offset that a show starts from. UpdateTooltip overwrites it for each
    /// ability, and HideTooltip copies it back into yShift.
    /// </summary>
    public float fixedYShift = -110;

    /// <summary>
    /// Working offsets subtracted from the cursor position. yShift changes sign when the panel
    /// would run off the top, and the change lasts until HideTooltip resets it.
    /// </summary>
    private float yShift;
    private float xShift;

    // Elements that have to change according
    // to the special ability
    public Text gold, name, description;
    public RectTransform st1Block,st2Block,st3Block,st4Block,st5Block,st6Block;
    public Text st1, st1_val, st2, st2_val, st3, st3_val, st4, st4_val, st5, st5_val, st6, st6_val;
    /// <summary>
    /// Parallel lists filled in Awake: index i in definitions, values and blocks always refers to
    /// the same stat row, St(i+1).
    /// </summary>
    public List<Text> definitions,values;
    public List<RectTransform> blocks;
    public RectTransform goldBlock;
    public RectTransform descPanel;

    public Image bubble,skillTooltip;
    public RectTransform bottomBar;

    public Image star1, star2, star3;

    /// <summary>
    /// Star level of the current ability, used as the second index into specialAbilitiesDesc;
    /// FixedUpdate reads it to keep the cost current.
    /// </summary>
    private int abilityLevel;
    private char ability;
    /// <summary>
    /// Horizontal cursor offset. It is copied into xShift in Awake and HideTooltip and is never
    /// changed in this class.
    /// </summary>
    public float fixedXShift;
    

	/// <summary>
	/// Caches the scene objects, the screen and panel sizes and the child UI elements before any
	/// tooltip call. SetTooltip, UpdateTooltip and FixedUpdate all rely on these fields being set.
	/// </summary>
	void Awake()
	{
        // Objects named GUICamera and MapManager must exist in the scene when Awake runs, or
        // GetComponent is called on null.
        GUICamera = GameObject.Find("GUICamera").GetComponent<Camera>();
		mainMapController = GameObject.Find ("MapManager").GetComponent<MapManager>();
		inside=false;
       
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        // Starts each offset from its inspector value so the first show matches a show that
        // follows a HideTooltip.
        xShift = fixedXShift;
        yShift = fixedYShift;

        xShifted = yShifted = false;
        
        // The tooltip must be a direct child of a Canvas; its render mode decides which placement
        // branch runs for the life of this component.
        GUIMode = transform.parent.GetComponent<Canvas>().renderMode;

        // Index 0 of sizeDelta is the width and index 1 the height. These are the prefab's sizes;
        // SetTooltip and OnScreenSpaceCamera read them again after UpdateTooltip resizes the
        // panel.
        width = this.transform.GetComponent<RectTransform>().sizeDelta[0];
        height = this.transform.GetComponent<RectTransform>().sizeDelta[1];

        // Initialize special ability texts
        RectTransform[] cs = this.gameObject.GetComponentsInChildren<RectTransform>();

        // Create lists
        definitions = new List<Text>();
        values = new List<Text>();
        blocks = new List<RectTransform>();

        // GetComponentsInChildren also returns this object's own RectTransform, which is why the
        // "SkillsTooltip" case can find the panel's own Image. By default it skips inactive
        // objects, so every named child must be active when Awake runs, or its field stays empty.
        foreach (RectTransform rr in cs)
        {
            // Matching is by exact object name. If two children share a name, the one visited last
            // wins, because each match overwrites the field.
            switch (rr.name)
            {
                    // UNIVERSAL AT TOP
                case "SkillName":
                    name = rr.GetComponent<Text>();
                    break;
                case "Gold":
                    gold = rr.GetComponent<Text>();
                    break;
                case "GoldImg":
                    goldBlock = rr;
                    break;
                case "Bubble":
                    bubble = rr.GetComponent<Image>();
                    break;

                    // EFFECT PARAMETERS
                case "St1":
                    st1Block = rr;
                    st1 = rr.GetComponent<Text>();
                    break;
                case "St1_val":
                    st1_val = rr.GetComponent<Text>();
                    break;
                case "St2":
                    st2Block = rr;
                    st2 = rr.GetComponent<Text>();
                    break;
                case "St2_val":
                    st2_val = rr.GetComponent<Text>();
                    break;
                case "St3":
                    st3Block = rr;
                    st3 = rr.GetComponent<Text>();
                    break;
                case "St3_val":
                    st3_val = rr.GetComponent<Text>();
                    break;
                case "St4":
                    st4Block = rr;
                    st4 = rr.GetComponent<Text>();
                    break;
                case "St4_val":
                    st4_val = rr.GetComponent<Text>();
                    break;
                case "St5":
                    st5Block = rr;
                    st5 = rr.GetComponent<Text>();
                    break;
                case "St5_val":
                    st5_val = rr.GetComponent<Text>();
                    break;
                case "St6":
                    st6Block = rr;
                    st6 = rr.GetComponent<Text>();
                    break;
                case "St6_val":
                    st6_val = rr.GetComponent<Text>();
                    break;

                    // UNIVERSAL AT BOTTOM
                case "DescPanel":
                    descPanel = rr;
                    break;
                case "Description":
                    description = rr.GetComponent<Text>();
                    break;

                    // UNIVERSAL STARS
                case "1":
                    // The star images are found by the names "1", "2" and "3", so no other child
                    // may use those names.
                    star1 = rr.GetComponent<Image>();
                    break;
                case "2":
                    star2 = rr.GetComponent<Image>();
                    break;
                case "3":
                    star3 = rr.GetComponent<Image>();
                    break;

                case "Bottom":
                    bottomBar = rr;
                    break;
                case "SkillsTooltip":
                    skillTooltip = rr.GetComponent<Image>();
                    break;

            }
        }

        // Rows are added in St1 to St6 order, so blocks[k], definitions[k] and values[k] all refer
        // to row St(k+1), which UpdateTooltip indexes by number.
        definitions.Add(st1);
        definitions.Add(st2);
        definitions.Add(st3);
        definitions.Add(st4);
        definitions.Add(st5);
        definitions.Add(st6);

        values.Add(st1_val);
        values.Add(st2_val);
        values.Add(st3_val);
        values.Add(st4_val);
        values.Add(st5_val);
        values.Add(st6_val);

        blocks.Add(st1Block);
        blocks.Add(st2Block);
        blocks.Add(st3Block);
        blocks.Add(st4Block);
        blocks.Add(st5Block);
        blocks.Add(st6Block);

        // Only a WorldSpace canvas needs its size cached; the other modes clamp against the screen
        // or the GUI camera's view.
        if (GUIMode == RenderMode.WorldSpace)
        {
            canvasWidth = transform.parent.GetComponent<RectTransform>().sizeDelta[0];
            canvasHeight = transform.parent.GetComponent<RectTransform>().sizeDelta[1];
        }

        // GetComponentInChildren checks this object first, then its children. Only the
        // ScreenSpaceCamera path uses the group.
        thisCG = this.gameObject.GetComponentInChildren<CanvasGroup>();
	}

	/// <summary>
	/// Rebuilds the tooltip contents for one ability letter and sets the panel height, fill amount
	/// and vertical offset to match its number of rows. It does not move or show the panel;
	/// SetTooltip does that afterwards.
	/// </summary>
	public void UpdateTooltip(char ability)
	{
        this.ability = ability;
        // Several abilities read damage stats from the selected tower. With none selected (the
        // encyclopedia opened from the build menu) those rows stay empty.
        TowerManager tempTower = GUIManager.GUIMain.mainMapController.selectedTower;

        // The bubble sprite path is built from the ability's display name plus "Bubble", so a
        // Resources asset with that exact name must exist; otherwise Load returns null.
        bubble.sprite = Resources.Load <Sprite> ("Buildings/SpecialAbilities/Bubbles/" + mainMapController.abilitiesNames[ability]+"Bubble");
        abilityLevel = mainMapController.abilitiesLevels[ability];

        // Gives the description text and the row labels (descriptors) for this ability.
        AbilityDetails _abilityD = GUIManager.GUIMain.abilityDetails[ability];

        name.text = mainMapController.abilitiesNames[ability];
        description.text = _abilityD.description;

        // Stars
        switch (abilityLevel)
        {
            // Level 0 shows one star, 1 shows two and 2 shows three. Any other level leaves the
            // stars as the previous call set them.
            case 0:
                star1.enabled = true;
                star2.enabled = false;
                star3.enabled = false;
                break;
            case 1:
                star1.enabled = true;
                star2.enabled = true;
                star3.enabled = false;
                break;
            case 2:
                star1.enabled = true;
                star2.enabled = true;
                star3.enabled = true;
                break;
        }

        // Gold
        if (mainMapController.selectedTower != null)
        {
            // A tower that already has the ability shows no price. Otherwise the price is tinted
            // white when affordable and translucent red when not, e.g. cost 150 with 120 gold
            // gives red.
            if (mainMapController.selectedTower.TowerHasAbility(ability))
            {
                goldBlock.gameObject.SetActive(false);
            }
            else
            {
                goldBlock.gameObject.SetActive(true);
                if (mainMapController.gold >= mainMapController.specialAbilitiesDesc[ability][abilityLevel].goldCost)
                {
                    gold.text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].goldCost.ToString();
                    goldBlock.GetComponent<Image>().color = Color.white;

                }
                else
                {
                    goldBlock.GetComponent<Image>().color = new Color(0.8f,0f,0f,0.8f);
                    gold.text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].goldCost.ToString();
                }

            }
        }
        else
        {
            // With no tower selected, the cost is shown in white whatever the current gold.
            goldBlock.gameObject.SetActive(true);
            goldBlock.GetComponent<Image>().color = Color.white;
            gold.text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].goldCost.ToString();
        }

        // The cost is read back from the label text, so gold.text must hold a plain integer here
        // or int.Parse throws.
        GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), 0, 0, 0);

        // Variables
        float fixedOffsetY = -10;
        // Each letter turns on only as many rows as it fills and picks one of four layouts by row
        // count: 0 rows gives height 245 and fill 0.45, 3 rows 270 and 0.7, 4 rows 295 and 0.76, 6
        // rows 335 and 1. Any letter not listed leaves the rows and size from the previous call.
        switch (ability)
        {
            case 'A':
                blocks[0].gameObject.SetActive(true);
                blocks[1].gameObject.SetActive(true);
                blocks[2].gameObject.SetActive(true);

                definitions[0].text = _abilityD.descriptors[0];
                definitions[1].text = _abilityD.descriptors[1];
                definitions[2].text = _abilityD.descriptors[2];

                // Example with chance 25 and modifier 2: row 0 shows "25%" and row 1 shows "x2".
                values[0].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].criticalChance.ToString()+"%";
                values[1].text = "x"+mainMapController.specialAbilitiesDesc[ability][abilityLevel].criticalDamageModifier.ToString();
                // Critical hit damage, computed as modifier × base damage × (1 + the four damage
                // mods), with the hero bonus added after the multiply. With modifier 2, damage 10,
                // mods summing to 0.5 and bonus 3, that is 2×10×1.5+3 = 33. A "#.#" result of 0
                // prints as an empty string.
                if (mainMapController.selectedTower != null)
                    values[2].text = (mainMapController.specialAbilitiesDesc[ability][abilityLevel].criticalDamageModifier * mainMapController.selectedTower.damage * (1 + mainMapController.selectedTower.upgradeDamageMod + mainMapController.selectedTower.damageTempMod + mainMapController.selectedTower.damageMod + mainMapController.selectedTower.heroDamageMod) + mainMapController.selectedTower.heroDamageBonus).ToString("#.#");
                else
                    values[2].text = "";

                blocks[3].gameObject.SetActive(false);
                blocks[4].gameObject.SetActive(false);
                blocks[5].gameObject.SetActive(false);

                // Only the height changes; the width stays as cached in Awake.
                this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width,270);

                bottomBar.localPosition = new Vector3(-88.5f, -125f, 0);

                skillTooltip.fillAmount = 0.7f;

                // The base shift is minus half the new height (270/2 = 135), plus the −10 offset,
                // so −145. Writing it to fixedYShift as well means HideTooltip's reset returns to
                // this ability's value.
                yShift = fixedYShift = -135 + fixedOffsetY;

                break;
            case 'B':
                blocks[0].gameObject.SetActive(true);
                blocks[1].gameObject.SetActive(true);
                blocks[2].gameObject.SetActive(true);
                blocks[3].gameObject.SetActive(true);

                definitions[0].text = _abilityD.descriptors[0];
                definitions[1].text = _abilityD.descriptors[1];
                definitions[2].text = _abilityD.descriptors[2];
                definitions[3].text = _abilityD.descriptors[3];

                // Rows: damage, range ×8, count, and the rate as 1 divided by the interval. For
                // example, rangeCaltrops 1.5 shows "12" and damageCaltropsTime 0.5 shows "2/s".
                values[0].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].damageCaltrops.ToString();
                values[1].text = (8 * mainMapController.specialAbilitiesDesc[ability][abilityLevel].rangeCaltrops).ToString("#.#");
                values[2].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].numberCaltrops.ToString();
                // A zero interval gives float infinity here and does not throw.
                values[3].text = (1/mainMapController.specialAbilitiesDesc[ability][abilityLevel].damageCaltropsTime).ToString()+"/s";

                blocks[4].gameObject.SetActive(false);
                blocks[5].gameObject.SetActive(false);

                this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 295);

                bottomBar.localPosition = new Vector3(-88.5f, -132f, 0);

                skillTooltip.fillAmount = 0.76f;

                yShift = fixedYShift = -147.5f + fixedOffsetY;

                break;
            case 'C':
                blocks[0].gameObject.SetActive(true);
                blocks[1].gameObject.SetActive(true);
                blocks[2].gameObject.SetActive(true);
                blocks[3].gameObject.SetActive(true);

                definitions[0].text = _abilityD.descriptors[0];
                definitions[1].text = _abilityD.descriptors[1];
                definitions[2].text = _abilityD.descriptors[2];
                definitions[3].text = _abilityD.descriptors[3];

                values[0].text = (8 * mainMapController.specialAbilitiesDesc[ability][abilityLevel].rangeNets).ToString("#.#");
                // The slow is shown as a negative percentage: netsSpeedMod 0.3 gives "-30%".
                values[1].text = "-" + (mainMapController.specialAbilitiesDesc[ability][abilityLevel].netsSpeedMod*100).ToString("#.#")+"%";
                values[2].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].netsDuration.ToString()+"s";
                values[3].text = (1/mainMapController.specialAbilitiesDesc[ability][abilityLevel].netsFireRate).ToString() + "/s";

                blocks[4].gameObject.SetActive(false);
                blocks[5].gameObject.SetActive(false);

                this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 295);

                bottomBar.localPosition = new Vector3(-88.5f, -132f, 0);

                skillTooltip.fillAmount = 0.76f;

                yShift = fixedYShift = -147.5f + fixedOffsetY;

                break;
            // These letters show no stat rows, only the name, stars, cost and description, so all
            // six blocks are hidden and the panel uses its shortest layout.
            case 'D':
                blocks[0].gameObject.SetActive(false);
                blocks[1].gameObject.SetActive(false);
                blocks[2].gameObject.SetActive(false);
                blocks[3].gameObject.SetActive(false);
                blocks[4].gameObject.SetActive(false);
                blocks[5].gameObject.SetActive(false);

                this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 245);

                bottomBar.localPosition = new Vector3(-88.5f, -77, 0);

                skillTooltip.fillAmount = 0.45f;

                yShift = fixedYShift = -122.5f + fixedOffsetY;
                break;
            case 'E':
                blocks[0].gameObject.SetActive(true);
                blocks[1].gameObject.SetActive(true);
                blocks[2].gameObject.SetActive(true);
                blocks[3].gameObject.SetActive(true);

                definitions[0].text = _abilityD.descriptors[0];
                definitions[1].text = _abilityD.descriptors[1];
                definitions[2].text = _abilityD.descriptors[2];
                definitions[3].text = _abilityD.descriptors[3];

                values[0].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].harpoonDamage.ToString();
                // Unlike the other ranges, this uses plain ToString, so fractions print in full,
                // e.g. 1.25 shows "10".
                values[1].text = (8 * mainMapController.specialAbilitiesDesc[ability][abilityLevel].harpoonRange).ToString();
                values[2].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].harpoonDuration.ToString()+ "s";
                values[3].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].harpoonReload.ToString() + "s";

                blocks[4].gameObject.SetActive(false);
                blocks[5].gameObject.SetActive(false);

                this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 295);

                bottomBar.localPosition = new Vector3(-88.5f, -132f, 0);

                skillTooltip.fillAmount = 0.76f;

                yShift = fixedYShift = -147.5f + fixedOffsetY;

                break;
            case 'F':
                blocks[0].gameObject.SetActive(true);
                blocks[1].gameObject.SetActive(true);
                blocks[2].gameObject.SetActive(true);

                definitions[0].text = _abilityD.descriptors[0];
                definitions[1].text = _abilityD.descriptors[1];
                definitions[2].text = _abilityD.descriptors[2];

                values[0].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].barrageShots.ToString();
                // Shows the selected tower's effective damage per shot: the same product as case A
                // without the critical modifier. With damage 10, mods summing to 0.5 and no bonus,
                // that is 15.
                if (mainMapController.selectedTower != null)
                    values[1].text = (mainMapController.selectedTower.damage * (1 + mainMapController.selectedTower.upgradeDamageMod + mainMapController.selectedTower.damageTempMod + mainMapController.selectedTower.damageMod + mainMapController.selectedTower.heroDamageMod) + mainMapController.selectedTower.heroDamageBonus).ToString("#.#");
                else
                    values[1].text = "";
                values[2].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].barrageReloadTimer.ToString() + "s";

                blocks[3].gameObject.SetActive(false);
                blocks[4].gameObject.SetActive(false);
                blocks[5].gameObject.SetActive(false);

                this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 270);

                bottomBar.localPosition = new Vector3(-88.5f, -125f, 0);

                skillTooltip.fillAmount = 0.7f;

                yShift = fixedYShift = -135f + fixedOffsetY;


                break;
            case 'G':
                blocks[0].gameObject.SetActive(true);
                blocks[1].gameObject.SetActive(true);
                blocks[2].gameObject.SetActive(true);
                blocks[3].gameObject.SetActive(true);
                blocks[4].gameObject.SetActive(true);
                blocks[5].gameObject.SetActive(true);

                // Row order differs from the descriptor order here: rows 0 and 1 take descriptors
                // 2 and 3, and rows 2 and 3 take 0 and 1. The value lines below must keep to this
                // row order.
                definitions[0].text = _abilityD.descriptors[2];
                definitions[1].text = _abilityD.descriptors[3];
                definitions[2].text = _abilityD.descriptors[0];
                definitions[3].text = _abilityD.descriptors[1];
                definitions[4].text = _abilityD.descriptors[4];
                definitions[5].text = _abilityD.descriptors[5];

                values[0].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].smokeDamage.ToString();
                values[1].text = (1/mainMapController.specialAbilitiesDesc[ability][abilityLevel].smokeDamageRate).ToString()+"/s";
                values[2].text = (mainMapController.specialAbilitiesDesc[ability][abilityLevel].smokeDuration).ToString("#.#")+"s";
                // smokeSpeedMod 0.25 shows as "-25%". A value of 0 prints "-%" because "#.#" drops
                // a zero.
                values[3].text = "-" + (mainMapController.specialAbilitiesDesc[ability][abilityLevel].smokeSpeedMod*100).ToString("#.#") + "%";
                values[4].text = (mainMapController.specialAbilitiesDesc[ability][abilityLevel].smokeReloadTimer).ToString("#.#") + "s";
                values[5].text = (8 * mainMapController.specialAbilitiesDesc[ability][abilityLevel].smokeRange).ToString("#.#");

                this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 335);
                
                bottomBar.localPosition = new Vector3(-89f, -161f, 0);

                skillTooltip.fillAmount = 1;

                yShift = fixedYShift = -167.5f + fixedOffsetY;
                break;
            case 'H':
                blocks[0].gameObject.SetActive(true);
                blocks[1].gameObject.SetActive(true);
                blocks[2].gameObject.SetActive(true);
                blocks[3].gameObject.SetActive(true);
                blocks[4].gameObject.SetActive(true);
                blocks[5].gameObject.SetActive(true);

                definitions[0].text = _abilityD.descriptors[0];
                definitions[1].text = _abilityD.descriptors[1];
                definitions[2].text = _abilityD.descriptors[2];
                definitions[3].text = _abilityD.descriptors[3];
                definitions[4].text = _abilityD.descriptors[4];
                definitions[5].text = _abilityD.descriptors[5];

                values[0].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].oilDamage.ToString("#.#");
                values[1].text = (8 * mainMapController.specialAbilitiesDesc[ability][abilityLevel].oilRange).ToString("#.#");
                values[2].text = (1/mainMapController.specialAbilitiesDesc[ability][abilityLevel].oilFireRate).ToString()+"/s";

                // The set-fire flag is shown as Yes or No instead of a number.
                if (mainMapController.specialAbilitiesDesc[ability][abilityLevel].oilSetFire)
                {
                    values[3].text = "Yes";
                }
                else
                {
                    values[3].text = "No";
                }

                values[4].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].fireDamage.ToString();
                values[5].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].fireDuration.ToString("#.#") + "s";

                this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 335);

                bottomBar.localPosition = new Vector3(-89f, -161f, 0);

                skillTooltip.fillAmount = 1;

                yShift = fixedYShift = -167.5f + fixedOffsetY;
                break;
            case 'I':
                blocks[0].gameObject.SetActive(true);
                blocks[1].gameObject.SetActive(true);
                blocks[2].gameObject.SetActive(true);

                definitions[0].text = _abilityD.descriptors[0];
                definitions[1].text = _abilityD.descriptors[1];
                definitions[2].text = _abilityD.descriptors[2];

                values[0].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].poisonDamage.ToString();
                values[1].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].poisonDuration.ToString()+"s";
                // The rate is formatted with "#.#", so 1/0.3 shows "3.3/s".
                values[2].text = (1/mainMapController.specialAbilitiesDesc[ability][abilityLevel].poisonDamageRate).ToString("#.#")+"/s";

                blocks[3].gameObject.SetActive(false);
                blocks[4].gameObject.SetActive(false);
                blocks[5].gameObject.SetActive(false);

                this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 270);

                bottomBar.localPosition = new Vector3(-89f, -125f, 0);

                skillTooltip.fillAmount = 0.7f;

                yShift = fixedYShift = -135f + fixedOffsetY;
                break;
            case 'J':
                blocks[0].gameObject.SetActive(true);
                blocks[1].gameObject.SetActive(true);
                blocks[2].gameObject.SetActive(true);
                blocks[3].gameObject.SetActive(true);

                definitions[0].text = _abilityD.descriptors[0];
                definitions[1].text = _abilityD.descriptors[1];
                definitions[2].text = _abilityD.descriptors[2];
                definitions[3].text = _abilityD.descriptors[3];

                values[0].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].flamingDamage.ToString();
                values[1].text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].flamingDuration.ToString() + "s";
                values[2].text = (1/mainMapController.specialAbilitiesDesc[ability][abilityLevel].flamingDamageRate).ToString("#.#") + "/s";
                // The diminishing rate is shown with a minus sign and no unit.
                values[3].text = "-"+mainMapController.specialAbilitiesDesc[ability][abilityLevel].diminishingRate.ToString();

                blocks[4].gameObject.SetActive(false);
                blocks[5].gameObject.SetActive(false);

                this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 295);

                bottomBar.localPosition = new Vector3(-88.5f, -132f, 0);

                skillTooltip.fillAmount = 0.76f;

                yShift = fixedYShift = -147.5f + fixedOffsetY;
                break;
            case 'K':
                blocks[0].gameObject.SetActive(false);
                blocks[1].gameObject.SetActive(false);
                blocks[2].gameObject.SetActive(false);
                blocks[3].gameObject.SetActive(false);
                blocks[4].gameObject.SetActive(false);
                blocks[5].gameObject.SetActive(false);

                this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 245);

                bottomBar.localPosition = new Vector3(-88.5f, -77f, 0);

                skillTooltip.fillAmount = 0.45f;

                yShift = fixedYShift = -122.5f + fixedOffsetY;
                break;
            case 'L':
                blocks[0].gameObject.SetActive(false);
                blocks[1].gameObject.SetActive(false);
                blocks[2].gameObject.SetActive(false);
                blocks[3].gameObject.SetActive(false);
                blocks[4].gameObject.SetActive(false);
                blocks[5].gameObject.SetActive(false);

                this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 245);

                bottomBar.localPosition = new Vector3(-88.5f, -77f, 0);

                skillTooltip.fillAmount = 0.45f;

                yShift = fixedYShift = -122.5f + fixedOffsetY;
                break;
        }

    }

	/// <summary>
	/// Fills the tooltip, then places it by the cursor and shows it. UpdateTooltip must run first,
	/// because it changes the panel size that the clamping below reads.
	/// </summary>
	public void SetTooltip(char ability)
	{
        UpdateTooltip(ability);

        // ScreenSpaceOverlay works in pixels: the cursor minus the offsets, treated as the panel's
        // centre, is kept inside the screen horizontally.
        if (GUIMode == RenderMode.ScreenSpaceOverlay)
        {
            // The size is read again because UpdateTooltip has just changed the height for this
            // ability.
            width = this.transform.GetComponent<RectTransform>().sizeDelta[0];
            height = this.transform.GetComponent<RectTransform>().sizeDelta[1];

            Vector3 mousePos = Input.mousePosition - new Vector3(xShift, yShift, 0);

            // Left clamp: if the left edge is at or past 0, the panel moves right by that amount.
            // With width 300 and x 100, the edge is −50, so x becomes 150.
            float dX = mousePos.x - (width/2);
            if (dX <= 0)
            {
                mousePos.x += -dX;
            }

            // Right clamp: with screenWidth 1920, width 300 and x 1850, the right edge is 2000, so
            // x moves left by 80 to 1770.
            dX = mousePos.x + (width / 2);
            if (dX > screenWidth)
            {
                mousePos.x -= (dX - screenWidth);
            }

            // When the top edge reaches the screen top, yShift changes sign and 25 is added. For
            // example, −145 becomes 170 and y moves up by 340. While yShifted stays set, this
            // happens at most once per show, and later frames subtract the new positive shift,
            // which puts the panel below the cursor.
            dX = screenHeight - mousePos.y - (height / 2);
            if ((dX <= 0) && (yShifted==false) )
            {
                yShift = -yShift + 25f;
                mousePos.y += yShift*2;

                yShifted = true;
            }

            // Sets the panel centre in screen pixels, which the overlay canvas uses directly as a
            // world position.
            this.transform.position = mousePos;

            this.gameObject.SetActive(true);
            inside = true;
        }
        else if (GUIMode == RenderMode.WorldSpace)
        {
            // WorldSpace uses the same clamps in canvas units, with the cursor taken through the
            // main camera. Left and right edges are measured against ±canvasWidth/2.
            width = this.transform.GetComponent<RectTransform>().sizeDelta[0];
            height = this.transform.GetComponent<RectTransform>().sizeDelta[1];

            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(xShift, yShift, 0);

            float dX = mousePos.x - (width / 2);
            if (dX <= (- canvasWidth/2))
            {
                mousePos.x += (-canvasWidth / 2) - dX;
            }

            dX = mousePos.x + (width / 2);
            if (dX > (canvasWidth/2))
            {
                mousePos.x -= (dX - canvasWidth/2);
            }

            // The top test here does not check yShifted, so every call whose top edge reaches
            // +canvasHeight/2 flips yShift again.
            dX = mousePos.y + (height / 2);
            if (dX >= (canvasHeight/2))
            {
                yShift = -yShift + 25f;
                mousePos.y += yShift * 2;

                yShifted = true;
            }

            // z is forced to 0 so the panel stays on the canvas plane whatever depth
            // ScreenToWorldPoint returned.
            this.transform.position = new Vector3(mousePos.x, mousePos.y, 0);

            this.gameObject.SetActive(true);
            inside = true;
        }
        else if (GUIMode == RenderMode.ScreenSpaceCamera)
        {
            // Turning off interactable and blocksRaycasts lets pointer events pass through the
            // panel, so it does not take hover from the element under the cursor.
            thisCG.interactable = false;
            thisCG.blocksRaycasts = false;

            OnScreenSpaceCamera();
        }
    }

	/// <summary>
	/// Clears the cost preview set in UpdateTooltip and hides the panel. For the overlay and
	/// WorldSpace modes it also restores the offsets so the next show starts unflipped.
	/// </summary>
	public void HideTooltip()
	{
        GUIManager.GUIMain.lowerGUI.CleanTempCosts();

        if (GUIMode == RenderMode.ScreenSpaceOverlay)
        {
            // The reset uses fixedYShift, which holds the value set by the most recent
            // UpdateTooltip, not the inspector value.
            xShift = fixedXShift;
            yShift = fixedYShift;
            xShifted = yShifted = false;
           
            // Moves the panel to the unflipped position before hiding it, so it does not reappear
            // at an old spot.
            this.transform.position = Input.mousePosition - new Vector3(xShift,yShift,0);
            
            this.gameObject.SetActive(false);
            inside = false;
        }
        else if (GUIMode == RenderMode.WorldSpace)
        {
            xShift = fixedXShift;
            yShift = fixedYShift;
            xShifted = yShifted = false;

            this.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(xShift, yShift, 0);

            this.gameObject.SetActive(false);
            inside = false;
        }
        else if (GUIMode == RenderMode.ScreenSpaceCamera)
        {
            // This mode keeps no shift state, because OnScreenSpaceCamera works out the vertical
            // offset from the height each time.
            this.gameObject.SetActive(false);
            inside = false;
        }
    }

    /// <summary>
    /// While the tooltip is shown, refreshes the affordability tint and repositions the panel each
    /// physics step. It reuses the width and height cached by the last SetTooltip and the ability
    /// and level stored by UpdateTooltip.
    /// </summary>
    void FixedUpdate ()
    {
        if (inside)
        {
            if (mainMapController.selectedTower != null)
            {
                // Only the tint is updated when affordable; the price text stays as UpdateTooltip
                // wrote it. This runs even when the selected tower already has the ability and the
                // gold block is hidden.
                if (mainMapController.gold >= mainMapController.specialAbilitiesDesc[ability][abilityLevel].goldCost)
                {
                    goldBlock.GetComponent<Image>().color = Color.white;
                }
                else
                {
                    goldBlock.GetComponent<Image>().color = new Color(0.8f, 0f, 0f, 0.8f);
                    gold.text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].goldCost.ToString();
                }
            }
            else
            {
                // With no tower selected, the tint is left as set and only the cost text is
                // rewritten.
                gold.text = mainMapController.specialAbilitiesDesc[ability][abilityLevel].goldCost.ToString();
            }

            if (GUIMode == RenderMode.ScreenSpaceOverlay)
            {
                // Repeats SetTooltip's overlay clamps. yShift keeps any sign change from earlier
                // frames, so a flipped panel stays below the cursor until HideTooltip.
                Vector3 mousePos = Input.mousePosition - new Vector3(xShift, yShift, 0);

                float dX = mousePos.x - (width / 2);
                if (dX <= 0)
                {
                    mousePos.x += -dX;
                }

                dX = mousePos.x + (width / 2);
                if (dX > screenWidth)
                {
                    mousePos.x -= (dX - screenWidth);
                }

                dX = screenHeight - mousePos.y - (height / 2);
                if ((dX <= 0) && (yShifted == false))
                {
                    yShift = -yShift + 25f;
                    mousePos.y += yShift * 2;

                    yShifted = true;
                }

                this.transform.position = mousePos;
            }
            else if (GUIMode == RenderMode.WorldSpace)
            {
                // Repeats the WorldSpace clamps. Unlike SetTooltip, this path checks yShifted, so
                // the flip cannot happen again here.
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(xShift, yShift, 0);

                float dX = mousePos.x - (width / 2);
                if (dX <= (-canvasWidth / 2))
                {
                    mousePos.x += (-canvasWidth / 2) - dX;
                }

                dX = mousePos.x + (width / 2);
                if (dX > (canvasWidth / 2))
                {
                    mousePos.x -= (dX - canvasWidth / 2);
                }

                dX = mousePos.y + (height / 2);
                if ((dX >= (canvasHeight / 2)) && (yShifted == false))
                {
                    yShift = -yShift + 25f;
                    mousePos.y += yShift * 2;

                    yShifted = true;
                }

                this.transform.position = new Vector3(mousePos.x, mousePos.y, 0);
            }
            else if (GUIMode == RenderMode.ScreenSpaceCamera)
            {
                // Camera mode re-runs the full placement each step, which also re-shows the panel
                // and sets inside again.
                OnScreenSpaceCamera();
            }
        }
    }

    /// <summary>
    /// Places the panel for a ScreenSpaceCamera canvas by converting between screen, viewport and
    /// GUI camera world coordinates. The panel is then clamped against the camera's view corners
    /// instead of the screen size.
    /// </summary>
    public void OnScreenSpaceCamera()
    {
        width = this.transform.GetComponent<RectTransform>().sizeDelta[0];
        height = this.transform.GetComponent<RectTransform>().sizeDelta[1];

        // Subtracting (−height/2 − 15) raises the point by half the height plus 15, so the panel
        // centre sits above the cursor, with its lower edge about 15 units above it. yShift is not
        // used in this mode.
        Vector3 mousePos = GUICamera.ScreenToViewportPoint(Input.mousePosition - new Vector3(xShift, (-height/2)-15, 0));
        float dX;

        // The world positions of viewport (0,0) and (1,1) give the visible left, right, bottom and
        // top edges that the clamps compare against.
        Vector3 lowerLeft = GUICamera.ViewportToWorldPoint(new Vector3(0, 0, 0));
        Vector3 upperRight = GUICamera.ViewportToWorldPoint(new Vector3(1, 1, 0));

        dX = GUICamera.ViewportToWorldPoint(mousePos).x + width / 2;
        // Right overflow moves the panel left by the overflow plus a 5-unit margin. Only the x of
        // the converted point is written back to mousePos.
        if (dX > upperRight.x)
        {
            Vector3 shifting = new Vector3(dX - upperRight.x, 0, 0);
            Vector3 newTransform = new Vector3(GUICamera.ViewportToWorldPoint(mousePos).x - shifting.x - 5, mousePos.y, 0);
            mousePos.x = GUICamera.WorldToViewportPoint(newTransform).x;
        }

        dX = GUICamera.ViewportToWorldPoint(mousePos).x - width / 2;
        // Left overflow moves the panel right by exactly the overflow, with no margin.
        if (dX < lowerLeft.x)
        {
            Vector3 shifting = new Vector3(lowerLeft.x - dX, 0, 0);
            Vector3 newTransform = new Vector3(GUICamera.ViewportToWorldPoint(mousePos).x + shifting.x, mousePos.y, 0);
            mousePos.x = GUICamera.WorldToViewportPoint(newTransform).x;
        }

        dX = GUICamera.ViewportToWorldPoint(mousePos).y + height / 2;
        // If the top edge is above the view, the panel drops by its full height instead of being
        // clamped to the edge.
        if (dX > upperRight.y)
        {
            Vector3 shifting = new Vector3(0, height, 0);
            Vector3 newTransform = new Vector3(mousePos.x, GUICamera.ViewportToWorldPoint(mousePos).y - shifting.y, 0);
            mousePos.y = GUICamera.WorldToViewportPoint(newTransform).y;
        }

        // Both world coordinates come from the adjusted viewport point, and z is fixed at 0.
        this.transform.position = new Vector3(GUICamera.ViewportToWorldPoint(mousePos).x, GUICamera.ViewportToWorldPoint(mousePos).y, 0);

        this.gameObject.SetActive(true);
        inside = true;
    }
}
