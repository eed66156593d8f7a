/*
 * Gives a tower one special ability chosen by a letter code. initAbility records the owner tower
 * and map manager, sets the name string and calls the matching set method, which stores the tuning
 * values and, for area abilities, builds a trigger collider and a tinted area sprite as children,
 * both scaled by range. The trigger callbacks keep enemiesInSpecialArea current, with
 * enemiesTimers as an index-parallel list for caltrops and smoke. FixedUpdate branches on the name
 * string to deal area damage, cycle the smoke cloud, pour oil, throw nets or fire arrow bursts,
 * and critical sets onShootingOnly so that it skips all of this.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialAbility : MonoBehaviour {
	
	/// <summary>
	/// Set only in initAbility and compared as a literal string by the trigger callbacks and
	/// FixedUpdate, so a spelling change must be made in every place at once.
	/// </summary>
	public string name;
	//Critical,
	//Castrops, Nets, Hunting Dogs,
	//Harpoon,
	//Barrage Fire,
	//Cloud of Smoke,Boiling Oil,
	//Poison Arrows, Flaming Arrows

	public TowerManager ownerTower;
	public float timer;
	/// <summary>
	/// True while an ability waits out its reload; oil, nets and barrage each clear it from their
	/// own countdown, and setOil, setBarrage and setSmoke start it false.
	/// </summary>
	public bool reloading;
	private MapManager mainMapController;
	private bool coolDown;
	private int goldCost;
	
	//Critical
	public bool onShootingOnly;
	private GameObject areaCollider;
	private GameObject areaGraphics;
	private GameObject oilSprite; //will belong to Oil only, no need for graphics, as Ability reloading will be visible
	
	private GameObject caltropsSprite;
	
	private float criticalChance;
	public float criticalDamageModifier;
	private GameObject criticalGraphics;
	
	//Caltrops
	private float rangeCaltrops;
	private float damageCaltrops;
	private int numberCaltrops;
	private float damageCaltropsTime;
	private GameObject caltropsGraphics;
	
	//Nets
	private float rangeNets;
	private float netsSpeedMod;
	private float netsDuration;
	private float netsFireRate;
	private GameObject netObject;
	private GameObject netInst;
	private float netTimer;
	
	//Harpoon
	private float harpoonDamage;
	private float harpoonRange;
	private float harpoonDuration;
	private float harpoonReload;
	
	//Barrage
	private int barrageShots;
	private float barrageReloadTimer;
	private float barrageRate;
	private float damageBarrage;
	private char damageTypeBarrage;
	private GameObject arrow;
	private float timerBetweenArrows;
	private float burstTimer;
	private bool reloadingBetweenArrows;
	/// <summary>
	/// loadingTargets and shootingPhase split a barrage into three phases: both false means a new
	/// burst may start, loadingTargets means enemyTargets is being filled, and shootingPhase means
	/// arrows are released one per gap.
	/// </summary>
	private bool loadingTargets;
	private bool shootingPhase;
	private int currentArrow;
	private List<GameObject> enemyTargets;
	public List<GameObject> barrageArrows;
	private List<Arrow> arrowsScripts;
	private int targets;
	private int rest;
	/// <summary>
	/// Shots still to assign while loading targets, then shots still to fire while shooting.
	/// </summary>
	private int tempShots;
	
	//Cloud of Smoke
	private float smokeDuration;
	private float smokeDurationTimer;
	private float smokeSpeedMod;
	private float smokeDamage;
	private float smokeDamageTimer;
	private float smokeRate;
	private float smokeReloadTimer;
	private float smokeRange;
	/// <summary>
	/// smokeActive and smokeVisible together give the cloud's state: visible and active is the full
	/// cloud counting its duration, hidden and inactive is the reload wait, and the mixed pairs
	/// occur only during fade-in and fade-out.
	/// </summary>
	private bool smokeActive;
	private bool smokeVisible;
	private bool fadingInSmoke;
	private bool fadingOutSmoke;
	private float smokeFadeTimer;
	private GameObject smokeGraphics;
	private GameObject instSmokeGraphics;
	
	//Boiling Oil
	private float oilDamage;
	private float oilRange;
	private float oilFireRate;
	private bool oilSetFire;
	private float fireDamage;
	private float fireDuration;
	
	//Poison Arrows
	public float poisonDamage;
	public float poisonDuration;
	public float poisonDamageRate;
	
	//Flaming Arrows
	public float flamingDamage;
	public float flamingDuration;
	public float flamingDamageRate;
	public float diminishingRate;
	
	
	//used for:
	//Caltrops, Cloud of Smoke, Boiling Oil, Nets
	public List<GameObject> enemiesInSpecialArea;
	public List<PersonalTimer> enemiesTimers;
	
	public char spAbId;
	
	/// <summary>
	/// chance is an integer percent; onShootingOnly is set so the ability does no per-step work,
	/// and criticalGraphics is loaded for ShowCriticalHitIcon.
	/// </summary>
	public void setCritical(int chance, float modifier) {
		criticalChance = chance;
		criticalDamageModifier = modifier;
		criticalGraphics = (GameObject)Resources.Load("Buildings/Critical");
		onShootingOnly = true;
	}
	
	public bool isCritical() {
		// The integer Random.Range excludes its upper bound, so roll is 0..99. A chance of 25 hits
		// on 25 of the 100 values, 100 or more always hits, and 0 or less never does.
		int roll = Random.Range(0,100);
		if (roll< this.criticalChance) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Scales a hit by the stored multiplier, e.g. damage 20 with modifier 1.5 gives 30; the chance
	/// roll is separate, in isCritical.
	/// </summary>
	public float calculateCriticalDamage(float damage) {
		return damage*this.criticalDamageModifier;
	}
	
	public void ShowCriticalHitIcon(Vector3 pos) {
		GameObject crit = Object.Instantiate(this.criticalGraphics, pos, Quaternion.identity);
		Object.Destroy(crit,1); // will be visible around 1 second, regardless of the number of strikes
	}
	
	/// <summary>
	/// Needs ownerTower set first, as initAbility does, since both the area and the caltrops sprite
	/// read the tower sprite's z. The sprite sits at local (-8, -12) with z equal to minus that
	/// world z. restoreTime becomes the start value of each entering enemy's PersonalTimer.
	/// </summary>
	public void setCaltrops(float range, float damage, int number, float restoreTime) {
		rangeCaltrops = range;
		damageCaltrops = damage;
		numberCaltrops = number;
		damageCaltropsTime = restoreTime;
		GenerateAreaGraphicsCollider(rangeCaltrops);
		caltropsSprite = (GameObject)Resources.Load("Buildings/SpecialAbilities/CaltropsArea");
		GameObject inst = Object.Instantiate(caltropsSprite,transform.position,Quaternion.identity);
		inst.transform.parent = transform;
		inst.transform.localPosition = new Vector3(-8f, -12f, - ownerTower.spriteTransform.position.z);
		enemiesTimers = new List<PersonalTimer>();
		
		onShootingOnly = false;
	}
	
	/// <summary>
	/// netTimer starts full but only counts while reloading, and reloading starts false, so the
	/// first net can be thrown as soon as an enemy enters.
	/// </summary>
	public void setNets(float range, float speedMod, float duration, float rate) { 
		rangeNets = range;
		netsSpeedMod = speedMod;
		netsDuration = duration;
		netsFireRate = rate;
		GenerateAreaGraphicsCollider(rangeNets);
		netObject = (GameObject)Resources.Load("Buildings/SpecialAbilities/Net");
		netTimer = netsFireRate;
		onShootingOnly = false;
	}
	
	
	/// <summary>
	/// Only stores the values; no area is built and FixedUpdate has no harpoon branch.
	/// </summary>
	public void setHarpoon (float damage, float range, float duration, float reload) {
		harpoonRange = range;
		harpoonDamage = damage;
		harpoonDuration = duration;
		harpoonReload = reload;
		onShootingOnly = false;
	}
	
	/// <summary>
	/// dmg arrives already computed by initAbility and stays fixed for the life of the ability;
	/// type is the tower's damage type, passed to every arrow. burstTimer starts at the 0.15 s gap.
	/// </summary>
	public void setBarrage(int shots, float reloadTimer, float dmg, char type) {
		barrageShots = shots;
		barrageRate = reloadTimer;
		barrageReloadTimer = barrageRate;
		
		damageBarrage = dmg;
		damageTypeBarrage = type;

		onShootingOnly = false;
		this.reloading = false;
		arrow = (GameObject)Resources.Load("Buildings/Arrow");
		timerBetweenArrows = 0.15f;
		reloadingBetweenArrows = false;
		loadingTargets = false;
		shootingPhase = false;
		enemyTargets = new List<GameObject>();
		barrageArrows = new List<GameObject>();
		arrowsScripts = new List<Arrow>();
		currentArrow = 0;
		burstTimer = timerBetweenArrows;
		targets = 0;
		
	}
	
	
	/// <summary>
	/// rate becomes smokeDamageTimer, the start value of each entering enemy's PersonalTimer, while
	/// reload becomes smokeRate, the wait while the cloud is hidden. The cloud starts transparent
	/// and fading in with its collider disabled, so enemies are not caught until it is fully
	/// visible.
	/// </summary>
	public void setSmoke( float duration, float speedMod, float rate, 
	                     float reload, float range, float damage) {
		
		smokeDuration = duration; 
		smokeSpeedMod = speedMod;
		smokeDamageTimer = rate; // for counting timeout between damage points
		smokeDamage = damage;
		smokeRate = reload;
		smokeRange = range;
		GenerateAreaGraphicsCollider(this.smokeRange);
		
		smokeGraphics = (GameObject)Resources.Load("Buildings/SpecialAbilities/CloudSmoke");
        instSmokeGraphics = Object.Instantiate(smokeGraphics, transform.position,Quaternion.identity);
        instSmokeGraphics.transform.parent = transform;
        instSmokeGraphics.transform.localPosition = new Vector3(0,70,-50);
		reloading = false;
        smokeActive = true;
        smokeVisible = false;
        fadingInSmoke = true;
        fadingOutSmoke = false;
        smokeFadeTimer = 1f;
        smokeReloadTimer = smokeRate;
        smokeDurationTimer = smokeDuration;
        areaCollider.GetComponent<MeshCollider>().enabled = false;
		enemiesTimers = new List<PersonalTimer>();
		
	}
	
	/// <summary>
	/// Called each step while fadingInSmoke. smokeFadeTimer falls by 0.7 times fixedDeltaTime, so
	/// with a 0.02 s step it drops 0.014 per step and reaches 0 after about 72 steps, roughly 1.4
	/// s. Alpha is 1 minus the timer, and Lerp clamping keeps it within 0..1. At zero the collider
	/// is enabled and the duration count is refilled.
	/// </summary>
	public void FadeInSmoke() {
		
		smokeActive = true;
		if (!smokeVisible) {
			smokeFadeTimer -= Time.fixedDeltaTime*0.7f;
			if (smokeFadeTimer <= 0f) {
				smokeVisible = true;
				fadingInSmoke = false;
				areaCollider.GetComponent<MeshCollider>().enabled=true;
				smokeDurationTimer = smokeDuration;
				
			}
			float a = Mathf.Lerp(0f, 1f, smokeFadeTimer);
			instSmokeGraphics.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f-a);
			
		}
		
	}
	
	/// <summary>
	/// Runs at the full fixedDeltaTime rate, so from a timer of 1 it takes about 1 s, with alpha
	/// equal to the timer. At zero the collider is disabled and the reload count is refilled for
	/// SmokeUpdate to count down.
	/// </summary>
	public void FadeOutSmoke() {
		
		smokeActive = false;
		
		if (smokeVisible) {
			
			smokeFadeTimer -= Time.fixedDeltaTime;
			if (smokeFadeTimer <=0f) {
				smokeVisible = false;
				fadingOutSmoke = false;
				areaCollider.GetComponent<MeshCollider>().enabled=false;
				smokeReloadTimer = smokeRate;
			}
			float a = Mathf.Lerp(0f, 1f, smokeFadeTimer);
			instSmokeGraphics.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,a);
		}
	}
	
	/// <summary>
	/// Decides when a fade starts; the fades themselves run in FixedUpdate right after. The
	/// duration only counts while the cloud is visible and active, and the reload only while it is
	/// hidden and inactive, so neither count advances during a fade. Each start resets
	/// smokeFadeTimer to 1.
	/// </summary>
	public void SmokeUpdate() {
		if (smokeVisible) {
			if (smokeActive) {
				if (SmokeDurationTimer()) {
					fadingOutSmoke = true;
					fadingInSmoke = false;
					smokeFadeTimer = 1;
				}
			}
		} else {
			if (!smokeActive) { //check whether disabled(on reload)
				if(SmokeReloadTimer()) { //enable cloud
					fadingInSmoke = true;
					fadingOutSmoke = false;
					smokeFadeTimer = 1f;
				}
			}
		}
			
	}
	
	/// <summary>
	/// Keeps subtracting and returns true on every call once at or below zero; the refill is done
	/// in FadeInSmoke, and the reload count's refill in FadeOutSmoke.
	/// </summary>
	public bool SmokeDurationTimer() { 
		smokeDurationTimer -= Time.fixedDeltaTime; 
        if(smokeDurationTimer <= 0) { 
            return true; 
        } 
        return false; 
    } 
     
    public bool SmokeReloadTimer() { 
        smokeReloadTimer -= Time.fixedDeltaTime; 
        if(smokeReloadTimer <= 0) { 
            return true; 
        }
        return false; 
       
    } 
	
	
	/// <summary>
	/// timer starts full and reloading false, so the first pour happens on the first step that has
	/// an enemy in the area.
	/// </summary>
	public void setOil(float damage, float range, float rate, bool setFire, float fireDamage, float duration) {
		
		oilDamage = damage;
		oilRange = range;
		oilFireRate = rate;
		oilSetFire = setFire;
		this.fireDamage = fireDamage;
		fireDuration = duration;
		
		GenerateAreaGraphicsCollider(this.oilRange);

		oilSprite = (GameObject)Resources.Load("Buildings/SpecialAbilities/BoilingOil_0");

		timer = oilFireRate;
		reloading = false;
		
	} 
	
	/// <summary>
	/// Only stores the values; FixedUpdate has no poison or flaming branch.
	/// </summary>
	public void setPoison(float damage, float duration, float rate) {
		poisonDamage = damage;
		poisonDuration = duration;
		poisonDamageRate = rate;
	}
	
	
	public void setFlaming(float damage, float duration, float rate, float dim) {
		flamingDamage = damage;
		flamingDuration = duration;
		flamingDamageRate = rate;
		diminishingRate = dim;
	}
	
	/// <summary>
	/// Must run after ownerTower is set. Both prefabs are instantiated as children and their scales
	/// are multiplied by range, so a range of 3 triples the prefab's own scale. The collider is
	/// turned 90 degrees about X, and both end at local z of one more than minus the tower sprite's
	/// world z. Each call replaces the stored areaCollider, which the trigger callbacks need to be
	/// non-null.
	/// </summary>
	public void GenerateAreaGraphicsCollider(float range) {
		
		//must first generate collider of the necessary size, then an area graphics
		GameObject AreaCollider = (GameObject)Resources.Load("Buildings/SpecialAbilities/SpecialArea");
		GameObject AreaGraphics = (GameObject)Resources.Load("Buildings/SpecialAbilities/SpecialAreaEffect");
        areaCollider = Object.Instantiate(AreaCollider,transform.position,Quaternion.identity);
        areaGraphics = Object.Instantiate(AreaGraphics,transform.position,Quaternion.identity);
        
        areaCollider.transform.parent = transform;
		areaCollider.transform.localPosition = new Vector3(0,0,0);
		areaCollider.transform.localRotation = Quaternion.AngleAxis(90, new Vector3(1, 0,0));
		areaCollider.transform.localScale *=range;
		areaCollider.transform.localPosition = new Vector3(0,0,- ownerTower.spriteTransform.position.z + 1.0f);
		
		areaGraphics.transform.parent = transform;
		areaGraphics.transform.localPosition = new Vector3(0,0, - ownerTower.spriteTransform.position.z + 1.0f);
		
		areaGraphics.transform.localScale *=range;
		areaGraphics.GetComponent<SpriteRenderer>().color = new Color(1, 1, 0, 0.4f);
	}
	
	/// <summary>
	/// The map manager is found by the object name "MapManager", and ownerTower is set before the
	/// switch because several set methods read it. Letters D, K and L only set a name, and any
	/// letter outside A to L leaves name as it was and sets no values.
	/// </summary>
	public void initAbility(char ability, TowerManager tower, Ability spAb) {
		
		coolDown = spAb.coolDown;
		goldCost = spAb.goldCost;
		ownerTower = tower;
		spAbId = ability;
		enemiesInSpecialArea = new List<GameObject>();
		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
		
		switch(ability) {
			
		case 'A':
			name = "Critical";
			setCritical(spAb.criticalChance, spAb.criticalDamageModifier);
			break;
		case 'B':
			name = "Caltrops";			
			setCaltrops(spAb.rangeCaltrops, spAb.damageCaltrops, spAb.numberCaltrops, spAb.damageCaltropsTime);
			break;
		case 'C':
			name = "Nets";
			setNets(spAb.rangeNets, spAb.netsSpeedMod, spAb.netsDuration, spAb.netsFireRate );
			break;
		case 'D':
			name = "Hunter";
			break;
		case 'E':
			name = "Harpoon";
			setHarpoon(spAb.harpoonDamage,spAb.harpoonRange,spAb.harpoonDuration,spAb.harpoonReload);
			break;
		case 'F':
			name = "Barrage Fire";
			// Barrage damage is fixed here from the tower's current stats: base damage times one
			// plus the four modifiers, plus the flat hero bonus. E.g. damage 10 with modifiers
			// 0.2, 0.1, 0 and 0 and a bonus of 2 gives 10 × 1.3 + 2 = 15.
			float dmg = tower.damage * (1f + tower.upgradeDamageMod + tower.damageTempMod + tower.damageMod + tower.heroDamageMod) + tower.heroDamageBonus;
			setBarrage(spAb.barrageShots, spAb.barrageReloadTimer, dmg, tower.damageType);
			break;
		case 'G':
			name = "Cloud of Smoke";
			setSmoke( spAb.smokeDuration,  spAb.smokeSpeedMod,  spAb.smokeDamageRate, 
	                    spAb.smokeReloadTimer,  spAb.smokeRange,  spAb.smokeDamage);
			break;
		case 'H':
			name = "Boiling Oil";
			setOil( spAb.oilDamage,  spAb.oilRange,  spAb.oilFireRate,  spAb.oilSetFire,  spAb.fireDamage,  spAb.fireDuration);
			break;
		case 'I':
			name = "Poison Arrows";
			setPoison( spAb.poisonDamage, spAb.poisonDuration, spAb.poisonDamageRate);
			break;
		case 'J':
			name = "Flaming Arrows";
			setFlaming(spAb.flamingDamage, spAb.flamingDuration, spAb.flamingDamageRate, spAb.diminishingRate);
			break;
		case 'K':
			name = "Dog Kennels";
			break;
		case 'L':
			name = "Iron Discipline";
			break;
		}
	}
	
	/// <summary>
	/// Abilities that build no area, such as critical, harpoon or barrage, leave areaGraphics null,
	/// so these calls do nothing for them.
	/// </summary>
	public void ShowArea() {
		if(areaGraphics != null)
            areaGraphics.GetComponent<Renderer>().enabled = true;
	}
	
	public void HideArea() {
		if(areaGraphics != null)
            areaGraphics.GetComponent<Renderer>().enabled = false;
	}
	
	
	/// <summary>
	/// Ignored until an area exists. Enemies are keyed by their root GameObject, so several
	/// colliders of one enemy count once. Caltrops take only "Enemy", smoke only "FlyingEnemy", oil
	/// ground and water tags, and nets all three. Smoke slows an enemy by subtracting smokeSpeedMod
	/// on entry, which OnTriggerExit adds back.
	/// </summary>
	public void OnTriggerEnter(Collider col) {
		
		if(areaCollider != null) {
			string tag = col.gameObject.tag;
			
			if (name=="Caltrops" && tag =="Enemy") {
				if (!enemiesInSpecialArea.Contains(col.transform.root.gameObject)) {
					enemiesInSpecialArea.Add(col.transform.root.gameObject);
					// The new timer is appended at the same index as the enemy just added, keeping
					// the two lists aligned.
					PersonalTimer timer = new PersonalTimer(damageCaltropsTime);
					enemiesTimers.Add(timer);
				}
			}
				
			if (name=="Cloud of Smoke" && tag =="FlyingEnemy") {
				if (!enemiesInSpecialArea.Contains(col.transform.root.gameObject)) {
					enemiesInSpecialArea.Add(col.transform.root.gameObject);
					PersonalTimer timer = new PersonalTimer(smokeDamageTimer);
					enemiesTimers.Add(timer);
					BaseEnemy enemy = col.transform.root.gameObject.GetComponentInChildren<BaseEnemy>();
					enemy.modSpeed -= smokeSpeedMod;
				}
			}
			
			if (name == "Boiling Oil")
            {
              if (tag == "Enemy" || tag == "WaterEnemy")
              {
                if (!enemiesInSpecialArea.Contains(col.transform.root.gameObject))
                {
                  enemiesInSpecialArea.Add(col.transform.root.gameObject);
    			  
                }
              }
            } 
			
			if (name == "Nets")
			{
				if (tag == "Enemy" || tag == "WaterEnemy" || tag == "FlyingEnemy")
				{
					if (!enemiesInSpecialArea.Contains(col.transform.root.gameObject))
					{
						enemiesInSpecialArea.Add(col.transform.root.gameObject);
						
					}
				}
			} 
				
		}
	}
	
	public void OnTriggerExit(Collider col) {
		
		if(areaCollider != null) {
			string tag = col.gameObject.tag;
			
			if (name=="Caltrops" && tag =="Enemy") {
				if (enemiesInSpecialArea.Contains(col.transform.root.gameObject)) {
					// The index is read before either list changes, so the timer removed is the
					// one paired with this enemy.
					int index = enemiesInSpecialArea.IndexOf(col.transform.root.gameObject);
					enemiesTimers.RemoveAt(index);
					
					enemiesTimers.TrimExcess();
					enemiesInSpecialArea.Remove(col.transform.root.gameObject);
					enemiesInSpecialArea.TrimExcess();
				}
			}
			if (name=="Cloud of Smoke" && tag =="FlyingEnemy") {
				if (enemiesInSpecialArea.Contains(col.transform.root.gameObject)) {
					int index = enemiesInSpecialArea.IndexOf(col.transform.root.gameObject);
					BaseEnemy enemy = col.transform.root.gameObject.GetComponentInChildren<BaseEnemy>();
					enemy.modSpeed += smokeSpeedMod;
					enemiesTimers.RemoveAt(index);
					
					enemiesTimers.TrimExcess();
					enemiesInSpecialArea.Remove(col.transform.root.gameObject);
					enemiesInSpecialArea.TrimExcess();
				}
			}
				
			if (name == "Boiling Oil")
            {
              if (tag == "Enemy" || tag == "WaterEnemy")
              {
                if (enemiesInSpecialArea.Contains(col.transform.root.gameObject))
                {
                    enemiesInSpecialArea.Remove(col.transform.root.gameObject);
                    enemiesInSpecialArea.TrimExcess();
                }
              }
            }
			
			if (name == "Nets")
			{
				if (tag == "Enemy" || tag == "WaterEnemy" || tag == "FlyingEnemy")
            	{
                	if (enemiesInSpecialArea.Contains(col.transform.root.gameObject))
                	{
                    enemiesInSpecialArea.Remove(col.transform.root.gameObject);
                    enemiesInSpecialArea.TrimExcess();
                	}
              	}
			}
				
		}
	}
	
	/// <summary>
	/// Every countdown in here uses fixedDeltaTime, so timings follow the physics step rather than
	/// the frame rate. While the game is paused nothing here runs, as in the towers.
	/// </summary>
	private void FixedUpdate() {
		
		if(!onShootingOnly && !mainMapController.isPaused) {
			if (name=="Caltrops") {
				
				if(enemiesInSpecialArea.Count > 0) {
					for (int i=0; i< enemiesInSpecialArea.Count; i++) {
						GameObject enemy = enemiesInSpecialArea[i];
						if (enemy != null)
						{
							if (enemiesTimers[i].upTimer(1f)) { //will damage each creep once per second
								// A false result from dealDamage is treated as a kill: the tower
								// gets the kill and the enemy's exp, and the enemy leaves both
								// lists at index i.
								if (!enemy.GetComponentInChildren<BaseEnemy>().dealDamage(damageCaltrops,'P',0)) {			
									ownerTower.kills++;
                                    ownerTower.GetExperience(enemy.GetComponentInChildren<BaseEnemy>().exp);
								    enemiesInSpecialArea.Remove(enemy.transform.root.gameObject);
									enemiesTimers.RemoveAt(i);
									enemiesTimers.TrimExcess();
								    enemiesInSpecialArea.TrimExcess();
									i--; // the next enemy has moved into slot i
								}
							}
						}
						else
						{
							// A destroyed enemy leaves a null entry, which is dropped from both
							// lists at the same index.
							enemiesTimers.RemoveAt(i);
							enemiesTimers.TrimExcess();
							
							enemiesInSpecialArea.RemoveAt(i);
							enemiesInSpecialArea.TrimExcess();
							i--;
						}
					}						
				}
			}
			
			if (name=="Cloud of Smoke") {
				// SmokeUpdate may start a fade, and the fade calls below then run in the same
				// step. Damage below reaches only listed enemies, and the list can only fill while
				// the collider is enabled.
				SmokeUpdate();
				
				if (fadingInSmoke) {
					FadeInSmoke();
				}
				if (fadingOutSmoke) {
					FadeOutSmoke();
				}
				
				if(enemiesInSpecialArea.Count > 0) {
					for (int i=0; i< enemiesInSpecialArea.Count; i++) {
						GameObject enemy = enemiesInSpecialArea[i];
						if (enemy != null)
						{
							if (enemiesTimers[i].upTimer(1f)) { //will damage each creep once per second
								if (!enemy.GetComponentInChildren<BaseEnemy>().dealDamage(smokeDamage,'P',0)) {			
									ownerTower.kills++;
                                    ownerTower.GetExperience(enemy.GetComponentInChildren<BaseEnemy>().exp);
								    enemiesInSpecialArea.Remove(enemy.transform.root.gameObject);
									enemiesTimers.RemoveAt(i);
									enemiesTimers.TrimExcess();
								    enemiesInSpecialArea.TrimExcess();
									i--; // the next enemy has moved into slot i
								}
							}
						}
						else
						{
							enemiesTimers.RemoveAt(i);
							enemiesTimers.TrimExcess();
							
							enemiesInSpecialArea.RemoveAt(i);
							enemiesInSpecialArea.TrimExcess();
							i--;
						}
					}						
				}
			}			
			
			
			// One pour damages every enemy in the area at once, shows the oil sprite for 2 s and
			// starts the reload; e.g. with a fire rate of 3 the next pour comes no sooner than 3 s
			// later. Enemies stay listed after a pour, so the next one hits whoever is still
			// inside.
			if (name=="Boiling Oil") {
				if(!reloading) {
					if(enemiesInSpecialArea.Count > 0) {
						GameObject tmpOil;
 						tmpOil = Object.Instantiate(oilSprite, this.transform.position, Quaternion.identity);
                        Object.Destroy(tmpOil, 2.0f);
						this.reloading = true;

						for (int i = 0; i < enemiesInSpecialArea.Count; i++) {
							GameObject enemy = enemiesInSpecialArea[i];
							if (enemy != null)
							{
								if(!enemy.GetComponentInChildren<BaseEnemy>().dealDamage(oilDamage,'P',0)) {			
								    ownerTower.kills++;
                                    ownerTower.GetExperience(enemy.GetComponentInChildren<BaseEnemy>().exp);
								    enemiesInSpecialArea.Remove(enemy.transform.root.gameObject);
								    enemiesInSpecialArea.TrimExcess();
								    i--; // the next enemy has moved into slot i
								}
							}
							else
							{
								enemiesInSpecialArea.RemoveAt(i);
								enemiesInSpecialArea.TrimExcess();
								i--;
							}

						} //END of FOR
							
					} // If there are enemies and oil is ready
				} // If oil is ready
				else
				{
					timer -= Time.fixedDeltaTime;
					if(timer <= 0) {
						reloading = false;
						timer = oilFireRate;
					}
				}
			}
			
			// One net per reload goes to the enemy at index 0, the earliest entry still listed,
			// and that enemy is removed from the list so the next net goes to someone else unless
			// it leaves and re-enters.
			if (name=="Nets") {
				

				if(!reloading)
				{
					if(enemiesInSpecialArea.Count > 0)
					{
						if(enemiesInSpecialArea[0] != null)
						{

							GameObject target = enemiesInSpecialArea[0];
							Transform tarPos = null;

							SpriteRenderer tarPic = target.GetComponentInChildren<SpriteRenderer>();
							Transform[] tChildren = target.GetComponentsInChildren<Transform>();

							// The last child named "Target" wins; with none, tarPos stays null.
							foreach (Transform child in tChildren)
							{
								if (child.name == "Target")
								{
									tarPos = child;
								}
							}

							netInst = Object.Instantiate(netObject, new Vector3(transform.position.x, transform.position.y + 10, 0), Quaternion.identity);
					
					
							netInst.GetComponent<Net>().AttachToEnemy( 
								//damage and range of the net are 1 and 150, as for on the start of development. They will never be changed
						                                          tarPos,tarPic.gameObject.transform,target.GetComponentInChildren<BaseEnemy>(),
																  1,
								                                  150,
						                                          netsDuration, netsSpeedMod);
							enemiesInSpecialArea.RemoveAt(0);
							enemiesInSpecialArea.TrimExcess();
							reloading = true;
		  
						}
						else
						{
							// Destroyed before its net: dropped, so the next enemy is netted.
							enemiesInSpecialArea.RemoveAt(0);
							enemiesInSpecialArea.TrimExcess();
						}
					}
				} 
				else
				{
					netTimer -= Time.fixedDeltaTime;
					if(netTimer <= 0) {
						reloading = false;
						netTimer = netsFireRate;
					}
				}
			}
		
			// Needs enemies in the tower's range; while the range is empty the reload branch runs
			// even when not reloading, so the reload countdown keeps cycling.
			if (name == "Barrage Fire") {
				if(!this.reloading && ownerTower.enemiesInRange.Count > 0) {
					if(!loadingTargets && !shootingPhase) {
						// Phase one only records how many shots are to be assigned; targets are
						// taken from the next step on.
						targets = ownerTower.enemiesInRange.Count;
						tempShots = barrageShots;
						loadingTargets = true;

					} else if(!shootingPhase) {
						// Counted again at each step: enemies leave the range between steps, and
						// destroyed ones are dropped so that every shot has a target entry.
						ownerTower.enemiesInRange.RemoveAll(enemy => enemy == null);
						targets = ownerTower.enemiesInRange.Count;
						if(targets > 0) {
							if(targets >= barrageShots) {
								for (int i=0; i<barrageShots; i++) {
									if (ownerTower.enemiesInRange[i] != null)
									{
										enemyTargets.Add(ownerTower.enemiesInRange[i]);
									}
								}
								loadingTargets = false;
								shootingPhase = true;
								tempShots = barrageShots;
							} else {
								// Each step with fewer enemies than shots adds every current enemy
								// once and leaves tempShots equal to rest, tempShots minus targets
								// clamped at zero. E.g. 5 shots and 2 enemies: tempShots goes 5,
								// 3, 1, 0 over three steps and enemyTargets ends with 6 entries.
								rest = (tempShots-targets);
								if(rest < 0) {
									rest = 0;
								}
								for (int i=0; i<targets; i++) {
									enemyTargets.Add(ownerTower.enemiesInRange[i]);
								}
								tempShots -= (tempShots - rest);
								if (tempShots == 0) {
									loadingTargets = false;
									shootingPhase = true;
									tempShots = barrageShots;
								}
							}
						}
					}else if (!reloadingBetweenArrows){
						// With tempShots reset to barrageShots, this index runs from Count minus
						// barrageShots up to Count minus 1, so 6 entries and 5 shots fire at
						// entries 1 to 5.
						currentArrow = enemyTargets.Count - tempShots;
						GameObject target = enemyTargets[currentArrow];

						if (target != null)
						{
							BaseEnemy enScript = target.GetComponentInChildren<BaseEnemy>();
							SpriteRenderer enPic = target.GetComponentInChildren<SpriteRenderer>();

							Transform[] enChildren = target.GetComponentsInChildren<Transform>();
							Transform enTarget = null;
							foreach (Transform child in enChildren)
							{
								if (child.name == "Target")
								{
									enTarget = child;
								}
							}
							Vector3 towerPos = new Vector3(ownerTower.transform.position.x - 35, ownerTower.transform.position.y + 26, ownerTower.transform.position.z -1);
							GameObject tmpArrow = Object.Instantiate(arrow, towerPos, Quaternion.identity);
							Arrow arrowScript = tmpArrow.GetComponent<Arrow>();
							// Effective penetration, e.g. 10 with a modifier of 0.5 gives 15.
							float penetrationMod = ownerTower.penetration * (1f + ownerTower.penetrationMod);
							arrowScript.ShootArrow(enTarget,ownerTower, enScript, 2.0f,120.0f, damageBarrage, damageTypeBarrage, penetrationMod,enPic);

							Vector3 ArScale = tmpArrow.transform.localScale;
							tmpArrow.transform.localScale = new Vector3(ArScale.x, ArScale.y + mainMapController.arrowSize, ArScale.z);
							
						}
						// A shot whose target is gone still uses up its slot and its gap.
						reloadingBetweenArrows = true;
						tempShots--;
						if(tempShots == 0) {
							// After the last shot the burst ends and the long reload starts;
							// enemyTargets is emptied for the next burst.
							this.shootingPhase = false;
							this.reloading = true;
							enemyTargets.Clear();
						}
					}else {
						
						burstTimer -= Time.fixedDeltaTime;
						if(burstTimer <= 0) {
							reloadingBetweenArrows = false;
							burstTimer = timerBetweenArrows;
						}
						
					}
					
				}else {
					this.barrageReloadTimer -= Time.fixedDeltaTime;
					if(this.barrageReloadTimer <= 0.0f) {
						this.reloading = false;
						this.barrageReloadTimer = this.barrageRate;
					}
				}		
			}
		}
	}
	
}
