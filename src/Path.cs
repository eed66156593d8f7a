using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Path settings set in the inspector and read by PathManager.pathSetup.
/// </summary>
public class Path : MonoBehaviour {

	public int startingRound;//sera utilizado por el mapmanager para activar los paths en las rondas correctas
	public int type; //0 is terrestrial, 1 is aerial
	public int pathNumber; //number of the path, for script reference purposes
	public bool openPath;
	public bool openOnce;
	/// <summary>
	/// Index of the waypoint where a special segment begins; PathManager only copies it when type
	/// is 3 or 4.
	/// </summary>
	public int startSpecial; //points in which a special segment begins
	/// <summary>
	/// Index of the last waypoint of the segment; PathManager only copies it when type is 4.
	/// </summary>
	public int endSpecial;// (the numbers represent which way point is the first or the last of a spc segment)
	public List<int> waterExitPoint;
	public List<int> waterEntryPoint;
	public List<int> disembarkingPoints;
	/// <summary>
	/// Kept by PathManager per pathNumber, only for type 3. A repeated pathNumber would make
	/// Dictionary.Add throw.
	/// </summary>
	public GameObject obstacle;

	//spA1, spA2, spA3 -- Mountains
	//spB1, spB2, spB3 -- Forest
	//spC 			   -- Catapult Jam
	//amphibian   	   -- Mors magni/swamps
	public int specialType;

	//estos 3 comparten valor segun el tipo de path
	//spA -1 slow
	//spB -1 permite disparar a torres desplazadas -2 slow - bosque borra trail
	//spC -2 daño por segundo
	public float speedMod;	
	public float physMod;  
	public float magMod;

	public void specialSection(){
		
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {	
		
	}
}
