/*
 * Registers itself in Start as GUIManager's game-over panel, caches its restart button and four
 * named Text children, then hides itself. GameOver fills those texts from the MapManager's kills,
 * experience, castle health and total score, and submits the score to external score services when
 * the matching PlayerPrefs flags are 1. The over flag makes all of this happen once, and the
 * restart button reloads the map01 scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attached to the GameOver panel...
/// </summary>

public class GameOverPanel : MonoBehaviour {

	private RectTransform panelPosition;
	private Button restartButton;

	//Components of the panel
	private Text kills;
	private Text experience;
	private Text health;
	private Text total;

	/// <summary>
	/// Set on the first GameOver, so the stats are filled and the score is submitted only once.
	/// </summary>
	private bool over;


	// Use this for initialization
	void Start () {
		
		// Start runs only if this object is active when the scene loads, so the panel must start
		// active to register itself, and then it hides itself.
		GUIManager.GUIMain.gameOver = this;
		over = false;
		restartButton = this.gameObject.GetComponentInChildren<Button> ();
		restartButton.onClick.AddListener (() => {RestartLevel();});
		restartButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -178);
		
		panelPosition = this.gameObject.GetComponent<RectTransform> ();
		
		RectTransform [] components = this.gameObject.GetComponentsInChildren<RectTransform> ();
		foreach (RectTransform cp in components) {
			// Children with other names are ignored. If a named child is missing, its field stays
			// null and doGameOver throws.
			switch(cp.name)
			{
			case "Kills":
				kills = cp.GetComponent<Text> ();
				break;
			case "Experience":
				experience = cp.GetComponent<Text> ();
				break;
			case "Health":
				health = cp.GetComponent<Text> ();
				break;
			case "Total":
				total = cp.GetComponent<Text> ();
				break;
			}
		}
		this.gameObject.SetActive (false);
	}
	
	public void GameOver()
	{
		if (over == false) {
			doGameOver();
		}
	}

	void doGameOver()
	{
		if (over == false)
		{
			over = true;
			this.gameObject.SetActive (true);
			panelPosition.position = new Vector2 (0,0);
			kills.text = GUIManager.GUIMain.mainMapController.totalKills + "/" + GUIManager.GUIMain.mainMapController.totalEnemies;
			experience.text = GUIManager.GUIMain.mainMapController.experience.ToString();
			health.text = GUIManager.GUIMain.mainMapController.currentCastleHealth + "/" + GUIManager.GUIMain.mainMapController.castleHealth;
			total.text = GUIManager.GUIMain.mainMapController.CalculateTotalScore().ToString();

			//save score on GameJolt or Kongregate
			if(PlayerPrefs.GetInt("UsingGJ") == 1 && int.Parse(total.text) > 0)
			{
				// A logged-in user submits under their account. Otherwise a guest name is "Guest"
				// plus a number from 0 to 99999, since Random.Range excludes the int maximum.
				if (GJAPI.User != null)
				{
					GJAPI.Scores.Add (total.text, (uint)int.Parse(total.text), 62097, string.Empty);
				} 
				else 
				{
					GJAPI.Scores.AddForGuest (total.text, (uint)int.Parse(total.text), "Guest" + Random.Range(0, 100000), 62097, string.Empty);
				}
				
			}
			
			if(PlayerPrefs.GetInt("UsingKONG") == 1)
			{
				// Calls a JavaScript function in the hosting web page. Unlike the branch above, it
				// does not check whether the score is positive.
				Application.ExternalCall( "kongregate.stats.submit", "Highscore",(uint)int.Parse(total.text));
			}
		}

	}
	
	
	

	public void RestartLevel()
	{
		GUIManager.GUIMain.mainMapController.soundController.buttonClick.Play ();
		// Always reloads map01 by name, whichever scene is currently running.
		Application.LoadLevel ("map01");
	}
	
	// Update is called once per frame
	void Update () {
	}
}
