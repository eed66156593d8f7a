/*
 * Flies a net sprite along an arc toward where a target enemy stood, then rides on that enemy for
 * a set time while lowering its modSpeed. AttachToEnemy must run first. FixedUpdate then handles
 * the flight phase and the attached phase, and Detach restores the speed before destroying the
 * net. Pausing the map halts both the flight and the countdown.
 */
using UnityEngine;

public class Net : MonoBehaviour {

	GameObject enemyTarget;
	BaseEnemy targetEnemyScript;
	Transform enemyTransform;
	
	Vector3 initPosition;
	Vector3	enemyPosition;
	Vector3 tempDir;
	
	Transform spriteTransform;
	Transform netTransform;
	Transform enemy;
	
	SpriteRenderer netSprite;
	
	float netDuration;
	float speedMod;
	float timer;
	
	bool attached = false;
	
	MapManager mainMapController;
	
	float arcHeightInt;
	float bulletSpeed;
	float offsetTime;
	float timeVal;

	Transform spriteEnTr;

	public void AttachToEnemy(Transform enemy, Transform enemySpriteTransform, BaseEnemy targetScript, float gameSpeed,float arcHeight, float duration, float speedmod){
		netTransform = gameObject.transform;
		
		initPosition = transform.position;
		// The enemy position is captured once here, so the flight aims at this snapshot and not at
		// where the enemy moves later.
		enemyPosition = enemy.position;
		tempDir = netTransform.position;
		
		spriteEnTr = enemySpriteTransform;
		
		netSprite = gameObject.GetComponentInChildren<SpriteRenderer> ();
		spriteTransform = netSprite.transform;
		
		spriteTransform.localPosition = new Vector3(0f,0f,netTransform.position.y-5f-256f);
		
		mainMapController = GameObject.Find ("MapManager").GetComponent<MapManager>();
		offsetTime = Time.time;
		
		this.enemy = enemy;
		arcHeightInt = arcHeight;
		
		targetEnemyScript = targetScript;
		
		timer = netDuration = duration;
		
		speedMod = speedmod;
		
		bulletSpeed = 2f;
		arcHeight = 180f;
	}
	
	public void Detach(){
		targetEnemyScript.modSpeed += speedMod;
		Destroy (transform.gameObject);
	}

	Vector3 GetQuadraticCoordinates(float t, Vector3 p0, Vector3 c0, Vector3 p1){
		return Mathf.Pow (1f - t, 2f) * p0 + 2f * t * (1f - t) * c0 + Mathf.Pow (t, 2f) * p1;
	}

	/// <summary>
	/// The control point is the midpoint of a and b with z lowered by the arc height. For example,
	/// (0,0,0) and (4,0,0) with height 2 give (2,0,-2).
	/// </summary>
	Vector3 middlePoint(Vector3 a, Vector3 b){
		return new Vector3((a.x+b.x)/2,(a.y+b.y)/2,((a.z+b.z)/2)-arcHeightInt);
	}
	
	void FixedUpdate () {
		if (enemy == null) {
			Destroy (transform.gameObject);
		} else {

			if (attached) {
				
				netTransform.position = new Vector3 (spriteEnTr.position.x, spriteEnTr.position.y+3f, spriteEnTr.position.z-0.5f);
				
				if (!mainMapController.isPaused) {
					timer -= Time.fixedDeltaTime;
				}
				
				if (timer <= 0) {
					Detach ();
				}
					
			} else {
					
				if (Vector3.Distance (netTransform.position, enemyPosition) <= .3f) {
						
					netTransform.position = new Vector3(spriteEnTr.position.x, spriteEnTr.position.y, spriteEnTr.position.z);
						
					// This is balanced by the += in Detach, which runs when the timer reaches
					// zero.
					targetEnemyScript.modSpeed -= speedMod;
						
					attached = true;
					
				} else if(!mainMapController.isPaused) {
					if(timeVal < 1){
						timeVal += Time.fixedDeltaTime;
					}
						
					// Lerp clamps t to 0..1, so with bulletSpeed 2 the net reaches the end point
					// after 0.5 s of unpaused fixed time.
					Vector3 parabolaCoords = GetQuadraticCoordinates(Mathf.Lerp(0f, 1f, (timeVal*bulletSpeed)), initPosition, middlePoint(initPosition,enemyPosition), enemyPosition);
					// Depth is turned into screen height here. On the example arc at t=0.5, z is
					// -1, so the net sits at (2, 0.5, 0), half a unit above the straight line.
					netTransform.position = new Vector3(parabolaCoords.x,parabolaCoords.y-parabolaCoords.z/2);
					spriteTransform.localPosition = new Vector3 (0f, 0f, 0f);
				}
			}
		}
	}
	
}
