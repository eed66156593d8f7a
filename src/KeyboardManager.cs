/*
 * Reads the keyboard every frame and turns it into camera panning, game-speed changes, debug
 * cheats, hero and building commands, and volume changes. Start caches the main camera, the
 * MapManager found by object name and its sound controller. Update then calls five handlers in a
 * fixed order, and each one polls Unity's Input on its own, so several can act in the same frame.
 * Panning keeps the camera inside bounds that shrink as the orthographic size grows. Game actions
 * go through MapManager state and the GUIManager.GUIMain panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class KeyboardManager : MonoBehaviour {
	
	/// <summary>
	/// Orthographic sizes at which the pan bounds are full (80) and zero (410).
	/// </summary>
	private const int orthographicSizeMin = 80;
	private const int orthographicSizeMax = 410;
	
	private Camera mainCamera;
	
	private MapManager mainMapController;
	private float bufferSpeed;
	private SoundsManager soundController;

	/// <summary>
	/// Equals orthographicSizeMax minus orthographicSizeMin. It is the divisor that turns the
	/// current size into a fraction of the zoom range.
	/// </summary>
	int maxMinDiff = 330;
		
	/// <summary>
	/// Largest camera offset from the origin on each axis, used when the orthographic size is 80.
	/// </summary>
	int xMaxValue = 383;
	int yMaxValue = 219;

	// Use this for initialization
	void Start () {
		// Start must run before Update, because every handler dereferences these cached
		// references.
		mainCamera = Camera.main;
		mainMapController = GameObject.Find ("MapManager").GetComponent<MapManager>();
		soundController = mainMapController.soundController;
	}

	/// <summary>
	/// Each of W, A, S and D is checked separately, so two held keys pan diagonally. Each held key
	/// moves the camera 5 world units per frame, with no Time.deltaTime scaling. Every branch
	/// re-clamps both axes, so after zooming out any pan key also pulls the other axis back inside
	/// the new bounds.
	/// </summary>
	void MoveCamera() {
		float newXposition, newYposition;
		float scrollSpeed = 5;
		float orthographicSizeBuffer;
		
		if (Input.GetKey (KeyCode.A)) {

			orthographicSizeBuffer = mainCamera.orthographicSize;
			float bufferXMaxValue;
			float bufferYMaxValue;
			// The bound is the float form of xMax * (1 - (size - 80) / 330). At size 80 the
			// divisor 330/0 is +Infinity, so the bound is the full 383. At 245, 383 / (330/165)
			// gives 191.5. At 410, 330/330 is 1, the bound is 0, and the camera is pinned to the
			// origin.
			bufferXMaxValue = (xMaxValue - (xMaxValue / (maxMinDiff / (orthographicSizeBuffer - orthographicSizeMin))));
			bufferYMaxValue = (yMaxValue - (yMaxValue / (maxMinDiff / (orthographicSizeBuffer - orthographicSizeMin))));
			
			newXposition = mainCamera.transform.position.x - scrollSpeed;
			newYposition = mainCamera.transform.position.y;		
			mainCamera.transform.position = new Vector3 (Mathf.Clamp (newXposition, -bufferXMaxValue, bufferXMaxValue),
			                                             Mathf.Clamp (newYposition, -bufferYMaxValue, bufferYMaxValue),
			                                             mainCamera.transform.position.z);
		}
		
		if (Input.GetKey (KeyCode.D)) {
			orthographicSizeBuffer = mainCamera.orthographicSize;
			float bufferXMaxValue;
			float bufferYMaxValue;
			bufferXMaxValue = (xMaxValue - (xMaxValue / (maxMinDiff / (orthographicSizeBuffer - orthographicSizeMin))));
			bufferYMaxValue = (yMaxValue - (yMaxValue / (maxMinDiff / (orthographicSizeBuffer - orthographicSizeMin))));
			
			newXposition = mainCamera.transform.position.x + scrollSpeed;
			newYposition = mainCamera.transform.position.y;
			mainCamera.transform.position = new Vector3 (Mathf.Clamp (newXposition, -bufferXMaxValue, bufferXMaxValue),
			                                             Mathf.Clamp (newYposition, -bufferYMaxValue, bufferYMaxValue),
			                                             mainCamera.transform.position.z);
		}
		
		if (Input.GetKey (KeyCode.W)) {
			orthographicSizeBuffer = mainCamera.orthographicSize;
			float bufferXMaxValue;
			float bufferYMaxValue;
			bufferXMaxValue = (xMaxValue - (xMaxValue / (maxMinDiff / (orthographicSizeBuffer - orthographicSizeMin))));
			bufferYMaxValue = (yMaxValue - (yMaxValue / (maxMinDiff / (orthographicSizeBuffer - orthographicSizeMin))));

			newXposition = mainCamera.transform.position.x;
			newYposition = mainCamera.transform.position.y + scrollSpeed;
			mainCamera.transform.position = new Vector3 (Mathf.Clamp (newXposition, -bufferXMaxValue, bufferXMaxValue),
			                                             Mathf.Clamp (newYposition, -bufferYMaxValue, bufferYMaxValue),
			                                             mainCamera.transform.position.z);

		}
		
		if (Input.GetKey (KeyCode.S)) {
			
			orthographicSizeBuffer = mainCamera.orthographicSize;
			float bufferXMaxValue;
			float bufferYMaxValue;
			bufferXMaxValue = (xMaxValue - (xMaxValue / (maxMinDiff / (orthographicSizeBuffer - orthographicSizeMin))));
			bufferYMaxValue = (yMaxValue - (yMaxValue / (maxMinDiff / (orthographicSizeBuffer - orthographicSizeMin))));
			
			newXposition = mainCamera.transform.position.x;
			newYposition = mainCamera.transform.position.y - scrollSpeed;
			mainCamera.transform.position = new Vector3 (Mathf.Clamp (newXposition, -bufferXMaxValue, bufferXMaxValue),
			                                             Mathf.Clamp (newYposition, -bufferYMaxValue, bufferYMaxValue),
			                                             mainCamera.transform.position.z);
		}

	}

	/// <summary>
	/// GetKeyDown fires once per press, not while the key is held. F1 to F5 pass speed indices 0 to
	/// 4, and P passes -1.
	/// </summary>
	void ChangeSpeed(){
		if (Input.GetKeyDown(KeyCode.F1)){
			GUIManager.GUIMain.speedPanel.ChangeSpeed(0);	
		}
		if (Input.GetKeyDown(KeyCode.F2)){
			GUIManager.GUIMain.speedPanel.ChangeSpeed(1);	
		}
		if (Input.GetKeyDown(KeyCode.F3)){
			GUIManager.GUIMain.speedPanel.ChangeSpeed(2);	
		}
		if (Input.GetKeyDown(KeyCode.F4)){
			GUIManager.GUIMain.speedPanel.ChangeSpeed(3);	
		}
		if (Input.GetKeyDown(KeyCode.F5)){
			GUIManager.GUIMain.speedPanel.ChangeSpeed(4);	
		}
		if (Input.GetKeyDown(KeyCode.P)){
			GUIManager.GUIMain.speedPanel.ChangeSpeed(-1);	
		}
	}
	
	
	//Special Keys: debug keys and keys that are not assigned to any button in the game

	void SpecialKeys() {
		if (Input.GetKeyDown (KeyCode.G)) {
			// The renderer is looked up by object name on each G press rather than cached.
			SpriteRenderer gridMap = GameObject.Find("GridMap").GetComponent<SpriteRenderer>();
			Renderer r = gridMap.GetComponent<Renderer>();
			if(r.enabled){
				r.enabled = false;
			}else{
				r.enabled = true;
			}

		}
		// Only Left Shift is required, so Ctrl+Shift+H also reaches the Ctrl+H tavern hire in
		// HireHero on the same frame.
		if(Input.GetKey(KeyCode.LeftShift)&&Input.GetKeyDown(KeyCode.H)){
			mainMapController.showHealthBars = !(mainMapController.showHealthBars);
		}
		if (Input.GetKey(KeyCode.LeftShift)&&Input.GetKey(KeyCode.LeftControl) &&Input.GetKeyDown(KeyCode.Z)) {
			GUIManager.GUIMain.victoryPanel.Victory();
		}
		if (Input.GetKey(KeyCode.LeftControl)&&Input.GetKey(KeyCode.LeftShift)&&Input.GetKeyDown(KeyCode.T)) {
			// Each press adds 10000 of every resource, but it flips ThorMode, so a second press
			// turns ThorMode back off while still adding resources.
			mainMapController.gold+=10000;
			mainMapController.wood+=10000;
			mainMapController.stone+=10000;
			mainMapController.iron+=10000;
			mainMapController.ThorMode=!mainMapController.ThorMode;
		}
	}
	
	void HireHero(){
		//Hiring Heroes
		if(mainMapController.tavernExists){

			if(mainMapController.tavernSelected&&Input.GetKey(KeyCode.LeftControl)&&Input.GetKeyDown(KeyCode.H)){
				mainMapController.tavernController.HireHero(0);
			}	
			
			if(mainMapController.tavernSelected&&Input.GetKey(KeyCode.LeftControl)&&Input.GetKeyDown(KeyCode.U)){
				mainMapController.tavernController.HireHero(1);
			}	
			
			if(mainMapController.tavernSelected&&Input.GetKey(KeyCode.LeftControl)&&Input.GetKeyDown(KeyCode.I)){
				mainMapController.tavernController.HireHero(2);
			}
		}
		
		// Left Control is held and Right Control is the key pressed. First() throws when
		// hiredMapHeroes is empty.
		if(mainMapController.selectedTower!=null && Input.GetKey(KeyCode.LeftControl)&&Input.GetKeyDown(KeyCode.RightControl)){
			Debug.Log ("Loading in tower");
			// This always loads the first hero hired (hiredMapHeroes keeps the hiring order).
			mainMapController.selectedTower.LoadHeroInTower(mainMapController.hiredMapHeroes.Values.First());
		}
		
		if(mainMapController.selectedTower!=null && Input.GetKey(KeyCode.LeftControl)&&Input.GetKeyDown(KeyCode.RightShift)){
			Debug.Log ("Removing from tower");
			mainMapController.selectedTower.RemoveHeroFromTower();
		}

		if (mainMapController.selectedResourcesBuilding != null) {
				
			// Right Control with L upgrades the selected resource building and K sells it.
			if(Input.GetKey(KeyCode.RightControl) && Input.GetKeyDown(KeyCode.L)){
				if (mainMapController.selectedResourcesBuilding.UpgradeResBuildingLevel()){
				//Proceed, building upgraded
				}
			}
				
			if (Input.GetKey(KeyCode.RightControl) && Input.GetKeyDown(KeyCode.K)) {
				mainMapController.selectedResourcesBuilding.SellBuilding();
			}
			
			// A is also the pan-left key. Left Shift + A with a Barracks selected therefore moves
			// the camera and hires an archer in the same frame. A sale clears the selection, hence the else.
			else if(mainMapController.selectedResourcesBuilding.buildingName == "Barracks" && 
			   Input.GetKey(KeyCode.LeftShift)&&Input.GetKeyDown(KeyCode.A)){
				mainMapController.selectedResourcesBuilding.barracks.HireSoldier("Archer");
			}
		}
	}
	
	public void  SoundControl(){

		// Keypad plus and minus change both the effects volume and the music volume by 0.1 per
		// press.
		if (Input.GetKeyDown (KeyCode.KeypadPlus)) {
			soundController.ChangeSFXVolume (0.1f);
			soundController.ChangeOSTVolume(0.1f);
		} 
		if (Input.GetKeyDown (KeyCode.KeypadMinus)) {
			soundController.ChangeSFXVolume (-0.1f);
			soundController.ChangeOSTVolume(-0.1f);
		} 

		
	}

	// Update is called once per frame
	void Update () {

		// The handlers share no state with each other. Their order only matters when one frame's
		// keys trigger more than one of them, as with Shift+A panning and hiring.
		MoveCamera();
		ChangeSpeed ();
		SpecialKeys();
		HireHero ();
		SoundControl ();
	}
}
