/*
 * Builds the enemy schedule for each wave of the current scene from a text resource named after
 * the scene, in a pseudo-random mode (0) or a fixed mode (any other value). InitWaves sets
 * difficulty values, resets the path lists and parses the file through LoadWaves into
 * TotalPseudoWave or TotalFixedWave objects. A fixed wave expands its counts into name lists at
 * once; a pseudo-random wave does so, adding random rolls, when its P line is read. InitPathsData
 * must then fill the path lists, and unitStats must be set, before ElaborateSubRounds turns a wave
 * into sorted (sub-round, path) and enemy-name pairs, moving enemies off closed or unsuitable
 * paths.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WavesTotalManager : MonoBehaviour {

    /// <summary>
    /// Only the list for the mode given to InitWaves is created, so NumberOfWaves and
    /// ElaborateSubRounds must be called with that same mode.
    /// </summary>
    private List<TotalPseudoWave> pseudoWaves;
    private List<TotalFixedWave> fixedWaves;
    public int timeBetweenWaves = 90;
    public float bonusToSkipWaves = 1f;

    /// <summary>
    /// openingRounds, openPaths and pathTypes are parallel lists indexed by path number, the same
    /// number that appears as the path in a block key.
    /// </summary>
    public List<int> openingRounds;
    public List<bool> openPaths;
    public List<int> pathTypes;
    /// <summary>
    /// Looked up by enemy name for its type letter; every name in a wave must be a key, or
    /// ElaborateSubRounds throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, Unit> unitStats;

    /// <summary>
    /// Counts F lines in pseudo-random mode: an F line fills the wave at this index and then
    /// advances it, and a P line works on the wave at waveIndex - 1.
    /// </summary>
    private int waveIndex = 0;
    /// <summary>
    /// Holds the sub-round count of the last W or fixed line parsed; each wave object keeps its own
    /// copy.
    /// </summary>
    private int subRounds = 0;
    /// <summary>
    /// Filled as ElaborateSubRounds runs; Add throws if the same wave is elaborated twice before
    /// InitWaves makes a new dictionary.
    /// </summary>
    public Dictionary<int, int> roundsPerWaves;
    
    /// <summary>
    /// Added to every cumulative threshold in generateRandomEnemy; for example +10 lets rolls up to
    /// 40 pick an entry with threshold 30, so earlier entries come up more often.
    /// </summary>
    private int modProb = 0;
    private string fileName;

	void Start () {


    }


    public void InitWaves( int diffLevel , int waveMode )
    {
        roundsPerWaves = new Dictionary<int, int>();

        // Mode 0 reads the "_PR_newWavesSystem" file and sets modProb; other modes read
        // "_newWavesSystem" and leave modProb unchanged, as fixed waves roll nothing.
        if (waveMode == 0)
        {
            fileName = Application.loadedLevelName + "_PR_newWavesSystem";
            pseudoWaves = new List<TotalPseudoWave>();
            // A diffLevel outside 0 to 3 matches no case and keeps the previous modProb,
            // timeBetweenWaves and bonusToSkipWaves.
            switch (diffLevel)
            {
                case 0:
                    modProb = 10;
                    timeBetweenWaves = 120;
                    bonusToSkipWaves = 0.5f;
                    break;
                case 1:
                    modProb = 0;
                    timeBetweenWaves = 90;
                    bonusToSkipWaves = 0.85f;
                    break;
                case 2:
                    modProb = -10;
                    timeBetweenWaves = 60;
                    bonusToSkipWaves = 1.5f;
                    break;
                case 3:
                    modProb = -20;
                    timeBetweenWaves = 30;
                    bonusToSkipWaves = 2f;
                    break;
            }
        }
        else
        {
            fileName = Application.loadedLevelName + "_newWavesSystem";
            fixedWaves = new List<TotalFixedWave>();

            switch (diffLevel)
            {
                case 0:
                    timeBetweenWaves = 120;
                    bonusToSkipWaves = 0.5f;
                    break;
                case 1:
                    timeBetweenWaves = 90;
                    bonusToSkipWaves = 0.85f;
                    break;
                case 2:
                    timeBetweenWaves = 60;
                    bonusToSkipWaves = 1.5f;
                    break;
                case 3:
                    timeBetweenWaves = 30;
                    bonusToSkipWaves = 2f;
                    break;

            }
        }


        waveIndex = 0;
        // Fresh empty path lists replace earlier ones here, so InitPathsData must be called after
        // InitWaves or its data is lost.
        pathTypes = new List<int>();
        openingRounds = new List<int>();
        openPaths = new List<bool>();

        LoadWaves(fileName, waveMode);

    }


    public int NumberOfWaves(int mode)
    {
        if (mode == 0)
        {
            return pseudoWaves.Count;
        }
        else
        {
            return fixedWaves.Count;
        }
    }

    public List< KeyValuePair< KeyValuePair<int,int>, string > > ElaborateSubRounds( int waveNumber , int mode )
    {
        List<KeyValuePair<KeyValuePair<int, int>, string>> finalizedWave = new List<KeyValuePair<KeyValuePair<int, int>, string>>();
        Dictionary<KeyValuePair<int, int>, List<string>> fixedEnemies;
        int realRoundsNumber = 0;


        if (mode == 0)
        {
            fixedEnemies = pseudoWaves[waveNumber].finalizedWaves;
            roundsPerWaves.Add(waveNumber, pseudoWaves[waveNumber].subRounds);
            realRoundsNumber = pseudoWaves[waveNumber].subRounds;
        }
        else
        {
            fixedEnemies = fixedWaves[waveNumber].roundPathsList;
            roundsPerWaves.Add(waveNumber, fixedWaves[waveNumber].subRounds);
            realRoundsNumber = fixedWaves[waveNumber].subRounds;
        }

        // Each key is (sub-round, path) and its list holds the block's enemy names, already
        // expanded from counts.
        foreach (KeyValuePair<int,int> block in fixedEnemies.Keys)
        {
            int subRound = block.Key;

            // A sub-round past the wave's count moves to the last one; for example key (5, 1) in a
            // wave of 3 sub-rounds becomes sub-round 2.
            if(subRound >= realRoundsNumber)
            {
                subRound = realRoundsNumber - 1;
            }

            int correctPath = block.Value;
            // The block with its clamped sub-round, for the entries that keep their path.
            KeyValuePair<int, int> roundBlock = new KeyValuePair<int, int>(subRound, correctPath);
            


            // Closed path: one replacement is chosen from the first enemy's type, a sapper
            // counting as a grunt, and every non-sapper in the block moves there or is dropped
            // when no path fits; sappers stay on the closed path.
            if (openPaths[correctPath] == false)
            {
                char unitType = unitStats[fixedEnemies[block][0]].type;
                if (unitType == 'S')
                    unitType = 'G';

                int firstPathValid = FirstPathValid(unitType);

                foreach (string enemy in fixedEnemies[block])
                {

                    if(unitStats[enemy].type != 'S')
                    {
                        if(firstPathValid != -1)
                        {
                            KeyValuePair<int, int> temp = new KeyValuePair<int, int>(subRound, firstPathValid);
                            KeyValuePair<KeyValuePair<int, int>, string> temp2 = new KeyValuePair<KeyValuePair<int, int>, string>(temp, enemy);

                            finalizedWave.Add(temp2);
                        }
                        else
                        {
                            Debug.Log("Can't be used this round");
                        }
                        
                    }
                    else
                    {
                        //Si piazza sulla strada corretta (spawning road)
                        KeyValuePair<KeyValuePair<int, int>, string> temp = new KeyValuePair<KeyValuePair<int, int>, string>(roundBlock, enemy);
                        finalizedWave.Add(temp);
                    }
                }
            }
            else
            {
                // Open path: each enemy is placed by its own type, and a type letter not handled
                // below adds nothing to the wave.
                foreach (string enemy in fixedEnemies[block])
                {
                    char unitType = unitStats[enemy].type;


                    switch (unitType)
                    {

                        //Case Sapper
                        case 'S':
                            // A sapper goes to the first closed forest or water path whose opening
                            // round has been reached, or else keeps the block's path.
                            int pathIndex = FindPathForSapper(waveNumber);
                            if (pathIndex != -1)
                            {
                                KeyValuePair<int, int> temp = new KeyValuePair<int, int>(subRound, pathIndex);
                                KeyValuePair<KeyValuePair<int, int>, string> temp2 = new KeyValuePair<KeyValuePair<int, int>, string>(temp, enemy);
                                finalizedWave.Add(temp2);
                            }
                            else
                            {
                                KeyValuePair<KeyValuePair<int, int>, string> temp2 = new KeyValuePair<KeyValuePair<int, int>, string>(roundBlock, enemy);
                                finalizedWave.Add(temp2);
                            }
                            break;

                        //Case Grunt
                        case 'G':
                            KeyValuePair<KeyValuePair<int, int>, string> ret = new KeyValuePair<KeyValuePair<int, int>, string>(roundBlock, enemy);
                            finalizedWave.Add(ret);
                            break;

                        //Case Master
                        case 'M':
                            KeyValuePair<KeyValuePair<int, int>, string> ret1 = new KeyValuePair<KeyValuePair<int, int>, string>(roundBlock, enemy);
                            finalizedWave.Add(ret1);
                            break;


                        //Case Guardian Summoner
                        case 'F':
                            // Types F, W and A keep the block's path only when its type matches
                            // theirs (air, water, amphibious); otherwise they take the first open
                            // path of that type, or are dropped when there is none.
                            KeyValuePair<KeyValuePair<int, int>, string> ret2 = new KeyValuePair<KeyValuePair<int, int>, string>(roundBlock, enemy);
                            if (pathTypes[ret2.Key.Value] == PathsTotalManager.AIR_PATH)
                            {
                                finalizedWave.Add(ret2);
                            }
                            else
                            {
                                int path = FirstPathValid('F');
                                if (path != -1)
                                {
                                    KeyValuePair<int, int> temp = new KeyValuePair<int, int>(subRound, path);
                                    KeyValuePair<KeyValuePair<int, int>, string> temp2 = new KeyValuePair<KeyValuePair<int, int>, string>(temp, enemy);
                                    finalizedWave.Add(temp2);
                                }
                            }                            
                            break;
                        
                        //Case Galadril
                        case 'W':
                            KeyValuePair<KeyValuePair<int, int>, string> ret3 = new KeyValuePair<KeyValuePair<int, int>, string>(roundBlock, enemy);
                            if (pathTypes[ret3.Key.Value] == PathsTotalManager.WATER_PATH)
                            {
                                finalizedWave.Add(ret3);
                            }
                            else
                            {
                                int path = FirstPathValid('W');
                                if (path != -1)
                                {
                                    KeyValuePair<int, int> temp = new KeyValuePair<int, int>(subRound, path);
                                    KeyValuePair<KeyValuePair<int, int>, string> temp2 = new KeyValuePair<KeyValuePair<int, int>, string>(temp, enemy);
                                    finalizedWave.Add(temp2);
                                }
                                
                            }
                            break;

                        //Case Mighty
                        case 'A':
                            KeyValuePair<KeyValuePair<int, int>, string> ret4 = new KeyValuePair<KeyValuePair<int, int>, string>(roundBlock, enemy);
                            if (pathTypes[ret4.Key.Value] == PathsTotalManager.AMPH_PATH)
                            {
                                finalizedWave.Add(ret4);
                            }
                            else
                            {
                                
                                int path = FirstPathValid('A');
                                if (path != -1)
                                {
                                    KeyValuePair<int, int> temp = new KeyValuePair<int, int>(subRound, path);
                                    KeyValuePair<KeyValuePair<int, int>, string> temp2 = new KeyValuePair<KeyValuePair<int, int>, string>(temp, enemy);
                                    finalizedWave.Add(temp2);
                                }
                                
                            }
                            break;


                    }
                }
                
            }
        }

        // OrderBy and ThenBy are stable, so the list runs by sub-round, then path, and enemies
        // sharing a pair keep the order they were added in.
        finalizedWave = finalizedWave.OrderBy(s => s.Key.Key).ThenBy(p => p.Key.Value).ToList();

        return finalizedWave;
    }

    /// <summary>
    /// Scans paths in index order and returns the first open one whose type suits the letter, or
    /// -1; M accepts base paths only, G and S accept base, blow, tunnel or forest, and any other
    /// letter always gives -1.
    /// </summary>
    public int FirstPathValid(char unitType)
    {
        for (int i = 0; i < openPaths.Count; i++)
        {
            if (openPaths[i] == true)
            {
                switch (unitType)
                {
                    //Grunt and Sapper in paths of type : 0-1-2-3
                    case 'G':
                    case 'S':
                        if (pathTypes[i] == PathsTotalManager.BASE_PATH || pathTypes[i] == PathsTotalManager.BLOW_PATH || pathTypes[i] == PathsTotalManager.TUNNEL_PATH || pathTypes[i] == PathsTotalManager.FOREST_PATH)
                        {
                            return i;
                        }
                        break;

                    case 'A':
                        if (pathTypes[i] == PathsTotalManager.AMPH_PATH)
                        {
                            return i;
                        }
                        break;

                    case 'F':
                        if (pathTypes[i] == PathsTotalManager.AIR_PATH)
                        {
                            return i;
                        }
                        break;

                    case 'M':
                        if (pathTypes[i] == PathsTotalManager.BASE_PATH)
                        {
                            return i;
                        }
                        break;

                    case 'W':
                        if (pathTypes[i] == PathsTotalManager.WATER_PATH)
                        {
                            return i;
                        }
                        break;
                }
            }
        }

        Debug.Log("A");
        return -1;
    }

    /// <summary>
    /// Returns the lowest path that is still closed, is forest or water, and has openingRound at
    /// most waveNumber, or -1; for example a path opening in round 3 is skipped for wave 2.
    /// </summary>
    public int FindPathForSapper( int waveNumber )
    {
        for (int i = 0; i < openPaths.Count; i++)
        {
            if (openPaths[i] == false)
            {
                if (pathTypes[i] == PathsTotalManager.FOREST_PATH || pathTypes[i] == PathsTotalManager.WATER_PATH)
                {
                    if (openingRounds[i] <= waveNumber)
                    {
                        return i;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Appends one entry per path to each list, so a path's position in paths becomes the path
    /// number used by block keys.
    /// </summary>
    public void InitPathsData( List<BasePathClass> paths )
    {

        foreach (BasePathClass path in paths)
        {
            openingRounds.Add(path.openingRound);
            pathTypes.Add(path.type);
            openPaths.Add(path.open);
        }
    }

    /// <summary>
    /// Lines beginning with '#' and empty lines, such as one after a trailing newline, are
    /// skipped. In mode 0 the line order matters: a W line must come before its P
    /// and F lines.
    /// </summary>
    private bool LoadWaves(string fileName, int mode)
    {
        string[] files;
        // Resources.Load returns null for a missing file, and reading text on the next line then
        // throws.
        TextAsset asset = (TextAsset)Resources.Load("Maps/" + fileName, typeof(TextAsset));
        // Split on '\r' too, so Windows line endings leave no '\r' at the end of a line; the empty
        // lines this gives are skipped.
        files = asset.text.Split("\r\n".ToCharArray());

        foreach (string line in files)
        {
            if (line.Length > 0 && line[0] != '#') //ignore comments
            {
                // Mode 0 lines start with a type letter and '_': W defines a wave, F its
                // whole-wave odds, P its per-block odds; other prefixes are ignored.
                if (mode == 0)       //Pseudorandom Mode
                {
                    string lineType = line.Split('_')[0];

                    if (lineType == "W")
                    {
                        ReadWave(line.Split('_')[1]);                              //This line is a wave
                    }
                    else if( lineType == "P")
                    {
                        // For each wave the order must be W, then F, then P: P works on the wave
                        // the last F line filled, and its closing RestructurateWave rolls with
                        // those F odds.
                        ReadPseudoProbabilities(line.Split('_')[1]);               //This line is the definition of the probabilities for each block
                    }
                    else if (lineType == "F")
                    {
                        ReadPseudoProbabilitiesWholeWave(line.Split('_')[1]);
                    }
                }
                else
                { //Fixed Mode

                    // In fixed mode every non-comment line is one whole wave with no prefix.
                    ReadFixedWave(line);
                }
            }
        }

        return true;
    }

    private void ReadWave( string line )
    {
        // Format is "subRounds%block;block", each block "sub,path|count+n-name:n-name"; for
        // example "3%0,1|2+1-X:2-Y" gives 3 sub-rounds and block (0,1) with 2 random rolls plus 1
        // X and 2 Y.
        string[] differentBlocks = line.Split('%');
        subRounds = int.Parse(differentBlocks[0]);

        TotalPseudoWave newWave = new TotalPseudoWave( subRounds );
        //Creare una nuova ondata con il numero di SubRounds desiderato
       
        string[] blocks = differentBlocks[1].Split(';');

        foreach (string block in blocks)
        {
            string[] probAndNumEor = block.Split('|');
            string[] numBlockAndPath = probAndNumEor[0].Split(',');

            int blockElement = int.Parse(numBlockAndPath[0]);
            int path = int.Parse(numBlockAndPath[1]);
            KeyValuePair<int, int> theBlock = new KeyValuePair<int, int>(blockElement, path);

            string[] rndAndEnemies = probAndNumEor[1].Split('+');

            int enemiesPerBlock = int.Parse(rndAndEnemies[0]);

            // A repeated block only logs an error here; the fixedEnemies.Add below then throws for
            // the same key.
            if (!newWave.enemiesPerBlock.ContainsKey(theBlock))
            {
                newWave.enemiesPerBlock.Add(theBlock, enemiesPerBlock);
            }
            else
            {
                Debug.LogError("New Block already exists");
            }

            List<KeyValuePair<int, string>> numEnemiesKVPList = new List<KeyValuePair<int, string>>();

            string[] probArray = rndAndEnemies[1].Split(':');
            foreach (string numEnemies in probArray)
            {
                string[] parts = numEnemies.Split('-');
                int number = int.Parse(parts[0]);
                string enemyName = parts[1];
                KeyValuePair<int, string> numAndEnemies = new KeyValuePair<int, string>(number, enemyName);
                numEnemiesKVPList.Add(numAndEnemies);
            }
            

            newWave.fixedEnemies.Add(theBlock, numEnemiesKVPList);
        }

        // The wave has no finalized enemies until a later P line calls RestructurateWave on it.
        pseudoWaves.Add(newWave);
    }

    //FULL PSEUDORANDOM
    //F_M|33
    private void ReadPseudoProbabilitiesWholeWave( string line)
    {
        string[] blocks;
        int index = 0;
        // Each comma-separated entry is "name|threshold", stored as (threshold, name) in file
        // order, the order generateRandomEnemy walks; for example "X|40,Y|100" picks X on rolls up
        // to 40 plus modProb.
        blocks = line.Split(',');
        List<KeyValuePair<int, string>> probAndEnemies = new List<KeyValuePair<int, string>>();
        foreach (string enemyAndProb in blocks)
        {
            string[] temp = enemyAndProb.Split('|');
            KeyValuePair<int, string> kvp = new KeyValuePair<int, string>(int.Parse(temp[1]), temp[0]);
            probAndEnemies.Add(kvp);
        }
        // Throws ArgumentOutOfRangeException when F lines outnumber the W lines read before them.
        pseudoWaves[waveIndex].waveProbs = probAndEnemies;
        waveIndex++;
    }

    private void ReadPseudoProbabilities(string line)
    {
        string[] blocks;
        int index = 0;
        // Blocks are separated by '-', each "sub,path+name|threshold,name|threshold", for example
        // "0,1+X|30,Y|100-1,0+Y|100"; names therefore cannot contain '-'.
        blocks = line.Split('-');
        foreach (string block in blocks)
        {
            List<KeyValuePair<int, string>> probAndEnemies = new List<KeyValuePair<int, string>>();
            string[] blockAndProbs = block.Split('+');
            KeyValuePair<int, int> newBlock = new KeyValuePair<int, int>(int.Parse(blockAndProbs[0].Split(',')[0]), int.Parse(blockAndProbs[0].Split(',')[1]));
            string[] enemiesAndProbs = blockAndProbs[1].Split(',');
            foreach (string enemyAndProb in enemiesAndProbs )
            {
                string[] temp = enemyAndProb.Split('|');
                KeyValuePair<int, string> kvp = new KeyValuePair<int, string>(int.Parse(temp[1]),temp[0]);
                probAndEnemies.Add(kvp);
            }

            // Giving one block odds twice in a line throws; blocks with no entry here roll with
            // the wave's F odds.
            pseudoWaves[waveIndex - 1].probsPerBlock.Add(newBlock, probAndEnemies);
            pseudoWaves[waveIndex - 1].generateRandomEnemy(newBlock, modProb);
        }

        // Rolls every block and clears the wave's working tables, so a second P line for the same
        // wave throws when it looks up the cleared enemiesPerBlock.
        pseudoWaves[waveIndex - 1].RestructurateWave( modProb );
    }

    private void ReadFixedWave( string line )
    {
        // Same "subRounds%block;block" shape as W lines, but each block is
        // "sub,path|n-name,n-name" with no random part; for example "2%0,0|3-X,1-Y" gives block
        // (0,0) the names X, X, X, Y.
        string[] differentBlocks = line.Split('%');
        subRounds = int.Parse(differentBlocks[0]);

        
        string[] blocks = differentBlocks[1].Split(';');
        TotalFixedWave newWave = new TotalFixedWave(subRounds);

        foreach (string block in blocks)
        {
            string[] probAndNumEor = block.Split('|');
            int blockElement = int.Parse(probAndNumEor[0].Split(',')[0]);
            int path = int.Parse(probAndNumEor[0].Split(',')[1]);
            KeyValuePair<int, int> theBlock = new KeyValuePair<int, int>(blockElement, path);
            
            List<KeyValuePair<int, string>> blockEnemies = new List<KeyValuePair<int, string>>();

            string[] enemiesAndNumber = probAndNumEor[1].Split(',');
            foreach (string numEnemies in enemiesAndNumber)
            {
                int number = int.Parse(numEnemies.Split('-')[0]);
                string enemy = numEnemies.Split('-')[1];

                KeyValuePair<int, string> numAndEnem = new KeyValuePair<int, string>(number, enemy);
                blockEnemies.Add(numAndEnem);
            }

            // A repeated block key in one line throws here.
            newWave.enemiesForBlocks.Add(theBlock, blockEnemies);
        }

        // Expands counts into name lists before the wave is stored, so roundPathsList is ready for
        // ElaborateSubRounds.
        newWave.RestructurateData();
        fixedWaves.Add(newWave);

    }
}


/// <summary>
/// Holds one pseudo-random wave: parsed counts and odds per (sub-round, path) block, then, after
/// RestructurateWave, finalizedWaves with each block's enemy names.
/// </summary>
public class TotalPseudoWave
{
    public int subRounds;

    public List<KeyValuePair<int, string>> waveProbs;
    /// <summary>
    /// Number of random rolls each block gets.
    /// </summary>
    public Dictionary<KeyValuePair<int, int>, int> enemiesPerBlock;
    public Dictionary<KeyValuePair<int, int>, List<KeyValuePair<int, string>>> probsPerBlock;
    /// <summary>
    /// Fixed (count, name) entries per block, appended after the random rolls.
    /// </summary>
    public Dictionary<KeyValuePair<int, int>, List<KeyValuePair<int, string>>> fixedEnemies;

    public Dictionary<KeyValuePair<int, int>, List<string>> finalizedWaves;

    public TotalPseudoWave( int sR )
    {
        subRounds = sR;
        enemiesPerBlock = new Dictionary<KeyValuePair<int, int>, int>();
        probsPerBlock = new Dictionary<KeyValuePair<int, int>, List<KeyValuePair<int, string>>>();
        fixedEnemies = new Dictionary<KeyValuePair<int, int>, List<KeyValuePair<int, string>>>();
        waveProbs = new List<KeyValuePair<int, string>>();

        finalizedWaves = new Dictionary<KeyValuePair<int, int>, List<string>>();
    }

    /// <summary>
    /// Must run once, after all odds are set: each block gets its random names first, then its
    /// fixed names, and the working tables are cleared, after which generateRandomEnemy can no
    /// longer find any block.
    /// </summary>
    public void RestructurateWave(int modProb)
    {
        foreach (KeyValuePair<int,int> block in enemiesPerBlock.Keys)
        {
            List<string> enemies = new List<string>();
            KeyValuePair<int, int> theBlock = block;
            int periodicEnemies = enemiesPerBlock[theBlock];

            for (int i = 0; i < periodicEnemies; i++)
            {
                string rndEnemy = generateRandomEnemy(theBlock, modProb);
                if( rndEnemy == null)
                {
                    Debug.Log(rndEnemy);
                }
                enemies.Add(rndEnemy);
            }

            foreach (KeyValuePair<int, string> blockEnemies in fixedEnemies[theBlock])
            {
                int occurrences = blockEnemies.Key;
                for (int i = 0; i < occurrences; i++)
                {
                    string enemy = blockEnemies.Value;
                    enemies.Add(enemy);
                }
            }

            finalizedWaves.Add(theBlock, enemies);
        }

        enemiesPerBlock.Clear();
        probsPerBlock.Clear();
        fixedEnemies.Clear();
        waveProbs.Clear();
    }

    /// <summary>
    /// Thresholds are cumulative and checked in order against a roll from 0 to 99. For example,
    /// with modProb -10 and the list A|30,B|100, a roll of 25 gives B because 25 &gt; 30-10. Block
    /// odds override the wave odds. If no threshold matches, the last entry of the list checked is
    /// used.
    /// </summary>
    public string generateRandomEnemy( KeyValuePair<int,int> block, int modProb )
    {

        // Unity's integer Random.Range excludes its upper bound, so the roll is 0 to 99.
        int rndNumber = Random.Range(0, 100);

        // A block not in enemiesPerBlock throws KeyNotFoundException here.
        int totalNumber = enemiesPerBlock[block];
        int checkingIndex = 0;


        // Every path through the body returns, so it runs at most once; null comes back only when
        // the block's count is 0 or less.
        while (checkingIndex < totalNumber)
        {
            if (probsPerBlock.ContainsKey(block))
            {
                foreach (KeyValuePair<int, string> kvp in probsPerBlock[block])
                {
                    if( rndNumber <= kvp.Key + modProb)
                    {
                        return kvp.Value;
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<int, string> kvp in waveProbs)
                {
                    if (rndNumber <= kvp.Key + modProb)
                    {
                        return kvp.Value;
                    }
                }
            }


            // For example thresholds A|30,B|100 with modProb -20 top out at 80, so a roll of 90
            // falls through to B.
            return (probsPerBlock.ContainsKey(block) ? probsPerBlock[block] : waveProbs).Last().Value;
        }


        return null;
    }

    /// <summary>
    /// Before RestructurateWave, finalizedWaves is empty and only the sub-round count is logged.
    /// </summary>
    public void DebugWave()
    {
        Debug.Log("Wave : ");
        Debug.Log("Subrounds : " + subRounds);
        foreach (KeyValuePair<int, int> blockKeys in finalizedWaves.Keys)
        {
            Debug.Log(blockKeys);
            foreach (string enemy in finalizedWaves[blockKeys])
            {
                Debug.Log(enemy);
            }
        }
    }
}

/// <summary>
/// Holds one fixed wave: parsed (count, name) entries per block, which RestructurateData turns into
/// roundPathsList of repeated names.
/// </summary>
public class TotalFixedWave
{
    public int subRounds;
    public Dictionary<KeyValuePair<int, int>, List<KeyValuePair<int, string>>> enemiesForBlocks;
    /// <summary>
    /// Null until RestructurateData runs.
    /// </summary>
    public Dictionary<KeyValuePair<int, int>, List<string>> roundPathsList;

    public TotalFixedWave(int sR)
    {
        subRounds = sR;
        enemiesForBlocks = new Dictionary<KeyValuePair<int, int>, List<KeyValuePair<int, string>>>();
    }

    public void RestructurateData()
    {
        roundPathsList = new Dictionary<KeyValuePair<int, int>, List<string>>();

        foreach (KeyValuePair<KeyValuePair<int, int>, List<KeyValuePair<int, string>>> blockKey in enemiesForBlocks)
        {
            KeyValuePair<int, int> newBlock = blockKey.Key;
            List<string> enemyList = new List<string>();
            foreach (KeyValuePair<int, string> enemyApp in blockKey.Value)
            {
                for (int i = 0; i < enemyApp.Key; i++)
                {
                    enemyList.Add(enemyApp.Value);
                }
            }

            roundPathsList.Add(newBlock, enemyList);
        }

        // Clearing the parsed entries means a second call builds an empty roundPathsList.
        enemiesForBlocks.Clear();
    }

    public void DebugWave()
    {
        foreach (KeyValuePair<KeyValuePair<int, int>, List<string>> blockKeys in roundPathsList)
        {
            // Logs each block as "sub,path : " followed by one line per enemy name.
            Debug.Log(blockKeys.Key.Key + "," + blockKeys.Key.Value + " : ");

            foreach (string enemy in blockKeys.Value)
            {
                Debug.Log(enemy);
            }
        }
    }


}
