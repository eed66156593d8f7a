/*
 * Drives the victory screen. Start registers the panel with GUIManager, finds its child widgets by
 * object name, wires the two buttons and hides the panel. Victory must therefore run after Start,
 * because it relies on those fields. Victory shows the panel and awards one to three stars from
 * the castle's remaining health. It also grants a matching trophy once per device, fills the stat
 * texts and submits the total score to the enabled score services.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinPanel : MonoBehaviour
{
	private RectTransform panelPosition;

	private Button restartButton;
	private Button backToMenuButton;

	private Image st1;
	private Image st2;
	private Image st3;

	private Text kills;
	private Text experience;
	private Text health;
	private Text total;

	// Use this for initialization
	void Start ()
	{
		// Registering before the panel hides itself lets GUIManager reach it later to call
		// Victory.
		GUIManager.GUIMain.victoryPanel = this;

		panelPosition = this.gameObject.GetComponent<RectTransform>();

		// Children are matched only by exact object name. A child that is missing or renamed
		// leaves its field null, and Victory then throws when it uses that field.
		RectTransform[] objects = this.gameObject.GetComponentsInChildren<RectTransform>();

		foreach (RectTransform currentObject in objects)
		{
			switch (currentObject.name)
			{
                    case "RestartButton":
					restartButton = currentObject.GetComponent<Button>();
					restartButton.onClick.AddListener(() => {RestartLevel();});
					break;

					case "MenuButton":
					backToMenuButton = currentObject.GetComponent<Button>();
					backToMenuButton.onClick.AddListener(() => {ReturnToMenu();});
					break;
					
					case "St1":
					st1 = currentObject.GetComponent<Image>();
					break;
					
					case "St2":
					st2 = currentObject.GetComponent<Image>();
					break;
					
					case "St3":
					st3 = currentObject.GetComponent<Image>();
					break;
					
					case "Kills":
					kills = currentObject.GetComponent<Text>();
					break;
					
					case "Experience":
					experience = currentObject.GetComponent<Text>();
					break;

					case "Health":
					health = currentObject.GetComponent<Text>();
					break;

					case "Total":
					total = currentObject.GetComponent<Text>();
					break;
			}
		}

		// Deactivation comes after the lookup because GetComponentsInChildren skips inactive
		// children by default.
		this.gameObject.SetActive(false);

		return;
	}

	public void Victory ()
	{
		this.gameObject.SetActive(true);

		panelPosition.position = new Vector2(0.0f,0.0f);

		float currentHealth = GUIManager.GUIMain.mainMapController.currentCastleHealth;
		float maxHealth = GUIManager.GUIMain.mainMapController.castleHealth;

		// Three stars need exactly full health, and two need at least half. For example, with a
		// max of 100, a current health of 50 gives two stars and 49 gives one.
		if (currentHealth == maxHealth)
		{
			st1.enabled = true;
			st2.enabled = true;
			st3.enabled = true;

            if (PlayerPrefs.GetInt("UsingGJ") == 1)
            {
                // With difficulty 1 or higher and no logged-in user, control falls to the else
                // branch. Its own user check then fails, so no trophy is granted.
                if (GUIManager.GUIMain.mainMapController.diffLevel >= 1 && GJAPI.User != null)
                {
					// The PlayerPrefs flag keeps each trophy from being added again on later wins
					// on the same device.
					if (PlayerPrefs.GetInt("Platinum") != 1)
					{
		                GJAPI.Trophies.Add(22312);
						GJAPIHelper.Trophies.ShowTrophyUnlockNotification(22312);
		            	PlayerPrefs.SetInt("Platinum", 1);
					}
                }
                else
                {
				    if (PlayerPrefs.GetInt("Gold") != 1 && GJAPI.User != null)
					{
			        	GJAPI.Trophies.Add(22311);
						GJAPIHelper.Trophies.ShowTrophyUnlockNotification(22311);
			        	PlayerPrefs.SetInt("Gold", 1);
					}
                }
            }
		}
		else if (currentHealth >= (maxHealth / 2))
		{
			st1.enabled = true;
			st2.enabled = true;
			st3.enabled = false;

            if (PlayerPrefs.GetInt("UsingGJ") == 1)
            {
			    if (PlayerPrefs.GetInt("Silver") != 1 && GJAPI.User != null) 
				{
		            GJAPI.Trophies.Add(22310);
					GJAPIHelper.Trophies.ShowTrophyUnlockNotification(22310);
		        	PlayerPrefs.SetInt("Silver", 1);
				}
            }
		}
		else
		{
			st1.enabled = true;
			st2.enabled = false;
			st3.enabled = false;

            if (PlayerPrefs.GetInt("UsingGJ") == 1)
            {
			    if (PlayerPrefs.GetInt("Bronze") != 1 && GJAPI.User != null) 
				{
		            GJAPI.Trophies.Add(22308);
					GJAPIHelper.Trophies.ShowTrophyUnlockNotification(22308);
		        	PlayerPrefs.SetInt("Bronze", 1);
				}
            }
		}

		kills.text = GUIManager.GUIMain.mainMapController.totalKills.ToString() + "/" + GUIManager.GUIMain.mainMapController.totalEnemies.ToString();
		experience.text = GUIManager.GUIMain.mainMapController.experience.ToString();
		health.text = GUIManager.GUIMain.mainMapController.currentCastleHealth.ToString() + "/" + GUIManager.GUIMain.mainMapController.castleHealth.ToString();
		
		// The displayed total is also the score source below: the text is parsed back into a
		// number for submission.
		total.text = GUIManager.GUIMain.mainMapController.CalculateTotalScore().ToString();

        // Only positive totals are sent. A guest score gets a name with a random suffix from 0 to
        // 99999, since the integer Random.Range excludes its upper bound.
        if (PlayerPrefs.GetInt("UsingGJ") == 1 && int.Parse(total.text) > 0)
        {
            if (GJAPI.User != null)
            {
                GJAPI.Scores.Add(total.text, (uint)int.Parse(total.text), 62097);
            }
            else
            {
                GJAPI.Scores.AddForGuest(total.text, (uint)int.Parse(total.text), "Guest" + Random.Range(0,100000), 62097);
            }
        }

        if (PlayerPrefs.GetInt("UsingKONG") == 1)
        {
            // In a web build this calls the page's JavaScript stats API with the same total.
            Application.ExternalCall("kongregate.stats.submit","Highscore",(uint)int.Parse(total.text));
        }
	}

	/// <summary>
	/// Both buttons play the click sound and then load a scene by name, which discards the current
	/// one.
	/// </summary>
	public void RestartLevel ()
	{
		GUIManager.GUIMain.mainMapController.soundController.buttonClick.Play();

		Application.LoadLevel("map01");
	}
	
	public void ReturnToMenu ()
	{
		GUIManager.GUIMain.mainMapController.soundController.buttonClick.Play();

		Application.LoadLevel("IntroMenu");
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
