using UnityEngine;

/// <summary>
/// Holds a hero's name and id for a portrait object.
/// </summary>
public class HeroPortraitGUI : MonoBehaviour {

	public string heroName;
	public int heroID;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
