/*
 * Loads a level's cell grid from a text resource in Awake, then serves it to other code through
 * row-first lookups and world-to-cell conversions, and paints it as a coloured overlay texture on
 * the "colorGrid" object. The draw methods share greenCell, redCell and occupied, rebuilding all
 * three on every call. They also need Start to have found MapManager, because they read its grid
 * and building lists. BuildMineQuarryCells must run after Awake has loaded the grid and created
 * mineQuarryCells, and TrimTrees later removes entries from that same list. In the editor,
 * OnDrawGizmos outlines every cell in a colour chosen by its value.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;


public class GridManager : MonoBehaviour
{
	/// <summary>
	/// Indexed [row, column], with row 0 being the first data line of the file; LoadMapGrid
	/// allocates it as height by width.
	/// </summary>
	public int[,] grid;
	public int height;
	public int width;
	public int mapSize;

    /// <summary>
    /// Cell size in texture pixels and gizmo units, read from the map file header; the coordinate
    /// conversions use fixed steps of 8 and 16 instead.
    /// </summary>
    private float cellHeight;
    private float cellWidth;
    /// <summary>
    /// Half of the overlay texture's size, set to 256 and 512 in Awake; the conversions add them so
    /// that world 0 lands at the middle of the map.
    /// </summary>
    private float mapHalfHeigth;
    private float mapHalfWidth;

    private MapManager mapController;

    /// <summary>
    /// Row/column pairs of value-3 cells that have a value-1 cell nearby, filled by
    /// BuildMineQuarryCells; each entry is its own two-int array.
    /// </summary>
    public List<int[]> mineQuarryCells;

    /// <summary>
    /// Per-cell pixel blocks, cellWidth*cellHeight long, rebuilt by every draw method before use.
    /// </summary>
    public Color[] greenCell;
    public Color[] redCell;
    /// <summary>
    /// The overlay texture currently shown by colorGrid's sprite; each draw destroys the old one
    /// first.
    /// </summary>
    public Texture2D occupied;

    public GameObject colorGrid;
    public GameObject colorGridInstance;

    void Awake() {
        // Loading in Awake means grid, height and width exist before any other component's Start
        // can query them; the resource name is the loaded level's name plus "_grid".
        LoadMapGrid(Application.loadedLevelName + "_grid");
        GameObject.Find("GridMap").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.3f);
        mapHalfWidth = 512f;
        mapHalfHeigth = 256f;
        mineQuarryCells = new List<int[]>();
    }

	void Start () {
        // The draw methods read mapController, so they must not be called before Start has run.
        mapController = GameObject.Find("MapManager").GetComponent<MapManager>();
	}
	
	void Update () {}

    public void BuildMineQuarryCells() {
        int[] res = new int[2];
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                // Every cell is scanned; a value-3 cell is kept only if addMQCells finds a value-1
                // cell near it.
                if (grid[i, j] == 3)
                {
                    if (addMQCells(i, j))
                    {
                        // A fresh array per entry matters, because reusing one array would make
                        // every entry alias the last cell stored.
                        res = new int[2];
                        res[0] = i;
                        res[1] = j;
                        mineQuarryCells.Add(res);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Searches rows yGrid-3 through yGrid+2 and columns xGrid-3 through xGrid+2, skipping any row
    /// or column within three of the grid edge, and returns true at the first value-1 cell.
    /// Example: for cell (10, 20) it checks rows 7–12 and columns 17–22.
    /// </summary>
    public bool addMQCells(int yGrid, int xGrid) {
        for (int i = yGrid - 3; i < yGrid + 3; i++)
        {
            if (i >= 3 && i < height - 3) {
                for (int j = xGrid - 3; j < xGrid + 3; j++)
                {
                    if (j >= 3 && j < width - 3) {
                        if (grid[i, j] == 1)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Removes every entry equal to (y, x), not just the first; the i-- keeps the loop from
    /// skipping the element that shifts into the removed slot.
    /// </summary>
    public void TrimTrees(int y, int x) {
        for (int i = 0; i < mineQuarryCells.Count; i++)
        {
            if (mineQuarryCells[i][0] == y && mineQuarryCells[i][1] == x)
            {
                mineQuarryCells.RemoveAt(i);
                i--;
            }
        }
    }

    public void HideGridPositions() {
        colorGrid = GameObject.Find("colorGrid");
        // Only the renderer is disabled; the sprite and texture stay alive until the next draw
        // replaces them.
        colorGrid.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Paints every cell red, then paints green each cell of the selected building's barracks
    /// deployment area whose value is 1 in MapManager's grid, not this component's own.
    /// </summary>
    public void DrawSoldierGridPosition()
    {
        greenCell = new Color[(int)(cellWidth * cellHeight)];
        redCell = new Color[(int)(cellWidth * cellHeight)];

        for (int i = 0; i < (int)(cellWidth * cellHeight); i++)
        {
            greenCell[i] = new Color(0f, 1f, 0f, 0.1f);
            redCell[i] = new Color(1f, 0f, 0f, 0.2f);
        }

        // The previous overlay's texture is released before a new one is made, and its sprite
        // before it is replaced.
        Destroy(occupied);
        // The half sizes give a 1024 by 512 texture; each cell becomes a cellWidth by cellHeight
        // block at (column*cellWidth, row*cellHeight).
        occupied = new Texture2D((int)(mapHalfWidth * 2), (int)(mapHalfHeigth * 2), TextureFormat.ARGB32, false);

        for (int i = 0; i < height; i++)
            {
                for(int j = 0; j < width; j++) {
                    occupied.SetPixels(j * (int)cellWidth, (i * (int)cellHeight), (int)cellWidth, (int)cellHeight, redCell);
                }
            }

        foreach (int[] pos in mapController.selectedResourcesBuilding.barracks.deploymentArea)
        {
            if(mapController.grid[pos[0], pos[1]] == 1)
            {
                occupied.SetPixels(pos[1] * (int)cellWidth, (pos[0] * (int)cellHeight), (int)cellWidth, (int)cellHeight, greenCell);
            }
        }

        // Apply uploads the SetPixels changes; without it the sprite would show the texture's
        // earlier contents.
        occupied.Apply();

        colorGrid = GameObject.Find("colorGrid");
        colorGrid.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
        Destroy(colorGrid.GetComponent<SpriteRenderer>().sprite);
        // The sprite spans the whole texture with a centred pivot.
        colorGrid.GetComponent<SpriteRenderer>().sprite = Sprite.Create(occupied, new Rect(0, 0, mapHalfWidth*2, mapHalfHeigth*2), new Vector2(0.5f, 0.5f));
	}

    /// <summary>
    /// The type string picks the painting. The three resource building names paint all cells red
    /// before their candidates turn green, and the two land building names paint green exactly
    /// where MapManager's grid is 1. Any other string paints no cells.
    /// </summary>
    public void DrawGridResourcesPositionLand(string type)
    {
        greenCell = new Color[(int)(cellWidth * cellHeight)];
        redCell = new Color[(int)(cellWidth * cellHeight)];

        for (int i = 0; i < (int)(cellWidth * cellHeight); i++)
        {
            greenCell[i] = new Color(0f, 1f, 0f, 0.1f);
            redCell[i] = new Color(1f, 0f, 0f, 0.2f);
        }

        // The previous overlay's texture is released before a new one is made, and its sprite
        // before it is replaced.
        Destroy(occupied);
        occupied = new Texture2D((int)(mapHalfWidth * 2), (int)(mapHalfHeigth * 2), TextureFormat.ARGB32, false);

        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                if (type == "Lumberjack" || type == "Quarry" || type == "Iron Mine")
                {
                    occupied.SetPixels(j * (int)cellWidth, (i * (int)cellHeight), (int)cellWidth, (int)cellHeight, redCell);
                }
                if (type == "Barracks" || type == "Builders Tent")
                {
                    if (mapController.grid[i, j] == 1)
                    {
                        occupied.SetPixels(j * (int)cellWidth, (i * (int)cellHeight), (int)cellWidth, (int)cellHeight, greenCell);
                    }
                    else
                    {
                        occupied.SetPixels(j * (int)cellWidth, (i * (int)cellHeight), (int)cellWidth, (int)cellHeight, redCell);
                    }
                }
            }
        }

        if(type == "Lumberjack")
        {
            // Candidates come from MapManager's lumberJackBuilding list; cells whose value is 5 or
            // 6 stay red.
            foreach (int[] pos in mapController.lumberJackBuilding)
            {
                if (mapController.grid[pos[0], pos[1]] != 5 && mapController.grid[pos[0], pos[1]] != 6)
                {
                    occupied.SetPixels(pos[1] * (int)cellWidth, (pos[0] * (int)cellHeight), (int)cellWidth, (int)cellHeight, greenCell);
                }
            }
        }

        if(type == "Quarry" || type == "Iron Mine")
        {
            // Uses this component's mineQuarryCells, so BuildMineQuarryCells must have run for
            // anything to turn green.
            foreach (int[] pos in mineQuarryCells)
            {
                if (mapController.grid[pos[0], pos[1]] != 5 && mapController.grid[pos[0], pos[1]] != 6)
                {
                    occupied.SetPixels(pos[1] * (int)cellWidth, (pos[0] * (int)cellHeight), (int)cellWidth, (int)cellHeight, greenCell);
                }
            }
        }

        occupied.Apply();

        colorGrid = GameObject.Find("colorGrid");
        colorGrid.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
        Destroy(colorGrid.GetComponent<SpriteRenderer>().sprite);
        colorGrid.GetComponent<SpriteRenderer>().sprite = Sprite.Create(occupied, new Rect(0, 0, mapHalfWidth * 2, mapHalfHeigth * 2), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Same overlay as the land building case, but read from this component's own grid instead of
    /// MapManager's.
    /// </summary>
    public void DrawGridPositionsLand() {
        greenCell = new Color[(int)(cellWidth * cellHeight)];
        redCell = new Color[(int)(cellWidth * cellHeight)];

        for (int i = 0; i < (int)(cellWidth * cellHeight); i++)
        {
            greenCell[i] = new Color(0f, 1f, 0f, 0.1f);
            redCell[i] = new Color(1f, 0f, 0f, 0.2f);
        }

        // The previous overlay's texture is released before a new one is made, and its sprite
        // before it is replaced.
        Destroy(occupied);
        occupied = new Texture2D((int)(mapHalfWidth * 2), (int)(mapHalfHeigth * 2), TextureFormat.ARGB32, false);

        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                if (grid[i, j] == 1) {
                    occupied.SetPixels(j * (int)cellWidth, (i * (int)cellHeight), (int)cellWidth, (int)cellHeight, greenCell);
                } else {
                    occupied.SetPixels(j * (int)cellWidth, (i * (int)cellHeight), (int)cellWidth, (int)cellHeight, redCell);
                }
            }
        }
        occupied.Apply();

        colorGrid = GameObject.Find("colorGrid");
        colorGrid.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
        Destroy(colorGrid.GetComponent<SpriteRenderer>().sprite);
        colorGrid.GetComponent<SpriteRenderer>().sprite = Sprite.Create(occupied, new Rect(0, 0, mapHalfWidth * 2, mapHalfHeigth * 2), new Vector2(0.5f, 0.5f));
	}

    /// <summary>
    /// The file starts with a header "#|height|width|cellHeight|cellWidth", which must come before
    /// any data row because it allocates grid. Each following line is one comma-separated row. Empty
    /// lines, such as the one after a final newline, are skipped.
    /// </summary>
    public void LoadMapGrid(string fileName)
    {
        string[] lines;
        int i = 0;
        // Loads Resources/Maps/<fileName>; if no such text asset exists, fileData is null and
        // reading its text throws.
        TextAsset fileData = (TextAsset)Resources.Load("Maps/"+ fileName, typeof(TextAsset));
        lines = fileData.text.Split(new char[] { "\n"[0] }, StringSplitOptions.RemoveEmptyEntries);

        foreach (string line in lines)
        {
            // A second header line reallocates grid but leaves the row counter i where it was.
            if (line[0] == '#')
            {
                string[] attr = line.Split('|');
                height = Int32.Parse(attr[1]);
                width = Int32.Parse(attr[2]);
                cellHeight = float.Parse(attr[3]);
                cellWidth = float.Parse(attr[4]);
                grid = new int[height, width];
            }
            else
            {
                string[] cells = line.Split(',');
                int[] temp = new int[width];
                int j = 0;
                foreach (string cell in cells) {
                    // A row with more values than width, or more data rows than height, throws
                    // IndexOutOfRangeException; a shorter row leaves its remaining cells at 0.
                    grid[i, j] = Int32.Parse(cell);
                    j++;
                }
                i++;
            }
        }
    }

    /// <summary>
    /// Both accessors take row then column, the same order as grid and the arrays filled by
    /// swapCoordToGrid.
    /// </summary>
    public int GetGridOn(int y, int x) {
        return grid[y, x];
    }

    public void SetGridOn(int y, int x, int newvalue) {
        grid[y, x] = newvalue;
    }
    
    /// <summary>
    /// Truncates to an int, drops the remainder, then adds one step if upper is set. Example: (37,
    /// 8, false) gives 32, (37, 8, true) gives 40, and (32, 8, true) also gives 40.
    /// </summary>
    private float RoundToX(float number, int XValue, bool upper)
    {
        int modu = ((int)number % XValue);
        int rounded = (int)(number) - modu;
        if (upper)
        {
            return rounded + XValue;
        }
        else
        {
            return rounded;
        }
    }

    /// <summary>
    /// Writes row then column into resIndex, which must hold at least two ints. Rows count down
    /// from the top of a 64-row grid with 8-unit steps, and columns run across in 16-unit steps.
    /// Example: (0, 0) turns y into 256, then 32, then row 64-32-1 = 31, and x into 512, then
    /// column 32.
    /// </summary>
    public void swapCoordToGrid(float y, float x, int[] resIndex)
    {
        resIndex[0] = 64 - (int)(RoundToX(y + mapHalfHeigth, 8, false) / 8) - 1;
        resIndex[1] = (int)(RoundToX(x + mapHalfWidth, 16, false) / 16);
    }

    /// <summary>
    /// Turns a row and column back into world y and x using the same fixed 8 and 16 steps. Example:
    /// row 0, column 32 gives y = 512-0-256 = 256 and x = 512-512 = 0.
    /// </summary>
    public void swapGridToCoor(int y, int x, float[] resCoord)
    {
        resCoord[0] = 512 - y * 8 - mapHalfHeigth;
        resCoord[1] = x*16-mapHalfWidth;
    }


    /// <summary>
    /// Editor-only outlines: the offsets put row 0, column 0 at the top-left corner (-512, 256),
    /// with rows stacking downward.
    /// </summary>
    void OnDrawGizmos()
	{
        float xOff = -512f;
        float yOff = 256f;

		if (grid != null)
		{
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					Vector3 upLeft;
					Vector3 lowLeft;
					Vector3 lowRight;
					Vector3 upRight;

					// Each value gets its own colour and z depth; values 3 and 4 share -1.6, and
					// any value above 4 or below 0 is drawn yellow at -2.8.
					if (grid[i,j] == 0)
					{
						Gizmos.color = Color.red;

						upLeft = new Vector3(xOff + j*(cellWidth), yOff - i*(cellHeight), -1);
						lowLeft = new Vector3(xOff + j * (cellWidth), yOff - i*(cellHeight) - cellHeight, -1);
						lowRight = new Vector3(xOff + j*(cellWidth) + cellWidth, yOff - i*(cellHeight) - cellHeight, -1);
						upRight = new Vector3(xOff + j*(cellWidth) + cellWidth, yOff - i*(cellHeight), -1);
					}
					else if(grid[i,j] == 1)
					{
						Gizmos.color = Color.green;

						upLeft = new Vector3(xOff + j * (cellWidth), yOff - i * (cellHeight), -1.2f);
						lowLeft = new Vector3(xOff + j*(cellWidth), yOff - i*(cellHeight) - cellHeight, -1.2f);
						lowRight = new Vector3(xOff + j*(cellWidth) + cellWidth, yOff - i*(cellHeight) - cellHeight, -1.2f);
						upRight = new Vector3(xOff + j*(cellWidth) + cellWidth, yOff - i*(cellHeight), -1.2f);
					}
					else if (grid[i, j] == 2)
					{
						Gizmos.color = Color.blue;

						upLeft = new Vector3(xOff + j * (cellWidth), yOff - i * (cellHeight), -1.4f);
						lowLeft = new Vector3(xOff + j * (cellWidth), yOff - i * (cellHeight) - cellHeight, -1.4f);
						lowRight = new Vector3(xOff + j * (cellWidth) + cellWidth, yOff - i * (cellHeight) - cellHeight, -1.4f);
						upRight = new Vector3(xOff + j * (cellWidth) + cellWidth, yOff - i * (cellHeight), -1.4f);
					}
					else if (grid[i, j] == 3)
					{
						Gizmos.color = Color.magenta;

						upLeft = new Vector3(xOff + j * (cellWidth), yOff - i * (cellHeight), -1.6f);
						lowLeft = new Vector3(xOff + j * (cellWidth), yOff - i * (cellHeight) - cellHeight, -1.6f);
						lowRight = new Vector3(xOff + j * (cellWidth) + cellWidth, yOff - i * (cellHeight) - cellHeight, -1.6f);
						upRight = new Vector3(xOff + j * (cellWidth) + cellWidth, yOff - i * (cellHeight), -1.6f);
					}
					else if (grid[i, j] == 4)
					{
						Gizmos.color = Color.gray;

						upLeft = new Vector3(xOff + j * (cellWidth), yOff - i * (cellHeight), -1.6f);
						lowLeft = new Vector3(xOff + j * (cellWidth), yOff - i * (cellHeight) - cellHeight, -1.6f);
						lowRight = new Vector3(xOff + j * (cellWidth) + cellWidth, yOff - i * (cellHeight) - cellHeight, -1.6f);
						upRight = new Vector3(xOff + j * (cellWidth) + cellWidth, yOff - i * (cellHeight), -1.6f);
					}
					else
					{
						Gizmos.color = Color.yellow;

						upLeft = new Vector3(xOff + j * (cellWidth), yOff - i * (cellHeight), -2.8f);
						lowLeft = new Vector3(xOff + j * (cellWidth), yOff - i * (cellHeight) - cellHeight, -2.8f);
						lowRight = new Vector3(xOff + j * (cellWidth) + cellWidth, yOff - i * (cellHeight) - cellHeight, -2.8f);
						upRight = new Vector3(xOff + j * (cellWidth) + cellWidth, yOff - i * (cellHeight), -2.8f);
					}

					Gizmos.DrawLine(upLeft, lowLeft);
					Gizmos.DrawLine(lowLeft, lowRight);
					Gizmos.DrawLine(lowRight, upRight);
					Gizmos.DrawLine(upRight, upLeft);
				}
			}
		}
	}
}//end public class Gridmanager
