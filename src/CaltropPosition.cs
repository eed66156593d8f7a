/*
 * Runs once on spawn: it sets the object's z from its vertical position, finds its grid cell, and
 * destroys the object unless that cell holds 0 or 1. It then removes this component so the check
 * never runs again.
 */
using UnityEngine;

public class CaltropPosition : MonoBehaviour
{

	private MapManager mainMapController;

    private int[] gridPos;

	// Use this for initialization
	void Start ()

	{

		float[] coords;
		coords = new float[2];

		gridPos = new int[2];

		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();

		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.root.position.y+transform.localPosition.y -246);

		mainMapController.gridController.swapCoordToGrid(transform.position.y, transform.position.x, gridPos);

		mainMapController.gridController.swapGridToCoor(gridPos[0], gridPos[1], coords);

		int temp = mainMapController.grid[gridPos[0], gridPos[1]];

		if (temp != 0 && temp!=1)
			Destroy(transform.gameObject);

		Destroy(transform.gameObject.GetComponent<CaltropPosition>());

	}
}
