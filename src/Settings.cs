using UnityEngine;

/// <summary>
/// Player display and camera options, read by other components.
/// </summary>
public class Settings : MonoBehaviour {

	//Mouse Pan (Panel + 0 - L + 1 - R + 2)
	public bool bmLastOpen;
	public bool bmAlternateOpen;
	//End of mouse pan

	//Scouting
	public bool srPauseOnScouting;
	public bool srZoomOutAuto;
	//End of scouting

	//Gore
	public bool blDeadBodies;
	public bool blShowGore;
	//End of gore

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
