/*
 * Flies one projectile from a tower to a target along a quadratic curve and applies its hit when
 * it lands. ShootArrow must run first: it captures the start point and the target's position at
 * firing time, and sets the arc and speed for the tower type. It also clears the poison and fire
 * flags, so poisonArrow or flamingArrow only take effect if called after it. Each FixedUpdate
 * either lands the arrow, or, while the map is not paused, advances it and turns it along its
 * path. Landing spawns any poison or fire effect, damages the target, and credits the tower when
 * the hit is treated as a kill.
 */
using UnityEngine;
using System.Collections.Generic;

public class Arrow : MonoBehaviour
{
	Vector3 initPosition;
	Vector3 enemyPosition;
	Vector3 tempDir;
	
	MapManager mainMapController;
	
	Transform spriteTransform;
	Transform arrowTransform;
	Transform enemy;
	
	BaseEnemy targetEnemyScript;
	
	TowerManager sourceTower;
	
	SpriteRenderer enemySprite;
	
	float damage;
	float penetration;
	char damageType;
	
	SpriteRenderer arrowSprite;
	
	float arcHeightInt;
	
	float bulletSpeed;
	
	float offsetTime;
	float timeVal;
	
	bool poisoned;
	bool flaming;
	
	Vector3 maxSize;
	Vector3 minSize;
	Vector3 currSize;
	float sizeIncr;
	
	Vector3 myProj;
	
	float poisonDamage;
	float poisonDuration;
	float poisonRate;
	GameObject poisonObject;
	
	float fireDamage;
	float fireDuration;
	float fireRate;
	float fireDim;
	GameObject fireObject;
	
	/// <summary>
	/// Only stores the values and loads the prefab; the poison object is created at the impact
	/// point when the arrow lands.
	/// </summary>
	public void poisonArrow(float damage, float duration, float poisonRate)
	{
		poisoned = true;
		poisonDamage = damage;
		poisonDuration = duration;
		this.poisonRate = poisonRate;
		poisonObject = (GameObject) Resources.Load("Buildings/SpecialAbilities/Poison");
	}
	
	public void flamingArrow(float damage, float duration, float rate, float dim)
	{
		fireDamage = damage;
		fireDuration = duration;
		fireRate = rate;
		fireDim = dim;
		flaming = true;
		fireObject = (GameObject) Resources.Load("Buildings/SpecialAbilities/Fire");
	}
	
	/// <summary>
	/// The target position is read once here, so the arrow lands where the enemy stood when it was
	/// fired, not where it is later. A tower name not matched below leaves bulletSpeed as it was.
	/// </summary>
	public void ShootArrow(Transform enemy, TowerManager sourceTower, BaseEnemy targetScript, float gameSpeed, float arcHeight, float damage, char damageType, float penetration, SpriteRenderer enemySpriteRenderer)
	{
		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
		arrowTransform = gameObject.transform;
		initPosition = transform.position;
		enemyPosition = enemy.position;
		tempDir = arrowTransform.position;
		arrowSprite = gameObject.GetComponentInChildren<SpriteRenderer>();
		spriteTransform = arrowSprite.transform;
		spriteTransform.localPosition = new Vector3(0f, 0f, arrowTransform.position.y - 5 - 32*8);
		offsetTime = Time.time;
		this.enemy = enemy;
		arcHeightInt = arcHeight;
		this.damage = damage;
		this.damageType = damageType;
		this.sourceTower = sourceTower;
		targetEnemyScript = targetScript;
		this.penetration = penetration;
		enemySprite = enemySpriteRenderer;
		
		// Category specific attributes
		if(sourceTower.category == "Artillery")
		{
			arcHeightInt = arcHeightInt + (50);
			bulletSpeed = 2f;
		}
		else
		{
			switch(sourceTower.towerName)
			{
			case("Guards Tower"):
				bulletSpeed = 2.8f;
				break;
			case("Composite Bow"):
				arcHeightInt = arcHeightInt+40;
				bulletSpeed = 2.5f;
				break;
			case("Crossbow"):
				arcHeightInt = arcHeightInt-80;
				bulletSpeed = 4f;
				break;
			case("Repeating Crossbow"):
				arcHeightInt = arcHeightInt-100;
				bulletSpeed = 4.5f;
				break;
			case("Sniper"):
				arcHeightInt = arcHeightInt-100;
				bulletSpeed = 5f;
				break;
			case("Rangers"):
				bulletSpeed = 3f;
				break;
			}
		}
		poisoned = false;
		flaming = false;
	}
	
