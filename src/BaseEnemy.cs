using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// Enemy unit logic. The component sits on a child object; unitMain (the parent) is what moves
/// along the path, while this object carries the sprite and animator.
/// </summary>
public class BaseEnemy : MonoBehaviour
{

    public string enemyName;

    public int damage;

    public float maxHealth;
    public float currentHealth;
    public float speed;
    public float originalSpeed;

    public float phys_res;
    public float mag_res;

    public int exp;
    public int gold;

    public char type;

    public MapManager mainMapController; // Main Map Script
    public EnemiesManager enemiesController;

    private Animator unitAnimator; // Animator for the unit
    private float animationSpeed;
    public SpriteRenderer sprite; // The sprite renderer of the unit
    public Transform spriteTransform; //the transform of the sprite (for sorting layers)

    private Transform targetItem;
    private float targetItemDistance;

    public bool dead;
    public float modHealth;
    public float modDamage;
    public float modSpeed;
    public float modPhysicalRes;
    public float modMagicalRes;
    public float specModPhys;
    public float specModMag;
    public float specModSpeed;

    public int path;
    public int waypoint;
    public Vector3 WPPosition;
    public int nextWaypoint;
    public Vector3 nextWPPosition;
    public float distanceFromCastle;
    public float distanceFromCheckpoint;
    public float totalDist;

    public Transform unitMain;

    private GameObject bloodSplash;
    private GameObject bloodInst;

    private float zBufferMod; // Z buffer mod when using different spawn points

    public bool showHealthBar; 
    public GameObject healthBar;
    public Transform barTransform;
    public Transform hbInteriorTransform;
    public SpriteRenderer hbRenderer;
    public SpriteRenderer hbBorderRenderer;

    public List<int> entryPoints;
    public List<int> exitPoints;
    public bool specialSegmentStarted;
    public bool onSpecialPathSection;

    public float yPercent;
	public float xPercent;
	public float ySpeed;
	public float xSpeed;

    private List<int> waterExitPoints;
    private List<int> waterEntryPoints;
    public bool startOnWater;

    public bool poisoned;
    public bool burning;
    public bool underCover;
    public float poisonResistance;
    public float fireResistance;

    public int gameInstance;

    public float impactTimer = 0.1f;
    public bool underImpact;
    public Vector3 displacementForImpact;
    // The speed a knockback takes away and gives back when it ends.
    float speedBeforeImpact;

    public SapperEnemy sapper;

    public List<TowerManager> towersInAreaOf;

    SpecialSegmentsPathClass specialSegmentsPath;
    TunnelPathClass tunnelPath;
    
    int pathType;
    int indexStart;
    int indexEnd;

    // Use this for initialization
    void Awake()
    {
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
        enemiesController = GameObject.Find("EnemiesManager").GetComponent<EnemiesManager>();
        unitAnimator = gameObject.transform.GetComponent<Animator>();
        animationSpeed = unitAnimator.speed;
        // The parent's instance ID tags this unit, so anything comparing gameInstance must use the
        // parent object, not this one.
        gameInstance = transform.parent.GetInstanceID();

        bloodSplash = (GameObject)Resources.Load("Units/BloodSplash");

        towersInAreaOf = new List<TowerManager>();
    }

    // Use this for initialization
    void Start()
    {
    }

