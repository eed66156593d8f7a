/*
 * Configures a soldier from shared stats and picks a facing toward targets. Start finds
 * MapManager, derives the soldier's type from its parent's name, copies that type's range, fire
 * rate, damage and costs from soldierStats, resets level and experience, and makes AreaEffect
 * children half-transparent. ChangeDirection maps an enemy position to one of four directions.
 */
using UnityEngine;

public class SoldierManager : MonoBehaviour {
	private Soldier coreData;

	public float range, fireRate, damage;
	public string name;
	public int level, experience, goldCost, woodCost, stoneCost, ironCost;

	GameObject bolas;
	GameObject arrow;

	int direction;
	public MapManager mainMapController;

	// Use this for initialization
	void Start ()
	{
		mainMapController=GameObject.Find("MapManager").GetComponent<MapManager>();
		transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y, transform.position.y - 270);

		// Takes the text between the first '_' and the next '('; for example, a parent named
		// Soldier_Trapper(Clone) yields Trapper. A name without '_' throws, and the result must be
		// a key in soldierStats.
		name=((transform.parent.transform).gameObject).name.Split('_')[1].Split('(')[0];
		
		if(name=="Trapper")
		{
			bolas=(GameObject)Resources.Load("Buildings/Soldiers/Bolas");
		}
		
		Debug.Log(name);

		coreData= mainMapController.soldierStats[name];
		
		range = coreData.range;
		fireRate = coreData.fireRate;
		damage = coreData.damage;
		goldCost = coreData.goldCost;
		woodCost = coreData.woodCost;
		stoneCost = coreData.stoneCost;
		ironCost = coreData.ironCost;
		level = 0;
		experience = 0;

		foreach(Transform childDisc in (transform.parent.transform).GetComponentsInChildren<Transform>())
		{
			if(childDisc.tag == "AreaEffect")
				childDisc.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
		}
	}

	/// <summary>
	/// Picks the dominant axis: 0 when the target is to the right, 2 left, 1 at larger y, 3 at
	/// smaller y; for example, an offset of (5, 2) gives 0. Equal axis offsets match no case and
	/// return 0.
	/// </summary>
	public int ChangeDirection(Vector3 enemyPosition)
	{
		int dir = 0;
		Vector3 ownPosition = this.transform.position;
		Vector3 target = enemyPosition;

		if(target.x > ownPosition.x &&
		   Mathf.Abs(target.y - ownPosition.y) < Mathf.Abs(target.x - ownPosition.x))
		{
			dir = 0;		
		}
		else if(target.x < ownPosition.x &&
		   Mathf.Abs(target.y - ownPosition.y) < Mathf.Abs(target.x - ownPosition.x)) 
		{
			dir = 2;					
		} else	
		if(target.y > ownPosition.y &&
			Mathf.Abs(target.x - ownPosition.x) < Mathf.Abs(target.y - ownPosition.y)) 
		{
			dir = 1;					
		}
		else if(target.y < ownPosition.y &&
		   Mathf.Abs(target.x - ownPosition.x) < Mathf.Abs(target.y - ownPosition.y)) 
		{
			dir = 3;					
		}

		return dir;
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
