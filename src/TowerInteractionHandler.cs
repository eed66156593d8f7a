/*
 * Lets the player hover over and left-click a tower in the scene. The Unity event system calls
 * these handlers, and each one looks up TowerManager on the transform root, so this component can
 * sit on any child of the tower.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TowerInteractionHandler : MonoBehaviour,IPointerClickHandler,IPointerEnterHandler,IPointerExitHandler
{
	public TowerManager thisTower;

	public MapManager mainMapController;

	public SelectionManager selectionController;

	/// <summary>
	/// On exit the halo stays lit while the tower is selected.
	/// </summary>
	void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
	{
		thisTower = transform.root.GetComponent<TowerManager>();

		if(thisTower!=null && !thisTower.towerSelected) thisTower.haloAnimator.SetBool("mouseIn",false);
	}

	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
	{
		thisTower = transform.root.GetComponent<TowerManager>();

		if(thisTower!=null) thisTower.haloAnimator.SetBool("mouseIn",true);
	}

	public void OnPointerClick(PointerEventData eventData) {
        // Right and middle clicks are ignored.
        if (eventData.button != PointerEventData.InputButton.Left) return;
        thisTower = transform.root.GetComponent<TowerManager>();

        if(thisTower!=null){
            // Selection goes through the tower's own map manager, not this component's
            // mainMapController field.
            thisTower.mainMapController.selectionController.SelectTower(thisTower);
        }		
	}

	// Use this for initialization
	void Start () 
	{
	}

	/// <summary>
	/// Init and InitNew both cache the root tower and its map manager; the root must have a
	/// TowerManager, or reading its mainMapController throws.
	/// </summary>
	public void Init() {
		thisTower = transform.root.GetComponent<TowerManager>();
		mainMapController = thisTower.mainMapController;
	}
    void Update()
    {
    }

    public void InitNew() {
        thisTower = transform.root.GetComponent<TowerManager>();
        mainMapController = thisTower.mainMapController;
    }
}
