/*
 * Shows a cursor-following tooltip with the gold, wood, stone and iron cost of building or
 * upgrading a resource building, and keeps it inside the visible area. Awake binds the child
 * labels and icons by name, reads the parent canvas render mode and stores the component in
 * GUIManager.GUIMain. SetTooltip fills the labels through UpdateTooltip, which also passes the
 * costs to lowerGUI.UpdateTempCosts and tints unaffordable icons red, then places and shows the
 * tooltip. While inside is true, FixedUpdate keeps repositioning it with mode-specific rules.
 * HideTooltip clears the temporary costs, resets the offsets and deactivates the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildingsCostTooltip : MonoBehaviour
{
    private Text text;
    /// <summary>
    /// inside marks that the tooltip is shown and should follow the cursor. yShifted records that
    /// the tooltip has already been flipped below the cursor, so the flip in the overlay and
    /// FixedUpdate checks happens once until HideTooltip clears it.
    /// </summary>
    private bool inside, xShifted, yShifted;
    /// <summary>
    /// Screen size is read once in Awake, so the overlay-mode clamps keep using the startup
    /// resolution.
    /// </summary>
    private int textLength, screenWidth, screenHeight, canvasMode;
    /// <summary>
    /// xShift and yShift are subtracted from the cursor position. With the defaults 40 and -90, the
    /// tooltip centre sits 40 units left of and 90 units above the cursor. width and height hold
    /// the tooltip's own sizeDelta, refreshed in SetTooltip and OnScreenSpaceCamera.
    /// </summary>
    private float width, height, canvasWidth, canvasHeight, yShift, xShift;
    /// <summary>
    /// building and newBuild keep the last SetTooltip arguments so FixedUpdate can refill the
    /// labels in screen-space camera mode.
    /// </summary>
    private string building;
    private RenderMode GUIMode;
    private Camera GUICamera;
    private bool newBuild;

    public Text name, gold, wood, stone, iron;
    public Image goldImg, woodImg, stoneImg, ironImg;
    public Image production, timer; // Production and timer bubbles
    /// <summary>
    /// Set only on the upgrade path. Its level picks the cost row, and level 4 or more suppresses
    /// the tooltip.
    /// </summary>
    private ResourceBuildingManager selected;

    /// <summary>
    /// Needs a GameObject named GUICamera with a Camera and a parent with a Canvas; if either is
    /// missing, the chained GetComponent calls throw.
    /// </summary>
    private void Awake()
    {
        //Get camera.
        GUICamera = GameObject.Find("GUICamera").GetComponent<Camera>();
        //Initiate tooltip.
        inside = false;
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        xShift = 40f;
        yShift = -90f;
        xShifted = yShifted = false;

        // Read once, this mode chooses the branch in every later positioning call. With a render
        // mode other than the three handled, SetTooltip places and shows nothing.
        GUIMode = transform.parent.GetComponent<Canvas>().renderMode;

        //Catch elements.
        RectTransform[] allChildren = gameObject.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform rt in allChildren) {
            switch (rt.name) {
                case "UpgradeName": //Tooltip title.
                    name = rt.GetComponent<Text>();
                    break;
                case "Gold":
                    gold = rt.GetComponent<Text>();
                    break;
                case "Wood":
                    wood = rt.GetComponent<Text>();
                    break;
                case "Stone":
                    stone = rt.GetComponent<Text>();
                    break;
                case "Iron":
                    iron = rt.GetComponent<Text>();
                    break;
                case "Prod":
                    production = rt.GetComponent<Image>();
                    break;
                case "Timer":
                    timer = rt.GetComponent<Image>();
                    break;
                case "GoldImg":
                    goldImg = rt.GetComponent<Image>();
                    break;
                case "WoodImg":
                    woodImg = rt.GetComponent<Image>();
                    break;
                case "StoneImg":
                    stoneImg = rt.GetComponent<Image>();
                    break;
                case "IronImg":
                    ironImg = rt.GetComponent<Image>();
                    break;
            }
        }
        
        // Only world-space mode needs the canvas size, because its clamps compare world
        // coordinates with plus or minus half the canvas width and height.
        if(GUIMode == RenderMode.WorldSpace) {
            //Get canvas variables.
            canvasWidth = transform.parent.GetComponent<RectTransform>().sizeDelta[0];
            canvasHeight = transform.parent.GetComponent<RectTransform>().sizeDelta[1];
        }

        // Done last, after every element is bound.
        GUIManager.GUIMain.BCttp = this;
    }

    //Update the main tooltip for the selected upgrade.
    public void UpdateTooltip(string upgrade, bool newBuilding) {
        // Fills labels and bubbles without moving or showing the tooltip. Costs come from
        // resourcesBuildingsCosts[name][row], whose entries 0 to 3 are gold, wood, stone and iron;
        // a new building uses row 0.
        newBuild = newBuilding;
        if (newBuilding) {
            // xShift is set per building: 60 for Lumberjack and Quarry, 0 for Iron Mine and
            // Builders Tent. This moves the tooltip centre that far left of the cursor.
            switch (upgrade) {
                case "Lumberjack": //Shows the cost and info to build a Lumberjack.
                    xShift = 60;
                    name.text = "Build Lumberjack";
                    production.gameObject.SetActive(true);
                    timer.gameObject.SetActive(true);
                    this.production.sprite = Resources.Load<Sprite>("GUI/Graphics/WoodBubble");
                    this.timer.sprite = Resources.Load<Sprite>("GUI/Graphics/WoodTimerBubble");
                    gold.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][0].ToString();
                    wood.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][1].ToString();
                    stone.text  = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][2].ToString();
                    iron.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][3].ToString();
                    // The labels are parsed back to integers, so each table entry must print as a
                    // plain integer or int.Parse throws a FormatException.
                    GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), int.Parse(wood.text), int.Parse(stone.text), int.Parse(iron.text));
                    break;
                case "Quarry": //Shows the cost and info to build a Quarry.
                    xShift = 60;
                    name.text = "Build Quarry";
                    production.gameObject.SetActive(true);
                    timer.gameObject.SetActive(true);
                    this.production.sprite = Resources.Load<Sprite>("GUI/Graphics/StoneBubble");
                    this.timer.sprite = Resources.Load<Sprite>("GUI/Graphics/StoneTimerBubble");
                    gold.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][0].ToString();
                    wood.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][1].ToString();
                    stone.text  = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][2].ToString();
                    iron.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][3].ToString();
                    GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), int.Parse(wood.text), int.Parse(stone.text), int.Parse(iron.text));
                    break;
                case "Iron Mine": //Shows the cost and info to build a Iron Mine.
                    xShift = 0;
                    name.text = "Build Iron Mine";
                    production.gameObject.SetActive(true);
                    timer.gameObject.SetActive(true);
                    this.production.sprite = Resources.Load<Sprite>("GUI/Graphics/IronBubble");
                    this.timer.sprite = Resources.Load<Sprite>("GUI/Graphics/IronTimerBubble");
                    gold.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][0].ToString();
                    wood.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][1].ToString();
                    stone.text  = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][2].ToString();
                    iron.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][3].ToString();
                    GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), int.Parse(wood.text), int.Parse(stone.text), int.Parse(iron.text));
                    break;
                // Both bubbles are hidden here and their sprites are left as they were.
                case "Builders Tent":
                    xShift = 0;
                    name.text = "Build Builders Tent";
                    production.gameObject.SetActive(false);
                    timer.gameObject.SetActive(false);
                    gold.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][0].ToString();
                    wood.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][1].ToString();
                    stone.text  = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][2].ToString();
                    iron.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][0][3].ToString();
                    GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), int.Parse(wood.text), int.Parse(stone.text), int.Parse(iron.text));
                    break;
            }            
        }
        else {
            // selected is read here for the level cap and read again inside each case.
            selected = GUIManager.GUIMain.mainMapController.selectedResourcesBuilding;
            // At level 4 or above nothing is filled in. HideTooltip runs, and the labels keep
            // their previous values, which the colour checks below still read.
            if (selected.level >= 4) {
                HideTooltip();
            }
            else {
                // Only three names are handled. Any other name, Builders Tent included, leaves the
                // labels unchanged and sends no temporary costs.
                switch (upgrade) {
                    case "Lumberjack": //Shows the cost and info for Lumberjack upgrades.
                        xShift = 60;
                        name.text = "Upgrade Lumberjack";
                        production.gameObject.SetActive(true);
                        timer.gameObject.SetActive(true);
                        this.production.sprite = Resources.Load<Sprite>("GUI/Graphics/WoodBubble");
                        this.timer.sprite = Resources.Load<Sprite>("GUI/Graphics/WoodTimerBubble");
                        selected = GUIManager.GUIMain.mainMapController.selectedResourcesBuilding;
                        // The upgrade from level L is charged row L (UpgradeResBuildingLevel), so
                        // that row is shown. With the cap above, rows 0 through 3 can be read.
                        gold.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][selected.level][0].ToString();
                        wood.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][selected.level][1].ToString();
                        stone.text  = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][selected.level][2].ToString();
                        iron.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][selected.level][3].ToString();
                        GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), int.Parse(wood.text), int.Parse(stone.text), int.Parse(iron.text));
                        break;
                    case "Quarry": //Shows the cost and info for Quarry upgrades.
                        xShift = 60;
                        name.text = "Upgrade Quarry";
                        production.gameObject.SetActive(true);
                        timer.gameObject.SetActive(true);
                        this.production.sprite = Resources.Load<Sprite>("GUI/Graphics/StoneBubble");
                        this.timer.sprite = Resources.Load<Sprite>("GUI/Graphics/StoneTimerBubble");
                        selected = GUIManager.GUIMain.mainMapController.selectedResourcesBuilding;
                        gold.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][selected.level][0].ToString();
                        wood.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][selected.level][1].ToString();
                        stone.text  = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][selected.level][2].ToString();
                        iron.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][selected.level][3].ToString();
                        GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), int.Parse(wood.text), int.Parse(stone.text), int.Parse(iron.text));
                        break;
                    case "Iron Mine": //Shows the cost and info for Iron Mine upgrades.
                        xShift = 0;
                        name.text = "Upgrade Iron Mine";
                        production.gameObject.SetActive(true);
                        timer.gameObject.SetActive(true);
                        this.production.sprite = Resources.Load<Sprite>("GUI/Graphics/IronBubble");
                        this.timer.sprite = Resources.Load<Sprite>("GUI/Graphics/IronTimerBubble");
                        selected = GUIManager.GUIMain.mainMapController.selectedResourcesBuilding;
                        gold.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][selected.level][0].ToString();
                        wood.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][selected.level][1].ToString();
                        stone.text  = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][selected.level][2].ToString();
                        iron.text   = GUIManager.GUIMain.mainMapController.resourcesBuildingsCosts[upgrade][selected.level][3].ToString();
                        GUIManager.GUIMain.lowerGUI.UpdateTempCosts(int.Parse(gold.text), int.Parse(wood.text), int.Parse(stone.text), int.Parse(iron.text));
                        break;
                }
            }
        }

        // An icon turns red only when its cost is strictly greater than the stock in
        // mainMapController; equal amounts stay white. Example: a gold cost of 150 against 150
        // gold is white, and against 149 gold it is red.
        if (int.Parse(gold.text) > GUIManager.GUIMain.mainMapController.gold) {
            goldImg.color = Color.red;
        }
        else {
            goldImg.color = Color.white;
        }
        if (int.Parse(wood.text) > GUIManager.GUIMain.mainMapController.wood) {
            woodImg.color = Color.red;
        }
        else {
            woodImg.color = Color.white;
        }
        if (int.Parse(stone.text) > GUIManager.GUIMain.mainMapController.stone) {
            stoneImg.color = Color.red;
        }
        else {
            stoneImg.color = Color.white;
        }
        if (int.Parse(iron.text) > GUIManager.GUIMain.mainMapController.iron) {
            ironImg.color = Color.red;
        }
        else {
            ironImg.color = Color.white;
        }
    }

    /// <summary>
    /// Entry point for showing the tooltip. It remembers the name for FixedUpdate, fills the
    /// content, then positions and activates the tooltip according to the canvas render mode.
    /// </summary>
    public void SetTooltip(string upgrade, bool newBuilding) {
        building = upgrade;
        //Update and display tooltip.
        UpdateTooltip(upgrade, newBuilding);

        //Cancel if maximum level is reached.
        if (selected != null && !newBuilding && selected.level >= 4) {
            // UpdateTooltip has already hidden a maxed building's tooltip. Returning here stops
            // the branches below from activating it again.
            HideTooltip();
            return;
        }

        if(GUIMode == RenderMode.ScreenSpaceOverlay) { //Screen-Space Overlay Rendering Mode Method.
            //Position tooltip.
            width = transform.GetComponent<RectTransform>().sizeDelta[0];
            height = transform.GetComponent<RectTransform>().sizeDelta[1];
            // Overlay canvases work in screen pixels, so the cursor position is used directly.
            // Example: a cursor at x 100 with xShift 40 and width 200 gives x 60. The left test
            // finds 60 - 100 = -40 and moves x to 100, putting the left edge on the screen edge.
            Vector3 position = (Input.mousePosition - new Vector3(xShift, yShift, 0));
            //Left limit.
            float temp = position.x - (width / 2);
            if (temp <= 0) {
                position.x += -temp;
            }
            //Right limit.
            temp = position.x + (width / 2);
            if (temp > screenWidth) {
                position.x -= (temp - screenWidth);
            }
            //Up limit.
            temp = screenHeight - position.y - (height / 2);
            // When the top edge reaches the screen top, yShift becomes -yShift + 25, which is 115
            // from the default -90. Later positions then put the tooltip 115 units below the
            // cursor instead of 90 above it.
            if (temp <= 0 && !yShifted) {
                yShift = -yShift + 25;
                position.y += (yShift * 2);
                yShifted = true;
            }          
            //Set tooltip.
            transform.position = position;
            gameObject.SetActive(true);
            inside = true;
        }else if(GUIMode == RenderMode.WorldSpace) { //World-Space Rendering Mode Method.
            width = transform.GetComponent<RectTransform>().sizeDelta[0];
            height = transform.GetComponent<RectTransform>().sizeDelta[1];

            // Cursor positions go through Camera.main, while the bounds come from the parent
            // canvas size centred on the origin.
            Vector3 position = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(xShift, yShift, 0));
            //Left limit.
            float temp = position.x - (width / 2);
            if(temp <= (-canvasWidth / 2)) {
                position.x += (-canvasWidth / 2) - temp;
            }
            //Right limit.
            temp = position.x + (width / 2);
            if (temp > (canvasWidth/2)) {
                position.x -= (temp - (canvasWidth/2));
            }
            //Up limit.
            temp = position.y + (height / 2);
            if (temp >= (canvasHeight/2)) {
                yShift = -yShift + 25;
                position.y += (yShift * 2);
                yShifted = true;
            }

            transform.position = new Vector3(position.x, position.y, 0);
            gameObject.SetActive(true);
            inside = true;
        }else if(GUIMode == RenderMode.ScreenSpaceCamera){ //Screen-Space Rendering Mode Method.
            // Placement in this mode is handed to OnScreenSpaceCamera, which also activates the
            // object.
            OnScreenSpaceCamera();
            gameObject.SetActive(true);
            inside = true;
        }
    }

    public void HideTooltip() {
        // Temporary costs are cleared in every render mode, before the mode-specific reset.
        GUIManager.GUIMain.lowerGUI.CleanTempCosts();
        if (GUIMode == RenderMode.ScreenSpaceOverlay) { //Screen-Space Overlay Rendering Mode Method.
            // The offsets go back to the Awake defaults, so the next SetTooltip starts above the
            // cursor and unflipped.
            xShift = 40f;
            yShift = -90f;
            xShifted = yShifted = false;
            transform.position = Input.mousePosition - new Vector3(xShift, yShift, 0);
            gameObject.SetActive(false);
            inside = false;
        }else if(GUIMode == RenderMode.WorldSpace){ //World-Space Rendering Mode Method. 
            xShift = 40f;
            yShift = -90f;
            xShifted = yShifted = false;
            transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(xShift, yShift, 0);
            gameObject.SetActive(false);
            inside = false;
        }else if(GUIMode == RenderMode.ScreenSpaceCamera){ //Screen-Space Rendering Mode Method.
            // This mode keeps xShift and yShift. UpdateTooltip sets xShift again for each known
            // building, and this mode's positioning does not read yShift.
            gameObject.SetActive(false);
            inside = false;
        }
    }

    /// <summary>
    /// Runs on each physics step. Overlay and world modes only move the tooltip after the cursor.
    /// Screen-space camera mode also refills the content each step, so the cost colours follow
    /// changes in stock.
    /// </summary>
    private void FixedUpdate() {
        if (inside) {
            if(GUIMode == RenderMode.ScreenSpaceOverlay) { //Screen-Space Overlay Rendering Mode Method.
                // Same clamps as in SetTooltip, using the width and height stored there.
                Vector3 position = (Input.mousePosition - new Vector3(xShift, yShift, 0));
                //Left limit.
                float temp = position.x - (width / 2);
                if (temp <= 0) {
                    position.x += -temp;
                }
                //Right limit.
                temp = position.x + (width / 2);
                if (temp > screenWidth) {
                    position.x -= (temp - screenWidth);
                }
                //Up limit.
                temp = screenHeight - position.y - (height / 2);
                if (temp <= 0 && !yShifted) {
                    yShift = -yShift + 25;
                    position.y += (yShift * 2);
                    yShifted = true;
                }
                transform.position = position;
            }else if(GUIMode == RenderMode.WorldSpace){ //World-Space Rendering Mode Method.
                Vector3 position = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(xShift, yShift, 0));
                //Left limit.
                float temp = position.x - (width / 2);
                if (temp <= (-canvasWidth / 2)) {
                    position.x += (-canvasWidth / 2) - temp;
                }
                //Right limit.
                temp = position.x + (width / 2);
                if (temp > (canvasWidth / 2)) {
                    position.x -= (temp - (canvasWidth / 2));
                }
                //Up limit.
                temp = position.y + (height / 2);
                if (temp >= (canvasHeight / 2) && !yShifted) {
                    yShift = -yShift + 25;
                    position.y += (yShift * 2);
                    yShifted = true;
                }

                transform.position = new Vector3(position.x, position.y, 0);
            }else if(GUIMode == RenderMode.ScreenSpaceCamera){ //Screen-Space Rendering Mode Method.
                // UpdateTooltip may hide the tooltip once the building reaches level 4, which sets
                // inside to false. The second test keeps OnScreenSpaceCamera from activating it
                // again.
                UpdateTooltip(building, newBuild);
                if (inside) {
                    OnScreenSpaceCamera();
                }
            }
        }
        else {
            // Unity does not call FixedUpdate on an inactive object. This branch therefore runs
            // only while the object is active but was not shown by SetTooltip, for example right
            // after the scene starts.
            HideTooltip();
        }
    }

    /// <summary>
    /// Places the tooltip on a screen-space camera canvas by converting between screen, viewport
    /// and world space through GUICamera, then activates it.
    /// </summary>
    public void OnScreenSpaceCamera(){
        //Update cursor tooltip size.
        width = transform.GetComponent<RectTransform>().sizeDelta[0];
        height = transform.GetComponent<RectTransform>().sizeDelta[1];
        //Cursor tooltip position.
        Vector3 position = GUICamera.ScreenToViewportPoint(Input.mousePosition - new Vector3(xShift, -height/2 - 15, 0));
        //Update camera edge limits.
        Vector3 leftDown = GUICamera.ViewportToWorldPoint(new Vector3(0, 0, 0));
        Vector3 rightUp = GUICamera.ViewportToWorldPoint(new Vector3(1, 1, 0));
        float temp;
        //Check right limit.
        temp = GUICamera.ViewportToWorldPoint(position).x + width / 2;
        if (temp > rightUp.x){
            Vector3 offset = new Vector3(temp - rightUp.x, 0, 0);
            // Only the x of GUIPosition is converted back, so the viewport y placed in it does not
            // affect the result. The extra 5 leaves a small gap at the right edge.
            Vector3 GUIPosition = new Vector3(GUICamera.ViewportToWorldPoint(position).x - offset.x - 5, position.y, 0);
            position.x = GUICamera.WorldToViewportPoint(GUIPosition).x;
        }
        //Check left limit.
        temp = GUICamera.ViewportToWorldPoint(position).x - width / 2;
        if (temp < leftDown.x){
            Vector3 offset = new Vector3(leftDown.x - temp, 0, 0);
            Vector3 GUIPosition = new Vector3(GUICamera.ViewportToWorldPoint(position).x + offset.x, position.y, 0);
            position.x = GUICamera.WorldToViewportPoint(GUIPosition).x;
        }
        //Check up limit.
        temp = GUICamera.ViewportToWorldPoint(position).y + height / 2;
        if (temp > rightUp.y){
            // At the top edge, the tooltip moves down by its height plus 15, flipping it below the
            // cursor. Only y is read back, so the viewport x used here leaves x unchanged.
            Vector3 offset = new Vector3(0, 15 + height, 0);
            Vector3 GUIPosition = new Vector3(position.x, GUICamera.ViewportToWorldPoint(position).y - offset.y, 0);
            position.y = GUICamera.WorldToViewportPoint(GUIPosition).y;
        }
        //Apply position.
        transform.position = new Vector3(GUICamera.ViewportToWorldPoint(position).x, GUICamera.ViewportToWorldPoint(position).y, 0);
        gameObject.SetActive(true);
    }
}
