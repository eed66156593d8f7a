/*
 * Builds a runtime path object from a scene object named "<number>_<kind>", for example
 * "3_tunnel". InitPath reads the number and the kind. BuildPath then gathers the Waypoints-tagged
 * children in name order into waypoints, 2D segment lengths and direction codes. A switch picks
 * the BasePathClass subclass and passes it the extra inspector lists that subclass needs. The
 * kinds water and air, and any unknown kind (treated as base), get a plain BasePathClass.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PathDescriptor : MonoBehaviour {

	public int pathNumber;
	public int type; //0 = base, 1 = blow, 2 = tunnel, 3 = special segments, 4 = water, 5 = amphibian, 6 = air
	public int openingRound;
	public bool open = false;

	public int pathLength;

	public List<Vector3> waypoints;
	public List<float> distances;

	/// <summary>
	/// Holds one code per segment that has a dominant axis: 0 right, 1 up, 2 left, 3 down.
	/// </summary>
	List<int> directionsOfPath = new List<int>();

	//For Tunnel paths
	public List<int> tunnelsEntrances;
	public List<int> tunnelsExits;

	//For SpecialSegments
	public List<int> specialSegmentsEntrances;
	public List<int> specialSegmentsExits;
	public int specialSegmentsType;
	public float speedMod;	
	public float physMod;  
	public float magMod;

	//For Blow
	public List<GameObject> obstacles;
	public List<int> blowPoints;

	//For Amphibian
	public bool startInWater;
	public List<int> exitWaterPoints;
	public List<int> enterWaterPoints;

	BasePathClass pathClass;

	public BasePathClass InitPath(){
		// int.Parse throws if the text before the first underscore is not a number, and the [1]
		// lookup below throws if the name has no underscore.
		pathNumber = int.Parse (gameObject.transform.name.Split ('_') [0]);

		switch (gameObject.transform.name.Split ('_') [1]) {
		case "base":
			type = 0;
			break;
		case "blow":
			type = 1;
			break;
		case "tunnel":
			type = 2;
			break;
		case "forest":
			type = 3;
			specialSegmentsType = 0;
			break;
		case "swamp":
			type = 3;
			specialSegmentsType = 1;
			break;
		case "water":
			type = 4;
			break;
		case "amphibian":
			type = 5;
			break;
		case "air":
			type = 6;
			break;
		default:
			type = 0;
			break;
		}

		// BuildPath appends to the lists, so calling InitPath twice on the same object doubles the
		// waypoints, distances and directions.
		BuildPath ();

		switch (type) {
		// waypoints[0] throws when no child is tagged Waypoints.
		case 0: pathClass = new BasePathClass (pathNumber, type, openingRound, waypoints [0], waypoints, distances, directionsOfPath); break;
		case 1: pathClass = new BlowPathClass (pathNumber, type, openingRound, waypoints [0], waypoints, distances, directionsOfPath, obstacles, blowPoints); break;
		case 2: pathClass = new TunnelPathClass (pathNumber, type, openingRound, waypoints [0], waypoints, distances, directionsOfPath, tunnelsEntrances, tunnelsExits); break;
		case 3: pathClass = new SpecialSegmentsPathClass(pathNumber, type, openingRound, waypoints [0], waypoints, distances, directionsOfPath, specialSegmentsEntrances, specialSegmentsExits, specialSegmentsType, speedMod, physMod, magMod); break;
		case 4: pathClass = new BasePathClass (pathNumber, type, openingRound, waypoints [0], waypoints, distances, directionsOfPath); break;
		case 5: pathClass = new AmphibianPathClass(pathNumber, type, openingRound, waypoints [0], waypoints, distances, directionsOfPath, exitWaterPoints, enterWaterPoints, startInWater); break;
		case 6: pathClass = new BasePathClass (pathNumber, type, openingRound, waypoints [0], waypoints, distances, directionsOfPath); break;
		default: break;
		}

		return (pathClass);
	}

	void BuildPath ()
	{
		// GetComponentsInChildren includes this object itself, hence the -1. The sort below
		// compares names as strings, so "wp10" comes before "wp2".
		Transform[] tempPaths = gameObject.transform.GetComponentsInChildren<Transform> ();
		pathLength = tempPaths.Count () - 1;

		//This was done because tempPaths wasn't ordered
		foreach (var tWaypoint in tempPaths.Cast<Transform>().OrderBy(t => t.name)) {
			// Only children tagged Waypoints become points, but pathLength counts every child, so
			// the loop below goes by the points.
			if (tWaypoint.tag == "Waypoints") {
				waypoints.Add (new Vector3 (tWaypoint.position.x, tWaypoint.position.y, tWaypoint.position.z));
			}
		}

		//Calculates Path Lenght
		for (int i = 0; i < waypoints.Count-1; i++) {
			// The length ignores z; for example, (0,0,5) to (3,4,0) gives 5.
			distances.Add (Vector2.Distance (new Vector2 (waypoints [i].x, waypoints [i].y), new Vector2 (waypoints [i + 1].x, waypoints [i + 1].y)));
			SegmentDirection (waypoints [i], waypoints [i + 1]);
		}
	}

	/// <summary>
	/// Picks the axis with the larger change, so (0,0) to (2,1) adds 0. Equal changes or identical
	/// points add nothing, which lets directionsOfPath end up shorter than distances.
	/// </summary>
	public void SegmentDirection(Vector3 wp, Vector3 wp2){
		if (wp2.x > wp.x && (Mathf.Abs(wp2.y-wp.y) < Mathf.Abs(wp2.x-wp.x))) {
			directionsOfPath.Add (0);
		} else if (wp2.x < wp.x && (Mathf.Abs(wp2.y-wp.y) < Mathf.Abs(wp2.x-wp.x))) {
			directionsOfPath.Add (2);
		} else if (wp2.y > wp.y && (Mathf.Abs(wp2.x-wp.x) < Mathf.Abs(wp2.y-wp.y))) {
			directionsOfPath.Add (1);
		} else if (wp2.y < wp.y && (Mathf.Abs(wp2.x-wp.x) < Mathf.Abs(wp2.y-wp.y))) {
			directionsOfPath.Add (3);
		}
	}
}
