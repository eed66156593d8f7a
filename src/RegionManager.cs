/*
 * Drives the screen for the region whose ID is stored in PlayerPrefs under "OpenRegion", looked up
 * in the player's region table on Awake. OnGUI shows its authority, rebellion and production. Each
 * Upgrade method raises one building by a level, up to 3, when the player can pay, then recomputes
 * the matching production and adds gold income. Changes land on the shared Region object, so they
 * persist after leaving the screen.
 */
using UnityEngine;

public class RegionManager : MonoBehaviour {

  Region rg;

  void Awake() {
    rg = PlayerManager.playerControl.regions[PlayerPrefs.GetInt("OpenRegion")];
  }

  void Update() {
  }

  void OnGUI() {
    GUIStyle labelstyle = new GUIStyle();
    labelstyle.font = Resources.Load<Font>("GUI/Graphics/KELMSCOT");
    labelstyle.font.material.color = Color.white;
    GUI.contentColor = Color.white;
    GUI.Label(new Rect(50, 30, 150, 20), "Region authority : " + rg.authorityValue, labelstyle);
    GUI.Label(new Rect(50, 50, 150, 20), "Rebellious activity : " + rg.rebelliousActivity, labelstyle);
    GUI.Label(new Rect(50, 80, 150, 20), "Gold Production : " + rg.goldProduction, labelstyle);
    GUI.Label(new Rect(50, 100, 150, 20), "Wood Production : " + rg.woodProduction, labelstyle);
    GUI.Label(new Rect(50, 120, 150, 20), "Stone Production : " + rg.stoneProduction, labelstyle);
    GUI.Label(new Rect(50, 140, 150, 20), "Iron Production : " + rg.ironProduction, labelstyle);
  }

  public void UpgradeCommandPost() {
    // Levels run 0 to 3, and the cap is checked before paying, so a maxed building never charges;
    // each level adds 15 authority, 45 over all three.
    if (rg.commandPostLvl < 3) {
      // Levels and output change only when PayIfCheckCost returns true for this building name and
      // current level.
      if (PlayerManager.playerControl.PayIfCheckCost("Command Post", rg.commandPostLvl)) {
        rg.commandPostLvl++;
        rg.authorityValue += 15;
      }
      else
        Debug.Log("Not enough resources");

    }
    else
      Debug.Log("Command Post already reached max level");
  }
  public void UpgradeLaboratory() {
    if (rg.laboratoryLvl < 3) {
      if (PlayerManager.playerControl.PayIfCheckCost("Laboratory", rg.laboratoryLvl)) {
        rg.laboratoryLvl++;
        // Research is 5 per laboratory level, plus 10% per forge level, rounded down. At
        // laboratory level 0 it is set to 0.
        rg.researchPointsProduction = (int)(rg.laboratoryLvl * 5 * (1 + (rg.forgeLvl / 10f)));
        rg.goldProduction += 2;
      }
      else
        Debug.Log("Not enough resources");

    }
    else
      Debug.Log("Lab already reached max level");
  }
  public void UpgradeForge() {
    if (rg.forgeLvl < 3) {
      if (PlayerManager.playerControl.PayIfCheckCost("Forge", rg.forgeLvl)) {
        rg.forgeLvl++;
        // Same formula as the laboratory, so forge levels raise research too: laboratory 2 and
        // forge 1 give 2*5*1.1 = 11.
        rg.researchPointsProduction = (int)(rg.laboratoryLvl * 5 * (1 + (rg.forgeLvl / 10f)));
        rg.goldProduction += 3;
      }
      else
        Debug.Log("Not enough resources");

    }
    else
      Debug.Log("Forge already reached max level");
  }
  public void UpgradeLoggingCamp() {
    if (rg.loggingCampLvl < 3) {
      if (PlayerManager.playerControl.PayIfCheckCost("Logging camp", rg.loggingCampLvl)) {
        rg.loggingCampLvl++;
        // Each level adds 20% of base: with base 10, levels 1, 2 and 3 give 12, 14 and 16. The
        // quarry and mine use the same formula.
        rg.woodProduction = (int)(rg.basicWoodProduction * (1 + (((float)rg.loggingCampLvl * 2) / 10)));
        rg.goldProduction += 2;
      }
      else
        Debug.Log("Not enough resources");
    }
    else
      Debug.Log("Logging camp already reached max level");
  }
  public void UpgradeQuarry() {
    if (rg.quarryLvl < 3) {
      if (PlayerManager.playerControl.PayIfCheckCost("Quarry", rg.quarryLvl)) {
        rg.quarryLvl++;
        rg.stoneProduction = (int)(rg.basicStoneProduction * (1 + (((float)rg.quarryLvl * 2) / 10)));
        rg.goldProduction += 2;
      }
      else
        Debug.Log("Not enough resources");

    }
    else
      Debug.Log("Quarry already reached max level");
  }
  public void UpgradeMine() {
    if (rg.mineLvl < 3) {
      if (PlayerManager.playerControl.PayIfCheckCost("Iron mine", rg.mineLvl)) {
        rg.mineLvl++;
        rg.ironProduction = (int)(rg.basicIronProduction * (1 + (((float)rg.mineLvl * 2) / 10)));
        rg.goldProduction += 2;
      }
      else
        Debug.Log("Not enough resources");

    }
    else
      Debug.Log("Iron mine already reached max level");
  }
}
