/*
 * Scrolls the child named IntroText upward at 40 units per second. The panel is destroyed once the
 * text's y reaches 1350 or when the left mouse button is pressed.
 */
using UnityEngine;

public class IntroPanel : MonoBehaviour {

	private float maxY;

	private bool active;

	private RectTransform text;

	// Use this for initialization
	void Start () {
		maxY = 1350;
		active = true;

		RectTransform[] temp = GetComponentsInChildren<RectTransform>();
		foreach(RectTransform g in temp) {
			if(g.name == "IntroText") {
				text = g;
			}
		}

		// Places the panel itself 20 units above its anchor; afterwards only the text moves.
		GetComponent<RectTransform>().anchoredPosition = new Vector2(0,20);
	
	}
	
	void Update () {
		if(active) {
			if(text.anchoredPosition.y < maxY) {
				text.anchoredPosition = new Vector2(text.anchoredPosition.x, text.anchoredPosition.y + Time.deltaTime*40f);
			}
			else {
				active = false;
				Destroy(gameObject);
			}
		}

		if(Input.GetMouseButtonDown(0)) {
			Destroy(gameObject);
		}
	}
}