    /* InitEnemy :
     * Changes the attributes of this enemy unit based on the json enemies information  
     * Positions the enemy unit at the begining of their designated path
     * @param path : Path along which this unit will traverse
     * @param stats : Class containing info imported from json enemies file
     */
	public void InitEnemy(int path, Unit stats)
	{
		//Path Parameters
		this.path = path;
		// Type 2 is a tunnel path and type 3 a special-segments path. The casts below assume the
		// path object in the list really is that subclass and would throw otherwise.
		pathType = enemiesController.paths [path].type;
		if(pathType == PathsTotalManager.TUNNEL_PATH) {
			tunnelPath = (TunnelPathClass)enemiesController.paths [path];
		} else if(pathType == PathsTotalManager.FOREST_PATH) {
			specialSegmentsPath = (SpecialSegmentsPathClass)enemiesController.paths [path];
		}

		//Unit stats parameters
        this.enemyName = stats.name;
        this.damage = stats.damage;
		// Health starts full. maxHealth also scales the health bar, so it must be set before any
		// damage is dealt.
		this.currentHealth = maxHealth = stats.health;
		// originalSpeed keeps the base speed, which sappers take back after their work.
		this.originalSpeed = speed = stats.speed;
		this.phys_res = stats.phys_res;
		this.mag_res = stats.mag_res;
        this.exp = stats.exp;
        this.gold = stats.gold;
        this.type = stats.type;

        // Sapper units get their extra behaviour component at spawn. FixedUpdate calls
        // sapper.SapperBehavior only for type 'S', so sapper is non-null exactly when it is used.
        if(this.type == 'S') {
            sapper = gameObject.AddComponent<SapperEnemy>();
            sapper.InitSapper(this);
            
        }

        this.targetItemDistance = 15f;

        
        sprite = this.gameObject.GetComponent<SpriteRenderer>();
        spriteTransform = this.sprite.transform;

        // This compares the GameObject's name, not enemyName, so the depth offset only applies
        // when the object itself is called "Ship".
        switch (this.name) {
		    case "Ship":
                zBufferMod = 35f;
			    break;
            default:
                zBufferMod = 0f;
                break;
        }
        unitMain = transform.parent.transform;
        
        
        unitAnimator.SetInteger("Direction", enemiesController.paths[path].directions[0]);
        animationSpeed = unitAnimator.speed;

        // Amphibians need an AmphibianPathClass. Using the "as" cast on any other path type gives
        // null and throws here.
        if (this.type == 'A')
        {
            startOnWater = (enemiesController.paths[path] as AmphibianPathClass).startInWater;

            waterEntryPoints = (enemiesController.paths[path] as AmphibianPathClass).enterWaterPoints;
            waterExitPoints = (enemiesController.paths[path] as AmphibianPathClass).exitWaterPoints; 

            if (startOnWater)
            {
                unitAnimator.SetBool("Water", true);
                // Units in water move 1.5 times faster. The factor is undone by dividing by 1.5 at
                // a water exit, so entries and exits must alternate along the path.
                this.speed = this.speed * 1.5f;
                transform.root.tag = "UnderwaterEnemy";
            }
        }
        
        waypoint = 0;
        nextWaypoint = 1;
        // A path needs at least two waypoints. The unit snaps to the first one and heads for the
        // second.
        WPPosition = enemiesController.paths[path].waypoints[0];
        nextWPPosition = enemiesController.paths[path].waypoints[1];
        unitMain.position = WPPosition;

        

        var transforms = this.gameObject.transform.parent.GetComponentsInChildren<Transform>();

        foreach (var transf in transforms)
        {
            if (transf.name == "Target")
            {
                this.targetItem = transf;
            }
        }

        positionTargetItem(targetItemDistance, enemiesController.paths[path].directions[0]);
		
		this.showHealthBar = this.mainMapController.showHealthBars;
        CreateHealthBar();

        // Green, the same colour dealDamage uses above two thirds health.
        this.hbRenderer.material.color = new Color(0.0f, 0.65f, 0.16f, 1);

        distanceFromCastle = InitialDistance();

        // Only x and y count toward distance. z is used for draw depth.
        distanceFromCheckpoint = Vector2.Distance(new Vector2(this.unitMain.position.x, unitMain.position.y), new Vector2(nextWPPosition.x, nextWPPosition.y));
        totalDist = distanceFromCastle + distanceFromCheckpoint;

        // This splits speed between the axes in proportion to the remaining x and y offsets. For
        // example, offsets dx=30 and dy=10 give xPercent 75 and yPercent 25. If the unit already
        // sits on the next waypoint, the sum is zero and both become NaN.
        yPercent = (((100f / ((Mathf.Abs((nextWPPosition - this.unitMain.position).y)) + Mathf.Abs((nextWPPosition - this.unitMain.position).x))) * Mathf.Abs((nextWPPosition - this.unitMain.position).y)));
        xPercent = (((100f / ((Mathf.Abs((nextWPPosition - this.unitMain.position).y)) + Mathf.Abs((nextWPPosition - this.unitMain.position).x))) * Mathf.Abs((nextWPPosition - this.unitMain.position).x)));

        ySpeed = this.speed * (yPercent / 100f);
        xSpeed = this.speed * (xPercent / 100f);

        dead = false;
        poisoned = false;
        burning = false;
        underCover = false;
    }

