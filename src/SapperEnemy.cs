/*
 * Drives a sapper enemy along paths blocked by an obstacle. On a blow path, sappers halt at a blow
 * point and destroy the obstacle when a countdown ends; on tunnel or forest paths, they move
 * slowly from an entrance waypoint to an exit waypoint. InitSapper must run before SapperBehavior,
 * which is called repeatedly and rewrites the BaseEnemy's speed fields. Sappers on one path
 * cooperate through the controller's workingSappers dictionary, which is keyed by path index and
 * holds the main worker; later arrivals shorten its countdown or raise its speed. When the work
 * ends, the controller opens the path and the entry is removed.
 */
using UnityEngine;

public class SapperEnemy : MonoBehaviour
{
	/// <summary>
	/// Owning enemy; every speed, direction and waypoint value this class reads or writes lives on
	/// it.
	/// </summary>
	BaseEnemy baseEnemy;
	EnemiesManager enemiesController;
	
	/// <summary>
	/// path is the index into enemiesController.paths and also the key for this path's entries in
	/// workingSappers.
	/// </summary>
	int path,pathType,specialSegmentType;
	public int destroyPosition,startPassage,finishPassage;
			
	/// <summary>
	/// Set once the obstacle is destroyed or the exit is reached; after that SapperBehavior only
	/// restores normal movement.
	/// </summary>
	public bool pathOpen;
	/// <summary>
	/// timerDigger is the full countdown in seconds, picked by difficulty. subTimerDigger is the
	/// running copy: it is lowered by Time.fixedDeltaTime on each call and by helpers'
	/// bonusToHelpBlowing, then reset to timerDigger when it expires.
	/// </summary>
	public float timerDigger;
	public float subTimerDigger;
	
	float dropDirtTimer = 0.4f; //Cada cuanto se reemplaza el camino por suciedad
	/// <summary>
	/// The first dirt patch needs 0.5 seconds of accumulated time; each later one needs
	/// dropDirtTimer, 0.4.
	/// </summary>
	float dropDirtSubtimer = 0.5f;
	
	/// <summary>
	/// bonusToHelpBlowing is subtracted from the main worker's countdown when this sapper joins it
	/// on a blow path; bonusToHelpDigging is added to the main worker's speed when this sapper
	/// joins it on a tunnel or forest path.
	/// </summary>
	public float bonusToHelpBlowing,bonusToHelpDigging;
	/// <summary>
	/// Slowed speed of a main worker inside a tunnel or forest section, set in InitSapper as a
	/// difficulty-dependent fraction of the base speed.
	/// </summary>
	public float speedDigging;
	
	public bool digging;
	/// <summary>
	/// True while a helper has entered the section but is still more than 1.5 units from the main
	/// worker.
	/// </summary>
	public bool reachingWorker;
	public bool startReached;
	/// <summary>
	/// BaseEnemy speed captured in InitSapper and restored after a blow-path halt.
	/// </summary>
	public float saveSpeed;
	
	public bool onSpecialPathSection;
	public bool specialModifiers;
		
	//Audio
	AudioSource timerSound;
	AudioSource explosionSound;
	AudioSource[] soundSources;
	
	//Refs
	GameObject workingSapper;
	/// <summary>
	/// Cached main worker of this path and its sapper component; both stay null until resolved from
	/// workingSappers.
	/// </summary>
	SapperEnemy workingSapperScript;
	
	GameObject explosion;
	GameObject dirtPathForSappers;
		
	public bool mainWorker; //Todos te ayudan, el unico que no ayudes con tu pico a abrir paso, es el que realiza la explosion o marca el camino con suciedad.
	public bool startDroppingPath; 
	
	SpecialSegmentsPathClass specialSegmentsPath;
	TunnelPathClass tunnelPath;
	BlowPathClass blowPath;	
	
	/// <summary>
	/// Positions of the current waypoint in the blow-point, entrance and exit lists; each is -1
	/// when the waypoint is not in that list.
	/// </summary>
	int indexOfBlowPoint,indexStart,indexEnd;
	
