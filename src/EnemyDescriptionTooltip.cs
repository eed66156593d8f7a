/*
 * Shows an enemy name and description in a box that follows the mouse on a GUI camera's canvas
 * while it is shown. Start binds the two Text children by name, sets the pointer offset, registers
 * the component as GUIManager.GUIMain.edTtp and hides it. SetTooltip fills the texts and calls
 * OnScreenSpaceCamera, which places and activates the box and sets inside. FixedUpdate then
 * repositions it on each physics step until HideTooltip deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EnemyDescriptionTooltip : MonoBehaviour {
	 	public Text description;
		public Text name;
		bool inside;

        bool xShifted;
        bool yShifted;

        public float width;
        public float height;

        int screenWidth;
        int screenHeight;

        float canvasWidth;
        float canvasHeight;

        public float yShift;
        public float xShift;

        int canvasMode;

        RenderMode GUIMode;
        Camera GUICamera;

		// Use this for initialization
		public void Start () {
            GUICamera = GameObject.Find("GUICamera").GetComponent<Camera>();
            RectTransform[] allChildren = gameObject.GetComponentsInChildren<RectTransform>();

			foreach( RectTransform child in allChildren) {
				switch(child.name){
					case "Description": description = child.GetComponent<Text>();break;
					case "Name": name = child.GetComponent<Text>();break;
				}
			}
			inside = false;
            // These overwrite any Inspector values: the box is placed 210 pixels left of and 30
            // below the mouse before clamping.
            xShift = 210;
            yShift = 30;
            GUIManager.GUIMain.edTtp = this;
            this.gameObject.SetActive(false);
		}

        public void SetTooltip(string enemyName, string desc){
            description.text = desc;
            name.text = enemyName;
            OnScreenSpaceCamera();
        }

		public void HideTooltip () {
            this.gameObject.SetActive(false);
			inside = false;			
		}

        void FixedUpdate() {
            if(inside)
                OnScreenSpaceCamera();
        }

		/// <summary>
		/// Converts the offset mouse position to viewport space, then compares the box's edges,
		/// half of its sizeDelta either side of the centre, with the camera's viewport corners in
		/// world space; each check pushes the position back inside that edge.
		/// </summary>
		public void OnScreenSpaceCamera() {
			Vector3 newPos = GUICamera.ScreenToViewportPoint(Input.mousePosition - new Vector3(xShift, yShift, 0));
            width = transform.GetComponent<RectTransform>().sizeDelta[0];
            height = transform.GetComponent<RectTransform>().sizeDelta[1];

            float wid;

            Vector3 screen0 = GUICamera.ViewportToWorldPoint(new Vector3(0, 0, 0));
            Vector3 screen1 = GUICamera.ViewportToWorldPoint(new Vector3(1f, 1f, 0));
            wid = GUICamera.ViewportToWorldPoint(newPos).x + width / 2;
            //shift X
            //check right side
            if (wid > screen1.x)
            {
                // Moves left by exactly the overflow so the right edge meets the screen edge; the
                // left check then runs on the moved position.
                Vector3 diff = new Vector3(wid - screen1.x, 0, 0);
                Vector3 newWpos = new Vector3(GUICamera.ViewportToWorldPoint(newPos).x - diff.x, newPos.y, 0);
                newPos.x = GUICamera.WorldToViewportPoint(newWpos).x;
            }

            //check left
            wid = GUICamera.ViewportToWorldPoint(newPos).x - width / 2;
            if (wid < screen0.x)
            {
                Vector3 diff = new Vector3(screen0.x - wid, 0, 0);
                Vector3 newWpos = new Vector3(GUICamera.ViewportToWorldPoint(newPos).x + diff.x, newPos.y, 0);
                newPos.x = GUICamera.WorldToViewportPoint(newWpos).x;
            }
            
            //shift Y
            //check top
            wid = GUICamera.ViewportToWorldPoint(newPos).y + height / 2;
            if (wid > screen1.y)
            {
                // Vertical overflow moves the box by 35 plus half its height rather than by the
                // overflow.
                Vector3 posShift = new Vector3(0, 35 + height / 2, 0);
                Vector3 newWpos = new Vector3(newPos.x, GUICamera.ViewportToWorldPoint(newPos).y - posShift.y, 0);
                newPos.y = GUICamera.WorldToViewportPoint(newWpos).y;
            }

            //check bottom
            wid = GUICamera.ViewportToWorldPoint(newPos).y - height / 2;
            if (wid < screen0.y)
            {
                Vector3 posShift = new Vector3(0, 35 + height / 2, 0);
                Vector3 newWpos = new Vector3(newPos.x, GUICamera.ViewportToWorldPoint(newPos).y + posShift.y, 0);
                newPos.y = GUICamera.WorldToViewportPoint(newWpos).y;
            }
			transform.position = new Vector3 (GUICamera.ViewportToWorldPoint(newPos).x, GUICamera.ViewportToWorldPoint(newPos).y, 0);
			this.gameObject.SetActive(true);
			inside = true;
		}
}