    /* checkKill :
     * checks if damage dealt is lethal  
     * @param damage : damage to be dealt
     * @param type : Damage type
     * @param penetration : Armor penetration of damage dealer
     */
    public bool checkKill(float damage, char type, float penetration) {
        // The same resistance as dealDamage. Example: damage 50, phys_res 10, mods 0, penetration
        // 0.5 gives a threshold of 50 - 10 = 40.
        if (type == 'P' && currentHealth <= damage - (this.phys_res * (1 + Mathf.Clamp(this.modPhysicalRes + specModPhys - penetration, 0f, 1f))) )
        {
            return true;
        }
        else if (type == 'H' && currentHealth <= damage - (this.phys_res * (1 + Mathf.Clamp(this.modPhysicalRes - penetration, 0f, 1f))))
        {
            return true;
        }
        else if (type == 'M' && currentHealth <= damage - (this.mag_res * (1 + Mathf.Clamp(this.modMagicalRes + specModMag - penetration, 0f, 1f))) )
        {
            return true;
        }
        else if (type == 'K' && currentHealth <= damage - (this.mag_res * (1 + Mathf.Clamp(this.modMagicalRes - penetration, 0f, 1f))))
        {
            return true;
        }
        else if (type == 'G' && currentHealth <= damage - poisonResistance)
        {
            return true;
        }
        else if (type == 'F' && currentHealth <= damage - fireResistance)
        {
            return true;
        }
        return false;
    }

