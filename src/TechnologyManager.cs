/*
 * Holds the player's research points, unlocked item names and the accumulated modifiers for
 * weapons, resource gathering, carpenters and building. A single instance is kept across scene
 * loads through the static techCtrl. The first instance to wake claims the slot and creates the
 * unlocked sets; any later copy destroys its own game object, so other code should reach this data
 * through techCtrl.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TechnologyManager : MonoBehaviour
{
	public static TechnologyManager techCtrl;
	// unit Effects
	public int researchPoints;
	//bow
	public float bowTotalDamageMod;
	public float bowTotalRateMod; // 1 - No research, < 1 faster rate
	public float bowTotalRangeMod;
	public float bowBleedingVal;
	public float bowPenetrationVal; 
	
		//crossbow 
	public float crossbowTotalDamageMod;
	public float crossbowTotalRateMod; // 1 - No research, < 1 faster rate	
	public float crossbowTotalRangeMod;
	public float crossbowBleedingVal;
	public float crossbowPenetrationVal;
	//artillery
	public float artilleryTotalDamageMod;
	public float artilleryTotalRateMod; // 1 - No research, < 1 faster rate	
	public float artilleryTotalRangeMod;
	public float artilleryPenetrationVal;
	
	
	public float woodTimerMod;
	public float stoneTimerMod;
	public float ironTimerMod;
	
	public float woodAmountMod;
	public float stoneAmountMod;
	public float ironAmountMod;
	
	// Carpenters
	public int carpentersNumber;
	public float carpentersRespawn;
	public float carpentersArmor;
	public float carpentersHealth;
	public float carpentersSpeed;
	
	// Building 
	
	public float buildingTime;
	public float buildingCost;
	public float buildingGold;
	
	public HashSet<string> unlockedTopics;
	public HashSet<string> unlockedBuildings;
	public HashSet<string> unlockedTowers;


	
	private void Awake() {
		
		if (techCtrl == null) {
			
			DontDestroyOnLoad (gameObject);
			techCtrl = this;
			unlockedTopics = new HashSet<string>();
			unlockedBuildings = new HashSet<string>();
			unlockedTowers = new HashSet<string>();
			
		} else if (techCtrl != this) {
			
			Destroy (gameObject);
			
		}
	}
	// Use this for initialization
	void Start () {
		// Research points are set to 20 whenever Start runs on this component.
		researchPoints = 20;
	}
	
	// Update is called once per frame
	void Update () {	}
}
