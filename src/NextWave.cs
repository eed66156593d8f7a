/*
 * A button that hides its GUITexture at Start. When clicked while the map is unpaused, it has
 * EnemiesManager prepare the next wave, skip the waiting time, start spawning and reset the wave
 * timer, in that order, and then hides itself again.
 */
using UnityEngine;

public class NextWave : MonoBehaviour {

	MapManager mapController;
	EnemiesManager enemiesController;
	// Use this for initialization
	void Start () {
		mapController = GameObject.Find("MapManager").GetComponent<MapManager>();
		enemiesController = GameObject.Find("EnemiesManager").GetComponent<EnemiesManager>();
		
		gameObject.GetComponent<GUITexture>().enabled = false;
	}
	
	void OnMouseDown () {
		if(!mapController.isPaused){
			enemiesController.PrepareNextWave();
			enemiesController.SkipWaitingTime();
			enemiesController.spawning = true;
			enemiesController.resetWavesTimer();
			
			gameObject.GetComponent<GUITexture>().enabled = false;
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
