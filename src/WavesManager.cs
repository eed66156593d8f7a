/*
 * Reads a scene's wave definitions from text assets under Resources/Maps and turns them into lists
 * of unit names to spawn. In fixed mode a row lists units with counts and spawn points, which
 * FixedWave expands into parallel unit and spawn lists. In pseudo-random mode a row gives a
 * length, unit thresholds and optional guaranteed units, from which Wave rolls the units.
 * setDifficultyLevel must be called before Initialize, because pseudo-random rows read diffLevel
 * while they are parsed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Wave
{
	int length;
	/// <summary>
	/// Maps a unit name to a threshold on a 0 to 99 roll, read in enumeration order by
	/// generateRandomEnemy.
	/// </summary>
	Dictionary<string, int> wavesProbs;
	/// <summary>
	/// Maps a unit name to a count that is appended after the random part of the wave.
	/// </summary>
	Dictionary<string, int> sureUnits;
	public List<string> wave;
	
	public Wave(int length)
	{
		this.length = length;
		wavesProbs = new Dictionary<string, int>();
		sureUnits = new Dictionary<string, int>();
		wave = new List<string>();
	}
	
	/// <summary>
	/// Each entry has the form name|number. A repeated name makes Dictionary.Add throw, and a
	/// missing or non-numeric number throws too.
	/// </summary>
	public void initWaveProbs(string[] fromFile)
	{
		foreach (string tmp in fromFile)
		{
			string[] parts = tmp.Split('|');
			wavesProbs.Add(parts[0], int.Parse(parts[1]));
		}
	}
	
	/// <summary>
	/// Same name|number format as initWaveProbs, here giving a count of guaranteed units.
	/// </summary>
	public void initSureUnits(string[] fromFile)
	{
		foreach (string tmp in fromFile)
		{
			string[] parts = tmp.Split('|');
			sureUnits.Add(parts[0], int.Parse(parts[1]));
		}
	}
	
	public void setDifficultyLevel(int lvl)
	{
		// Iterating a copy lets the loop write into wavesProbs without disturbing the enumerator.
		List<KeyValuePair<string, int>> tmp = new List<KeyValuePair<string, int>>(wavesProbs);
		// Level 0 raises every threshold by 10, level 2 lowers it by 10 and level 3 by 20; level 1
		// and any other value leave the thresholds unchanged. Lower thresholds push rolls past the
		// early entries toward later ones.
		if (lvl != 1)
		{
			foreach (KeyValuePair<string, int> item in tmp)
			{
				switch (lvl)
				{
				case (0):
					wavesProbs[item.Key] += 10;
					break;
				case (2):
					wavesProbs[item.Key] -= 10;
					break;
				case (3):
					wavesProbs[item.Key] -= 20;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// The wave list is never cleared, so each call appends to it. Example: length 4 with sure
	/// units x|2 gives four rolled units followed by x, x.
	/// </summary>
	public void buildWave()
	{
		for (int i = 0; i < length; i++)
		{
			wave.Add(generateRandomEnemy());
		}
		
		foreach (KeyValuePair<string, int> item in sureUnits)
		{
			for (int i = 0; i < item.Value; i++)
			{
				wave.Add(item.Key);
			}
		}
	}
	
	/// <summary>
	/// With int arguments, Random.Range excludes the upper bound, so roll runs from 0 to 99 and the
	/// first entry whose threshold is at least the roll wins. With thresholds a|50, b|80, c|100, a
	/// roll of 30 gives a and 65 gives b. After a level 3 shift to 30, 60, 80, a roll of 85 matches
	/// nothing and falls through to the last entry, c.
	/// </summary>
	string generateRandomEnemy()
	{
		int roll = Random.Range(0, 100);
		
		foreach (KeyValuePair<string, int> item in wavesProbs)
		{
			if (roll <= item.Value)
			{
				return item.Key;
			}
		}
		
		return wavesProbs.Last().Key;
	}
	
	public void printWave()
	{
		foreach (string str in wave)
		{
			Debug.Log(str + ";");
		}
	}
}

public class FixedWave
{
	int length;
	public List<waveEntry> waveElements;
	public List<string> wave;
	public List<int> waveSpawn;
	
	public FixedWave()
	{
		waveElements = new List<waveEntry>();
		wave = new List<string>();
		waveSpawn = new List<int>();
	}
	
	/// <summary>
	/// Each entry is repeated numberUnits times in both wave and waveSpawn, so the two lists stay
	/// the same length. Example: entry a, 3 units, spawn 1 adds a, a, a and 1, 1, 1. Calling again
	/// appends.
	/// </summary>
	public void buildWavesAndSpawns()
	{
		foreach (waveEntry item in waveElements)
		{
			string unit = item.unit;
			int spawn = item.spawn;
			
			for(int i=0;i<item.numberUnits;i++){
				wave.Add(unit);
				waveSpawn.Add(spawn);
			}
		}
	}

	public void printWave()
	{
		foreach (string str in wave)
		{
			Debug.Log(str);
		}
	}
}

public class WavesManager : MonoBehaviour
{

	/// <summary>
	/// Starts at 0 and is changed only by setDifficultyLevel; the pseudo-random parsers pass it to
	/// Wave.setDifficultyLevel.
	/// </summary>
	int diffLevel;
	
	//Waves fixed data structures
	int timeBetweenWaves = 90;
	int bonusToSkipWaves = 1;
	int wavesNumber = 25;
	
	public bool pseudoRandom;

	/// <summary>
	/// One list of unit names per row, in file order; in fixed mode spawningPoints holds a spawn
	/// index per unit at the same positions.
	/// </summary>
	public List<List<string>> waves;
	public List<List<string>> specialWaves;
	
	public List<List<int>> spawningPoints;
	public List<List<int>> specialSpawningPoints;
	/// <summary>
	/// Filled only in fixed mode; pseudo-random rows keep their starting round in specialWavesData
	/// instead.
	/// </summary>
	public List<int> specialStartingRounds;
	public List<specialWaveData> specialWavesData;

	
	public int getDiffLevel()
	{
		return diffLevel;
	}
	
	public int getTimeBetweenWaves()
	{
		return timeBetweenWaves;
	}
	
	public int getBonusToSkipWaves()
	{
		return bonusToSkipWaves;	
	}
	
	public int getWavesNumber()
	{
		return wavesNumber;	
	}
	
	// Use this for initialization
	void Start()
	{
	}

	/// <summary>
	/// Clears every list before loading, so a repeat call replaces earlier waves. mode true reads
	/// the scene's _waves and _special_waves files, and false reads the _fixed_ files; the prefix
	/// is the loaded scene's name.
	/// </summary>
	public void Initialize(bool mode)
	{
		waves = new List<List<string>>();
		specialWaves = new List<List<string>>();
		specialWavesData = new List<specialWaveData>();

		spawningPoints = new List<List<int>>();
		specialSpawningPoints = new List<List<int>>();
		specialStartingRounds = new List<int>();


		pseudoRandom = mode;
    	

		if (!pseudoRandom)
		{
			Load(Application.loadedLevelName + "_fixed_waves");
			LoadSpecial(Application.loadedLevelName + "_fixed_special_waves");
		}
		else
		{
			Load(Application.loadedLevelName + "_waves");
			LoadSpecial(Application.loadedLevelName + "_special_waves");
		}
	}

	/// <summary>
	/// Only 0 to 3 change anything; any other value leaves the previous settings, including
	/// diffLevel, in place.
	/// </summary>
	public void setDifficultyLevel(int i)
	{
		switch (i)
		{
		case (0):
			diffLevel = i;
			timeBetweenWaves = 120;
			bonusToSkipWaves = 0;
			wavesNumber = 20;
			break;
		case (1):
			diffLevel = i;
			timeBetweenWaves = 90;
			bonusToSkipWaves = 1;
			wavesNumber = 25;
			break;
		case (2):
			diffLevel = i;
			timeBetweenWaves = 60;
			bonusToSkipWaves = 2;
			wavesNumber = 25;
			break;
		case (3):
			diffLevel = i;
			timeBetweenWaves = 30;
			bonusToSkipWaves = 3;
			wavesNumber = 30;
			break;
		}
	}

	/// <summary>
	/// Each newline-separated row becomes one wave, and the method returns true on every path that
	/// finishes.
	/// </summary>
	private bool Load(string fileName)
	{
		string[] rows;
        
		TextAsset levelData = (TextAsset) Resources.Load("Maps/" + fileName, typeof(TextAsset));
        
		rows = levelData.text.Split("\n"[0]);
        
		foreach (string row in rows)
			if (pseudoRandom)
			{
				ReadWave(row);
			}
			else
			{
				ReadFixedWave(row);
			}

		return true;
	}

	private bool LoadSpecial(string fileName)
	{
		string[] rows;

		TextAsset levelData = (TextAsset) Resources.Load("Maps/" + fileName, typeof(TextAsset));

		rows = levelData.text.Split("\n"[0]);

		foreach (string row in rows)
			if (pseudoRandom)
			{
				ReadSpecialWave(row);
			}
			else
			{
				ReadFixedSpecialWave(row);
			}

		return true;
	}


	/// <summary>
	/// A row such as a|3|1,b|2|0 yields units a, a, a, b, b and spawn points 1, 1, 1, 0, 0, added
	/// to waves and spawningPoints at the same index. Every chunk needs three fields.
	/// </summary>
	private void ReadFixedWave(string line)
	{
		string[] chunks;
		
		chunks = line.Split(',');

		FixedWave wave = new FixedWave();
		
		foreach (string chunk in chunks)
		{
			string[] temp;
			temp = chunk.Split('|');

			waveEntry entry;
			entry.unit = temp[0];
			entry.numberUnits = int.Parse(temp[1]);
			entry.spawn = int.Parse(temp[2]);

			wave.waveElements.Add(entry);
		}
		wave.buildWavesAndSpawns();
		waves.Add(wave.wave);
		spawningPoints.Add(wave.waveSpawn);
	}

	/// <summary>
	/// The number before # is the starting round. The rest uses the same unit|count|spawn chunks as
	/// a fixed row, which keeps specialStartingRounds, specialWaves and specialSpawningPoints
	/// index-aligned.
	/// </summary>
	private void ReadFixedSpecialWave(string line)
	{

		string[] chunks;
		
		chunks = line.Split('#');
		
		int start = int.Parse(chunks[0]);

		specialStartingRounds.Add(start);

		string[] temp;
		
		temp = chunks[1].Split(',');
		
		FixedWave wave = new FixedWave();
		
		foreach (string chunk in temp)
		{
			string[] temp2;
			temp2 = chunk.Split('|');
			
			waveEntry entry;
			entry.unit = temp2[0];
			entry.numberUnits = int.Parse(temp2[1]);
			entry.spawn = int.Parse(temp2[2]);
			
			wave.waveElements.Add(entry);
		}


		wave.buildWavesAndSpawns();
		specialWaves.Add(wave.wave);
		specialSpawningPoints.Add(wave.waveSpawn);
	}

	/// <summary>
	/// A row is startRound|spawn|length, then # and thresholds, then optionally # and guaranteed
	/// units. Each row adds one specialWavesData entry, aligned with specialWaves.
	/// </summary>
	private void ReadSpecialWave(string line)
	{
		string[] chunks;
		chunks = line.Split('#');


		string[] rows0;

		rows0 = chunks [0].Split ('|');
		
		int startRound = int.Parse (rows0 [0]);
		int spawn = int.Parse (rows0 [1]);
		int waveLenght = int.Parse (rows0 [2]);

		specialWaveData data = new specialWaveData();
		data.startingRound = startRound;
		data.spawnPoint = spawn;
		data.waveLength = waveLenght;

		if (chunks.Length == 3)
		{
			string[] rows1, rows2;
			rows1 = chunks[1].Split(','); 
			rows2 = chunks[2].Split(',');

			
			
			Wave wave = new Wave(waveLenght);
			wave.initWaveProbs(rows1);
			wave.initSureUnits(rows2);
			
			wave.setDifficultyLevel(diffLevel);
			wave.buildWave();
			specialWaves.Add(wave.wave);
		}
		else
		{
			string[] rows1; 
			rows1 = chunks[1].Split(','); 

			
			Wave wave = new Wave(waveLenght);
			wave.initWaveProbs(rows1);

			wave.setDifficultyLevel(diffLevel);
			wave.buildWave();
			specialWaves.Add(wave.wave);
		}	
		specialWavesData.Add(data);
	}

	/// <summary>
	/// Appends to the caller's lists without clearing them, one entry per pseudo-random special
	/// wave in file order.
	/// </summary>
	public void getSpecialWavesData(List<int> startRound, List<int> spawnPoints, List<int> waveLength)
	{

		foreach(specialWaveData tmp in specialWavesData)
		{
			startRound.Add(tmp.startingRound);
			spawnPoints.Add(tmp.spawnPoint);
			waveLength.Add(tmp.waveLength);
		}
	}


	/// <summary>
	/// A row is length#thresholds or length#thresholds#sure units; any chunk count other than three
	/// is read as the two-part form.
	/// </summary>
	private void ReadWave(string line)
	{
		string[] rows1, rows2;
		string[] chunks;
		
		chunks = line.Split('#');
		
		if (chunks.Length == 3)
		{
			rows1 = chunks[1].Split(','); 
			rows2 = chunks[2].Split(',');
			
			int length = int.Parse(chunks[0]);
			
			Wave wave = new Wave(length);
			wave.initWaveProbs(rows1);
			wave.initSureUnits(rows2);
			
			wave.setDifficultyLevel(diffLevel);
			wave.buildWave();
			waves.Add(wave.wave);
		}
		else
		{
			rows1 = chunks[1].Split(','); 
			int length = int.Parse(chunks[0]);
			
			Wave wave = new Wave(length);
			wave.initWaveProbs(rows1);
			
			wave.setDifficultyLevel(diffLevel);
			wave.buildWave();
			waves.Add(wave.wave);
		}
	}
}
