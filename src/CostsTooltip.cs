/*
 * Shows a mouse-following tooltip of gold, wood, stone and iron amounts, for tower upgrades and
 * for selling towers or buildings. Awake binds the child texts and icons by name, caches the
 * parent canvas render mode, registers with GUIManager.GUIMain and hides the object. UpdateTooltip
 * and the two sale methods fill the texts and pass the same amounts to the lower GUI as pending
 * costs or sale gains. SetTooltip and the sale methods show the tooltip and set inside. While
 * inside is true, FixedUpdate repositions it with the branch for the cached render mode, and
 * HideTooltip clears the pending costs and hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class CostsTooltip : MonoBehaviour {
	/// <summary>
	/// Awake replaces each of these with the component on the child named UpgradeName, Gold, Wood,
	/// Stone, Iron or the matching Img name, so an inspector value survives only when no such child
	/// exists.
	/// </summary>
	public Text name;
	public Text gold;
	public Text wood;
	public Text stone;
	public Text iron;
	public Image goldImg;
	public Image woodImg;
	public Image stoneImg;
	public Image ironImg;

	private Text text;
	/// <summary>
	/// True while the tooltip is shown; FixedUpdate moves it only when set, and HideTooltip clears
	/// it.
	/// </summary>
	private bool inside;
	private bool xShifted;
	/// <summary>
	/// Set once the tooltip has been flipped below the cursor, so the guarded tests do not negate
	/// yShift again until HideTooltip resets it.
	/// </summary>
	private bool yShifted;
	private int textLength;
	/// <summary>
	/// Read from this rect in SetTooltip or OnScreenSpaceCamera; FixedUpdate reuses these cached
	/// values.
	/// </summary>
	private float width;
	private float height;
	/// <summary>
	/// Captured once in Awake; the overlay branches clamp against these, not against the current
	/// Screen values.
	/// </summary>
	private int screenWidth;
	private int screenHeight;
	/// <summary>
	/// Set only for a world-space parent canvas, whose centre is treated as the origin, so bounds
	/// run from -size/2 to +size/2.
	/// </summary>
	private float canvasWidth;
	private float canvasHeight;
	/// <summary>
	/// Offsets subtracted from the cursor position. The defaults 40 and -90 put the tooltip 40 left
	/// of and 90 above the cursor in overlay mode; UpdateTooltip sets xShift to 120.
	/// </summary>
	private float yShift;
	private float xShift;
	private int canvasMode;
	private RenderMode GUIMode;
	private Camera GUICamera;

	// Use this for initialization
	void Awake () {
		// A scene object named GUICamera with a Camera must exist, otherwise this line throws;
		// OnScreenSpaceCamera does all its conversions with this camera.
		GUICamera = GameObject.Find ("GUICamera").GetComponent<Camera> ();
		inside = false;
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		xShift = 40;
		yShift = -90;
		xShifted = yShifted = false;
		// The parent must carry a Canvas; its render mode, read once here, picks the positioning
		// branch in every later method.
		GUIMode = this.transform.parent.GetComponent<Canvas> ().renderMode;

		// GetComponentsInChildren also returns this object's own RectTransform; names not in the
		// switch are ignored.
		RectTransform[] rectTransforms = this.gameObject.GetComponentsInChildren<RectTransform> ();
		foreach (RectTransform g in rectTransforms) {
			switch (g.name) {
			case "UpgradeName":
				name = g.GetComponent<Text>();
				break;
			case "Gold":
				gold = g.GetComponent<Text>();
				break;
			case "Wood":
				wood = g.GetComponent<Text>();
				break;
			case "Stone":
				stone = g.GetComponent<Text>();
				break;
			case "Iron":
				iron = g.GetComponent<Text>();
				break;
			case "GoldImg":
				goldImg = g.GetComponent<Image>();
				break;
			case "WoodImg":
				woodImg = g.GetComponent<Image>();
				break;
			case "StoneImg":
				stoneImg = g.GetComponent<Image>();
				break;
			case "IronImg":
				ironImg = g.GetComponent<Image>();
				break;
			}
		}

		if (GUIMode == RenderMode.WorldSpace) {
			canvasWidth = this.transform.parent.GetComponent<RectTransform>().sizeDelta[0];
			canvasHeight = this.transform.parent.GetComponent<RectTransform>().sizeDelta[1];
		}

		// Registers this instance with the GUI manager. This happens in Awake, so other scripts
		// can reach the tooltip before its first use; it stays hidden until then.
		GUIManager.GUIMain.Cttp = this;
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// Looks up the next-level cost of one upgrade for the selected tower: upgradesCosts is indexed
	/// by tower category, then 'D', 'R' or 'F', then the tower's current level for that upgrade,
	/// giving gold, wood, stone and iron at indices 0 to 3. The numbers are written to the texts
	/// and parsed back from them for the lower GUI and the colour checks. An unmatched name leaves
	/// every text as it was, and the checks still run on those values.
	/// </summary>
	public void UpdateTooltip(string upgrade)
	{
		switch (upgrade)
		{
			case "UpgradeDamage":
				xShift = 120;
				name.text = "Damage upgrade";
				TowerManager tmD = GUIManager.GUIMain.mainMapController.selectedTower;
				gold.text = GUIManager.GUIMain.mainMapController.upgradesCosts[tmD.category]['D'][tmD.damageUpgradeLevel][0].ToString();
				wood.text = GUIManager.GUIMain.mainMapController.upgradesCosts[tmD.category]['D'][tmD.damageUpgradeLevel][1].ToString();
				stone.text = GUIManager.GUIMain.mainMapController.upgradesCosts[tmD.category]['D'][tmD.damageUpgradeLevel][2].ToString();
				iron.text = GUIManager.GUIMain.mainMapController.upgradesCosts[tmD.category]['D'][tmD.damageUpgradeLevel][3].ToString();
				GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse (gold.text), int.Parse (wood.text), int.Parse (stone.text), int.Parse (iron.text));
				break;
			case "UpgradeRange":
				xShift = 120;
				name.text = "Range upgrade";
				TowerManager tmR = GUIManager.GUIMain.mainMapController.selectedTower;
				gold.text = GUIManager.GUIMain.mainMapController.upgradesCosts[tmR.category]['R'][tmR.rangeUpgradeLevel][0].ToString();
				wood.text = GUIManager.GUIMain.mainMapController.upgradesCosts[tmR.category]['R'][tmR.rangeUpgradeLevel][1].ToString();
				stone.text = GUIManager.GUIMain.mainMapController.upgradesCosts[tmR.category]['R'][tmR.rangeUpgradeLevel][2].ToString();
				iron.text = GUIManager.GUIMain.mainMapController.upgradesCosts[tmR.category]['R'][tmR.rangeUpgradeLevel][3].ToString();
				GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse (gold.text), int.Parse (wood.text), int.Parse (stone.text), int.Parse (iron.text));
				break;
			case "UpgradeFireRate":
				xShift = 120;
				name.text = "Fire rate upgrade";
				TowerManager tmF = GUIManager.GUIMain.mainMapController.selectedTower;			
				gold.text = GUIManager.GUIMain.mainMapController.upgradesCosts[tmF.category]['F'][tmF.firerateUpgradeLevel][0].ToString();
				wood.text = GUIManager.GUIMain.mainMapController.upgradesCosts[tmF.category]['F'][tmF.firerateUpgradeLevel][1].ToString();
				stone.text = GUIManager.GUIMain.mainMapController.upgradesCosts[tmF.category]['F'][tmF.firerateUpgradeLevel][2].ToString();
				iron.text = GUIManager.GUIMain.mainMapController.upgradesCosts[tmF.category]['F'][tmF.firerateUpgradeLevel][3].ToString();
				GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), int.Parse(wood.text), int.Parse(stone.text), int.Parse(iron.text));
				break;
		}

		//se non ho abbastanza risorse scrivo in rosso
		if(Int32.Parse(gold.text) > GUIManager.GUIMain.mainMapController.gold)
			goldImg.color = Color.red;
		else
			goldImg.color = Color.white;
		
		// Each test is strictly greater than, so a cost equal to the stock in mainMapController
		// keeps a white icon; only the icon is tinted, not the number.
		if(Int32.Parse(wood.text) > GUIManager.GUIMain.mainMapController.wood)
			woodImg.color = Color.red;
		else
			woodImg.color = Color.white;
		
		if(Int32.Parse(stone.text) > GUIManager.GUIMain.mainMapController.stone)
			stoneImg.color = Color.red;
		else
			stoneImg.color = Color.white;
		
		if(Int32.Parse(iron.text) > GUIManager.GUIMain.mainMapController.iron)
			ironImg.color = Color.red;
		else
			ironImg.color = Color.white;
		
		
	}

	/// <summary>
	/// Expects values to hold at least four amounts in gold, wood, stone, iron order. It shows the
	/// tooltip and places it through OnScreenSpaceCamera whatever the render mode, and reports the
	/// amounts with UpdateTempSale instead of UpdateTempCosts.
	/// </summary>
	public void SaleTooltip (String tower, int[] values) {
		name.text = "Sell " + tower + " for: ";
		gold.text = values [0].ToString ();
		wood.text = values [1].ToString ();
		stone.text = values [2].ToString ();
		iron.text = values [3].ToString ();
		this.gameObject.SetActive (true);
		inside = true;
		GUIManager.GUIMain.lowerGUI.UpdateTempSale(Int32.Parse(gold.text), Int32.Parse(wood.text), Int32.Parse(stone.text), Int32.Parse(iron.text));
		OnScreenSpaceCamera ();
	}

	/// <summary>
	/// Same steps as SaleTooltip, with the building name in the title.
	/// </summary>
	public void SaleBuildingTooltip (String building, int[] values) {
		name.text = "Sell " + building + " for: ";
		gold.text = values [0].ToString ();
		wood.text = values [1].ToString ();
		stone.text = values [2].ToString ();
		iron.text = values [3].ToString ();
		this.gameObject.SetActive (true);
		inside = true;
		GUIManager.GUIMain.lowerGUI.UpdateTempSale(Int32.Parse(gold.text), Int32.Parse(wood.text), Int32.Parse(stone.text), Int32.Parse(iron.text));
		OnScreenSpaceCamera ();
	}

	/// <summary>
	/// Costs are refreshed only when towerUpgrade is false; when it is true the texts keep what was
	/// last written. The tooltip is then positioned for the render mode, activated and marked
	/// inside.
	/// </summary>
	public void SetTooltip(string upgrade, bool towerUpgrade)
	{
		if(!towerUpgrade)
			UpdateTooltip(upgrade);

		if (GUIMode == RenderMode.ScreenSpaceOverlay) {
			width = this.transform.GetComponent<RectTransform>().sizeDelta[0];
			height = this.transform.GetComponent<RectTransform>().sizeDelta[1];

			// Example: width 200, cursor x 50 and xShift 40 give x 10; the left edge at -90 is at
			// or below 0, so x becomes 100 and the left edge sits on 0. The next test mirrors this
			// against screenWidth.
			Vector3 tempPosition = Input.mousePosition - new Vector3(xShift, yShift, 0);
			
			if ((tempPosition.x - width/2) <= 0)
				tempPosition.x = tempPosition.x + (-(tempPosition.x - width/2));
			
			if ((tempPosition.x + width/2) > screenWidth)
				tempPosition.x = tempPosition.x - ((tempPosition.x + width/2) - screenWidth);
			
			// When the top edge reaches the screen top, yShift becomes -(-90)+25 = 115, so from
			// the next update the tooltip sits 115 below the cursor; in this call y is moved by
			// 2*115 = 230.
			if (((screenHeight - tempPosition.y) - height/2) <= 0 && yShifted == false) {
				yShift = -yShift + 25;
				tempPosition.y = tempPosition.y + yShift*2;
				yShifted = true;
			}		
			
			this.transform.position = tempPosition;
			this.gameObject.SetActive (true);
			inside = true;
		} else if (GUIMode == RenderMode.WorldSpace) {
			width = this.transform.GetComponent<RectTransform> ().sizeDelta [0];
			height = this.transform.GetComponent<RectTransform> ().sizeDelta [1];

			// Camera.main gives world units here, so the shifts act as world offsets and the
			// clamps use the cached canvas half sizes.
			Vector3 tempPosition = Camera.main.ScreenToWorldPoint (Input.mousePosition) - new Vector3 (xShift, yShift, 0);
			
			if ((tempPosition.x - width / 2) <= -canvasWidth/2)
				tempPosition.x = tempPosition.x + (-canvasWidth/2 - (tempPosition.x - width / 2));
			
			if ((tempPosition.x + width / 2) > canvasWidth/2)
				tempPosition.x = tempPosition.x - ((tempPosition.x + width / 2) - canvasWidth/2);
			
			// Unlike the overlay branch, this test does not check yShifted, so each call that
			// meets it negates yShift again.
			if ((tempPosition.y + height / 2) >= canvasHeight/2) {
				yShift = -yShift + 25;
				tempPosition.y = tempPosition.y + yShift * 2;
				yShifted = true;
			}
			
			this.transform.position = new Vector3(tempPosition.x, tempPosition.y , 0);
			this.gameObject.SetActive (true);
			inside = true;
		} else if (GUIMode == RenderMode.ScreenSpaceCamera) {
			// No position is set here; once inside is true, FixedUpdate places the tooltip through
			// OnScreenSpaceCamera.
			this.gameObject.SetActive (true);
			inside = true;
		}
	}

	/// <summary>
	/// Clears the pending costs in every mode. Overlay and world-space modes restore the 40 and -90
	/// offsets and clear yShifted before hiding; camera mode only hides, so an xShift of 120 set by
	/// UpdateTooltip stays for later calls.
	/// </summary>
	public void HideTooltip()
	{
		GUIManager.GUIMain.lowerGUI.CleanTempCosts();

		if (GUIMode == RenderMode.ScreenSpaceOverlay) {
			xShift = 40;
			yShift = -90;
			xShifted = yShifted = false;
			this.transform.position = Input.mousePosition - new Vector3(xShift, yShift, 0);
			this.gameObject.SetActive (false);
			inside = false;
		} else if (GUIMode == RenderMode.WorldSpace) {
			xShift = 40;
			yShift = -90;
			xShifted = yShifted = false;
			this.transform.position = Camera.main.ScreenToWorldPoint (Input.mousePosition) - new Vector3 (xShift, yShift, 0);
			this.gameObject.SetActive (false);
			inside = false;
		} else if (GUIMode == RenderMode.ScreenSpaceCamera) {
			this.gameObject.SetActive (false);
			inside = false;
		}
	}

	/// <summary>
	/// Runs each physics step while the object is active and repeats the positioning of SetTooltip
	/// with the cached width and height, so the tooltip follows the cursor; here the world-space
	/// flip does check yShifted.
	/// </summary>
	void FixedUpdate()
	{
		if (inside) {
			if (GUIMode == RenderMode.ScreenSpaceOverlay) {
				Vector3 tempPosition = Input.mousePosition - new Vector3 (xShift, yShift, 0);

				if ((tempPosition.x - width / 2) <= 0)
					tempPosition.x = tempPosition.x + (-(tempPosition.x - width / 2));

				if ((tempPosition.x + width / 2) > screenWidth)
					tempPosition.x = tempPosition.x - ((tempPosition.x + width / 2) - screenWidth);

				if (((screenHeight - tempPosition.y) - height / 2) <= 0 && yShifted == false) {
					yShift = -yShift + 25;
					tempPosition.y = tempPosition.y + yShift * 2;
					yShifted = true;
				}
				this.transform.position = tempPosition;
			} else if (GUIMode == RenderMode.WorldSpace) {
				Vector3 tempPosition = Camera.main.ScreenToWorldPoint (Input.mousePosition) - new Vector3 (xShift, yShift, 0);

				if ((tempPosition.x - width / 2) <= -canvasWidth/2)
					tempPosition.x = tempPosition.x + (-canvasWidth/2 - (tempPosition.x - width / 2));

				if ((tempPosition.x + width / 2) > canvasWidth/2)
					tempPosition.x = tempPosition.x - ((tempPosition.x + width / 2) - canvasWidth/2);

				if ((tempPosition.y + height / 2) >= canvasHeight/2 && yShifted == false) {
					yShift = -yShift + 25;
					tempPosition.y = tempPosition.y + yShift * 2;
					yShifted = true;
				}

				this.transform.position = new Vector3(tempPosition.x, tempPosition.y , 0);
			} else if (GUIMode == RenderMode.ScreenSpaceCamera) {
				OnScreenSpaceCamera();
			}
		}
	}

	/// <summary>
	/// The cursor is shifted left by xShift and up by height/2 + 15, turned into a GUICamera
	/// viewport point, then pushed back inside the world rectangle between the camera's viewport
	/// corners at depth 0, treating the position as the rect's centre.
	/// </summary>
	public void OnScreenSpaceCamera()
	{
		width = this.transform.GetComponent<RectTransform>().sizeDelta[0];
		height = this.transform.GetComponent<RectTransform>().sizeDelta[1];
		
		Vector3 tempPositionVP = GUICamera.ScreenToViewportPoint(Input.mousePosition - new Vector3(xShift, -height/2 - 15, 0));
		
		Vector3 backPlaneBottomLeft = GUICamera.ViewportToWorldPoint(new Vector3(0, 0, 0));
		Vector3 backPlaneTopRight = GUICamera.ViewportToWorldPoint(new Vector3(1, 1, 0));
		float extent;
		
		extent = GUICamera.ViewportToWorldPoint(tempPositionVP).x + width/2;
		
		// Right overflow moves the point left by the overflow plus a margin of 5; only the x of
		// the world point is converted back, so the viewport y used as its y has no effect.
		if (extent > backPlaneTopRight.x) {
			
			Vector3 outDirection = new Vector3(extent - backPlaneTopRight.x, 0, 0);
			Vector3 tempWorldPos = new Vector3(GUICamera.ViewportToWorldPoint(tempPositionVP).x - outDirection.x - 5, tempPositionVP.y, 0);
			
			tempPositionVP.x = GUICamera.WorldToViewportPoint(tempWorldPos).x;
		}
		
		extent = GUICamera.ViewportToWorldPoint(tempPositionVP).x - width/2;
		
		// Left overflow moves the point right by exactly the overflow, with no margin.
		if (extent < backPlaneBottomLeft.x) {
			
			Vector3 outDirection = new Vector3(backPlaneBottomLeft.x - extent, 0, 0);
			Vector3 tempWorldPos = new Vector3(GUICamera.ViewportToWorldPoint(tempPositionVP).x + outDirection.x, tempPositionVP.y, 0);

			tempPositionVP.x = GUICamera.WorldToViewportPoint(tempWorldPos).x;
		}
		
		extent = GUICamera.ViewportToWorldPoint(tempPositionVP).y + height/2;
		
		// Top overflow moves the point down by height + 15 world units rather than onto the edge;
		// there is no bottom check.
		if (extent > backPlaneTopRight.y) {

			Vector3 outDirection = new Vector3(0, (15 + height), 0);
			Vector3 tempWorldPos = new Vector3(tempPositionVP.x, GUICamera.ViewportToWorldPoint(tempPositionVP).y - outDirection.y, 0);
			
			tempPositionVP.y = GUICamera.WorldToViewportPoint(tempWorldPos).y;
		}
		
		// z is forced to 0, the same depth used for the corner points.
		this.transform.position = new Vector3(GUICamera.ViewportToWorldPoint(tempPositionVP).x, GUICamera.ViewportToWorldPoint(tempPositionVP).y, 0);
		this.gameObject.SetActive (true);
		inside = true;
	}
}
