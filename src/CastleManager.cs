/*
 * Marks the castle's footprint on the map grid at start and takes damage from enemies that touch
 * it. Start converts the position, shifted by -20 on y, to a grid cell and writes 15 into a
 * 7-wide, 9-tall block of cells around it. A trigger contact whose parent carries one of the four
 * enemy tags subtracts that enemy's damage from the castle health, flags the enemy dead and
 * destroys it.
 */
using UnityEngine;

public class CastleManager : MonoBehaviour
{

	private BaseEnemy enemy;

	private GameObject enemyGO;

	private MapManager mainMapController;

	private int[] gridPos;

	public int sizeX=8, sizeY = 8;

	public float shiftOnX, shiftOnY;

	// Use this for initialization
	void Start ()

	{

		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();

		gridPos = new int[2];

		shiftOnY = -20f;

		mainMapController.gridController.swapCoordToGrid(transform.position.y+shiftOnY, transform.position.x+shiftOnX, gridPos);

		sizeX = 7; sizeY = 9;

		SetOccupiedPosition();

	}
	
	void Update ()

	{
		
	}

	void SetOccupiedPosition()

	{

		// Integer halving centres the block: with a centre column of 10 and width 7, columns 7
		// through 13 are set.
		int startX = gridPos[1]-sizeX/2;

		int startY = gridPos[0]-sizeY/2;

		for (int i = startX; i < sizeX+startX; i++)

		{

			for (int j = startY; j < sizeY+startY; j++)
			{

				mainMapController.gridController.SetGridOn(j, i, 15);

			}
		}		
	}

    void OnTriggerEnter(Collider collider)

    {
        if (collider.gameObject.tag != "Terrain" && collider.gameObject.tag != "pathElement")
        {

            if (collider.transform.parent.tag == "Enemy" || collider.transform.parent.tag == "FlyingEnemy" || collider.transform.parent.tag == "WaterEnemy" || collider.transform.parent.tag == "UnderwaterEnemy")

            {

                enemyGO = collider.gameObject.transform.parent.gameObject;
                enemy = enemyGO.GetComponentInChildren<BaseEnemy>();

                mainMapController.currentCastleHealth -= enemy.damage;

                enemy.dead = true;
                Destroy(enemyGO);

            }
        }
    }
}