	/// <summary>
	/// Quadratic Bezier curve: at t=0 it gives p0, at t=1 it gives p1, and at t=0.5 it gives
	/// 0.25·p0 + 0.5·c0 + 0.25·p1.
	/// </summary>
	Vector3 GetQuadraticCoordinates(float t, Vector3 p0, Vector3 c0, Vector3 p1)
	{
		return Mathf.Pow((1f-t),2)*p0 + 2*t*(1f-t)*c0 + Mathf.Pow(t,2)*p1;
	}
	
	Vector3 middlePoint(Vector3 a, Vector3 b)
	{
		return new Vector3((a.x+b.x)/2, (a.y+b.y)/2, (a.z+b.z)/2-arcHeightInt);
	}
	
	void FixedUpdate()
	{
		if(enemy == null)
		{
			Destroy(transform.gameObject);
			
			return;
		}
		
		// Mathf.Lerp clamps its parameter at 1, so myProj lands exactly on enemyPosition once
		// timeVal·bulletSpeed reaches 1. For example, with speed 2 that happens after 0.5 s of
		// fixed steps.
		if(Vector3.Distance(myProj, enemyPosition) <= 0.1f)
		{
			if(poisoned)
			{
				GameObject temp = Instantiate(poisonObject, enemyPosition, Quaternion.identity);
				temp.GetComponent<Poison>().InitializePoison(poisonDamage, poisonDuration, poisonRate, targetEnemyScript, enemySprite, sourceTower);
			}
			if(flaming)
			{
				GameObject temp = Instantiate(fireObject, enemyPosition, Quaternion.identity);
				temp.GetComponent<Fire>().InitializeFlame(fireDamage, fireDuration, fireRate, targetEnemyScript, enemySprite, sourceTower, fireDim);
			}
			// Unity defers Destroy until the end of the frame, so the damage code below still
			// runs.
			Destroy(gameObject);
			
			if(!targetEnemyScript.dead)
			{
				// A false result from dealDamage is treated as a kill. The tower gains the kill
				// and the experience, and it drops this enemy's root object from its range list
				// and clears its target.
				if(!targetEnemyScript.dealDamage(damage, damageType, penetration))
				{
					sourceTower.kills++;
					sourceTower.GetExperience(targetEnemyScript.exp);
					sourceTower.enemiesInRange.Remove(enemy.transform.root.gameObject);
					sourceTower.targetEnemy = null;
					sourceTower.enemiesInRange.TrimExcess();
				}
			}
			else
			{
				Debug.Log("Freccia buttata");
			}
			return;
		}
		// While paused, the arrow neither moves nor accumulates time.
		if(!mainMapController.isPaused)
		{
			if(timeVal < 1f)
			{
				timeVal += Time.fixedDeltaTime;
			}
			myProj = GetQuadraticCoordinates( Mathf.Lerp(0, 1, timeVal*bulletSpeed), initPosition, middlePoint(initPosition, enemyPosition), enemyPosition);
			arrowTransform.position = new Vector3(myProj.x, myProj.y-myProj.z/2f);
			
			// The heading comes from the move since the previous step. Atan2(dx, dy) is measured
			// from +y, so moving straight up gives 270° and moving right gives 180°.
			arrowTransform.localRotation = Quaternion.AngleAxis(270 - ((180/Mathf.PI)*Mathf.Atan2( (arrowTransform.position.x - tempDir.x), (arrowTransform.position.y - tempDir.y))), new Vector3(0, 0, 1));
			tempDir = arrowTransform.position;
			spriteTransform.localPosition = new Vector3(0f, 0f, arrowTransform.position.y - 18.5f - 32*8);			
		}
	}
}
