/*
 * Lets the player pan and zoom an orthographic camera over a map, and draws a custom cursor in
 * place of the hidden system one. Each frame, Update runs the wheel zoom first and then the
 * middle-button drag. Both keep the camera inside a square bound that shrinks linearly as the view
 * widens, from ±3500 at the smallest size to 0 at the largest.
 */
using UnityEngine;

public class ResearchMouseManager : MonoBehaviour {
private const int orthographicSizeMin = 300;
private const int orthographicSizeMax = 2100;

private Camera mainCamera;
private Texture mouseCursor;
public float draggingSpeed; 
public float zoomSpeed; 
private int screenWidth = 0;
private int screenHeigth = 0;
private int cursorSizeX = 64;
private int cursorSizeY = 64;
/// <summary>
/// Holds 2100 - 300, the size range. If it stops matching the range, the bound no longer reaches 0
/// at the widest zoom.
/// </summary>
private int maxMinDiff = 1800;
private int xMaxValue = 3500;
private int yMaxValue = 3500;

	// Use this for initialization
	void Start () {
		mouseCursor = Resources.Load("GUI/Graphics/MousePointer") as Texture;
		Cursor.visible = false;
		mainCamera = Camera.main;
		screenWidth = Screen.width;
		screenHeigth = Screen.height;
		
		// These overwrite any speeds set on the component before Start runs.
		draggingSpeed = 50.0f;
		zoomSpeed = 100.0f;
	}
	
	/// <summary>
	/// GUI space counts y from the top, so the mouse y is flipped with the screen height, which is
	/// read once in Start.
	/// </summary>
	private void OnGUI(){
		GUI.DrawTexture
			(new Rect(Input.mousePosition.x + 2.4f, screenHeigth - Input.mousePosition.y - 1.9f,
						cursorSizeX, cursorSizeY), mouseCursor);
	}
	
	private void ZoomWheel (){
		if (Input.GetAxis("Mouse ScrollWheel") < 0) { // Zooming out
		
			mainCamera.orthographicSize += zoomSpeed;
			mainCamera.orthographicSize = Mathf.Clamp (mainCamera.orthographicSize, orthographicSizeMin, orthographicSizeMax);
			
			float cameraSize = mainCamera.orthographicSize;
	
			// The division is done in floats because cameraSize is a float. At size 1200 it gives
			// 1800/900 = 2, so xMax = 3500 - 1750 = 1750. At size 300 the divisor is infinite, so
			// xMax = 3500.
			float xMax = xMaxValue - xMaxValue / ( maxMinDiff / (cameraSize - orthographicSizeMin) );
			float yMax = yMaxValue - yMaxValue / ( maxMinDiff / (cameraSize - orthographicSizeMin) );
			
			Vector3 newMapPos = mainCamera.transform.position;
			mainCamera.transform.position = new Vector3 (Mathf.Clamp (newMapPos.x, -xMax, xMax), Mathf.Clamp (newMapPos.y, -yMax, yMax), newMapPos.z);
	
			
	
		} 
			if (Input.GetAxis("Mouse ScrollWheel") > 0) { // Zooming in
			
			// At the smallest size the camera does not move toward the pointer, so further wheel
			// input there leaves the view still.
			if (mainCamera.orthographicSize > orthographicSizeMin) { // preventing camera shaking at max zoom					
				mainCamera.orthographicSize -= zoomSpeed;
				mainCamera.orthographicSize = Mathf.Clamp (mainCamera.orthographicSize, orthographicSizeMin, orthographicSizeMax);
				
				float cameraSize = mainCamera.orthographicSize;
	
				float xMax = xMaxValue - xMaxValue / ( maxMinDiff / (cameraSize - orthographicSizeMin) );
				float yMax = yMaxValue - yMaxValue / ( maxMinDiff / (cameraSize - orthographicSizeMin) );
				
				Vector3 mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
				Vector3 newMapPos = new Vector3 (Mathf.Clamp (mousePos.x, -xMax, xMax), Mathf.Clamp (mousePos.y, -yMax, yMax), 
					mainCamera.transform.position.z);
				
				
				// Moves at most 10 world units per wheel frame toward the clamped pointer point,
				// so zooming in drifts the view toward the cursor.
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
			
			// Subtracting the mouse delta moves the camera against the pointer, so the map appears
			// to follow the drag.
			Vector2 newMapPos = new Vector2 (mainCamera.transform.position.x - xSpeed, 
				mainCamera.transform.position.y - ySpeed);
			
			mainCamera.transform.position = new Vector3 (Mathf.Clamp (newMapPos.x, -xMax, xMax), Mathf.Clamp (newMapPos.y, -yMax, yMax), 
				mainCamera.transform.position.z);
		} 
	}

	// Update is called once per frame
	void Update () {
		ZoomWheel (); //zoom control 
		DragMap (); // map drag
	}
}
