/*
 * Holds a governor's identity, portrait file and modifier values as plain fields; its Start and
 * Update hooks do nothing.
 */
using UnityEngine;

public class RegionGovernor : MonoBehaviour {

  public int uniqueId;
  new public string  name;
  public string  filePortrait;
  public string  description;

  public float productionModifier;
  public float researchModifier;
  public float goldModifier;
  public float authorityModifier;
  public float defenseModifier;
  public float improvementCostsReduction;    

  void Start () {
  }
  void Update () {
  }
}
