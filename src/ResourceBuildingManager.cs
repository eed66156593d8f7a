/*
 * Runs one placed building on the shared MapManager: a lumberjack, quarry, iron mine, barracks or
 * builders tent. Start picks an init routine from the GameObject's name. That routine sets the
 * building's type, its starting cost values and the MapManager flags and bonuses. Start then
 * stamps the footprint onto the grid and finds the selection label. occupiedCells must already be
 * set, for example through InitOccupiedCells, because PlaceOnGrid walks it during Start. Upgrades
 * charge the cost row of the current level and add it to the building's stored value. Selling
 * refunds part of that value, and RemoveFromMap resets the MapManager state, restores the terrain
 * and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceBuildingManager : MonoBehaviour
{
    #region Variables

    //Start() and specific Init
    private int resBuildingType;

    [SerializeField]
    public string buildingName;
    public int level;

    /// <summary>
    /// Running total of what this building cost. Init sets it to cost row 0, and each upgrade adds
    /// the row it charged. Selling refunds these totals scaled by modifier.
    /// </summary>
    public int goldValue;
    public int woodValue;
    public int stoneValue;
    public int ironValue;

    private int[] gridPos;
    public int sizeX = 3;
    public int sizeY = 3;
    public float shiftOnX = 8f;
    public float shiftOnY = 0f;
    /// <summary>
    /// Each entry is an index pair into gridController.grid, read as grid[occC[0], occC[1]] by both
    /// PlaceOnGrid and RemoveFromMap.
    /// </summary>
    public List<int[]> occupiedCells;
    /// <summary>
    /// Grid values overwritten by PlaceOnGrid, kept in the same order as occupiedCells so
    /// RemoveFromMap can put each one back by position.
    /// </summary>
    List<int> terrainBelow;

    //References
    private MapManager mainMapController;
    /// <summary>
    /// Only assigned when the building is a Barracks, by InitBarracks.
    /// </summary>
    public BarracksManager barracks;

    /// <summary>
    /// Only assigned by InitBuildersTent; its world position gives the tent entrance.
    /// </summary>
    Transform buildersStart;

    //selected-flags
    Transform selectedResource; //Text-Object, wo der Name vom Building draufsteht
    public bool selected;

    //Dictionarys for building-types
    static Dictionary<string, int> resLevelDict;

    static Dictionary<string, int> resTypeDict;

    /// <summary>
    /// Fraction of the stored value paid back on sale. With 0.5, a goldValue of 150 refunds 75, and
    /// 75 refunds 37 because the cast truncates 37.5.
    /// </summary>
    private float modifier = 0.5f;

    #endregion Variables

    void Start()
    {
        // Every building looks up the same MapManager by object name, so all of them share its
        // flags, levels, bonuses and grid.
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();

        terrainBelow = new List<int>();

        //Init
        if (gameObject.name.Split('(')[0] == "Lumberjack")
        {
            InitLumberjack();
        }
        if (gameObject.name.Split('(')[0] == "Quarry")
        {
            InitQuarry();
        }
        if (gameObject.name.Split('(')[0] == "Iron Mine")
        {
            InitMine();
        }
        if (gameObject.name.Split('(')[0] == "Barracks")
        {
            InitBarracks();
        }
        if (gameObject.name.Split('(')[0] == "Builders Tent")
        {
            InitBuildersTent();
        }

        // Must run after terrainBelow is created above, since it appends the saved terrain to that
        // list.
        PlaceOnGrid(occupiedCells);

        // GetComponentsInChildren also returns this object's own Transform. If several children
        // are named SelectedResource, the last one wins. If none exists, the SetActive call below
        // throws.
        Transform[] children = gameObject.GetComponentsInChildren<Transform>();

        foreach (Transform child in children)
        {
            if (child.name == "SelectedResource")
            {
                selectedResource = child;
            }
        }

        selected = false;
        selectedResource.gameObject.SetActive(false);
    }

    #region Init

    public void InitLumberjack()
    {
        resBuildingType = 0;
        buildingName = "Lumberjack";
        mainMapController.lumberjackLevel = 0;
        level = 0;
        // The first bonus step of 0.20 is counted at level 0; each upgrade adds another 0.20, so
        // level 4, the last, gives 1.00.
        mainMapController.logCampMapBonusMod += 0.20f;
        mainMapController.woodMapBonus += 0.20f;
        mainMapController.lumberjackBuilt = true;

        // Cost rows are indexed [type name][level][resource], with resources in the order gold,
        // wood, stone, iron. Row 0 is the build cost.
        goldValue = mainMapController.resourcesBuildingsCosts["Lumberjack"][0][0];
        woodValue = mainMapController.resourcesBuildingsCosts["Lumberjack"][0][1];
        stoneValue = mainMapController.resourcesBuildingsCosts["Lumberjack"][0][2];
        ironValue = mainMapController.resourcesBuildingsCosts["Lumberjack"][0][3];
    }

    public void InitQuarry()
    {
        resBuildingType = 1;
        buildingName = "Quarry";
        mainMapController.quarryLevel = 0;
        level = 0;
        mainMapController.quarryMapBonusMod += 0.20f;
        mainMapController.stoneMapBonus += 0.20f;
        mainMapController.quarryBuilt = true;

        goldValue = mainMapController.resourcesBuildingsCosts["Quarry"][0][0];
        woodValue = mainMapController.resourcesBuildingsCosts["Quarry"][0][1];
        stoneValue = mainMapController.resourcesBuildingsCosts["Quarry"][0][2];
        ironValue = mainMapController.resourcesBuildingsCosts["Quarry"][0][3];
    }

    public void InitMine()
    {
        resBuildingType = 2;
        buildingName = "Iron Mine";
        mainMapController.ironmineLevel = 0;
        level = 0;
        mainMapController.mineMapBonusMod += 0.20f;
        mainMapController.ironMapBonus += 0.20f;
        mainMapController.ironmineBuilt = true;

        goldValue = mainMapController.resourcesBuildingsCosts["Iron Mine"][0][0];
        woodValue = mainMapController.resourcesBuildingsCosts["Iron Mine"][0][1];
        stoneValue = mainMapController.resourcesBuildingsCosts["Iron Mine"][0][2];
        ironValue = mainMapController.resourcesBuildingsCosts["Iron Mine"][0][3];
    }

    public void InitBarracks()
    {
        resBuildingType = 3;
        buildingName = "Barracks";
        mainMapController.barracksBuilt = true;

        goldValue = mainMapController.resourcesBuildingsCosts["Barracks"][0][0];
        woodValue = mainMapController.resourcesBuildingsCosts["Barracks"][0][1];
        stoneValue = mainMapController.resourcesBuildingsCosts["Barracks"][0][2];
        ironValue = mainMapController.resourcesBuildingsCosts["Barracks"][0][3];

        // The barracks logic lives in a BarracksManager added at runtime, which gets the shared
        // map manager and this component.
        barracks = gameObject.AddComponent<BarracksManager>();
        barracks.InitBarracks(mainMapController, this);
    }

    public void InitBuildersTent()
    {
        resBuildingType = 4;
        buildingName = "Builders Tent";
        mainMapController.hasBuildersTent = true;

        goldValue = mainMapController.resourcesBuildingsCosts["Builders Tent"][0][0];
        woodValue = mainMapController.resourcesBuildingsCosts["Builders Tent"][0][1];
        stoneValue = mainMapController.resourcesBuildingsCosts["Builders Tent"][0][2];
        ironValue = mainMapController.resourcesBuildingsCosts["Builders Tent"][0][3];

        // Index 0 is this object's own Transform, so [1] is the first descendant in hierarchy
        // order. The tent prefab needs at least one child.
        buildersStart = transform.GetComponentsInChildren<Transform>()[1];
        int[] tentGrid = new int[2];
        // Converts the entrance position to grid indices by passing y before x. tentGrid[0] and
        // tentGrid[1] are then used as the first and second grid index.
        mainMapController.gridController.swapCoordToGrid(buildersStart.position.y, buildersStart.position.x, tentGrid);
        CellGrid tentEntrance = new CellGrid(tentGrid[0], tentGrid[1], mainMapController.grid[tentGrid[0], tentGrid[1]]);

        // Can be null when none of the neighbours checked by CandidateStartPoint has an allowed
        // value.
        mainMapController.tentStartingPoint = CandidateStartPoint(tentEntrance);
    }

    /// <summary>
    /// Tries three neighbours in a fixed order and returns the first whose grid value is 0, 1 or 4.
    /// The order is (Y+1, X+1), then (Y+1, X), then (Y, X+1); if none qualifies it returns null.
    /// Cells marked 5 by PlaceOnGrid are never chosen. The indices are not bounds-checked, so the
    /// entrance must not lie on the grid's last row or column.
    /// </summary>
    public CellGrid CandidateStartPoint(CellGrid original)
    {
        if (mainMapController.grid[original.Y + 1, original.X + 1] == 0 || mainMapController.grid[original.Y + 1, original.X + 1] == 1 || mainMapController.grid[original.Y + 1, original.X + 1] == 4)
        {
            return new CellGrid(original.Y + 1, original.X + 1, mainMapController.grid[original.Y + 1, original.X + 1]);
        }
        else if (mainMapController.grid[original.Y + 1, original.X] == 0 || mainMapController.grid[original.Y + 1, original.X] == 1 || mainMapController.grid[original.Y + 1, original.X] == 4)
        {
            return new CellGrid(original.Y + 1, original.X, mainMapController.grid[original.Y + 1, original.X]);
        }
        else if (mainMapController.grid[original.Y, original.X + 1] == 0 || mainMapController.grid[original.Y, original.X + 1] == 1 || mainMapController.grid[original.Y, original.X + 1] == 4)
        {
            return new CellGrid(original.Y, original.X + 1, mainMapController.grid[original.Y, original.X + 1]);
        }

        return null;
    }

    /// <summary>
    /// Stores the caller's list itself, so later changes the caller makes to it are seen by
    /// PlaceOnGrid and RemoveFromMap.
    /// </summary>
    public void InitOccupiedCells(List<int[]> cells)
    {
        occupiedCells = new List<int[]>();
        occupiedCells = cells;
    }

    /// <summary>
    /// For each cell, it saves the current terrain value first and then writes 5 to mark the cell
    /// as built on. The parameter hides the field of the same name, and Start passes the field.
    /// </summary>
    public void PlaceOnGrid(List<int[]> occupiedCells)
    {
        foreach (int[] occC in occupiedCells)
        {
            terrainBelow.Add(mainMapController.gridController.grid[occC[0], occC[1]]);
            mainMapController.gridController.grid[occC[0], occC[1]] = 5;
        }
    }

    #endregion Init

    /// <summary>
    /// Returns true only when level is below 4, CheckResourcesResBuilding approves, and the
    /// building is one of the four upgradable types; a Builders Tent falls to default and returns
    /// false. The row charged is the one for the level before the increment. For example, a
    /// Lumberjack at level 1 pays row 1, adds row 1 to its values, moves to level 2 and gains
    /// another 0.20 bonus.
    /// </summary>
    public bool UpgradeResBuildingLevel()
    {
        // Levels run from 0 to 4, and 4 is the fifth and last, as on the panel's Upgrade button.
        // Upgrades charge rows 0 to 3; the info panel reads the current level's row, so the cost
        // table needs rows for levels 0 to 4 for each type that can be upgraded.
        if (level < 4)
        {
            if (mainMapController.CheckResourcesResBuilding(buildingName))
            {
                switch (buildingName)
                {
                    case "Lumberjack":
                        // Resources are subtracted without checking them again here, so the charge
                        // relies on CheckResourcesResBuilding having approved this building's
                        // cost.
                        mainMapController.gold -= mainMapController.resourcesBuildingsCosts[buildingName][level][0];
                        mainMapController.wood -= mainMapController.resourcesBuildingsCosts[buildingName][level][1];
                        mainMapController.stone -= mainMapController.resourcesBuildingsCosts[buildingName][level][2];
                        mainMapController.iron -= mainMapController.resourcesBuildingsCosts[buildingName][level][3];
                        goldValue += mainMapController.resourcesBuildingsCosts["Lumberjack"][level][0];
                        woodValue += mainMapController.resourcesBuildingsCosts["Lumberjack"][level][1];
                        stoneValue += mainMapController.resourcesBuildingsCosts["Lumberjack"][level][2];
                        ironValue += mainMapController.resourcesBuildingsCosts["Lumberjack"][level][3];
                        mainMapController.lumberjackLevel++;
                        // level is copied from the MapManager counter instead of being incremented
                        // on its own, so the building and the map report the same level.
                        level = mainMapController.lumberjackLevel;
                        mainMapController.logCampMapBonusMod += 0.20f;
                        mainMapController.woodMapBonus += 0.20f;
                        return true;
                    case "Quarry":
                        mainMapController.gold -= mainMapController.resourcesBuildingsCosts[buildingName][level][0];
                        mainMapController.wood -= mainMapController.resourcesBuildingsCosts[buildingName][level][1];
                        mainMapController.stone -= mainMapController.resourcesBuildingsCosts[buildingName][level][2];
                        mainMapController.iron -= mainMapController.resourcesBuildingsCosts[buildingName][level][3];
                        goldValue += mainMapController.resourcesBuildingsCosts["Quarry"][level][0];
                        woodValue += mainMapController.resourcesBuildingsCosts["Quarry"][level][1];
                        stoneValue += mainMapController.resourcesBuildingsCosts["Quarry"][level][2];
                        ironValue += mainMapController.resourcesBuildingsCosts["Quarry"][level][3];
                        mainMapController.quarryLevel++;
                        level = mainMapController.quarryLevel;
                        mainMapController.quarryMapBonusMod += 0.20f;
                        mainMapController.stoneMapBonus += 0.20f;
                        return true;
                    case "Iron Mine":
                        mainMapController.gold -= mainMapController.resourcesBuildingsCosts[buildingName][level][0];
                        mainMapController.wood -= mainMapController.resourcesBuildingsCosts[buildingName][level][1];
                        mainMapController.stone -= mainMapController.resourcesBuildingsCosts[buildingName][level][2];
                        mainMapController.iron -= mainMapController.resourcesBuildingsCosts[buildingName][level][3];
                        goldValue += mainMapController.resourcesBuildingsCosts["Iron Mine"][level][0];
                        woodValue += mainMapController.resourcesBuildingsCosts["Iron Mine"][level][1];
                        stoneValue += mainMapController.resourcesBuildingsCosts["Iron Mine"][level][2];
                        ironValue += mainMapController.resourcesBuildingsCosts["Iron Mine"][level][3];
                        mainMapController.ironmineLevel++;
                        level = mainMapController.ironmineLevel;
                        mainMapController.mineMapBonusMod += 0.20f;
                        mainMapController.ironMapBonus += 0.20f;
                        return true;
                    // A Barracks upgrade changes only the counter and the stored value; it adds no
                    // map bonus.
                    case "Barracks":
                        mainMapController.gold -= mainMapController.resourcesBuildingsCosts[buildingName][level][0];
                        mainMapController.wood -= mainMapController.resourcesBuildingsCosts[buildingName][level][1];
                        mainMapController.stone -= mainMapController.resourcesBuildingsCosts[buildingName][level][2];
                        mainMapController.iron -= mainMapController.resourcesBuildingsCosts[buildingName][level][3];
                        goldValue += mainMapController.resourcesBuildingsCosts["Barracks"][level][0];
                        woodValue += mainMapController.resourcesBuildingsCosts["Barracks"][level][1];
                        stoneValue += mainMapController.resourcesBuildingsCosts["Barracks"][level][2];
                        ironValue += mainMapController.resourcesBuildingsCosts["Barracks"][level][3];
                        mainMapController.barracksLevel++;
                        level = mainMapController.barracksLevel;
                        return true;
                    default:
                        return false;
                }
            }
        }
        return false;
    }

    #region SelectionFlags

    /// <summary>
    /// Both selection methods depend on Start having found the SelectedResource child.
    /// </summary>
    public void SelectBuilding()
    {
        selected = true;
        selectedResource.gameObject.SetActive(true);
    }

    public void DeselectBuilding()
    {
        selected = false;
        selectedResource.gameObject.SetActive(false);
    }

    #endregion SelectionFlags

    #region Sell

    /// <summary>
    /// Credits the same amounts that ReturnSaleValue reports, then removes the building.
    /// </summary>
    public void SellBuilding()
    {
        mainMapController.gold += (int)(goldValue * modifier);
        mainMapController.wood += (int)(woodValue * modifier);
        mainMapController.stone += (int)(stoneValue * modifier);
        mainMapController.iron += (int)(ironValue * modifier);

        RemoveFromMap();
    }

    //pass these values to the UI Elements:
    public int[] ReturnSaleValue()
    {
        // Same truncating formula as SellBuilding, in the order gold, wood, stone, iron.
        int[] salevalue = new int[4];
        salevalue[0] = (int)(goldValue * modifier);
        salevalue[1] = (int)(woodValue * modifier);
        salevalue[2] = (int)(stoneValue * modifier);
        salevalue[3] = (int)(ironValue * modifier);

        return salevalue;
    }

    /// <summary>
    /// The bonuses of the building's type are set to 0 rather than reduced by what this building
    /// added. Any building also clears the MapManager's current selection.
    /// </summary>
    public void RemoveFromMap()
    {
        switch (buildingName)
        {
            case "Lumberjack":
                mainMapController.lumberjackBuilt = false;
                mainMapController.lumberjackLevel = 0;
                mainMapController.logCampMapBonusMod = 0;
                mainMapController.woodMapBonus = 0;
                break;
            case "Quarry":
                mainMapController.quarryBuilt = false;
                mainMapController.quarryLevel = 0;
                mainMapController.quarryMapBonusMod = 0;
                mainMapController.stoneMapBonus = 0;
                break;
            case "Iron Mine":
                mainMapController.ironmineBuilt = false;
                mainMapController.ironmineLevel = 0;
                mainMapController.mineMapBonusMod = 0;
                mainMapController.ironMapBonus = 0;
                break;
            case "Builders Tent":
                mainMapController.hasBuildersTent = false;
                break;
            case "Barracks":
                mainMapController.barracksBuilt = false;
                mainMapController.barracksLevel = 0;
                break;
            default:
                break;
        }

        mainMapController.selectedResourcesBuilding = null;

        int i = 0;

        foreach (int[] occC in occupiedCells)
        {
            // Pairs each cell with the value PlaceOnGrid saved at the same position. If
            // occupiedCells changed after placement, the restored terrain would no longer line up
            // with its cells.
            mainMapController.gridController.grid[occC[0], occC[1]] = terrainBelow[i];

            i++;
        }

        // Unity destroys the object at the end of the current frame, after all the state above is
        // reset.
        Destroy(this.transform.gameObject);
    }

    #endregion Sell
}
