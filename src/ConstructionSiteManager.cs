/*
 * Runs one construction site from placement to finished tower. InitSite must be called first: it
 * checks and charges resources at the tower type's current multiplier, raises that multiplier, and
 * overwrites the site's grid cells with 6 after saving what they held. A builder calls
 * initBuilding when it arrives; FixedUpdate then reveals one bar slice per time slice while
 * buildingOn is set. When no slices remain, it restores the saved cells, spawns the tower, sets
 * buildingFinished and destroys itself. RemoveBuilder and ReAddBuilder pause and resume that
 * progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConstructionSiteManager : MonoBehaviour
{
	MapManager mainMapController;

	public BuildingBar thisBuildingBar;

    public bool buildingOn;

    public bool buildingFinished;

	public bool selected;

	/// <summary>
	/// Grid values saved by PlaceOnGrid in the same order as gridPlacement; FixedUpdate restores
	/// them index by index.
	/// </summary>
	public List<int> terrainBelow;

    /// <summary>
    /// Each cell is a [row, column] pair.
    /// </summary>
    public List<int[]> gridPlacement;


    public List<CellGrid> pathToSite;

    public int pathNumber;

    GameObject pathVisualization;

	public GameObject pathVis;

	GameObject buildingBar;

	AudioSource buildingSound;

    string towerToBuildName;

    /// <summary>
    /// The multiplier this site was charged at; it is passed to the tower as valueMod.
    /// </summary>
    float mod;
    int goldCost, woodCost, stoneCost, ironCost;

    float x, y;
    public int[] coords;

	float buildingTimer;
    float timeSlice;
    float timer, subTimer;
    public float completionPercentage;


        void Awake()

        {

            mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();

            thisBuildingBar = gameObject.GetComponentInChildren<BuildingBar>();

        }

	public void HidePath()

	{

		if(pathVis != null)

		{

			SpriteRenderer[] pathRenderers = pathVis.GetComponentsInChildren<SpriteRenderer>();

			foreach(SpriteRenderer flag in pathRenderers)

			{

				flag.enabled = false;

			} 


		}

	}


	public void DisplayPath()

	{

		if(pathVis != null)

		{

			SpriteRenderer[] pathRenderers = pathVis.GetComponentsInChildren<SpriteRenderer>();

			foreach(SpriteRenderer flag in pathRenderers)

			{

				flag.enabled = true;

			} 


		}

	}



    public bool InitSite(int[] coord, List<int[]> occupied, GameObject pathVis, List<CellGrid> pathVal, int goldCost, int woodCost, int stoneCost, int ironCost, float x, float y)

    {

        // The stock is checked against the costs at this tower type's multiplier, as charged below.
        float checkMod = mainMapController.towersTypesInMapMod[mainMapController.tempTowerName];
        if ((int)(goldCost * checkMod) <= mainMapController.gold && (int)(woodCost * checkMod) <= mainMapController.wood && (int)(stoneCost * checkMod) <= mainMapController.stone && (int)(ironCost * checkMod) <= mainMapController.iron)

        {

            // Reached only when every resource covers its cost; otherwise the method returns false
            // and changes nothing.
            terrainBelow = new List<int>();
            gridPlacement = occupied;
            PlaceOnGrid(gridPlacement);

            coords = coord;
            this.x = x;
            this.y = y;

            pathVisualization = pathVis;
            pathToSite = pathVal;

            buildingSound = gameObject.AddComponent<AudioSource>();
            buildingSound.clip = Resources.Load("Sounds/ConstructionSite") as AudioClip;

            mainMapController.soundController.AddSFXTrack(buildingSound);

            this.goldCost = goldCost;
            this.woodCost = woodCost;
            this.stoneCost = stoneCost;
            this.ironCost = ironCost;

            mod = mainMapController.towersTypesInMapMod[mainMapController.tempTowerName];
            mainMapController.towersTypesInMapMod[mainMapController.tempTowerName] += 0.2f;

            // The multiplier grows by 0.2 with each site of this tower type; this site is charged at
            // the one from before this increase. Example: a 100-gold tower at mod 1.2 charges 120,
            // and the casts truncate.
            mainMapController.gold -= (int)(goldCost * mod);
            mainMapController.wood -= (int)(woodCost * mod);
            mainMapController.stone -= (int)(stoneCost * mod);
            mainMapController.iron -= (int)(ironCost * mod);

            towerToBuildName = mainMapController.tempTowerName;

            

            // Sets z to y minus 265, so draw depth follows vertical position.
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.y-265);

            return true;

        }

        else

        return false;
    }

	/// <summary>
	/// Toggles selected and shows or hides every path sprite to match; unlike HidePath and
	/// DisplayPath, it uses the object stored by InitSite, so that call must have run.
	/// </summary>
	public void SelectSite()

	{

		if(selected)

		{

			selected = false;


			SpriteRenderer[] pathRenderers = pathVisualization.GetComponentsInChildren<SpriteRenderer>();

			foreach(SpriteRenderer flag in pathRenderers)

			{

				flag.enabled = false;

			} 



		}

		else
		{

			selected = true;

			SpriteRenderer[] pathRenderers = pathVisualization.GetComponentsInChildren<SpriteRenderer>();

			foreach(SpriteRenderer flag in pathRenderers)

			{

				flag.enabled = true;

			} 
		}


	}

	private void UpdatePath(GameObject pathVis)

	{

		pathVisualization = pathVis;

	}


    public void PlaceOnGrid(List<int[]> occupiedCells)
    {
        gridPlacement = occupiedCells;

        // Saves each cell's previous value before writing 6, so the two lists stay aligned;
        // terrainBelow must already exist, and InitSite creates it.
        foreach (var cell in gridPlacement)
        {
            terrainBelow.Add(mainMapController.gridController.grid[cell[0], cell[1]]);
            mainMapController.gridController.grid[cell[0], cell[1]] = 6;
        }
    }

	public void initBuilding(float duration)
	{
      

        buildingOn = true;

        timer = duration;
        // The duration is split into 16 slices. Example: a duration of 5 gives 0.3125 per slice.
        timeSlice = duration / 16;
        subTimer = timeSlice;

        buildingSound.Play();
      
    }

    public void RemoveBuilder()

    {
        buildingOn = false;
    }

    public void ReAddBuilder()
    {

        buildingOn = true;

    }

    void FixedUpdate()

    {
        if (!mainMapController.isPaused)
        {
            if (buildingOn)
            {
                // When a slice runs out, the bar either advances or, with no slices left, the site
                // finishes, so progress takes about one time slice per entry in slices.
                if (subTimer <= 0)
                {

                    if (thisBuildingBar.currentSlice < thisBuildingBar.slices.Length)
                    {
                        subTimer = timeSlice;
                        thisBuildingBar.UpdateBar();
                    }
                    else
                    {
                        buildingOn = false;

                        buildingFinished = true;

                        for (int i = 0; i < gridPlacement.Count; i++)
                        {
                            int[] pos = gridPlacement[i];

                            // Puts back the saved terrain values before the tower's own
                            // PlaceOnGrid writes these cells again.
                            mainMapController.gridController.grid[pos[0], pos[1]] = terrainBelow[i];
                        }
                        FromSiteToTower(this.name, x, y, gridPlacement);

						mainMapController.soundController.RemoveSFXTrack(buildingSound);

						// A builder polling buildingFinished sees it set and starts walking home.
						Destroy(gameObject);

                    }

                }
                else
                {
                    subTimer -= Time.fixedDeltaTime;


                }

            }


        }

    }

    public void FromSiteToTower(string name, float x, float y, List<int[]> occupiedCells)
    {

        GameObject towerRes = Resources.Load("Buildings/Tower") as GameObject;

        GameObject towerObj = Instantiate(towerRes, new Vector2(x, y), Quaternion.identity);

        // The tower is registered, placed on the grid and given this site's multiplier only when
        // initTower succeeds.
        if (towerObj.GetComponent<TowerManager>().initTower(towerToBuildName, mainMapController.towerStats[towerToBuildName], new Vector2(x, y)))
        {
            mainMapController.towersInMap.Add(towerObj.GetComponent<TowerManager>());

            towerObj.GetComponent<TowerManager>().PlaceOnGrid(occupiedCells);

            towerObj.gameObject.GetComponentInChildren<TowerInteractionHandler>().Init();

            towerObj.GetComponent<TowerManager>().valueMod = mod;
        }

    }

    void OnDestroy()
    {
        // Removes the path flags together with the site, whether it finished or was destroyed for
        // another reason.
        Destroy(pathVisualization);
    }

}
