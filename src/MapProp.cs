/*
 * Places a map prop on the tile grid at scene start. Start chooses offsets by the "SmallTree" tag
 * and maps the position to a cell through MapManager's gridController. It adds 10 to that cell
 * (the next row for other props), snaps the object to the cell, sets its depth and registers
 * lumberjack cells. A GameObject named "MapManager" must exist.
 */
using UnityEngine;

public class MapProp : MonoBehaviour {
	MapManager mainMapController;
    private int[] gridPos;
    public float shiftOnX = -13.0f;
    public float shiftOnY;
    public float shiftXSprite;
    public float shiftYSprite;
    private int maxX;
    private int maxY;
    private bool smallTree;

	// Use this for initialization
	void Start () {
        if (transform.gameObject.tag == "SmallTree")
        {
            smallTree = true;
        }
        else
        {
            smallTree = false;
        }

		// These overwrite Inspector values; shiftOnX/Y is removed before the grid lookup and added
		// back with the sprite shift after snapping.
		float[] pos = new float[2];
        if (!smallTree)
        {
            shiftOnX = 15;
            shiftOnY = 4;
            shiftXSprite = 9;
            shiftYSprite = -4;
        }
        else
        {
            shiftOnX = 8;
            shiftOnY = 18;
            shiftXSprite = 0;
            shiftYSprite = 0;
        }
		gridPos = new int[2];
		mainMapController = GameObject.Find ("MapManager").GetComponent<MapManager> ();
		// Dimension 0 holds rows (y) and dimension 1 holds columns (x), as in grid[y, x].
		maxY = mainMapController.grid.GetUpperBound (0);
		maxX = mainMapController.grid.GetUpperBound (1);
		mainMapController.gridController.swapCoordToGrid(transform.position.y - shiftOnY, transform.position.x - shiftOnX, gridPos);
		mainMapController.gridController.swapGridToCoor(gridPos[0], gridPos[1], pos);
        if (!smallTree)
            mainMapController.grid[gridPos[0] + 1, gridPos[1]] += 10;
        else
            mainMapController.grid[gridPos[0], gridPos[1]] += 10;
        transform.gameObject.transform.position = new Vector2(pos[1] + shiftOnX + shiftXSprite, pos[0] + shiftOnY + shiftYSprite);
        // z follows y, so props lower on the map get a smaller z.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.y - 265);
        addLumberjackCells(gridPos[0], gridPos[1]);
	}
    /// <summary>
    /// Adds the prop's cell and each cell valued 1 in the surrounding 5x5 window to
    /// lumberJackBuilding.
    /// </summary>
    public void addLumberjackCells(int yGrid, int xGrid)
    {
        int[] pos = new int[2];
        // A cell value of exactly 3 triggers TrimTrees for this position; a small tree has already
        // raised its own cell by 10.
        if (mainMapController.grid[yGrid, xGrid] == (smallTree ? 13 : 3))
        {
            pos[0] = yGrid;
            pos[1] = xGrid;
            mainMapController.gridController.TrimTrees(yGrid, xGrid);
        }
        if (!smallTree)
        {
            pos[0] = yGrid + 1;
            pos[1] = xGrid;
            mainMapController.lumberJackBuilding.Add(pos);
        }
        else
        {
            pos[0] = yGrid;
            pos[1] = xGrid;
            mainMapController.lumberJackBuilding.Add(pos);
        }
        // For yGrid = 10, rows 8 to 12 are checked; rows and columns below 3, or at max - 3 and
        // beyond, are skipped.
        for(int y = yGrid - 2; y < yGrid + 3; y++)
        {
            if (y >= 3 && y < (maxY - 3))
                for(int x = xGrid - 2; x < xGrid + 3; x++)
                    if (x >= 3 && x < (maxX - 3))
                        if (mainMapController.grid[y,x] == 1)
                        {
                            // A new array for each cell keeps earlier list entries unchanged.
                            pos = new int[2];
                            pos[0] = y;
                            pos[1] = x;
                            mainMapController.lumberJackBuilding.Add(pos);
                        }

        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
