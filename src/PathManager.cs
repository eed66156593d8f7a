/*
 * Scans the scene for path objects under seven tags and turns each into per-category waypoint
 * arrays, segment lengths, spawn points and counts. Init must be called explicitly, since Start is
 * empty. It resets the category lists, then runs pathSetup over ground, special A, B and C, air,
 * amphibian and water paths, in that order. pathSetup adds each Path component's round, number,
 * type and open flag to flat lists shared by all categories, and by Path.type adds special-segment
 * or amphibian records. The flat lists and allSpawnPoints get one entry per path in the same
 * order, so index i in each refers to the same path.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathManager : MonoBehaviour {

	/// <summary>
	/// Keyed by pathNumber and filled only for paths whose Path.type is 3.
	/// </summary>
	public Dictionary<int, GameObject> obstacles;
	GameObject[] paths;
	GameObject[] airPaths;
	
	//Special Paths
	GameObject[] specialPathsA;
	GameObject[] specialPathsB;
	GameObject[] specialPathsC;
	
	GameObject[] amphibianPaths;
	GameObject[] waterPaths;

	/// <summary>
	/// These lists are created once with the component and are not reset by Init, so a second Init
	/// appends to them while the other lists start over.
	/// </summary>
	public List<Vector3[]> pathsWaypoints = new List<Vector3[]>(0);
	public List<Vector3[]> airPathsWaypoints = new List<Vector3[]>(0);
	//special paths
	public List<Vector3[]> SpecialPathsAWaypoints = new List<Vector3[]>(0);
	public List<Vector3[]> SpecialPathsBWaypoints= new List<Vector3[]>(0);
	public List<Vector3[]> SpecialPathsCWaypoints = new List<Vector3[]>(0);
	
	public List<Vector3[]> AmphibianWaypoints = new List<Vector3[]>(0);
	public List<Vector3[]> WaterWaypoints = new List<Vector3[]>(0);
	
	/// <summary>
	/// This field is static and shared, but pathSetup assigns a fresh array before filling it, so
	/// arrays already stored in the lists are not overwritten.
	/// </summary>
	static Vector3[] waypoints;
	
	public List<float[]> distances;
	public List<float[]> airDistances;
	float[] distancesVal;
	//special paths
	public List<float[]> spADistances;
	public List<float[]> spBDistances;
	public List<float[]> spCDistances;
	
	public List<float[]> amphibianDistances;
	public List<float[]> waterDistances;
	
	public int numSpawnPoints;
	public int numAirSpawnPoints;
	
	public int numSpecialPointsA;
	public int numSpecialPointsB;
	public int numSpecialPointsC;
	
	public int numAmphibianPoints;
	public int numWaterPoints;
	
	public  List<Vector3> spawnPoints;
	public  List<Vector3> airSpawnPoints;
	
	public List<Vector3> specialSpawnPointsA;
	public List<Vector3> specialSpawnPointsB;
	public List<Vector3> specialSpawnPointsC;
	
	public  List<Vector3> amphibianSpawnPoints;
	public List<Vector3> waterSpawnPoints;
	
	public  List<Vector3> allSpawnPoints;
	
	public  List<int> startingRounds;
	public  List<int> pathsNumbers;
	public List<int> pathsTypes;
	public  List<bool> openPaths;
	
	/// <summary>
	/// These values carry over between pathSetup calls. A type-3 path records its own startSpecial
	/// but the endSpecial left by the last type-4 path set up before it, or 0 from Init.
	/// </summary>
	public int startSpecial;
	public int endSpecial;
	
	public List<specialPathsData> dataForSpecialPaths;
	public List<amphibianPathsData> dataForAmphibianPaths;
	
	Path pathData;
	
	public void Init () {
		paths = GameObject.FindGameObjectsWithTag("Paths");
		airPaths = GameObject.FindGameObjectsWithTag("AerialPaths");
		specialPathsA = GameObject.FindGameObjectsWithTag ("SpecialPathsA");
		specialPathsB = GameObject.FindGameObjectsWithTag ("SpecialPathsB");
		specialPathsC = GameObject.FindGameObjectsWithTag ("SpecialPathsC");
		amphibianPaths = GameObject.FindGameObjectsWithTag("AmphibianPath");
		waterPaths = GameObject.FindGameObjectsWithTag("WaterPath");
		
		obstacles = new Dictionary<int, GameObject> ();

		
		numSpawnPoints = 0;
		numAirSpawnPoints = 0;
		
		numSpecialPointsA = 0;
		numSpecialPointsB = 0;
		numSpecialPointsC = 0;
		
		numAmphibianPoints = 0;
		numWaterPoints = 0;
		
		spawnPoints = new List<Vector3>();
		airSpawnPoints = new List<Vector3>();
		
		specialSpawnPointsA = new List<Vector3>();
		specialSpawnPointsB = new List<Vector3>();
		specialSpawnPointsC = new List<Vector3>();
		
		amphibianSpawnPoints = new List<Vector3>();
		allSpawnPoints = new List<Vector3>();
		waterSpawnPoints = new List<Vector3>();
		
		distances = new List<float[]>();
		airDistances = new List<float[]>();
		spADistances = new List<float[]>();
		spBDistances = new List<float[]>();
		spCDistances = new List<float[]>();
		
		amphibianDistances = new List<float[]>();
		waterDistances = new List<float[]>();
		
		startingRounds = new List<int>();
		pathsNumbers = new List<int>();
		pathsTypes = new List<int>();
		openPaths = new List<bool>();
		

		dataForSpecialPaths = new List<specialPathsData>();
		dataForAmphibianPaths = new List<amphibianPathsData>();
		
		startSpecial = 0;
		endSpecial = 0;
		
		// This order must match the order of the allSpawnPoints loops below to keep the indices
		// aligned.
		foreach(GameObject mypath in paths){
			pathSetup(mypath,0);
		}

		foreach(GameObject mypath in specialPathsA){
			pathSetup(mypath,2);
		}
		
		foreach(GameObject mypath in specialPathsB){
			pathSetup(mypath,3);
		}
		
		foreach(GameObject mypath in specialPathsC){
			pathSetup(mypath,4);
		}
		
		foreach(GameObject mypath in airPaths){
			pathSetup(mypath,1);
		}
		

		
		foreach(GameObject mypath in amphibianPaths){
			pathSetup(mypath,5);
		}
		
		foreach(GameObject mypath in waterPaths){
			pathSetup(mypath,6);
		}
		
		
		foreach(Vector3 startPoint in spawnPoints){
			allSpawnPoints.Add(startPoint);
		}
		
		foreach(Vector3 startPoint in specialSpawnPointsA){
			allSpawnPoints.Add(startPoint);
		}
		foreach(Vector3 startPoint in specialSpawnPointsB){
			allSpawnPoints.Add(startPoint);
		}
		foreach(Vector3 startPoint in specialSpawnPointsC){
			allSpawnPoints.Add(startPoint);
		}
		
		foreach(Vector3 startPoint in airSpawnPoints){
			allSpawnPoints.Add(startPoint);
		}
		
		foreach(Vector3 startPoint in amphibianSpawnPoints){
			allSpawnPoints.Add(startPoint);
		}
		
		foreach(Vector3 startPoint in waterSpawnPoints){
			allSpawnPoints.Add(startPoint);
		}
	}
	
	// Use this for initialization
	void Start () {

	}
	
	/// <summary>
	/// The type argument is the tag category and selects the list set. pathData.type comes from the
	/// Path component and separately decides the obstacle, special and amphibian records.
	/// </summary>
	void pathSetup(GameObject mypath, int type){
		
		pathData = mypath.GetComponent<Path>();
		startingRounds.Add(pathData.startingRound);
		pathsNumbers.Add(pathData.pathNumber);
		pathsTypes.Add(pathData.type);
		openPaths.Add(pathData.openPath);

		if (pathData.type == 3 || pathData.type == 4) {
			startSpecial = pathData.startSpecial;
		}
		
		if (pathData.type == 3) {
			// Dictionary.Add throws if two such paths share a pathNumber.
			obstacles.Add(pathData.pathNumber,
			              pathData.obstacle);
		}
		
		if (pathData.type == 4) {
			endSpecial = pathData.endSpecial;
		}
		
		//PATHS SETUP
		Transform[] tempPaths = mypath.GetComponentsInChildren<Transform> ();
		
		int tempLength = tempPaths.Length;
		
		// An object with no children gives empty arrays, and waypoints[0] in the switch then
		// throws.
		waypoints = new Vector3[tempLength - 1];
		distancesVal = new float[tempLength - 1];
		for (int z = 1; z < tempLength; z++) {
			waypoints [z - 1] = new Vector3 (tempPaths [z].transform.position.x, tempPaths [z].transform.position.y, tempPaths [z].transform.position.z);
		}
		// This fills one slot fewer than the array holds, so the last distance stays 0. For
		// example, four waypoints give [d01, d12, d23, 0].
		for (int i = 0; i < tempLength - 2; i++) {
			distancesVal[i] = (Vector2.Distance (new Vector2 (waypoints [i].x, waypoints [i].y), new Vector2 (waypoints [i + 1].x, waypoints [i + 1].y)));
		}
		
		// A type outside 0..6 would add no spawn point; Init passes only 0..6.
		switch(type){
			case 0:
				spawnPoints.Add(waypoints[0]);
				pathsWaypoints.Add(waypoints);
				distances.Add(distancesVal);
				numSpawnPoints++;
			break;
			
			case 1:
				airSpawnPoints.Add(waypoints[0]);
				airPathsWaypoints.Add(waypoints);
				airDistances.Add(distancesVal);
				numAirSpawnPoints++;
			break;
			
			case 2:
				specialSpawnPointsA.Add(waypoints[0]);
				SpecialPathsAWaypoints.Add(waypoints);
				spADistances.Add(distancesVal);
				numSpecialPointsA++;
			break;
			
			case 3:
				specialSpawnPointsB.Add(waypoints[0]);
				SpecialPathsBWaypoints.Add(waypoints);
				spBDistances.Add(distancesVal);
				numSpecialPointsB++;
			break;
			
			case 4:
				specialSpawnPointsC.Add(waypoints[0]);
				SpecialPathsCWaypoints.Add(waypoints);
				spCDistances.Add(distancesVal);
				numSpecialPointsC++;
			break;
			
			case 5:
				amphibianSpawnPoints.Add(waypoints[0]);
				AmphibianWaypoints.Add(waypoints);
				amphibianDistances.Add(distancesVal);
				numAmphibianPoints++;
			break;
			
			case 6:
				waterSpawnPoints.Add(waypoints[0]);
				WaterWaypoints.Add(waypoints);
				waterDistances.Add(distancesVal);
				numWaterPoints++;
			break;
		}

		if(pathData.type == 3 || pathData.type == 4){
			specialPathsData tempData;
			tempData = new specialPathsData();
			
			tempData.pathNumber = pathData.pathNumber;
			tempData.startingSpecial = startSpecial;
			tempData.endingSpecial = endSpecial;
			tempData.type = pathData.type;
			tempData.openPath = pathData.openPath;

			tempData.specialType = pathData.specialType;
			tempData.speedMod = pathData.speedMod;
			tempData.physMod = pathData.physMod;
			tempData.magMod = pathData.magMod;
			
			dataForSpecialPaths.Add(tempData);
		}
		
		if(pathData.type == 5){
			
			amphibianPathsData tempData;
			tempData = new amphibianPathsData();
			
			tempData.pathNumber = pathData.pathNumber;
			
			tempData.type = pathData.type;
			
			// These are the Path component's own lists rather than copies, so edits through either
			// reference show in both.
			tempData.exitPoints = pathData.waterExitPoint;
			tempData.enterPoints = pathData.waterEntryPoint;

			tempData.openPath = pathData.openPath;
			
			dataForAmphibianPaths.Add(tempData);

		}
	}
	
	/// <summary>
	/// Uses the same classification as PathDescriptor.SegmentDirection but returns a new list: 0
	/// right, 1 up, 2 left, 3 down, by the larger axis change. Equal changes add nothing, so the
	/// result can be shorter than path.Length - 1.
	/// </summary>
	public List<int> directions(Vector3[] path){
		List<int> data = new List<int> ();
		for (int i = 0; i < path.Length-1; i++) {
			
			int wp;
			Vector3 wp1 = path [i];
			Vector3 wp2 = path [i+1];
			
			if (wp2.x > wp1.x && (Mathf.Abs(wp2.y-wp1.y) < Mathf.Abs(wp2.x-wp1.x))) {
				wp = 0;
				data.Add (wp);
			} else if (wp2.x < wp1.x && (Mathf.Abs(wp2.y-wp1.y) < Mathf.Abs(wp2.x-wp1.x))) {
				wp = 2;
				data.Add(wp);
			} else if (wp2.y > wp1.y && (Mathf.Abs(wp2.x-wp1.x) < Mathf.Abs(wp2.y-wp1.y))) {
				wp = 1;
				data.Add(wp);
			} else if (wp2.y < wp1.y && (Mathf.Abs(wp2.x-wp1.x) < Mathf.Abs(wp2.y-wp1.y))) {
				wp = 3;
				data.Add(wp);
			}
		}
		
		return data;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
