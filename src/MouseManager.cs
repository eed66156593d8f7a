/*
 * Drives the main map camera and the placement modes from mouse and keyboard input, and draws its
 * own cursor in place of the hidden system one. Each frame Update first applies wheel zoom, key
 * zoom and middle-button drag, then runs the tower, resource-building and soldier placement
 * routines, each of which does nothing unless its MapManager flag is set. Every placement routine
 * snaps the cursor to a grid cell through GridManager, moves a tinted placeholder there, turns it
 * green or red, and on left click asks MapManager to build. Camera size is shared state: it sets
 * the pan limits, MapManager's arrowSize and the tower panel offsets in GUIManager. Start must
 * have run before any of this, because it resolves every scene reference.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;

public class MouseManager : MonoBehaviour {

	/// <summary>
	/// Zoom range for the orthographic size; maxMinDiff below (330) is exactly max minus min and is
	/// used to scale values linearly across this range.
	/// </summary>
	const int orthographicSizeMin = 80;
	const int orthographicSizeMax = 410;

	private MapManager mainMapController; 
	private GridManager gridController;
	private UpgradeTowerMenu upgradeMenu;
	private TowerUpgrades towerUpgradesScript;
	private SelectionManager selectionController;
	private EventSystem ev;
	private StandaloneInputModule sim;
	private GUIManager GUIMain;
	private Camera GUICamera;
	/// <summary>
	/// Flipped by ClickMouse; nothing in this class reads it.
	/// </summary>
	public bool clickingButton;
	private GameObject upgradeMenuObj;
	private GameObject upgradeMenuInstance;
	private GameObject upgradeArrow;
	private GameObject upgradeArrowInstance;
	private GameObject towerUpgradesMenuObj;
	private GameObject towerUpgradesMenuInstance;
	private AStarManager pathfinderManager;

	private Camera mainCamera;
	private Texture mouseCursor;
	private float horizontalSpeed;
	private float verticalSpeed;
	/// <summary>
	/// Last grid cell that was evaluated for a tower path, stored as y then x. It starts at -1,-1
	/// so the first real cell always counts as a move.
	/// </summary>
	private int[] oldCoord;
	public float draggingSpeed;
	public float zoomSpeed;
	private bool buildable;
	private bool hirable;
	private List<int[]> occupiedCells;
	private int timerAStar;
	private int cursorSizeX = 64;
	private int cursorSizeY = 64;
	/// <summary>
	/// Width of the zoom range, used as the divisor that maps orthographic size onto a 0 to 1
	/// scale.
	/// </summary>
	private int maxMinDiff = 330;
	/// <summary>
	/// Pan half-limits at the closest zoom. They shrink linearly to zero at the widest zoom, so the
	/// camera can only pan while it is zoomed in.
	/// </summary>
	private int xMaxValue = 383;
	private int yMaxValue = 219;
	/// <summary>
	/// Per-tower offsets that are subtracted from the placeholder and site positions. They are
	/// chosen once per placement session, guarded by shiftInitialized, and are forced to zero for
	/// resource buildings.
	/// </summary>
	public float xTowerShift;
	public float yTowerShift;
	private bool shiftInitialized;
	private TowerManager specificSelectedTower; 
	private ConstructionSiteManager specificSelectedSite;
	private int screenWidth;
	private int screenHeigth;
	public bool animationOngoing;
	public bool menuOpen;

	private HashSet<int> terrOk; // In the terrain, these are types of terrain which you can pass through
	private int[] startBuilders; // This is where the builders starts... Since they'll be coming from the tent

	private string selName;
	private string upgradeName;

	/// <summary>
	/// Route found by the latest pathfinding run, passed on to the construction site and builder.
	/// Null means no route was found.
	/// </summary>
	public List<CellGrid> pathToTarget;

	/// <summary>
	/// Cell under the cursor for tower placement, stored as y then x. A new array is allocated on
	/// every placingTower call, so an earlier array kept by oldCoord is never overwritten.
	/// </summary>
	private int[] coordToGrid;

	/// <summary>
	/// Public flags polled by Update. AutoZoomOut and CenterTowerOnCamera each clear their own flag
	/// once the camera reaches its goal.
	/// </summary>
	public bool zoomAllOut;
	public bool centeringTower;
	public bool panelReached;
	public Vector3 towerPosition;

	// Use this for initialization
	void Start() {
		// Every lookup here needs a scene object with exactly that name and component; if one is
		// missing, the chained call throws before the remaining fields are set.
		ev = GameObject.Find("EventSystem").GetComponent<EventSystem>();
		sim = GameObject.Find("EventSystem").GetComponent<StandaloneInputModule>();
		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
		mouseCursor = (Texture)Resources.Load("GUI/Graphics/MousePointer");
		// The system cursor is hidden, and OnGUI draws mouseCursor in its place.
		Cursor.visible = false;
		upgradeMenuObj = (GameObject)Resources.Load("GUI/UpgradeTowerMenu");
		upgradeArrow = (GameObject)Resources.Load("GUI/UpGradeArrow");
		towerUpgradesMenuObj = (GameObject)Resources.Load("GUI/UpgradeStatsMenu");
		gridController = mainMapController.gridController;
		mainCamera = Camera.main;
		GUICamera = GameObject.Find("GUICamera").GetComponent<Camera>();
		// Starting at -1 guarantees that the first snapped cell differs, so the first valid hover
		// can build a path.
		oldCoord = new int[2];
		oldCoord [0] = -1;
		oldCoord [1] = -1;
		draggingSpeed = 10;
		zoomSpeed = 15;
		pathfinderManager = GameObject.Find("Castle").GetComponentInChildren<AStarManager>();

		// The builders' origin is copied as plain ints from the pathfinder's grid position at
		// start-up, so later changes to gridPos do not reach startBuilders.
		startBuilders = new int[2];
		startBuilders[0] = pathfinderManager.gridPos[0];
		startBuilders[1] = pathfinderManager.gridPos[1];

		// These terrain ids are the ones BuildPath may walk through when no builders tent exists.
		terrOk = new HashSet<int>();
		terrOk.Add(0); // 0: Grass
		terrOk.Add(1); // 1: Road
		terrOk.Add(4); // 4: Markings

		// The screen size is cached once, so OnGUI keeps flipping against the start-up height even
		// after a resize.
		screenWidth = Screen.width;
		screenHeigth = Screen.height;
		GUIMain = GameObject.Find("MapGUI").GetComponent<GUIManager>();
		// This call must come after mainCamera and GUIMain are assigned, because SetTowerPanel
		// reads both.
		this.SetTowerPanel();
		// Registers this instance with MapManager so that other code can reach it through
		// mouseController.
		mainMapController.mouseController = this;
	}

	void OnGUI() {
		// GUI rectangles count y down from the top while mousePosition counts up from the bottom,
		// hence the subtraction. For example, with a height of 768 and a mouse y of 100, the
		// cursor's top edge lands at 660.
		GUI.DrawTexture(new Rect(Input.mousePosition.x, screenHeigth - Input.mousePosition.y - 8, cursorSizeX, cursorSizeY), mouseCursor);
	}

	/// <summary>
	/// Resource-building placement mode, active while buildingResources is set. The footprint is
	/// 3x4 cells for "Barracks" and 3x3 for every other building, and each building type has its
	/// own sprite offset from the snapped cell.
	/// </summary>
	private void placingBuilding()
	{
		int[] coord = new int[2];
		if(mainMapController.buildingResources)
		{
			xTowerShift = 0;
			yTowerShift = 0;
			float[] temp = new float[2];
			// Snapping round trip: the world point becomes a cell (y first), and the cell goes
			// back to the world position of that cell, with temp[0] as y and temp[1] as x.
			gridController.swapCoordToGrid(Camera.main.ScreenToWorldPoint(Input.mousePosition).y, Camera.main.ScreenToWorldPoint(Input.mousePosition).x, coord);
			gridController.swapGridToCoor(coord[0], coord[1], temp);
			if(mainMapController.resBuildingInConstruction != "Barracks")
			{
				if(mainMapController.resBuildingInConstruction == "Builders Tent")
				{
					occupiedCells = mainMapController.generateFlexiblePlacement (coord, 3, 3);
					// The z value is derived from the snapped y, so draw depth follows the
					// placeholder's vertical position.
					mainMapController.resBuildingPlaceHolder.transform.position = new Vector3(temp[1], temp[0] + 6, temp[0] - this.yTowerShift -  18.5f - 256);
				}
				else
				{
					occupiedCells = mainMapController.generateFlexiblePlacement (coord, 3, 3);
					mainMapController.resBuildingPlaceHolder.transform.position = new Vector3(temp[1] + 8, temp[0], temp[0] - this.yTowerShift -  18.5f - 256);
				}

			}
			else{
				occupiedCells = mainMapController.generateFlexiblePlacement (coord, 3, 4);
				mainMapController.resBuildingPlaceHolder.transform.position = new Vector3(temp[1] + 8, temp[0] + 6, temp[0] - this.yTowerShift +  6 -  18.5f - 256);
			}

			// The building is placeable only when the cells are free and the resources cover its
			// cost; the placeholder colour mirrors the result, at 60% opacity.
			if(mainMapController.checkPlacementResources(occupiedCells) && mainMapController.CheckResourcesResBuilding(mainMapController.resBuildingInConstruction))
			{
				buildable = true;
				mainMapController.resBuildingPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 0.0f, 0.6f);
			}
			else
			{
				buildable = false;
				mainMapController.resBuildingPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f, 0.6f);
			}

			// Build coordinates repeat the placeholder offsets for each type (the tent at +0,+6,
			// other buildings at +8,+0, Barracks at +8,+6). When BuildResBuilding returns true
			// nothing is reset, so placement mode stays active.
			if(Input.GetMouseButtonDown(0) && buildable)
			{
				if(mainMapController.resBuildingInConstruction != "Barracks")
				{
					if(mainMapController.resBuildingInConstruction == "Builders Tent")
					{
						if(mainMapController.BuildResBuilding(mainMapController.resBuildingInConstruction, temp[1] - xTowerShift, temp[0] + 6 - yTowerShift, occupiedCells))	
						{}
						else
						{
							// When building fails, placement mode ends, but unlike the cancel path
							// below, the grid renderer and the cost labels are left as they are.
							Destroy(mainMapController.resBuildingPlaceHolder);
							mainMapController.buildingResources = false;
							gridController.HideGridPositions();
						}
					}
					else
					{
						if(mainMapController.BuildResBuilding(mainMapController.resBuildingInConstruction, temp[1] + 8 - xTowerShift, temp[0] - yTowerShift, occupiedCells))	
						{}
						else
						{
							Destroy(mainMapController.resBuildingPlaceHolder);
							mainMapController.buildingResources = false;
							gridController.HideGridPositions();
						}
					}
				}
				else
				{
					if(mainMapController.BuildResBuilding(mainMapController.resBuildingInConstruction, temp[1] + 8 - xTowerShift, temp[0] + 6 - yTowerShift, occupiedCells))	
					{}
					else
					{
						Destroy(mainMapController.resBuildingPlaceHolder);
						mainMapController.buildingResources = false;
						gridController.HideGridPositions();
					}
				}
			}

			// Right click, Escape or the start of the scouting phase cancels placement. These are
			// the same steps as DropBuildingConstruction.
			if(Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape) || GUIManager.GUIMain.scoutingPhase)
			{
				Destroy(mainMapController.resBuildingPlaceHolder);
				mainMapController.buildingResources = false;
				gridController.HideGridPositions();
				mainMapController.gridRenderer.enabled = false;
				shiftInitialized = false;
				mainMapController.resetCostLabels();
			}
		}
	}
		

	public void ClickMouse()
	{
		// Toggles, so two calls in a row restore the original value.
		clickingButton = (!clickingButton);
	}

	/// <summary>
	/// Soldier placement for the selected building's barracks. A successful click deploys an
	/// "Archer" but does not leave hiring mode; only right click or Escape ends it, and the
	/// scouting phase does not.
	/// </summary>
	private void placingSoldier()
	{
		if(mainMapController.hiringSoldier)
		{
			float[] temp = new float[2];
			int[] coord = new int[2]; 
			gridController.swapCoordToGrid(Camera.main.ScreenToWorldPoint(Input.mousePosition).y, Camera.main.ScreenToWorldPoint(Input.mousePosition).x, coord);
			gridController.swapGridToCoor(coord[0], coord[1], temp);
			// The soldier sprite sits at +8,+4 from the snapped cell and its area at +8,-3.5,
			// while DeploySoldier below receives +8,-4.
			mainMapController.selectedResourcesBuilding.barracks.tempSoldierPlaceholder.transform.position = new Vector3(temp[1] + 8, temp[0] + 4, temp[0] - 18.5f - 256f);
			mainMapController.selectedResourcesBuilding.barracks.areaPlaceholder.transform.position = new Vector2(temp[1] + 8, temp[0] - 3.5f);
			if(mainMapController.selectedResourcesBuilding.barracks.CheckPlacementSoldier(coord))
			{
				hirable = true;
				mainMapController.selectedResourcesBuilding.barracks.tempSoldierPlaceholder.GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 0.0f, 0.6f);
				mainMapController.selectedResourcesBuilding.barracks.areaPlaceholder.GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 0.0f, 0.6f);
			}
			else
			{
				hirable = false;
				mainMapController.selectedResourcesBuilding.barracks.tempSoldierPlaceholder.GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f, 0.6f);
				mainMapController.selectedResourcesBuilding.barracks.areaPlaceholder.GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f, 0.6f);
			}

			if(Input.GetMouseButtonDown(0) && hirable)
			{
				mainMapController.selectedResourcesBuilding.barracks.DeploySoldier("Archer",temp[1] + 8, temp[0] - 4, coord);
			}

			if(Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape))
			{
				Destroy(mainMapController.selectedResourcesBuilding.barracks.tempSoldierPlaceholder);
				Destroy(mainMapController.selectedResourcesBuilding.barracks.areaPlaceholder);
				gridController.HideGridPositions();
				mainMapController.hiringSoldier = false;
				mainMapController.gridRenderer.enabled = false;
			}
		}
	}

	private void placingTower()
	{
		// Allocated on every frame, even when no tower is being placed. This keeps the array held
		// by oldCoord separate from the current one.
		coordToGrid = new int[2];
		if(mainMapController.buildingTower)
		{
			// Offsets are picked once per placement session and reset through shiftInitialized
			// after each click or cancel, so the next frame recalculates them for the current
			// tempTowerName.
			if (!this.shiftInitialized)
			{
				if(mainMapController.tempTowerName == "Catapult")
				{
					this.xTowerShift = 7.2f;
					this.yTowerShift = 4;
					this.shiftInitialized = true;
				}
				else if(mainMapController.tempTowerName == "Scouts")
				{
					this.xTowerShift = -8.8f;
					this.yTowerShift = -3.1f;
					this.shiftInitialized = true;
				}
				else
				{
					this.xTowerShift = 0;
					this.yTowerShift = 0;
					this.shiftInitialized = true;
				}
			}
			float[] temp = new float[2];
			gridController.swapCoordToGrid(Camera.main.ScreenToWorldPoint(Input.mousePosition).y, Camera.main.ScreenToWorldPoint(Input.mousePosition).x, coordToGrid);
			gridController.swapGridToCoor(coordToGrid[0], coordToGrid[1], temp);
			// Footprints: a Catapult covers 4x5 cells, Scouts 2x2, and every other tower uses
			// MapManager's default generatePlacement pattern.
			if(mainMapController.tempTowerName == "Catapult")
			{
				// The Catapult placeholder works out to temp[1]+50-shift, temp[0]+17-shift, the
				// same point later given to BuildConstructionSite for "CatapultSite".
				mainMapController.towerPlaceHolder.transform.position = new Vector3(temp[1] + 47 - xTowerShift + 3, temp[0] + 20 - yTowerShift - 3, temp[0] + 20 - yTowerShift - 18.5f -   256);
				mainMapController.areaPlaceHolder.transform.position = new Vector2(temp[1] + 8 - xTowerShift , temp[0] - yTowerShift);
				mainMapController.gridTowerHolder.transform.position = new Vector2(temp[1] + 8 - xTowerShift , temp[0] - yTowerShift);
				occupiedCells = mainMapController.generateFlexiblePlacement (coordToGrid, 4, 5);
			}
			else if(mainMapController.tempTowerName == "Scouts")
			{
				mainMapController.towerPlaceHolder.transform.position = new Vector3(temp[1] + 6 - xTowerShift, temp[0] + 13 - yTowerShift - 3, temp[0] + 20 - yTowerShift - 18.5f -   256);
				mainMapController.areaPlaceHolder.transform.position = new Vector2(temp[1] - 8 - xTowerShift , temp[0] - 3 - yTowerShift);
				mainMapController.gridTowerHolder.transform.position = new Vector2(temp[1] - 8 - xTowerShift , temp[0] - 3 - yTowerShift);
				occupiedCells = mainMapController.generateFlexiblePlacement (coordToGrid, 2, 2);
			}
			else
			{
				mainMapController.towerPlaceHolder.transform.position = new Vector3(temp[1] + 47 - xTowerShift, temp[0] + 20 - yTowerShift, temp[0] + 20 - yTowerShift - 18.5f -   256);
				mainMapController.areaPlaceHolder.transform.position = new Vector2(temp[1] + 8 - xTowerShift , temp[0] - yTowerShift );
				mainMapController.gridTowerHolder.transform.position = new Vector2(temp[1] + 8 - xTowerShift , temp[0] - yTowerShift);
				occupiedCells = mainMapController.generatePlacement (coordToGrid);
			}

			// Besides free cells and enough resources, the cursor must not be over a lower GUI
			// element, so clicks on that panel cannot also place a tower.
			if(mainMapController.checkPlacement(occupiedCells) && mainMapController.CheckResources(mainMapController.tempTowerName) && !GUIMain.lowerGUI.onElement)
			{
				// If the tent has been built, then take the tent as the first point.
				if (!mainMapController.hasBuildersTent) {
					// The timer counts frames while the placement is valid. The path is rebuilt
					// only when the cursor has moved to another cell and at least 10 frames have
					// passed, or a click places the tower there, so pathfinding runs at most once
					// every 10 frames between clicks. The previous colour and buildable flag carry
					// over until then.
					timerAStar++;
					if ((coordToGrid[0] != this.oldCoord[0]) || (coordToGrid[1] != this.oldCoord[1]))
					{
						if(timerAStar >= 10 || Input.GetMouseButtonDown(0))
						{
							timerAStar = 0;
							pathfinderManager.DestroyPath();
							this.pathToTarget = pathfinderManager.BuildPath(this.startBuilders, coordToGrid, terrOk);
							if(this.pathToTarget != null)
							{
								pathfinderManager.DisplayPath(this.pathToTarget);
								buildable = true;
								mainMapController.towerPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 0.0f, 0.6f);
								mainMapController.areaPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 0.0f, 0.6f);
								oldCoord = coordToGrid;
							}
							else
							{
								buildable = false;
								mainMapController.towerPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f, 0.6f);
								mainMapController.areaPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f, 0.6f);
								oldCoord = coordToGrid;
							}
						}
					}
				} else {
					// With a tent present, the shortest path is chosen from both the castle origin
					// and the tent; the tent cell is stored as Y then X to match the grid order
					// used here.
					timerAStar++;
					if ((coordToGrid[0] != this.oldCoord[0]) || (coordToGrid[1] != this.oldCoord[1]))
					{
						if(timerAStar >= 10 || Input.GetMouseButtonDown(0))
						{
							timerAStar = 0;
							pathfinderManager.DestroyPath();
							int[] tentCoord = new int[2];
							tentCoord[0] = mainMapController.tentStartingPoint.Y;
							tentCoord[1] = mainMapController.tentStartingPoint.X;
							this.pathToTarget = pathfinderManager.GetShortestPath(this.startBuilders, tentCoord, coordToGrid);

							if(this.pathToTarget != null)
							{
								pathfinderManager.DisplayPath(this.pathToTarget);
								buildable = true;
								mainMapController.towerPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 0.0f, 0.6f);
								mainMapController.areaPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 0.0f, 0.6f);
								oldCoord = coordToGrid;
							}
							else
							{
								buildable = false;
								mainMapController.towerPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f, 0.6f);
								mainMapController.areaPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f, 0.6f);
								oldCoord = coordToGrid;
							}
						}
					}
				}
			}
			else
			{
				// Invalid placement clears the path and turns the placeholder red at once, without
				// waiting for the timer. Because oldCoord is updated, if the same cell later
				// becomes valid (for example once the cursor leaves the GUI), buildable stays
				// false until the cursor moves to another cell.
				pathfinderManager.DestroyPath();
				buildable = false;
				mainMapController.towerPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f, 0.6f);
				mainMapController.areaPlaceHolder.GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f, 0.6f);
				oldCoord = coordToGrid;
			}

			// Only acts when the last path check succeeded; temporary cost previews are cleared
			// before the site is created.
			if(Input.GetMouseButtonDown(0) && buildable)
			{
				GUIManager.GUIMain.lowerGUI.CleanTempCosts();

				if(mainMapController.tempTowerName == "Catapult")
				{
					if(mainMapController.BuildConstructionSite("CatapultSite", temp[1] + 50 - xTowerShift, temp[0] + 17 - yTowerShift, coordToGrid, occupiedCells, pathfinderManager.pathVis, this.pathToTarget))
					{
						// After the site exists, the displayed path is attached to it. If a
						// builder is free, one is sent from the castle when bestPath is 0 and from
						// the tent otherwise; if none is free, the site records bestPath and joins
						// sitesQueues to wait.
						pathfinderManager.AssignPathToSite(pathfinderManager.pathVis, mainMapController.site.GetComponent<ConstructionSiteManager>());
						if (mainMapController.freeBuilders > 0) {
							if (pathfinderManager.bestPath == 0) {
								// Build the path for the builders_icon to the tower...
								pathfinderManager.GenerateBuilder(startBuilders, coordToGrid, this.pathToTarget, mainMapController.site.GetComponent<ConstructionSiteManager>());
							} else {
								int[] tentCoord = new int[2];
								tentCoord[0] = mainMapController.tentStartingPoint.Y;
								tentCoord[1] = mainMapController.tentStartingPoint.X;
								pathfinderManager.GenerateBuilder(tentCoord, coordToGrid, this.pathToTarget, mainMapController.site.GetComponent<ConstructionSiteManager>());
							}
						} else {
							mainMapController.site.GetComponent<ConstructionSiteManager>().pathNumber = pathfinderManager.bestPath;
							mainMapController.sitesQueues.Add(mainMapController.site.GetComponent<ConstructionSiteManager>());
						}
					}
					else
					{
						Destroy(mainMapController.towerPlaceHolder);
						Destroy(mainMapController.areaPlaceHolder);
						Destroy(mainMapController.gridTowerHolder);
						mainMapController.buildingTower = false;
						gridController.HideGridPositions();
						mainMapController.gridRenderer.enabled = false;
						shiftInitialized = false;
					}
					// Reset whether or not building succeeded. On success buildingTower stays
					// true, so the player can keep placing the same tower type.
					shiftInitialized = false;
				}
				else if(mainMapController.tempTowerName == "Scouts")
				{
					// Scouts sites are placed 3 units higher than their placeholder (temp[0]+13
					// against temp[0]+10).
					if(mainMapController.BuildConstructionSite("ScoutConstructionSite", temp[1] + 6 - xTowerShift, temp[0] + 13 - yTowerShift, coordToGrid,occupiedCells, pathfinderManager.pathVis, this.pathToTarget))
					{
						pathfinderManager.AssignPathToSite(pathfinderManager.pathVis, mainMapController.site.GetComponent<ConstructionSiteManager>());
						if (mainMapController.freeBuilders > 0) {
							if (pathfinderManager.bestPath == 0) {
								// Build the path for the builders_icon to the tower...
								pathfinderManager.GenerateBuilder(startBuilders, coordToGrid, this.pathToTarget, mainMapController.site.GetComponent<ConstructionSiteManager>());
							} else {
								int[] tentCoord = new int[2];
								tentCoord[0] = mainMapController.tentStartingPoint.Y;
								tentCoord[1] = mainMapController.tentStartingPoint.X;
								pathfinderManager.GenerateBuilder(tentCoord, coordToGrid, this.pathToTarget, mainMapController.site.GetComponent<ConstructionSiteManager>());
							}
						} else {
							mainMapController.site.GetComponent<ConstructionSiteManager>().pathNumber = pathfinderManager.bestPath;
							mainMapController.sitesQueues.Add(mainMapController.site.GetComponent<ConstructionSiteManager>());
						}
					}
					else
					{
						Destroy(mainMapController.towerPlaceHolder);
						Destroy(mainMapController.areaPlaceHolder);
						Destroy(mainMapController.gridTowerHolder);
						mainMapController.buildingTower = false;
						gridController.HideGridPositions();
						mainMapController.gridRenderer.enabled = false;
						shiftInitialized = false;
					}
					shiftInitialized = false;
				}
				else
				{
					// The default site position matches the default placeholder: +47,+20 minus the
					// shift.
					if(mainMapController.BuildConstructionSite("ConstructionSite",temp[1] + 47 - xTowerShift, temp[0] + 20 - yTowerShift, coordToGrid, occupiedCells, pathfinderManager.pathVis, this.pathToTarget))
					{
						pathfinderManager.AssignPathToSite(pathfinderManager.pathVis, mainMapController.site.GetComponent<ConstructionSiteManager>());
						if (mainMapController.freeBuilders > 0) {
							if (pathfinderManager.bestPath == 0) {
								// Build the path for the builders_icon to the tower...
								pathfinderManager.GenerateBuilder(startBuilders, coordToGrid, this.pathToTarget, mainMapController.site.GetComponent<ConstructionSiteManager>());
							} else {
								int[] tentCoord = new int[2];
								tentCoord[0] = mainMapController.tentStartingPoint.Y;
								tentCoord[1] = mainMapController.tentStartingPoint.X;
								pathfinderManager.GenerateBuilder(tentCoord, coordToGrid, this.pathToTarget, mainMapController.site.GetComponent<ConstructionSiteManager>());
							}
						} else {
							mainMapController.site.GetComponent<ConstructionSiteManager>().pathNumber = pathfinderManager.bestPath;
							mainMapController.sitesQueues.Add(mainMapController.site.GetComponent<ConstructionSiteManager>());
						}
					}
					else
					{
						Destroy(mainMapController.towerPlaceHolder);
						Destroy(mainMapController.areaPlaceHolder);
						Destroy(mainMapController.gridTowerHolder);
						mainMapController.buildingTower = false;
						gridController.HideGridPositions();
						mainMapController.gridRenderer.enabled = false;
						shiftInitialized = false;
					}
					shiftInitialized = false;

				}
			}

			// Right click, Escape or the scouting phase cancels tower placement through
			// DropConstruction.
			if(Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape) || GUIManager.GUIMain.scoutingPhase)
			{
				DropConstruction();
			}
		}
	}

	/// <summary>
	/// Public cancel for tower placement: it removes the displayed path, all three placeholders and
	/// the grid overlay, and resets both kinds of cost display.
	/// </summary>
	public void DropConstruction()
	{
		pathfinderManager.DestroyPath();
		Destroy(mainMapController.towerPlaceHolder);
		Destroy(mainMapController.areaPlaceHolder);
		Destroy(mainMapController.gridTowerHolder);
		mainMapController.buildingTower = false;
		gridController.HideGridPositions();
		mainMapController.gridRenderer.enabled = false;
		shiftInitialized = false;
		mainMapController.resetCostLabels();
		GUIManager.GUIMain.lowerGUI.CleanTempCosts();
	}

	/// <summary>
	/// Resource-building counterpart of DropConstruction; there is no path to remove in that mode.
	/// </summary>
	public void DropBuildingConstruction()
	{
		Destroy(mainMapController.resBuildingPlaceHolder);
		mainMapController.buildingResources = false;
		gridController.HideGridPositions();
		mainMapController.gridRenderer.enabled = false;
		shiftInitialized = false;
		mainMapController.resetCostLabels();
	}

	/// <summary>
	/// Each call grows the view by 1.5 times zoomSpeed. With zoomSpeed 15 that is 22.5 per frame,
	/// so from size 80 the clamp reaches 410 on the 15th call and the next call clears zoomAllOut.
	/// </summary>
	public void AutoZoomOut()
	{
		if(mainCamera.orthographicSize < orthographicSizeMax)
		{
			mainCamera.orthographicSize += zoomSpeed*1.5f;
			mainCamera.orthographicSize = Mathf.Clamp(mainCamera.orthographicSize, orthographicSizeMin, orthographicSizeMax);
			float camSize = mainCamera.orthographicSize;
			// arrowSize scales linearly from 0 at size 80 to 1.5 at size 410.
			float newSize = 1.5f/maxMinDiff * (camSize - orthographicSizeMin);
			mainMapController.arrowSize = newSize;
			// This works out to xMaxValue × (1 − (size−80)/330). At size 245 the limit is 383 −
			// 383/2 = 191.5. At 80 the float division gives infinity, so the limit is the full
			// 383; at 410 it is 0, which pins the camera to the centre.
			float xMax2 = xMaxValue - xMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
			float yMax2 = yMaxValue - yMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
			Vector3 temp = mainCamera.transform.position;
			mainCamera.transform.position = new Vector3(Mathf.Clamp(temp.x, -xMax2, xMax2), Mathf.Clamp(temp.y, -yMax2, yMax2), temp.z);
		} else {
			zoomAllOut = false;
		}
	}

	/// <summary>
	/// The target is clamped to the same zoom-dependent limits as panning, so the camera stops at
	/// the edge if the tower lies outside them. Each call moves at most Time.fixedDeltaTime × 500
	/// units, which is 10 at a fixedDeltaTime of 0.02.
	/// </summary>
	public void CenterTowerOnCamera() 
	{
		float camSize = mainCamera.orthographicSize;
		float xMax2 = xMaxValue - xMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
		float yMax2 = yMaxValue - yMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
		Vector3 temp = mainCamera.transform.position;
		Vector3 towerLimitedPosition = new Vector3(Mathf.Clamp(towerPosition.x, -xMax2, xMax2), Mathf.Clamp(towerPosition.y, -yMax2, yMax2), mainCamera.transform.position.z);
		// The camera is treated as arrived within 0.1 units; only then is centeringTower cleared.
		if (Vector3.Distance (temp, towerLimitedPosition) >= 0.1f) {
			mainCamera.transform.position = Vector3.MoveTowards (mainCamera.transform.position, new Vector3 (towerLimitedPosition.x, towerLimitedPosition.y, mainCamera.transform.position.z), Time.fixedDeltaTime * 500);
		} else {
			centeringTower = false;
		}
	}

	private void ZoomWheel()
	{
		// SCROLL WHEEL ZOOM
		if(Input.GetAxis("Mouse ScrollWheel") < 0)
		{
			// Scrolling down zooms out by zoomSpeed. The position is then re-clamped, because the
			// pan limits shrink as the view grows.
			mainCamera.orthographicSize += zoomSpeed;
			mainCamera.orthographicSize = Mathf.Clamp(mainCamera.orthographicSize, orthographicSizeMin, orthographicSizeMax);
			float camSize = mainCamera.orthographicSize;
			float newSize = 1.5f/maxMinDiff * (camSize - orthographicSizeMin);
			mainMapController.arrowSize = newSize;
			float xMax2 = xMaxValue - xMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
			float yMax2 = yMaxValue - yMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
			Vector3 temp = mainCamera.transform.position;
			mainCamera.transform.position = new Vector3(Mathf.Clamp(temp.x, -xMax2, xMax2), Mathf.Clamp(temp.y, -yMax2, yMax2), temp.z);
			SetTowerPanel();
		}

		// Scrolling up zooms in, but only above the minimum size. The camera also steps up to 10
		// units toward the world point under the cursor, clamped to the new limits, so zooming
		// pulls toward the cursor.
		if(Input.GetAxis("Mouse ScrollWheel") > 0  && mainCamera.orthographicSize > orthographicSizeMin)
		{
			mainCamera.orthographicSize -= zoomSpeed;
			mainCamera.orthographicSize = Mathf.Clamp(mainCamera.orthographicSize, orthographicSizeMin, orthographicSizeMax);
			float camSize = mainCamera.orthographicSize;
			float newSize = 1.5f/maxMinDiff * (camSize - orthographicSizeMin);
			mainMapController.arrowSize = newSize;

			float xMax2 = xMaxValue - xMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
			float yMax2 = yMaxValue - yMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
			Vector3 temp = mainCamera.ScreenToWorldPoint(Input.mousePosition);
			// The cursor's world z is replaced by the camera's z, so only x and y move.
			Vector3 limitedPosition = new Vector3(Mathf.Clamp(temp.x, -xMax2, xMax2), Mathf.Clamp(temp.y, -yMax2, yMax2), mainCamera.transform.position.z);
			mainCamera.transform.position = Vector3.MoveTowards(mainCamera.transform.position, limitedPosition, 10f);
			SetTowerPanel();
		}
	}

	private void ZoomKeys()
	{
		// ZOOM KEYS
		if(Input.GetKey(KeyCode.E))
		{
			mainCamera.orthographicSize += zoomSpeed;
			mainCamera.orthographicSize = Mathf.Clamp(mainCamera.orthographicSize, orthographicSizeMin, orthographicSizeMax);
			float camSize = mainCamera.orthographicSize;
			float newSize = 1.5f/maxMinDiff * (camSize - orthographicSizeMin);
			mainMapController.arrowSize = newSize;
			float xMax2 = xMaxValue - xMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
			float yMax2 = yMaxValue - yMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
			Vector3 temp = mainCamera.transform.position;
			mainCamera.transform.position = new Vector3(Mathf.Clamp(temp.x, -xMax2, xMax2), Mathf.Clamp(temp.y, -yMax2, yMax2), temp.z);
			SetTowerPanel();
		}
		else if(Input.GetKey(KeyCode.Q) && mainCamera.orthographicSize > orthographicSizeMin)
		{
			mainCamera.orthographicSize -= zoomSpeed;
			mainCamera.orthographicSize = Mathf.Clamp(mainCamera.orthographicSize, orthographicSizeMin, orthographicSizeMax);
			float camSize = mainCamera.orthographicSize;
			float newSize = 1.5f/maxMinDiff * (camSize - orthographicSizeMin);
			mainMapController.arrowSize = newSize;
			float xMax2 = xMaxValue - xMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
			float yMax2 = yMaxValue - yMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
			Vector3 temp = mainCamera.ScreenToWorldPoint(Input.mousePosition);
			Vector3 limitedPosition = new Vector3(Mathf.Clamp(temp.x, -xMax2, xMax2), Mathf.Clamp(temp.y, -yMax2, yMax2), mainCamera.transform.position.z);
			mainCamera.transform.position = Vector3.MoveTowards(mainCamera.transform.position, limitedPosition, 10f);
			SetTowerPanel();
		}
	}

	/// <summary>
	/// Panning with the middle mouse button subtracts the mouse delta, scaled by draggingSpeed, so
	/// the map follows the cursor; the result is clamped to the zoom-dependent limits.
	/// </summary>
	private void DragMap()
	{
		//DRAG
		if(Input.GetMouseButton(2))
		{
			float camSize = mainCamera.orthographicSize;
			float xMax2 = xMaxValue - xMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
			float yMax2 = yMaxValue - yMaxValue / (maxMinDiff / (camSize - orthographicSizeMin) );
			float ySpeed = draggingSpeed * Input.GetAxis("Mouse Y");
			float xSpeed = draggingSpeed * Input.GetAxis("Mouse X");
			Vector2 temp = new Vector2(mainCamera.transform.position.x - xSpeed, mainCamera.transform.position.y - ySpeed);
			mainCamera.transform.position = new Vector3(Mathf.Clamp(temp.x, -xMax2, xMax2), Mathf.Clamp(temp.y, -yMax2, yMax2), mainCamera.transform.position.z);
		}
	}

	private void NewMouseSelection()
	{
		if (Input.GetMouseButtonDown (0))
		{
		}
	}

	private void MouseSelection()
	{
	}

	// Update is called once per frame
	void Update () {
		// Camera changes come first, so the placement routines convert the cursor with this
		// frame's camera. The three placement routines each return early unless their own
		// MapManager flag is set.
		ZoomWheel();

		ZoomKeys();

		if(!mainMapController.buildingTower && !mainMapController.hiringSoldier)
		{
			NewMouseSelection();
		}

		DragMap();

		placingTower();

		placingBuilding();

		placingSoldier();

		if (zoomAllOut) {
			AutoZoomOut();
		}

		if (centeringTower) {
			CenterTowerOnCamera();
		}
	}

	/// <summary>
	/// Moves the tower panel offset with the zoom. X scales from 0 at size 80 to 34 at 410. Y uses
	/// the same linear rule scaled to 234, plus (270 − size)/4 strictly between sizes 100 and 270.
	/// For example, size 200 gives 85.09 + 17.5 ≈ 102.6.
	/// </summary>
	public void SetTowerPanel() {
		GUIMain.towerPanelX = 34.0f/maxMinDiff * (mainCamera.orthographicSize - orthographicSizeMin);
		if ((mainCamera.orthographicSize <= 100) || (mainCamera.orthographicSize >= 270.00)) {
			GUIMain.towerPanelY = 234.0f/maxMinDiff * (mainCamera.orthographicSize - orthographicSizeMin);
		} else {
			float temp = 270-mainCamera.orthographicSize;
			GUIMain.towerPanelY = 234.0f/maxMinDiff * (mainCamera.orthographicSize - orthographicSizeMin) + (temp/4);
		}

	}
}
