/*
 * Runs the region view's input. It hides the system cursor and draws a custom pointer texture at
 * the mouse. Escape returns to scene index 1, and pressing 1 upgrades the logging camp through the
 * RegionManager on the "Manager" object.
 */
using UnityEngine;

public class RegionInputManager : MonoBehaviour {

  RegionManager rg;

  Texture  mouseCursor;
  int      cursorSizeX    = 64;
  int      cursorSizeY    = 64;
  int      screenWidth; 
  int      screenHeigth;

  void Start() {
    rg = GameObject.Find("Manager").GetComponent<RegionManager>();
    mouseCursor = (Texture)Resources.Load("GUI/Graphics/MousePointer");
    Cursor.visible = false;
    screenWidth  = Screen.width; 
    screenHeigth = Screen.height; 
  }

  void Update() {
    ReturnToMap();
  }

  void OnGUI() {
    // GUI y runs downward while mouse y runs upward, so y is flipped against the screen height
    // read in Start.
    GUI.DrawTexture(new Rect(Input.mousePosition.x + 2.4f, screenHeigth - Input.mousePosition.y - 1.9f, cursorSizeX, cursorSizeY), mouseCursor);
  }

  public void ReturnToMap() {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      LeaveRegion();
    }

    if (Input.GetKeyDown(KeyCode.Alpha1)) {
      rg.UpgradeLoggingCamp();
    }
  }

  public void LeaveRegion() {
    Application.LoadLevel(1);
  }

}
