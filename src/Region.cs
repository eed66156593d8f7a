/*
 * Keeps each map region alive across scene loads and registers it once, by the integer in its
 * GameObject's name, in both the tactical map manager and the player's region table. On later
 * loads the map's fresh copy finds the kept region in the player table, hands it to the new map
 * manager and destroys itself. Start tints the child sprite tagged regionColor by owner.
 * FixedUpdate drives the attack blink, and NewTurn adds a player region's output to the player's
 * stockpiles.
 */
using UnityEngine;
using System.Collections.Generic;

public class Region : MonoBehaviour {

  public int rebelliousActivity = 50;
  private TacticalMapManager tacticalMapController;
  private ResultsPerMap     resultsClass;
  private RegionGovernor    governor;
  private string            combatMapName;
  public  bool              isStarting      = false;

  public int chanceRebellionIncreasing, rebellionModifier, maxRebelliongIncrease;
  public int rebellionIncrease;
  public int authorityValue;
  public int defenseValue;
  public int totalDefenseValue;
  public int regionID;

  /// <summary>
  /// Research points added per turn; RegionManager recomputes this from the laboratory and forge
  /// levels on each of those upgrades.
  /// </summary>
  public int researchPointsProduction = 1;
  /// <summary>
  /// These base amounts stay fixed; woodProduction, stoneProduction and ironProduction below hold
  /// the upgraded values, which are scaled from them.
  /// </summary>
  public int basicWoodProduction  = 10;
  public int basicStoneProduction = 10;
  public int basicIronProduction  = 10;
  public int goldProduction       = 10;

  public SpriteRenderer regionColor;
  public SpriteRenderer regionBorder;
  public string regionName;
  public string regionDescription;
  public List<int> neighbors;

  // *** BUILDINGS ***
  public int commandPostLvl;
  public int fortificationLvl;
  public int guardsPostLvl;
  public int barracksLvl;
  public int forgeLvl;
  public int laboratoryLvl;

  // *** RESOURCES ***
  public int quarryLvl;
  public int loggingCampLvl;
  public int mineLvl;
  public int woodProduction;
  public int stoneProduction;
  public int ironProduction;

  // *** COMMERCE ***
  public int marketLvl;
  public int infrastructuresLvl;
  public int taxOfficeLvl;
  /// <summary>
  /// Fraction added to gold in NewTurn, e.g. 0.25 turns 10 gold into 12 (12.5 truncated).
  /// </summary>
  public float taxBonus;

  public int regionOwner;

  private Color thisColor;  // Original region Color

  public bool blinking;

  /// <summary>
  /// The blink phase moves between 0 and timerValue; currentTimerValue is the position in that
  /// range, and downTimer/upTimer say which way it is moving.
  /// </summary>
  private float timerValue         = 1.0f;
  private float currentTimerValue  = 1.0f;
  private bool  downTimer          = true, upTimer = false;

  void Awake() {
      // Keeps the region and its upgrade levels when RegionInputManager or ResearchCenterManager
      // load another scene.
      Object.DontDestroyOnLoad(this);
  }

  void Start() {

    // The GameObject's name must be the region's integer ID, e.g. "7" gives 7; int.Parse throws
    // FormatException on any other text.
    regionID = int.Parse(gameObject.name);

    // A region already in the player's table was kept from an earlier load: this copy, brought by
    // the reloaded map, hands the kept region to the new map manager and destroys itself.
    if (PlayerManager.playerControl.regions.ContainsKey(regionID)) {
      GameObject.Find("Manager").GetComponent<TacticalMapManager>().regions.Add(regionID, PlayerManager.playerControl.regions[regionID]);
      Destroy(gameObject);

      foreach (Transform child in gameObject.GetComponentsInChildren<Transform>()) {
        if (child.gameObject.tag == "regionColor") {

          this.regionColor = child.GetComponent<SpriteRenderer>();
          // Coloro la regione
          switch (regionOwner) {
            case (int) Regions.Player:
              {
                thisColor = new Color(0.2f, 0.86f, 0.86f, 0.6f);
                regionColor.color = thisColor;
                authorityValue = 15;
              }
              break;
            case (int) Regions.Enemy:
              {
                thisColor = new Color(0.4f, 0.0f, 0.2f, 0.6f);
                regionColor.color = thisColor;
                authorityValue = 0;
              }
              break;
            default:
              {
                thisColor = new Color(0.5f, 0.5f, 0.5f, 0.6f);
                regionColor.color = thisColor;
                authorityValue = 0;
              }
              break;
          }
        }
      }
    }
    else {

      tacticalMapController = GameObject.Find("Manager").GetComponent<TacticalMapManager>();
      // First time this ID is seen: register with the map manager here, and in the player table at
      // the end of this branch, so later loads take the branch above.
      tacticalMapController.regions.Add(regionID, this);

      // Coloro la regione
      foreach (Transform child in gameObject.GetComponentsInChildren<Transform>()) {
        if (child.gameObject.tag == "regionColor") {
          this.regionColor = child.GetComponent<SpriteRenderer>();

          // Alpha 0.6 lets the map show through the tint; player regions start with 15 authority,
          // enemy and unowned ones with 0.
          switch (regionOwner) {
            case (int) Regions.Player:
              {
                thisColor = new Color(0.2f, 0.86f, 0.86f, 0.6f);
                regionColor.color = thisColor;
                authorityValue = 15;
              }
              break;
            case (int) Regions.Enemy:
              {
                thisColor = new Color(0.4f, 0.0f, 0.2f, 0.6f);
                regionColor.color = thisColor;
                authorityValue = 0;
              }
              break;
            default:
              {
                thisColor = new Color(0.5f, 0.5f, 0.5f, 0.6f);
                regionColor.color = thisColor;
                authorityValue = 0;
              }
              break;
          }
        }
      }

      // Production starts at the base values, which is level 0 of the RegionManager upgrade
      // formulas that scale from the same base.
      woodProduction = basicWoodProduction;
      stoneProduction = basicStoneProduction;
      ironProduction = basicIronProduction;
      // These replace the field defaults, so a newly registered region starts at 40 rebellious
      // activity, not 50.
      rebelliousActivity = 40;
      maxRebelliongIncrease = 5;
      rebellionModifier = 5;

      resultsClass = new ResultsPerMap();
      PlayerManager.playerControl.regions.Add(regionID, this);

    }
  }

