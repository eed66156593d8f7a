/*
 * Left-clicking this enemy's object passes its BaseEnemy to the SelectionManager that Start takes
 * from the MapManager object; other mouse buttons do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EnemyInteractionHandler : MonoBehaviour, IPointerClickHandler {
    private SelectionManager selectionController;

	public void OnPointerClick (PointerEventData eventData) {
        if (eventData.button == PointerEventData.InputButton.Left) {
            selectionController.SelectEnemy(this.gameObject.GetComponent<BaseEnemy>());
        }
    }

    void Start() {
        selectionController = GameObject.Find("MapManager").GetComponent<MapManager>().selectionController;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
