using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	/// <summary>The scenes in build order (0 IntroMenu, 1 TacticalMap, 2 the region screen; map01 and ResearchCenter by name) and the prefabs.</summary>
	public static partial class Scenes
	{
		public static void Register()
		{
			UnityEngine.Host.RegisterScene("IntroMenu", 0, IntroMenu);
			RegisterBattle();
			RegisterCampaign();
		}

		static partial void RegisterBattle();
		static partial void RegisterCampaign();

		/// <summary>The main menu: a canvas with MenuManager and its buttons and marks, the OST and TempPlayerManager.</summary>
		public static void IntroMenu()
		{
			Make.Obj("Main Camera", null, typeof(Camera)).Tagged("MainCamera").At(0, 0, -10);
			Make.Obj("TempPlayerManager", null, typeof(TempPlayerManager));
			Make.Obj("OST", null, typeof(AudioSource), typeof(OSTKeeper));
			Transform canvas = Make.UI("Canvas", null, typeof(Canvas)).transform;
			Label(Make.UI("PseudoButton", canvas, typeof(Image), typeof(Button)), "Pseudo-random waves");
			Make.UI("PseudoActive", canvas, typeof(Image));
			string[] levels = { "Easy", "Intermediate", "Hard", "Hell" };
			for (int i = 0; i < 4; i++) Label(Make.UI("D" + (i + 1), canvas, typeof(Image), typeof(Button)), levels[i]);
			Label(Make.UI("SFXButton", canvas, typeof(Image), typeof(Button)), "Sound effects");
			Make.UI("SFXX", canvas, typeof(Image));
			Label(Make.UI("MusicButton", canvas, typeof(Image), typeof(Button)), "Music");
			Make.UI("MusicX", canvas, typeof(Image));
			canvas.gameObject.AddComponent<MenuManager>();
		}

		/// <summary>A Text child named Text with the label, as a button's caption.</summary>
		public static GameObject Label(GameObject go, string text)
		{
			Make.UI("Text", go.transform, typeof(Text)).GetComponent<Text>().text = text;
			return go;
		}
	}
}
