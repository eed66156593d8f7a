using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tooltip that follows the mouse while shown. It is filled and positioned only when the parent
/// canvas uses ScreenSpaceCamera; in other render modes SetTooltip and HideTooltip do nothing.
/// </summary>
public class ProductionTooltip : MonoBehaviour {

    private bool inside;
    private bool xShifted, yShifted;
    public float width, height;
    private int screenWidth, screenHeight;
    private float canvasWidth, canvasHeight;
    public float yShift, xShift;
    private int canvasMode;
    private RenderMode GUIMode;
    private Camera GUICamera;

    private string resource;
    public Image building;
    public Image production;
    public Image timer;
    public Text nameProd;
    public Text level;
    public Text productionVar;
    public Text timerVar;

    /* Variables responsible for the player's rescources */
    // woodAmount - current amount of wood
    // stoneAmount - current amount of stone
    // ironAmount - current amount of iron
    private MapManager mainMapController;

    /* Script is attached on the production tooltip object */
    // It fills out an area where player can read, which building contains the resources, what level does this building have and how much resources does it produce

    // 1. Core Method
    // it moves the production tooltip canvas to the mouse cursor, keeping it within the screen

    // 2.(a,b) Supporting Methods
    // hide and show the tooltip

    // Use this for initialization
    public void Start()
    {
        // Needs an object named GUICamera in the scene; if Find returns null, GetComponent throws.
        GUICamera = GameObject.Find("GUICamera").GetComponent<Camera>();
        inside = false;
        xShift = 0f;
        yShift = 30f;
        xShifted = yShifted = false;

        // The parent must hold the Canvas. Its render mode is read once here, so changing it later
        // has no effect on this tooltip.
        GUIMode = this.transform.parent.GetComponent<Canvas>().renderMode;


        // Children are matched by object name and only active ones are returned. A renamed or
        // inactive child leaves its field at the Inspector value.
        RectTransform[] transforms = this.gameObject.GetComponentsInChildren<RectTransform>();

        foreach (RectTransform trans in transforms)
        {
            switch (trans.name)
            {
                case "Production":
                    production = trans.GetComponent<Image>();
                    break;

                case "Timer":
                    timer = trans.GetComponent<Image>();
                    break;

                case "Portrait":
                    building = trans.GetComponent<Image>();
                    break;

                case "Name":
                    nameProd = trans.GetComponent<Text>();
                    break;

                case "Upgrade":
                    level = trans.GetComponent<Text>();
                    break;

                case "ProductionVar":
                    productionVar = trans.GetComponent<Text>();
                    break;
            }
        }
        // Registers with GUIManager before hiding itself; while inactive, FixedUpdate stops until
        // SetTooltip shows it again.
        GUIManager.GUIMain.Pttp = this;
        this.gameObject.SetActive(false);
    }

    /* This method sets the tooltip properly depending on the clicked resources production
     *  It takes the type of the resource that needs to be displayed as the argument */

    public void SetTooltip(string resType)
    {
        // Read on every call, so the controller GUIManager holds at that moment is used.
        mainMapController = GUIManager.GUIMain.mainMapController;
        this.gameObject.SetActive(true);
        resource = resType;

        if (GUIMode == RenderMode.ScreenSpaceCamera)
        {
            // An unknown resource name leaves the previous texts and sprites in place but still
            // moves the tooltip to the cursor.
            switch (resType)
            {
                case "Wood":
                    nameProd.text = "Wood production";
                    building.sprite = Resources.Load<Sprite>("Buildings/Graphics/ResProduction/Lumberjack");
                    production.sprite = Resources.Load<Sprite>("GUI/Graphics/WoodBubble");

                    if (mainMapController.lumberjackBuilt)
                    {
                        // Levels are stored zero-based, so lumberjackLevel 2 displays "3/5".
                        level.text = (mainMapController.lumberjackLevel + 1) + "/5";
                        // The bonus is added as a fraction: 10 wood with woodMapBonus 0.5 shows
                        // "15". The "#" format rounds to a whole number and prints an empty string
                        // for 0.
                        productionVar.text = ((mainMapController.woodAmount) * (1 + mainMapController.woodMapBonus)).ToString("#");
                    }
                    else
                    {
                        level.text = (mainMapController.lumberjackLevel) + "/5";
                        productionVar.text = (mainMapController.woodAmount).ToString("#");
                    }
                    break;

                case "Stone":
                    nameProd.text = "Stone production";
                    building.sprite = Resources.Load<Sprite>("Buildings/Graphics/ResProduction/Quarry");
                    production.sprite = Resources.Load<Sprite>("GUI/Graphics/StoneBubble");

                    if (mainMapController.quarryBuilt)
                    {
                        level.text = (mainMapController.quarryLevel + 1) + "/5";
                        productionVar.text = ((mainMapController.stoneAmount) * (1 + mainMapController.stoneMapBonus)).ToString("#");
                    }
                    else
                    {
                        level.text = (mainMapController.quarryLevel) + "/5";
                        productionVar.text = (mainMapController.stoneAmount).ToString("#");
                    }
                    break;

                case "Iron":
                    nameProd.text = "Iron production";
                    building.sprite = Resources.Load<Sprite>("Buildings/Graphics/ResProduction/Iron Mine");
                    production.sprite = Resources.Load<Sprite>("GUI/Graphics/IronBubble");

                    if (mainMapController.ironmineBuilt)
                    {
                        level.text = (mainMapController.ironmineLevel + 1) + "/5";
                        productionVar.text = ((mainMapController.ironAmount) * (1 + mainMapController.ironMapBonus)).ToString("#");
                    }
                    else
                    {
                        level.text = (mainMapController.ironmineLevel) + "/5";
                        productionVar.text = (mainMapController.ironAmount).ToString("#");
                    }
                    break;
            }
            // Positions at once, so the first visible frame is already at the cursor.
            OnScreenSpaceCamera();
        }
    }

