/*
 * Keeps one player-state object alive across scene loads: four resource stocks, the turn counter,
 * regions, audio volumes and a table of upgrade costs read from a text resource. Awake makes the
 * first instance the shared one and fills the cost table through LoadAssetsCosts and
 * ReadAssetsCosts, while later instances destroy themselves. PayIfCheckCost then looks up a cost
 * row by asset name and level and deducts it only when every stock covers it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour {

    public static PlayerManager playerControl;
    public int mainGold;
    public int mainWood;
    public int mainStone;
    public int mainIron;
    public int currentTurn;
    /// <summary>
    /// Maps an asset name to one cost row per level; each row is gold, wood, stone and iron in that
    /// order, as PayIfCheckCost reads it.
    /// </summary>
    public Dictionary<string, List<int[]>> assetsCosts;
    public Dictionary<int, Region> regions;
    public bool animationsOnTacticalMap;
    public float volumeOST, volumeSFX;

    public int ownedRegions;
    private Dictionary<int, ResultsPerMap> resultsPerMap;

    void Awake()
    {
        if(playerControl == null)
        {
            DontDestroyOnLoad(gameObject);
            playerControl = this;

            assetsCosts = new Dictionary<string, List<int[]>>();
            LoadAssetsCosts("RegionAssetsCosts");

            mainGold = 5000;
            mainWood = 5000;
            mainStone = 5000;
            mainIron = 5000;
            regions = new Dictionary<int, Region>();
        }
        else if( playerControl != this)
        {
            Destroy(this.gameObject);
        }
    }
	
	void Update () {
	
	}

    void SaveRegionsData()
    {

    }

    public bool PayIfCheckCost(string name, int currLevel)
    {
        // An unknown name throws KeyNotFoundException, and a level outside the stored rows (0 to
        // 2, as ReadAssetsCosts stores three) throws ArgumentOutOfRangeException.
        int[] costs = assetsCosts[name][currLevel];
        if (costs[0] > mainGold)
        {
            return false;
        }
        else if (costs[1] > mainWood)
        {
            return false;
        }
        else if (costs[2] > mainStone)
        {
            return false;
        }
        else if (costs[3] > mainIron)
        {
            return false;
        }
        // Deduction happens only after all four checks pass, so a failed call changes nothing; for
        // example a row 100-50-0-20 against 80 gold returns false and takes no wood or iron.
        mainGold -= costs[0];
        mainWood -= costs[1];
        mainStone -= costs[2];
        mainIron -= costs[3];
        return true;

    }


    /// <summary>
    /// Lines beginning with '#' are skipped, and so are empty lines.
    /// </summary>
    public bool LoadAssetsCosts(string fileName)
    {
        string[] files;
        TextAsset asset = (TextAsset)Resources.Load("TacticalMap/" + fileName, typeof(TextAsset));
        // Splits on '\n' only and drops empty entries, so each line passed on has a first
        // character to test.
        files = asset.text.Split(new char[] { "\n"[0] }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string line in files)
        {
            if (line[0] != '#') //ignore comments
            {
                ReadAssetsCosts(line);
            }
        }
        return true;
    }
 
    public void ReadAssetsCosts(string line)
    {
        string[] differentBlocks = line.Split(',');
        string name;
        if (differentBlocks.Length > 0)
        {
            List<int[]> costs = new List<int[]>();
            name = differentBlocks[0];
            // Reads exactly blocks 1 to 3, so a line needs a name and three four-number blocks;
            // for example "Tower,100-0-0-0,200-50-0-0,400-100-50-0" gives levels 0, 1 and 2.
            for (int i = 1; i < 4; i++)
            {
                int[] newRow = new int[4];
                string[] nums = differentBlocks[i].Split('-');
                newRow[0] = int.Parse(nums[0]);
                newRow[1] = int.Parse(nums[1]);
                newRow[2] = int.Parse(nums[2]);
                newRow[3] = int.Parse(nums[3]);
                costs.Add(newRow);
            }
            // Dictionary.Add throws on a name already present, so each name may appear on one line
            // only.
            assetsCosts.Add(name, costs);
        }
        
    }
}