    /* dealDamage : 
     * check and deals damage to this enemy unit, also destroys the parent gameObject and kills the unit if health is below zero when done 
     * @param damage : damage to be dealt
     * @param type : Damage type
     * @param penetration : Armor penetration of damage dealer
     */
    public bool dealDamage(float damage, char type, float penetration)
    {
        if (!dead && !underCover) {
            // The resistance multiplier is 1 plus a value clamped to 0..1, so it ranges from 1x to
            // 2x resistance. Penetration can only cancel bonus modifiers, never base resistance. A
            // hit that does not exceed resistance does nothing.
            if (type == 'P' && damage - (this.phys_res * (1 + Mathf.Clamp(this.modPhysicalRes + specModPhys - penetration, 0f, 1f))) > 0)
            {          
                this.currentHealth -= damage - (this.phys_res * (1 + Mathf.Clamp(this.modPhysicalRes + specModPhys - penetration, 0f, 1f)));
                bloodInst = UnityEngine.Object.Instantiate(bloodSplash, new Vector3(spriteTransform.position.x, spriteTransform.position.y, spriteTransform.position.z - 1), Quaternion.identity);
                Destroy(bloodInst, 1.5f);
            }
            else if (type == 'H' && damage - (this.phys_res * (1 + Mathf.Clamp(this.modPhysicalRes - penetration, 0f, 1f))) > 0)
            {
                this.currentHealth -= damage - (this.phys_res * (1 + Mathf.Clamp(this.modPhysicalRes - penetration, 0f, 1f)));
                bloodInst = UnityEngine.Object.Instantiate(bloodSplash, new Vector3(spriteTransform.position.x, spriteTransform.position.y, spriteTransform.position.z - 1), Quaternion.identity);
                Destroy(bloodInst, 1.5f);
            }
            else if (type == 'M' && damage - (this.mag_res * (1 + Mathf.Clamp(this.modMagicalRes + specModMag - penetration, 0f, 1f))) > 0)
            {
                this.currentHealth -= damage - (this.mag_res * (1 + Mathf.Clamp(this.modMagicalRes + specModMag - penetration, 0f, 1f)));
                bloodInst = UnityEngine.Object.Instantiate(bloodSplash, new Vector3(spriteTransform.position.x, spriteTransform.position.y, spriteTransform.position.z - 1), Quaternion.identity);
                Destroy(bloodInst, 1.5f);
            }
            else if (type == 'K' && damage - (this.mag_res * (1 + Mathf.Clamp(this.modMagicalRes - penetration, 0f, 1f))) > 0)
            {
                this.currentHealth -= damage - (this.mag_res * (1 + Mathf.Clamp(this.modMagicalRes - penetration, 0f, 1f)));
                bloodInst = UnityEngine.Object.Instantiate(bloodSplash, new Vector3(spriteTransform.position.x, spriteTransform.position.y, spriteTransform.position.z - 1), Quaternion.identity);
                Destroy(bloodInst, 1.5f);
            }
            else if (type == 'G' && damage - poisonResistance > 0)
            {
                this.currentHealth -= damage - poisonResistance;
            }
            else if (type == 'F' && damage - fireResistance > 0)
            {
                this.currentHealth -= damage - fireResistance;
            }

            if (this.currentHealth <= 0)
            {
                dead = true;
                // dead is set before reporting the kill, so later calls in the same frame are
                // ignored and no double reward is paid.
                enemiesController.addKill(this.name, this.exp, this.gold);

                var unit_go = Resources.Load("Units/EarnedMoney") as GameObject;
                GameObject instantiatedMoney = UnityEngine.Object.Instantiate(unit_go, spriteTransform.position, Quaternion.identity);

                //set money counter attributes
                instantiatedMoney.GetComponent<MoneyOnDeath>().InitMoneyOnDeath(this.gold, this.mainMapController);

                // Destroying the parent removes the whole unit. OnDestroy then cleans up the
                // health bar and the counters.
                Destroy(gameObject.transform.parent.gameObject);
            
                return false;
            }

            else
            {
                if (barTransform != null)
                {
                    // Rescales the inner bar to the health fraction, at 2.0 local width when full.
                    // Then it shifts left by the change in half-width so the bar shrinks from the
                    // right edge toward its left end.
                    float percent = this.currentHealth / this.maxHealth;
                    float startExtentsX = hbRenderer.bounds.extents.x;
                    hbInteriorTransform.localScale = new Vector3(2.0f * percent, hbInteriorTransform.localScale.y, hbInteriorTransform.localScale.z);
                    float newExtentsX = startExtentsX - hbRenderer.bounds.extents.x;

                    // Colour bands: green above 2/3 of max health, yellow from above 1/3 to 2/3,
                    // red at or below 1/3.
                    if (this.currentHealth > ((this.maxHealth / 3) * 2))
                    {
                        hbRenderer.material.color = new Color(0.0f, 0.65f, 0.16f, 1);
                        hbInteriorTransform.localPosition -= new Vector3(newExtentsX, 0, 0);
                    }
                    else if (this.currentHealth <= ((this.maxHealth / 3) * 2) && this.currentHealth > this.maxHealth / 3)
                    {
                        hbRenderer.material.color = new Color(0.98f, 0.89f, 0, 1);
                        hbInteriorTransform.localPosition -= new Vector3(newExtentsX, 0, 0);
                    }
                    else if (this.currentHealth <= this.maxHealth / 3)
                    {
                        hbRenderer.material.color = new Color(0.87f, 0.0f, 0.0f, 1);
                        hbInteriorTransform.localPosition -= new Vector3(newExtentsX, 0, 0);
                    }
                }

                return true;
            }
        }
        return true;
    }

