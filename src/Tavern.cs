/*
 * Snaps a tavern building to the map grid at startup, marks its footprint cells with value 5, and
 * registers itself with the MapManager and TavernGUI found by name. Entering pauses the map and
 * shows the GUI, and exiting unpauses and clears the tavern selection. Hiring moves a hero between
 * the manager's available and hired dictionaries and deducts gold.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tavern : MonoBehaviour {
    HeroManager heroController;
    public MapManager mainMapController;
    public TavernGUI tG;
    int [] gridPos;
    public float shiftOnX;
    public float shiftOnY;
    public int sizeX = 4;
    public int sizeY = 5;

    void Start()
    {
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
        heroController = gameObject.AddComponent<HeroManager>();
        float [] targetWorldPos = new float [2];
        gridPos = new int [2];
        shiftOnY = 0.0f;
        // Grid calls take row (y) before column (x), so gridPos[0] is the row and gridPos[1] the
        // column; converting to grid and back snaps the position to a cell.
        mainMapController.gridController.swapCoordToGrid(transform.position.y + shiftOnY, transform.position.x + shiftOnX, gridPos);
        mainMapController.gridController.swapGridToCoor(gridPos[0], gridPos[1], targetWorldPos);
        // Resets any inspector values before SetOccupiedPosition uses them.
        sizeX = 4;
        sizeY = 5;
        gameObject.transform.position = new Vector2(targetWorldPos[1] + shiftOnX, targetWorldPos[0] + shiftOnY);
        // Z follows y, so depth ordering tracks vertical position.
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y - 256.0f);
        SetOccupiedPosition();
        mainMapController.tavernExists = true;
        tG = GameObject.Find("TavernGUI").GetComponent<TavernGUI>();
        tG.InitTG(this);
    }
    void Update()
    { }
    public void EnterTavern() {
        mainMapController.Pause();
        mainMapController.isInGUI = true;
        tG.Visualize();
    }
    public void ExitTavern()
    {
        mainMapController.isInGUI = false;
        mainMapController.UnPause();
        mainMapController.tavernSelected = false;
    }
    public bool CheckHiringGold(int id)
    {
        // The id must be present, since direct dictionary indexing throws for a missing key.
        Hero h = mainMapController.availableMapHeroes[id];
        if (mainMapController.gold >= h.hiringCost)
            return true;
        return false;
    }
    public bool HireHero(int id)
    {
        if (mainMapController.availableMapHeroes.ContainsKey(id))
        {
            Hero h = mainMapController.availableMapHeroes[id];
            if (mainMapController.gold >= h.hiringCost)
            {
                // Add runs before Remove, so a duplicate hired id throws before the hero leaves
                // the available list or gold changes.
                mainMapController.hiredMapHeroes.Add(id, h);
                mainMapController.availableMapHeroes.Remove(id);
                mainMapController.gold -= h.hiringCost;
                return true;
            }
            else
                return false;
        }
        else
            return false;
    }
    void SetOccupiedPosition()
    {
        // Centres the footprint on gridPos: with column 10 and sizeX 4 it covers columns 8 to 11,
        // and with row 10 and sizeY 5 it covers rows 8 to 12.
        int foundationStart_x = gridPos[1] - sizeX/2;
        int foundationStart_y = gridPos[0] - sizeY/2;

        for (int j = foundationStart_x; j < sizeX + foundationStart_x; j++)
        {
            for (int i = foundationStart_y; i < sizeY + foundationStart_y; i++)
            {
                mainMapController.gridController.SetGridOn(i, j, 5);
            }    
        }    
    }
}
