/*
 * Finds grid paths with A* over the map's terrain grid. Cells whose terrain code is in a walkable
 * set are passable, and a search can step to any of the eight neighbours. SeekPath and
 * BestPathFirst share open and closed sets, score dictionaries and a predecessor map held in
 * fields; a second copy (the B fields) lets BestPathFirst run two searches from different starts
 * toward one arrival, and ReconstructPath or ReconstructPathB walks the predecessors back. This
 * state persists between calls, so it must be emptied before a new search, either by
 * ResetPathfinding or DestroyPath or, between its two runs, by GetShortestPath. The rest spawns
 * builders, trims paths against a building site and shows or hands off a path preview.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AStarManager : MonoBehaviour
{
	/// <summary>
	/// Found by object name in Awake; supplies the terrain grid, the grid/world coordinate
	/// conversion and builder bookkeeping.
	/// </summary>
	private MapManager mainMapController;
	/// <summary>
	/// Same array instance as the map manager's grid, indexed [row (Y), column (X)], so terrain
	/// changes made there are seen here.
	/// </summary>
	private int[,] grid;
	/// <summary>
	/// This object's own cell as [row, column], filled in Awake from its world position.
	/// </summary>
	public int[] gridPos;

	private int minRowsGrid;
	private int minColsGrid;
	private int maxRowsGrid;
	private int maxColsGrid;

	/// <summary>
	/// Parent object for the displayed path markers; DisplayPath creates it, DestroyPath and
	/// AssignPathToSite destroy it.
	/// </summary>
	public GameObject pathVis;
	//Walkable terrains are O for Grass ; 1 for Dirt and 4 for Beach
	private HashSet<int> walkableTerrains;
	public List<CellGrid> pathToTarget;

	public CellGrid startPoint, startPointB;
	private CellGrid arrivalPoint;

	/// <summary>
	/// Each set is kept twice: the list is what GetBestNode scans, the cellId hash set gives
	/// constant-time membership tests, so both must change together.
	/// </summary>
	private List<CellGrid> closedSet;
	private HashSet<int> closedSetIds;
	private List<CellGrid> openSet;
	private HashSet<int> openSetIds;

	/// <summary>
	/// Keyed by CellGrid instance: gScore is cost so far, fScore adds the straight-line distance to
	/// arrivalPoint, and comeFrom records each cell's predecessor for ReconstructPath.
	/// </summary>
	private Dictionary<CellGrid, float> gScore;
    private Dictionary<CellGrid, float> fScore;
    private Dictionary<CellGrid, CellGrid> comeFrom;

	/// <summary>
	/// Scratch buffer [y, x] reused by every swapGridToCoor call.
	/// </summary>
	private float[] snappedCoords;

	/// <summary>
	/// Copies of the search state used only by the B search in BestPathFirst and by
	/// ReconstructPathB.
	/// </summary>
	private List<CellGrid> closedSetB;
	private HashSet<int> closedSetBIds;
	private List<CellGrid> openSetB;
	private HashSet<int> openSetBIds;

	private Dictionary<CellGrid, float> gScoreB;
    private Dictionary<CellGrid, float> fScoreB;
    private Dictionary<CellGrid, CellGrid> comeFromB;

	/// <summary>
	/// 0 when the returned path came from start A, 1 when from start B.
	/// </summary>
	public int bestPath;

	private float safetyTimer;

	// Use this for initialization
	void Awake()
	{
		// Requires an active object named MapManager that carries a MapManager component.
		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
		grid = mainMapController.grid;
		snappedCoords = new float[2];
		gridPos = new int[2];

		walkableTerrains = new HashSet<int>();

		pathToTarget = new List<CellGrid>();
		closedSet = new List<CellGrid>();
		openSet = new List<CellGrid>();

		closedSetIds = new HashSet<int>();
		openSetIds = new HashSet<int>();

		gScore = new Dictionary<CellGrid, float>();
		fScore = new Dictionary<CellGrid, float>();
		comeFrom = new Dictionary<CellGrid, CellGrid>();

		closedSetB = new List<CellGrid>();
		openSetB = new List<CellGrid>();

		closedSetBIds = new HashSet<int>();
		openSetBIds = new HashSet<int>();

		gScoreB = new Dictionary<CellGrid, float>();
		fScoreB = new Dictionary<CellGrid, float>();
		comeFromB = new Dictionary<CellGrid, CellGrid>();

		// Upper bounds are the last valid index, so a 50x80 grid gives maxRowsGrid 49 and
		// maxColsGrid 79.
		minRowsGrid = grid.GetLowerBound(0);
		minColsGrid = grid.GetLowerBound(1);

		maxRowsGrid = grid.GetUpperBound(0);
		maxColsGrid = grid.GetUpperBound(1);

		// Takes (y, x) and writes [row, column]; the second call snaps the position back to the
		// cell's world coordinates in snappedCoords.
		mainMapController.gridController.swapCoordToGrid(transform.position.y, transform.position.x, gridPos);
		mainMapController.gridController.swapGridToCoor(gridPos[0], gridPos[1], snappedCoords);

		walkableTerrains = new HashSet<int>{0, 1, 4};
	}

	/// <summary>
	/// Trims, in place, the run of cells at the end of BuilderPath that lie on the building site,
	/// scanning backward and stopping at the first cell off the site; index 0 is never removed.
	/// Cells compare as [Y, X] against each site entry's [0] and [1], and null entries are skipped.
	/// Example: if the last three cells are on the site and the fourth from last is not, those
	/// three are removed.
	/// </summary>
	public void GetIdealBuildingPoint(List<CellGrid> BuilderPath, List<int[]> buildingSite)
	{
		for(int i = BuilderPath.Count - 1; i > 0; i --) {
			int[] cellPos = new int[] { BuilderPath[i].Y, BuilderPath[i].X };
			if(buildingSite.Exists(sitePos => sitePos != null && sitePos[0] == cellPos[0] && sitePos[1] == cellPos[1])) {
				BuilderPath.RemoveAt(i);
			} else {
				break;
			}
		}
	}

	/// <summary>
	/// Runs SeekPath from each start and returns the shorter result; bestPath is 0 when A is
	/// returned and 1 when B is. If both searches fail, null is returned with bestPath 1.
	/// </summary>
	public List<CellGrid> GetShortestPath(int[] startA, int[] startB, int[] arrival)
	{
		List<CellGrid> pathA = new List<CellGrid>();
		List<CellGrid> pathB = new List<CellGrid>();

		// Coordinates are [row, column]; each CellGrid carries the terrain code of its cell.
		CellGrid depA = new CellGrid(startA[0], startA[1], mainMapController.grid[startA[0], startA[1]]);
		CellGrid depB = new CellGrid(startB[0], startB[1], mainMapController.grid[startB[0], startB[1]]);
		CellGrid arr = new CellGrid(arrival[0], arrival[1], mainMapController.grid[arrival[0], arrival[1]]);

		arrivalPoint = arr;

		// Both runs go through SeekPath, which uses the A-side sets, with a limit of 350
		// iterations.
		pathA = SeekPath(depA, arr, 350);

		// Empties A's leftovers so the B run neither starts from A's open cells nor skips the
		// cells A closed.
		openSet.Clear();
		openSetIds.Clear();
		closedSet.Clear();
		closedSetIds.Clear();
		comeFrom.Clear();

		pathB = SeekPath(depB, arr, 350);

		if(pathA == null) {
			bestPath = 1;
			return pathB;
		}
		if(pathB == null) {
			bestPath = 0;
			return pathA;
		}

		// Length is compared by cell count and a tie goes to A. Example: A with 12 cells and B
		// with 9 returns B and sets bestPath to 1.
		if(pathA.Count > pathB.Count) {
			bestPath = 1;
			return pathB;
		}

		bestPath = 0;
		return pathA;
	}

	/// <summary>
	/// Spawns a builder prefab at this object's position, gives it the current builder ID and the
	/// path, and registers a respawn timer under that same ID. The ID is read before currBuilder is
	/// incremented, so builder and timer share the key; each call uses up one free builder.
	/// </summary>
	public void GenerateBuilder(int[] start, int[] end, List<CellGrid> newPath, ConstructionSiteManager site)
	{
		CellGrid startEl = new CellGrid(start[0], start[1], grid[start[0], start[1]]);
		CellGrid endEl = new CellGrid(end[0], end[1], grid[end[0], end[1]]);

		// Resources.Load expects the prefab at Resources/Special/Builder.
		GameObject baseBuilder = (GameObject)Resources.Load("Special/Builder");
		GameObject myBuilder = Instantiate (baseBuilder, transform.position, Quaternion.identity);
		mainMapController.freeBuilders--;
		myBuilder.GetComponentInChildren<Builder>().builderID = mainMapController.currBuilder;
		myBuilder.GetComponentInChildren<Builder>().InitBuilder(startEl, endEl, (newPath), site);

		BuilderRespawnTimer timer = new BuilderRespawnTimer(mainMapController.buildersRespawnTime);
		mainMapController.buildersRespawnTimers.Add(mainMapController.currBuilder, timer);
		mainMapController.currBuilder++;
	}

	/// <summary>
	/// Runs two A* searches toward endPoint, one from each departure point, expanding one cell from
	/// each per loop pass; whichever first selects the arrival cell sets bestPath and returns its
	/// path. Returns null after 400 passes or when both open sets run dry. Nothing is cleared here,
	/// so the sets must be empty on entry.
	/// </summary>
	public List<CellGrid> BestPathFirst(int[] departurePointA, int[] departurePointB, int[] endPoint, HashSet<int> okTerrains)
	{
		startPoint = new CellGrid(departurePointA[0], departurePointA[1], grid[departurePointA[0], departurePointA[1]]);
		startPointB = new CellGrid(departurePointB[0], departurePointB[1], grid[departurePointB[0], departurePointB[1]]);
		arrivalPoint = new CellGrid(endPoint[0], endPoint[1], grid[endPoint[0], endPoint[1]]);

		// The caller's set replaces walkableTerrains and stays in use for later searches until
		// replaced again.
		walkableTerrains = okTerrains;

		//A
		openSet.Add(startPoint);
		openSetIds.Add(startPoint.cellId);

		//B
		openSetB.Add(startPointB);
		openSetBIds.Add(startPointB.cellId);

		//A
		gScore[startPoint] = 0;
		fScore[startPoint] = gScore[startPoint] + DistanceNodes(startPoint, arrivalPoint);

		//B
		gScoreB[startPointB] = 0;
		fScoreB[startPointB] = gScoreB[startPointB] + DistanceNodes(startPointB, arrivalPoint);

		int attempts = 0;
		while(openSet.Count > 0 || openSetB.Count > 0)
		{
			attempts++;

			// Checked before either side expands, so at most 399 passes do any work.
			if(attempts >= 400) {
				return null;
			}

			/************** Search with A **************/
			if(openSet.Count > 0)
			{
				CellGrid current = GetBestNode(openSet);

				// Matched by coordinates, not instance, because GetNeighbors builds each neighbour
				// as a new CellGrid.
				if(current.X == arrivalPoint.X && current.Y == arrivalPoint.Y) {
					bestPath = 0;
					return ReconstructPath(current, startPoint);
				}

				openSet.Remove(current);
				openSetIds.Remove(current.cellId);
				
				closedSet.Add(current);
				closedSetIds.Add(current.cellId);

				List<CellGrid> neighbors = GetNeighbors(current);

				foreach(CellGrid neighbor in neighbors)
				{
					//already traversed?
					if(closedSetIds.Contains(neighbor.cellId)) {
						continue;
					}

					float tentativeGScore = gScore[current] + DistanceNodes(neighbor, current);

					// A newly seen cell gets current as its predecessor; a cell already open keeps
					// the predecessor from its first discovery.
					if(!openSetIds.Contains(neighbor.cellId)) {
						openSet.Add(neighbor);
						openSetIds.Add(neighbor.cellId);
						comeFrom.Add(neighbor, current);

						if(tentativeGScore < gScore[neighbor]) {
							gScore[neighbor] = tentativeGScore;
							fScore[neighbor] = gScore[neighbor] + DistanceNodes(neighbor, arrivalPoint);
						}
					}
				}
			}

			/************** Search with B **************/
			if(openSetB.Count > 0)
			{
				CellGrid currentB = GetBestNodeB(openSetB);

				if(currentB.X == arrivalPoint.X && currentB.Y == arrivalPoint.Y) {
					bestPath = 1;
					return ReconstructPathB(currentB, startPointB);
				}

				openSetB.Remove(currentB);
				openSetBIds.Remove(currentB.cellId);
				
				closedSetB.Add(currentB);
				closedSetBIds.Add(currentB.cellId);

				List<CellGrid> neighborsB = GetNeighborsB(currentB);

				foreach(CellGrid neighborB in neighborsB)
				{
					//already traversed?
					if(closedSetBIds.Contains(neighborB.cellId)) {
						continue;
					}

					float tentativeGScore = gScoreB[currentB] + DistanceNodes(neighborB, currentB);

					if(!openSetBIds.Contains(neighborB.cellId)) {
						openSetB.Add(neighborB);
						openSetBIds.Add(neighborB.cellId);
						comeFromB.Add(neighborB, currentB);

						if(tentativeGScore < gScoreB[neighborB]) {
							gScoreB[neighborB] = tentativeGScore;
							fScoreB[neighborB] = gScoreB[neighborB] + DistanceNodes(neighborB, arrivalPoint);
						}
					}
				}
			}


		}
		//Fail
		Debug.Log("Target Unreachable after : " + attempts);
		return null;
	}

	/// <summary>
	/// Single-start search: checks that both endpoints lie on terrain in okTerrains, logging and
	/// returning null if either does not, then runs SeekPath with a 400-iteration limit.
	/// </summary>
	public List<CellGrid> BuildPath(int[] departurePoint, int[] endPoint, HashSet<int> okTerrains)
	{
		startPoint = new CellGrid(departurePoint[0], departurePoint[1], grid[departurePoint[0], departurePoint[1]]);
		arrivalPoint = new CellGrid(endPoint[0], endPoint[1], grid[endPoint[0], endPoint[1]]);

		walkableTerrains = okTerrains;

		if(walkableTerrains.Contains(startPoint.value))
		{
			if(walkableTerrains.Contains(arrivalPoint.value))
			{
				safetyTimer = Time.realtimeSinceStartup;
				return SeekPath(startPoint, arrivalPoint, 400);
			} else
			{
				Debug.Log("Arrival unreachable");
			}
		} else
		{
			Debug.Log("Problem start");
		}
		return null;
	}

	/// <summary>
	/// Linear scan for the open cell with the lowest fScore times its mod; strict less-than keeps
	/// the earliest of tied cells. The running minimum starts at 1000, so if no product is below it
	/// index 0 is returned. Example: fScore 10 with mod 1 gives 10 and fScore 6 with mod 2 gives
	/// 12, so the first wins. Callers only pass non-empty sets.
	/// </summary>
	public CellGrid GetBestNode(List<CellGrid> setA)
	{
		//return node of min distance from current + weight
		float minDistanceWithMod = 1000;
		int minDistanceId = 0;
		for(int elemIndex = 0; elemIndex < setA.Count; elemIndex++) {
			if(fScore[setA[elemIndex]] * setA[elemIndex].mod < minDistanceWithMod) {
				minDistanceWithMod = fScore[setA[elemIndex]] * setA[elemIndex].mod;
				minDistanceId = elemIndex;
			}
		}
		return setA[minDistanceId];
	}
	
	/// <summary>
	/// Same selection as GetBestNode, scored with fScoreB for the B search.
	/// </summary>
	public CellGrid GetBestNodeB(List<CellGrid> set)
	{
		//return node of min distance from current + weight
		float minDistanceWithMod = 1000;
		int minDistanceId = 0;
		for(int elemIndex = 0; elemIndex < set.Count; elemIndex++) {
			if(fScoreB[set[elemIndex]] * set[elemIndex].mod < minDistanceWithMod) {
				minDistanceWithMod = fScoreB[set[elemIndex]] * set[elemIndex].mod;
				minDistanceId = elemIndex;
			}
		}
		return set[minDistanceId];
	}

	/// <summary>
	/// Straight-line distance on the absolute X and Y values: a straight step costs 1, a diagonal
	/// about 1.414, and (0,0) to (3,4) gives 5.
	/// </summary>
	public float DistanceNodes(CellGrid nodeA, CellGrid nodeB)
	{
		return Mathf.Sqrt(Mathf.Pow(Mathf.Abs(nodeB.Y) - Mathf.Abs(nodeA.Y), 2) + 
							Mathf.Pow(Mathf.Abs(nodeB.X) - Mathf.Abs(nodeA.X), 2));
	}

	/// <summary>
	/// Returns the walkable cells among the eight around current that lie inside the grid and are
	/// not already open. For every walkable in-bounds cell, returned or not, it also writes fScore
	/// as the straight-line distance to arrivalPoint and gScore as the one-step cost from current.
	/// </summary>
	public List<CellGrid> GetNeighbors(CellGrid current)
	{
		List<CellGrid> neighbors = new List<CellGrid>();

		int currX = current.X;
		int currY = current.Y;

		float fScoreAssigned;

		for(int ii = -1; ii <= 1; ii++)
        {
            for(int jj = -1; jj <= 1; jj++)
            {
                if(jj == 0 && ii == 0) {
					continue;
				}

                // Lower bounds are taken as 0; a cell at column maxColsGrid or row maxRowsGrid is
                // still in range.
                if(currX + jj >= 0 && currX + jj <= maxColsGrid && currY + ii >= 0 && currY + ii <= maxRowsGrid)
                {
					CellGrid neighborCell = new CellGrid(currY + ii, currX + jj, grid[currY + ii, currX + jj]);

					//If terrain is walkable
					if(walkableTerrains.Contains(neighborCell.value))
					{
						fScoreAssigned = DistanceNodes(neighborCell, arrivalPoint);
						// Dictionary.Add throws if the key is already stored.
						fScore.Add(neighborCell, fScoreAssigned);

						gScore.Add(neighborCell, DistanceNodes(neighborCell, current));

						// Open cells are left out of the result; closed ones still come back and
						// the caller skips them.
						if(!openSetIds.Contains(neighborCell.cellId)) {
							neighbors.Add(neighborCell);
						}
					}
                }

            }
        }

		return neighbors;
	}

	/// <summary>
	/// Twin of GetNeighbors that writes fScoreB and gScoreB and filters on openSetBIds, for the B
	/// search.
	/// </summary>
	public List<CellGrid> GetNeighborsB(CellGrid current)
	{
		List<CellGrid> neighbors = new List<CellGrid>();

		int currX = current.X;
		int currY = current.Y;

		float fScoreAssigned;

		for(int ii = -1; ii <= 1; ii++)
        {
            for(int jj = -1; jj <= 1; jj++)
            {
                if(jj == 0 && ii == 0) {
					continue;
				}

                if(currX + jj >= 0 && currX + jj <= maxColsGrid && currY + ii >= 0 && currY + ii <= maxRowsGrid)
                {
					CellGrid neighborCell = new CellGrid(currY + ii, currX + jj, grid[currY + ii, currX + jj]);

					//If terrain is walkable
					if(walkableTerrains.Contains(neighborCell.value))
					{
						fScoreAssigned = DistanceNodes(neighborCell, arrivalPoint);
						fScoreB.Add(neighborCell, fScoreAssigned);

						gScoreB.Add(neighborCell, DistanceNodes(neighborCell, current));

						if(!openSetBIds.Contains(neighborCell.cellId)) {
							neighbors.Add(neighborCell);
						}
					}
                }

            }
        }

		return neighbors;
	}
	
	//path to Target
	#region
	public List<CellGrid> SeekPath(CellGrid start, CellGrid arrival, int maxAttempts)
	{
		openSet.Add(start);
		openSetIds.Add(start.cellId);

		gScore[start] = 0;
		fScore[start] = gScore[start] + DistanceNodes(start, arrival);

		int iterationCount = 0;
		while(openSet.Count > 0)
		{
			iterationCount++;

			CellGrid current = GetBestNode(openSet);

			// The limit is tested before the arrival check, so with maxAttempts 350 only the first
			// 349 selected cells can end the search with a path.
			if(iterationCount >= maxAttempts) {
				return null;
			}

			if(current.X == arrival.X && current.Y == arrival.Y) {
				return ReconstructPath(current, start);
			}

			openSet.Remove(current);
			openSetIds.Remove(current.cellId);

			closedSet.Add(current);
			closedSetIds.Add(current.cellId);

			//get neighbors for further checks;
			List<CellGrid> neighbors = GetNeighbors(current);

			foreach(CellGrid neighbor in neighbors)
			{
				//already traversed?
				if(closedSetIds.Contains(neighbor.cellId)) {
					continue;
				}

				float tentativeGScore = gScore[current] + DistanceNodes(neighbor, current);

				if(!openSetIds.Contains(neighbor.cellId)) {
					openSet.Add(neighbor);
					openSetIds.Add(neighbor.cellId);

					comeFrom.Add(neighbor, current);

					if(tentativeGScore < gScore[neighbor]) {
						gScore[neighbor] = tentativeGScore;
						fScore[neighbor] = gScore[neighbor] + DistanceNodes(neighbor, arrival);
					}
				}

			}

		}

		//Fail
		Debug.Log("Target Unreachable after : " + iterationCount);
		return null;
	}

	/// <summary>
	/// Membership by coordinates through a linear scan, independent of instance or cellId.
	/// </summary>
	public bool SetContains(CellGrid elemToCheck, List<CellGrid> set)
	{
		foreach(CellGrid elem in set) {
			if(elem.Y == elemToCheck.Y && elem.X == elemToCheck.X) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Creates a new container and places one PathElem marker per cell at the cell's world
	/// position, offset +8 on x and -4 on y, at z 0.8; snappedCoords comes back as [y, x]. The
	/// container replaces pathVis.
	/// </summary>
	public void DisplayPath(List<CellGrid> pathToVis)
	{
		pathVis = new GameObject();

		foreach(CellGrid elem in pathToVis) {
			GameObject baseDisplayElem = (GameObject)Resources.Load("Special/PathElem");

			mainMapController.gridController.swapGridToCoor(elem.Y, elem.X, snappedCoords);
			GameObject instantElem = Instantiate(baseDisplayElem,
															new Vector3(snappedCoords[1] + 8, snappedCoords[0] - 4, 0.8f),
															Quaternion.identity);
			instantElem.transform.parent = pathVis.transform;
		}
	}

	/// <summary>
	/// Hands a preview to a construction site: a copy of pathVisObj becomes a child of the site,
	/// then this manager's own preview and the passed object are destroyed.
	/// </summary>
	public void AssignPathToSite(GameObject pathVisObj, ConstructionSiteManager site)
	{
		site.pathVis = Instantiate(pathVisObj, Vector3.zero, Quaternion.identity);
		site.pathVis.transform.parent = site.gameObject.transform;
		if(pathVis != null) {
			Destroy(pathVis);
		}
		Destroy(pathVisObj);
	}

	/// <summary>
	/// Walks comeFrom back from lastElem and returns cells with the arrival first, heading toward
	/// the start. It stops at startElem or at a cell with no recorded predecessor, and that cell is
	/// not included; lastElem itself needs a comeFrom entry. Example: for the chain arrival, C, B,
	/// start the result is [arrival, C, B].
	/// </summary>
	public List<CellGrid> ReconstructPath(CellGrid lastElem, CellGrid startElem)
	{
		List<CellGrid> pathView = new List<CellGrid>();
		pathView.Add(lastElem);
		CellGrid currentElem = comeFrom[lastElem];
		int safetytimer = 0;

		while(true)
		{
			if((currentElem == startElem) || (!comeFrom.ContainsKey(currentElem))) {
				break;
			}
			pathView.Add(currentElem);
			currentElem = comeFrom[currentElem];
		}

		return pathView;
	}

	/// <summary>
	/// Same walk over comeFromB, for paths found by the B search.
	/// </summary>
	public List<CellGrid> ReconstructPathB(CellGrid lastElem, CellGrid startElem)
	{
		List<CellGrid> pathView = new List<CellGrid>();
		pathView.Add(lastElem);
		CellGrid currentElem = comeFromB[lastElem];
		int safetytimer = 0;

		while(true)
		{
			if((currentElem == startElem) || (!comeFromB.ContainsKey(currentElem))) {
				break;
			}
			pathView.Add(currentElem);
			currentElem = comeFromB[currentElem];
		}

		return pathView;
	}

	/// <summary>
	/// Same as ResetPathfinding plus destroying the preview.
	/// </summary>
	public void DestroyPath()
	{
		pathToTarget.Clear();
		openSet.Clear();
		openSetIds.Clear();
		closedSet.Clear();
		closedSetIds.Clear();

		openSetB.Clear();
		openSetBIds.Clear();
		closedSetB.Clear();
		closedSetBIds.Clear();

		gScore.Clear();
		fScore.Clear();
		comeFrom.Clear();
		gScoreB.Clear();
		fScoreB.Clear();
		comeFromB.Clear();

		if(pathVis != null) {
			Destroy(pathVis);
		}
	}

	/// <summary>
	/// Empties the stored path and every search structure for both searches, leaving any preview
	/// object in place.
	/// </summary>
	public void ResetPathfinding()
	{
		pathToTarget.Clear();
		openSet.Clear();
		openSetIds.Clear();
		closedSet.Clear();
		closedSetIds.Clear();

		openSetB.Clear();
		openSetBIds.Clear();
		closedSetB.Clear();
		closedSetBIds.Clear();

		gScore.Clear();
		fScore.Clear();
		comeFrom.Clear();
		gScoreB.Clear();
		fScoreB.Clear();
		comeFromB.Clear();
	}
	#endregion

	// Update is called once per frame
	void Update ()
	{
	}
}
