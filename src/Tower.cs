/*
 * Holds a tower's combat stats, four resource costs, maximum level and character-coded attack and
 * tower kinds, all copied unchanged from constructor arguments.
 */
using UnityEngine;

public class Tower
{
    public string name;
    public int damage, gold, wood, stone, iron;
    public float range, fireRate;
    public int maxLevel;

    public char attackType;
    public bool attackFlying;

    public string category;
    public char towerType;

    /// <summary>
    /// Range comes before fireRate here, and the final parameter, type, is stored in towerType.
    /// </summary>
    public Tower(string name, int damage, float range, float fireRate, int gold, int wood, int stone, int iron, int maxLevel, char attackType, bool attackFlying, string category, char type)
    {
        this.name = name;
        this.damage = damage;
        this.range = range;
        this.fireRate = fireRate;
        this.gold = gold;
        this.wood = wood;
        this.stone = stone;
        this.iron = iron;
        this.maxLevel = maxLevel;
        this.attackType = attackType;
        this.attackFlying = attackFlying;
        this.category = category;
        this.towerType = type;
    }
}
