/*
 * Sets up the main menu. When the UsingGJ preference is 1, it creates zeroed Bronze, Silver, Gold
 * and Platinum keys if they are absent, then finds named children and wires the difficulty, SFX,
 * music and pseudo-random buttons. Sound settings and the pseudo-random flag live in
 * TempPlayerManager.tPM; each toggle flips its flag and mirrors it in an X or tick image and a
 * volume. OnGUI hides the system cursor outside a fixed rectangle and draws a texture cursor every
 * frame. Choosing a difficulty stores 0 to 3 and loads the map01 scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {

	public Button easy, intermediate, hard, hell, sfx, music, pseudoButton;
	public Image sfxX, musicX, pseudoTick;

	private int cursorSizeX = 64;
	private int cursorSizeY = 64;
	private Texture mouseCursor;
	private int screenWidth, screenHeigth;

	public AudioSource OST, buttonClick;

	// Use this for initialization
	void Start () {	

		if(PlayerPrefs.GetInt ("UsingGJ") == 1) {

			if(!PlayerPrefs.HasKey("Bronze")) {
				PlayerPrefs.SetInt ("Bronze", 0);
			}
			if(!PlayerPrefs.HasKey("Silver")) {
				PlayerPrefs.SetInt ("Silver", 0);
			}
			if(!PlayerPrefs.HasKey("Gold")) {
				PlayerPrefs.SetInt ("Gold", 0);
			}
			if(!PlayerPrefs.HasKey("Platinum")) {
				PlayerPrefs.SetInt ("Platinum", 0);
			}
		}

		RectTransform[] temp = GetComponentsInChildren<RectTransform>();
		
		foreach(RectTransform g in temp) {
			// Matching is by exact object name; a field whose name is not found keeps whatever the
			// Inspector assigned.
			switch(g.name) {

			case "PseudoButton":
				pseudoButton = g.GetComponent<Button>();
				pseudoButton.onClick.AddListener(delegate {TogglePseudoRandom();});
				break;

			case "PseudoActive":
				pseudoTick = g.GetComponent<Image>();
				pseudoTick.enabled = TempPlayerManager.tPM.pseudoRandom;
				break;

			case "D1":
				easy = g.GetComponent<Button>();
				easy.onClick.AddListener(delegate {StartGame(0);});
				break;

			case "D2":
				intermediate = g.GetComponent<Button>();
				intermediate.onClick.AddListener(delegate {StartGame(1);});
				break;

			case "D3":
				hard = g.GetComponent<Button>();
				hard.onClick.AddListener(delegate {StartGame(2);});
				break;

			case "D4":
				hell = g.GetComponent<Button>();
				hell.onClick.AddListener(delegate {StartGame(3);});
				break;

			case "SFXButton":
				sfx = g.GetComponent<Button>();
				sfx.onClick.AddListener(delegate {ToggleSFX();});
				break;

			case "SFXX":
				// GetComponentInChildren checks the object itself first, so it takes an Image on
				// SFXX before looking at its children.
				sfxX = g.GetComponentInChildren<Image>();
				sfxX.enabled = false;
				break;

			case "MusicX":
				musicX = g.GetComponentInChildren<Image>();
				musicX.enabled = false;
				break;

			case "MusicButton":
				music = g.GetComponent<Button>();
				music.onClick.AddListener(delegate {ToggleMusic();});
				break;
			}
		}

		// init Audio
		OST = GameObject.Find("OST").GetComponent<AudioSource>();
		// Stopping before Play restarts the track from the beginning each time the menu starts.
		OST.Stop ();
		OST.Play ();

		// Must follow the child search, because musicX and sfxX are found there.
		if(TempPlayerManager.tPM.musicOn) {
			OST.volume = 0.5f;
			musicX.enabled = false;
		}
		else {
			OST.volume = 0f;
			musicX.enabled = true;
		}

		// The click source is created at runtime, so its volume is set here from the stored SFX
		// flag.
		buttonClick = gameObject.AddComponent<AudioSource>();
		buttonClick.clip = Resources.Load<AudioClip>("Sounds/Click");
		
		if(TempPlayerManager.tPM.sfxOn) {
			buttonClick.volume = 1f;
			sfxX.enabled = false;
		}
		else {
			buttonClick.volume = 0f;
			sfxX.enabled = true;
		}

		// Init Cursors
		this.mouseCursor = (Texture)Resources.Load("GUI/Graphics/MousePointer");
		
		// Display Cursors
		Cursor.visible = false;
		
		//screen size
		screenWidth = Screen.width;
		screenHeigth = Screen.height;

		// init time
		Time.timeScale = 1.0f;
	}

	void OnGUI() {
		// Mouse coordinates are in pixels from the bottom-left, so the system cursor shows only
		// inside this fixed box; (600, 300) is inside it.
		if(Input.mousePosition.x > 490 && Input.mousePosition.x < 787 &&
		   Input.mousePosition.y > 260 && Input.mousePosition.y < 416) {
			
			// cursor is visible in game panel
			Cursor.visible = true;
		}
		else {
			Cursor.visible = false;
		}
		
		// GUI y runs from the top, so the mouse y is flipped. On a 720-pixel-high screen, a mouse
		// y of 700 draws at 720 - 700 - 8 = 12. screenHeigth is read only once, in Start.
		GUI.DrawTexture(new Rect(Input.mousePosition.x, screenHeigth - Input.mousePosition.y - 8f, cursorSizeX, cursorSizeY), this.mouseCursor);
	}

	// manage pseudo random numbers
	public void TogglePseudoRandom() {
		buttonClick.Play();

		if(TempPlayerManager.tPM.pseudoRandom) {
			TempPlayerManager.tPM.pseudoRandom = false;
			pseudoTick.enabled = false;
		} else {
			TempPlayerManager.tPM.pseudoRandom = true;
			pseudoTick.enabled = true;
		}
	}

	// toggle sound effects on/off
	public void ToggleSFX() {
		if(TempPlayerManager.tPM.sfxOn) {
			TempPlayerManager.tPM.sfxOn = false;
			buttonClick.volume = 0f;
			sfxX.enabled = true;
		}
		else {
			TempPlayerManager.tPM.sfxOn = true;
			buttonClick.volume = 1f;
			sfxX.enabled = false;
			// Plays only after unmuting, so the click is audible as confirmation.
			buttonClick.Play ();
		}
	}

	// toggle music on/off
	public void ToggleMusic() {
		if(TempPlayerManager.tPM.musicOn) {
			buttonClick.Play ();
			TempPlayerManager.tPM.musicOn = false;
			OST.volume = 0f;
			musicX.enabled = true;
		}
		else {
			buttonClick.Play ();
			TempPlayerManager.tPM.musicOn = true;
			OST.volume = 1f;
			musicX.enabled = false;
		}
	}

	// starts game scene
	public void StartGame(int diff) {
		buttonClick.Play ();
		TempPlayerManager.tPM.diffLevel = diff;
		// The difficulty is stored before the scene loads, so the map scene can read it from
		// TempPlayerManager.
		Application.LoadLevel("map01");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