    /* Closig the tooltip */

    public void HideTooltip()
    {
        if (GUIMode == RenderMode.ScreenSpaceCamera)
        {
            this.gameObject.SetActive(false);
            inside = false;
        }
    }

    /* Fixed Update is used for the position update on resource swap */

    void FixedUpdate()
    {
        // FixedUpdate runs at the physics rate, and never while Time.timeScale is 0, so following
        // the cursor is tied to that rate.
        if (inside && GUIMode == RenderMode.ScreenSpaceCamera) // Update tooltip position only when it's active
        {
            OnScreenSpaceCamera();
        }
    }

    /* Main Methods */

    /* 1. Core Method 
     * Position is changed here, when the panel is visible*/

    public void OnScreenSpaceCamera()
    {
        // yShift 30 places the anchor point 30 pixels below the cursor before any clamping.
        Vector3 viewport_pos = GUICamera.ScreenToViewportPoint(Input.mousePosition - new Vector3(xShift, yShift, 0));

        // sizeDelta equals the rect size only when the rect's anchors coincide.
        width = transform.GetComponent<RectTransform>().sizeDelta[0];
        height = transform.GetComponent<RectTransform>().sizeDelta[1];

        //right X constraint
        float extX = GUICamera.ViewportToWorldPoint(viewport_pos).x + width / 2;
        // Viewport corners (0,0) and (1,1) in world space give the bottom-left and top-right
        // bounds used by the checks below.
        Vector3 min_points = GUICamera.ViewportToWorldPoint(new Vector3(0, 0, 0));
        Vector3 max_points = GUICamera.ViewportToWorldPoint(new Vector3(1, 1, 0));

        // A right overflow slides the tooltip left by exactly the overflow, so its right edge
        // meets the screen edge.
        if (extX > max_points.x)
        { //one X
            Vector3 diff_vector_to_move_x = new Vector3(extX - max_points.x, 0, 0);
            Vector3 newpos_to_check = new Vector3(GUICamera.ViewportToWorldPoint(viewport_pos).x - diff_vector_to_move_x.x, viewport_pos.y, 0);
            viewport_pos.x = GUICamera.WorldToViewportPoint(newpos_to_check).x;
        }
        //left X constraint

        extX = GUICamera.ViewportToWorldPoint(viewport_pos).x - width / 2;
        // Runs after the right check, so a tooltip wider than the screen ends up aligned to the
        // left edge.
        if (extX < min_points.x)
        { // one X
            Vector3 diff_vector_to_move_x = new Vector3(min_points.x - extX, 0, 0);
            Vector3 newpos_to_check = new Vector3(GUICamera.ViewportToWorldPoint(viewport_pos).x + diff_vector_to_move_x.x, viewport_pos.y, 0);
            viewport_pos.x = GUICamera.WorldToViewportPoint(newpos_to_check).x;
        }
        //right Y constraint

        float extY = GUICamera.ViewportToWorldPoint(viewport_pos).y + height / 2;
        // Vertical overflow jumps instead of sliding: height 100 moves it 35 + 50 = 85 units down.
        if (extY > max_points.y)
        { // one Y
            Vector3 diff_vector_to_move_y = new Vector3(0, 35 + height / 2, 0);
            Vector3 newpos_to_check = new Vector3(viewport_pos.x, GUICamera.ViewportToWorldPoint(viewport_pos).y - diff_vector_to_move_y.y, 0);
            viewport_pos.y = GUICamera.WorldToViewportPoint(newpos_to_check).y;
        }

        //left Y constraint

        extY = GUICamera.ViewportToWorldPoint(viewport_pos).y - height / 2;
        // Checked after the top edge, so when both apply the bottom correction wins.
        if (extY < min_points.y)
        { //one Y
            Vector3 diff_vector_to_move_y = new Vector3(0, 35 + height / 2, 0);
            Vector3 newpos_to_check = new Vector3(viewport_pos.x, GUICamera.ViewportToWorldPoint(viewport_pos).y + diff_vector_to_move_y.y, 0);
            viewport_pos.y = GUICamera.WorldToViewportPoint(newpos_to_check).y;
        }


        transform.position = new Vector3(GUICamera.ViewportToWorldPoint(viewport_pos).x, GUICamera.ViewportToWorldPoint(viewport_pos).y, 0);
        this.gameObject.SetActive(true);

        // Keeps FixedUpdate repositioning until HideTooltip clears it.
        inside = true;
    }
}