    /* healDamage : 
     * Takes an int and returns this number back towards max health internally 
     * @param heal : int number representing the ammount of life to be returned
     */
    public void healDamage(int heal)
    {
        currentHealth += heal;
        if(currentHealth > maxHealth) {
            currentHealth = maxHealth;
        }
    }

    void Update() {
    }

    /* FixedUpdate : 
     * Every Unity fixed time tick (default set to 20ms) this function calls for the unit behaviors of the enemies (movement and SpecialPath)
     * It also calls for the updates in the health bar position and offset.  
     */
    void FixedUpdate()
    {
        // While paused or after the map ends, movement stops and the animation is frozen by the
        // else branch.
        if (!mainMapController.isPaused && !mainMapController.mapEnded)
        {

            if (underImpact) {
                MoveForImpact(displacementForImpact);
            }
            unitAnimator.speed = animationSpeed;

            // The bar follows the map's switch, which LeftShift + H flips in KeyboardManager.
            showHealthBar = mainMapController.showHealthBars;

            // Sprite depth follows world y, so lower units draw in front. These unit types use a
            // 100-unit-nearer base than the others, and zBufferMod shifts spawn-specific units.
            if (this.type == 'G' || this.type == 'S' || this.type == 'A' || this.type == 'W')
            {
                spriteTransform.localPosition = new Vector3(0, spriteTransform.localPosition.y, unitMain.position.y - 256f + zBufferMod);
            }
            else
            {
                spriteTransform.localPosition = new Vector3(0, spriteTransform.localPosition.y, unitMain.position.y - 356f + zBufferMod);
            }

            if (type != 'S')
            {
                SpecialPathBehavior();
            }
            else {
                sapper.SapperBehavior();
                if(enemiesController.IsPathOpen(path)) {
                    sapper.pathOpen = true;
                }
            }
            
            UpdateHealthBar();
            
            if (!Reached())
            {
                if(type == 'S') {
                    sapper.DropPath();
                }
                // Vertical movement is damped to 0.75 of its share. The step scales with
                // fixedDeltaTime * 30, so speed is in units per 1/30 second. Speed modifiers are
                // additive: specModSpeed 0.5 gives 1.5 times the speed.
                Vector3 moveTo = Vector3.MoveTowards(unitMain.position, nextWPPosition, (ySpeed * 0.75f + xSpeed) * (1 + modSpeed + specModSpeed) * Time.fixedDeltaTime * 30);
                unitMain.position = new Vector3(moveTo.x, moveTo.y, moveTo.z);
                totalDist = distanceFromCastle + distanceFromCheckpoint;
            }

            else
            {

                // On the last waypoint nothing advances, so the unit stays parked at the end.
                if (waypoint < enemiesController.paths[path].waypoints.Count - 1)
                {
                    // directions[waypoint] is read before the increment, so each direction entry
                    // belongs to the segment leaving that waypoint.
                    unitAnimator.SetInteger("Direction", enemiesController.paths[path].directions[waypoint]);
                    positionTargetItem(targetItemDistance / Time.timeScale, enemiesController.paths[path].directions[waypoint]);

                    if (type == 'A') {
                        if (waterEntryPoints.Contains(waypoint))
                        {
                            unitAnimator.SetBool("Water", true);
                            speed = speed * 1.5f;

                            transform.root.tag = "UnderwaterEnemy";
                            // Toggling the collider off and on makes the physics system
                            // re-register it after the tag change.
                            transform.parent.gameObject.GetComponentInChildren<MeshCollider>().enabled = false;
                            transform.parent.gameObject.GetComponentInChildren<MeshCollider>().enabled = true;

                        }
                        else if (waterExitPoints.Contains(waypoint))
                        {
                            unitAnimator.SetBool("Water", false);
                            speed = speed / 1.5f;

                            transform.root.tag = "Enemy";
                            transform.parent.gameObject.GetComponentInChildren<MeshCollider>().enabled = false;
                            transform.parent.gameObject.GetComponentInChildren<MeshCollider>().enabled = true;

                        } 
                    }
                    

                    // nextWaypoint still holds the old index here, so this reads the new target
                    // before both counters advance.
                    nextWPPosition = enemiesController.paths[path].waypoints[nextWaypoint];

                    waypoint++;
                    nextWaypoint++;
                    distanceFromCastle = DistanceOnWaypoint();
                    totalDist = distanceFromCheckpoint + distanceFromCastle;

                    // Recomputed from the current position toward the new target, with the same
                    // axis split as in InitEnemy.
                    yPercent = (((100f / ((Mathf.Abs((nextWPPosition - this.unitMain.position).y)) + Mathf.Abs((nextWPPosition - this.unitMain.position).x))) * Mathf.Abs((nextWPPosition - this.unitMain.position).y)));
                    xPercent = (((100f / ((Mathf.Abs((nextWPPosition - this.unitMain.position).y)) + Mathf.Abs((nextWPPosition - this.unitMain.position).x))) * Mathf.Abs((nextWPPosition - this.unitMain.position).x)));

                    ySpeed = this.speed * (yPercent / 100f);
                    xSpeed = this.speed * (xPercent / 100f);
                }
            }
        }
        else {
            unitAnimator.speed = 0;
        }
    }

