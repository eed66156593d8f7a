/*
 * Turns clicks on towers, enemies, taverns and resource buildings into selection state held on the
 * MapManager and opens or closes the matching GUIManager panels. Start finds both objects by name,
 * so it must run before any select call. Tavern and building selections first call DeselectAll,
 * which closes the settings panel and clears each kind of selection that is set; tower and enemy
 * selections do not.
 */
using UnityEngine;

public class SelectionManager : MonoBehaviour {
    private MapManager mainMapController;
    private GUIManager GUIMain;
    // Use this for initialization
    void Start () {
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
        GUIMain = GameObject.Find("MapGUI").GetComponent<GUIManager>();
    }

    public void SelectTower( TowerManager tower )
    {
        if(mainMapController.selectedTower != null)
        {
            
            // Clicking the tower already selected does nothing; a different tower is swapped in by
            // closing the panel, selecting, then reopening it.
            if( tower != mainMapController.selectedTower)
            {
                GUIMain.newTowerGUI.ClosePanel();
                mainMapController.SelectTower(tower);
                GUIMain.newTowerGUI.OpenPanel();
            }
            
        }
        else
        {
            mainMapController.SelectTower(tower);
            GUIMain.newTowerGUI.OpenPanel();
        }
        
    }

    public void SelectEnemy( BaseEnemy enemy)
    {

        // Other selections are not cleared here first.
        mainMapController.selectedEnemy = enemy;
        GUIMain.enemiesPanelGUI.OpenPanel(enemy);

    }

    public void SelectTavern( Tavern tv )
    {
        DeselectAll();
        // DeselectAll has just cleared tavernSelected when it was set, before this check.
        if (mainMapController.tavernSelected == false)
        {
            mainMapController.tavernController = tv;
            mainMapController.tavernSelected = true;
            mainMapController.tavernController.EnterTavern();
        }
    }

    public void SelectBuilding( ResourceBuildingManager rbm)
    {
        DeselectAll();
        mainMapController.selectedResourcesBuilding = rbm;
        rbm.SelectBuilding();
        GUIMain.resGUI.OpenPanel(mainMapController);
    }

    public void DeselectAll()
    {

        GUIManager.GUIMain.lowerGUI.closeSettingsPanel();
        if ( mainMapController.selectedTower != null)
        {
            GUIMain.newTowerGUI.ClosePanel();
            mainMapController.DeselectTower();
        }

        if (mainMapController.tavernSelected == true)
        {
            mainMapController.tavernSelected = false;
            mainMapController.tavernController = null;
        }

        if( mainMapController.selectedEnemy != null)
        {
            mainMapController.selectedEnemy = null;
            GUIMain.enemiesPanelGUI.ClosePanel();
        }

        // The building is told to deselect before the reference is dropped, since afterwards it
        // can no longer be reached from here.
        if( mainMapController.selectedResourcesBuilding != null)
        {
            mainMapController.selectedResourcesBuilding.DeselectBuilding();
            mainMapController.selectedResourcesBuilding = null;
            GUIMain.resGUI.ClosePanel();
        }
    }

	void Update () {
	
	}
}
