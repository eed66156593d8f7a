using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Unity still calls the empty Update every frame because it is declared.
/// </summary>
public class RayCastController : MonoBehaviour {

    private Physics2DRaycaster thisRaycaster;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