    /* positionTargetItem
     * Adjusts the position of the "Target" item attached to all enemies, these adjustments keep them directly ahead of the enemy unit preventing towers from blocking
     * @param dist : the distance to maintain from the unit
     * @param dir : the direction to which to check for the target
     */
    private void positionTargetItem(float dist, int dir) {
        switch(dir) {
            case 0:
                targetItem.localPosition = new Vector3(dist, spriteTransform.localPosition.y, 0);
                break;
            case 1:
                targetItem.localPosition = new Vector3(spriteTransform.localPosition.x, dist, 0);
                break;
            case 2:
                targetItem.localPosition = new Vector3(-dist, spriteTransform.localPosition.y, 0);
                break;
            case 3:
                targetItem.localPosition = new Vector3(spriteTransform.localPosition.x, -dist, 0);
                break;
        }
    }

    /* OnDestroy: 
     * Destroys the health bar of the unit and updates the enemies manager counters.  
     */
    void OnDestroy() {
        Destroy(healthBar);

        // Only the worker frees its path; a helper's death leaves the worker in place.
        if(type == 'S' && sapper.mainWorker) {
            enemiesController.workingSappers.Remove(path);
        }

        // This decrement runs on every destroy, including scene unload, not only on kills.
        enemiesController.stillOnThePath--;
    }

    /* Reached :
     * Checks if the unit has reached the next waypoint on the path 
     */
    bool Reached()
    {
        distanceFromCheckpoint = Vector2.Distance(new Vector2(this.unitMain.position.x, unitMain.position.y), new Vector2(nextWPPosition.x, nextWPPosition.y));

        // The tolerance is 0.05. A step longer than the remaining distance still lands exactly on
        // the target because MoveTowards clamps it.
        if (distanceFromCheckpoint < 0.05f)
        {
            return true;
        }
        return false;
    }

