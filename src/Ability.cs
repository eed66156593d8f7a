/*
 * Holds the tuning values for one ability as public fields grouped by effect. Each constructor
 * fills one group plus onShootingOnly, leaving every other field at its default of zero or false.
 * Which group gets set depends only on the overload that the argument types select, so callers
 * must match a signature exactly. No constructor here sets id, name, coolDown or goldCost; they
 * keep their defaults until assigned directly.
 */
using UnityEngine;

public class Ability {
	public char id;
	public string name;
	public bool onShootingOnly;
	public bool coolDown;
	public int goldCost;

	/*---- VARIABLES FOR ABILITIES ----*/
	// Tower
	public int criticalChance;
	public float criticalDamageModifier;
	// Tower
	public float rangeCaltrops;
	public float damageCaltrops;
	public int numberCaltrops;
	public float damageCaltropsTime; 
	// Tower
	public float rangeNets;
	public float netsSpeedMod;
	public float netsDuration;
	public float netsFireRate;
	// Tower
	public float harpoonDamage;
	public float harpoonRange;
	public float harpoonDuration;
	public float harpoonReload;
	// Tower
	public int barrageShots;
	public float barrageReloadTimer;
	// Tower
	public float smokeDuration;
	public float smokeSpeedMod;
	public float smokeDamageRate;
	public float smokeDamage;
	public float smokeReloadTimer;
	public float smokeRange;
	// Tower
	public float oilDamage;
	public float oilRange;
	public float oilFireRate;
	public bool oilSetFire;
	public float fireDamage;
	public float fireDuration;
	// Tower
	public float poisonDamage;
	public float poisonDuration;
	public float poisonDamageRate;
	// Tower
	public float flamingDamage;
	public float flamingDuration;
	public float flamingDamageRate;
	public float diminishingRate;

	// Creator
	public Ability( int cha, float critical, bool onShooting ) {
		criticalChance = cha;
		criticalDamageModifier = critical;
		onShootingOnly = onShooting;
	}

	// Constructors for Tower Abilities
	// DAWG
	public Ability( float range, float damage, int number, float restore, bool onShooting ) {
		rangeCaltrops = range;
		damageCaltrops = damage;
		numberCaltrops = number;
		damageCaltropsTime = restore;
		onShootingOnly = onShooting;
	}
	// Hunter
	public Ability( float range, float nets, float duration, float fireRate, bool onShooting, int net ) {
		rangeNets = range;
		netsSpeedMod = nets;
		netsDuration = duration;
		netsFireRate = fireRate;
		onShootingOnly = onShooting;
	}
	// Heavy
	public Ability(float damage, float range, float duration, float reload, bool onShooting ) {
		harpoonDamage = damage;
		harpoonRange = range;
		harpoonDuration = duration;
		harpoonReload = reload;
		onShootingOnly = onShooting;
	}
	// Artillery
	public Ability(float reload, int shots, bool onShooting ) {
		barrageShots = shots;
		barrageReloadTimer = reload;
		onShootingOnly = onShooting;
	}
	// Caltrop
	public Ability(float duration, float speedMod, float damPerSec, float reload, float range, bool onShooting, float damage ) {
		smokeDuration = duration;
		smokeSpeedMod = speedMod;
		smokeDamageRate = damPerSec;
		smokeDamage = damage;
		smokeReloadTimer = reload;
		smokeRange = range;
		onShootingOnly = onShooting;
	}
	// Poison
	public Ability( float damage, float range, float rate, bool setFire, float fireDamage, float duration, bool onShooting) {
		oilDamage = damage;
		oilRange = range;
		oilFireRate = rate;
		oilSetFire = setFire;
		// The qualifier is needed because the parameter of the same name hides the field.
		this.fireDamage = fireDamage;
		fireDuration = duration;
		onShootingOnly = onShooting;
	}
	// Magic
	public Ability( float damage, float duration, float rate, bool onShooting ) {
		poisonDamage = damage;
		poisonDuration = duration;
		poisonDamageRate = rate;
		onShootingOnly = onShooting;
	}
	// Rapid
	public Ability( float damage, float duration, float rate, float dimRate, int tz, bool onShooting ) {
		flamingDamage = damage;
		flamingDuration = duration;
		flamingDamageRate = rate;
		diminishingRate = dimRate;
		onShootingOnly = onShooting;
	}

	// Constructors for Player Abilities
	// Sentry
	public Ability( bool onShooting ) {
		onShootingOnly = onShooting;
	}
}
