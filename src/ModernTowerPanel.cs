/*
 * Drives the floating tower context panel: when a tower is selected it shows damage, range and
 * fire-rate upgrade buttons, one or two tower-upgrade icons, sell, abilities and hero buttons, and
 * keeps the panel next to the tower on screen. Start walks the child objects once and, by
 * GameObject name, wires click listeners and hover triggers and records the four frame layouts,
 * then hides the panel. OpenPanel binds it to MapManager.selectedTower, and while active Update
 * repositions it every frame and re-evaluates which buttons are affordable. Hover goes through one
 * name-switching OnPointerEnter and one OnPointerExit that resets all hover feedback.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ModernTowerPanel : MonoBehaviour
{
	/// <summary>
	/// Central game controller used for the selected tower, tower stats, ability lists, resource
	/// checks, sounds and the camera-moving mouse controller.
	/// </summary>
	MapManager mainMapController;
	TowerManager tower;
	public HeroPanel heroPanel;
	public bool heroPanelOpen;
	/// <summary>
	/// Camera that renders the GUI; viewport and world conversions for clamping the panel use this
	/// camera, while the tower is projected with Camera.main.
	/// </summary>
	Camera GUICamera;
	/// <summary>
	/// Arrow shown only when the tower's projected point is outside the viewport; it points from
	/// the panel toward the tower and clicking it recenters the camera.
	/// </summary>
	Button centerCompass;
	Animator compassAnimator;
	bool towerOutScreen;
	float distanceTowerPanel;
	float angleTowerPanel;
	public bool refreshingPanel;
	
	bool openAutoAbilities;
	bool abilitiesPanelOpen;
	
	RectTransform panelTransform;
	Button damageUpgrade;
    Animator damageAnimator;
	Button rangeUpgrade;
    Animator rangeAnimator;
	Button firerateUpgrade;
    Animator firerateAnimator;
	Button heroPanelButton;
    Animator heroPanelButtonAnimator;
    Button sellButton;
    Animator sellButtonAnimator;
    Button abilitiesButton;
    Animator abilitiesButtonAnimator;
    TowerAbilitiesPanel abilitiesPanel;
    Button settingsButton;
    Animator settingsButtonAnimator;
    
    RectTransform upperTowerFrame;
    Button upperTowerButton;
    Animator upperTowerAnimator;
    Button infoUpper;
    Image upper;

    RectTransform lowerTowerFrame;
    Button lowerTowerButton;
    Animator lowerTowerAnimator;
    Button infoLower;
    Image lower;

    RectTransform singleTowerFrame;
    Button singleTowerButton;
    Animator singleTowerAnimator;
    Button infoSingle;
    Image single;
    
	Image damageUpgrades;
	Image firerateUpgrades;
	Image rangeUpgrades;
    
    Button cancelSell;
    Button confirmSell;
    
    /// <summary>
    /// Selects which recorded frame layout TowerPosition clamps with: 0 compact, 1 abilities open,
    /// 2 hero open, 3 both open.
    /// </summary>
    int panelMode;
    
	/// <summary>
	/// Size and centre offset of the current layout, copied from one of the four state sets on
	/// every TowerPosition call.
	/// </summary>
	public float width;
	public float height;
	public float centerX;
	public float centerY;
	/// <summary>
	/// Offset subtracted from the tower centre before it is projected to the screen.
	/// </summary>
	float xShift;
	float yShift;
	/// <summary>
	/// Size and anchored position of the CompactFrame child, captured in Start; the State1, State2
	/// and State3 sets hold the AbilitiesFrame, HeroFrame and AllFrame children the same way.
	/// </summary>
	float widthState0;
	float heightState0;
	float xState0;
	float yState0;
	
	float widthState1;
	float heightState1;
	float xState1;
	float yState1;
	
	float widthState2;
	float heightState2;
	float xState2;
	float yState2;

	float widthState3;
	float heightState3;
	float xState3;
	float yState3;
	
	/// <summary>
	/// Upgrade tower names for the current tower, refilled by InitUpgradesToTowers; index 0 feeds
	/// the single or lower icon and index 1 the upper icon.
	/// </summary>
	List<string> possibleUpgrades;

	/// <summary>
	/// Runs once, so every reference found here is reused for every tower the panel is later opened
	/// on.
	/// </summary>
	void Start()
	{
		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
		GUICamera = GameObject.Find("GUICamera").GetComponent<Camera>();
		panelTransform = gameObject.GetComponent<RectTransform>();
		// Includes this object's own RectTransform; children that are inactive at this point are
		// not returned, so any named element must start active in the scene to be wired.
		var displays = gameObject.GetComponentsInChildren<RectTransform>();
		
        abilitiesPanel = gameObject.GetComponentInChildren<TowerAbilitiesPanel>();
        heroPanel = gameObject.GetComponentInChildren<HeroPanel>();
        
		// Dispatches on the exact GameObject name, so renaming a child in the scene silently
		// leaves its field null and its listeners unattached.
		foreach (var dis in displays)
			switch(dis.name)
			{
                case "Abilities":
                    abilitiesButton = dis.GetComponent<Button>();
                    abilitiesButtonAnimator = dis.GetComponent<Animator>();
                    
                    abilitiesButton.onClick.AddListener(()=> { ToggleAbilitiesPanel(); } );
                            
                    var trigAbilities = dis.gameObject.GetComponent<EventTrigger>();
                    // Hover enter on every element is routed to the two-argument OnPointerEnter
                    // with the element's own GameObject, which then switches on its name.
                    AddPointerEnterTrigger(trigAbilities, OnPointerEnter , EventTriggerType.PointerEnter);
                    // OnPointerExit takes no arguments, so this resolves to the UnityAction
                    // overload of AddEventTrigger.
                    AddEventTrigger(trigAbilities, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                
                case "Sell":
                    sellButton = dis.GetComponent<Button>();
                    sellButtonAnimator = dis.GetComponent<Animator>();
                    
                    sellButton.onClick.AddListener(()=>{ StartSelling(); });
                    
                    var trigSell = dis.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigSell, OnPointerEnter , EventTriggerType.PointerEnter);
                    AddEventTrigger(trigSell, OnPointerExit, EventTriggerType.PointerExit);

                    break;
                    
                    
                // Settings receives hover feedback only; no click listener is attached in this
                // method.
                case "Settings":
                    settingsButton = dis.GetComponent<Button>();
                    settingsButtonAnimator = dis.GetComponent<Animator>();
                    
                    var trigConfigure = dis.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigConfigure, OnPointerEnter , EventTriggerType.PointerEnter);
                    AddEventTrigger(trigConfigure, OnPointerExit, EventTriggerType.PointerExit);
                    
                    break;
                    
                case "Hero":
                    heroPanelButton = dis.GetComponent<Button>();
                    
                    heroPanelButton.onClick.AddListener(()=> { ToggleHeroPanel(); } );
                    heroPanelButtonAnimator = dis.GetComponent<Animator>();
                    
                    var trigScroll = dis.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigScroll, OnPointerEnter , EventTriggerType.PointerEnter);
                    AddEventTrigger(trigScroll, OnPointerExit, EventTriggerType.PointerExit);
                    break;
					
                // Tower-upgrade icon clicks are not wired here, because their targets depend on
                // the tower and are set on each open by InitUpgradesToTowers.
                case "LowerTowerIcon":
                    lowerTowerButton = dis.GetComponent<Button>();
                    lowerTowerAnimator = dis.GetComponent<Animator>();
                    lower = dis.GetComponent<Image>();
                    
					var trigLow = dis.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigLow, OnPointerEnter , EventTriggerType.PointerEnter);
                    AddEventTrigger(trigLow, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                
                case "UpperTowerIcon":
                    upperTowerButton = dis.GetComponent<Button>();
                    upperTowerAnimator = dis.GetComponent<Animator>();
                    upper = dis.GetComponent<Image>();
                    
                    var trigHigh = dis.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigHigh, OnPointerEnter , EventTriggerType.PointerEnter);
                    AddEventTrigger(trigHigh, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                    
                case "SingleTowerIcon":
                    singleTowerButton = dis.GetComponent<Button>();
                    singleTowerAnimator = dis.GetComponent<Animator>();
                    single = dis.GetComponent<Image>();
                    
                    var trigSing = dis.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigSing, OnPointerEnter , EventTriggerType.PointerEnter);
                    AddEventTrigger(trigSing, OnPointerExit, EventTriggerType.PointerExit);
                    break;    
					
                // Info buttons likewise get their click targets per tower in InitUpgradesToTowers.
                case "InfoLower":
                    infoLower = dis.GetComponent<Button>();
                    var trigInfoLow = dis.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigInfoLow, OnPointerEnter , EventTriggerType.PointerEnter);
                    AddEventTrigger(trigInfoLow, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                    
                case "InfoUpper":
					infoUpper = dis.GetComponent<Button>();
                    var trigInfoHi = dis.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigInfoHi, OnPointerEnter , EventTriggerType.PointerEnter);
                    AddEventTrigger(trigInfoHi, OnPointerExit, EventTriggerType.PointerExit);
                    break;
                    
                case "InfoSingle":
                    infoSingle = dis.GetComponent<Button>();
                    var trigInfoSing = dis.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigInfoSing, OnPointerEnter , EventTriggerType.PointerEnter);
                    AddEventTrigger(trigInfoSing, OnPointerExit, EventTriggerType.PointerExit);
                    break;                  
				
				case "Damage":
					damageUpgrade = dis.GetComponent<Button>();
					
					// The character code selects the attribute in UpgradeAttribute and
					// UpgradeLevels: 'D' damage, 'R' range, 'F' fire rate.
					damageUpgrade.onClick.AddListener(()=>{ UpgradeAttribute('D'); } );
					
					damageAnimator = dis.GetComponent<Animator>();
							
					var trigD = dis.gameObject.GetComponent<EventTrigger>();
					AddPointerEnterTrigger(trigD, OnPointerEnter , EventTriggerType.PointerEnter);
					AddEventTrigger(trigD, OnPointerExit, EventTriggerType.PointerExit);
					
					break;
				case "Range":
					rangeUpgrade = dis.GetComponent<Button>();
					
					rangeUpgrade.onClick.AddListener(()=>{ UpgradeAttribute('R'); } );
					
					rangeAnimator = dis.GetComponent<Animator>();
					
					var trigR = dis.gameObject.GetComponent<EventTrigger>();
					AddPointerEnterTrigger(trigR, OnPointerEnter , EventTriggerType.PointerEnter);
					AddEventTrigger(trigR, OnPointerExit, EventTriggerType.PointerExit);

					break;
				case "Firerate":
					firerateUpgrade = dis.GetComponent<Button>();
					
					firerateUpgrade.onClick.AddListener(()=>{ UpgradeAttribute('F'); } );
					firerateAnimator = dis.GetComponent<Animator>();
					
					var trigF = dis.gameObject.GetComponent<EventTrigger>();
					AddPointerEnterTrigger(trigF, OnPointerEnter , EventTriggerType.PointerEnter);
					AddEventTrigger(trigF, OnPointerExit, EventTriggerType.PointerExit);

					break;
				// Container frames whose active state InitUpgradesToTowers switches to show one
				// icon or two.
				case "LTower":
					lowerTowerFrame = dis;
					break;
				case "UTower":
					upperTowerFrame = dis;
					break;
				case "SingleTower":
					singleTowerFrame = dis;
					break;
                            
				// The level bars only show a level-count tooltip on hover and have no click
				// action.
				case "RangeBar":
					var trigRb = dis.gameObject.GetComponent<EventTrigger>();
					AddPointerEnterTrigger(trigRb, OnPointerEnter , EventTriggerType.PointerEnter);
					AddEventTrigger(trigRb, OnPointerExit, EventTriggerType.PointerExit);
					break;
				case "FireRateBar":
					var trigFb = dis.gameObject.GetComponent<EventTrigger>();
					AddPointerEnterTrigger(trigFb, OnPointerEnter , EventTriggerType.PointerEnter);
					AddEventTrigger(trigFb, OnPointerExit, EventTriggerType.PointerExit);
					break;
				case "DamageBar":
					var trigDb = dis.gameObject.GetComponent<EventTrigger>();
					AddPointerEnterTrigger(trigDb, OnPointerEnter , EventTriggerType.PointerEnter);
					AddEventTrigger(trigDb, OnPointerExit, EventTriggerType.PointerExit);
					break;
			
				
				// Level badge images stay hidden until UpgradeLevels finds a level above zero.
				case "d0":
					damageUpgrades = dis.GetComponent<Image>();
					damageUpgrades.enabled = false;
					break;
				case "r0":
					rangeUpgrades = dis.GetComponent<Image>();
					rangeUpgrades.enabled = false;
					break;
				case "f0":
					firerateUpgrades = dis.GetComponent<Image>();
					firerateUpgrades.enabled = false;
					break;
                    
                
                // Confirm and cancel start hidden and are only shown by StartSelling, giving the
                // sell action a second step.
                case "ConfirmSell":
                    confirmSell = dis.GetComponent<Button>();
                    confirmSell.onClick.AddListener(()=> { ConfirmSelling(); } );
                    
                    var trigConfirmSell = dis.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigConfirmSell, OnPointerEnter , EventTriggerType.PointerEnter);
                    AddEventTrigger(trigConfirmSell, OnPointerExit, EventTriggerType.PointerExit);
                    
                    confirmSell.gameObject.SetActive(false);
                    
                    break;
                case "CancelSell":
                    cancelSell = dis.GetComponent<Button>();
                    cancelSell.onClick.AddListener(()=> { CancelSelling(); } );
                    
                    var trigCancelSell = dis.gameObject.GetComponent<EventTrigger>();
                    AddPointerEnterTrigger(trigCancelSell, OnPointerEnter , EventTriggerType.PointerEnter);
                    AddEventTrigger(trigCancelSell, OnPointerExit, EventTriggerType.PointerExit);
                    
                    cancelSell.gameObject.SetActive(false);
                    break;
					
				// The layout frames are read only for their size and anchored position, then
				// hidden; TowerPosition uses these numbers to predict the panel's extent in each
				// panelMode.
				case "CompactFrame":
					widthState0 = dis.sizeDelta[0];
					heightState0 = dis.sizeDelta[1];	
					xState0 = dis.anchoredPosition[0];
					yState0 = dis.anchoredPosition[1];
					dis.gameObject.SetActive(false);
					break;
				case "AbilitiesFrame":
					widthState1 = dis.sizeDelta[0];
					heightState1 = dis.sizeDelta[1];
					xState1 = dis.anchoredPosition[0];
					yState1 = dis.anchoredPosition[1];
					dis.gameObject.SetActive(false);
					break;
				case "HeroFrame":
					widthState2 = dis.sizeDelta[0];
					heightState2 = dis.sizeDelta[1];
					xState2 = dis.anchoredPosition[0];
					yState2 = dis.anchoredPosition[1];
					dis.gameObject.SetActive(false);
					break;
				case "AllFrame":
					widthState3 = dis.sizeDelta[0];
					heightState3 = dis.sizeDelta[1];
					xState3 = dis.anchoredPosition[0];
					yState3 = dis.anchoredPosition[1];
					dis.gameObject.SetActive(false);
					break;

				// The compass starts hidden; TowerPosition shows it whenever the tower leaves the
				// viewport.
				case "CenterOnTower":
					centerCompass = dis.GetComponent<Button>();
					compassAnimator = dis.gameObject.GetComponent<Animator>();
					centerCompass.gameObject.SetActive(false);
					centerCompass.onClick.AddListener(()=> { CenterTower(); } );
					
					var trig = dis.gameObject.GetComponent<EventTrigger>();
					AddPointerEnterTrigger(trig, OnPointerEnter , EventTriggerType.PointerEnter);
					AddEventTrigger(trig, OnPointerExit, EventTriggerType.PointerExit);
					break;
			}
		
		// Registers this instance with the GUI manager so other code can reach it.
		GUIManager.GUIMain.newTowerGUI = this;
		
		// Deactivated until OpenPanel, so Update and its per-frame positioning do not run without
		// a tower.
		gameObject.SetActive(false);
		
        // Gives the hero panel a back reference to this panel before closing it into its initial
        // state.
        heroPanel.towerPanel = this;
		heroPanel.CloseHeroPanel();
	}

	/// <summary>
	/// Places the panel near the selected tower and keeps the current layout's rectangle inside the
	/// GUI camera's view, then decides whether the compass is needed.
	/// </summary>
	void TowerPosition()
	{
        // The tower's world point goes through the main camera to screen pixels and then through
        // the GUI camera to its viewport, putting it in the GUI camera's space.
        Vector3 towerVector =  Camera.main.WorldToScreenPoint(tower.towerCenter - new Vector3(xShift, yShift, 0));
        Vector3 towerViewport = GUICamera.ScreenToViewportPoint(towerVector);
		// Unclamped copy of the tower point, later used to tell whether the tower itself is on
		// screen and where the compass should point.
		Vector3 towerViewportRectHole = towerViewport;
		
		float panelWidth;
		
		// Any panelMode outside 0 to 3 leaves the previous layout values in place.
		switch(panelMode)
		{
			case 0:			
				this.width = widthState0;
				this.height = heightState0;
				this.centerX = xState0;
				this.centerY = yState0;
				break;
			case 1:
				this.width = widthState1;
				this.height = heightState1;	
				this.centerX = xState1;
				this.centerY = yState1;
				break;
			case 2:
				this.width = widthState2;
				this.height = heightState2;	
				this.centerX = xState2;
				this.centerY = yState2;
				break;
			case 3:
				this.width = widthState3;
				this.height = heightState3;	
				this.centerX = xState3;
				this.centerY = yState3;
				break;
		}
		
		
		
		// GUI-camera world coordinates of the screen corners, the bounds that the four clamps
		// below compare against.
		Vector3 screenLeftBottom = GUICamera.ViewportToWorldPoint(new Vector3(0, 0, 0));
        Vector3 screenRightUp = GUICamera.ViewportToWorldPoint(new Vector3(1, 1, 0));
        
        // Si el panel se sale de la imagen a la derecha
        panelWidth = GUICamera.ViewportToWorldPoint(towerViewport).x + (this.width/2 + this.centerX);
        if (panelWidth > screenRightUp.x)
        {
            Vector3 shift = new Vector3(panelWidth - screenRightUp.x, 0, 0);
			
			Vector3 desplaza = new Vector3(GUICamera.ViewportToWorldPoint(towerViewport).x -shift.x,  towerViewport.y, 0);
			
			towerViewport.x = GUICamera.WorldToViewportPoint(desplaza).x;
        }
		
		// Si el panel se sale de la imagen a la izquierda
        panelWidth = GUICamera.ViewportToWorldPoint(towerViewport).x - (this.width/2 - this.centerX);
        if (panelWidth < screenLeftBottom.x)
        {
            Vector3 shift = new Vector3(screenLeftBottom.x - panelWidth, 0, 0);
			
			Vector3 desplaza = new Vector3(GUICamera.ViewportToWorldPoint(towerViewport).x + shift.x,  towerViewport.y, 0);
			
            towerViewport.x =  GUICamera.WorldToViewportPoint(desplaza).x;
        }
	
		// The top check mirrors the right one on the y axis, moving the panel down by its
		// overflow.
		float panelHeight = GUICamera.ViewportToWorldPoint(towerViewport).y + (this.height/2 + this.centerY);
        if(panelHeight > screenRightUp.y)
        {
            Vector3 shift = new Vector3 (0, panelHeight - screenRightUp.y, 0);
			
			Vector3 desplaza = new Vector3(towerViewport.x, GUICamera.ViewportToWorldPoint(towerViewport).y -shift.y,  0);
			
            towerViewport.y = GUICamera.WorldToViewportPoint(desplaza).y;
        }
        
        // Bottom edge of the layout; the required margin depends on the horizontal position
        // checked next.
        panelHeight = GUICamera.ViewportToWorldPoint(towerViewport).y - (this.height/2 - this.centerY);
        // Se sale por abajo si se trata de los niveles
        if(towerViewport.x >= 0.31 && towerViewport.x <= 0.71)
		{
			// When the bottom edge is within the margin, the panel moves so its bottom sits
			// exactly the margin above the screen bottom: e.g. bottom -5, edge 20, margin 60 gives
			// shift -25, so y rises by 35 and the edge lands at 55.
			if (panelHeight < screenLeftBottom.y + 105)
			{
				Vector3 shift = new Vector3(0, -(panelHeight - screenLeftBottom.y), 0);
				Vector3 desplaza = new Vector3(towerViewport.x, GUICamera.ViewportToWorldPoint(towerViewport).y + shift.y + 105,  0);
				
				towerViewport.y = GUICamera.WorldToViewportPoint(desplaza).y;
			}
        }
		else 
		{
			// Outside the central horizontal band the same correction uses a margin of 60 instead
			// of 105.
			if (panelHeight < screenLeftBottom.y +60)
			{
				Vector3 shift = new Vector3(0, -(panelHeight - screenLeftBottom.y), 0);
				Vector3 desplaza = new Vector3(towerViewport.x, GUICamera.ViewportToWorldPoint(towerViewport).y + shift.y + 60,  0);
				
				towerViewport.y = GUICamera.WorldToViewportPoint(desplaza).y;
			}
		}
		
		// z is forced to 0 so the panel stays in the GUI plane whatever depth the viewport
		// conversion returned.
		transform.position = new Vector3(GUICamera.ViewportToWorldPoint(towerViewport).x, 
			GUICamera.ViewportToWorldPoint(towerViewport).y, 0);
		
		// Visibility is judged on the unclamped point, so a tower just off screen still counts as
		// hidden even though the panel was pulled back inside.
		if (towerViewportRectHole.x >= 0 && towerViewportRectHole.x <= 1 && towerViewportRectHole.y >=0 && towerViewportRectHole.y <=1)
		{
            towerOutScreen = false;
            centerCompass.gameObject.SetActive(false);
            // Set on every visible frame; CenterTower clears this flag, so it goes back to true
            // once the recentred tower is inside the viewport.
            mainMapController.mouseController.panelReached = true;
        }
        else
        {
            towerOutScreen = true;
			// Angle in degrees of the vector from the clamped panel point to the real tower point:
			// a tower straight to the right gives 0, straight above gives 90.
			angleTowerPanel = Mathf.Atan2(towerViewportRectHole.y - towerViewport.y, towerViewportRectHole.x - towerViewport.x)*180/Mathf.PI;

            centerCompass.gameObject.SetActive(true);
            // The arrow is rotated by angle minus 270 about z, so 0 becomes -270 and 90 becomes
            // -180.
            centerCompass.transform.localRotation = Quaternion.AngleAxis(angleTowerPanel - 270, new Vector3(0, 0, 1));
        }
    }

    /// <summary>
    /// Hands the tower centre to the mouse controller and starts centering; TowerPosition later
    /// reports arrival by setting panelReached.
    /// </summary>
    void CenterTower()
    {
        mainMapController.soundController.buttonClick.Play();

        mainMapController.mouseController.towerPosition = tower.towerCenter;
        mainMapController.mouseController.centeringTower = true;
        mainMapController.mouseController.panelReached = false;
    }
	
	/// <summary>
	/// Binds the panel to the currently selected tower and rebuilds its contents; the selected
	/// tower must not be null.
	/// </summary>
	public void OpenPanel()
	{		
		GUIManager.GUIMain.resGUI.ClosePanel();
		// Every open starts in compact layout regardless of which sub panels were open before.
		panelMode = 0;
		tower = mainMapController.selectedTower;
		
		// Temporary placement at the tower centre; TowerPosition at the end of this method
		// overwrites it with the clamped position.
		panelTransform.position = tower.towerCenter;
        
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
		
		// Must run after tower is assigned and before activation, because Update reads
		// possibleUpgrades as soon as the object is active.
		InitUpgradesToTowers();
		
		gameObject.SetActive(true);
		
		// Refreshes all three level badges for the new tower, since they still show the previous
		// tower's levels.
		UpgradeLevels('D');
		UpgradeLevels('R');
		UpgradeLevels('F');
		
		GUIManager.GUIMain.towerStatsGUI.OpenPanel(mainMapController.selectedTower);
		
		// Positions the panel immediately rather than waiting for the next Update.
		TowerPosition();
	}
	
	/// <summary>
	/// Hides the panel, its sell confirmation, any open sub panels and the stats panel.
	/// </summary>
	public void ClosePanel()
    {
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
		
		// Clearing the tower means no member that dereferences tower should run until OpenPanel
		// assigns it again.
		tower = null;
		
		if (abilitiesPanelOpen)
		{
            abilitiesPanel.CloseFromButton();
		}
		
		if (heroPanelOpen)
		{
			heroPanel.CloseHeroPanel();
		}
		
		gameObject.SetActive(false);
		
		GUIManager.GUIMain.towerStatsGUI.ClosePanel();
	}
    
    /// <summary>
    /// The name is used as a key into towerStats, so it must match a registered tower type.
    /// </summary>
    public void TowerEncyclopedia(string name)
    {
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
        
        mainMapController.soundController.buttonClick.Play();
        GUIManager.GUIMain.towerEnGUI.OpenTowerEncyclopediaPanel(mainMapController.towerStats[name]);
    }
    
    /// <summary>
    /// Opening or closing is decided by the abilities panel's own abilitiesOpen flag, while the
    /// local flag is only kept for ClosePanel.
    /// </summary>
    public void ToggleAbilitiesPanel()
	{
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
        
        mainMapController.soundController.buttonClick.Play();
        
		if (abilitiesPanel.abilitiesOpen == true)
		{
            // panelMode acts as two bits: abilities adds 1 and hero adds 2, so closing abilities
            // with the hero panel open gives 2, otherwise 0.
            panelMode = heroPanelOpen ? 2 : 0;
            
			abilitiesPanel.CloseFromButton();
			abilitiesPanelOpen = false;
		}
		else
		{
			panelMode = heroPanelOpen ? 3 : 1;

			abilitiesPanelOpen = true;
            // The dictionary lookup needs an entry for the tower type; Update disables this button
            // for types without one, which keeps this click path from reaching a missing key.
            abilitiesPanel.OpenPanel(mainMapController.selectedTower, mainMapController.abilitiesPerTowerType[mainMapController.selectedTower.towerName].Count);
		}
	}
    
    /// <summary>
    /// Uses the same bit scheme as ToggleAbilitiesPanel: hero adds 2, abilities adds 1.
    /// </summary>
    public void ToggleHeroPanel()
    {
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
        
        mainMapController.soundController.buttonClick.Play();
        
		if (heroPanelOpen == true)
		{
			panelMode = abilitiesPanel.abilitiesOpen ? 1 : 0;
			
			heroPanel.CloseHeroPanel();
			heroPanelOpen = false;
		}
		else
		{
			panelMode = abilitiesPanel.abilitiesOpen ? 3 : 2;

			heroPanel.OpenHeroPanel(tower);
			heroPanelOpen = true;

		}
    }

	/// <summary>
	/// Builds the tower-upgrade icons for the current tower; exactly one option uses the single
	/// frame, exactly two use the lower and upper frames, and any other count hides all three.
	/// </summary>
	public void InitUpgradesToTowers() 
	{
		possibleUpgrades = tower.PossibleTowerUpgrades();
		
		if(possibleUpgrades.Count == 1)
		{
            singleTowerFrame.gameObject.SetActive(true);
            lowerTowerFrame.gameObject.SetActive(false);
            upperTowerFrame.gameObject.SetActive(false);

			singleTowerButton.image.sprite = Resources.Load<Sprite>("GUI/TowerMenu/" + possibleUpgrades[0]);
			// The buttons are reused across towers, so old listeners are removed first; without
			// this each open would add another upgrade action to the same click.
			infoSingle.onClick.RemoveAllListeners();
			// The lambda reads the possibleUpgrades field when clicked, so it always uses the list
			// built by the most recent call.
			infoSingle.onClick.AddListener(()=> { TowerEncyclopedia(possibleUpgrades[0]); });
			
			singleTowerButton.onClick.RemoveAllListeners();
			singleTowerButton.onClick.AddListener(()=> { UpgradeToTower(possibleUpgrades[0]); } );
            
			// An icon is clickable only when the tower reports the upgrade as allowed and the game
			// is not in the scouting phase.
			if (tower.CheckUpgradeToTower(mainMapController.towerStats[possibleUpgrades[0]]) && GUIManager.GUIMain.scoutingPhase == false)
            {
				single.color = new Color(1f, 1f, 1f, 1f);
				singleTowerButton.enabled = true;
			}
			else
			{
				// Unavailable icons get a translucent red tint and lose their grow animation and
				// clicks; Update repeats this check every frame as conditions change.
				single.color = new Color(0.8f, 0f, 0f, 0.8f);
				singleTowerAnimator.SetBool("grows", false);
				singleTowerButton.enabled = false;
			}
		}
		else if(possibleUpgrades.Count == 2)
		{
            // Index 0 maps to the lower icon and index 1 to the upper icon, matching the hover
            // tooltips in OnPointerEnter.
            singleTowerFrame.gameObject.SetActive(false);
            lowerTowerFrame.gameObject.SetActive(true);
            upperTowerFrame.gameObject.SetActive(true);

			lowerTowerButton.onClick.RemoveAllListeners();
			upperTowerButton.onClick.RemoveAllListeners();
			
			infoLower.onClick.RemoveAllListeners();
			infoUpper.onClick.RemoveAllListeners();
			
			infoLower.onClick.AddListener(()=> { TowerEncyclopedia(possibleUpgrades[0]); });
			infoUpper.onClick.AddListener(()=> { TowerEncyclopedia(possibleUpgrades[1]); });
			
			lowerTowerButton.image.sprite = Resources.Load<Sprite>("GUI/TowerMenu/" + possibleUpgrades[0]);
			lowerTowerButton.onClick.AddListener(()=> { UpgradeToTower(possibleUpgrades[0]); } );
            
			
			upperTowerButton.image.sprite = Resources.Load<Sprite>("GUI/TowerMenu/" + possibleUpgrades[1]);
			upperTowerButton.onClick.AddListener(()=> { UpgradeToTower(possibleUpgrades[1]); } );
			
			if (tower.CheckUpgradeToTower(mainMapController.towerStats[possibleUpgrades[1]]) && GUIManager.GUIMain.scoutingPhase == false)
            {
				upper.color = new Color(1f, 1f, 1f, 1f);
				upperTowerButton.enabled = true;
			}
			else
			{
				upper.color = new Color(0.8f, 0f, 0f, 0.8f);
				upperTowerAnimator.SetBool("grows", false);
				upperTowerButton.enabled = false;
			}
			
			if (tower.CheckUpgradeToTower(mainMapController.towerStats[possibleUpgrades[0]]) && GUIManager.GUIMain.scoutingPhase == false)
            {
				lower.color = new Color(1f, 1f, 1f, 1f);
				lowerTowerButton.enabled = true;
			}
			else
			{
				lower.color = new Color(0.8f, 0f, 0f, 0.8f);
				lowerTowerAnimator.SetBool("grows", false);
				lowerTowerButton.enabled = false;
			}
		}
		else
		{
            // With no options, or more than two, no tower-upgrade icon is shown.
            singleTowerFrame.gameObject.SetActive(false);
            lowerTowerFrame.gameObject.SetActive(false);
            upperTowerFrame.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// After the map controller performs the upgrade, the panel is closed and reopened so every
	/// element is rebuilt from the selected tower, back in compact layout.
	/// </summary>
	public void UpgradeToTower(string name)
	{
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
        
		mainMapController.soundController.buttonClick.Play();
        mainMapController.UpgradeTower(name);
		
        GUIManager.GUIMain.Tttp.HideTooltip();
		ClosePanel();
		OpenPanel();
	}
	
	/// <summary>
	/// Applies one level of the chosen attribute and refreshes the stats panel, level badge and
	/// button states.
	/// </summary>
	public void UpgradeAttribute(char C)
	{		
		mainMapController.soundController.buttonClick.Play();
        
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
        
		switch(C)
		{
			case 'D':
                tower.upgradeDamage();
				GUIManager.GUIMain.towerStatsGUI.UpdateDamage(tower);
                
                UpgradeLevels(C);
				GUIManager.GUIMain.lowerGUI.CleanTempCosts();
				
				// The pointer is still over the button after the click and no new enter event
				// fires, so the tooltip and preview are refreshed here for the next level, or
				// hidden once the maximum is reached.
				if (tower.damageUpgradeLevel < tower.maxDamageUpgradeLevel)
				{            
					GUIManager.GUIMain.Cttp.UpdateTooltip("UpgradeDamage");
					GUIManager.GUIMain.towerStatsGUI.UpdateTempDamage(tower);
				}
				else
				{
					GUIManager.GUIMain.Cttp.HideTooltip();
					GUIManager.GUIMain.towerStatsGUI.ClearTempUpdateDamage();
				}
				break;
				
			case 'R':							
                tower.upgradeRange();
				GUIManager.GUIMain.towerStatsGUI.UpdateRange(tower);
                
                UpgradeLevels(C);
                GUIManager.GUIMain.lowerGUI.CleanTempCosts();
				
				if (tower.rangeUpgradeLevel < tower.maxRangeUpgradeLevel)
				{  
					GUIManager.GUIMain.Cttp.UpdateTooltip("UpgradeRange");
					GUIManager.GUIMain.towerStatsGUI.UpdateTempRange(tower);
                    
					// Preview radius is base radius times range times one plus all range
					// modifiers, with the bonus at the new level; e.g. radius 1, range 10, bonus
					// 0.1 and other modifiers 0 gives 11.
					tower.PreviewRange(tower.baseRangeAreaSpriteRadius*tower.range*(1
						 + tower.upgradeRangeMod + tower.upgrades[tower.rangeUpgradeLevel]  
						 + tower.rangeTempMod + tower.rangeMod + tower.heroRangeMod));
				}
				else
				{
					GUIManager.GUIMain.Cttp.HideTooltip();
					GUIManager.GUIMain.towerStatsGUI.ClearTempUpdateRange();
					tower.HidePreviewRange();
				}	
				break;
				
			case 'F':
				tower.upgradeFireRate();
				GUIManager.GUIMain.towerStatsGUI.UpdateFireRate(tower);
                
                UpgradeLevels(C);
                
				if (tower.firerateUpgradeLevel < tower.maxFirerateUpgradeLevel)
				{  
					GUIManager.GUIMain.Cttp.UpdateTooltip("UpgradeFireRate");
					GUIManager.GUIMain.towerStatsGUI.UpdateTempFireRate(tower);
				}
				else
				{
					GUIManager.GUIMain.Cttp.HideTooltip();
					GUIManager.GUIMain.towerStatsGUI.ClearTempUpdateFireRate();
				}		
				break;
		}
		
		// Upgrading spends resources, so affordability of all three buttons is rechecked right
		// away.
		UpgradeButtons();
	}
	
    /// <summary>
    /// Each attribute button is enabled with a white tint only when the map controller confirms
    /// resources for it and the game is not scouting; otherwise it is disabled and tinted red.
    /// </summary>
    public void UpgradeButtons()
    {            
		if (!mainMapController.CheckResourcesUpgrade('D') || GUIManager.GUIMain.scoutingPhase == true)
        {
            damageUpgrade.enabled = false;
            damageUpgrade.image.color = new Color(0.8f, 0f, 0f, 0.8f);
        }
        else
        {
            damageUpgrade.enabled = true;
            damageUpgrade.image.color = new Color(1f, 1f, 1f, 1f);
        }
        
        if (!mainMapController.CheckResourcesUpgrade('R') || GUIManager.GUIMain.scoutingPhase == true)
        {
            rangeUpgrade.enabled = false;
            rangeUpgrade.image.color = new Color(0.8f, 0f, 0f, 0.8f);
        }
        else
        {
            rangeUpgrade.enabled = true;
            rangeUpgrade.image.color = new Color(1f, 1f, 1f, 1f);
        }
        
        if (!mainMapController.CheckResourcesUpgrade('F') || GUIManager.GUIMain.scoutingPhase == true)
        {
            firerateUpgrade.enabled = false;
            firerateUpgrade.image.color = new Color(0.8f, 0f, 0f, 0.8f);
        }
        else
        {
            firerateUpgrade.enabled = true;
            firerateUpgrade.image.color = new Color(1f, 1f, 1f, 1f);
        }
	}
	
	/// <summary>
	/// Shows the badge sprite for the attribute's current level, or hides the badge at level 0.
	/// </summary>
	public void UpgradeLevels(char cat)
	{		
		switch(cat)
		{
			case 'D':
				int currLevel = tower.damageUpgradeLevel;
				int maxLevel = tower.maxDamageUpgradeLevel;

				if(currLevel > 0)
				{
					// The sprite path is built from the level number, e.g. level 3 loads
					// GUI/TowerMenu/l3, so a sprite must exist for every reachable level.
					damageUpgrades.sprite = Resources.Load<Sprite>("GUI/TowerMenu/"+"l"+currLevel);
					damageUpgrades.enabled = true;
				}
				else
				{
					damageUpgrades.enabled = false;
				}

				break;
				
			case 'R':
                
				// Variables declared in one switch section are in scope for the whole switch, so
				// the later cases reassign rather than redeclare them.
				currLevel = tower.rangeUpgradeLevel;
				maxLevel = tower.maxRangeUpgradeLevel;
				
				if(currLevel > 0)
				{
					rangeUpgrades.sprite = Resources.Load<Sprite>("GUI/TowerMenu/"+"l"+currLevel);
					rangeUpgrades.enabled = true;
				}
				else
				{
					rangeUpgrades.enabled = false;
				}
            
				break;
				
			case 'F':
                
				currLevel = tower.firerateUpgradeLevel;
				maxLevel = tower.maxFirerateUpgradeLevel;
				
				if(currLevel > 0)
				{
					firerateUpgrades.sprite = Resources.Load<Sprite>("GUI/TowerMenu/"+"l"+currLevel);
					firerateUpgrades.enabled = true;
				}
				else
				{
					firerateUpgrades.enabled = false;
				}
				break;
		}
            
	}

	/// <summary>
	/// While a tower is selected, the panel follows the camera and re-evaluates buttons every
	/// frame, since resources and phase can change without any panel input.
	/// </summary>
	void Update()
	{
		if (mainMapController.selectedTower != null)
        {
			TowerPosition();
            
			// Towers whose type has no entry in the abilities table get a disabled, red-tinted
			// abilities button.
			if (mainMapController.abilitiesPerTowerType.ContainsKey(mainMapController.selectedTower.towerName))
			{
                abilitiesButton.enabled = true;
                abilitiesButtonAnimator.enabled = true;
                abilitiesButton.GetComponent<Image>().color = Color.white;
			}
			else
			{
                abilitiesButton.enabled = false;
                abilitiesButtonAnimator.enabled = false;
                abilitiesButton.GetComponent<Image>().color = Color.red;
			}
			
			// Repeats the InitUpgradesToTowers availability check so icons light up or grey out as
			// soon as conditions change.
			if (possibleUpgrades.Count == 1)
            {
				if (tower.CheckUpgradeToTower(mainMapController.towerStats[possibleUpgrades[0]]) &&  GUIManager.GUIMain.scoutingPhase == false)
				{
					single.color = new Color(1f, 1f, 1f, 1f);
					singleTowerButton.enabled = true;
				}
				else
				{
					single.color = new Color(0.8f, 0f, 0f, 0.8f);
					singleTowerAnimator.SetBool("grows", false);
					singleTowerButton.enabled = false;
				}
			}
			else if(possibleUpgrades.Count == 2)
			{
				if (tower.CheckUpgradeToTower(mainMapController.towerStats[possibleUpgrades[1]]) &&  GUIManager.GUIMain.scoutingPhase == false)
				{
					upper.color = new Color(1f, 1f, 1f, 1f);
					upperTowerButton.enabled = true;
				}
				else
				{
					upper.color = new Color(0.8f, 0f, 0f, 0.8f);
					upperTowerAnimator.SetBool("grows", false);
					upperTowerButton.enabled = false;
				}
				
				if (tower.CheckUpgradeToTower(mainMapController.towerStats[possibleUpgrades[0]]) &&  GUIManager.GUIMain.scoutingPhase == false)
				{
					lower.color = new Color(1f, 1f, 1f, 1f);
					lowerTowerButton.enabled = true;
				}
				else
				{
					lower.color = new Color(0.8f, 0f, 0f, 0.8f);
					lowerTowerAnimator.SetBool("grows", false);
					lowerTowerButton.enabled = false;
				}
			}
		
            UpgradeButtons();
        }
	}
    
    /// <summary>
    /// First step of selling: reveals the confirm and cancel buttons; most other panel actions hide
    /// them again.
    /// </summary>
    public void StartSelling()
    {
        confirmSell.gameObject.SetActive(true);
        cancelSell.gameObject.SetActive(true);
    }
    
    public void CancelSelling()
    {
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Sells the bound tower and closes the panel, which also clears the tower reference.
    /// </summary>
    public void ConfirmSelling()
    {
        GUIManager.GUIMain.ttp.HideTooltip();
        
        confirmSell.gameObject.SetActive(false);
        cancelSell.gameObject.SetActive(false);
        
        tower.SellTower();
        ClosePanel();
    }

	/// <summary>
	/// Empty overload that lets the method group OnPointerEnter convert to
	/// UnityAction&lt;BaseEventData&gt; for AddPointerEnterTrigger's parameter.
	/// </summary>
	void OnPointerEnter(BaseEventData dataObject)
    {}

    /// <summary>
    /// Hover handler for all wired elements, keyed by the GameObject names used in Start.
    /// </summary>
    void OnPointerEnter(BaseEventData dataObject, GameObject hovered)
    {
		switch(hovered.name)
        {
			case "SingleTowerIcon":
				// Icon tooltips use the same indices as InitUpgradesToTowers: single and lower
				// read index 0, upper reads index 1.
				GUIManager.GUIMain.Tttp.SetTooltip(possibleUpgrades[0], true);
				singleTowerAnimator.SetBool("grows", true);
				break;
			case "UpperTowerIcon":
				GUIManager.GUIMain.Tttp.SetTooltip(possibleUpgrades[1], true);
				upperTowerAnimator.SetBool("grows", true);
                break;
			case "LowerTowerIcon":
				GUIManager.GUIMain.Tttp.SetTooltip(possibleUpgrades[0], true);
				lowerTowerAnimator.SetBool("grows", true);
                break;
            
			case "InfoUpper":
				GUIManager.GUIMain.ttp.SetTooltip("Towers Encyclopedia: " + possibleUpgrades[1]);
				break;
			case "InfoLower":
				GUIManager.GUIMain.ttp.SetTooltip("Towers Encyclopedia: " + possibleUpgrades[0]);
				break;
			case "InfoSingle":
				GUIManager.GUIMain.ttp.SetTooltip("Towers Encyclopedia: " + possibleUpgrades[0]);
				break;
            
            case "Abilities":
                if(abilitiesButton.enabled == true)
                {
                    GUIManager.GUIMain.ttp.SetTooltip("Towers abilities panel");
                    abilitiesButtonAnimator.SetBool("grows", true);
                }
                else
                {
                    GUIManager.GUIMain.ttp.SetTooltip("The tower has no special abilities");
                }
                break;
            
			case "Sell":
                // The sale tooltip receives the tower's name and the value SellTowerValue reports.
                GUIManager.GUIMain.Cttp.SaleTooltip(tower.towerName, tower.SellTowerValue());
                sellButtonAnimator.SetBool("grows", true);
				break;
            
            case "Settings":
				GUIManager.GUIMain.ttp.SetTooltip("Tower Settings Panel [Not implemented yet]");
                settingsButtonAnimator.SetBool("grows", true);
				break;
            
            
			case "Hero":
				GUIManager.GUIMain.ttp.SetTooltip("Hero Panel");
                heroPanelButtonAnimator.SetBool("grows", true);
				break;
                
            
            
			// Below the maximum, hovering previews the next damage level in the stats panel; at
			// the maximum only a level count is shown.
			case "Damage":
                damageAnimator.SetBool("grows", true);
                 if (tower.damageUpgradeLevel < tower.maxDamageUpgradeLevel)
				{
                    GUIManager.GUIMain.Cttp.SetTooltip("UpgradeDamage", false);
					GUIManager.GUIMain.towerStatsGUI.UpdateTempDamage(tower);
				}
				else 
				{
					GUIManager.GUIMain.ttp.SetTooltip("Max. damage level reached: " + tower.damageUpgradeLevel + "/" + tower.maxDamageUpgradeLevel);
				}
				break;
			case "Range":
                rangeAnimator.SetBool("grows", true);
                if (tower.rangeUpgradeLevel < tower.maxRangeUpgradeLevel)
				{
					GUIManager.GUIMain.Cttp.SetTooltip("UpgradeRange", false);
					GUIManager.GUIMain.towerStatsGUI.UpdateTempRange(tower);
					
					// Shows the range circle for the next level with the same formula
					// UpgradeAttribute uses after a click.
					tower.PreviewRange(tower.baseRangeAreaSpriteRadius*tower.range*(1
						 + tower.upgradeRangeMod + tower.upgrades[tower.rangeUpgradeLevel]  
						 + tower.rangeTempMod + tower.rangeMod + tower.heroRangeMod));
				}
				break;
			case "Firerate":
                firerateAnimator.SetBool("grows", true);
                if (tower.firerateUpgradeLevel < tower.maxFirerateUpgradeLevel)
				{
					GUIManager.GUIMain.Cttp.SetTooltip("UpgradeFireRate", false);
					GUIManager.GUIMain.towerStatsGUI.UpdateTempFireRate(tower);
				}
				break;
			case "DamageBar":
                GUIManager.GUIMain.ttp.SetTooltip("Damage upgrades: " + tower.damageUpgradeLevel + "/" + tower.maxDamageUpgradeLevel);
                break;
			case "RangeBar":
                GUIManager.GUIMain.ttp.SetTooltip("Range upgrades: " + tower.rangeUpgradeLevel + "/" + tower.maxRangeUpgradeLevel);
                break;
			case "FireRateBar":
                GUIManager.GUIMain.ttp.SetTooltip("Firerate upgrades: " + tower.firerateUpgradeLevel + "/" + tower.maxFirerateUpgradeLevel);
                break;
                
                
            case "ConfirmSell":
				GUIManager.GUIMain.ttp.SetTooltip("Sell Tower");
				break;
            
            case "CancelSell":
				GUIManager.GUIMain.ttp.SetTooltip("Cancel Selling");
				break;
                
            
            case "CenterOnTower":
				GUIManager.GUIMain.ttp.SetTooltip("Click to center on Tower");
                compassAnimator.SetBool("grows", true);
				break;
		}
	}
	
    /// <summary>
    /// Resets every kind of hover feedback at once, whichever element was left, so one handler
    /// serves all elements.
    /// </summary>
    void OnPointerExit()
    {
		GUIManager.GUIMain.towerStatsGUI.ClearTempUpdateDamage();
		GUIManager.GUIMain.towerStatsGUI.ClearTempUpdateRange();
		GUIManager.GUIMain.towerStatsGUI.ClearTempUpdateFireRate();
        
		GUIManager.GUIMain.Tttp.HideTooltip();
		GUIManager.GUIMain.ttp.HideTooltip();
		GUIManager.GUIMain.Cttp.HideTooltip();
        
        abilitiesButtonAnimator.SetBool("grows", false);
        singleTowerAnimator.SetBool("grows", false);
        upperTowerAnimator.SetBool("grows", false);
        lowerTowerAnimator.SetBool("grows", false);
        sellButtonAnimator.SetBool("grows", false);
        settingsButtonAnimator.SetBool("grows", false);
        heroPanelButtonAnimator.SetBool("grows", false);        
        damageAnimator.SetBool("grows", false);
        rangeAnimator.SetBool("grows", false);
        firerateAnimator.SetBool("grows", false);
        
		// The compass animator is only touched while the compass object is active.
		if (centerCompass.IsActive())
		{
			compassAnimator.SetBool("grows", false);
		}
		
        // Dereferences tower, so this runs on the assumption that a tower is bound whenever a
        // pointer exit arrives.
        tower.HidePreviewRange();
	}
	
	/// <summary>
	/// Adds a new entry to the trigger's list instead of replacing one, so calling it twice for the
	/// same event makes the action run twice.
	/// </summary>
	void AddEventTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => { action(eventData); } );
        
        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };
        evTrig.delegates.Add(entry);
    }
    
    /// <summary>
    /// Registers a pointer-enter entry that calls the two-argument OnPointerEnter with the
    /// trigger's GameObject, then appends a second entry of the given type with an empty callback.
    /// </summary>
    void AddPointerEnterTrigger(EventTrigger evTrig, UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        
		AddEventTrigger(evTrig, (d) => { OnPointerEnter(d, evTrig.gameObject); }, EventTriggerType.PointerEnter);
        
        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };
        evTrig.delegates.Add(entry);
    }
	
	/// <summary>
	/// Parameterless variant: the event data is dropped and the action is called with no arguments.
	/// </summary>
	void AddEventTrigger(EventTrigger evTrig, UnityAction action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => { action(); } );
        
        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };
        evTrig.delegates.Add(entry);
        
    }

}
