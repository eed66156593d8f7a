using UnityEngine;

namespace GameHost
{
	/// <summary>The resource buildings, their placement sprites and the Barracks' soldier (jobs J9, J10).</summary>
	public static partial class Scenes
	{
		static partial void RegisterBuildingPrefabs()
		{
			foreach (string building in new[] { "Lumberjack", "Quarry", "Iron Mine", "Barracks", "Builders Tent" })
			{
				string name = building;
				UnityEngine.Host.RegisterPrefab("Buildings/" + name, () => Building(name));
				UnityEngine.Host.RegisterPrefab("Buildings/" + name + "_Sprite", () => Make.Obj(name + "_Sprite", null, typeof(SpriteRenderer)));
			}
			UnityEngine.Host.RegisterPrefab("Buildings/Soldiers/SoldiersSprites/Archer", () => Make.Obj("Archer", null, typeof(SpriteRenderer)));
			UnityEngine.Host.RegisterPrefab("Buildings/Soldiers/Soldier_Archer", () =>
			{
				GameObject soldier = Make.Obj("Soldier_Archer", null);
				Make.Obj("Archer", soldier.transform, typeof(SpriteRenderer), typeof(SoldierManager));
				Make.Obj("Range", soldier.transform, typeof(SpriteRenderer)).Tagged("AreaEffect");
				return soldier;
			});
		}

		/// <summary>
		/// A resource building: ResourceBuildingManager (Init by its name) and the click handler, a hidden-at-start
		/// SelectedResource label; the tent's first child is its entrance, on its bottom row (the builders start
		/// from the free cell below it).
		/// </summary>
		static GameObject Building(string name)
		{
			GameObject go = Make.Obj(name, null, typeof(SpriteRenderer), typeof(ResourceBuildingManager), typeof(ResourceBuildingInteractionHandler));
			if (name == "Builders Tent") Make.Obj("Entrance", go.transform).At(8, -16);
			Make.Obj("SelectedResource", go.transform, typeof(TextMesh)).GetComponent<TextMesh>().text = name;
			return go;
		}
	}
}