	// Use this for initialization
	public void InitSapper(BaseEnemy parent) 
	{	
		baseEnemy = parent;
		path=baseEnemy.path;
		enemiesController=baseEnemy.enemiesController;
		saveSpeed = baseEnemy.speed;
		
		pathType=enemiesController.paths[path].type;

		switch(pathType)	
		{
			case PathsTotalManager.BLOW_PATH:
				blowPath=(BlowPathClass)enemiesController.paths[path];
			break;
			case PathsTotalManager.TUNNEL_PATH:
				tunnelPath=(TunnelPathClass)enemiesController.paths[path];
			break;
			case PathsTotalManager.FOREST_PATH:
				specialSegmentsPath=(SpecialSegmentsPathClass)enemiesController.paths[path];
			break;
		}
		
		// Audio sources come from the parent GameObject and are later read by index: 0 is played
		// during a blow-path countdown, 1 on an explosion, and 2 while digging on tunnel and
		// forest paths.
		soundSources=gameObject.transform.parent.GetComponents<AudioSource>();
		
		foreach(AudioSource audio in soundSources)
		{	
			// Registered with the sound controller here and removed again in OnDestroy.
			GUIManager.GUIMain.mainMapController.soundController.AddSFXTrack(audio);
		}
		
		explosion=(GameObject)Resources.Load("Units/ExplosionSprite");
		dirtPathForSappers=(GameObject)Resources.Load("Units/DirtPatch");
		
		// Harder levels shorten the countdown and raise the helper bonuses and digging speed. For
		// example, Normal with base speed 2 gives a 3 second countdown and a speedDigging of 0.9.
		// Any level other than 0 to 3 leaves these fields unchanged.
		switch(baseEnemy.mainMapController.getDifficultLevel())
		{
				case 0:	//Easy		
					subTimerDigger=timerDigger=4;
					bonusToHelpBlowing=0.5f;
					bonusToHelpDigging=0.1f;
					speedDigging=baseEnemy.speed*0.3f;
				break;
				case 1:	//Normal			
					subTimerDigger=timerDigger=3;	
					bonusToHelpBlowing=1.0f;
					bonusToHelpDigging=0.2f;	
					speedDigging=baseEnemy.speed*0.45f;
				break;
				case 2: //Hard				
					subTimerDigger=timerDigger=2;
					bonusToHelpBlowing=1.0f;
					bonusToHelpDigging=0.3f;	
					speedDigging=baseEnemy.speed*0.5f;		
				break;
				case 3: //Insane				
					subTimerDigger=timerDigger=1;					
					bonusToHelpBlowing=1.0f;
					bonusToHelpDigging=0.4f;	
					speedDigging=baseEnemy.speed*0.55f;				
				break;
		}				
		
		startReached=false;
		onSpecialPathSection=false;
		specialModifiers=false;
	}
	
	/// <summary>
	/// Spawns an explosion sprite at the sapper, destroys it after 2 seconds, and plays audio
	/// source 1.
	/// </summary>
	public void detonateExplosive()
	{		
		GameObject tempObj = Instantiate (explosion,this.transform.position,Quaternion.identity);
		Destroy (tempObj,2);		
		soundSources[1].Play();			
	}
	
	public void DropPath()
	{
		// Within SapperBehavior, startDroppingPath is set only by a forest-path main worker. Each
		// call counts down by the fixed timestep and, on expiry, drops a dirt patch at the
		// sapper's position.
		if(startDroppingPath)
		{ 
			dropDirtSubtimer -= Time.fixedDeltaTime;
			if(dropDirtSubtimer <= 0)
			{						
				dropDirtSubtimer = dropDirtTimer;
				// The patch is placed at z 1, and its x and y scale are each shifted by a random
				// amount between -8 and 8.
				GameObject dirtPath = Instantiate (dirtPathForSappers, new Vector3(this.transform.position.x, this.transform.position.y, 1), Quaternion.identity);
				dirtPath.transform.localScale = new Vector3(dirtPath.transform.localScale.x + Random.Range(-8f, 8f), dirtPath.transform.localScale.y + Random.Range(-8f, 8f), 1);
			}				
		}
	}
	
