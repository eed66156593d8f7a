/*
 * Holds one hero template as read from the heroes file, before any hiring. LoadMapHeroes fills it
 * in four calls matching a block's four lines. initLineZero sets identity and tower mods,
 * initLineOne sets bonuses, reductions and abilities, one of the initLineTwo overloads sets tower
 * compatibility, and initLineThree sets the description. Hero.InitHero later copies these fields
 * into a hireable hero.
 */
using System.Collections.Generic;

using UnityEngine;

public class MapHero {

    public int heroId;
    public string heroName;
    public string profession;
    public string race;
    public int hiringCost;

    public bool allTowersCompatible;
    public List<string> categoriesOfTowersCompatible;
    public List<string> specificTowersCompatible;

    public int minMapLevel;

    public int towerMinLevel;
    public char minTowerType;

    public string pictureFile;
    public string heroDescription;

    //X recebe no máximo 2*X de cada bonus.
    public float damageMod; //Totalmente opcional, por enquanto apenas Flint e Archemage tem mod melhores.
    public float damageModBonusWithLevels;
    public float rangeMod; //Mesma coisa, apenas Archemage e Robin tem mod melhor.
    public float rangeModBonusWithLevels;
    public float fireRateMod; //Mesma coisa, apenas Robin e Archemage tem mod melhores.
    public float fireRateModBonusWithLevels;

    public float damageBonus;
    public float damageBonusWithLevels;

    public float goldReduction;
    public float goldReductionBonusWithLevels;

    public float woodReduction;
    public float woodReductionBonusWithLevels;

    public float stoneReduction;
    public float stoneReductionBonusWithLevels;

    public float ironReduction;
    public float ironReductionBonusWithLevels;

    public int wavesBetweenMovingFromTower;
    /// <summary>
    /// Ability codes, one char each, parsed from a '-' separated field.
    /// </summary>
    public List<char> conferredAbilities;

    public void initLineZero(int id, string name, string profession, string race, int minMapLvl, int minTwrLvl, string filename, float dmgMod, float dmgModLvl, float rangeMod, float rangeModLvl, float rateMod, float rateModLvl, int hiringCost)
    {
        heroId = id;
        heroName = name;
        this.profession = profession;
        this.race = race;
        minMapLevel = minMapLvl;
        towerMinLevel = minTwrLvl;
        pictureFile = filename;
        damageMod = dmgMod;
        damageModBonusWithLevels = dmgModLvl;
        this.rangeMod = rangeMod;
        rangeModBonusWithLevels = rangeModLvl;
        fireRateMod = rateMod;
        fireRateModBonusWithLevels = rateModLvl;
        this.hiringCost = hiringCost;
    }

    /// <summary>
    /// turnsToMove is stored as wavesBetweenMovingFromTower.
    /// </summary>
    public void initLineOne(float dBonus, float dBonusLvl, char minTowerType, float goldR, float goldRLvl, float woodR, float woodRLvl, float stoneR, float stoneRLvl, float ironR, float ironRLvl, int turnsToMove, List<char> abConf)
    {
        damageBonus = dBonus;
        damageBonusWithLevels = dBonusLvl;
        this.minTowerType = minTowerType;
        goldReduction = goldR;
        goldReductionBonusWithLevels = goldRLvl;
        woodReduction = woodR;
        woodReductionBonusWithLevels = woodRLvl;
        stoneReduction = stoneR;
        stoneReductionBonusWithLevels = stoneRLvl;
        ironReduction = ironR;
        ironReductionBonusWithLevels = ironRLvl;
        wavesBetweenMovingFromTower = turnsToMove;
        conferredAbilities = abConf;
    }

    /// <summary>
    /// The three overloads record the three compatibility forms, and each sets only its own field.
    /// </summary>
    public void initLineTwo()
    {
        allTowersCompatible = true;
    }

    /// <summary>
    /// The extra int is what tells this overload apart from the specific-towers one, which takes
    /// the same list type.
    /// </summary>
    public void initLineTwo(List<string> categories, int i)
    {
        categoriesOfTowersCompatible = categories;
    }

    public void initLineTwo(List<string> specificTowers)
    {
        specificTowersCompatible = specificTowers;
    }

    public void initLineThree(string text)
    {
        heroDescription = text;
    }

    /// <summary>
    /// Writes name, id, profession and race to the Unity console as four separate log lines.
    /// </summary>
    public void DebugHero()
    {
        Debug.Log(heroName);
        Debug.Log(heroId);
        Debug.Log(profession);
        Debug.Log(race);
    }
}
