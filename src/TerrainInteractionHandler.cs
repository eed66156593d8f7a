using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TerrainInteractionHandler : MonoBehaviour, IPointerClickHandler {
	
	private SelectionManager selectionController;

	// Use this for initialization
	void Start () {
		
		selectionController = GameObject.Find ("MapManager").GetComponent<MapManager>().selectionController;
		
	}
	
	// Update is called once per frame
	void Update () {
				
	}
	
	
	/// <summary>
	/// A left click on bare terrain clears every selection. Other buttons are ignored.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData){
		if(eventData.button == PointerEventData.InputButton.Left )
		{
			
			selectionController.DeselectAll();
		} 
	}
}
