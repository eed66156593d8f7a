/*
 * Start registers this object's sound with the map's sound controller; the first click then
 * triggers the enemies manager's Shower, starts spawning, marks the map started, plays and
 * unregisters the sound, clears the texture and destroys the object after a delay.
 */
using UnityEngine;

public class StartWaves : MonoBehaviour {
	private MapManager mapController;
	private EnemiesManager enemiesController;	
	// Use this for initialization
	void Start () {
		mapController = GameObject.Find("MapManager").GetComponent<MapManager>();
		enemiesController = GameObject.Find("EnemiesManager").GetComponent<EnemiesManager>();
		mapController.soundController.AddSFXTrack(gameObject.GetComponent<AudioSource>());
	}
	
	void OnMouseDown() {
		enemiesController.Shower();		
		mapController.mapStarted = true;
		
		enemiesController.spawning = true;
		
		gameObject.GetComponent<AudioSource>().Play();
		mapController.soundController.RemoveSFXTrack(gameObject.GetComponent<AudioSource>());
		gameObject.GetComponent<GUITexture>().texture = null;
		Object.Destroy(gameObject, 2.5f * Time.timeScale); //For bug with wearing audio listener
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
