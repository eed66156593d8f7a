/*
 * Animates a scouting preview of enemy paths and then builds the scouts' report. DisplayPaths (or
 * RedisplayPaths) resets the per-path dictionaries and registers each path through
 * StartDisplayPath. FixedUpdate then calls UpdateDisplayElements every physics step, which moves
 * one tracer per path along its waypoints and spawns coloured trail elements. When
 * CheckAllFinished sees every path done, BuildReport groups the paths, totals the wave units and
 * starts DisplayMarkers, whose coroutines place a marker at each detected spawn point. Init must
 * run first, and DisplayPaths must run before the first FixedUpdate, because the update reads the
 * dictionaries that DisplayPaths creates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PathsShower : MonoBehaviour {
    private MapManager mainMapController;
    private EnemiesManager enemiesController;
    private PathsTotalManager pathsController;
    private WavesTotalManager wavesController;
    private GameObject testPath;

    /// <summary>
    /// Set only by Init and gates all the work in FixedUpdate.
    /// </summary>
    public bool initialized;
    /// <summary>
    /// Per path, the position in its waypoint list that the tracer is heading toward; it starts at
    /// 1.
    /// </summary>
    public Dictionary<int, int> indices;
    /// <summary>
    /// Path index mapped to a pair of path type (Key) and waypoint list (Value).
    /// </summary>
    public Dictionary<int, KeyValuePair<int, List<Vector3>>> pathsToDisplay;
    /// <summary>
    /// Current position of each path's moving tracer, which is only a point and has no object of
    /// its own.
    /// </summary>
    public Dictionary<int, Vector3> elementPositions;
    /// <summary>
    /// Seconds left per path before the next trail element is spawned, reset to 0.04 after each
    /// spawn.
    /// </summary>
    public Dictionary<int, float> timers;
    public Dictionary<int, int> pathTypes;
    public Dictionary<int, bool> finishedPaths;
    /// <summary>
    /// Starts false for every path; only paths whose entry is true when read get a marker and count
    /// toward named unit totals.
    /// </summary>
    public Dictionary<int, bool> detectedPaths;
    public Dictionary<int, Vector3> startingPoints;
    public bool allFinished;
    /// <summary>
    /// Kept so RedisplayPaths can replay the same paths without being passed them again.
    /// </summary>
    public List<int> pathsCurrUsed;

    public int pathStarted;
    public int pathFinished;

    Canvas worldCanvas;
    public GameObject pathMarker;
    /// <summary>
    /// Markers created by DisplayOneMarker, keyed by path index, so HideMarkers can destroy them
    /// and OrderMarkerPosition can space new ones.
    /// </summary>
    Dictionary<int, RectTransform> pathMarkers;
    public float timer;

    public Dictionary<int,int> typesAmounts;
    /// <summary>
    /// Report bucket key mapped to the path indices counted in that bucket.
    /// </summary>
    public Dictionary<int,List<int>> pathIndicesPerType;

    /// <summary>
    /// Path index mapped to unit-type name and count, copied from the enemies manager in
    /// BuildReport.
    /// </summary>
    public Dictionary<int, Dictionary<string, int>> amountOfUnitsPerPath;
    /// <summary>
    /// Unit-type name mapped to total count over all paths, with undetected paths folded into
    /// "Unknown".
    /// </summary>
    public Dictionary<string, int> totalWaveUnits;

    public void Init(EnemiesManager em, MapManager mm) {
        this.enemiesController = em;
        this.mainMapController = mm;
        this.initialized = true;
    }

    #region ScoutingFunctions
    public void DisplayPaths(List<int> pathsUsed) {
        allFinished = false;
        this.indices = new Dictionary<int, int>();
        this.pathsToDisplay = new Dictionary<int, KeyValuePair<int, List<Vector3>>>();
        this.elementPositions = new Dictionary<int, Vector3>();
        this.timers = new Dictionary<int, float>();
        this.pathTypes = new Dictionary<int, int>();
        this.finishedPaths = new Dictionary<int, bool>();
        this.detectedPaths = new Dictionary<int, bool>();
        this.timer = 0;
        GUIManager.GUIMain.scoutingPhase = true;

        testPath = (GameObject)Resources.Load("Paths/PathDisplayElem");
        this.pathsCurrUsed = pathsUsed;
        GUIManager.GUIMain.blinkingScoutingPanel.gameObject.SetActive(true);
        // Each index must be a valid position in enemiesController.paths and appear only once,
        // since StartDisplayPath adds it to several dictionaries with Add.
        foreach (int path in pathsUsed) {
            pathTypes.Add(path, enemiesController.paths[path].type);
            StartDisplayPath(enemiesController.paths[path].type, path, enemiesController.paths[path].waypoints);
        }

        // Looked up here and used later by DisplayOneMarker as the parent for markers.
        worldCanvas = GameObject.Find("MarkersSpace").GetComponent<Canvas>();
    }

    /// <summary>
    /// Same reset as DisplayPaths, but it first removes the previous markers. HideMarkers expects
    /// pathMarkers to exist, so a DisplayMarkers call must already have happened.
    /// </summary>
    public void RedisplayPaths() {
        HideMarkers();
        allFinished = false;
        this.indices = new Dictionary<int, int>();
        this.pathsToDisplay = new Dictionary<int, KeyValuePair<int, List<Vector3>>>();
        this.elementPositions = new Dictionary<int, Vector3>();
        this.timers = new Dictionary<int, float>();
        this.pathTypes = new Dictionary<int, int>();
        this.finishedPaths = new Dictionary<int, bool>();
        this.detectedPaths = new Dictionary<int, bool>();
        this.timer = 0;
        GUIManager.GUIMain.scoutingPhase = true;

        testPath = (GameObject)Resources.Load("Paths/PathDisplayElem");
        GUIManager.GUIMain.blinkingScoutingPanel.gameObject.SetActive(true);
        foreach (int path in pathsCurrUsed) {
            pathTypes.Add(path, enemiesController.paths[path].type);
            StartDisplayPath(enemiesController.paths[path].type, path, enemiesController.paths[path].waypoints);
        }

        worldCanvas = GameObject.Find("MarkersSpace").GetComponent<Canvas>();
    }

    /// <summary>
    /// A new dictionary replaces the old one. Each detected or undetected path gets its own
    /// coroutine, and each coroutine decides after its delay whether to draw a marker.
    /// </summary>
    public void DisplayMarkers() {
        pathMarkers = new Dictionary<int, RectTransform>();
        foreach(int path in detectedPaths.Keys) {
            StartCoroutine(DisplayOneMarker(path));
        }
        mainMapController.mouseController.zoomAllOut = true;
    }

    public IEnumerator DisplayOneMarker(int path) {
        // The random delay of 0.2 to 3 seconds staggers marker appearance, so each marker arrives
        // at its own moment.
        yield return new WaitForSeconds(Random.Range(0.2f, 3f));
        if (detectedPaths[path]) {
            GameObject newMarker = Instantiate(pathMarker);
            newMarker.name = "PathMarker";
            Vector3 spawnPoint = enemiesController.paths[path].spawnPoint;
            // The path needs at least two waypoints. The arrow points from the spawn point toward
            // waypoint 1; e.g. spawn (0,0) and waypoint (10,10) give Atan2(10,10) = 45 degrees.
            Vector3 firstPoint = enemiesController.paths[path].waypoints[1];
            float angle = Mathf.Atan2(firstPoint.y - spawnPoint.y, firstPoint.x - spawnPoint.x) * Mathf.Rad2Deg;

            RectTransform[] childs = newMarker.GetComponentsInChildren<RectTransform>();
            foreach (RectTransform elem in childs) {
                if(elem.name == "Marker") {
                    // Blow, tunnel and forest paths share the same bubble sprite. Unknown types
                    // keep the prefab's sprite.
                    switch (pathTypes[path]) {
                        case PathsTotalManager.BASE_PATH:
                            elem.GetComponent<Image>().sprite = Resources.Load<Sprite>("GUI/Graphics/GroundPaths");
                            break;
                        case PathsTotalManager.BLOW_PATH:
                            elem.GetComponent<Image>().sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/SapperBubble");
                            break;
                        case PathsTotalManager.TUNNEL_PATH:
                            elem.GetComponent<Image>().sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/SapperBubble");
                            break;
                        case PathsTotalManager.FOREST_PATH:
                            elem.GetComponent<Image>().sprite = Resources.Load<Sprite>("GUI/Graphics/EnemyTypesBubbles/SapperBubble");
                            break;
                        case PathsTotalManager.WATER_PATH:
                            elem.GetComponent<Image>().sprite = Resources.Load<Sprite>("GUI/Graphics/WaterPaths");
                            break;
                        case PathsTotalManager.AMPH_PATH:
                            elem.GetComponent<Image>().sprite = Resources.Load<Sprite>("GUI/Graphics/AmphibianPath");
                            break;
                        case PathsTotalManager.AIR_PATH:
                            elem.GetComponent<Image>().sprite = Resources.Load<Sprite>("GUI/Graphics/AirPaths");
                            break;
                        default:
                            break;
                    }
                } else if(elem.name == "ArrowEngine") {
                    // Subtracting 90 turns the Atan2 angle, which is measured from +X, into a
                    // rotation of +Y onto the direction. With 45 degrees the arrow engine turns
                    // -45 degrees about Z.
                    elem.localRotation = Quaternion.AngleAxis(angle - 90, new Vector3(0, 0, 1));
                } else if (elem.name == "Arrow") {
                    // Arrow colours match the trail colours used in UpdateDisplayElements: red for
                    // ground, water and amphibian paths, yellow for blow, tunnel and forest paths,
                    // and blue for air.
                    switch (pathTypes[path]) {
                        case PathsTotalManager.BASE_PATH:
                            elem.GetComponent<Image>().color = Color.red;
                            break;
                        case PathsTotalManager.BLOW_PATH:
                            elem.GetComponent<Image>().color = Color.yellow;
                            break;
                        case PathsTotalManager.TUNNEL_PATH:
                            elem.GetComponent<Image>().color = Color.yellow;
                            break;
                        case PathsTotalManager.FOREST_PATH:
                            elem.GetComponent<Image>().color = Color.yellow;
                            break;
                        case PathsTotalManager.WATER_PATH:
                            elem.GetComponent<Image>().color = Color.red;
                            break;
                        case PathsTotalManager.AMPH_PATH:
                            elem.GetComponent<Image>().color = Color.red;
                            break;
                        case PathsTotalManager.AIR_PATH:
                            elem.GetComponent<Image>().color = Color.blue;
                            break;
                        default:
                            break;
                    }
                } else if(elem.name == "PathNum") {
                    elem.GetComponent<Text>().text = path.ToString();
                }
            }

            // Parenting without keeping world position, then setting the world position, puts the
            // marker on the spawn point's x and y at z 0.
            newMarker.GetComponent<RectTransform>().SetParent(worldCanvas.GetComponent<RectTransform>(), false);
            newMarker.GetComponent<RectTransform>().position = new Vector3(spawnPoint.x, spawnPoint.y, 0);
            // Spacing runs before the new marker is added, so it is only compared against markers
            // that are already placed.
            OrderMarkerPosition(newMarker.GetComponent<RectTransform>());

            pathMarkers.Add(path, newMarker.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// Each placed marker is checked once in dictionary order. A negative step makes MoveTowards
    /// push away, e.g. new (10,0) against existing (0,0) is 10 apart (&lt;20) and moves 25 further
    /// to (35,0).
    /// </summary>
    public void OrderMarkerPosition(RectTransform marker) {
        if (pathMarkers.Count > 0) {
            foreach (RectTransform m in pathMarkers.Values) {
                if (Vector3.Distance(marker.position, m.position) < 20)
                    marker.position = Vector3.MoveTowards(marker.position, m.position, -25);
            }
        }
    }

    public void HideMarkers() {
        foreach(RectTransform marker in pathMarkers.Values) {
            Destroy(marker.gameObject);
        }
        pathMarkers.Clear();
    }

    private void Start() {
        // Runs at Start and overwrites whatever prefab was assigned to the public field.
        pathMarker = Resources.Load<GameObject>("GUI/PathMarker");
    }
    #endregion

    /// <summary>
    /// The tracer starts on waypoint 0 and heads for waypoint 1. A list with one waypoint finishes
    /// on the first update, and an empty list throws here. A repeated index throws from
    /// Dictionary.Add.
    /// </summary>
    public void StartDisplayPath(int type, int index, List<Vector3> waypoints) {
        detectedPaths.Add(index, false);
        finishedPaths.Add(index, false);
        this.indices.Add(index, 1);
        this.timers.Add(index, 0.04f);
        this.pathsToDisplay.Add(index, new KeyValuePair<int, List<Vector3>>(type, waypoints));
        this.elementPositions.Add(index, waypoints[0]);
    }

    /// <summary>
    /// Each step, every unfinished path either moves its tracer toward the target waypoint or snaps
    /// to it and advances the index. Trail elements are only spawned while moving.
    /// </summary>
    public void UpdateDisplayElements() {
        foreach (int path in pathsToDisplay.Keys) {
            if (indices[path] < pathsToDisplay[path].Value.Count) {
                // The countdown runs on every unfinished step, including the snap step, so a spawn
                // can fall due right after reaching a waypoint.
                timers[path] -= Time.fixedDeltaTime;
                // Within 0.5 units the tracer counts as arrived and takes the snap branch instead
                // of moving.
                if (Vector3.Distance(elementPositions[path], pathsToDisplay[path].Value[indices[path]]) > .5f) {
                    // The speed is 300 units per second of physics time, e.g. 6 units per step at
                    // a 0.02 s fixed step, with one element about every 0.04 s, roughly every 6
                    // units.
                    elementPositions[path] = Vector3.MoveTowards(elementPositions[path], pathsToDisplay[path].Value[indices[path]], Time.fixedDeltaTime * 300);
                    if (timers[path] <= 0) {
                        if (pathTypes[path] == PathsTotalManager.AIR_PATH) {
                            Vector3 behind = pathsToDisplay[path].Value[indices[path] - 1];
                            Vector3 ahead = pathsToDisplay[path].Value[indices[path]];
                            // The angle follows the current segment from the previous waypoint to
                            // the target, e.g. (0,0) to (0,10) gives 90, so AngleAxis(0) leaves
                            // the element's +Y along the segment.
                            float angle = Mathf.Atan2(ahead.y - behind.y, ahead.x - behind.x) * Mathf.Rad2Deg;
                            DisplayElement(elementPositions[path], Color.blue, Quaternion.AngleAxis(angle - 90, new Vector3(0, 0, 1)), path);
                        } else if (pathTypes[path] == PathsTotalManager.BLOW_PATH || pathTypes[path] == PathsTotalManager.TUNNEL_PATH || pathTypes[path] == PathsTotalManager.FOREST_PATH) {
                            Vector3 behind = pathsToDisplay[path].Value[indices[path] - 1];
                            Vector3 ahead = pathsToDisplay[path].Value[indices[path]];
                            float angle = Mathf.Atan2(ahead.y - behind.y, ahead.x - behind.x) * Mathf.Rad2Deg;
                            DisplayElement(elementPositions[path], Color.yellow, Quaternion.AngleAxis(angle - 90, new Vector3(0, 0, 1)), path);
                        } else {
                            Vector3 behind = pathsToDisplay[path].Value[indices[path] - 1];
                            Vector3 ahead = pathsToDisplay[path].Value[indices[path]];
                            float angle = Mathf.Atan2(ahead.y - behind.y, ahead.x - behind.x) * Mathf.Rad2Deg;
                            DisplayElement(elementPositions[path], Color.red, Quaternion.AngleAxis(angle - 90, new Vector3(0, 0, 1)), path);
                        }
                        timers[path] = 0.04f;
                    }
                } else {
                    // Snapping removes the leftover distance below 0.5, so the next segment starts
                    // exactly on the waypoint.
                    elementPositions[path] = pathsToDisplay[path].Value[indices[path]];
                    indices[path]++;
                }
            } else {
                // This is set again on every later step and stays true.
                finishedPaths[path] = true;
            }
        }
    }

    public void DisplayElement(Vector3 position, Color color, Quaternion angle, int pathIndex) {
        GameObject test = Instantiate(testPath, position, angle);
        // Each spawned element is given this shower and its path index.
        test.GetComponent<PathDisplayElement>().Init(color, this, pathIndex);
    }

    /// <summary>
    /// An empty dictionary counts as all finished.
    /// </summary>
    public bool CheckAllFinished() {
        foreach (bool path in finishedPaths.Values) {
            if (path == false)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Example: path 2 detected with {Orc:3} and path 5 undetected with {Orc:2, Bat:1} give
    /// {Unknown:3, Orc:3}. "Unknown" is always present, even at 0.
    /// </summary>
    public void BuildTotalWaveUnits() {
        totalWaveUnits = new Dictionary<string, int>();
        totalWaveUnits.Add("Unknown", 0);

        foreach (int path in amountOfUnitsPerPath.Keys) {
            foreach (string type in amountOfUnitsPerPath[path].Keys) {
                // Every key in amountOfUnitsPerPath must also be a key of detectedPaths, or this
                // lookup throws.
                if (detectedPaths[path]) {
                    if (totalWaveUnits.ContainsKey(type)) {
                        totalWaveUnits[type] += amountOfUnitsPerPath[path][type];
                    } else {
                        totalWaveUnits.Add(type, amountOfUnitsPerPath[path][type]);
                    }
                } else {
                    totalWaveUnits["Unknown"] += amountOfUnitsPerPath[path][type];
                }
            }
        }
    }

    /// <summary>
    /// Groups paths by type for the report. Undetected paths go under -1, and types 1, 2 and 3
    /// share bucket 1 when detected.
    /// </summary>
    public void BuildReport() {
        // Example: path 0 base detected, path 3 tunnel detected and path 4 blow undetected give
        // typesAmounts {0:1, 1:1, -1:1}.
        typesAmounts = new Dictionary<int, int>();
        pathIndicesPerType = new Dictionary<int, List<int>>();
        foreach (int path in detectedPaths.Keys) {
            if (!detectedPaths[path]) {
                if (typesAmounts.ContainsKey(-1)) {
                    typesAmounts[-1] += 1;
                    pathIndicesPerType[-1].Add(path);
                } else {
                    typesAmounts.Add(-1, 1);
                    List<int> pathsIndices = new List<int>();
                    pathsIndices.Add(path);
                    pathIndicesPerType.Add(-1, pathsIndices);
                }
            } else {
                if (pathTypes[path] == PathsTotalManager.BLOW_PATH || pathTypes[path] == PathsTotalManager.TUNNEL_PATH || pathTypes[path] == PathsTotalManager.FOREST_PATH) {
                    if (typesAmounts.ContainsKey(1)) {
                        typesAmounts[1] += 1;
                        pathIndicesPerType[1].Add(path);
                    } else {
                        typesAmounts.Add(1, 1);
                        List<int> pathsIndices = new List<int>();
                        pathsIndices.Add(path);
                        pathIndicesPerType.Add(1, pathsIndices);
                    }
                } else if (typesAmounts.ContainsKey(pathTypes[path])) {
                    typesAmounts[pathTypes[path]] += 1;
                    pathIndicesPerType[pathTypes[path]].Add(path);
                } else {
                    typesAmounts.Add(pathTypes[path], 1);
                    List<int> pathsIndices = new List<int>();
                    pathsIndices.Add(path);
                    pathIndicesPerType.Add(pathTypes[path], pathsIndices);
                }
            }
        }

        // Taken from the enemies manager after the loop, so it is set even when no path was traced.
        amountOfUnitsPerPath = this.enemiesController.amountOfUnitsPerPath;
        // BuildTotalWaveUnits needs amountOfUnitsPerPath assigned just above. DisplayMarkers runs
        // last and reads detectedPaths.
        BuildTotalWaveUnits();
        DisplayMarkers();
    }

    /// <summary>
    /// Once allFinished is true, the report is not rebuilt until DisplayPaths or RedisplayPaths
    /// resets the flag, so it opens once per scouting run.
    /// </summary>
    private void FixedUpdate() {
        if (this.initialized) {
            UpdateDisplayElements();
            //Check if all paths are done to trigger Report
            if (!allFinished) {
                if (CheckAllFinished()) {
                    allFinished = true;
                    GUIManager.GUIMain.scoutingPhase = false;
                    BuildReport();
                    GUIManager.GUIMain.blinkingScoutingPanel.gameObject.SetActive(false);
                    GUIManager.GUIMain.OpenScoutsReport();
                }
            }
        }
    }
}
