/*
 * Builds the current map's pool of hireable heroes when the scene starts. Awake reads the
 * difficulty from MapManager and loads all hero templates from a text resource into mapHeroes. It
 * then sets how many picks to try and how likely each is to succeed. Finally it draws random
 * templates, turns each into a Hero with a cost scaled by difficulty, and adds it to MapManager's
 * availableMapHeroes. MapManager must already hold its difficulty and availableMapHeroes when this
 * Awake runs.
 */
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

public class HeroManager : MonoBehaviour {

    public Dictionary<int, MapHero> mapHeroes;
    private MapManager mainMapController;
    private int mapLevel;
    private int diffLevel;

    /// <summary>
    /// Chance out of 100 that one pick yields a hero, and the number of picks tried; both are set
    /// in Awake from the difficulty.
    /// </summary>
    public int probabilityHero;
    public int maxHeroesNumber;

    private int numberMapHeroes;

	void Awake () {
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
        mapHeroes = new Dictionary<int, MapHero>();
        mapLevel = mainMapController.mapLevel;
        diffLevel = mainMapController.getDifficultLevel();
        LoadMapHeroes("MapHeroes");
        // Difficulty 1 gives the most heroes and 3 the fewest; any value outside 0–3 leaves both
        // fields at their serialized values.
        switch (diffLevel) {
            case 0:
                probabilityHero = 60;
                maxHeroesNumber = 4;
                break;
            case 1:
                probabilityHero = 95;
                maxHeroesNumber = 5;
                break;
            case 2:
                probabilityHero = 30;
                maxHeroesNumber = 2;
                break;
            case 3:
                probabilityHero = 20;
                maxHeroesNumber = 1;
                break;
        }
        BuildAvailableHeroes();
    }

    public void BuildAvailableHeroes()
    {
        numberMapHeroes = mapHeroes.Count;
        List<int> indexList = new List<int>();
        // Each of the maxHeroesNumber picks is an independent roll, so the pool can end up with
        // anywhere from none to that many heroes.
        for (int i = 0; i < maxHeroesNumber; i++)
        {
            // The float draw is truncated to 0–100, and the pick passes on anything up to
            // probabilityHero; with 60, the values 0 through 60 pass.
            int probt = (int)Random.Range(0f, 100f);
            if (probt <= probabilityHero)
            {
                // The index doubles as a heroId key into mapHeroes, so template ids need to run
                // from 0 up to the template count minus one.
                int index = (int)Random.Range(0, (float)numberMapHeroes);
                bool goIn;
                if (indexList.Contains(index))
                {
                    goIn = true;
                }
                else
                {
                    goIn = false;
                }
                // Redraws until the index is new, so no template is picked twice; this needs more
                // templates than picks already made, or the loop never stops.
                while (goIn)
                {
                    index = (int)Random.Range(0, (float)numberMapHeroes);
                    if (indexList.Contains(index))
                    {
                        goIn = true;
                    }
                    else
                    {
                        goIn = false;
                    }
                }

                indexList.Add(index);

                Hero newHero = new Hero();

                newHero.InitHero(mapHeroes[index]);

                // randMod is 0, so each difficulty applies a fixed multiplier.
                float randMod = 0;
 
                int temp = newHero.hiringCost;
                // Costs are multiplied by 0.75, 1, 1.5 and 2 for difficulties 0 to 3, then
                // truncated to an int. Example: 133 at difficulty 0 gives 99.75, stored as 99. Any
                // other difficulty keeps the template cost.
                switch (diffLevel)
                {
                    case 0:
                        temp = (int)(temp*(0.75f + randMod));
                        newHero.hiringCost = temp;
                        break;
                    case 1:
                        temp = (int)(temp * (1 + randMod));
                        newHero.hiringCost = temp;
                        break;
                    case 2:
                        temp = (int)(temp * (1.5f + randMod));
                        newHero.hiringCost = temp;
                        break;
                    case 3:
                        temp = (int)(temp * (2f + randMod));
                        newHero.hiringCost = temp;
                        break;
                }

                mainMapController.availableMapHeroes.Add(newHero.heroId, newHero);
            }
        }
    }

