using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameHost
{
	/// <summary>map01's tavern: the building on the map and the TavernGUI canvas it opens.</summary>
	public static partial class Scenes
	{
		/// <summary>
		/// The Tavern at (-376, -20), off the paths (it snaps to cell (34, 8) and takes rows 32..36 x cols 6..9), with a
		/// collider to click it. The TavernGUI canvas: a Panel with five portraits tagged heroPortrait (plain images with
		/// their EventTrigger, which the event system does not select) and a Leave button
		/// (wired as the scene's inspector would: hide the canvas, Tavern.ExitTavern), the hero's card HeroPanel with
		/// Hire, and the tooltip tagged tooltip. The tavern inits the GUI in its Start and hides it.
		/// </summary>
		static partial void Tavern()
		{
			GameObject tavern = Make.Obj("Tavern", null, typeof(SpriteRenderer), typeof(AudioSource), typeof(BoxCollider2D), typeof(Tavern), typeof(TavernInteractionManager))
				.At(-376, -20).Scaled(64, 40);

			GameObject gui = GuiSize(Make.UI("TavernGUI", null, typeof(Canvas), typeof(TavernGUI)), 1280, 720);
			Canvas canvas = gui.GetComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			canvas.worldCamera = GameObject.Find("GUICamera").GetComponent<Camera>();
			Transform panel = GuiSize(Make.UI("Panel", gui.transform, typeof(Image)), 800, 500).transform;
			GuiText(panel, "Title", "The tavern: heroes for hire");
			for (int i = 1; i <= 5; i++)
				Make.UI("Hero" + i, panel, typeof(Image), typeof(EventTrigger), typeof(HeroPortraitGUI)).Tagged("heroPortrait");
			Button leave = Label(Make.UI("LeaveButton", panel, typeof(Image), typeof(Button)), "Leave the tavern").GetComponent<Button>();
			leave.onClick.AddListener(() => gui.SetActive(false));
			leave.onClick.AddListener(tavern.GetComponent<Tavern>().ExitTavern);

			Transform card = GuiSize(Make.UI("HeroPanel", gui.transform, typeof(Image), typeof(HeroPanelGUI)), 420, 300).transform;
			Make.UI("Portrait", card, typeof(Image));
			GuiButtons(card, new[] { typeof(Image), typeof(Button) }, "ExitButton", "Close");
			GuiButtons(card, new[] { typeof(Image), typeof(EventTrigger) }, "HireButton", "Hire");
			HeroCardTexts(card, gui.transform).Tagged("tooltip");
		}
	}
}
