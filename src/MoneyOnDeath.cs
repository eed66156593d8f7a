/*
 * Shows "+value" text that rises 0.45 units each physics step; every FixedUpdate requests
 * destruction 0.5 seconds later.
 */
using UnityEngine;

public class MoneyOnDeath : MonoBehaviour {
	private MapManager mainMapController;
	// Use this for initialization
	void Start () {
	
	}
	public void InitMoneyOnDeath(int value, MapManager mainMap){
		mainMapController = mainMap;
		transform.gameObject.GetComponentInChildren<TextMesh>().text = "+" + value + "";
	}
	void FixedUpdate() {
		transform.position = new Vector2 (transform.position.x, transform.position.y + 0.45f);
		Destroy (transform.gameObject, 0.5f);
	}
}
