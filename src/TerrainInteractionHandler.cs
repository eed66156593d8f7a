using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TerrainInteractionHandler : MonoBehaviour, IPointerClickHandler {
	
	private SelectionManager selectionController;
	private MapManager mainMapController;

	// Use this for initialization
	void Start () {
		
		mainMapController = GameObject.Find ("MapManager").GetComponent<MapManager>();
		selectionController = mainMapController.selectionController;
		
	}
	
	// Update is called once per frame
	void Update () {
				
	}
	
	
	/// <summary>
	/// A left click on bare terrain clears every selection. Other buttons are ignored, and so is a
	/// click that deploys a soldier: as in MouseManager.Update, a placement click is not also a
	/// selection, and the hire reads the selected barracks.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData){
		if(eventData.button == PointerEventData.InputButton.Left && !mainMapController.hiringSoldier)
		{
			
			selectionController.DeselectAll();
		} 
	}
}
