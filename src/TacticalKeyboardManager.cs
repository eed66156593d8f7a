using UnityEngine;
using UnityEngine.SceneManagement;

public class TacticalKeyboardManager : MonoBehaviour {
	private TacticalMapManager mapCtrl;
	
	// Use this for initialization
	void Start () {
		// Needs an object named "Manager" carrying TacticalMapManager in the scene, or Start
		// throws.
		mapCtrl = GameObject.Find ("Manager").GetComponent<TacticalMapManager>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
