/*
 * A click while MapManager is not placing a tower waits 0.1 s of fixed time, then calls
 * InitTowerBuilding("Archers") and rearms the button.
 */
using UnityEngine;

public class NewTower : MonoBehaviour {

	MapManager mapController;
	
	bool build = false;
	
	float delayTimer = 0.1f;

	// Use this for initialization
	void Start () {
		mapController = GameObject.Find ("MapManager").GetComponent<MapManager>();
	}
	
	void OnMouseDown () {
		if (!mapController.buildingTower) {
			build = true;
		}
	}
	
	void FixedUpdate(){
		if (build) {
			delayTimer -= Time.fixedDeltaTime;
			if (delayTimer <= 0f){
				mapController.InitTowerBuilding("Archers");
				build = false;
				delayTimer = 0.1f;
			}
		}
	}
}
