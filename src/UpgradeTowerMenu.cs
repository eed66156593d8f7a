/*
 * Runs the menu of tower upgrade choices and the confirm/cancel pop-up shown over a chosen button.
 * Awake records each direct child's name suffix, rest position and sprite. initActive then places
 * the menu near a tower, collapses the buttons to its centre and shows only those whose suffix
 * appears in the tower's PossibleTowerUpgrades list. Update slides the shown buttons outward,
 * recomputes menuReady and advances the pop-up animation. The per-button lists are parallel and
 * indexed in child order.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeTowerMenu : MonoBehaviour {

	private MapManager mainMapController;

	//true if buttons must appear
	public List<bool> activeButtons;
	public List<bool> reachedPositions; 
	/// <summary>
	/// Text after the first underscore in each child's name, compared with the tower's upgrade
	/// names.
	/// </summary>
	public List<string> buttonsNames;
	public List<SpriteRenderer> buttonsSprites;
	/// <summary>
	/// Rest offsets relative to the menu, read in Awake and mirrored in place by initActive.
	/// </summary>
	public List<Vector3> buttonsPositions;
	public List<Transform> buttonsTransforms;
	//menu position
	public Vector3 menuPosition;
	//true when buttons reach the correct position
	public bool menuReady;
	private bool switchedY;

	//timer to animate menu
	private float timerValue;

	//timer for cancel and confirm buttons' movement
	private float cCTimer;

	private GameObject cancelConfirm;

	//true if menu must appear
	public bool active;

	//gameobject for confirmCancel buttons
	private GameObject cC;

	//transforms for cancelConfirm animation
	private Transform cCTransform;
	private Transform buttonsTransform;
	private Transform yesTransform;
	private Transform noTransform;

	//animation destinations
	private Vector3 cCDestination;
	/// <summary>
	/// Half a turn about z, the target for the pop-up and both of its buttons.
	/// </summary>
	private Quaternion rotDestination;

	//booleans to keep track of animation stage
	public bool startCancelConfirm;
	/// <summary>
	/// p1Reached ends the slide phase; p2Reached and the two rotation flags end the turning of the
	/// pop-up, Confirm and Cancel respectively.
	/// </summary>
	public bool p1Reached;
	public bool p2Reached;
	public bool yesRotationReached;
	public bool noRotationReached;

	//tower to upgrade
	public string toConfirmTowerName;

	// Use this for initialization
	void Awake () {
		mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();

		cancelConfirm = (GameObject)Resources.Load("GUI/ConfirmCancel");
		cCDestination = new Vector3(0,70,0);

		activeButtons = new List<bool>();
		buttonsNames = new List<string>();
		buttonsPositions = new List<Vector3>();
		buttonsSprites = new List<SpriteRenderer>();
		buttonsTransforms = new List<Transform>();
		reachedPositions = new List<bool>();

		menuReady = false;

		startCancelConfirm = false;
		p1Reached = p2Reached = yesRotationReached = noRotationReached = false;

		// GetComponentInChildren returns this object's own Transform, and iterating a Transform
		// visits only its direct children. Every child not tagged Upgrades needs an underscore in
		// its name.
		foreach(Transform child in gameObject.GetComponentInChildren<Transform> ()){
			if (child.tag != "Upgrades"){
				buttonsNames.Add(child.name.Split('_')[1]);
				buttonsPositions.Add(child.transform.localPosition);
				buttonsSprites.Add(child.GetComponent<SpriteRenderer>());
			}
		}
	}
	
	public void initActive(TowerManager selectedTower){

		timerValue = 0;
		cCTimer = 0;

		buttonsTransforms = new List<Transform>();
		reachedPositions = new List<bool>();
		activeButtons = new List<bool>();

		menuPosition = selectedTower.transform.position;

		gameObject.transform.position = new Vector3(menuPosition.x-40, menuPosition.y+20, -600);

		// Above y = 85 the button offsets are mirrored vertically so they open downward. switchedY
		// records the flip, so a later menu below y = 85 mirrors them back.
		if ((menuPosition.y > 85) != switchedY){
			for (int i = 0; i < buttonsPositions.Count; i++){
				buttonsPositions[i] = new Vector3(buttonsPositions[i].x, -buttonsPositions[i].y, 0);
			}

			switchedY = !switchedY;
		}


		// Uses the same child order as Awake, so index i here matches buttonsNames[i] and
		// buttonsPositions[i]; the children must not change in between.
		foreach (Transform child in gameObject.GetComponentInChildren<Transform>()){
			if (child.tag != "Upgrades"){
				reachedPositions.Add(false);
				child.transform.localPosition = new Vector3(0,0,0);
				buttonsTransforms.Add(child);
				activeButtons.Add(false);
			}
		}

		List<string> availableTowers = selectedTower.PossibleTowerUpgrades();

		// With an empty list, every activeButtons entry stays false and the sprites and colliders
		// keep the enabled state from the previous opening.
		if (availableTowers.Count > 0){
			for(int i = 0; i<buttonsNames.Count; i++){
				if (availableTowers.Contains(buttonsNames[i])){
					activeButtons[i] = true;
					buttonsSprites[i].enabled = true;
					buttonsSprites[i].transform.gameObject.GetComponent<CircleCollider2D>().enabled = true;
				}
				else{
					activeButtons[i] = false;
					buttonsSprites[i].enabled = false;
					buttonsSprites[i].transform.gameObject.GetComponent<CircleCollider2D>().enabled = false;
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {
		//update timer
		//se tempo è sotto una certa soglia, lo fa aumentare

		// At timeScale 0 the timer waits, since 0 / 0 would make it NaN.
		if (Time.timeScale > 0)
			timerValue += Time.deltaTime * 1 / Time.timeScale;

		// Vector3.Lerp clamps its factor to 1, so the step grows as timerValue rises. At 0.5 a
		// button covers half of the remaining gap per frame. Once the factor reaches 1 the button
		// lands on its target and is marked reached on the following frame.
		if (!menuReady){
			int i = 0;
			foreach(bool act in activeButtons){
				if (act && !reachedPositions[i]){
					if(Vector3.Distance(buttonsTransforms[i].localPosition, buttonsPositions[i]) >= 0.3f){
						buttonsTransforms[i].localPosition = Vector3.Lerp(buttonsTransforms[i].localPosition, buttonsPositions[i], timerValue);
					}
					else {
						buttonsTransforms[i].localPosition = buttonsPositions[i];
						reachedPositions[i] = true;
					}
				}
				i++;
			}
		}

		int j = 0;
		// menuReady is true once every active button has reached its position.
		menuReady = true;
		foreach(bool act in activeButtons){
			if (act && reachedPositions[j] == false){
				menuReady = false;
			}
			j++;
		}

		animateCancelConfirm();
	}

	/// <summary>
	/// The startCancelConfirm check prevents a second pop-up while one is shown. The instance is
	/// parented to the clicked button, and its Buttons, Cancel and Confirm children are found by
	/// name. timerValue is reset as well, which restarts the menu's slide timer.
	/// </summary>
	public void generateCancelConfirm(Transform button){
		
		if(!startCancelConfirm){
			cCTimer = 0;
			timerValue = 0;

			cC = Object.Instantiate(cancelConfirm, button.position, Quaternion.identity);

			cCTransform = cC.transform;
			cCTransform.parent = button;

			startCancelConfirm = true;
			p1Reached = p2Reached = noRotationReached = yesRotationReached = false;

			foreach(Transform child in cC.GetComponentInChildren<Transform>()){
				if (child.name == "Buttons"){
					buttonsTransform = child;
					foreach(Transform c in buttonsTransform.GetComponentInChildren<Transform>()){
						if (c.name == "Cancel"){
							noTransform = c;
						}
						if (c.name == "Confirm"){
							yesTransform = c;
						}
					}
				}
			}

			rotDestination = Quaternion.AngleAxis(-180, new Vector3(0,0,1));
		}
	}

	/// <summary>
	/// startCancelConfirm is cleared in both branches, so the next generateCancelConfirm call
	/// builds a fresh pop-up. Destroy removes the instance at the end of the frame.
	/// </summary>
	public void removeCancelConfirm(){
		if (cC != null){
			startCancelConfirm = false;
			Destroy(cC);
		}
		else{
			startCancelConfirm = false;
		}
	}

	/// <summary>
	/// Phase one eases the Buttons child to local (0,70,0) while cCTimer grows at 1.5 times real
	/// time. Then cCTimer restarts and grows at 0.9 times, and the pop-up and both buttons each
	/// ease toward rotDestination until within 0.3 degrees.
	/// </summary>
	private void animateCancelConfirm(){
		if (startCancelConfirm){
			if (!p1Reached){
				if (Time.timeScale > 0)
					cCTimer += Time.deltaTime * 1.5f / Time.timeScale;
				if(Vector3.Distance(buttonsTransform.localPosition, cCDestination) <= 0.3f){
					buttonsTransform.localPosition = cCDestination;
					p1Reached = true;
					cCTimer = 0;
				}
				else{
					buttonsTransform.localPosition = Vector3.Lerp(buttonsTransform.localPosition, cCDestination, cCTimer);
				}
			}
			else{
				if (Time.timeScale > 0)
					cCTimer += Time.deltaTime * 0.9f / Time.timeScale;
				if (!p2Reached){
					if (Mathf.Abs(Quaternion.Angle(cCTransform.localRotation, rotDestination)) <= 0.3f){
						p2Reached = true;					
					}
					else{
						cCTransform.localRotation = Quaternion.Slerp(cCTransform.localRotation, rotDestination, cCTimer);
					}
				}

				if (!yesRotationReached){
					if (Mathf.Abs(Quaternion.Angle(yesTransform.localRotation, rotDestination)) <= 0.3f){
						yesRotationReached = true;					
					}
					else{
						yesTransform.localRotation = Quaternion.Slerp(yesTransform.localRotation, rotDestination, cCTimer);
					}
				}

				if (!noRotationReached){
					if (Mathf.Abs(Quaternion.Angle(noTransform.localRotation, rotDestination)) <= 0.3f){
						noRotationReached = true;					
					}
					else{
						noTransform.localRotation = Quaternion.Slerp(noTransform.localRotation, rotDestination, cCTimer);
					}
				}
			}
		}
	}
}