    /* SpecialPathBehaviors :
     * Checks the conditions on the special types of path such as tunnels and special segments
     * For tunnels: hides the sprite and moves the collider behind the walls to prevent attacks from towers as well as garriosn units
     * For special segments: Impose speed, and resistance penalties on the enemy units, depending on rating and circumstances
     */
    public void SpecialPathBehavior() {


        if (pathType == PathsTotalManager.TUNNEL_PATH) {
            indexStart = tunnelPath.tunnelsEntrances.IndexOf(waypoint); 
        }
        else if (pathType == PathsTotalManager.FOREST_PATH)
        {
            indexStart = specialSegmentsPath.specialSegmentsEntrances.IndexOf(waypoint);
        }

        // If the path is neither type 2 nor type 3, indexStart keeps its previous value (0 at
        // first), so those paths take the exit branch with a stale indexEnd.
        if (indexStart != -1)
        {
            if (!onSpecialPathSection)
            {
                onSpecialPathSection = true;

                if (pathType == PathsTotalManager.TUNNEL_PATH)
                {
                    if (!specialSegmentStarted)
                    {
                        specialSegmentStarted = true;

                        sprite.GetComponent<Renderer>().enabled = false;

                        Vector3 change = unitMain.gameObject.GetComponentInChildren<MeshCollider>().transform.localPosition;
                        // Pushing the collider back to z 150 puts it behind the tunnel walls so
                        // towers cannot hit it. The exit branch restores it to 0.
                        change = new Vector3(change.x, change.y, 150f);
                        unitMain.gameObject.GetComponentInChildren<MeshCollider>().transform.localPosition = change;
                    }
                }
                else if (pathType == PathsTotalManager.FOREST_PATH)
                {
                    if (!specialSegmentStarted)
                    {
                        specialSegmentStarted = true;

                        // Sapper and 'R' units keep their speed in special segments, but still
                        // take the resistance modifiers.
                        if (this.type != 'S' && this.type != 'R') {
                            specModSpeed = specialSegmentsPath.speedMod;
                        }

                        specModPhys = specialSegmentsPath.physMod;
                        specModMag = specialSegmentsPath.magMod;
                    }
                }
            }
        }
        else
        {

            if (pathType == PathsTotalManager.TUNNEL_PATH)
            {
                indexEnd = tunnelPath.tunnelsExits.IndexOf(waypoint);
            }
            else if (pathType == PathsTotalManager.FOREST_PATH)
            {
                indexEnd = specialSegmentsPath.specialSegmentsExits.IndexOf(waypoint);
            }

            if (indexEnd != -1)
            {
                // Make sure that the unit actually has checked this off its own as waypoint
                // because the reaching is done via an approximation at other parts of the code
                bool indexActive = false;

                if (pathType == PathsTotalManager.TUNNEL_PATH)
                {
                    indexActive = waypoint == tunnelPath.tunnelsExits[indexEnd];
                }
                else if (pathType == PathsTotalManager.FOREST_PATH)
                {
                    indexActive = waypoint == specialSegmentsPath.specialSegmentsExits[indexEnd];
                }

                if (indexActive && onSpecialPathSection) {
                    onSpecialPathSection = false;

                    if (pathType == PathsTotalManager.TUNNEL_PATH)
                    {
                        specialSegmentStarted = false;

                        sprite.GetComponent<Renderer>().enabled = true;

                        Vector3 change = unitMain.gameObject.GetComponentInChildren<MeshCollider>().transform.localPosition;
                        change = new Vector3(change.x, change.y, 0f);
                        unitMain.gameObject.GetComponentInChildren<MeshCollider>().transform.localPosition = change;
                    }
                    else
                    {
                        specialSegmentStarted = false;

                        specModSpeed = 0f;
                        specModPhys = 0f;
                        specModMag = 0f;
                    }
                }
            }
        }
    }

    /* CreateHealthBar : 
     * Creates the health bar of the enemy, also positions and keeps track of the elements slightly above the head of the enemy
     */
    public void CreateHealthBar()
    {
        GameObject go1 = (GameObject)(Resources.Load("TotalUnits/HB/HealthBar"));
        // Spawned as a separate root object, not a child. OnDestroy must remove it explicitly.
        healthBar = UnityEngine.Object.Instantiate(go1, new Vector3(this.transform.position[0], Mathf.Round(this.transform.position[1] + 20), this.transform.position[2] + 1), Quaternion.identity);
        barTransform = healthBar.transform;
        var children = healthBar.GetComponentsInChildren<Transform>();
        foreach (var child in children)
        {
            if (child.tag == "healthBar")
            {
                hbInteriorTransform = child;
                hbRenderer = hbInteriorTransform.GetComponent<SpriteRenderer>();
            }
            if (child.tag == "healthBarBorder")
            {
                hbBorderRenderer = child.GetComponent<SpriteRenderer>();
               
            }
        }
        if (showHealthBar)
        {
            hbRenderer.enabled = true;
            hbBorderRenderer.enabled = true;
        }
        else
        {
            hbRenderer.enabled = false;
            hbBorderRenderer.enabled = false;
        }
    }