	void OnDestroy()
	{
		// Only the worker removes the path's entry, so a helper's death leaves the worker in place.
		if(mainWorker)
			enemiesController.workingSappers.Remove(path);
		// Unregisters the audio sources that InitSapper added to the sound controller.
		foreach(AudioSource audio in soundSources)
			GUIManager.GUIMain.mainMapController.soundController.RemoveSFXTrack(audio);
	}
		
	/// <summary>
	/// Per-call state machine chosen by path type; it changes movement only through BaseEnemy's
	/// speed, xSpeed and ySpeed. A blow path halts at each blow point until a countdown ends, while
	/// tunnel and forest paths are handled together from entrance to exit.
	/// </summary>
	public void SapperBehavior() 
	{
		if(pathType == PathsTotalManager.BLOW_PATH) //- BlowPathClass
		{ 
			if(!pathOpen)
			{
				// A non-negative index means the current waypoint is a blow point; the same index
				// later selects the obstacle to destroy.
				indexOfBlowPoint=blowPath.blowPoints.IndexOf(baseEnemy.waypoint);//Si se pasó del punto a destruir
				
				if(indexOfBlowPoint != -1) //If reached our destruction point
				{				
					// First call at the blow point: the sapper registers with the path and halts,
					// then either shortens the existing main worker's countdown or becomes the
					// main worker and starts audio 0.
					if(!startReached) //Stop Moving
					{
						enemiesController.AddSapperToPath(path, gameObject.transform.parent.gameObject); //First Sapper Is Main Worker
						startReached = true;
						digging = true;																
						
						baseEnemy.speed = 0;
						baseEnemy.ySpeed = 0;
						baseEnemy.xSpeed = 0;												
						
						if(enemiesController.WorkingCheck(path))
						{							
							// Example: on Normal, a worker with 3 seconds left drops to 2 when one
							// helper arrives.
							enemiesController.workingSappers[path].GetComponentInChildren<BaseEnemy>().sapper.subTimerDigger -= bonusToHelpBlowing;														
						}
						else
						{
							//If The Path Don't Have Any Sapper Working, We Start The Work.
							enemiesController.workingSappers.Add(path, gameObject.transform.parent.gameObject);									
							enemiesController.AddSapperToPath(path, gameObject.transform.parent.gameObject); //First Sapper Is Main Worker
							soundSources[0].Play();
							mainWorker=true;						
						}
					}
					else
					{										
						// On later calls, the main worker is resolved once: if the path has none,
						// the first sapper in the path is made main worker; otherwise the entry is
						// cached.
						if(workingSapper == null)
						{ 
							if(!enemiesController.WorkingCheck(path))
							{							
								enemiesController.workingSappers.Add(path,enemiesController.firstSapperInPath(path));
								enemiesController.firstSapperInPath(path).GetComponentInChildren<BaseEnemy>().sapper.mainWorker=true;
							}
							else
							{
								workingSapper=enemiesController.workingSappers[path];	
								workingSapperScript=workingSapper.GetComponentInChildren<BaseEnemy>().sapper;
							}
						}
						
						// Each sapper runs its own countdown. When it reaches zero, the sapper
						// resets it, restores saveSpeed and recomputes its direction, and the next
						// call falls through to the explosion branch.
						if(digging)
						{						
							if(subTimerDigger<=0)
							{																
								digging = false;	
								subTimerDigger = timerDigger;
								
								baseEnemy.speed = saveSpeed;
								// Speed is split by each axis's share of the Manhattan distance to
								// the next waypoint. With dx 3 and dy 1, yPercent is 25 and
								// xPercent 75, so speed 2 gives ySpeed 0.5 and xSpeed 1.5. The
								// same split is repeated wherever speed changes.
								baseEnemy.yPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.y-baseEnemy.unitMain.position.y);
								baseEnemy.xPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.x-baseEnemy.unitMain.position.x);
								baseEnemy.ySpeed = baseEnemy.speed * (baseEnemy.yPercent /100);
								baseEnemy.xSpeed=  baseEnemy.speed * (baseEnemy.xPercent / 100);						
							}
							else
							{
								subTimerDigger -= Time.fixedDeltaTime;
							}
						}
						else //Create the Explosion And Open the Path
						{						
							// Destroys the obstacle at the blow point's index, swaps countdown
							// audio for explosion audio, resumes movement and tells the controller
							// to open the path; pathOpen stops this branch from running again for
							// this sapper.
							Destroy(blowPath.obstacles[indexOfBlowPoint]); //Opena Way To Next Point			
							
							soundSources[0].Stop();						
							soundSources[1].Play();
							
							baseEnemy.speed = saveSpeed;
							baseEnemy.yPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.y-baseEnemy.unitMain.position.y);
							baseEnemy.xPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.x-baseEnemy.unitMain.position.x);							
							baseEnemy.ySpeed = baseEnemy.speed * (baseEnemy.yPercent /100);
							baseEnemy.xSpeed=  baseEnemy.speed * (baseEnemy.xPercent / 100);
							
							pathOpen=true;
							enemiesController.OpenNewPath(path);
							enemiesController.workingSappers.Remove(path);
							
							// This explosion sprite lasts 3 seconds, one more than in
							// detonateExplosive.
							GameObject tempObj = Instantiate (explosion,this.transform.position,Quaternion.identity);
							Destroy (tempObj,3);		
						}
					}
				}
			}
			else
			{			
				// Once the path is open, full speed and direction are reapplied on every call.
				baseEnemy.speed = saveSpeed;
				baseEnemy.yPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.y-baseEnemy.unitMain.position.y);
				baseEnemy.xPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.x-baseEnemy.unitMain.position.x);
				baseEnemy.ySpeed = baseEnemy.speed * (baseEnemy.yPercent /100);
				baseEnemy.xSpeed=  baseEnemy.speed * (baseEnemy.xPercent / 100);
			}
		}
		else if(pathType == PathsTotalManager.TUNNEL_PATH || pathType == PathsTotalManager.FOREST_PATH)
		{						
			if(!pathOpen)
			{				
				// Entrance and exit lists come from whichever typed path InitSapper cached.
				if(pathType == PathsTotalManager.TUNNEL_PATH)					
					indexStart=tunnelPath.tunnelsEntrances.IndexOf(baseEnemy.waypoint); 									
				else				
					indexStart=specialSegmentsPath.specialSegmentsEntrances.IndexOf(baseEnemy.waypoint);
								
				if(indexStart != -1) //If Reached The Entrance
				{						
					// First call at the entrance: the sapper registers, hides the unit in a tunnel
					// or applies the section's physical and magic modifiers in a forest, then
					// joins or becomes the main worker.
					if(!startReached)
					{
						enemiesController.AddSapperToPath(path, gameObject.transform.parent.gameObject); //First Sapper Is Main Worker
						
						startReached = true;
						reachingWorker = false;
						onSpecialPathSection=true;
						
						if(pathType==PathsTotalManager.TUNNEL_PATH)
						{
							baseEnemy.sprite.GetComponent<Renderer>().enabled=false;
							baseEnemy.underCover=true;
							
							// In a tunnel, the child MeshCollider is moved to local z 150; it is
							// set back to 0 at the exit.
							Vector3 pos=baseEnemy.unitMain.gameObject.GetComponentInChildren<MeshCollider>().transform.localPosition;
							pos=new Vector3(pos.x,pos.y,150);
							baseEnemy.unitMain.gameObject.GetComponentInChildren<MeshCollider>().transform.localPosition=pos;
						}
						else if(!specialModifiers)
						{						
							specialModifiers=true;							
							
							baseEnemy.specModPhys=specialSegmentsPath.physMod;
							baseEnemy.specModMag=specialSegmentsPath.magMod;
						}
						
						if(enemiesController.WorkingCheck(path))
						{							
							workingSapper=enemiesController.workingSappers[path];
							
							if(workingSapper == null)
							{
								
								if(!enemiesController.WorkingCheck(path))
								{							
									enemiesController.workingSappers.Add(path,enemiesController.firstSapperInPath(path));
									enemiesController.AddSapperToPath(path, gameObject.transform.parent.gameObject); //First Sapper Is Main Worker
									mainWorker=true;
								}
								else
								{
									workingSapper=enemiesController.workingSappers[path];	
									workingSapperScript=workingSapper.GetComponentInChildren<BaseEnemy>().sapper;
								}
							}							
							
							// A helper within 1.5 units of the main worker joins at once;
							// otherwise reachingWorker makes later calls keep checking the
							// distance.
							if(Vector3.Distance(baseEnemy.unitMain.position,workingSapper.transform.position) <= 1.5f)
							{
								reachingWorker = false;
								digging = true;
								workingSapperScript = workingSapper.GetComponentInChildren<BaseEnemy>().sapper;
								
								// speedSaver exceeds the worker's current speed whenever
								// bonusToHelpDigging is positive, so the helper takes the worker's
								// speed and the worker's speedDigging is set to that speed; the
								// else branch gives both the sum.
								float speedSaver=workingSapperScript.baseEnemy.speed+bonusToHelpDigging;
								
								
								if(speedSaver > workingSapperScript.baseEnemy.speed)
								{
									workingSapperScript.speedDigging=workingSapperScript.baseEnemy.speed;
									baseEnemy.speed=workingSapperScript.baseEnemy.speed;
									baseEnemy.yPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.y-baseEnemy.unitMain.position.y);
									baseEnemy.xPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.x-baseEnemy.unitMain.position.x);
									baseEnemy.ySpeed = baseEnemy.speed * (baseEnemy.yPercent /100);
									baseEnemy.xSpeed=  baseEnemy.speed * (baseEnemy.xPercent / 100);								
								}
								else
								{
									workingSapperScript.speedDigging=speedSaver;
									workingSapperScript.baseEnemy.speed=speedSaver;
									baseEnemy.speed=speedSaver;
									baseEnemy.yPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.y-baseEnemy.unitMain.position.y);
									baseEnemy.xPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.x-baseEnemy.unitMain.position.x);
									baseEnemy.ySpeed = baseEnemy.speed * (baseEnemy.yPercent /100);
									baseEnemy.xSpeed=  baseEnemy.speed * (baseEnemy.xPercent / 100);
								}
								soundSources[2].Play();							
							}
							else
							{								
								reachingWorker = true;
							}
						}
						else
						{										
							// With no main worker yet, this sapper becomes it. In a tunnel, it
							// asks the controller to build a tunnel access using the direction
							// stored for its waypoint; in a forest, it starts dropping dirt. It
							// then slows to speedDigging.
							if(pathType == PathsTotalManager.TUNNEL_PATH)
								enemiesController.buildTunnelAccess(this.transform.position,tunnelPath.directions[baseEnemy.waypoint],true);							
							else						
								startDroppingPath=true;
								
							enemiesController.workingSappers.Add(path, gameObject.transform.parent.gameObject);									
							enemiesController.AddSapperToPath(path, gameObject.transform.parent.gameObject); //First Sapper Is Main Worker
							digging = true;
							mainWorker=true;					
							
							baseEnemy.speed=speedDigging;
							baseEnemy.yPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.y-baseEnemy.unitMain.position.y);
							baseEnemy.xPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.x-baseEnemy.unitMain.position.x);
							baseEnemy.ySpeed = baseEnemy.speed * (baseEnemy.yPercent /100);
							baseEnemy.xSpeed=  baseEnemy.speed * (baseEnemy.xPercent / 100);
							
							soundSources[2].Play();
							
							// With a fixed timestep under 0.5 seconds, this first call only lowers
							// the subtimer, so no patch appears yet.
							DropPath();
						}
					}					
					else if(reachingWorker)
					{
						if(workingSapper == null)
						{ 
							if(!enemiesController.WorkingCheck(path))
							{							
								enemiesController.workingSappers.Add(path,enemiesController.firstSapperInPath(path));
								enemiesController.firstSapperInPath(path).GetComponentInChildren<BaseEnemy>().sapper.mainWorker=true;
							}
							else
							{
								workingSapper=enemiesController.workingSappers[path];	
								workingSapperScript=workingSapper.GetComponentInChildren<BaseEnemy>().sapper;
							}
						}	
						else if(Vector3.Distance(baseEnemy.unitMain.position,workingSapper.transform.position) <= 1.5f)
						{
							reachingWorker = false;
							digging = true;

							
							workingSapperScript = workingSapper.GetComponentInChildren<BaseEnemy>().sapper;
							
							// Here the cap is the worker's originalSpeed. With originalSpeed 2,
							// worker speed 0.9 and bonus 0.2, both move at 1.1. At worker speed
							// 1.9, the sum 2.1 exceeds 2, so the worker's speedDigging becomes 2
							// and the helper takes 1.9.
							float speedSaver=workingSapperScript.baseEnemy.speed+bonusToHelpDigging;							
							
							if(speedSaver > workingSapperScript.baseEnemy.originalSpeed)
							{
								workingSapperScript.speedDigging=workingSapperScript.baseEnemy.originalSpeed;
								baseEnemy.speed=workingSapperScript.baseEnemy.speed;
								baseEnemy.yPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.y-baseEnemy.unitMain.position.y);
								baseEnemy.xPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.x-baseEnemy.unitMain.position.x);
								baseEnemy.ySpeed = baseEnemy.speed * (baseEnemy.yPercent /100);
								baseEnemy.xSpeed=  baseEnemy.speed * (baseEnemy.xPercent / 100);								
							}
							else
							{
								workingSapperScript.speedDigging=speedSaver;
								workingSapperScript.baseEnemy.speed=speedSaver;
								baseEnemy.speed=speedSaver;
								baseEnemy.yPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.y-baseEnemy.unitMain.position.y);
								baseEnemy.xPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.x-baseEnemy.unitMain.position.x);
								baseEnemy.ySpeed = baseEnemy.speed * (baseEnemy.yPercent /100);
								baseEnemy.xSpeed=  baseEnemy.speed * (baseEnemy.xPercent / 100);
							}
							soundSources[2].Play();								
						}
						else
						{				
							reachingWorker = true;
						}
					}							
					else
					{	
						// A helper that has joined copies the main worker's speed on every call,
						// so the group moves together.
						if(workingSapperScript != null)
						{
							baseEnemy.speed=workingSapperScript.baseEnemy.speed;
							baseEnemy.yPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.y-baseEnemy.unitMain.position.y);
							baseEnemy.xPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.x-baseEnemy.unitMain.position.x);
							baseEnemy.ySpeed = baseEnemy.speed * (baseEnemy.yPercent /100);
							baseEnemy.xSpeed=  baseEnemy.speed * (baseEnemy.xPercent / 100);
						}					
						
						if(workingSapper == null)
						{
							if(!enemiesController.WorkingCheck(path))
							{							
								enemiesController.workingSappers.Add(path,enemiesController.firstSapperInPath(path));
								enemiesController.firstSapperInPath(path).GetComponentInChildren<BaseEnemy>().sapper.mainWorker=true;
							}
							else
							{
								workingSapper=enemiesController.workingSappers[path];	
								workingSapperScript=workingSapper.GetComponentInChildren<BaseEnemy>().sapper;
							}
						}
					}
				}
				else //If Reached The Exit
				{
					if(pathType == PathsTotalManager.TUNNEL_PATH)					
						indexEnd=tunnelPath.tunnelsExits.IndexOf(baseEnemy.waypoint); 									
					else				
						indexEnd=specialSegmentsPath.specialSegmentsExits.IndexOf(baseEnemy.waypoint);
					
					// A non-negative exit index means the current waypoint is the section's exit.
					if(indexEnd != -1)
					{						
						bool exitReached=false;					
						
						if(pathType == PathsTotalManager.TUNNEL_PATH)
						{
							exitReached=(baseEnemy.waypoint == tunnelPath.tunnelsExits[indexEnd]);																
						}
						if(pathType == PathsTotalManager.FOREST_PATH)
						{						
							exitReached=(baseEnemy.waypoint == specialSegmentsPath.specialSegmentsExits[indexEnd]);																	
						}														
						
						if(exitReached) //If Reached The End
						{
							if(onSpecialPathSection)
							{
								// Only a sapper still flagged as digging ends the work: it
								// restores originalSpeed, opens the path and clears the
								// workingSappers entry.
								if(digging)
								{								
									soundSources[2].Stop();
									
									baseEnemy.speed=baseEnemy.originalSpeed;
									baseEnemy.yPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.y-baseEnemy.unitMain.position.y);
									baseEnemy.xPercent = (100/(Mathf.Abs(baseEnemy.nextWPPosition.y - baseEnemy.unitMain.position.y) + Mathf.Abs(baseEnemy.nextWPPosition.x - baseEnemy.unitMain.position.x))) * Mathf.Abs(baseEnemy.nextWPPosition.x-baseEnemy.unitMain.position.x);
									baseEnemy.ySpeed = baseEnemy.speed * (baseEnemy.yPercent /100);
									baseEnemy.xSpeed=  baseEnemy.speed * (baseEnemy.xPercent / 100);
									
									pathOpen=true;
									enemiesController.OpenNewPath(path);
									enemiesController.workingSappers.Remove(path);
																		
									// In a tunnel, the unit is shown again and is no longer under
									// cover, and the collider returns to local z 0.
									if(pathType == PathsTotalManager.TUNNEL_PATH)
									{	
										baseEnemy.sprite.GetComponent<Renderer>().enabled=true;
										baseEnemy.underCover=false;
										
										Vector3 pos=baseEnemy.unitMain.gameObject.GetComponentInChildren<MeshCollider>().transform.localPosition;
										pos=new Vector3(pos.x,pos.y,0);
										baseEnemy.unitMain.gameObject.GetComponentInChildren<MeshCollider>().transform.localPosition=pos;
										
										if(mainWorker) //Build Path For Following Units
										{											
											enemiesController.buildTunnelAccess(this.transform.position,tunnelPath.directions[baseEnemy.waypoint],true);
											enemiesController.workingSappers.Remove(path);
										}			
									}
									else
									if(!specialModifiers)
									{										
										// Runs only when specialModifiers is false; it zeroes the
										// three modifiers and stops dirt dropping.
										baseEnemy.specModPhys=0;
										baseEnemy.specModMag=0;
										baseEnemy.specModSpeed=0;
										specialModifiers=false;																				
										startDroppingPath=false;
									}
								}
							}
							else //If Path Opened, This Sapper Has No Special Behavior
							{
								baseEnemy.speed=baseEnemy.originalSpeed;
								baseEnemy.sprite.GetComponent<Renderer>().enabled=true;
								baseEnemy.unitMain.gameObject.GetComponentInChildren<MeshCollider>().enabled=true;
							}
						}
					}
				}						
			}
			else if(onSpecialPathSection)
			{
				// onSpecialPathSection is never cleared in this method, so this restore runs on
				// every call after the path opens.
				baseEnemy.speed=baseEnemy.originalSpeed;
				
				if(pathType == PathsTotalManager.TUNNEL_PATH)
				{	
					baseEnemy.sprite.GetComponent<Renderer>().enabled=true;
					baseEnemy.underCover=false;
					
					Vector3 pos=baseEnemy.unitMain.gameObject.GetComponentInChildren<MeshCollider>().transform.localPosition;
					pos=new Vector3(pos.x,pos.y,0);
					baseEnemy.unitMain.gameObject.GetComponentInChildren<MeshCollider>().transform.localPosition=pos;
				}
				else
				if(specialModifiers)
				{										
					// Clears the forest modifiers and dirt dropping only once, since
					// specialModifiers is cleared right after.
					baseEnemy.specModPhys=0;
					baseEnemy.specModMag=0;
					baseEnemy.specModSpeed=0;
					specialModifiers=false;																
					startDroppingPath=false;
				}
			}
			else
			{
				// When the path is open and the sapper never entered the section, movement is left
				// to BaseEnemy.SpecialPathBehavior.
				baseEnemy.SpecialPathBehavior();
			}
		}
	}
}
