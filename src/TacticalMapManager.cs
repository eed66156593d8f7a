/*
 * Runs the turn-based regional map: it advances turns, marks regions that may attack or be
 * attacked so they blink, changes region ownership, and rolls rebellion for player-owned regions.
 * Turn, ownership and rebellion logic read regions from PlayerManager.playerControl, while the
 * blinking helpers use this component's own regions dictionary. Choices that another scene needs,
 * such as the attacker, the target and the entered region, are passed through PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TacticalMapManager : MonoBehaviour {
	public Dictionary<int,Region> regions;
	public Region selectedRegion; // selected when player want to perform action in region
	public bool playerTurn;

	void Awake() {
		
		regions = new Dictionary<int, Region> (); // keeps id and pointer to region 
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	void OnGUI(){
		// The shown number is currentTurn + 1, so a stored 0 reads as turn 1.
		GUI.Label(new Rect(30,640,100,20), "Game Turn : "+ (PlayerManager.playerControl.currentTurn+1) + "" );
		
	}
	/// <summary>
	/// Loads the research center scene.
	/// </summary>
	public void ResearchCenter()
	{
		Application.LoadLevel ("ResearchCenter");		
	}
	
	public void NewTurn()
	{
		foreach (Region r in PlayerManager.playerControl.regions.Values)
		{
			int currRegion = r.regionID;
			r.NewTurn();
			// The three steps must run in this order: the chance is computed before it is rolled
			// against, and the event check reads the activity just updated.
			if(r.regionOwner == (int) Regions.Player){
				EvaluateRegionStability(currRegion);
				CalculateRebellionIncrease(currRegion);
				CheckRebellionEvent(currRegion);
			}
		}
		PlayerManager.playerControl.currentTurn++;
	}
	#region Battle
	/// <summary>
	/// Checks the allowed targets.
	/// </summary>
	/// <param name="attackingRegion">Attacking region.</param>
	public void CheckAllowedTargets(int attackingRegion)
	{
		// Only neighbors the player does not own are marked as targets.
		foreach(int i in regions[attackingRegion].neighbors)
		{
			if(regions[i].regionOwner != (int) Regions.Player)
			{
				regions[i].blinking = true;
			}
		}
	}
	/// <summary>
	/// Checks the allowed attackers.
	/// </summary>
	/// <param name="targetRegion">Target region.</param>
	public void CheckAllowedAttackers(int targetRegion)
	{
		foreach(Region r in regions.Values)
		{
			// A region blinks as an attacker only if the player owns it and it lists the target
			// among its neighbors.
			if(r.neighbors.Contains(targetRegion) && r.regionOwner == (int) Regions.Player)
			{
				r.blinking = true;
			}
		}
	}
	
	public bool AnimatedAttack(Vector3 start, Vector3 arrival)
	{
		
		return true;
	}
	
	
		
	public void AttackRegion(int attacking, int target)
	{
		
		// Stored in PlayerPrefs so the values outlive a scene load.
		PlayerPrefs.SetInt("Attacker", attacking);
		PlayerPrefs.SetInt("Target", target);
		
	}
	
	public void CombatMap(int region)
	{
	}
	#endregion
	#region Changing regions ownerships
	public void EnterRegion( int selectedRegion)
	{
		Region r = PlayerManager.playerControl.regions[selectedRegion];
		PlayerPrefs.SetInt("OpenRegion", selectedRegion);
	}
	
	public void ConquerRegion (int regionID) {
		Region r = PlayerManager.playerControl.regions[regionID];
		r.regionOwner = (int)Regions.Player;
		// Authority is raised to at least 15 on conquest; a higher value is kept.
		if(r.authorityValue < 15)
		{
			r.authorityValue = 15;
		}
	}
	
	public void LoseRegionToEnemy (int regionID) {
		Region r = PlayerManager.playerControl.regions[regionID];
		r.regionOwner = (int) Regions.Enemy;
	}
	
	public void LoseRegionToRebellion (int regionID) {
		Region r = PlayerManager.playerControl.regions[regionID];
		r.regionOwner = (int) Regions.Neutral;
		// A region lost to rebellion also loses both post levels.
		r.commandPostLvl = 0;
		r.guardsPostLvl = 0;
	}
	

	
	#endregion
	public void StopBlinkingAllRegions()
	{
		foreach(Region r in regions.Values)
		{
			// Clearing the flag alone does not reset the look; RestoreColor is called as well.
			r.blinking = false;
			r.RestoreColor();
		}
	}
	#region RegionStability
	public void EvaluateRegionStability(int regionID)
	{
		Region r = PlayerManager.playerControl.regions[regionID];
		// Example: authority 40 and modifier 5 give 65; with one player neighbor and two enemy
		// neighbors it becomes 65 - 3 + 3 + 3 = 68. The result is not clamped, so it can fall
		// below 0 or exceed 100.
		r.chanceRebellionIncreasing = 100 - r.authorityValue + r.rebellionModifier;
		foreach(int i in r.neighbors)
		{
			if(PlayerManager.playerControl.regions[i].regionOwner == (int) Regions.Player)
			{
				r.chanceRebellionIncreasing -= 3;
				Debug.Log("Friendly");
			}
			if(PlayerManager.playerControl.regions[i].regionOwner == (int) Regions.Neutral)
			{
				r.chanceRebellionIncreasing += 1;
				Debug.Log("Neutral");
			}
			if(PlayerManager.playerControl.regions[i].regionOwner == (int) Regions.Enemy)
			{
				r.chanceRebellionIncreasing += 3;
				Debug.Log("Enemy neighbors +3 chance rebellion increasing");
			}
		}
		Debug.Log ("Chance of rebellion increasing in region "+ regionID + " is "+ r.chanceRebellionIncreasing + "%");
		Debug.Log ("Caused by : (100-" + r.authorityValue + ")+" + r.rebellionModifier + "+neighbors factor");
	}
	
	public void CalculateRebellionIncrease(int regionID)
	{
		Region r = PlayerManager.playerControl.regions[regionID];
		// Unity's integer Random.Range excludes its upper bound, so the roll is 1 to 99. A chance
		// of 99 or more always raises activity, and 0 or less never does.
		int roll = UnityEngine.Random.Range(1,100);
		if(roll <= r.chanceRebellionIncreasing){
			// With the same exclusive bound, the increase runs from 1 to maxRebelliongIncrease
			// minus one, for a maximum above 1.
			r.rebellionIncrease = UnityEngine.Random.Range(1, r.maxRebelliongIncrease);
			r.rebelliousActivity += r.rebellionIncrease;
			Debug.Log ("In region "+ regionID + " rebellious activity increases by " + r.rebellionIncrease + " to " +r.rebelliousActivity + "%");
		}else{
			// Integer division: authority 45 lowers activity by 4. Activity is not floored at 0.
			r.rebelliousActivity -= r.authorityValue/10;	
			Debug.Log ("Rebellious activity decreased in " + regionID + " to " +r.rebelliousActivity + "%");
		}
	}
	
	public void CheckRebellionEvent(int regionID){
		Region r = PlayerManager.playerControl.regions[regionID];
		int rnd = UnityEngine.Random.Range (1,100);		
		// Example: activity 60 and roll 30 give a margin of -30, a medium event; every outcome is
		// only logged.
		int rebellionMargin = rnd - r.rebelliousActivity;
		Debug.Log ("Random Roll :" + rnd);
		Debug.Log ("Rebellion margin:" + rebellionMargin);
		// A roll that does not pass the activity (a margin of 0 or less) brings events, as a roll
		// up to the chance does above.
		if(rebellionMargin > 0)
		{
			Debug.Log ("No rebellious events this turn in region "+ regionID);
		}else if(rebellionMargin <= 0 && rebellionMargin >= -20)
		{
			Debug.Log ("Soft rebellious events this turn in region " + regionID);
		}else if(rebellionMargin < -20 && rebellionMargin >= -35)
		{
			Debug.Log ("Medium rebellious events this turn in region "+ regionID);
		}else if(rebellionMargin < -35 && rebellionMargin >= -45)
		{
			Debug.Log ("Hard rebellious events this turn in region "+ regionID);
		}else 
		{
			Debug.Log ("Catastrophic rebellious events this turn in region "+ regionID);
			
		}
	}
	#endregion
	// Update is called once per frame
	void Update ()
	{
	}
	
	
}
