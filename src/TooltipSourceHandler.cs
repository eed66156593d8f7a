/*
 * Logs when the pointer enters or leaves this UI object; Init stores the encyclopedia GUI it is
 * given.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TooltipSourceHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	
	private TowersEncyclopediaGUI teGUI;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnPointerEnter ( PointerEventData eventData) {
		Debug.Log ("ENTER");

	}
	
	public void OnPointerExit ( PointerEventData eventData) {
		Debug.Log ("EXIT");

	}
	
	public void Init (TowersEncyclopediaGUI teg) {
		teGUI = teg;
	
	}
}
