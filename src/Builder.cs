/*
 * Walks one builder along a grid path to a construction site, keeps it working there until the
 * site reports the building finished, then walks it back along the same path and destroys it.
 * InitBuilder must run first: it takes the path, places the object and sets the first target,
 * which FixedUpdate then moves toward on each physics step. While moving, the builder adds 30 to
 * the shared MapManager grid at the cell of its current path index, except the final cell, and
 * removes it on leaving. OnDestroy re-queues an unfinished site and either removes or restarts the
 * builder's respawn timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Builder : MonoBehaviour
{
    private Transform builderTransform;
    private Transform spriteTransform;
    private Animator builderAnimator;
    private SpriteRenderer builderRenderer;
    private ConstructionSiteManager site;

    /// <summary>
    /// InitBuilder reverses the list it receives in place, and this field holds that same list, so
    /// the caller sees each reversal too.
    /// </summary>
    public List<CellGrid> path;

    public CellGrid startPoint;
    public CellGrid arrivalPoint;
    public CellGrid currentCell;

    private float speed;

    private float health;
    private float currHealth;
    private float workingMod;

    public int builderID;

    bool towardsTarget;
    bool backwardsHome;

    bool walking,working;

    int direction;

    bool nextReached;

    private int currentCellIndex;

    public bool busyOnSite;
    public bool respawning;

    public bool dead;

    /// <summary>
    /// Filled by GridToCoord: index 0 is the vertical coordinate and index 1 the horizontal one,
    /// hence the swapped order in every Vector3 built from them.
    /// </summary>
    float[] snappedCoords;
    float[] nextSnappedCoords;

    public Vector3 thisPos;

    public Vector3 nextDest;

    public Vector3 builderPosition;

    public MapManager mainMapController;
    // Use this for initialization
    public void InitBuilder(CellGrid startingPoint, CellGrid endPoint, List<CellGrid> pathToWalk, ConstructionSiteManager yard) {

        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();

        snappedCoords = new float[2];
        site = yard;

        path = pathToWalk;

        // The path needs at least two cells, since path[1] is read below for the first direction
        // and target.
        path.Reverse();
        startPoint = currentCell = startingPoint;
        arrivalPoint = endPoint;

        builderTransform = gameObject.transform.parent;
        builderAnimator = gameObject.GetComponent<Animator>();

        builderAnimator.SetInteger("Dir", EvaluateDirection(startPoint,path[1]));

        snappedCoords = GridToCoord(startPoint);
        builderTransform.position = new Vector3(snappedCoords[1] + 8f, snappedCoords[0] + 4f,0f);

        spriteTransform = gameObject.transform;
        // The sprite's z follows its y minus 257, so draw depth tracks vertical position;
        // FixedUpdate repeats this on every walking or working step.
        spriteTransform.position = new Vector3(builderTransform.position.x, builderTransform.position.y, builderTransform.position.y - 257);

        walking = true;
        working = false;
        towardsTarget = true;
        backwardsHome = false;
        nextReached = false;
        busyOnSite = true;
        respawning = false;

        currentCellIndex = 0;

        nextSnappedCoords = new float[2];
        nextSnappedCoords = GridToCoord(path[1]);

        thisPos = new Vector3(snappedCoords[0],snappedCoords[1],0f);
        // The first target is path[1] while path[0] is the marked cell; on reaching it the index
        // becomes 1 and the target stays path[1] for one more step, after which the marked cell
        // and the target are the same.
        nextDest = new Vector3(nextSnappedCoords[1],nextSnappedCoords[0], 0);

        CellGrid startOccupied = path[currentCellIndex];

        // Marks add up, so a cell shared by several builders keeps a count and returns to its own
        // value once all of them have left.
        mainMapController.grid[startOccupied.Y, startOccupied.X] += 30;

        if (mainMapController.buildingTower)
        {

            mainMapController.gridController.DrawGridPositionsLand();
        }

    }

    void FixedUpdate()

    {
        if (!mainMapController.isPaused)
        {
            if (walking)
            {

                spriteTransform.position = new Vector3(builderTransform.position.x,builderTransform.position.y,builderTransform.position.y-257);


                if (Vector3.Distance(builderTransform.position,nextDest) < 2f)
                {

                    mainMapController.grid[path[currentCellIndex].Y, path[currentCellIndex].X] -= 30;

                    CellGrid oldPos = path[currentCellIndex];

                    currentCellIndex++;
                    nextSnappedCoords = GridToCoord(path[currentCellIndex]);
                    nextDest = new Vector3(nextSnappedCoords[1], nextSnappedCoords[0], 0);
                    builderAnimator.SetInteger("Dir", EvaluateDirection(oldPos, path[currentCellIndex]));

                    if(currentCellIndex != path.Count-1)
                    {
                        mainMapController.grid[path[currentCellIndex].Y, path[currentCellIndex].X] += 30;
                    }

                    if (mainMapController.buildingTower)
                    {

                        mainMapController.gridController.DrawGridPositionsLand();
                    }
                }

                builderTransform.position = Vector3.MoveTowards(builderTransform.position, nextDest, Time.fixedDeltaTime * 45f);


                // This becomes true in the step that reaches path[Count - 3] and turns toward
                // path[Count - 2], so the builder stops and works from there; towardsTarget keeps
                // it from firing twice.
                if (currentCellIndex == path.Count - 2 && towardsTarget && !working)
                {

                    walking = false;
                    working = true;
                    builderAnimator.SetBool("Working", true);
                    towardsTarget = false;
                    site.initBuilding(5f);

                }
                else if (currentCellIndex == path.Count - 1 && backwardsHome)
                {

                    walking = false;

                    // Destroying the parent also destroys this object and runs OnDestroy, which
                    // removes the timer again since the builder is not dead; Destroy is deferred,
                    // so the lines below still run.
                    Destroy(gameObject.transform.parent.gameObject);

                    mainMapController.freeBuilders++;
                    mainMapController.buildersRespawnTimers.Remove(builderID);
                }

            }

            if (working)
            {

                spriteTransform.position = new Vector3(builderTransform.position.x, builderTransform.position.y, builderTransform.position.y - 257);


                if (site.buildingFinished)
                {
                    CellGrid oldPos = path[currentCellIndex];
                    builderAnimator.SetBool("Working", false);
                    // Release the mark on the cell the builder was heading to when work began,
                    // unless it is a cell of the site, whose tower has already overwritten it.
                    if (!site.gridPlacement.Exists(cell => cell[0] == oldPos.Y && cell[1] == oldPos.X))
                    {
                        mainMapController.grid[oldPos.Y, oldPos.X] -= 30;
                    }

                    path.Reverse();
                    // After reversing, index i maps to Count - 1 - i, the cell released above; the
                    // walk home resumes at the one after it, Count - i, where the builder stopped.
                    // Example: Count 10, builder at 8 on the way out, goes to index 2.
                    currentCellIndex = path.Count - (currentCellIndex);
                    nextSnappedCoords = GridToCoord(path[currentCellIndex]);
                    nextDest = new Vector3(nextSnappedCoords[1], nextSnappedCoords[0], 0);
                    builderAnimator.SetInteger("Dir", EvaluateDirection(oldPos, path[currentCellIndex]));

                    backwardsHome = true;
                    walking = true;
                    working = false;

                    mainMapController.grid[path[currentCellIndex].Y, path[currentCellIndex].X] += 30;


                }
            }
        }

    }

    /// <summary>
    /// Maps a step from A to B to an animator Dir code by its larger axis; the horizontal tests
    /// come first, so an exact diagonal gives left or right, and equal cells give 0. Example: A
    /// (2,2) and B (3,5) have dx 1 and dy 3, fail both horizontal tests and the down test, and
    /// return 3.
    /// </summary>
    public int EvaluateDirection(CellGrid A, CellGrid B)

    {

        if (B.X >= A.X && Mathf.Abs(B.Y-A.Y) <= Mathf.Abs(B.X-A.X))
            return 0; // right

        else if (B.X <= A.X && Mathf.Abs(B.Y-A.Y) <= Mathf.Abs(B.X-A.X))
            return 2; // left

        else if (B.Y <= A.Y && Mathf.Abs(B.X-A.X) <= Mathf.Abs(B.Y-A.Y))
            return 1; //down

        else if (B.Y >= A.Y && Mathf.Abs(B.X-A.X) <= Mathf.Abs(B.Y-A.Y))
            return 3; //up
        else
            return 0;
    }

    /// <summary>
    /// Allocates a new array on each call and passes the row (Y) before the column (X).
    /// </summary>
    public float[] GridToCoord(CellGrid val)

    {

        float[] coords = new float[2];
        mainMapController.gridController.swapGridToCoor(val.Y, val.X, coords);

        return coords;
    }

    void OnDestroy()

    {
        // Only an unfinished site is paused and queued again; Unity's overloaded null test is also
        // true for a site that has already been destroyed.
        if (site != null && !site.buildingFinished)
        {
            site.buildingOn = false;
            mainMapController.sitesQueues.Add(site);
        }

        if (!dead)
        {
            mainMapController.buildersRespawnTimers.Remove(builderID);
        }

        else
        {
            // A dead builder's timer is kept and restarted, and its path is reversed back to the
            // orientation it had when passed in, unless the walk home has already done so.
            mainMapController.buildersRespawnTimers[builderID].StartRespawning();
            if (!backwardsHome)
            {
                path.Reverse();
            }

        }

    }

    public void DealDamage()

    {


    }

	void Start ()

    {		
		
	}
	
	void Update ()

    {
		
	}
}
