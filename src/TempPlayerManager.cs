using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Kept across scenes like TechnologyManager. The first instance wins and later copies destroy
/// themselves.
/// </summary>
public class TempPlayerManager : MonoBehaviour {
	public int diffLevel;
	public static TempPlayerManager tPM;
	public bool sfxOn = true;
	public bool musicOn = true;
	public bool pseudoRandom = true;


	private void Awake() {
		
		if (tPM == null) {
			
			DontDestroyOnLoad (gameObject);
			tPM = this;
			
		} else if (tPM != this) {
			
			Destroy (gameObject);
			
		}
		
	}
	
	// Use this for initialization
	void Start () {
			
	}
	
	// Update is called once per frame
	void Update () {	
		
		
	}
}
