using UnityEngine;
using UnityEngine.EventSystems;

public class ResourceBuildingInteractionHandler : MonoBehaviour, IPointerClickHandler {

    private SelectionManager selectionController;

    /* What happens when you click on the building */
    public void OnPointerClick(PointerEventData eventData)
    {
        // Only the left button selects; right and middle clicks are ignored.
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            selectionController.SelectBuilding(this.transform.GetComponent<ResourceBuildingManager>());
        }
    }

	// Use this for initialization
	void Start () {
        // Needs an object named MapManager. selectionController is read once, so a later
        // replacement is not seen.
        selectionController = GameObject.Find("MapManager").GetComponent<MapManager>().selectionController;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
