using UnityEngine;

public class BridgeParapet : MonoBehaviour {


	// Use this for initialization
	void Start () {
        // Draws the parapet 15 units in front of its bridge so it overlaps units crossing it.
        GetComponent<Transform>().position = new Vector3(GetComponent<Transform>().position.x, GetComponent<Transform>().position.y, this.transform.parent.position.z - 15f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
