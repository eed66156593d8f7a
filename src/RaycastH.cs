using UnityEngine;

/// <summary>
/// Unity still calls the empty Update every frame because it is declared.
/// </summary>
public class RaycastH : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}
}
