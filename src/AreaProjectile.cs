/*
 * Lobs an area-damage projectile from its spawn point to a ground target along a quadratic Bezier
 * curve, with height carried in z, and explodes there. On arrival it enables an area trigger,
 * collects enemies entering it for 0.3 seconds, then damages each collected living enemy once,
 * crediting the source tower with kills and experience. Shoot must run first, since FixedUpdate
 * and OnDestroy use the references it sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaProjectile : MonoBehaviour
{
	private MapManager mainMapController;

	private Vector3 initPosition;
	private Vector3 targetPosition;
	private Vector3 tempDir;

	private GameObject impactEffect;
	private GameObject impact;
	private Transform spriteTransform;
	private Transform projectileTransform;
	private Transform enemy;
	/// <summary>
	/// Filled by OnTriggerEnter, each enemy once, and used up in a single damage pass.
	/// </summary>
	public List<BaseEnemy> enemiesInArea;
	private TowerManager sourceTower;
	/// <summary>
	/// Makes the damage pass run once even though FixedUpdate keeps firing until the object is
	/// destroyed.
	/// </summary>
	private bool exploding = false;

	private float damage;
	private char damageType;
	private float areaMod;

	public bool onImpact = false;
	private bool addingTargets;

	private SpriteRenderer projectileSprite;

	private float arcHeightInt;
	private float bulletSpeed;

	private MeshCollider areaEffect;

	//Easing interpolation local timer
	private float offsetTime, bckpOffsetTime;
	private bool bckpTime = false;
	private bool savingTime = false;
	/// <summary>
	/// Flight clock in seconds, advanced only while the game is not paused.
	/// </summary>
	private float timeVal = 0.0f;
	private float impactTimer;
	private Vector3 myProj;

	private AudioSource boom;

	//la cible sera un position (x, y) du sol avec une hauteur variable -z pour le traitement
	public void Shoot(Vector3 target, TowerManager sourceTower, float gameSpeed, float arcHeight, float damage, char damageType, float area)
	{
		mainMapController = sourceTower.mainMapController;
		impactEffect = (GameObject)Resources.Load("Buildings/ProjectileExplosion");
		exploding = false;
		enemiesInArea = new List<BaseEnemy>();
		boom = gameObject.GetComponent<AudioSource>();
		// Registered here and removed again in OnDestroy.
		mainMapController.soundController.AddSFXTrack(boom);

		areaEffect = gameObject.GetComponentInChildren<MeshCollider>();

		projectileTransform = gameObject.transform;
		initPosition = transform.position;
		tempDir = projectileTransform.position;

		projectileSprite = gameObject.GetComponentInChildren<SpriteRenderer>();
		spriteTransform = projectileSprite.transform;
		spriteTransform.localPosition = new Vector3(0, 0, projectileTransform.position.y - 5 - 256);

		bckpOffsetTime = offsetTime = Time.time;
		
		targetPosition = target;
		arcHeightInt = arcHeight;

		this.damage = damage;
		this.damageType = damageType;

		areaMod = area;

		this.sourceTower = sourceTower;

		// The curve's control point sits arcHeight + 50 below the average z, which gives the lob
		// its height.
		arcHeightInt += 50f;
		bulletSpeed = 1.5f;
		bckpTime = false;
		savingTime = false;
		areaEffect.enabled = false;
		onImpact = false;
		addingTargets = false;
		// Length of the collection window after impact, in seconds of fixed time.
		impactTimer = 0.3f;
	}

	/// <summary>
	/// Quadratic Bezier: (1-t)^2 p0 + 2t(1-t) c0 + t^2 p1; at t 0.5 it is a quarter of each
	/// endpoint plus half the control point.
	/// </summary>
	private Vector3 GetQuadraticCoordinates(float t, Vector3 p0, Vector3 c0, Vector3 p1)
	{
		return Mathf.Pow(1f - t, 2f) * p0 + 2f * t * (1f - t) * c0 + Mathf.Pow(t, 2f) * p1;
	}

	private Vector3 middlePoint(Vector3 a, Vector3 b)
	{
		return new Vector3((a.x+b.x)/2,
							(a.y+b.y)/2, 
							(a.z+b.z)/2 - arcHeightInt);
	}

	void FixedUpdate ()
	{
		// Uses the position computed on the previous step; onImpact makes this block fire only
		// once.
		if(Vector3.Distance(myProj, targetPosition) <= 0.05f && !onImpact) {
			onImpact = true;
			boom.Play();
			areaEffect.enabled = true;
			projectileSprite.enabled = false;
			addingTargets = true;
			impact = Instantiate (impactEffect, transform.position, Quaternion.identity);
			impact.transform.parent = gameObject.transform;
		}

		if(addingTargets) {
			impactTimer -= Time.fixedDeltaTime;
			if(impactTimer <= 0) {
				addingTargets = false;
			}
		}

		if(onImpact && !addingTargets && !exploding) {
			exploding = true;
			foreach(BaseEnemy enemy  in enemiesInArea) {
				if(!enemy.dead) {
					enemy.OnImpact(transform.position);
					// A false result from dealDamage is handled as a kill: the tower gains the
					// kill and experience and drops the enemy from its range list and target.
					if(!enemy.dealDamage(damage, damageType, 0f)) {
						sourceTower.kills++;
						sourceTower.GetExperience(enemy.exp);
						sourceTower.enemiesInRange.Remove(enemy.gameObject.transform.root.gameObject);
						sourceTower.targetEnemy = null;
					}
				}
			}
			sourceTower.enemiesInRange.TrimExcess();
			// The object and its explosion child are removed 0.8 seconds later.
			Destroy(gameObject, 0.8f);
			enemiesInArea.Clear();
		} else if (!mainMapController.isPaused) {
			// timeVal stops rising once it reaches 1; since Lerp clamps, with bulletSpeed 1.5 the
			// curve parameter hits 1 at timeVal about 0.67. Example: timeVal 0.4 gives t 0.6.
			if(timeVal < 1.0f) {
				timeVal += Time.fixedDeltaTime;
			}

			myProj = GetQuadraticCoordinates(Mathf.Lerp(0, 1, timeVal * bulletSpeed), initPosition, middlePoint(initPosition, targetPosition), targetPosition);
			// Maps the 3D point to the 2D view as y minus half of z, so the arc's negative z
			// raises the drawn position.
			projectileTransform.position = new Vector3(myProj.x, myProj.y - (myProj.z / 2));
			
			tempDir = projectileTransform.position;

			spriteTransform.localPosition = new Vector3(0f, 0f, projectileTransform.position.y - 18.5f - 266);
		}
	}

	void OnDestroy()
	{
		mainMapController.soundController.RemoveSFXTrack(boom);
	}

	void OnTriggerEnter (Collider collider)
	{
		// && binds tighter than ||, so "Enemy"-tagged colliders are added regardless of
		// addingTargets. An enemy is listed once, however many of its colliders enter.
		if(collider.gameObject.tag == "Enemy" || collider.gameObject.tag == "UnderwaterEnemy" && addingTargets) {
			// The BaseEnemy is looked up from the collider's parent object and its children.
			BaseEnemy enemy = collider.gameObject.transform.parent.gameObject.GetComponentInChildren<BaseEnemy>();
			if(!enemiesInArea.Contains(enemy)) {
				enemiesInArea.Add(enemy);
			}
		}
	}
}