    /* UpdateHealthBar: 
     * Updates the healthBars offset and showing conditions in game 
     */
    public void UpdateHealthBar()
    {
        if (barTransform != null)
        {

            // Follows the unit at 15 units above each frame, while the spawn position used 20.
            barTransform.position = new Vector3(this.transform.position[0], this.transform.position[1] + 15, this.transform.position[2] + 1);

            // Hiding at zero health is overridden by the showHealthBar check below in the same
            // call.
            if (currentHealth <= 0)
            {
                hbRenderer.enabled = false;
                hbBorderRenderer.enabled = false;
            }

            if (showHealthBar)
            {
                hbRenderer.enabled = true;
                hbBorderRenderer.enabled = true;
            }
            else
            {
                hbRenderer.enabled = false;
                hbBorderRenderer.enabled = false;
            }
        }
    }

    /* setDirection :
     * sets the direction of the units animator 
     * @param uAnimator : the animator component of the unit
     * @param dir : the direction to which to set the animator
     */
    void setDirection(Animator uAnimator, int dir) {
        uAnimator.SetInteger("Direction", dir);
    }

    /* ReturnTargetItem : 
     * Returns the "Target" Item so towers can target it
     */

    public Transform ReturnTargetItem()
    {
        var transforms = gameObject.transform.parent.GetComponentsInChildren<Transform>();

        foreach (var transf in transforms)
        {
            if (transf.name == "Target")
            {
                return transf;
            }
        }
        return null;
    }

    /* InitialDiatnce : 
     * Calculates the intial distnace from the castle when this unit is first spawned 
     */
    public float InitialDistance() {
        float dist = 0;
        for (int i = 1; i < enemiesController.paths[path].waypoints.Count - 1; i++) {
            dist += enemiesController.paths[path].distances[i];
        }
        return dist;
    }

    /* DistanceOnWaypoint : 
     * Calculates the distance of the current unit from the castle towards the end of the path
     */
    public float DistanceOnWaypoint() {
        float dist = 0;
        for (int i = waypoint; i < enemiesController.paths[path].waypoints.Count - 1; i++) {
            dist += enemiesController.paths[path].distances[i];
        }
        return dist;
    }

    /* OnImpact : 
     * Takes the point of impact of a bomb projectile or an earthquake and calculates the direction unit should be flung towards based on the relative position 
     * @param impact : Vector3 position in world of the position of impact
     */
    public void OnImpact(Vector3 impact) {
        // Only x and y are kept. If the impact is at the unit's exact position, the direction is
        // zero and the unit does not move.
        Vector2 searchVector = unitMain.position - impact;
        searchVector.Normalize();
        Vector3 dir = new Vector3(searchVector.x, searchVector.y, 0);
        displacementForImpact = dir;
        displacementForImpact.Normalize();
        if (!underImpact)
        {
            speedBeforeImpact = speed;
        }
        underImpact = true;
        unitAnimator.speed = 0;
    }

    /* MoveForImpact :
     * Moves this unit towards a given direction later 
     * @param dir : Vector3 direction towards which to move
     */
    public void MoveForImpact(Vector3 dir) {
        if (impactTimer <= 0)
        {
            underImpact = false;
            impactTimer = 0.1f;
            unitAnimator.speed = animationSpeed;
            speed = speedBeforeImpact;
            // Speeds recomputed at a waypoint during the impact came from speed 0.
            ySpeed = speed * (yPercent / 100f);
            xSpeed = speed * (xPercent / 100f);
        }
        else
        {
            speed = 0;
            unitAnimator.speed = 0;
            impactTimer -= Time.fixedDeltaTime;
            unitMain.position += (dir / 1.5f);
        }
    }
}
