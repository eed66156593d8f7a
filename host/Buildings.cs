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
		/// A resource building: ResourceBuildingManager (Init by its name) and the click handler, a 2D box over its
		/// cells, a hidden-at-start SelectedResource label; the tent's first child is its entrance, on its bottom row
		/// (the builders start from the free cell below it).
		/// </summary>
		static GameObject Building(string name)
		{
			GameObject go = Make.Obj(name, null, typeof(SpriteRenderer), typeof(ResourceBuildingManager), typeof(ResourceBuildingInteractionHandler));
			bool tent = name == "Builders Tent";
			if (tent) Make.Obj("Entrance", go.transform).At(8, -16);
			// The cells are 16 x 8 world units (map01_grid.txt); the box is centred on them as MouseManager places the building.
			ResourceBuildingManager building = go.GetComponent<ResourceBuildingManager>();
			if (name == "Barracks") building.sizeY = 4;
			Make.Obj("ClickBox", go.transform, typeof(BoxCollider2D)).At(tent ? 8 : 0, tent ? -10 : name == "Barracks" ? -6 : -4).Scaled(building.sizeX * 16, building.sizeY * 8);
			Make.Obj("SelectedResource", go.transform, typeof(TextMesh)).GetComponent<TextMesh>().text = name;
			return go;
		}
	}
}
