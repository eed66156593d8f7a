/*
 * Runs enemy waves on a map. It loads unit stats from a text resource and gets each wave from
 * WavesTotalManager as a flat list of ((round, path), unit) entries. It regroups that list into
 * rounds of per-path unit queues, then spawns one unit per path per tick from FixedUpdate.
 * InitEnemiesSystem must run first, because it creates the dictionaries, path table and first wave
 * that later calls read. Between waves a countdown runs whose remaining time converts to bonus
 * gold, and the counters stillToBeSpawned and stillOnThePath decide the speed reset and victory.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class EnemiesManager : MonoBehaviour {
    MapManager mainMapController;

    /// <summary>
    /// Overwritten in InitEnemiesSystem by the value from WavesTotalManager, so a value set in the
    /// Inspector does not survive initialization.
    /// </summary>
    public float timeBetweenWaves;
    /// <summary>
    /// Gold per second of countdown left; FixedUpdate and SkipWaitingTime multiply it by waveTimer.
    /// </summary>
    float bonusToSkipWaves;

    int diffLevel = 1;
    public bool showHealthBars = true;

    // unit name, unit object
    public Dictionary<string, Unit> unitStats;

    WavesTotalManager wavesTotalController;
    /// <summary>
    /// Flat wave as returned by ElaborateSubRounds, each entry being ((round, path), unit name);
    /// RestructurateWave expects entries of the same round and path to sit next to each other.
    /// </summary>
    List<KeyValuePair<KeyValuePair<int, int>, string>> newWave;
    /// <summary>
    /// Grouped form of newWave: wave[r] lists (path, unit names) pairs for round r, read by
    /// SpawnEnemies through currRound and currSpawnIndex.
    /// </summary>
    List<List<KeyValuePair<int, List<string>>>> wave;

    PathsTotalManager pathsTotalController;
    // path number, path object
    public Dictionary<int, BasePathClass> paths;
    public PathsShower pathShower;
    public bool spawning;

    //Timers
    float timerValue=1.1f;
    /// <summary>
    /// Counts down from timerValue (1.1 s) in SpawnEnemies; a spawn tick happens only once it
    /// reaches zero or below.
    /// </summary>
    float subTimer;
    public float waveTimer;
    /// <summary>
    /// Set on every spawning step and cleared once game speed is put back to 1, so the reset
    /// happens once each time the map empties.
    /// </summary>
    bool resetSpeed=true;

    //Waves Management
    bool pseudoRandomWaves;
    public int currWave;
    int currRound;
    int roundsOfWave;
    int currWaveLength;
    public int numberOfWaves;
    int index;
    /// <summary>
    /// Shared position within every path queue of the current round, so shorter queues simply stop
    /// spawning before longer ones.
    /// </summary>
    int currSpawnIndex;

    /// <summary>
    /// Round index to the unit count of each path queue in that round; SpawnEnemies uses the
    /// largest count as the number of ticks the round lasts.
    /// </summary>
    Dictionary<int, List<int>> roundPathsLengths;

    //State handler
    public bool mapStarted;
    public bool mapEnded;

    //Sappers stuff
    //path number, sapper gameobject
    public List<bool> workInProgress;
    /// <summary>
    /// Keyed by path number; WorkingCheck treats a path as busy while it has an entry here.
    /// </summary>
    public Dictionary<int, GameObject> workingSappers;
    /// <summary>
    /// Lists exist only for blow, tunnel and forest paths, created in InitEnemiesSystem; other path
    /// numbers have no entry.
    /// </summary>
    public Dictionary<int, List<GameObject>> sappersOnPaths;

    /// <summary>
    /// Tunnel prefabs loaded in InitEnemiesSystem; buildTunnelAccess picks one of them by
    /// direction.
    /// </summary>
    GameObject tunnel00;
    GameObject tunnel01;
    GameObject tunnel02;
    GameObject tunnel03;

    /// <summary>
    /// Units of the current wave not yet instantiated; SpawnEnemy decrements it and PrepareNextWave
    /// sets it to the new wave's size.
    /// </summary>
    public int stillToBeSpawned = 0;
    /// <summary>
    /// Incremented for each spawned unit; FixedUpdate and PrepareNextWave treat both counters at
    /// zero as no enemies left.
    /// </summary>
    public int stillOnThePath = 0;

    /// <summary>
    /// Kill count per unit name, filled by addKill.
    /// </summary>
    Dictionary<string, int> killedUnits;

    //Pseudo-Random Wave = 0
    //Total Random Wave = 1
    int wavesMode;

    /// <summary>
    /// Distinct path numbers of the current wave in first-seen order, rebuilt by RestructurateWave
    /// and passed to the path display.
    /// </summary>
    List<int> usedPaths;
    /// <summary>
    /// Rebuilt by RestructurateWave for each wave; the sets stored here are the same objects
    /// pathApp points to while it runs.
    /// </summary>
    public Dictionary<int, HashSet<string>> unitsPerPath;
    // HashSet needed to track all the units present in a certain path
    HashSet<string> pathApp;
    //Needed for the paths stats querying
    public Dictionary<int, Dictionary<string, int>> amountOfUnitsPerPath;

    /// <summary>
    /// Truncated waveTimer times bonusToSkipWaves, refreshed on each countdown step.
    /// </summary>
    public int goldEarned;

    void Awake() {
    }

    void Start () {
    }

    /// <summary>
    /// Order matters: unit stats are loaded before the waves receive them and before difficulty is
    /// applied, paths are indexed before InitPathsData, and the first wave is generated before its
    /// length and round grouping are read. GenerateTotalWave builds the wave for currWave, which is
    /// still at its default of 0 here.
    /// </summary>
    public void InitEnemiesSystem(int diffLevel, bool wavePseudoRandom, MapManager mM, PathsShower pS) {
        mainMapController = mM;
        pathShower = pS;

        //Handling of units loading
        unitStats = new Dictionary<string, Unit>();
        LoadUnits("units_stats");

        workingSappers = new Dictionary<int, GameObject>();
        sappersOnPaths = new Dictionary<int, List<GameObject>>();
        killedUnits = new Dictionary<string, int>();

        if (wavePseudoRandom) {
            wavesMode = 0;
        } else {
            wavesMode = 1;
        }
        //Populating total paths dictionary
        pathsTotalController = this.gameObject.AddComponent<PathsTotalManager>();
        pathsTotalController.InitPaths();
        paths = new Dictionary<int, BasePathClass>();
        // Path numbers must be unique, since Dictionary.Add throws on a duplicate key.
        foreach (BasePathClass p in pathsTotalController.paths) {
            paths.Add(p.number, p);
            // Only these three path types get a sapper list; AddSapperToPath on any other path
            // throws KeyNotFoundException.
            if (p.type == PathsTotalManager.BLOW_PATH || p.type == PathsTotalManager.TUNNEL_PATH || p.type == PathsTotalManager.FOREST_PATH) {
                sappersOnPaths.Add(p.number, new List<GameObject>());
            }
        }

        //Setting wave data
        wavesTotalController = this.gameObject.AddComponent<WavesTotalManager>();
        wavesTotalController.InitWaves(diffLevel, wavesMode);
        wavesTotalController.InitPathsData(paths.Values.ToList());
        wavesTotalController.unitStats = unitStats;


        numberOfWaves=wavesTotalController.NumberOfWaves(wavesMode);
        waveTimer = timeBetweenWaves = wavesTotalController.timeBetweenWaves;
        bonusToSkipWaves = wavesTotalController.bonusToSkipWaves;

        //Choose what kind of wave we want generate
        newWave = new List<KeyValuePair<KeyValuePair<int, int>, string>>();
        GenerateTotalWave(0);

        //Initializing wave values
        roundsOfWave = wavesTotalController.roundsPerWaves[0];
        currSpawnIndex=0;
        currWave=0;
        currRound=0;
        // Both counters start at the number of flat entries, so 12 entries means 12 units to spawn
        // in the first wave.
        stillToBeSpawned = currWaveLength = newWave.Count();
        roundPathsLengths = new Dictionary<int, List<int>>();

        tunnel00 = (GameObject) Resources.Load("Maps/tunnel00");
        tunnel01 = (GameObject) Resources.Load("Maps/tunnel01");
        tunnel02 = (GameObject) Resources.Load("Maps/tunnel02");
        tunnel03 = (GameObject) Resources.Load("Maps/tunnel03");

        //Applying diffLevel = N to all units
        foreach(Unit u in unitStats.Values) {
            u.setDiffLevel(diffLevel);
        }

        wave = RestructurateWave();

        // Index the per-round queue lengths: a round whose paths hold 3 and 5 units stores [3, 5]
        // and lasts 5 spawn ticks.
        int counter = 0;
        foreach(List<KeyValuePair<int, List<string>>> round in wave) {
            List<int> pathLengths = new List<int>();
            foreach(KeyValuePair<int, List<string>> subround in round) {
                int length = subround.Value.Count();
                pathLengths.Add(length);
            }
            roundPathsLengths.Add(counter, pathLengths);
            counter++;
        }

    }

    //Display the used paths
    public void Shower() {
        // Relies on usedPaths, which exists only after RestructurateWave has run during
        // InitEnemiesSystem.
        pathShower.Init(this, mainMapController);
        pathShower.DisplayPaths(usedPaths);
    }

    public int getDifficultLevel() {
        return (diffLevel);
    }

    public void chooseDifficulty(int i) {
        diffLevel = i;
    }


    public void OpenNewPath(int path) {
        wavesTotalController.openPaths[path] = true;
    }

    public bool IsPathOpen(int path) {
        return (wavesTotalController.openPaths[path]);
    }

    public void GenerateTotalWave(int waveNumber) {
        // Builds the flat list for currWave, which is why PrepareNextWave advances currWave before
        // calling this.
        newWave = wavesTotalController.ElaborateSubRounds(currWave, wavesMode);
    }


    public void AddUnitsToPath(int path, string unit) {
        // Counts units per path for the stats queries; the inner dictionary must already exist,
        // which RestructurateWave ensures by creating it when a path is first seen.
        if (amountOfUnitsPerPath[path].ContainsKey(unit)) {
            amountOfUnitsPerPath[path][unit]++;
        } else {
            amountOfUnitsPerPath[path].Add(unit, 1);
        }
    }

    /// <summary>
    /// Walks newWave once, closing the current path queue when the path changes and the current
    /// round when the round changes. Example: (0,1,a),(0,1,b),(0,2,c),(1,2,d) gives round 0 =
    /// [(1,[a,b]),(2,[c])] and round 1 = [(2,[d])]. newWave must be non-empty, since newWave[0] is
    /// read directly; a path that reappears in the same round after another path gets a second
    /// queue.
    /// </summary>
    public List<List<KeyValuePair<int, List<string>>>> RestructurateWave() {
        // Per-wave path data is rebuilt from scratch, so the stats describe only the current wave.
        usedPaths = new List<int>();
        unitsPerPath = new Dictionary<int, HashSet<string>>();
        amountOfUnitsPerPath = new Dictionary<int, Dictionary<string, int>>();


        // i mirrors the foreach position, so newWave[i] is the same entry as unit.
        int i=0;
        List<List<KeyValuePair<int, List<string>>>> retWave = new List<List<KeyValuePair<int, List<string>>>>();
        List<KeyValuePair<int, List<string>>> subRound = new List<KeyValuePair<int, List<string>>>();
        List<string> units = new List<string>();

        int currRoundNumber=newWave[0].Key.Key;
        int currPathNumber=newWave[0].Key.Value;
        // usedPaths was just emptied, so this registers the first path; pathApp is stored by
        // reference, so later adds to it fill unitsPerPath too.
        if (!usedPaths.Contains(currPathNumber)) {
            //There's a new path
            usedPaths.Add(currPathNumber);
            pathApp = new HashSet<string>();
            unitsPerPath.Add(currPathNumber, pathApp);
            amountOfUnitsPerPath.Add(currPathNumber, new Dictionary<string, int>());
        }

        subRound = new List<KeyValuePair<int, List<string>>>();
        units = new List<string>();

        foreach (var unit in newWave) {
            if (unit.Key.Key == currRoundNumber && unit.Key.Value == currPathNumber) {
                units.Add(newWave[i].Value);

                AddUnitsToPath(currPathNumber, newWave[i].Value);
                if (!pathApp.Contains(newWave[i].Value)) {
                    pathApp.Add(newWave[i].Value);
                }
            } else {
                // Both round and path changed: close the queue and the round, then start both
                // afresh with this entry.
                if (unit.Key.Key != currRoundNumber && unit.Key.Value != currPathNumber) {
                    // !!!!!!!!!!!!!!!!!! New round!
                    KeyValuePair<int, List<string>> pathsVSunits = new KeyValuePair<int, List<string>>(currPathNumber, units);
                    subRound.Add(pathsVSunits);
                    retWave.Add(subRound);


                    subRound = new List<KeyValuePair<int, List<string>>>();
                    units = new List<string>();

                    currPathNumber = unit.Key.Value;
                    if (!usedPaths.Contains(currPathNumber)) {
                        //There's a new path
                        usedPaths.Add(currPathNumber);
                        if (!unitsPerPath.ContainsKey(currPathNumber)) {
                            unitsPerPath.Add(currPathNumber, new HashSet<string>());
                        }
                        amountOfUnitsPerPath.Add(currPathNumber, new Dictionary<string, int>());
                    }
                    pathApp = unitsPerPath[currPathNumber];

                    units.Add(newWave[i].Value);

                    AddUnitsToPath(currPathNumber, newWave[i].Value);
                    if (!pathApp.Contains(newWave[i].Value)) {
                        pathApp.Add(newWave[i].Value);
                    }

                    // The round number is updated only after the entry is recorded; the continue
                    // skips the shared i++ below, so i is advanced here.
                    currRoundNumber = unit.Key.Key;

                    i++;
                    continue;
                }
                // Same round, different path: close this path's queue but keep the round open.
                if (unit.Key.Key == currRoundNumber) {
                    // New path!
                    KeyValuePair<int, List<string>> pathsVSunits = new KeyValuePair<int, List<string>>(currPathNumber, units);
                    subRound.Add(pathsVSunits);
                    units = new List<string>();

                    currPathNumber = unit.Key.Value;
                    if (!usedPaths.Contains(currPathNumber)) {
                        //There's a new path
                        usedPaths.Add(currPathNumber);
                        if (!unitsPerPath.ContainsKey(currPathNumber)) {
                            unitsPerPath.Add(currPathNumber, new HashSet<string>());
                        }
                        amountOfUnitsPerPath.Add(currPathNumber, new Dictionary<string, int>());
                    }
                    pathApp = unitsPerPath[currPathNumber];

                    units.Add(newWave[i].Value);

                    AddUnitsToPath(currPathNumber, newWave[i].Value);
                    if (!pathApp.Contains(newWave[i].Value)) {
                        pathApp.Add(newWave[i].Value);
                    }
                } else {
                    // START NEW ROUND
                    KeyValuePair<int, List<string>> pathsVSunits = new KeyValuePair<int, List<string>>(currPathNumber, units);
                    subRound.Add(pathsVSunits);
                    retWave.Add(subRound);

                    subRound = new List<KeyValuePair<int, List<string>>>();
                    units = new List<string>();

                    // Round changed while the path stayed the same: the round is closed and a
                    // queue for the same path starts in the new round.
                    currPathNumber = unit.Key.Value;
                    currRoundNumber = unit.Key.Key;

                    if (!usedPaths.Contains(currPathNumber)) {
                        //There's a new path
                        usedPaths.Add(currPathNumber);
                        if (!unitsPerPath.ContainsKey(currPathNumber)) {
                            unitsPerPath.Add(currPathNumber, new HashSet<string>());
                        }
                        amountOfUnitsPerPath.Add(currPathNumber, new Dictionary<string, int>());
                    }
                    pathApp = unitsPerPath[currPathNumber];

                    units.Add(newWave[i].Value);

                    AddUnitsToPath(currPathNumber, newWave[i].Value);
                    if (!pathApp.Contains(newWave[i].Value)) {
                        pathApp.Add(newWave[i].Value);
                    }
                }
            }
            i++;
        }
        //Last subround addition
        KeyValuePair<int, List<string>> allData = new KeyValuePair<int, List<string>>(currPathNumber, units);
        // The last queue and round are never closed inside the loop, so they are added here.
        subRound.Add(allData);
        retWave.Add(subRound);
        return retWave;
    }

    /// <summary>
    /// Advances only while waves remain; otherwise, once nothing is left to spawn or on the map and
    /// the map has not ended, it pauses and shows victory.
    /// </summary>
    public void PrepareNextWave() {
        if (currWave < numberOfWaves - 1) {
            currSpawnIndex=0;
            currRound = 0;
            currWave++;
            GenerateTotalWave(currWave);

            // Rebuild groups and path stats, then show the new wave's paths; spawning waits until
            // the display reports allFinished.
            wave = RestructurateWave();

            pathShower.Init(this, mainMapController);
            pathShower.DisplayPaths(usedPaths);
            roundsOfWave = wavesTotalController.roundsPerWaves[currWave];
            roundPathsLengths.Clear();
            int counter = 0;
            foreach(List<KeyValuePair<int, List<string>>> round in wave) {
                List<int> pathLengths = new List<int>();
                foreach(KeyValuePair<int, List<string>> subround in round) {
                    int length = subround.Value.Count();
                    stillToBeSpawned += length;
                    pathLengths.Add(length);
                }
                roundPathsLengths.Add(counter, pathLengths);
                counter++;
            }
            // stillToBeSpawned ends equal to the new wave's flat entry count, the same total as
            // the queue lengths.
            currWaveLength = newWave.Count();
            // Restart the countdown for the gap after this wave.
            waveTimer = timeBetweenWaves;
            stillToBeSpawned = currWaveLength;
        } else if (stillToBeSpawned == 0 && stillOnThePath == 0 && !mainMapController.mapEnded) {
            GUIManager.GUIMain.NewWaveDown();
            mainMapController.Pause();
            GUIManager.GUIMain.victoryPanel.Victory();
            mainMapController.mapEnded = true;
        }
    }

    /// <summary>
    /// Called on each physics step while spawning. Each tick spawns the unit at currSpawnIndex from
    /// every path queue of the current round, then waits timerValue seconds, about 55 steps at a
    /// 0.02 s step. When the index reaches the longest queue, the round ends and the next one
    /// starts after another timerValue wait.
    /// </summary>
    public void SpawnEnemies() {
        if (currRound < roundsOfWave) {
            // Only rounds below roundsOfWave are visited; a round index with no entry in
            // roundPathsLengths is skipped.
            if (roundPathsLengths.ContainsKey(currRound)) {
                if (currSpawnIndex < roundPathsLengths[currRound].Max()) {
                    if (subTimer <= 0) {
                        foreach (KeyValuePair<int, List<string>> subround in wave[currRound]) {
                            if (currSpawnIndex < subround.Value.Count) {
                                int pathNumber = subround.Key;
                                string unit = subround.Value[currSpawnIndex];
                                SpawnEnemy(unit, pathNumber);
                            }
                            // KeyValuePair equality compares the path number and the list
                            // reference, so this matches the last queue, advancing the index once
                            // per tick.
                            if (subround.Equals(wave[currRound].Last())) {
                                subTimer = timerValue;
                                currSpawnIndex++;
                            }
                        }
                    } else {
                        subTimer-=Time.fixedDeltaTime;
                    }
                } else {
                    subTimer = timerValue;
                    currRound++;
                    currSpawnIndex=0;
                }
            } else {
                subTimer = timerValue;
                currRound++;
                currSpawnIndex=0;
            }
        } else {
            // All rounds done: stop spawning and offer the next-wave control unless this was the
            // last wave.
            spawning=false;
            pathShower.HideMarkers();
            if (currWave < numberOfWaves - 1) {
                GUIManager.GUIMain.NewWaveUp();
            }
        }
    }

    /// <summary>
    /// The unit name must match both a prefab under Resources/TotalUnits and a key of unitStats;
    /// the counters change before instantiation.
    /// </summary>
    void SpawnEnemy(string unit, int path) {
        mainMapController.totalEnemies++;
        stillToBeSpawned--;
        stillOnThePath++;

        GameObject instantiatedUnit;
        BaseEnemy newEnemy;

        GameObject searchedUnit = (GameObject) Resources.Load("TotalUnits/"+unit);
        instantiatedUnit = Instantiate(searchedUnit, paths[path].spawnPoint , Quaternion.identity);
        // GetComponentInChildren searches the instantiated object and its children, so BaseEnemy
        // may sit on a child.
        newEnemy = instantiatedUnit.GetComponentInChildren<BaseEnemy>();
        newEnemy.InitEnemy(path, unitStats[unit]);
    }

    void FixedUpdate() {
        // Nothing runs while paused, so the countdown, spawn timers and victory check all freeze.
        if (!mainMapController.isPaused) {
            if (mainMapController.mapStarted && !spawning && !mainMapController.mapEnded) {
                waveTimer-=Time.fixedDeltaTime;
                // This simplifies to waveTimer times bonusToSkipWaves, truncated: 12.5 s left with
                // a bonus of 2 gives 25 gold.
                goldEarned = (int) ((timeBetweenWaves - (timeBetweenWaves-waveTimer)) * bonusToSkipWaves);
            }

            // A new wave starts only after the countdown expires, the path display is finished and
            // a further wave exists.
            if (mainMapController.mapStarted && !spawning && waveTimer <= 0 && mainMapController.enemiesController.pathShower.allFinished && !mainMapController.mapEnded && currWave < numberOfWaves - 1) {
                PrepareNextWave();
                GUIManager.GUIMain.NewWaveDown();
                spawning=true;
            }

            // Spawning also waits for the path display, so units appear only after their paths are
            // shown.
            if (spawning && pathShower.allFinished && !mainMapController.mapEnded) {
                SpawnEnemies();
                resetSpeed = true;
            }

            if (mainMapController.mapStarted && !mainMapController.mapEnded) {
                if (stillToBeSpawned > 0 || stillOnThePath > 0) {
                    mainMapController.ResourcesUpdate();
                }

                // Speed returns to 1 once each time the map empties, because only spawning steps
                // set resetSpeed again.
                if (stillToBeSpawned == 0 && stillOnThePath == 0 && resetSpeed) {
                    GUIManager.GUIMain.speedPanel.ChangeSpeed(1);
                    resetSpeed = false;
                }
                // Victory on the last wave once both counters are zero; mapEnded stops this from
                // firing twice.
                if (currWave == numberOfWaves - 1 && !mainMapController.mapEnded && stillToBeSpawned == 0 && stillOnThePath == 0) {
                    mainMapController.mapEnded = true;
                    GUIManager.GUIMain.NewWaveDown();
                    mainMapController.Pause();
                    GUIManager.GUIMain.victoryPanel.Victory();
                }
            }
        }
    }

    public void resetWavesTimer() {
        waveTimer = timeBetweenWaves;
    }

    public void SkipWaitingTime() {
        // Credits the same waveTimer times bonus amount shown during the countdown; waveTimer
        // itself is not changed here.
        goldEarned = (int) ((timeBetweenWaves - (timeBetweenWaves-waveTimer)) * bonusToSkipWaves);
        mainMapController.gold += goldEarned;
    }

    /// <summary>
    /// Kills are counted per unit name; experience, kill total and gold go to the map.
    /// </summary>
    public void addKill(string name, int exp, int gold) {
        if (killedUnits.ContainsKey(name)) {
            killedUnits[name]++;
        } else {
            killedUnits.Add(name, 1);
        }

        mainMapController.experience += exp;
        mainMapController.totalKills++;
        mainMapController.gold+=gold;
    }

    /// <summary>
    /// Directions 0 to 3 are up, left, down and right. An entrance facing one way uses the same
    /// prefab as an exit facing the opposite way, for example an up entrance and a down exit both
    /// use tunnel00. Other direction values create nothing.
    /// </summary>
    public void buildTunnelAccess(Vector3 position, int direction, bool entrance) {
        switch (direction) {
            case 0://Up
                GameObject newTnl;
                if (entrance) {
                    newTnl = Instantiate (tunnel00, position, Quaternion.identity);
                } else {
                    newTnl = Instantiate (tunnel02, position, Quaternion.identity);
                }
                break;
            case 1://Left
                if (entrance) {
                    newTnl = Instantiate (tunnel01, position, Quaternion.identity);
                } else {
                    newTnl = Instantiate (tunnel03, position, Quaternion.identity);
                }
                break;
            case 2://Down
                if (entrance) {
                    newTnl = Instantiate (tunnel02, position, Quaternion.identity);
                } else {
                    newTnl = Instantiate (tunnel00, position, Quaternion.identity);
                }
                break;
            case 3://Right
                if (entrance) {
                    newTnl = Instantiate (tunnel03, position, Quaternion.identity);
                } else {
                    newTnl = Instantiate (tunnel01, position, Quaternion.identity);
                }
                break;

        }
    }

    public bool WorkingCheck(int path) {
        // A path counts as worked on while workingSappers holds its key.
        return (workingSappers.ContainsKey(path));
    }

    public void AddSapperToPath(int path, GameObject sapper) {
        // Throws for paths without a sapper list, meaning any type other than blow, tunnel or
        // forest.
        sappersOnPaths[path].Add(sapper);
    }

    /// <summary>
    /// Destroyed GameObjects compare equal to null in Unity, so sappers already removed are
    /// skipped, and null is returned when none remain.
    /// </summary>
    public GameObject firstSapperInPath(int path) {
        if (sappersOnPaths[path].Count > 0) {
            foreach(GameObject sapper in sappersOnPaths[path]) {
                if (sapper != null) {
                    return (sapper);
                }
            }
        }
        return (null);
    }

    /// <summary>
    /// Splitting on both '\r' and '\n' turns each CRLF into an empty entry, which the length check
    /// skips; lines starting with '#' are comments. The result is always true.
    /// </summary>
    bool LoadUnits(string fileName) {
        string[] lines;
        TextAsset unitsFile = (TextAsset) Resources.Load("Units/"+fileName, typeof(TextAsset));
        lines = unitsFile.text.Split ("\r\n".ToCharArray());
        foreach (string line in lines) {
            if (line.Length > 0 && line[0] != '#') {
                ReadUnitsStats(line);
            }
        }
        return (true);
    }

    /// <summary>
    /// Expects nine comma-separated fields: a name, then a float, an int, three floats, two ints
    /// and one character. Fewer fields throw, and a repeated name throws on Add. Floats use the
    /// invariant culture, so they need a '.' decimal point.
    /// </summary>
    void ReadUnitsStats(string line) {
        string[] values = line.Split(','); //For now separator is only set to ,
        if (values.Length > 0) {
            Unit newUnit = new Unit(values[0], float.Parse(values[1], CultureInfo.InvariantCulture), int.Parse(values[2]), float.Parse(values[3], CultureInfo.InvariantCulture), float.Parse(values[4], CultureInfo.InvariantCulture), float.Parse(values[5], CultureInfo.InvariantCulture), int.Parse(values[6]), int.Parse(values[7]), char.Parse(values[8]));
            unitStats.Add(values[0], newUnit);
        }
    }
}
