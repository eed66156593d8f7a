using UnityEngine;

namespace GameHost
{
	/// <summary>The battle scene map01.</summary>
	public static partial class Scenes
	{
		static partial void RegisterBattle()
		{
			UnityEngine.Host.RegisterScene("map01", -1, Map01);
		}

		public static void Map01()
		{
		}
	}
}
