/*
 * Gathers every path in the scene and opens the ones available for a wave. InitPaths searches
 * objects tagged with each name plus "Path", asks each object's PathDescriptor for its path, sorts
 * the list by path number and opens the paths available at wave 0.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PathsTotalManager : MonoBehaviour {

    public List<string> pathsNames;
    public List<BasePathClass> paths;
    public const int BASE_PATH = 0;
    public const int BLOW_PATH = 1;
    public const int TUNNEL_PATH = 2;
    public const int FOREST_PATH = 3;
    public const int WATER_PATH = 4;
    public const int AMPH_PATH = 5;
    public const int AIR_PATH = 6;

    /// <summary>
    /// Calling this again rebuilds the list from scratch.
    /// </summary>
    public void InitPaths() {
        this.paths = new List<BasePathClass>();
        pathsNames = new List<string>{"base", "blow", "tunnel", "forest", "swamp", "water", "amphibian", "air"};
        GameObject[] pathsGOs;
        foreach (string name in pathsNames) {
            pathsGOs = GameObject.FindGameObjectsWithTag(name + "Path");
            foreach(GameObject go in pathsGOs) {
                paths.Add(go.GetComponent<PathDescriptor>().InitPath());
            }
        }
        // Sorting by number gives a list order independent of tag search order.
        paths = paths.OrderBy(t => t.number).ToList();
        WaveOpeningPaths(0);
    }

    /// <summary>
    /// Only base, water, amphibian and air paths are opened here, and only once their opening round
    /// is at or below the wave. No path is ever closed.
    /// </summary>
    public void WaveOpeningPaths(int waveNumber) {
        foreach (BasePathClass path in this.paths) {
            if (path.openingRound <= waveNumber) {
                if (path.type == BASE_PATH || path.type == WATER_PATH || path.type == AMPH_PATH || path.type == AIR_PATH) {
                    path.open = true;
                }
            }
        }
    }

    void Start () {

	}
	
	void Update () {
		
	}
}
