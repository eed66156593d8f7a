/*
 * Holds one grid cell's coordinates and value, with a 1.01 modifier when value is zero, else 1.00.
 */
using UnityEngine;

using UnityEngine.UI;

public class CellGrid
{
	public int Y;
	public int X;
	public int value;
	public float mod;
	public int cellId;

	public CellGrid(int y, int x, int val)
	{
		Y = y;
		X = x;
		value = val;
		if (value == 0) {
			mod = 1.01f;
		} else {
			mod = 1.00f;
		}

		cellId = (int.Parse (string.Empty + y + "" + x + ""));
	}
}
