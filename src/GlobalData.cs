/*
 * Plain data records for path, special-wave and wave-entry settings, all made of public fields
 * with no behaviour. In a default-constructed amphibianPathsData, both point lists are null until
 * assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public struct amphibianPathsData
{
	public int pathNumber;
	public int type;
	public List<int> enterPoints;
	public List<int> exitPoints;
	public bool openPath;
}

public struct specialPathsData
{
	public int pathNumber;
	public int type;
	public int startingSpecial;
	public int endingSpecial;
	public bool openPath;
	public int specialType;
	public float speedMod;
	public float physMod;
	public float magMod;
}

public struct specialWaveData
{
	public int startingRound;
	public int spawnPoint;
	public int waveLength;
}

public struct waveEntry
{
	public string unit;
	public int spawn;
	public int numberUnits;
}
