using UnityEngine;

/* This script checks if the time runs normally. If it does, the explosion animation runs at normal speed */
/* Only works with the Map Manager in the scene */
// Attached to every projectile explosion (child in the projectile)
public class ProjectileExplosionManager : MonoBehaviour {

    private MapManager mainMapController;

	// Use this for initialization
	void Start () {
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
	}
	
	// Update is called once per frame
	void Update () {
	    // Speed is forced to 1 on every unpaused frame, overriding any other speed. While paused
	    // it is left unchanged.
	    if(!mainMapController.isPaused)
        {
            gameObject.transform.GetComponent<Animator>().speed = 1;
        }
	}
}
