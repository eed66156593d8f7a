/*
 * Runs a barracks: it computes where soldiers may be placed around the building, and it handles
 * hiring them. InitBarracks must run first; it builds the lists and fills deploymentArea from the
 * building's occupied cells. HireSoldier checks costs and enters a placement mode on the map, with
 * a translucent soldier and a range indicator, but it spends nothing. DeploySoldier checks costs
 * again, spawns the soldier and pays for it, then always ends the placement mode.
 * CheckPlacementSoldier accepts only cells in the deployment ring whose map grid value is 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarracksManager : MonoBehaviour {
	
	MapManager mainMapController;
	ResourceBuildingManager resourceBuilding;
	GameObject soldier;
	
	public GameObject tempSoldierPlaceholder;
	public GameObject areaPlaceholder;
	
	public int barracksLevel;
	public int maxSoldiers;
	public int currentSoldiers;
	List<SoldierManager> soldiers;
	
	public float deploymentRange;
	
	public List<int[]> deploymentArea;
	
	/// <summary>
	/// Width, in cells, of the deployment margin around the building.
	/// </summary>
	int range = 5;
	
	public void InitBarracks(MapManager mapContr, ResourceBuildingManager building)
	{
		barracksLevel = 0;
		maxSoldiers = 2;
		currentSoldiers = 0;
		deploymentRange = 5f;
		mainMapController = mapContr;
		resourceBuilding = building;
		soldiers = new List<SoldierManager>();
		deploymentArea = new List<int[]>();
		
		GenerateCellsInRange();
	}
	
	public void HireSoldier(string name)
	{
		if(CheckHireCosts(name))
		{
			mainMapController.tempSoldierName = name;
			mainMapController.gridController.DrawSoldierGridPosition();
			
			GameObject soldierBase = (GameObject)Resources.Load("Buildings/Soldiers/SoldiersSprites/" + name);
					
			// The placeholder starts at the mouse's world position, shown at 60% opacity.
			tempSoldierPlaceholder = Instantiate(soldierBase, (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), Quaternion.identity);
			tempSoldierPlaceholder.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.6f);
			
			GameObject area = (GameObject)Resources.Load("Buildings/AreaEffect");
			areaPlaceholder = Instantiate(area, tempSoldierPlaceholder.transform.position, Quaternion.identity);
			// The indicator's base scale is multiplied by the soldier's range value.
			areaPlaceholder.transform.localScale = areaPlaceholder.transform.localScale * mainMapController.soldierStats[name].range;
			
			areaPlaceholder.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
			
			mainMapController.hiringSoldier = true;
			mainMapController.gridRenderer.enabled = true;
		}
	}
	
	public void DeploySoldier(string name, float x, float y, int[] occupiedCell)
	{
		// Loads a different prefab path from the placeholder's.
		GameObject soldierObject = (GameObject)Resources.Load("Buildings/Soldiers/Soldier_" + name + "");
		
		// Costs are checked again at deploy time; the soldier is placed and paid only if every
		// resource still covers them.
		if(CheckHireCosts(name))
		{
			GameObject temp = Instantiate(soldierObject, new Vector2(x, y), Quaternion.identity);
			mainMapController.gold -= mainMapController.soldierStats[name].goldCost;
			mainMapController.wood -= mainMapController.soldierStats[name].woodCost;
			mainMapController.stone -= mainMapController.soldierStats[name].stoneCost;
			mainMapController.iron -= mainMapController.soldierStats[name].ironCost;
		}
		
		// This cleanup runs even when the costs check fails, so an unaffordable deploy still ends
		// hiring mode.
		mainMapController.gridController.HideGridPositions();
		mainMapController.gridRenderer.enabled = false;
		Destroy(tempSoldierPlaceholder);
		Destroy(areaPlaceholder);
		mainMapController.hiringSoldier = false;
	}
	
	public bool CheckPlacementSoldier(int[] pos)
	{
		foreach(int[] cell in deploymentArea)
		{
			// Because && short-circuits, the grid is indexed only when pos matches a cell from
			// deploymentArea.
			if(cell[0] == pos[0] && cell[1] == pos[1] && mainMapController.grid[pos[0], pos[1]] == 1)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Takes the bounding box of the building's cells and widens it by range on each side, then
	/// keeps only the cells outside the box, forming a ring. Low sides are cut off at 0. A high
	/// side whose margin would reach 63 is dropped entirely. For cells x 10..11 and y 20..21, the
	/// ring spans x 5..16 and y 15..26: 144 − 4 = 140 cells. With no occupied cells, the loops
	/// never run.
	/// </summary>
	public void GenerateCellsInRange()
	{
		// The starting values 100 and 0 assume cell coordinates lie between 0 and 100.
		int hBuildMin = 100;
		int vBuildMin = 100;
		int hBuildMax = 0;	
		int vBuildMax = 0;		
		
		int left;
		int down;
		
		int right;
		int up;
		
		foreach(int[] cell in resourceBuilding.occupiedCells)
		{
			if(cell[0] > hBuildMax)
			{
				hBuildMax = cell[0];
			}
			
			if(cell[0] < hBuildMin)
			{
				hBuildMin = cell[0];
			}
			
			if(cell[1] > vBuildMax)
			{
				vBuildMax = cell[1];
			}
			
			if(cell[1] < vBuildMin)
			{
				vBuildMin = cell[1];
			}
		}
		
		left = 0;
		down = 0;
		
		right = 0;
		up = 0;
		
		if(vBuildMin - range > 0)
		{
			down = range;
		}
		else
		{
			down = vBuildMin;
		}
		
		if(hBuildMin - range > 0)
		{
			left = range;
		}
		else
		{
			left = hBuildMin;
		}
		
		if(vBuildMax + range < 63)
		{
			up = range;
		}
		else
		{
			up = 0;
		}
		
		if(hBuildMax + range < 63)
		{
			right = range;
		}
		else
		{
			right = 0;
		}
		
		for(int i = hBuildMin - left; i <= hBuildMax + right; ++i)
		{
			for(int j = vBuildMin - down; j <= vBuildMax + up; ++j)
			{
				int[] temp = new int[2];
				if(i < hBuildMin || i > hBuildMax || j < vBuildMin || j > vBuildMax)
				{
					temp[0] = i;
					temp[1] = j;
					
					deploymentArea.Add(temp);
				}
			}
		}
	}
	
	/// <summary>
	/// Each resource must be at least the cost; an exact match passes.
	/// </summary>
	public bool CheckHireCosts(string name)
	{
		if(mainMapController.gold < mainMapController.soldierStats[name].goldCost)
		{
			return false;
		}
		if(mainMapController.wood < mainMapController.soldierStats[name].woodCost)
		{
			return false;
		}
		if(mainMapController.stone < mainMapController.soldierStats[name].stoneCost)
		{
			return false;
		}
		if(mainMapController.iron < mainMapController.soldierStats[name].ironCost)
		{
			return false;
		}
		
		return true;
	}
	
	void Update()
	{
	}
}
