/*
 * Returns to the TacticalMap scene when Escape is pressed; nothing else runs here.
 */
using UnityEngine;

public class ResearchCenterManager : MonoBehaviour {

  ResearchManager researchController;

  void Start() {

  }

  void Update() {
    if (Input.GetKeyDown(KeyCode.Escape))
      Application.LoadLevel("TacticalMap");
  }

}
