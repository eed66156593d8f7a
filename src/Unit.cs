/*
 * Holds a unit's stats and rewards, scales them in place for a difficulty level through
 * setDiffLevel, and writes them to the Unity console with debugUnit.
 */
using UnityEngine;
using System;

public class Unit
{
	public string name;
    public float health;
    public int damage, exp, gold;
    public float speed;
    public float phys_res, mag_res;
    public char type;

	public Unit (string name, float health, int damage, float speed, float phys_res, float mag_res, int exp, int gold, char type)	{
		this.name = name;
        this.health = health;
        this.damage = damage;
        this.exp = exp;
        this.gold = gold;
        this.speed = speed;
        this.phys_res = phys_res;
        this.mag_res = mag_res;
        this.type = type;
	}

    /// <summary>
    /// Changes fields in place, so calling it twice compounds the scaling; -1, 1 and any unlisted
    /// value leave every field unchanged, and speed and type are never scaled.
    /// </summary>
    public void setDiffLevel(int i)
    {
        switch(i)
        {
            case -1:
                //do nothing
                break;

            // The easiest level leaves gold unchanged while halving resistances and experience.
            case 0:
                this.health *= 0.75f;
                // The int cast truncates: damage 7 becomes 5.6, stored as 5.
                this.damage = (int)(this.damage * 0.8);
                this.phys_res *= 0.5f;
                this.mag_res *= 0.5f;
                this.exp = (int)(this.exp * 0.5f);
                break;

            case 1:
                //do nothing
                break;

            case 2:
                this.health *= 1.5f;
                // Damage 10 becomes 12.5, stored as 12; experience and gold truncate the same way.
                this.damage = (int)(this.damage * 1.25f);
                this.phys_res *= 1.25f;
                this.mag_res *= 1.25f;
                this.exp = (int)(this.exp *1.25f);
                this.gold = (int)(this.gold * 1.25f);
                break;

            case 3:
                this.health *= 2f;
                this.damage = (int)(this.damage * 1.75f);
                this.phys_res *= 1.5f;
                this.mag_res *= 1.5f;
                this.exp = (int)(this.exp * 1.5f);
                this.gold = (int)(this.gold * 1.5f);
                break;
        }
    }

    /// <summary>
    /// Logs each field as its own console line.
    /// </summary>
    public void debugUnit()
    {
        Debug.Log("Unit : " + this.name);
        Debug.Log("Health : " + this.health);
        Debug.Log("Damage : " + this.damage);
        Debug.Log("Exp : " + this.exp);
        Debug.Log("Gold : " + this.gold);
        Debug.Log("Speed : " + this.speed);
        Debug.Log("Phys res : " + this.phys_res);
        Debug.Log("Mag res : " + this.mag_res);
        Debug.Log("Type : " + this.type);
    }
}
