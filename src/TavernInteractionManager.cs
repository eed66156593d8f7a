using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



public class TavernInteractionManager : MonoBehaviour, IPointerClickHandler {
	
	private SelectionManager selectionController;

	// Use this for initialization
	void Start () {
		
		// Needs a "MapManager" object with MapManager, and its selectionController must already be
		// set when this Start runs.
		selectionController = GameObject.Find ("MapManager").GetComponent<MapManager>().selectionController;
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	// Select when clicked
	public void OnPointerClick(PointerEventData eventData){
		// Other mouse buttons are ignored, which leaves them free for camera controls.
		if(eventData.button == PointerEventData.InputButton.Left )
		{
			selectionController.SelectTavern(transform.GetComponent<Tavern>());
		} 
	}
}
