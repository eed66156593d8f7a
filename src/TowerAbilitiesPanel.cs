/*
 * Drives a radial panel of up to five ability bubbles for the selected tower. Start must run
 * first: it walks the child hierarchy once, binds slice images Ab1–Ab5 and buttons s1–s5 into
 * string-keyed dictionaries, and hooks up clicks and hover triggers. OpenPanel maps each slot to
 * an ability character from the map manager's per-tower-type list, sets its lock, tint and sprite,
 * and starts the open animation. While the panel is open, Update re-tints slots every frame, and
 * ClickOnAbility buys the ability behind a slot. Every slot lookup uses the keys s1 to s5, so
 * those object names in the hierarchy matter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TowerAbilitiesPanel : MonoBehaviour {

    /// <summary>
    /// Stored by OpenPanel; the lock checks, purchases and per-frame refresh below all go through
    /// mainMapController.selectedTower, not this field.
    /// </summary>
    TowerManager selectedTower;
    /// <summary>
    /// Fetched from GUIManager.GUIMain on every OpenPanel, so it is null until the first open;
    /// Update and ClickOnAbility depend on it.
    /// </summary>
    MapManager mainMapController;
    /// <summary>
    /// Slot count passed to OpenPanel. Update reads indexAbilities for s1 up to s{numberAbilities},
    /// so the tower type's ability list must supply at least this many characters or the lookup
    /// throws.
    /// </summary>
    int numberAbilities;

    /// <summary>
    /// Start replaces any inspector value with this object's own Animator; its bools open3 and
    /// openAbilities drive the panel's layout and visibility.
    /// </summary>
    public Animator mainPanelAnimator;

    /// <summary>
    /// Gates the per-frame refresh in Update; OpenPanel sets it and both close methods clear it.
    /// </summary>
    public bool abilitiesOpen;
    public bool openingFinished;
    public bool openingDone;

    //Botones de habilidades especiales
    Image slice1;
    Button skill1;
    Animator animS1;

    Image slice2;
    Button skill2;
    Animator animS2;

    Image slice3;
    Button skill3;
    Animator animS3;

    Image slice4;
    Button skill4;
    Animator animS4;

    Image slice5;
    Button skill5;
    Animator animS5;

    /// <summary>
    /// The slot dictionaries are keyed by button name s1–s5 and filled once in Start: Locked
    /// children go to specialAbilitiesLocks, FillUp children to specialAbilitiesReload, and each
    /// button's own Image to specialAbilitiesSprites.
    /// </summary>
    Dictionary<string, Image> specialAbilitiesLocks;
    Dictionary<string, Animator> specialAbilitiesAnimators;
    Dictionary<string, Image> specialAbilitiesReload;
    Dictionary<string, Image> specialAbilitiesSprites;
    /// <summary>
    /// Maps slot name to ability character and is rebuilt on each OpenPanel in list order; for
    /// example, a list of three characters fills s1, s2 and s3.
    /// </summary>
    Dictionary<string, char> indexAbilities;
    Dictionary<string, bool> activeAbilities;

    /// <summary>
    /// Creates the dictionaries (indexAbilities is left to OpenPanel) and binds every named child,
    /// so it must run before any OpenPanel, click or hover.
    /// </summary>
    void Start() {
        specialAbilitiesLocks = new Dictionary<string, Image>();
        specialAbilitiesReload = new Dictionary<string, Image>();
        specialAbilitiesSprites = new Dictionary<string, Image>();
        specialAbilitiesAnimators = new Dictionary<string, Animator>();
        activeAbilities = new Dictionary<string, bool>();

        // The default overload returns only active objects, so a slot that is inactive at startup
        // is never bound, and later lookups for it throw.
        RectTransform[] rects = gameObject.GetComponentsInChildren<RectTransform>();
        mainPanelAnimator = GetComponent<Animator>();

        foreach (RectTransform r in rects) {

            // Dispatch is by exact GameObject name and unmatched children are ignored; a second
            // object with one of the s names would make the Add calls below throw on a duplicate
            // key.
            switch (r.name) {
                case ("Ab1"):
                    slice1 = r.GetComponent<Image>();
                    break;

                case ("Ab2"):
                    slice2 = r.GetComponent<Image>();
                    break;

                case ("Ab3"):
                    slice3 = r.GetComponent<Image>();
                    break;

                case ("Ab4"):
                    slice4 = r.GetComponent<Image>();
                    break;

                case ("Ab5"):
                    slice5 = r.GetComponent<Image>();
                    break;

                case ("s1"):
                    skill1 = r.GetComponent<Button>();
                    // The lambda captures the slot name so the shared ClickOnAbility knows which
                    // slot was pressed.
                    skill1.onClick.AddListener(()=>ClickOnAbility("s1"));
                    animS1 = r.GetComponent<Animator>();
                    specialAbilitiesAnimators.Add("s1", animS1);

                    // The button object must carry an EventTrigger, because the helpers below
                    // append entries to it.
                    EventTrigger trigger1 = r.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigger1, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(trigger1, OnPointerExit, EventTriggerType.PointerExit);

                    // Children are matched by name. If a button has no Locked child, its key is
                    // missing from specialAbilitiesLocks, and OpenPanel's lookup for that slot
                    // then throws.
                    Image[] ims1 = r.GetComponentsInChildren<Image>();
                    foreach (Image im1 in ims1) {
                        if (im1.name == "Locked") {
                            specialAbilitiesLocks.Add(r.name, im1);
                        }
                        if (im1.name == "FillUp") {
                            specialAbilitiesReload.Add(r.name, im1);
                            // For s1 the reload image stays active with an empty fill, while s2–s5
                            // deactivate theirs.
                            im1.fillAmount = 0f;
                        }
                    }
                    // OpenPanel swaps the sprite on this Image and Update tints it.
                    specialAbilitiesSprites.Add(r.name, r.GetComponent<Image>());
                    break;

                case ("s2"):
                    skill2 = r.GetComponent<Button>();
                    skill2.onClick.AddListener(()=>ClickOnAbility("s2"));
                    animS2 = r.GetComponent<Animator>();
                    specialAbilitiesAnimators.Add("s2", animS2);

                    EventTrigger trigger2 = r.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigger2, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(trigger2, OnPointerExit, EventTriggerType.PointerExit);

                    Image[] ims2 = r.GetComponentsInChildren<Image>();
                    foreach (Image im2 in ims2) {
                        if (im2.name == "Locked") {
                            specialAbilitiesLocks.Add(r.name, im2);
                        }
                        if (im2.name == "FillUp") {
                            specialAbilitiesReload.Add(r.name, im2);
                            im2.gameObject.SetActive(false);
                        }
                    }
                    specialAbilitiesSprites.Add(r.name, r.GetComponent<Image>());
                    break;

                case ("s3"):
                    skill3 = r.GetComponent<Button>();
                    skill3.onClick.AddListener(()=>ClickOnAbility("s3"));
                    animS3 = r.GetComponent<Animator>();
                    specialAbilitiesAnimators.Add("s3", animS3);

                    EventTrigger trigger3 = r.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigger3, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(trigger3, OnPointerExit, EventTriggerType.PointerExit);

                    Image[] ims3 = r.GetComponentsInChildren<Image>();
                    foreach (Image im3 in ims3) {
                        if (im3.name == "Locked") {
                            specialAbilitiesLocks.Add(r.name, im3);
                        }
                        if (im3.name == "FillUp") {
                            specialAbilitiesReload.Add(r.name, im3);
                            im3.gameObject.SetActive(false);
                        }
                    }
                    specialAbilitiesSprites.Add(r.name, r.GetComponent<Image>());
                    break;

                case ("s4"):
                    skill4 = r.GetComponent<Button>();
                    skill4.onClick.AddListener(()=>ClickOnAbility("s4"));
                    animS4 = r.GetComponent<Animator>();
                    specialAbilitiesAnimators.Add("s4", animS4);

                    EventTrigger trigger4 = r.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigger4, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(trigger4, OnPointerExit, EventTriggerType.PointerExit);

                    Image[] ims4 = r.GetComponentsInChildren<Image>();
                    foreach (Image im4 in ims4) {
                        if (im4.name == "Locked") {
                            specialAbilitiesLocks.Add(r.name, im4);
                        }
                        if (im4.name == "FillUp") {
                            specialAbilitiesReload.Add(r.name, im4);
                            im4.gameObject.SetActive(false);
                        }
                    }
                    specialAbilitiesSprites.Add(r.name, r.GetComponent<Image>());
                    break;

                case ("s5"):
                    skill5 = r.GetComponent<Button>();
                    skill5.onClick.AddListener(()=>ClickOnAbility("s5"));
                    animS5 = r.GetComponent<Animator>();
                    specialAbilitiesAnimators.Add("s5", animS5);

                    EventTrigger trigger5 = r.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigger5, OnPointerEnter, EventTriggerType.PointerEnter);
                    AddEventTrigger(trigger5, OnPointerExit, EventTriggerType.PointerExit);

                    Image[] ims5 = r.GetComponentsInChildren<Image>();
                    foreach (Image im5 in ims5) {
                        if (im5.name == "Locked") {
                            specialAbilitiesLocks.Add(r.name, im5);
                        }
                        if (im5.name == "FillUp") {
                            specialAbilitiesReload.Add(r.name, im5);
                            im5.gameObject.SetActive(false);
                        }
                    }
                    specialAbilitiesSprites.Add(r.name, r.GetComponent<Image>());
                    break;
            }
        }
    }

    // Funcion para abrir el panel
    public void OpenPanel(TowerManager tower, int num) {



        // Referencias y valores numericos iniciales
        selectedTower = tower;
        mainMapController = GUIManager.GUIMain.mainMapController;
        numberAbilities = num;
        // A fresh map on each open, so the Add calls below cannot collide with a previous tower's
        // slots.
        indexAbilities = new Dictionary<string, char> ();

        // Variables temporales y auxiliares
        int i = 1;

        // Activamos la animacion de aparicion del panel
        if (num == 5) {
            // open3 is cleared only for exactly five abilities and set for any other count, which
            // selects the animator's layout.
            mainPanelAnimator.SetBool("open3", false);
        } else {
        mainPanelAnimator.SetBool("open3", true);

        }
        mainPanelAnimator.SetBool("openAbilities", true);
        abilitiesOpen = true;

        // Cargamos cada una de las habilidades en su sitio
        if (mainMapController.abilitiesPerTowerType.ContainsKey(tower.towerName)) {
            // Each character in the tower type's list takes the next slot, counting i from 1, so
            // the list may hold at most five entries. If the tower name is not a key, no slot is
            // filled, but the panel still opens.
            foreach(char a in mainMapController.abilitiesPerTowerType[tower.towerName]) {

                // Primero ponemos la habilidad como desbloqueada o no
                if (!mainMapController.selectedTower.TowerHasAbility(a)) {
                    // Not owned: show the lock, keep the button clickable and tint the matching
                    // slice white.
                    specialAbilitiesLocks["s" + i.ToString()].gameObject.SetActive(true);
                    specialAbilitiesSprites["s"+i.ToString()].gameObject.GetComponent<Button>().enabled = true;
                    activeAbilities["s" + i.ToString()] = false;
                    switch("s"+i.ToString()) {
                        case ("s1") :
                            slice1.color = Color.white;
                            break;
                        case ("s2") :
                            slice2.color = Color.white;
                            break;
                        case ("s3") :
                            slice3.color = Color.white;
                            break;
                        case ("s4") :
                            slice4.color = Color.white;
                            break;
                        case ("s5") :
                            slice5.color = Color.white;
                            break;
                    }
                } else {
                    // Owned: hide the lock, disable the Button so its onClick no longer fires, and
                    // tint the slice pale green (0.8, 1, 0.8).
                    specialAbilitiesLocks["s" + i.ToString()].gameObject.SetActive(false);
                    specialAbilitiesSprites["s"+i.ToString()].gameObject.GetComponent<Button>().enabled = false;
                    activeAbilities["s" + i.ToString()] = true;
                    switch("s"+i.ToString()) {
                        case ("s1") :
                            slice1.color = new Color (0.8f, 1f, 0.8f);
                            break;
                        case ("s2") :
                            slice2.color = new Color (0.8f, 1f, 0.8f);
                            break;
                        case ("s3") :
                            slice3.color = new Color (0.8f, 1f, 0.8f);
                            break;
                        case ("s4") :
                            slice4.color = new Color (0.8f, 1f, 0.8f);
                            break;
                        case ("s5") :
                            slice5.color = new Color (0.8f, 1f, 0.8f);
                            break;
                    }
                }

                // Luego activamos el sprite correspondiente
                indexAbilities.Add("s"+i.ToString(), a);
                // The sprite path is built from the ability's display name; for example, the name
                // Fire loads Buildings/SpecialAbilities/Bubbles/FireBubble from a Resources
                // folder, and a missing asset gives a null sprite.
                specialAbilitiesSprites["s"+i.ToString()].sprite = Resources.Load<Sprite>("Buildings/SpecialAbilities/Bubbles/" + mainMapController.abilitiesNames[a] + "Bubble");
                specialAbilitiesSprites["s"+i.ToString()].gameObject.SetActive (true);
                // Same affordability rule as Update and ClickOnAbility: white when payable outside
                // the scouting phase, red otherwise.
                if (mainMapController.CheckAbilityCost(a) && !GUIManager.GUIMain.scoutingPhase) {
                    specialAbilitiesSprites["s"+i.ToString()].color = Color.white;
                } else {
                    specialAbilitiesSprites["s"+i.ToString()].color = Color.red;
                }
                i++;
            }
        }
    }

        // Funcion para cerrar el panel de habilidades
    public void CloseFromButton() {
        // CloseFromButton and ClosePanel do the same thing: they hide the panel through the
        // animator and stop Update's refresh, leaving slot state untouched until the next
        // OpenPanel.
        mainPanelAnimator.SetBool("openAbilities", false);
        abilitiesOpen = false;
    }

    // Funcion para cerrar el panel
    public void ClosePanel() {

        // Activamos la animacion de cierre del panel
        mainPanelAnimator.SetBool("openAbilities", false);
        abilitiesOpen = false;
    }

    public void RefreshPanel() {

    }

    /// <summary>
    /// Called from each button's onClick with its slot name, and reads that slot's ability
    /// character from the map built by OpenPanel.
    /// </summary>
    public void ClickOnAbility (string ability) {
        // The click sound plays even when the purchase is refused.
        mainMapController.soundController.buttonClick.Play();
        char a = indexAbilities[ability];
        // Nothing happens on a click the player cannot afford, nor during scouting: the bubble is
        // shown red then.
        if (mainMapController.CheckAbilityCost (a) && !GUIManager.GUIMain.scoutingPhase) {

            // Una vez que pagamos la habilidad, la añadimos a ese mapa de habilidades especiales de la torre que se esté mostrando
            mainMapController.selectedTower.AddSpecialAbility (a, mainMapController.abilitiesLevels[a]);

            // Y actualizamos el resto de la informacion que muestra la UI
            specialAbilitiesLocks[ability].gameObject.SetActive(false);
            // Disabling the Button stops further clicks on this slot; OpenPanel re-enables it only
            // for abilities the tower does not own.
            specialAbilitiesSprites[ability].gameObject.GetComponent<Button>().enabled = false;
            // The tooltip, tower stats and temporary costs are refreshed after AddSpecialAbility,
            // so they reflect the new ability.
            GUIManager.GUIMain.sTtp.UpdateTooltip (a);
            GUIManager.GUIMain.towerStatsGUI.UpdateAbilities();
            GUIManager.GUIMain.lowerGUI.CleanTempCosts ();
            switch (ability) {
                case ("s1"):
                    // The disabled bool is the same state Update keeps setting every frame for
                    // owned abilities.
                    specialAbilitiesAnimators["s1"].SetBool("disabled", true);
                    slice1.color = new Color (0.8f, 1f, 0.8f);
                    break;
                case ("s2"):
                    specialAbilitiesAnimators["s2"].SetBool("disabled", true);
                    slice2.color = new Color (0.8f, 1f, 0.8f);
                    break;
                case ("s3"):
                    specialAbilitiesAnimators["s3"].SetBool("disabled", true);
                    slice3.color = new Color (0.8f, 1f, 0.8f);
                    break;
                case ("s4"):
                    specialAbilitiesAnimators["s4"].SetBool("disabled", true);
                    slice4.color = new Color (0.8f, 1f, 0.8f);
                    break;
                case ("s5"):
                    specialAbilitiesAnimators["s5"].SetBool("disabled", true);
                    slice5.color = new Color (0.8f, 1f, 0.8f);
                    break;
            }
        }
    }

        // Se actualizan los sprites de las habilidades si el usuario puede pagarlas o no, causado especialmente por el oro temporal
    void Update() {
        if (abilitiesOpen) {
            // Slot names are 1-based, so index a maps to s(a+1); with numberAbilities 3 the loop
            // visits s1, s2 and s3.
            for (int a = 0; a < numberAbilities; a++) {
                // Three cases per slot, checked in order: an owned ability keeps the disabled
                // state; an affordable one outside scouting turns white with its animator running;
                // anything else turns red with its animator switched off, which freezes its
                // animation.
                if (mainMapController.selectedTower.TowerHasAbility(indexAbilities["s" + (a+1).ToString()])) {
                    specialAbilitiesAnimators["s"+(a+1).ToString()].SetBool("disabled", true);
                } else if (mainMapController.CheckAbilityCost (indexAbilities["s" + (a+1).ToString()]) && !GUIManager.GUIMain.scoutingPhase) {
                    specialAbilitiesSprites["s" + (a+1).ToString()].color = Color.white;
                    specialAbilitiesAnimators["s"+(a+1).ToString()].enabled = true;
                } else {
                    specialAbilitiesSprites["s"+(a+1).ToString()].color = Color.red;
                    specialAbilitiesAnimators["s"+(a+1).ToString()].enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Bound to every slot's PointerExit. It hides the shared tooltip and clears grows on all five
    /// animators, so all five slot objects must exist even when fewer abilities are shown.
    /// </summary>
    private void OnPointerExit(BaseEventData dataObject)
    {
        GUIManager.GUIMain.sTtp.HideTooltip();
        specialAbilitiesAnimators["s1"].SetBool("grows", false);
        specialAbilitiesAnimators["s2"].SetBool("grows", false);
        specialAbilitiesAnimators["s3"].SetBool("grows", false);
        specialAbilitiesAnimators["s4"].SetBool("grows", false);
        specialAbilitiesAnimators["s5"].SetBool("grows", false);
    }
    private void OnPointerEnter(BaseEventData dataObject)
    {

    }

    /// <summary>
    /// The hovered object is the EventTrigger's own GameObject, captured in AddPointerEnterTrigger,
    /// so its name is the slot key; the slot must have been filled by OpenPanel for the
    /// indexAbilities lookup to succeed.
    /// </summary>
    private void OnPointerEnter(BaseEventData dataObject, GameObject hovered)
    {
        switch (hovered.name) {
            case ("s1"):
                GUIManager.GUIMain.sTtp.SetTooltip (indexAbilities["s1"]);
                specialAbilitiesAnimators["s1"].SetBool("grows", true);

                break;

            case ("s2"):
                GUIManager.GUIMain.sTtp.SetTooltip (indexAbilities["s2"]);
                specialAbilitiesAnimators["s2"].SetBool("grows", true);

                break;

            case ("s3"):
                GUIManager.GUIMain.sTtp.SetTooltip (indexAbilities["s3"]);
                specialAbilitiesAnimators["s3"].SetBool("grows", true);

                break;

            case ("s4"):
                GUIManager.GUIMain.sTtp.SetTooltip (indexAbilities["s4"]);
                specialAbilitiesAnimators["s4"].SetBool("grows", true);

                break;

            case ("s5"):
                GUIManager.GUIMain.sTtp.SetTooltip (indexAbilities["s5"]);
                specialAbilitiesAnimators["s5"].SetBool("grows", true);

                break;
        }
    }
    /// <summary>
    /// Wraps the callback in a fresh TriggerEvent and appends it as a new entry, so repeated calls
    /// stack listeners instead of replacing them.
    /// </summary>
    private void AddEventTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType) {
        EventTrigger.TriggerEvent te = new EventTrigger.TriggerEvent();
        te.AddListener((eventData) => { action(eventData); });
        EventTrigger.Entry e = new EventTrigger.Entry { callback = te, eventID = triggerType };
        evTrig.delegates.Add(e);
    }

    /// <summary>
    /// Routes pointer-enter to the two-argument OnPointerEnter through the overload above, passing
    /// the trigger's GameObject so the handler can tell which slot is hovered.
    /// </summary>
    private void AddPointerEnterTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType) {
        EventTrigger.TriggerEvent te = new EventTrigger.TriggerEvent();
        AddEventTrigger(evTrig, (d) => { OnPointerEnter(d, evTrig.gameObject); }, EventTriggerType.PointerEnter);
        EventTrigger.Entry e = new EventTrigger.Entry { callback = te, eventID = triggerType };
        evTrig.delegates.Add(e);
    }

    private void AddEventTrigger(EventTrigger evTrig, UnityAction action, EventTriggerType triggerType) {
        EventTrigger.TriggerEvent te = new EventTrigger.TriggerEvent();
        te.AddListener((eventData) => { action(); });
        EventTrigger.Entry e = new EventTrigger.Entry { callback = te, eventID = triggerType };
        evTrig.delegates.Add(e);
    }
}
