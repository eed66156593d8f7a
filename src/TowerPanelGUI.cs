/*
 * Builds and drives the floating panel shown over a selected tower. InitTowerPanel scans the
 * panel's child RectTransforms once, sorts them by tag or name into fields and dictionaries, wires
 * their click and hover handlers, and hides everything. SetTower binds a TowerManager, shows the
 * panel and calls EnlargeGUI, which shows the buttons and fills in stars, tints and the stats
 * panel; ShrinkGUI hides them again. The state field (0 shrunk, 2 enlarged, 1 only briefly inside
 * SetTower) gates hover tooltips and the FixedUpdate loop that keeps tints in step with resources
 * and the scouting phase, while Update keeps the panel positioned over the tower on screen.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

// This class is the main center of logic of the tower panel. 
// It holds every button of the panel and assigns all the
// onClick() events to other scripts if needed
public class TowerPanelGUI : MonoBehaviour {
    // animation control variables
    float animationSpeed;            // speed of the animation
    // main game objects needed
    Camera GUICamera;                // camera of the canvas
    /// <summary>
    /// Used every frame to project the tower's world position into viewport coordinates.
    /// </summary>
    Camera mainCamera;               // main camera of the game
    /// <summary>
    /// Source of resources checks, ability tables, tower stats, the selected tower and the click
    /// sound used by nearly every handler.
    /// </summary>
    MapManager mainMapController;     // main controller of the map

    // swafing control variables    
    int screenWidth;                        // width of the screen
    /// <summary>
    /// Both screen sizes are read once in InitTowerPanel, so later resolution changes are not
    /// reflected here.
    /// </summary>
    int screenHeight;                       // height of the screen
    /// <summary>
    /// Read from mainPanel.sizeDelta at init, x and y respectively.
    /// </summary>
    float towerPanelWidth;                   // width of the tower panel
    float towerPanelHeight;                  // height of the tower panel

    // main GUI objects of the panel
    RectTransform mainPanel;                // main rect of the panel

    // Graphics
    Sprite fullStar;
    /// <summary>
    /// Shown for upgrade levels the tower has not bought yet but can still reach.
    /// </summary>
    Sprite emptyStar;
    /// <summary>
    /// Shown for star slots at or beyond the attribute's maximum level.
    /// </summary>
    Sprite barredStar;

    /// <summary>
    /// The tower the panel currently describes; set by SetTower and read by star, upgrade, hover
    /// and sell logic, so those paths assume it is not null.
    /// </summary>
    TowerManager ownerTower;
    /// <summary>
    /// Taken from the parent object, and supplies the towerPanelX and towerPanelY offsets and the
    /// canvas rect used for positioning.
    /// </summary>
    GUIManager GUImain;

    /// <summary>
    /// The arrow button; a PointerClick EventTrigger on it calls EnlargeGUI.
    /// </summary>
    RectTransform upgradeArrow;
    Sprite upgradeArrowSprite;
    Animator upgradeArrowAnimator;

    RectTransform heroPanel;
    /// <summary>
    /// Receives hire, dismiss and open requests forwarded from this panel.
    /// </summary>
    HeroTowerPanelGUI heroPanelScript;

    /// <summary>
    /// Collects the Animator of each of the three attribute upgrade buttons as they are found.
    /// </summary>
    List<Animator> allUpgradesButtons;
    RectTransform upgradeDamage;
    Image upgradeDamageSprite;
    /// <summary>
    /// Star images under the damage button in hierarchy order; UpgradeStars indexes slots 0 to 4,
    /// so the button needs at least five stars.
    /// </summary>
    List<Image> damageStars;

    /// <summary>
    /// Same layout and rules as the damage button and star list above.
    /// </summary>
    RectTransform upgradeFirerate;
    Image upgradeFirerateSprite;
    List<Image> firerateStars;

    RectTransform upgradeRange;
    Image upgradeRangeSprite;
    List<Image> rangeStars;
	/// <summary>
	/// ttp and sTtp are reassigned from GUIManager.GUIMain in every SetTower call, and cTtp is
	/// looked up in InitTowerPanel.
	/// </summary>
	public ToolTip ttp;
	public CostsTooltip cTtp;
	public SkillsTooltip sTtp;

    /// <summary>
    /// Only shown, hidden and given a hover tooltip here; no click listener is added in this class.
    /// </summary>
    RectTransform settingsButton;

    RectTransform sellButton;
    /// <summary>
    /// confirmSell and cancelSell form the two-step sale: shown by StartSelling, and hidden again
    /// by almost every other button handler.
    /// </summary>
    RectTransform confirmSell;
    RectTransform cancelSell;

    RectTransform heroButton;
    Sprite heroButtonSprite;
    /// <summary>
    /// Hidden at init and not shown by SetObjects; its click forwards to the hero panel script.
    /// </summary>
    RectTransform hireButton;
    /// <summary>
    /// Unlike the other buttons, this one is left active at init.
    /// </summary>
    RectTransform unloadButton;
    Image unloadButtonImage;
	/// <summary>
	/// Fetched from GUIManager.GUIMain only when a tower upgrade button is first hovered, so it can
	/// be null before that.
	/// </summary>
	TowerTooltip Tttp;

    RectTransform abilitiesButton;
    Sprite abilitiesButtonSprite;
    /// <summary>
    /// Ability slot buttons keyed by their object names, which are numbers starting at "1"; the
    /// same string keys index the lock, reload and sprite dictionaries below.
    /// </summary>
    Dictionary<string, RectTransform> specialAbilities;
    /// <summary>
    /// The "Locked" child image of each ability slot, shown while the tower lacks that ability.
    /// </summary>
    Dictionary<string, Image> specialAbilitiesLocks;
    /// <summary>
    /// The "FillUp" child image of each slot; hidden at init and not touched elsewhere in this
    /// class.
    /// </summary>
    Dictionary<string, Image> specialAbilitiesReload;
    Dictionary<string, Image> specialAbilitiesSprites;

    /// <summary>
    /// Upgrade-to-tower buttons keyed by object name, which must match names in
    /// MapManager.towerStats and in the TowerManager.PossibleTowerUpgrades list.
    /// </summary>
    Dictionary<string, RectTransform> towerUpgrades;
    Dictionary<string, Image> towerUpgradesSprites;

    /// <summary>
    /// True while the ability slots are shown; SpecialAbilities toggles it and SetObjects(false)
    /// clears it.
    /// </summary>
    bool abilitiesOpen;

    /// <summary>
    /// Three info buttons that open the encyclopedia for a tower's next tiers; their listeners are
    /// rebuilt in RefreshUpgradeButtons.
    /// </summary>
    Button info1;
    Button info2;
    Button info3;

    /// <summary>
    /// 0 after ShrinkGUI (and before first use), 1 only between the assignment in SetTower and
    /// EnlargeGUI, 2 while enlarged; FixedUpdate and OnPointerEnter branch on it.
    /// </summary>
    int state;
    bool buttonsOut;

    /// <summary>
    /// Maps slot number to ability code for the current tower; rebuilt each time SpecialAbilities
    /// opens, and read by ClickSpecialSkill and ability hover.
    /// </summary>
    Dictionary<int, char> indexAbilities;


    // Use this for initialization
    // Sets up the initial values of the panel
    public void InitTowerPanel(GUIManager mainGUI) {
        // The three star sprites come from Resources, so these paths must exist under a Resources
        // folder or the fields stay null.
        fullStar = Resources.Load<Sprite>("GUI/GUIGraphics/StarFull");
        emptyStar = Resources.Load<Sprite>("GUI/GUIGraphics/StarEmpty");
        barredStar = Resources.Load<Sprite>("GUI/GUIGraphics/NoStar");

        // All collections are created before the child scan because that scan adds to them
        // straight away.
        towerUpgrades = new Dictionary<string, RectTransform>();
        towerUpgradesSprites = new Dictionary<string, Image>();
        specialAbilities = new Dictionary<string, RectTransform>();
        specialAbilitiesLocks = new Dictionary<string, Image>();
        specialAbilitiesReload = new Dictionary<string, Image>();
        specialAbilitiesSprites = new Dictionary<string, Image>();
        damageStars = new List<Image>();
        rangeStars = new List<Image>();
        firerateStars = new List<Image>();
        allUpgradesButtons = new List<Animator>();

        // GUImain comes from the parent transform, so the panel must sit directly under the
        // GUIManager object.
        GUImain = transform.parent.GetComponent<GUIManager>();

        mainCamera = Camera.main;
        // GameObject.Find only returns active objects, so both GUICamera and MapManager must be
        // active and named exactly this when the panel is initialised.
        GUICamera = GameObject.Find("GUICamera").GetComponent<Camera>();
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
		// Searches from the hierarchy root, so the first CostsTooltip found anywhere under the
		// root is used; it is hidden straight away.
		cTtp = gameObject.transform.root.GetComponentInChildren<CostsTooltip>();
		cTtp.gameObject.SetActive(false);

        screenWidth = Screen.width;
        screenHeight = Screen.height;

        mainPanel = gameObject.GetComponent<RectTransform>();
        // sizeDelta[0] and [1] are the x and y components of the rect's size offset.
        towerPanelWidth = mainPanel.sizeDelta[0];
        towerPanelHeight = mainPanel.sizeDelta[1];

        // Get the links of the GUI's components
        foreach (RectTransform rT in gameObject.GetComponentsInChildren<RectTransform>()) {
            // This overload of GetComponentsInChildren includes the panel itself and only active
            // children, so every button must be active at init time to be registered.
            if (rT.tag == "TowersButton") {
                towerUpgrades.Add(rT.name, rT);
                // Copied into a loop-local variable so each button's listener captures its own
                // tower name rather than a shared one.
                string nameTower = rT.name;
                // Clicking an upgrade-to-tower button calls UpgradeToTower with the button's own
                // name as the target tower.
                towerUpgrades[rT.name].GetComponent<Button>().onClick.AddListener(delegate {
                    UpgradeToTower(nameTower);
                });
                towerUpgradesSprites.Add(rT.name, rT.GetComponent<Image>());
                rT.gameObject.SetActive(false);
                EventTrigger trigger = rT.gameObject.GetComponent<EventTrigger>();
                // Hover enter and exit go through the EventTrigger component on the same object,
                // so that component must already be present on every wired button.
                AddPointerEnterTrigger(trigger, OnPointerEnter, EventTriggerType.PointerEnter);
                AddEventTrigger(trigger, OnPointerExit, EventTriggerType.PointerExit);
            } else if (rT.tag == "abilityButton") {
                specialAbilities.Add(rT.name, rT);
                // Captured per button, so slot "3" always calls ClickSpecialSkill(3).
                int index = int.Parse(rT.name);
                rT.GetComponent<Button>().onClick.AddListener(delegate {
                    ClickSpecialSkill(index);
                });
                // add events to show the tool tip
				EventTrigger trigger = rT.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(trigger, OnPointerEnter, EventTriggerType.PointerEnter);
                AddEventTrigger(trigger, OnPointerExit, EventTriggerType.PointerExit);

                // Includes the slot's own Image as well as its children; only those named "Locked"
                // or "FillUp" are kept, and a second child with either name would throw on the
                // duplicate key.
                Image[] images = rT.GetComponentsInChildren<Image>();
                foreach (Image im in images) {
                    if (im.name == "Locked") {
                        specialAbilitiesLocks.Add(rT.name, im);
                    }
                    if (im.name == "FillUp") {
                        specialAbilitiesReload.Add(rT.name, im);
                        im.gameObject.SetActive(false);
                    }
                }
                // The slot's own Image is stored separately because its sprite and colour are
                // swapped per ability when the slots open.
                specialAbilitiesSprites.Add(rT.name, rT.GetComponent<Image>());
                // This reads abilitiesButton, so the "AbilitiesButton" object must come before
                // slot "5" in hierarchy order or the field is still null here.
                if (rT.name == "5") {
                    abilitiesButton.gameObject.SetActive(false);
                }
                rT.gameObject.SetActive(false);
            } else {
                switch (rT.name) {
                    // upgrade button
                    case "UpgradeButton":
                        upgradeArrow = rT;
                        EventTrigger trigger= upgradeArrow.gameObject.GetComponent<EventTrigger>();
                        // The arrow uses an EventTrigger PointerClick rather than a Button
                        // listener to reach EnlargeGUI.
                        AddEventTrigger(trigger, EnlargeGUI, EventTriggerType.PointerClick);
                        upgradeArrowSprite = rT.GetComponent<Image>().sprite;
                        upgradeArrowAnimator = rT.GetComponent<Animator>();
                        // Starts the arrow's Animator in its closed state.
                        rT.GetComponent<Animator>().SetBool("isClosed", true);
                        break;

                    // upgrade damage button
                    case "UpgradeDamage":
                        upgradeDamage = rT;
                        // Each attribute button passes a one-letter code ('D', 'R' or 'F') that
                        // UpgradeAttribute and UpgradeStars both switch on.
                        upgradeDamage.GetComponent<Button>().onClick.AddListener(delegate {
                            UpgradeAttribute('D');
                        });
                        // add events to show the tool tip
                        trigger = rT.gameObject.GetComponent<EventTrigger>();
                        AddPointerEnterTrigger(trigger, OnPointerEnter, EventTriggerType.PointerEnter);
                        AddEventTrigger(trigger, OnPointerExit, EventTriggerType.PointerExit);

                        // add stars
                        upgradeDamageSprite = rT.GetComponent<Image>();
                        allUpgradesButtons.Add(rT.GetComponent<Animator>());

                        // Images come back with rT's own Image first; the loop skips "Holder"
                        // images and the first remaining one, so for a button with its own Image
                        // plus five stars, cont 0 is the button and cont 1 to 5 fill the star
                        // list.
                        Image[] images = rT.GetComponentsInChildren<Image>();
                        int cont = 0;
                        foreach (Image im in images) {
                            if (im.name != "Holder") {
                                if (cont > 0) {
                                    damageStars.Add(im);
                                }
                                cont++;
                            }
                        }
                        // Attribute buttons start hidden and are shown later by SetObjects(true).
                        upgradeDamage.gameObject.SetActive(false);
                        break;

                    // upgrade range button
                    case "UpgradeRange":
                        upgradeRange = rT;
                        upgradeRange.GetComponent<Button>().onClick.AddListener(delegate {
                            UpgradeAttribute('R');
                        });
                        // add events to show the tool tip
                        trigger = rT.gameObject.GetComponent<EventTrigger>();
                        AddPointerEnterTrigger(trigger, OnPointerEnter, EventTriggerType.PointerEnter);
                        AddEventTrigger(trigger, OnPointerExit, EventTriggerType.PointerExit);

                        // add stars
                        upgradeRangeSprite = rT.GetComponent<Image>();
                        allUpgradesButtons.Add(rT.GetComponent<Animator>());

                        images = rT.GetComponentsInChildren<Image>();
                        cont = 0;
                        foreach (Image im in images) {
                            if (im.name != "Holder") {
                                if (cont > 0) {
                                    rangeStars.Add(im);
                                }
                                cont++;
                            }
                        }
                        upgradeRange.gameObject.SetActive(false);
                        break;
                    // upgrade fire rate button
                    case "UpgradeFireRate":
                        upgradeFirerate = rT;
                        upgradeFirerate.GetComponent<Button>().onClick.AddListener(delegate {
                            UpgradeAttribute('F');
                        });
                        // add events to show the tool tip
                        trigger = rT.gameObject.GetComponent<EventTrigger>();
                        AddPointerEnterTrigger(trigger, OnPointerEnter, EventTriggerType.PointerEnter);
                        AddEventTrigger(trigger, OnPointerExit, EventTriggerType.PointerExit);

                        // add stars
                        upgradeFirerateSprite = rT.GetComponent<Image>();
                        allUpgradesButtons.Add(rT.GetComponent<Animator>());

                        images = rT.GetComponentsInChildren<Image>();
                        cont = 0;
                        foreach (Image im in images) {
                            if (im.name != "Holder") {
                                if (cont > 0) {
                                    firerateStars.Add(im);
                                }
                                cont++;
                            }
                        }
                        upgradeFirerate.gameObject.SetActive(false);
                        break;
                    // hero panel
                    case "HeroTowerPanel":
                        heroPanel = rT;
                        heroPanelScript = rT.GetComponent<HeroTowerPanelGUI>();
                        // Passes ownerTower as it stands at init; SetTower has not yet been called
                        // for this panel by this point in the code.
                        heroPanelScript.InitHeroPanel(ownerTower, GUImain);
                        heroPanel.gameObject.SetActive(false);
                        break;

                    // settings button
                    case "SettingsButton":
                        settingsButton = rT;
                        settingsButton.gameObject.SetActive(false);

                        // add events to show the tool tip
                        trigger = rT.gameObject.GetComponent<EventTrigger>();
                        AddPointerEnterTrigger(trigger, OnPointerEnter, EventTriggerType.PointerEnter);
                        AddEventTrigger(trigger, OnPointerExit, EventTriggerType.PointerExit);
                        break;
                    // sell button                
                    case "SellButton":
                        sellButton = rT;
                        sellButton.gameObject.SetActive(false);
                        // The first click only reveals the Sell and Cancel buttons; the tower is
                        // sold by the "Sell" button below.
                        rT.GetComponent<Button>().onClick.AddListener(delegate {
                            StartSelling();
                        });
                        // add events to show the tool tip
                        trigger = rT.gameObject.GetComponent<EventTrigger>();
                        AddPointerEnterTrigger(trigger, OnPointerEnter, EventTriggerType.PointerEnter);
                        AddEventTrigger(trigger, OnPointerExit, EventTriggerType.PointerExit);
                        break;

                    case "Cancel":
                        cancelSell = rT;
                        cancelSell.gameObject.SetActive(false);
                        rT.GetComponent<Button>().onClick.AddListener(delegate {
                            CancelSelling();
                        });
                        // add events to show the tool tip
                        trigger = rT.gameObject.GetComponent<EventTrigger>();
                        AddPointerEnterTrigger(trigger, OnPointerEnter, EventTriggerType.PointerEnter);
                        AddEventTrigger(trigger, OnPointerExit, EventTriggerType.PointerExit);
                        break;
                    case "Sell":
                        confirmSell = rT;
                        confirmSell.gameObject.SetActive(false);
                        rT.GetComponent<Button>().onClick.AddListener(delegate {
                            ConfirmSelling();
                        });
                        // add events to show the tool tip
                        trigger = rT.gameObject.GetComponent<EventTrigger>();
                        AddPointerEnterTrigger(trigger, OnPointerEnter, EventTriggerType.PointerEnter);
                        AddEventTrigger(trigger, OnPointerExit, EventTriggerType.PointerExit);
                        break;
                    // info buttons                
                    case "Button1":
                        // Only the Button components are kept; their click listeners are added
                        // later per tower type in RefreshUpgradeButtons.
                        info1 = rT.GetComponent<Button>();
                        info1.gameObject.SetActive(false);
                        break;

                    case "Button2":
                        info2 = rT.GetComponent<Button>();
                        info2.gameObject.SetActive(false);
                        break;
                    case "Button3":
                        info3 = rT.GetComponent<Button>();
                        info3.gameObject.SetActive(false);
                        break;
                    
                // abilities button
                    case "AbilitiesButton":
                        abilitiesButton = rT;
                        // Toggles the ability slots open or closed.
                        abilitiesButton.GetComponent<Button>().onClick.AddListener(delegate {
                                SpecialAbilities();
                        });
                        abilitiesButtonSprite = rT.GetComponent<Image>().sprite;
                        // add events to show the tool tip
                        trigger = rT.gameObject.GetComponent<EventTrigger>();
                        AddPointerEnterTrigger(trigger, OnPointerEnter, EventTriggerType.PointerEnter);
                        AddEventTrigger(trigger, OnPointerExit, EventTriggerType.PointerExit);
                        break;

                        // hero button
                    case "HeroButton":
                        heroButton = rT;
                        heroButton.gameObject.SetActive(false);
                        heroButtonSprite = rT.GetComponent<Image>().sprite;
                        // add events to show the tool tip
                        trigger = rT.gameObject.GetComponent<EventTrigger>();
                        AddPointerEnterTrigger(trigger, OnPointerEnter, EventTriggerType.PointerEnter);
                        AddEventTrigger(trigger, OnPointerExit, EventTriggerType.PointerExit);
                        break;

                    case "HireButton":
                        hireButton = rT;
                        // Hiring goes through this panel so the sale confirmation is dismissed
                        // first.
                        hireButton.GetComponent<Button>().onClick.AddListener(delegate { HireHero(); });
                        hireButton.gameObject.SetActive(false);
                        break;

                    case "UnloadButton":
                        unloadButton = rT;
                        unloadButtonImage = rT.GetComponent<Image>();
                        // The unload click goes to UnloadHero, which only acts once enough waves
                        // have passed since the hero was loaded.
                        unloadButton.GetComponent<Button>().onClick.AddListener(delegate { UnloadHero(); });
                        break;
                }
            }
        }

        // disable the gui for now
        gameObject.SetActive(false);
    }

    // sets a tower as the owner of this panel and enables GUI
    public void SetTower(TowerManager tower) {
        // Set before EnlargeGUI runs, since EnlargeGUI reads ownerTower for stars and upgrade
        // buttons.
        ownerTower = tower;

        // Tooltip references are refreshed from GUIManager.GUIMain on every call and later used by
        // hover, exit and sell handlers.
        sTtp = GUIManager.GUIMain.sTtp;
		ttp = GUIManager.GUIMain.ttp;
        gameObject.SetActive(true);
        // EnlargeGUI overwrites this with 2 in the same call.
        state = 1;
        EnlargeGUI();
        if (ownerTower != null) {
            // Places the panel at once rather than waiting for the next Update; same conversion as
            // in Update.
            Vector3 pos = mainCamera.WorldToViewportPoint(ownerTower.towerCenter);
            RectTransform guiRect = GUImain.gameObject.GetComponent<RectTransform>();
            Vector3 convertedPos;
            // Maps viewport 0..1 onto a canvas centred on 0: with a 1920-wide canvas and pos.x
            // 0.75, x = 1440 - 960 = 480.
            convertedPos.x = guiRect.rect.width * pos.x - guiRect.rect.width / 2;
            convertedPos.y = guiRect.rect.height * pos.y - guiRect.rect.height / 2;
            convertedPos.z = 0;
            GUIPosition(convertedPos);
        }
    }

    // sets the main buttons of the panel
    public void SetObjects(bool val) {
        // Covers the always-visible buttons; the hero panel and ability slots are only hidden
        // here, never shown, because they open on their own buttons.
        heroButton.gameObject.SetActive(val);
        abilitiesButton.gameObject.SetActive(val);
        settingsButton.gameObject.SetActive(val);
        sellButton.gameObject.SetActive(val);
        upgradeFirerate.gameObject.SetActive(val);
        upgradeDamage.gameObject.SetActive(val);
        upgradeRange.gameObject.SetActive(val);
        // Showing every tower upgrade button is only temporary when val is true, since
        // RefreshUpgradeButtons then hides the ones the tower cannot become.
        foreach (RectTransform rT in towerUpgrades.Values) {
            rT.gameObject.SetActive(val);
        }
        if (!val) {
            heroPanel.gameObject.SetActive(val);
            foreach (RectTransform rT in specialAbilities.Values) {
                rT.gameObject.SetActive(false);
            }
            // Reset so the next abilities click reopens the slots instead of trying to close them.
            abilitiesOpen = false;
        }
    }

    // enlarges the panel and show all the buttons
    public void EnlargeGUI() {
        // Also reached from the arrow click and from SetTower and UpgradeToTower, so the click
        // sound plays in all of those paths.
        mainMapController.soundController.buttonClick.Play();
        upgradeArrow.gameObject.SetActive(false);
        SetObjects(true);
        // Runs after SetObjects(true) so that upgrade buttons the tower cannot take are hidden
        // again, and with opening true so the info buttons are rebuilt for this tower type.
        RefreshUpgradeButtons(true);


        UpgradeButtons();

        UpgradeStars('D');
        UpgradeStars('R');
        UpgradeStars('F');
        // The stats panel is opened for MapManager.selectedTower, not for ownerTower.
        GUIManager.GUIMain.towerStatsGUI.OpenPanel(mainMapController.selectedTower);
        // Setting state 2 enables hover tooltips and the full refresh in FixedUpdate.
        state = 2;


    }

    // opens the special skills panel
    public void SpecialAbilities() {
        mainMapController.soundController.buttonClick.Play();
        if (!abilitiesOpen) {
            // A fresh map each time the slots open, so slot numbers always match the current
            // tower's ability list.
            indexAbilities = new Dictionary<int, char>();
            abilitiesOpen = true;

            // Slots count from 1 to match the ability button names; a tower type with more
            // abilities than slots would fail on the dictionary lookup.
            int cont = 1;
            if (mainMapController.abilitiesPerTowerType.ContainsKey(mainMapController.selectedTower.towerName)) {
                foreach (char ab in mainMapController.abilitiesPerTowerType[mainMapController.selectedTower.towerName]) {
                    // A locked ability gets its lock icon and a clickable button; an owned one has
                    // the lock hidden and the button disabled so it cannot be bought twice.
                    if (!mainMapController.selectedTower.TowerHasAbility(ab)) {
                        specialAbilitiesLocks[cont.ToString()].gameObject.SetActive(true);
                        specialAbilitiesSprites[cont.ToString()].gameObject.GetComponent<Button>().enabled = true;
                    }
                    else {

                        specialAbilitiesLocks[cont.ToString()].gameObject.SetActive(false);
                        specialAbilitiesSprites[cont.ToString()].gameObject.GetComponent<Button>().enabled = false;
                    }


                    indexAbilities.Add(cont, ab);
                    // Bubble sprite path built from the ability's display name in
                    // MapManager.abilitiesNames plus the "Bubble" suffix.
                    specialAbilitiesSprites[cont.ToString()].sprite = Resources.Load<Sprite>("Buildings/SpecialAbilities/Bubbles/" + mainMapController.abilitiesNames[ab] + "Bubble");
                    specialAbilities[cont.ToString()].gameObject.SetActive(true);
                    // White when the ability is affordable outside the scouting phase, red
                    // otherwise; the red tint does not disable the button, so ClickSpecialSkill
                    // repeats the cost check.
                    if (mainMapController.CheckAbilityCost(ab) && !GUIManager.GUIMain.scoutingPhase) {
                        specialAbilitiesSprites[cont.ToString()].color = Color.white;
                    }
                    else {
                        specialAbilitiesSprites[cont.ToString()].color = Color.red;
                    }
                    cont++;
                }
            }
        }
        else {
            // The close branch hides every slot but leaves indexAbilities as it was.
            abilitiesOpen = false;
            foreach (RectTransform rT in specialAbilities.Values) {
                rT.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Recolours the visible slots using the same order and numbering as SpecialAbilities, so
    /// affordability stays current while the slots are open; called from FixedUpdate.
    /// </summary>
    public void RefreshAbilities() {
        int cont = 1;
        if (mainMapController.abilitiesPerTowerType.ContainsKey(mainMapController.selectedTower.towerName)) {
            foreach (char ab in mainMapController.abilitiesPerTowerType[mainMapController.selectedTower.towerName]) {
                if (mainMapController.CheckAbilityCost(ab) && !GUIManager.GUIMain.scoutingPhase) {
                    specialAbilitiesSprites[cont.ToString()].color = Color.white;
                }
                else {
                    specialAbilitiesSprites[cont.ToString()].color = Color.red;
                }
                cont++;
            }
        }
    }

    public void CloseSpecialAbilities() {

    }

    // shrinks the panel to only show the arrow
    public void ShrinkGUI() {
        // Hides the arrow as well, leaving nothing of the panel's buttons visible.
        upgradeArrow.gameObject.SetActive(false);
        info1.gameObject.SetActive(false);
        info2.gameObject.SetActive(false);
        info3.gameObject.SetActive(false);
        SetObjects(false);
        // State 0 stops the FixedUpdate refresh and makes OnPointerEnter ignore hovers.
        state = 0;
        GUIManager.GUIMain.towerStatsGUI.ClosePanel();
    }

    // opens the hero panel
    public void OpenHeroPanel() {
        mainMapController.soundController.buttonClick.Play();
        // The hero panel script receives ownerTower here, which may differ from the tower it was
        // given at init.
        heroPanel.gameObject.SetActive(true);
        heroPanelScript.OpenHeroPanel(ownerTower);
    }

    // modifies the grey levels of the upgrade buttons to indicate whose aren't available
    public void UpgradeButtons() {

        // damage upgrade button
        if (!mainMapController.CheckResourcesUpgrade('D') || GUIManager.GUIMain.scoutingPhase) {
            // Disabling the Button blocks clicks, but the separate EventTrigger still fires, so
            // the hover tooltip keeps working on a red button.
            upgradeDamage.GetComponent<Button>().enabled = false;
            // Red at 0.8 alpha marks an unaffordable or blocked upgrade; full white restores the
            // normal look.
            upgradeDamageSprite.color = new Color(0.8f, 0f, 0f, 0.8f);
        } else {
            upgradeDamage.GetComponent<Button>().enabled = true;
            upgradeDamageSprite.color = new Color(1f, 1f, 1f, 1f);
        }

        // range upgrade button
        if (!mainMapController.CheckResourcesUpgrade('R') || GUIManager.GUIMain.scoutingPhase) {
            upgradeRange.GetComponent<Button>().enabled = false;
            upgradeRangeSprite.color = new Color(0.8f, 0f, 0f, 0.8f);
        } else {
            upgradeRange.GetComponent<Button>().enabled = true;
            upgradeRangeSprite.color = new Color(1f, 1f, 1f, 1f);
        }

        // firerate upgrade button
        if (!mainMapController.CheckResourcesUpgrade('F') || GUIManager.GUIMain.scoutingPhase) {
            upgradeFirerate.GetComponent<Button>().enabled = false;
            upgradeFirerateSprite.color = new Color(0.8f, 0f, 0f, 0.8f);
        } else {
            upgradeFirerate.GetComponent<Button>().enabled = true;
            upgradeFirerateSprite.color = new Color(1f, 1f, 1f, 1f);
        }

    }

    public void TowerEncyclopedia(string name) {
        // name must be a key of MapManager.towerStats or the lookup throws.
        GUIManager.GUIMain.towerEnGUI.OpenTowerEncyclopediaPanel(mainMapController.towerStats[name]);
    }

    // refreshes the state of the upgrade buttons
    public void RefreshUpgradeButtons(bool opening) {
        // The list of tower names this tower can turn into; any upgrade button whose name is not
        // in it is hidden.
        List<string> possibleUpgrades = ownerTower.PossibleTowerUpgrades();
        if (opening) {
            // Info buttons are reset only when the panel opens; the periodic refresh passes false
            // and leaves them as they are.
            info1.gameObject.SetActive(false);
            info2.gameObject.SetActive(false);
            info3.gameObject.SetActive(false);
        }

        foreach (KeyValuePair<string, RectTransform> kvp in towerUpgrades) {
            if (possibleUpgrades.Contains(kvp.Key)) {
                kvp.Value.gameObject.SetActive(true);
                if (opening) {
                    // Listeners are cleared before re-adding so repeated openings, or several
                    // possible upgrades in one pass, leave each info button with a single
                    // listener.
                    info1.onClick.RemoveAllListeners();
                    info2.onClick.RemoveAllListeners();
                    info3.onClick.RemoveAllListeners();
                    // Chooses which info buttons appear by the current tower name: Guards Tower
                    // shows info1 and info3 (Crossbow, Composite Bow), Crossbow shows info1 and
                    // info3 (Repeating Crossbow, Sniper), Composite Bow shows only info2
                    // (Rangers), and any other tower shows none.
                    switch (ownerTower.towerName) {
                        case "Guards Tower":
                            info1.gameObject.SetActive(true);
                            info1.onClick.AddListener(delegate {
                                TowerEncyclopedia("Crossbow");
                            });
                            info3.gameObject.SetActive(true);
                            info3.onClick.AddListener(delegate {
                                TowerEncyclopedia("Composite Bow");
                            });
                            info2.gameObject.SetActive(false);
                            break;
                        case "Crossbow":
                            info1.gameObject.SetActive(true);
                            info1.onClick.AddListener(delegate {
                                TowerEncyclopedia("Repeating Crossbow");
                            });
                            info3.gameObject.SetActive(true);
                            info3.onClick.AddListener(delegate {
                                TowerEncyclopedia("Sniper");
                            });
                            info2.gameObject.SetActive(false);
                            break;
                        case "Composite Bow":
                            info1.gameObject.SetActive(false);
                            info3.gameObject.SetActive(false);
                            info2.gameObject.SetActive(true);
                            info2.onClick.AddListener(delegate {
                                TowerEncyclopedia("Rangers");
                            });

                            break;
                        default:
                            info1.gameObject.SetActive(false);
                            info2.gameObject.SetActive(false);
                            info3.gameObject.SetActive(false);
                            break;
                    }
                }

                // The button is clickable and white only when the tower can afford the target
                // tower's stats and scouting is not running; otherwise it is red and disabled.
                if (ownerTower.CheckUpgradeToTower(mainMapController.towerStats[kvp.Key]) && !GUIManager.GUIMain.scoutingPhase) {
                    towerUpgradesSprites[kvp.Key].color = new Color(1f, 1f, 1f, 1f);
                    towerUpgrades[kvp.Key].GetComponent<Button>().enabled = true;
                } else {
                    towerUpgradesSprites[kvp.Key].color = new Color(0.8f, 0f, 0f, 0.8f);
                    towerUpgrades[kvp.Key].GetComponent<Button>().enabled = false;
                }
            } else {
                kvp.Value.gameObject.SetActive(false);
            }
        }
    }

    // refreshes the state of the stars of a given attribute
    public void UpgradeStars(char cat) {
        // Fills five star slots: below the current level full, from current up to the maximum
        // empty, the rest barred; e.g. current 2 and max 4 gives full, full, empty, empty, barred.
        switch (cat) {
            // damage stars
            case 'D':
                // The same three-way rule repeats for range and fire rate with their own level
                // fields and star lists.
                int currLevel = ownerTower.damageUpgradeLevel;
                int maxLevel = ownerTower.maxDamageUpgradeLevel;
                for (int i = 0; i < 5; i++) {
                    if (i < currLevel) {
                        damageStars[i].sprite = fullStar;
                    } else if (i >= currLevel && i < maxLevel) {
                        damageStars[i].sprite = emptyStar;
                    } else {
                        damageStars[i].sprite = barredStar;
                    }
                }

                break;
            // range stars
            case 'R':
                currLevel = ownerTower.rangeUpgradeLevel;
                maxLevel = ownerTower.maxRangeUpgradeLevel;
                for (int i = 0; i < 5; i++) {
                    if (i < currLevel) {
                        rangeStars[i].sprite = fullStar;
                    } else if (i >= currLevel && i < maxLevel) {
                        rangeStars[i].sprite = emptyStar;
                    } else {
                        rangeStars[i].sprite = barredStar;
                    }
                }
                break;
            // firerate stars
            case 'F':
                currLevel = ownerTower.firerateUpgradeLevel;
                maxLevel = ownerTower.maxFirerateUpgradeLevel;
                for (int i = 0; i < 5; i++) {
                    if (i < currLevel) {
                        firerateStars[i].sprite = fullStar;
                    } else if (i >= currLevel && i < maxLevel) {
                        firerateStars[i].sprite = emptyStar;
                    } else {
                        firerateStars[i].sprite = barredStar;
                    }
                }
                break;
        }
    }

	/// <summary>
	/// Matches the UnityAction&lt;BaseEventData&gt; signature passed to AddPointerEnterTrigger; the
	/// hover handling runs in the overload below that also receives the hovered object.
	/// </summary>
	private void OnPointerEnter(BaseEventData dataObject) {

    }

	/// <summary>
	/// Works out what to show from the hovered object's tag and name; nothing happens unless the
	/// panel is enlarged (state 2).
	/// </summary>
	private void OnPointerEnter(BaseEventData dataObject, GameObject hovered) {
		if (state == 2)
        {
			// Tower upgrade buttons use the tower tooltip keyed by the target tower's name.
			if(hovered.tag == "TowersButton"){
				Tttp = GUIManager.GUIMain.Tttp;
                Tttp.SetTooltip(hovered.name, true);
			}
			else {
				// Attribute previews only appear while a further level exists, so a maxed
				// attribute shows no cost tooltip or temporary stat.
				if(hovered.name == "UpgradeDamage" && ownerTower.damageUpgradeLevel < ownerTower.maxDamageUpgradeLevel){
	                GUIManager.GUIMain.towerStatsGUI.UpdateTempDamage(ownerTower);
	                cTtp.SetTooltip("UpgradeDamage", false);
	            }
				if(hovered.name == "UpgradeRange" && ownerTower.rangeUpgradeLevel < ownerTower.maxRangeUpgradeLevel){
	                GUIManager.GUIMain.towerStatsGUI.UpdateTempRange(ownerTower);
					// Previews the next range: base sprite radius × range × (1 + all range
					// modifiers + upgrades[current level]); with modifiers at 0 and
					// upgrades[level] 0.1 the preview is 1.1 × radius × range. The level guard
					// keeps the upgrades index in range.
					ownerTower.PreviewRange(ownerTower.baseRangeAreaSpriteRadius * ownerTower.range * 
	                    (1 + ownerTower.upgradeRangeMod + ownerTower.upgrades[ownerTower.rangeUpgradeLevel] + ownerTower.rangeTempMod + ownerTower.rangeMod + ownerTower.heroRangeMod));
	                cTtp.SetTooltip("UpgradeRange", false);
	            }
				if(hovered.name == "UpgradeFireRate" && ownerTower.firerateUpgradeLevel < ownerTower.maxFirerateUpgradeLevel){
	                GUIManager.GUIMain.towerStatsGUI.UpdateTempFireRate(ownerTower);
	                cTtp.SetTooltip("UpgradeFireRate", false);
	            }
				if(hovered.name == "SettingsButton") {
					ttp.SetTooltip("Tower Settings Panel");
				}
				if(hovered.name == "SellButton") {
	                // The sale tooltip shows the tower name and the value returned by
	                // SellTowerValue.
	                cTtp.SaleTooltip(ownerTower.towerName, ownerTower.SellTowerValue());
				}
				if(hovered.name == "HeroButton"){
					ttp.SetTooltip("Hero Panel");
				}
				if(hovered.name == "Sell"){
					ttp.SetTooltip("Sell Tower");
				}
				if(hovered.name == "Cancel"){
					ttp.SetTooltip("Cancel Selling");
				}
	            if (hovered.tag == "mainAbilityButton") {
	                ttp.SetTooltip("Tower Abilities Panel");
	            }
	            if (hovered.tag == "abilityButton") {
	                // Slot names are numbers, so this maps the hovered slot back to its ability
	                // code; indexAbilities is filled when the slots open, and slots are only
	                // visible after that.
	                sTtp.SetTooltip(indexAbilities[int.Parse(hovered.name)]);
	            }
			}
		}
	}

    // Function to when the mouse stops hovering the button which calls the tooltip
	private void OnPointerExit() {
        // Clears every preview and tooltip whichever button was left, since exit handlers do not
        // know which one was hovered.
        GUIManager.GUIMain.towerStatsGUI.ClearTempUpdateDamage();
        GUIManager.GUIMain.towerStatsGUI.ClearTempUpdateRange();
        GUIManager.GUIMain.towerStatsGUI.ClearTempUpdateFireRate();
        if (cTtp != null)
        {
            cTtp.HideTooltip();
        }
        if (ttp != null)
        {
            ttp.HideTooltip();
        }
		// Each tooltip is null-checked because some, such as Tttp, are only assigned on first use.
		if(Tttp != null){
			Tttp.HideTooltip();
		}
        if (sTtp != null) {
            sTtp.HideTooltip();
        }
		// Also removes any range preview left by hovering the range button.
		ownerTower.HidePreviewRange();
	}


    // Use this for initialization
    void Start() {

    }

    // upgrades the tower to a given target
    public void UpgradeToTower(string name) {
        mainMapController.soundController.buttonClick.Play();
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
        // The tower change itself is done by MapManager; the panel then refreshes for the result.
        mainMapController.UpgradeTower(name);
        // Tttp was set when this button was hovered, which happens before any click on it.
        Tttp.HideTooltip();

        // With the slots open, calling SpecialAbilities takes its close branch, so slots from the
        // previous tower type are hidden.
        if (abilitiesOpen) {
            SpecialAbilities();
        }
        // Rebuilds buttons, info links, stars and stats for the tower as it is after the upgrade.
        EnlargeGUI();
        UpgradeButtons();

    }

    // hires a hero from the panel
    public void HireHero() {
        mainMapController.soundController.buttonClick.Play();
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
        // Hiring itself is left to the hero panel script.
        heroPanelScript.HireHero();
    }

    // unloads a hero from the panel
    public void UnloadHero() {
        // then we know we have a hero:
        if (mainMapController.selectedTower.towerHero != null) {
            confirmSell.gameObject.SetActive(false);
            cancelSell.gameObject.SetActive(false);
            // A hero can leave only after enough waves since loading: loaded in wave 3 with
            // wavesBetweenMovingFromTower 2, unloading works from wave 5; earlier clicks do
            // nothing.
            if (mainMapController.enemiesController.currWave - mainMapController.selectedTower.towerHero.roundOfLoading >= mainMapController.selectedTower.towerHero.wavesBetweenMovingFromTower) {
                mainMapController.selectedTower.RemoveHeroFromTower();
                heroPanelScript.DismissHero();
            }
        }
    }

    // Upgrades an attribute of the selected tower
    public void UpgradeAttribute(char C) {
        // Each branch applies the upgrade, refreshes stats and stars, and then either keeps the
        // preview on the next level or clears it when the maximum is reached.
        mainMapController.soundController.buttonClick.Play();
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
        switch (C) {
            case 'D':
                ownerTower.upgradeDamage();
                GUIManager.GUIMain.towerStatsGUI.UpdateDamage(ownerTower);
                UpgradeStars(C);
                // Drops the temporary cost display that was shown while hovering.
                GUIManager.GUIMain.lowerGUI.CleanTempCosts();

                // The pointer is usually still on the button, so the tooltip and temporary stat
                // are moved on to the next level rather than hidden.
                if(ownerTower.damageUpgradeLevel < ownerTower.maxDamageUpgradeLevel)
                {
                    cTtp.UpdateTooltip("UpgradeDamage");
                    GUIManager.GUIMain.towerStatsGUI.UpdateTempDamage(ownerTower);
                }
                else
                {
                    cTtp.HideTooltip();
                    GUIManager.GUIMain.towerStatsGUI.ClearTempUpdateDamage();
                }
                
                break;
            case 'R':
                ownerTower.upgradeRange();
                GUIManager.GUIMain.towerStatsGUI.UpdateRange(ownerTower);
                UpgradeStars(C);
                GUIManager.GUIMain.lowerGUI.CleanTempCosts();

                if(ownerTower.rangeUpgradeLevel < ownerTower.maxRangeUpgradeLevel)
                {
                    cTtp.UpdateTooltip("UpgradeRange");
                    GUIManager.GUIMain.towerStatsGUI.UpdateTempRange(ownerTower);
                    // Recomputed after the upgrade, so upgrades is indexed at the new level; the
                    // level check above keeps that index in range.
                    ownerTower.PreviewRange(ownerTower.baseRangeAreaSpriteRadius * ownerTower.range * (1 + ownerTower.upgradeRangeMod + ownerTower.upgrades[ownerTower.rangeUpgradeLevel] + ownerTower.rangeTempMod + ownerTower.rangeMod + ownerTower.heroRangeMod));
                }
                else
                {
                    cTtp.HideTooltip();
                    GUIManager.GUIMain.towerStatsGUI.ClearTempUpdateRange();
                    ownerTower.HidePreviewRange();
                }
                
                break;
            case 'F':
                ownerTower.upgradeFireRate();
                GUIManager.GUIMain.towerStatsGUI.UpdateFireRate(ownerTower);
                UpgradeStars(C);

                if(ownerTower.firerateUpgradeLevel < ownerTower.maxFirerateUpgradeLevel)
                {
                    cTtp.UpdateTooltip("UpgradeFireRate");
                    GUIManager.GUIMain.towerStatsGUI.UpdateTempFireRate(ownerTower);
                }
                else
                {
                    cTtp.HideTooltip();
                    GUIManager.GUIMain.towerStatsGUI.ClearTempUpdateFireRate();
                }
                
                break;
        }
        // Re-checks all three buttons because the upgrade just spent resources.
        UpgradeButtons();
    }

    // starts the process to sell the tower
    public void StartSelling() {
        // Shows the confirm and cancel pair; selling only happens on the confirm click.
        confirmSell.gameObject.SetActive(true);
        cancelSell.gameObject.SetActive(true);
    }

    // aborts the process to sell the ower
    public void CancelSelling() {
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
    }

    // Sells the tower
    public void ConfirmSelling() {
		// ttp must already be set by SetTower, which is how the panel becomes visible.
		ttp.HideTooltip();
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
        ownerTower.SellTower();
        // Shrinks the panel since the tower it describes has been sold.
        ShrinkGUI();
    }

    // Update is called once per frame
    void Update() {
        // if the tower exists
        if (ownerTower != null) {
            // Runs every frame so the panel follows the tower as the main camera moves; same
            // conversion as in SetTower.
            Vector3 pos = mainCamera.WorldToViewportPoint(ownerTower.towerCenter);
            RectTransform guiRect = GUImain.gameObject.GetComponent<RectTransform>();
            Vector3 convertedPos;
            convertedPos.x = guiRect.rect.width * pos.x - guiRect.rect.width / 2;
            convertedPos.y = guiRect.rect.height * pos.y - guiRect.rect.height / 2;
            convertedPos.z = 0;
            GUIPosition(convertedPos);
        }
    }

    // Update the state of the buttons and refreshes the upgrade buttons
    void FixedUpdate() {
        // Runs on the fixed timestep while the panel is open, so tints follow resource and
        // scouting changes without any clicks.
        if (state != 0) {
            UpgradeButtons();
            if (state == 2) {
                // Passes false so the info buttons and their listeners are not rebuilt on each
                // step.
                RefreshUpgradeButtons(false);
                if (abilitiesOpen) {
                    RefreshAbilities();
                }
            }
        }
    }

    // activates a special ability
    public void ClickSpecialSkill(int abIndex) {
        mainMapController.soundController.buttonClick.Play();
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
        // Slot number to ability code, using the map built when the slots last opened.
        char ab = indexAbilities[abIndex];
        // Re-checks the cost because a red slot still has its Button enabled; if it fails, only
        // the sound and the sale-confirm closing have happened.
        if (mainMapController.CheckAbilityCost(ab)) {
            // The ability is added at the level stored in MapManager.abilitiesLevels.
            mainMapController.selectedTower.AddSpecialAbility(ab, mainMapController.abilitiesLevels[ab]);
            specialAbilitiesLocks[abIndex.ToString()].gameObject.SetActive(false);
            // Disabled after purchase so the same ability cannot be bought again while the slots
            // stay open.
            specialAbilitiesSprites[abIndex.ToString()].gameObject.GetComponent<Button>().enabled = false;
            sTtp.UpdateTooltip(ab);
            GUIManager.GUIMain.towerStatsGUI.UpdateAbilities();
            GUIManager.GUIMain.lowerGUI.CleanTempCosts();
        }

    }

    /// <summary>
    /// Only plays the sound and closes the sale confirmation; nothing in this class wires it to the
    /// settings button.
    /// </summary>
    public void OpenTowerSettings() {
        mainMapController.soundController.buttonClick.Play();
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
    }

    public void OpenSkillsPanel() {

    }


    // repositionates the GUI over a given position, more tight to d=the average resolutino used
    public void GUIPosition(Vector3 pos) {
            // Shifts the centred canvas point by fixed offsets plus GUIManager's towerPanelX and
            // towerPanelY, keeping the current z.
            mainPanel.localPosition = new Vector3(pos.x - 38 + GUImain.towerPanelX, (pos.y + 138) - GUImain.towerPanelY, mainPanel.localPosition.z);
    }

    /// <summary>
    /// Adapts an action that takes event data into an EventTrigger entry for the given event type
    /// and appends it to the trigger's delegates list.
    /// </summary>
    void AddEventTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType) {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => action.Invoke(eventData));
        EventTrigger.Entry entry = new EventTrigger.Entry {
            callback = trigger,
            eventID = triggerType
        };
        evTrig.delegates.Add(entry);
    }

    /// <summary>
    /// Registers a PointerEnter entry that calls the two-argument OnPointerEnter with the object
    /// owning this EventTrigger, so every button reports itself as the hovered object.
    /// </summary>
    void AddPointerEnterTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType) {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        AddEventTrigger(evTrig,
			(d) => {OnPointerEnter(d, evTrig.gameObject);}, EventTriggerType.PointerEnter);
        EventTrigger.Entry entry = new EventTrigger.Entry {
            callback = trigger,
            eventID = triggerType
        };
        evTrig.delegates.Add(entry);
    }

    /// <summary>
    /// Variant for actions with no parameters, such as OnPointerExit and EnlargeGUI; the event data
    /// is discarded.
    /// </summary>
    void AddEventTrigger(EventTrigger evTrig, UnityAction action, EventTriggerType triggerType) {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => action.Invoke());
        EventTrigger.Entry entry = new EventTrigger.Entry {
            callback = trigger,
            eventID = triggerType
        };
        evTrig.delegates.Add(entry);
    }
}
