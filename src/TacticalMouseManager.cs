using UnityEngine;

public class TacticalMouseManager : MonoBehaviour
{

	private const int orthographicSizeMin = 80;
	private const int orthographicSizeMax = 340;

	private TacticalMapManager tacticalMapController;
	private Camera mainCamera;
	private Texture mouseCursor;
	public float draggingSpeed; 
	public float zoomSpeed; 
	private int screenWidth = 0;
	private int screenHeigth = 0;
	private int cursorSizeX = 64;
	private int cursorSizeY = 64;
	private int maxMinDiff = orthographicSizeMax - orthographicSizeMin; // DO NOT EDIT MINUS VALUE IN PARANTHESIS!!! => PERMANENT
	private int xMaxValue = 383; // max distance moving towards x-axis
	private int yMaxValue = 219; // max distance moving towards y-axis



	private void OnGUI()
	{
		GUI.DrawTexture
			(new Rect(Input.mousePosition.x + 2.4f, screenHeigth - Input.mousePosition.y - 1.9f,
						cursorSizeX, cursorSizeY), mouseCursor);
	}
	
	// Use this for initialization
	void Start ()
	{
		tacticalMapController = GameObject.Find ("Manager").GetComponent<TacticalMapManager>();
		mouseCursor = Resources.Load("GUI/Graphics/MousePointer") as Texture;
		Cursor.visible = false;
		mainCamera = Camera.main;
		screenWidth = Screen.width;
		screenHeigth = Screen.height;
		
		draggingSpeed = 10.0f;
		zoomSpeed = 10.0f;
	}
	#region Camera  
	private void ZoomWheel () {
		if (Input.GetAxis("Mouse ScrollWheel") < 0) { // Zooming out
		
			mainCamera.orthographicSize += zoomSpeed;
			mainCamera.orthographicSize = Mathf.Clamp (mainCamera.orthographicSize, orthographicSizeMin, orthographicSizeMax);
			
			float cameraSize = mainCamera.orthographicSize;
	
			float xMax = xMaxValue - xMaxValue / ( maxMinDiff / (cameraSize - orthographicSizeMin) );
			float yMax = yMaxValue - yMaxValue / ( maxMinDiff / (cameraSize - orthographicSizeMin) );
			
			Vector3 newMapPos = mainCamera.transform.position;
			mainCamera.transform.position = new Vector3 (Mathf.Clamp (newMapPos.x, -xMax, xMax), Mathf.Clamp (newMapPos.y, -yMax, yMax), newMapPos.z);
	
			
	
		} 
			if (Input.GetAxis("Mouse ScrollWheel") > 0) { // Zooming in
			
			if (mainCamera.orthographicSize > orthographicSizeMin) { // preventing camera shaking at max zoom					
				mainCamera.orthographicSize -= zoomSpeed;
				mainCamera.orthographicSize = Mathf.Clamp (mainCamera.orthographicSize, orthographicSizeMin, orthographicSizeMax);
				
				float cameraSize = mainCamera.orthographicSize;
	
				float xMax = xMaxValue - xMaxValue / ( maxMinDiff / (cameraSize - orthographicSizeMin) );
				float yMax = yMaxValue - yMaxValue / ( maxMinDiff / (cameraSize - orthographicSizeMin) );
				
				Vector3 mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
				Vector3 newMapPos = new Vector3 (Mathf.Clamp (mousePos.x, -xMax, xMax), Mathf.Clamp (mousePos.y, -yMax, yMax), mainCamera.transform.position.z);
				
				
				mainCamera.transform.position = Vector3.MoveTowards(mainCamera.transform.position, newMapPos, 10.0f);
			}

		} 
		
	}
	private void DragMap (){
		if (Input.GetMouseButton(2)) {
		
			float cameraSize = mainCamera.orthographicSize;
	
			float xMax = xMaxValue - xMaxValue / ( maxMinDiff / (cameraSize - orthographicSizeMin) );
			float yMax = yMaxValue - yMaxValue / ( maxMinDiff / (cameraSize - orthographicSizeMin) );
			
			float ySpeed = draggingSpeed * Input.GetAxis ("Mouse Y") / Time.timeScale;
			float xSpeed = draggingSpeed * Input.GetAxis ("Mouse X") / Time.timeScale;
			
			Vector2 newMapPos = new Vector2 (mainCamera.transform.position.x - xSpeed, mainCamera.transform.position.y - ySpeed);
			
			mainCamera.transform.position = new Vector3 (Mathf.Clamp (newMapPos.x, -xMax, xMax), Mathf.Clamp (newMapPos.y, -yMax, yMax), mainCamera.transform.position.z);
		} 
	}

	private void MouseSelection()
	{
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit2D hit;
			Vector3 mousePoz = mainCamera.ScreenToWorldPoint(Input.mousePosition);
			hit = Physics2D.Raycast(new Vector2(mousePoz.x, mousePoz.y), Vector2.zero, 0f);
			if(hit.collider != null)
			{
				if (hit.collider.tag == "regionColor")
				{	
					tacticalMapController.selectedRegion = hit.transform.parent.gameObject.GetComponent<Region>();
					if(tacticalMapController.selectedRegion.regionOwner == (int) Regions.Player){
						tacticalMapController.EnterRegion(tacticalMapController.selectedRegion.regionID);
						Application.LoadLevel (2);
					}else{
						Application.LoadLevel (0);
					}
					
				}else{
					tacticalMapController.selectedRegion = null;
					tacticalMapController.StopBlinkingAllRegions();
				}
			}else{
				tacticalMapController.selectedRegion = null;
				tacticalMapController.StopBlinkingAllRegions();
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		MouseSelection();
		ZoomWheel (); //zoom control 
		DragMap (); // map drag
	}
	#endregion
}
