/*
 * Holds one hired hero's state: identity, tower compatibility, and stat modifiers that grow with
 * level. InitHero copies a MapHero template into a fresh level-1 hero with zero experience.
 * CheckLevel later turns accumulated experience into a LevelUp, which raises the modifiers and
 * pushes the new values to ownerTower, so ownerTower must be set before any level-up.
 */
using System.Collections.Generic;

using UnityEngine;

public class Hero {

    public bool loadedInTower;

    public int heroId;
    public string heroName;
    public string profession;
    public string race;

    public int heroExperience;
    public int heroLevel;

    public HeroItem weaponItem;
    public HeroItem armorItem;
    public HeroItem miscItem;

    public int hiringCost;

    public int heroType; //1 = Movel, 2 = Fixo pré definido, 3 = Fixo, 4 = Terrestre, 5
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
    /// <summary>
    /// LevelUp adds this to damageMod each level; the other per-level fields work the same way,
    /// except that the reduction bonuses are subtracted.
    /// </summary>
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

    public int roundOfLoading;

    //Q: Rodada em que foi fundeado? A: Round of loading
    //Nem todos são paralisia, mas todos são statusEffects do esquema do MagicFire
    public List<char> conferredAbilities;

    public TowerManager ownerTower;

    public void InitHero(MapHero newHero)
    {
        heroId = newHero.heroId;
        heroName = newHero.heroName;
        profession = newHero.profession;
        race = newHero.race;

        // Level and experience are not part of the template; every hero starts at level 1 with
        // none.
        heroExperience = 0;
        heroLevel = 1;

        heroType = 1;

        hiringCost = newHero.hiringCost;

        minMapLevel = newHero.minMapLevel;
        towerMinLevel = newHero.towerMinLevel;
        minTowerType = newHero.minTowerType;

        pictureFile = newHero.pictureFile;

        heroDescription = newHero.heroDescription;

        // Only one compatibility form is taken, with all-towers first, then categories, then
        // specific towers; the lists are the template's own list objects, assigned by reference.
        if (newHero.allTowersCompatible)
        {
            allTowersCompatible = true;
        }
        else if(newHero.categoriesOfTowersCompatible != null)
        {
            categoriesOfTowersCompatible = newHero.categoriesOfTowersCompatible;
        }
        else if(newHero.specificTowersCompatible != null)
        {
            specificTowersCompatible = newHero.specificTowersCompatible;
        }

        damageMod = newHero.damageMod;
        damageModBonusWithLevels = newHero.damageModBonusWithLevels;
        rangeMod = newHero.rangeMod;
        rangeModBonusWithLevels = newHero.rangeModBonusWithLevels;
        fireRateMod = newHero.fireRateMod;
        fireRateModBonusWithLevels = newHero.fireRateModBonusWithLevels;


        damageBonus = newHero.damageBonus;
        damageBonusWithLevels = newHero.damageBonusWithLevels;

        goldReduction = newHero.goldReduction;
        goldReductionBonusWithLevels = newHero.goldReductionBonusWithLevels;

        woodReduction = newHero.woodReduction;
        woodReductionBonusWithLevels = newHero.woodReductionBonusWithLevels;

        stoneReduction = newHero.stoneReduction;
        stoneReductionBonusWithLevels = newHero.stoneReductionBonusWithLevels;


        ironReduction = newHero.ironReduction;
        ironReductionBonusWithLevels = newHero.ironReductionBonusWithLevels;

        wavesBetweenMovingFromTower = newHero.wavesBetweenMovingFromTower;

        conferredAbilities = newHero.conferredAbilities;
    }

    public void CheckLevel()
    {
        // Levels up at most once per call, and never past level 10; the threshold is 50 times the
        // current level.
        if(heroLevel < 10 && heroExperience >= heroLevel*50)
        {
            // rest is zero or negative, so subtracting it after LevelUp has zeroed experience
            // carries the surplus over. Example: level 2 with 130 experience has threshold 100 and
            // rest -30, ending at level 3 with 30.
            int rest = (heroLevel * 50) - heroExperience;
            LevelUp();
            heroExperience -= rest;
        }
    }

    /// <summary>
    /// Called on its own, LevelUp discards all experience, since only CheckLevel carries the
    /// surplus.
    /// </summary>
    public void LevelUp()
    {
        heroLevel += 1;
        heroExperience = 0;

        damageMod += damageModBonusWithLevels;
        rangeMod += rangeModBonusWithLevels;
        fireRateMod += fireRateModBonusWithLevels;
        damageBonus += damageBonusWithLevels;
        goldReduction -= goldReductionBonusWithLevels;
        woodReduction -= woodReductionBonusWithLevels;
        stoneReduction -= stoneReductionBonusWithLevels;
        ironReduction -= ironReductionBonusWithLevels;

        // The tower's range and collider are refreshed only when range actually changes;
        // UpdateHeroBonus runs on every level-up.
        if(rangeModBonusWithLevels != 0)
        {
            ownerTower.UpdateRangeAndCollider();
        }

        ownerTower.UpdateHeroBonus(this);
    }

    void Start () {}

    void Update () {}
}