  public void CloneRegion(Region region) {
  }

  // Restore color after region is attacked
  public void RestoreColor() {
    // Puts back the owner tint saved in Start, replacing whatever colour HighlightAttack last
    // painted.
    regionColor.color = thisColor;
  }

  // Set color blinking for attackin region
  public void HighlightAttack() {

    // Both phases set red and blue to currentTimerValue (Lerp clamps it to 0..1) with green fixed
    // at 1, so the tint swings between white at 1 and pure green at 0.
    if (blinking) {

      if (downTimer) {

        // On reaching 0 the direction flips, and the up block below runs in this same call, so no
        // step is spent idle.
        if (currentTimerValue <= 0f) {

          upTimer = true;
          downTimer = false;

        }
        else {

          // Five units per second: with a 0.02 s fixed step, each half of the cycle would take
          // about 10 steps, roughly 0.2 s.
          currentTimerValue -= Time.fixedDeltaTime * 5;

          float r = Mathf.Lerp(0f, 1f, currentTimerValue);
          float b = Mathf.Lerp(0f, 1f, currentTimerValue);

          regionColor.color = new Color(r, 1f, b, 0.4f);

        }
      }

      if (upTimer) {
        if (currentTimerValue >= timerValue) {

          upTimer = false;
          downTimer = true;

        }
        else {

          currentTimerValue += Time.fixedDeltaTime * 5;

          float r = Mathf.Lerp(1f, 0f, 1f - currentTimerValue);
          float b = Mathf.Lerp(1f, 0f, 1f - currentTimerValue);

          regionColor.color = new Color(r, 1f, b, 0.4f);

        }
      }
    }
  }

  // ADD RESOURCE FOR NEW TURN
  public void NewTurn() {

    // REGION OWNED BY PLAYER 0
    if (regionOwner == (int) Regions.Player) {

      // Each product is scaled by its modifier and truncated to int before adding, e.g. 10 wood
      // with a 0.15 modifier adds 11 (11.5 truncated). Only player regions add anything; the enemy
      // and neutral branches do nothing.
      PlayerManager.playerControl.mainGold += ((int)(goldProduction * (1.0f + taxBonus)));
      PlayerManager.playerControl.mainWood += ((int)(woodProduction * (1.0f + TechnologyManager.techCtrl.woodAmountMod)));
      PlayerManager.playerControl.mainStone += ((int)(stoneProduction * (1.0f + TechnologyManager.techCtrl.stoneAmountMod)));
      PlayerManager.playerControl.mainIron += ((int)(ironProduction * (1.0f + TechnologyManager.techCtrl.ironAmountMod)));

      TechnologyManager.techCtrl.researchPoints += (int)(researchPointsProduction * (1.0f));

    }
    else if (regionOwner == (int) Regions.Enemy) {

      // REGION OWNED BY PLAYER 1

    }
    else if (regionOwner == (int) Regions.Neutral) {

      // Region NOT Owned (i.e. Greyed)

    }

  }

  void FixedUpdate() {
    // The blink steps by Time.fixedDeltaTime, so it is driven from this fixed-step hook.
    HighlightAttack();
  }

}
