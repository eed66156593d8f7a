/*
 * Drives the tower upgrade panel. Each stat (damage, fire rate, range) has a row of five star
 * sprites and a button, tinted by whether MapManager reports enough resources for that upgrade.
 * InitUpgradesMenu must run first: it maps star renderers from child names, stores the tower,
 * paints the stars, caches the three buttons and places the panel. After that, FixedUpdate calls
 * RefreshAll on the stored tower every tenth fixed step, so the stars and tints follow purchases
 * and resource changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerUpgrades : MonoBehaviour {

	private MapManager mainMapController;
	/// <summary>
	/// Tower passed to the last InitUpgradesMenu call; the periodic refresh reads its levels.
	/// </summary>
	private TowerManager selectedTower;

	/// <summary>
	/// One entry per star slot: 2 bought, 1 still buyable, 0 beyond the tower's maximum. Each set
	/// call refills its list.
	/// </summary>
	private List<int> damageUpgrades;
	private List<int> firerateUpgrades;
	private List<int> rangeUpgrades;

	/// <summary>
	/// Five renderers per stat, where index 0 is the child whose name ends in _1. Awake replaces
	/// any inspector assignment with empty arrays, which InitStars fills.
	/// </summary>
	public SpriteRenderer[] damageStars;
	public SpriteRenderer[] firerateStars;
	public SpriteRenderer[] rangeStars;

	private Sprite fullStar;
	private Sprite emptyStar;
	private Sprite barredStar;

	private Transform damageButton;
	private Transform firerateButton;
	private Transform rangeButton;

	/// <summary>
	/// Counts fixed steps between refreshes and is reset to zero on every tenth.
	/// </summary>
	private int refreshMenuRate;

	// Use this for initialization
	void Awake () {
		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
		fullStar = Resources.Load<Sprite>("GUI/Graphics/StarFull");
		emptyStar = Resources.Load<Sprite>("GUI/Graphics/StarEmpty");
		barredStar = Resources.Load<Sprite>("GUI/Graphics/StarEmptyBarred");

		damageUpgrades = new List<int>();
		firerateUpgrades = new List<int>();
		rangeUpgrades = new List<int>();

		damageStars = new SpriteRenderer[5];
		firerateStars = new SpriteRenderer[5];
		rangeStars = new SpriteRenderer[5];
	}
	
	// Update is called once per frame
	void Update () {
	}

	void FixedUpdate(){
		refreshMenuRate++;
		if (refreshMenuRate%10 == 0){
			refreshMenuRate = 0;
			RefreshAll(selectedTower);
		}

	}

	/// <summary>
	/// Star i is full when i &lt; level, empty when level &lt;= i &lt; maxLevel, and barred
	/// otherwise. Example: level 2, maxLevel 4 gives codes 2,2,1,1,0. A maxLevel above 5 affects
	/// nothing past the fifth star. Every slot must already hold a renderer from InitStars.
	/// </summary>
	void SetDamageUpgrades(TowerManager tower){
		int level = tower.damageUpgradeLevel;
		int maxLevel = tower.maxDamageUpgradeLevel;

		damageUpgrades.Clear();
		for (int i = 0; i < 5; i++){
			if (i < level){
				damageUpgrades.Add(2);
				damageStars[i].sprite = fullStar;
			}
			else if (i >= level && i < maxLevel){
				damageUpgrades.Add(1);
				damageStars[i].sprite = emptyStar;
			}
			else{
				damageUpgrades.Add(0);
				damageStars[i].sprite = barredStar;
			}
		}
	}

	/// <summary>
	/// Same painting rule as SetDamageUpgrades, driven by the tower's fire-rate levels.
	/// </summary>
	void SetFirerateUpgrades(TowerManager tower){
		int level = tower.firerateUpgradeLevel;
		int maxLevel = tower.maxFirerateUpgradeLevel;

		firerateUpgrades.Clear();
		for (int i = 0; i < 5; i++){
			if (i < level){
				firerateUpgrades.Add(2);
				firerateStars[i].sprite = fullStar;
			}
			else if (i >= level && i < maxLevel){
				firerateUpgrades.Add(1);
				firerateStars[i].sprite = emptyStar;
			}
			else{
				firerateUpgrades.Add(0);
				firerateStars[i].sprite = barredStar;
			}
		}
	}

	/// <summary>
	/// Same painting rule as SetDamageUpgrades, driven by the tower's range levels.
	/// </summary>
	void SetRangeUpgrades(TowerManager tower){
		int level = tower.rangeUpgradeLevel;
		int maxLevel = tower.maxRangeUpgradeLevel;

		rangeUpgrades.Clear();
		for (int i = 0; i < 5; i++){
			if (i < level){
				rangeUpgrades.Add(2);
				rangeStars[i].sprite = fullStar;
			}
			else if (i >= level && i < maxLevel){
				rangeUpgrades.Add(1);
				rangeStars[i].sprite = emptyStar;
			}
			else{
				rangeUpgrades.Add(0);
				rangeStars[i].sprite = barredStar;
			}
		}
	}

	/// <summary>
	/// GetComponentsInChildren also returns this object's own Transform and all deeper descendants,
	/// so every one not tagged Upgrades must be named letter_number; for example R_3 goes to
	/// rangeStars[2]. Other letters are parsed and then ignored. A name without an underscore or
	/// with a non-numeric index throws.
	/// </summary>
	public void InitStars(){
		foreach(Transform child in gameObject.GetComponentsInChildren<Transform>()){
			if (child.gameObject.tag != "Upgrades"){
				string type = child.name.Split('_')[0];
				int index = int.Parse(child.name.Split('_')[1]);
				switch(type){
					case "D":
						damageStars[index-1] = child.gameObject.GetComponent<SpriteRenderer>();
						break;
					case "F":
						firerateStars[index-1] = child.gameObject.GetComponent<SpriteRenderer>();
						break;
					case "R":
						rangeStars[index-1] = child.gameObject.GetComponent<SpriteRenderer>();
						break;
				}
			}
		}
	}

	public void InitUpgradesMenu(TowerManager tower){
		// Stars are mapped before the Set calls because those calls write into the renderer
		// arrays.
		InitStars();

		selectedTower = tower;

		SetDamageUpgrades(tower);
		SetFirerateUpgrades(tower);
		SetRangeUpgrades(tower);

		// Only red tints are applied here; the white reset comes from the Refresh methods, which
		// rely on the button fields cached in this loop.
		foreach(Transform child in gameObject.transform.GetComponentsInChildren<Transform>()){
			if (child.name == "Damage"){
				damageButton = child;
				if (!mainMapController.CheckResourcesUpgrade('D')){
					damageButton.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f,0f,0f,0.8f);
				}
			}
			if (child.name == "Firerate"){
				firerateButton = child;
				if (!mainMapController.CheckResourcesUpgrade('F')){
					firerateButton.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f,0f,0f,0.8f);
				}
			}
			if (child.name == "Range"){
				rangeButton = child;
				if (!mainMapController.CheckResourcesUpgrade('R')){
					rangeButton.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f,0f,0f,0.8f);
				}
			}
		}

		gameObject.transform.localPosition = new Vector3(0,-80,0);
	}

	/// <summary>
	/// The Damage child only triggers the recolour of the cached damageButton: white when
	/// affordable, translucent red otherwise. Every child visited before the first one tagged
	/// Upgrades_D repaints the damage stars. At that tagged child its renderer is re-registered and
	/// the walk stops.
	/// </summary>
	public void RefreshDamage(TowerManager tower){
		foreach (Transform child in gameObject.GetComponentsInChildren<Transform>()){
			if (child.name == "Damage"){
				if (!mainMapController.CheckResourcesUpgrade('D')){
					damageButton.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f,0f,0f,0.8f);
				}
				else{
					damageButton.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f);
				}
			}
			if (child.gameObject.tag == "Upgrades_D"){
				int index = int.Parse(child.name.Split('_')[1]);
				damageStars[index-1] = child.gameObject.GetComponent<SpriteRenderer>();
				break;
			}
			SetDamageUpgrades(tower);
		}
	}

	/// <summary>
	/// Same walk as RefreshDamage, using the Firerate child, the Upgrades_F tag and firerateButton.
	/// </summary>
	public void RefreshFirerate(TowerManager tower){
		foreach (Transform child in gameObject.GetComponentsInChildren<Transform>()){
			if (child.name == "Firerate"){
				if (!mainMapController.CheckResourcesUpgrade('F')){
					firerateButton.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f,0f,0f,0.8f);
				}
				else{
					firerateButton.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f);
				}
			}
			if (child.gameObject.tag == "Upgrades_F"){
				int index = int.Parse(child.name.Split('_')[1]);
				firerateStars[index-1] = child.gameObject.GetComponent<SpriteRenderer>();
				break;
			}
			SetFirerateUpgrades(tower);
		}
	}

	/// <summary>
	/// Same walk as RefreshDamage, using the Range child, the Upgrades_R tag and rangeButton.
	/// </summary>
	public void RefreshRange(TowerManager tower){
		foreach (Transform child in gameObject.GetComponentsInChildren<Transform>()){
			if (child.name == "Range"){
				if (!mainMapController.CheckResourcesUpgrade('R')){
					rangeButton.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f,0f,0f,0.8f);
				}
				else{
					rangeButton.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f);
				}
			}
			if (child.gameObject.tag == "Upgrades_R"){
				int index = int.Parse(child.name.Split('_')[1]);
				rangeStars[index-1] = child.gameObject.GetComponent<SpriteRenderer>();
				break;
			}
			SetRangeUpgrades(tower);
		}
	}

	public void RefreshAll(TowerManager tower){
		RefreshDamage(tower);
		RefreshFirerate(tower);
		RefreshRange(tower);
	}
}