    /// <summary>
    /// Lines starting with '%' are comments. A block runs from '{' to '}', and its lines in order
    /// are: stats, bonuses, compatibility, description. Any line after the fourth is ignored. Empty
    /// lines, such as the one after a final newline, are skipped. Decimals are read with a point
    /// whatever the system's locale.
    /// </summary>
    private bool LoadMapHeroes(string fileName)
    {
        string[] mapHeroLines;

        bool goIn = false;

        bool createHero = false;

        MapHero curMapHero = new MapHero();

        string[] attr;

        // Tracks which line of the current block comes next: 0 stats, 1 bonuses, 2 compatibility,
        // 3 description; '}' resets it.
        int count = 0;

        TextAsset fileData = (TextAsset)Resources.Load("Heroes/" + fileName, typeof(TextAsset));
        mapHeroLines = fileData.text.Split("\n"[0]);
        foreach (string line in mapHeroLines)
        {
            if (line.Length > 0 && line[0] != '%')
            {
                // Outside a block, any line other than a '{' line is ignored.
                if (!goIn)
                {
                    if (line[0] == '{')
                    {
                        goIn = true;
                        curMapHero = new MapHero();
                    }
                }
                else if(line[0] == '}')
                {
                    goIn = false;
                    count = 0;
                    // Dictionary.Add throws if two blocks share an id.
                    mapHeroes.Add(curMapHero.heroId, curMapHero);
                }
                else
                {
                    switch (count)
                    {
                        case 0:
                            attr = line.Split('|');
                            // Takes fourteen '|'-separated fields in order: id, name, profession,
                            // race, minimum map level, minimum tower level and picture file. Then
                            // come the damage, range and fire-rate mods, each followed by its
                            // per-level bonus, and finally the hiring cost.
                            curMapHero.initLineZero(int.Parse(attr[0]), attr[1], attr[2], attr[3], int.Parse(attr[4]), int.Parse(attr[5]), attr[6], float.Parse(attr[7], CultureInfo.InvariantCulture), float.Parse(attr[8], CultureInfo.InvariantCulture), float.Parse(attr[9], CultureInfo.InvariantCulture), float.Parse(attr[10], CultureInfo.InvariantCulture), float.Parse(attr[11], CultureInfo.InvariantCulture), float.Parse(attr[12], CultureInfo.InvariantCulture), int.Parse(attr[13]));
                            break;
                        case 1:
                            attr = line.Split('|');
                            // Field 12 lists abilities separated by '-', and each must be exactly
                            // one character or char.Parse throws. Example: "a-b" gives ['a', 'b'].
                            string[] convAbilities = attr[12].Split('-');
                            List<char> abilities = new List<char>();
                            foreach (string convAb in convAbilities) {
                                abilities.Add(char.Parse(convAb));
                            }
                            curMapHero.initLineOne(float.Parse(attr[0], CultureInfo.InvariantCulture), float.Parse(attr[1], CultureInfo.InvariantCulture), char.Parse(attr[2]), float.Parse(attr[3], CultureInfo.InvariantCulture), float.Parse(attr[4], CultureInfo.InvariantCulture), float.Parse(attr[5], CultureInfo.InvariantCulture), float.Parse(attr[6], CultureInfo.InvariantCulture), float.Parse(attr[7], CultureInfo.InvariantCulture), float.Parse(attr[8], CultureInfo.InvariantCulture), float.Parse(attr[9], CultureInfo.InvariantCulture), float.Parse(attr[10], CultureInfo.InvariantCulture), int.Parse(attr[11]), abilities);
                            break;
                        case 2:
                            attr = line.Split('|');
                            // The first field selects the form: "0" for all towers, "*" for
                            // categories, "&" for specific towers. The remaining fields become the
                            // list, and any other marker leaves all three compatibility fields
                            // unset.
                            if (attr[0] == "0")
                            {
                                curMapHero.initLineTwo();
                            }
                            if (attr[0] == "*")
                            {
                                List<string> ll = new List<string>();
                                for (int i = 1; i < attr.Length; i++)
                                {
                                    ll.Add(attr[i]);
                                }
                                curMapHero.initLineTwo(ll, 0);
                            }
                            if (attr[0] == "&")
                            {
                                List<string> ll = new List<string>();
                                for (int i = 1; i < attr.Length; i++)
                                {
                                    ll.Add(attr[i]);
                                }
                                curMapHero.initLineTwo(ll);
                            }

                            break;
                        case 3:
                            // The description is the whole raw line, '|' included.
                            curMapHero.initLineThree(line);
                            break;
                    }
                    count++;
                }
            }
        }
        return true;
    }
}
