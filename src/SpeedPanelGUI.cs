/*
 * Drives the game-speed button bar. Start finds the pause button and five speed buttons among the
 * children by name, wires each one to ChangeSpeed with an index from -1 to 4, and registers the
 * panel on GUIManager.GUIMain. ChangeSpeed either toggles the map's pause state or sets
 * Time.timeScale, painting the chosen button green and the others white.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SpeedPanelGUI : MonoBehaviour{
	private MapManager mainMapController;
	private Image pause, sp1, sp2, sp3, sp4, sp5;

	/// <summary>
	/// GUIManager.GUIMain must already be set when this runs. Sp2 starts highlighted with timeScale
	/// 1, which matches the state ChangeSpeed(1) produces. Each named child must exist, or its
	/// Image stays null and ChangeSpeed fails on it.
	/// </summary>
	void Start(){//Initialisation of GUI, add listeners for the events
		mainMapController = GUIManager.GUIMain.mainMapController;
		RectTransform[] elems = gameObject.GetComponentsInChildren<RectTransform>();
		foreach (RectTransform rt in elems) {
			switch(rt.name){
				case "PauseButton":
					rt.GetComponent<Button>().onClick.AddListener(()=>ChangeSpeed(-1));
					pause = rt.GetComponent<Image>();
				break;
				case "Sp1":
					rt.GetComponent<Button>().onClick.AddListener(()=>ChangeSpeed(0));
					sp1 = rt.GetComponent<Image>();
				break;
				case "Sp2":
					rt.GetComponent<Button>().onClick.AddListener(()=>ChangeSpeed(1));
					sp2 = rt.GetComponent<Image>();
					sp2.color = new Color(0,0.7f,0,0.8f);
					Time.timeScale = 1;// 1 = normal
				break;
				case "Sp3":
					rt.GetComponent<Button>().onClick.AddListener(()=>ChangeSpeed(2));
					sp3 = rt.GetComponent<Image>();
				break;
				case "Sp4":
					rt.GetComponent<Button>().onClick.AddListener(()=>ChangeSpeed(3));
					sp4 = rt.GetComponent<Image>();
				break;
				case "Sp5":
					rt.GetComponent<Button>().onClick.AddListener(()=>ChangeSpeed(4));
					sp5 = rt.GetComponent<Image>();
				break;
			}
		}
		GUIManager.GUIMain.speedPanel = this;
	}

	void Update () {
	}

	public void PauseGame(){
		mainMapController.Pause ();
		pause.color = new Color (0, 0.7f, 0, 0.8f);
	}

	public void UnPauseGame(){
		mainMapController.UnPause ();
		pause.color = Color.white;
	}

	/// <summary>
	/// Index -1 toggles pause using mainMapController.isPaused. Indexes 0 to 4 map to time scales
	/// 0.5, 1, 3, 5 and 10; for example, 2 gives timeScale 3 and turns only sp3 green. Any other
	/// value only plays the click sound.
	/// </summary>
	public void ChangeSpeed(int i){
		mainMapController.soundController.buttonClick.Play ();// BUTTON SOUND (to apply to all GUIs)
		switch(i){
			case -1 : if (mainMapController.isPaused) {
					mainMapController.UnPause ();
					pause.color = Color.white;
				} 
				else {
					mainMapController.Pause ();
					pause.color = new Color (0, 0.7f, 0, 0.8f);
				}
			break;
			case 0:
				Time.timeScale = 0.5f;
				sp1.color = new Color(0,0.7f,0,0.8f); sp2.color = sp3.color = sp4.color = sp5.color = Color.white;
			break;
			case 1:
				Time.timeScale = 1;
				sp2.color = new Color(0,0.7f,0,0.8f); sp1.color = sp3.color = sp4.color = sp5.color = Color.white;
			break;
			case 2:
				Time.timeScale = 3;
				sp3.color = new Color(0,0.7f,0,0.8f); sp1.color = sp2.color = sp4.color = sp5.color = Color.white;
			break;
			case 3:
				Time.timeScale = 5;
				sp4.color = new Color(0,0.7f,0,0.8f); sp1.color = sp3.color = sp2.color = sp5.color = Color.white;
			break;
			case 4:
				Time.timeScale = 10;
				sp5.color = new Color(0,0.7f,0,0.8f); sp2.color = sp3.color = sp4.color = sp1.color = Color.white;
			break;
		}
	}
}
