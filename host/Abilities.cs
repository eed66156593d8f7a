using UnityEngine;

namespace GameHost
{
	/// <summary>The towers' special abilities (job J8): the ability object, its area, and what the abilities throw and show.</summary>
	public static partial class Scenes
	{
		static partial void RegisterAbilityPrefabs()
		{
			// The ability's own Rigidbody: its area's trigger messages reach SpecialAbility, not the tower's TowerManager.
			UnityEngine.Host.RegisterPrefab("Buildings/SpecialAbilityObj", () => Make.Obj("SpecialAbilityObj", null, typeof(Rigidbody), typeof(SpecialAbility)));
			// The area's scale is the ability range 1 (the skills tooltip shows 8 a range unit; the tower's range trigger is 131 x 98 for its sprite's 13).
			UnityEngine.Host.RegisterPrefab("Buildings/SpecialAbilities/SpecialArea", () =>
			{
				GameObject area = Make.Obj("SpecialArea", null, typeof(MeshCollider));
				area.transform.localScale = new Vector3(80, 40, 60);
				return area;
			});
			UnityEngine.Host.RegisterPrefab("Buildings/SpecialAbilities/SpecialAreaEffect", () => Make.Obj("SpecialAreaEffect", null, typeof(SpriteRenderer)).Scaled(8, 8));
			foreach (string visual in new[] { "CloudSmoke", "CaltropsArea", "BoilingOil_0", "PoisonSplash" })
			{
				string name = visual;
				UnityEngine.Host.RegisterPrefab("Buildings/SpecialAbilities/" + name, () => Make.Obj(name, null, typeof(SpriteRenderer)));
			}
			// Net moves its sprite child, so the sprite is not on the root.
			UnityEngine.Host.RegisterPrefab("Buildings/SpecialAbilities/Net", () =>
			{
				GameObject net = Make.Obj("Net", null, typeof(Net));
				Make.Obj("Sprite", net.transform, typeof(SpriteRenderer));
				return net;
			});
			UnityEngine.Host.RegisterPrefab("Buildings/SpecialAbilities/Poison", () => Make.Obj("Poison", null, typeof(Poison)));
			UnityEngine.Host.RegisterPrefab("Buildings/SpecialAbilities/Fire", () => Make.Obj("Fire", null, typeof(Fire)));
			UnityEngine.Host.RegisterPrefab("Buildings/Critical", () => Make.Obj("Critical", null, typeof(SpriteRenderer)));
		}
	}
}
