/*
 * Plain data holder, not a component, for one map's results. Its per-difficulty completion flags
 * and star counts start as empty lists, and its totals start at zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultsPerMap {

  public int mapId;
  public List<bool> diffLevelCompleted;
  public List<int> starsPerDiffLevel;
  public int totalExperienceEarned;
  public int totalGoldEarned;
  public int totalEnemiesKilled;

  public ResultsPerMap() {
    diffLevelCompleted = new List<bool>();

    diffLevelCompleted.ForEach(x => x = false);

    starsPerDiffLevel = new List<int>();

    starsPerDiffLevel.ForEach(x => x = 0);

    totalGoldEarned = totalExperienceEarned = totalEnemiesKilled = 0;
  } 

}
