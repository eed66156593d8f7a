using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lives across scene loads and holds player-wide multipliers keyed by name; every entry starts at
/// 1.0, so an unchanged modifier leaves the base value as it is.
/// </summary>
public class MapPlayerManager : MonoBehaviour {
    private Dictionary<string, float> modifiers;
    private Dictionary<string, Hero> campaignHeroes;

	private void Awake () {
		// Without this the modifiers would be lost whenever a new scene loads.
		DontDestroyOnLoad (transform.gameObject);
	}

    // Use this for initialization
    void Start() {
        modifiers = new Dictionary<string, float>();

        modifiers.Add("modUpgradesArchery", 1.0f);
        modifiers.Add("modUpgradesArtillery", 1.0f);
        modifiers.Add("modUpgradesMagic", 1.0f);

        List<string> unitNames = new List<string>();
        unitNames.Add("Archer");
        unitNames.Add("Composite Bow");
        unitNames.Add("Rangers");
        unitNames.Add("Crossbow");
        unitNames.Add("Repeating Crossbow");
        unitNames.Add("Sniper");
        // Each unit name gets ten keys such as "Archer_modCost"; Dictionary.Add throws on a
        // duplicate name, so each entry in unitNames must be unique.
        foreach (string i in unitNames)
        {
            modifiers.Add(i + "_modCost", 1.0f);
            modifiers.Add(i + "_modGold", 1.0f);
            modifiers.Add(i + "_modWood", 1.0f);
            modifiers.Add(i + "_modStone", 1.0f);
            modifiers.Add(i + "_modIron", 1.0f);

            modifiers.Add(i + "_modDamageMin", 1.0f);
            modifiers.Add(i + "_modDamageMax", 1.0f);
            modifiers.Add(i + "_modDamageMed", 1.0f);
            modifiers.Add(i + "_modRange", 1.0f);
            modifiers.Add(i + "_modFirerate", 1.0f);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
