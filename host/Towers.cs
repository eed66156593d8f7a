using UnityEngine;

namespace GameHost
{
	/// <summary>The towers' prefabs: the tower with its sprites and halos, the placement marks, the projectiles, the construction sites and the builder.</summary>
	public static partial class Scenes
	{
		static readonly string[] TowerNames = { "Guards Tower", "Catapult", "Scouts", "Composite Bow", "Crossbow", "Rangers", "Sniper", "Repeating Crossbow" };

		static partial void RegisterTowerPrefabs()
		{
			UnityEngine.Host.RegisterPrefab("Buildings/Tower", Tower);
			foreach (string tower in TowerNames)
			{
				string name = tower;
				UnityEngine.Host.RegisterPrefab("Buildings/TowerSprites/" + name + "_Sprite", () => Make.Obj(name, null, typeof(SpriteRenderer)).Tagged("BuildingSprite"));
				UnityEngine.Host.RegisterPrefab("Buildings/TowerSprites/Halos/" + name + "_Halo", () => Make.Obj(name, null, typeof(SpriteRenderer), typeof(Animator)));
			}
			// The range mark's own scale is the range sprite's radius at range 1 (TowerManager.baseRangeAreaSpriteRadius).
			UnityEngine.Host.RegisterPrefab("Buildings/AreaEffect", () => Make.Obj("AreaEffect", null, typeof(SpriteRenderer)).Scaled(13, 13));
			foreach (string basement in new[] { "Buildings/TestBasement", "Buildings/TestBasementLarger", "Buildings/SmallBasement", "Buildings/HeroIcon" })
				UnityEngine.Host.RegisterPrefab(basement, () => Make.Obj("Sprite", null, typeof(SpriteRenderer)));
			UnityEngine.Host.RegisterPrefab("Buildings/Arrow", () =>
			{
				GameObject arrow = Make.Obj("Arrow", null, typeof(Arrow), typeof(TrailRenderer));
				Make.Obj("Sprite", arrow.transform, typeof(SpriteRenderer));
				return arrow;
			});
			// The boulder's area trigger reaches AreaProjectile through the root's Rigidbody.
			UnityEngine.Host.RegisterPrefab("Buildings/Boulder", () =>
			{
				GameObject boulder = Make.Obj("Boulder", null, typeof(AreaProjectile), typeof(AudioSource), typeof(Rigidbody));
				Make.Obj("Sprite", boulder.transform, typeof(SpriteRenderer));
				Make.Obj("Area", boulder.transform, typeof(MeshCollider)).Scaled(64, 64);
				return boulder;
			});
			UnityEngine.Host.RegisterPrefab("Buildings/ProjectileExplosion", () => Make.Obj("ProjectileExplosion", null, typeof(SpriteRenderer), typeof(Animator), typeof(ProjectileExplosionManager)));
			foreach (string site in new[] { "ConstructionSite", "CatapultSite", "ScoutConstructionSite" })
				UnityEngine.Host.RegisterPrefab("Special/" + site, ConstructionSite);
			UnityEngine.Host.RegisterPrefab("Special/Builder", () =>
			{
				GameObject builder = Make.Obj("Builder", null);
				Make.Obj("BuilderSprite", builder.transform, typeof(SpriteRenderer), typeof(Animator), typeof(Builder));
				return builder;
			});
		}

		/// <summary>
		/// A tower: TowerManager, its shot sound and a Rigidbody (the range trigger's messages reach the root); the range
		/// mark and range trigger below the sprite's foot, as the placement marks stand; the rank, the flag and the body
		/// that a click selects (a 2D collider, outside the range triggers). initTower adds the tower's sprite and halo.
		/// </summary>
		static GameObject Tower()
		{
			GameObject tower = Make.Obj("Tower", null, typeof(AudioSource), typeof(Rigidbody), typeof(TowerManager)).Tagged("Tower");
			Make.Obj("AreaEffect", tower.transform, typeof(SpriteRenderer)).Tagged("AreaEffect").At(-39, -20);
			Make.Obj("AreaEffectCollider", tower.transform, typeof(MeshCollider)).Tagged("AreaEffectCollider").At(-39, -20);
			Make.Obj("Rank", tower.transform, typeof(SpriteRenderer));
			Make.Obj("Flag", tower.transform, typeof(SpriteRenderer), typeof(Animator), typeof(FlagPosition)).At(-30, 70);
			Make.Obj("Body", tower.transform, typeof(BoxCollider2D), typeof(TowerInteractionHandler)).At(-40, 25).Scaled(48, 64);
			return tower;
		}

		/// <summary>A construction site: its manager and, below it, the BuildingBar with its 16 slices.</summary>
		static GameObject ConstructionSite()
		{
			GameObject site = Make.Obj("ConstructionSite", null, typeof(SpriteRenderer), typeof(ConstructionSiteManager));
			Transform bar = Make.Obj("BuildingBar", site.transform, typeof(BuildingBar)).At(-40, 50).transform;
			for (int i = 0; i < 16; i++) Make.Obj("Slice" + i.ToString("00"), bar, typeof(SpriteRenderer)).At(i * 3, 0);
			return site;
		}
	}
}
