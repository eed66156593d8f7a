/*
 * A build-menu button for one resource camp, picked by the object name's text before the first
 * underscore; for example, "Quarry_Button" gives "Quarry". Until the camp exists, each fixed step
 * greys its GUITexture, or tints it red and latches built once MapManager reports that camp as
 * built. A click while unbuilt, with no resource build in progress, starts a 0.1 s delay. After
 * the delay, InitResourcesBuilding receives the camp name.
 */
using UnityEngine;

public class NewCamp : MonoBehaviour {
		
	MapManager mapController;
	
	bool build = false;
	
	public bool built = false;

	float delayTimer = 0.1f;

	private string campName;

	// Use this for initialization
	void Start () {
		mapController = GameObject.Find ("MapManager").GetComponent<MapManager>();

		campName = gameObject.name.Split ('_') [0];
	}
	
	void OnMouseDown () {
		if (!built) {
			if (!mapController.buildingResources) {
				build = true;
			}
		} else {
			Debug.Log("Only one camp of this type can be built in the map");
		}
	}

	void FixedUpdate(){
		if (!built) {
			// A name outside these five cases leaves the color untouched and never sets built.
			switch (campName) {
				case "Lumberjack":
					if (mapController.lumberjackBuilt){
						gameObject.GetComponent<GUITexture>().color = new Color(1f,0.3f,0.3f,0.8f);
						built = true;
					} else {
						gameObject.GetComponent<GUITexture>().color = new Color(0.5f,0.5f,0.5f,1f);
					}
					break;
				case "Iron Mine":
					if (mapController.ironmineBuilt){
						gameObject.GetComponent<GUITexture>().color = new Color(1f,0.3f,0.3f,0.8f);
						built = true;
					} else {
						gameObject.GetComponent<GUITexture>().color = new Color(0.5f,0.5f,0.5f,1f);
					}
					break;
				case "Quarry":
					if (mapController.quarryBuilt){
						gameObject.GetComponent<GUITexture>().color = new Color(1f,0.3f,0.3f,0.8f);
						built = true;
					} else {
						gameObject.GetComponent<GUITexture>().color = new Color(0.5f,0.5f,0.5f,1f);
					}
					break;
				case "Barracks":
					if (mapController.barracksBuilt){
						gameObject.GetComponent<GUITexture>().color = new Color(1f,0.3f,0.3f,0.8f);
						built = true;
					} else {
						gameObject.GetComponent<GUITexture>().color = new Color(0.5f,0.5f,0.5f,1f);
					}
					break;
				case "Builders Tent":
					if (mapController.hasBuildersTent){
						gameObject.GetComponent<GUITexture>().color = new Color(1f,0.3f,0.3f,0.8f);
						built = true;
					} else {
						gameObject.GetComponent<GUITexture>().color = new Color(0.5f,0.5f,0.5f,1f);
					}
					break;
			}
		}

		if (build) {
			// The delay counts down even while the map is paused.
			delayTimer -= Time.fixedDeltaTime;
			if (delayTimer <= 0f){
				mapController.InitResourcesBuilding(campName);
				build = false;
				delayTimer = 0.1f;
			}
		}
	}
}
