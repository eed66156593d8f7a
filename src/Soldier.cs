/*
 * Holds a soldier's combat stats and four resource costs; level and experience are not set by the
 * constructor and start at zero.
 */
using UnityEngine;

public class Soldier
{
    public string name;
    public float range;
    public float fireRate;
    public float damage;
    public int level, experience;
    public int goldCost, woodCost, stoneCost, ironCost;

    /// <summary>
    /// Arguments run damage, rate, range, unlike the field order.
    /// </summary>
    public Soldier(string name, float damage, float rate, float range, int gold, int wood, int stone, int iron)
    {
        this.name = name;
        this.range = range;
        this.fireRate = rate;
        this.damage = damage;
        this.goldCost = gold;
        this.woodCost = wood;
        this.stoneCost = stone;
        this.ironCost = iron;
    }
}
