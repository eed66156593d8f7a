/*
 * Holds the data for each path. A base class keeps the path's number, type, opening round, spawn
 * point and parallel per-waypoint lists, and subclasses add the data for one kind of path.
 * BaseEnemy reads these objects through enemiesController.paths, casting to the tunnel or
 * special-segment class by type, and to the amphibian class for 'A' units. Every index list here
 * holds waypoint indices, which are matched against the enemy's waypoint counter.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;

public class BasePathClass
{
    public int number;
    public int type;
    public int openingRound;
    public bool open;
    public Vector3 spawnPoint;
    public List<Vector3> waypoints;
    /// <summary>
    /// Distances are summed from index 1 (at spawn) or from the current waypoint (later) up to
    /// waypoints.Count - 2. The list needs at least waypoints.Count - 1 entries. Example: with 4
    /// waypoints, the spawn total is distances[1] + distances[2].
    /// </summary>
    public List<float> distances;
    /// <summary>
    /// directions[0] sets the unit's first facing, and later entries are read by waypoint index.
    /// Values 0 to 3 place the target ahead along +x, +y, -x and -y.
    /// </summary>
    public List<int> directions;

    // Base Path Classes 
    public BasePathClass(int number, int type, int openingRound, Vector3 spawnPoint, List<Vector3> waypoints, List<float> distances, List<int> directions)
    {
        this.number = number;
        this.type = type;
        this.openingRound = openingRound;
        this.spawnPoint = spawnPoint;
        this.waypoints = waypoints;
        this.distances = distances;
        this.directions = directions;
    }

    public void DebugPath() {
        Debug.Log("Path : " + number);
        Debug.Log("Type : " + type);
        Debug.Log("Opening Round : " + openingRound);
        Debug.Log("Spawning Point : " + spawnPoint);
        foreach (float f in distances)
        {
            Debug.Log(f);
        }
    }
}

public class BlowPathClass : BasePathClass {
    public List<GameObject> obstacles;
    public List<int> blowPoints;
    private List<GameObject> sappersInPath;


    public BlowPathClass(int number, int type, int openingRound, Vector3 spawnPoint, List<Vector3> waypoints, List<float> distances, List<int> directions, List<GameObject> obstacles, List<int> blowPoints) 
        : base(number, type, openingRound, spawnPoint, waypoints, distances, directions)
    {
        this.obstacles = obstacles;
        this.blowPoints = blowPoints;
        this.sappersInPath = new List<GameObject>();
    }
}

public class TunnelPathClass : BasePathClass
{

    /// <summary>
    /// Reaching an entrance hides the sprite and moves the collider to z 150. Reaching an exit
    /// restores both.
    /// </summary>
    public List<int> tunnelsEntrances;
    public List<int> tunnelsExits;
    private List<GameObject> sappersInPath;

    // Tunnel Path Class 
    public TunnelPathClass(int number, int type, int openingRound, Vector3 spawnPoint, List<Vector3> waypoints, List<float> distances, List<int> directions, List<int> tunnelsEntrances, List<int> tunnelsExits)
        : base(number, type, openingRound, spawnPoint, waypoints, distances, directions)
    {
        this.tunnelsEntrances = tunnelsEntrances;
        this.tunnelsExits = tunnelsExits;
        this.sappersInPath = new List<GameObject>();

    }

}

public class SpecialSegmentsPathClass : BasePathClass {
    public List<int> specialSegmentsEntrances;
    public List<int> specialSegmentsExits;
    public int specialSegmentsType;
    /// <summary>
    /// Added to the movement multiplier, except for 'S' and 'R' units. physMod and magMod add to
    /// the resistance mods before the clamp. Example: physMod 0.5 gives phys_res × 1.5.
    /// </summary>
    public float speedMod;
    public float physMod;
    public float magMod;
    private List<GameObject> sappersInPath;

    public SpecialSegmentsPathClass(int number, int type, int openingRound, Vector3 spawnPoint, List<Vector3> waypoints, List<float> distances, List<int> directions, List<int> specialSegmentsEntrances, List<int> specialSegmentsExits, int specialSegmentsType, float speedMod, float physMod, float magMod)
    : base(number, type, openingRound, spawnPoint, waypoints, distances, directions)
    {
        this.specialSegmentsEntrances = specialSegmentsEntrances;
        this.specialSegmentsExits = specialSegmentsExits;
        this.specialSegmentsType = specialSegmentsType;
        this.speedMod = speedMod;
        this.physMod = physMod;
        this.magMod = magMod;
        this.sappersInPath = new List<GameObject>();

    }
}

public class AmphibianPathClass : BasePathClass {

    public bool startInWater;
    public List<int> exitWaterPoints;
    public List<int> enterWaterPoints;

    /// <summary>
    /// Exit points come before entry points here, the reverse of the field order.
    /// </summary>
    public AmphibianPathClass(int number, int type, int openingRound, Vector3 spawnPoint, List<Vector3> waypoints, List<float> distances, List<int> directions, List<int> exitWaterPoints, List<int> enterWaterPoints, bool startInWater)
        : base(number, type, openingRound, spawnPoint, waypoints, distances, directions)
    {
        this.exitWaterPoints = exitWaterPoints;
        this.enterWaterPoints = enterWaterPoints;
        this.startInWater = startInWater;
    }

}
