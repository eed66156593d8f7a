using System.IO;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does and plays device commands; the stand-in is one per process.</summary>
public class Play
{
	public readonly Device Device;
	public readonly StringWriter Output = new StringWriter();

	public Play(string scene) { Device = Game.Start(scene); }

	public Play Do(params string[] commands)
	{
		foreach (string c in commands) Device.Run(c, Output);
		return this;
	}

	public static T Find<T>(string name) { return Device.Find(name).GetComponent<T>(); }

	public string Screen()
	{
		StringWriter w = new StringWriter();
		Device.Screen(w);
		return w.ToString();
	}

	/// <summary>Every active component of that type, in creation order.</summary>
	public static T[] All<T>() where T : Component { return UnityEngine.Host.Objects().Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray(); }

	/// <summary>
	/// A tower of that name without site or builder, at (x, y) or where a built one would stand (world 79, 68),
	/// with the abilities of the letters bought.
	/// </summary>
	public static TowerManager NewTower(string name, float x = 79, float y = 68, string letters = "")
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Buildings/Tower"), new Vector3(x, y, 0), Quaternion.identity);
		TowerManager tower = go.GetComponent<TowerManager>();
		tower.initTower(name, Find<MapManager>("MapManager").towerStats[name], go.transform.position);
		foreach (char letter in letters) tower.AddSpecialAbility(letter, 0);
		return tower;
	}

	/// <summary>No script threw in a lifecycle call or a pointer event.</summary>
	public void NoErrors() { Assert.Empty(UnityEngine.Host.Errors); }
}
