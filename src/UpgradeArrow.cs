using UnityEngine;

/// <summary>
/// Moves the upgrade arrow from beside the selected tower to a point above it.
/// </summary>
public class UpgradeArrow : MonoBehaviour {

	private MapManager mainMapController;

	private Vector3 towerPosition;
	private Transform arrowTransform;
	private Vector3 finalPosition;

	public bool inPosition;

	public bool enabledButton;

	//timer to animate menu
	float animTimer;

	// Use this for initialization
	void Awake () {
		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
		inPosition = false;
	}

	public void StartArrow(TowerManager selectedTower){
		animTimer = 0;
		Vector3 selectedPosition = selectedTower.gameObject.transform.position;
		// Starts 20 units left of the tower and ends 10 left and 70 up; z stays at -600
		// throughout.
		towerPosition = new Vector3(selectedPosition.x-20, selectedPosition.y, -600);
		finalPosition = new Vector3(selectedPosition.x-10, selectedPosition.y+70, -600);

		arrowTransform = gameObject.transform;
		arrowTransform.position = towerPosition;
	}	
	// Update is called once per frame
	void Update () {

		//update timer
		//se tempo è sotto una certa soglia, lo fa aumentare
		if (animTimer<1 && Time.timeScale > 0) {
			// Dividing by timeScale keeps the animation at real-time speed when the game is sped
			// up or slowed down; at a timeScale of zero the timer waits.
			animTimer += Time.deltaTime * 0.5f / Time.timeScale;
		}

		if (!inPosition){
			// Because the lerp factor grows, the arrow eases in, then snaps once it is within 0.3
			// units.
			if(Vector3.Distance(arrowTransform.position, finalPosition) >= 0.3f){
				arrowTransform.position = Vector3.Lerp(arrowTransform.position, finalPosition, animTimer);
			}
			else {
				arrowTransform.position = finalPosition;
				inPosition = true;
			}
		}
	}
}
