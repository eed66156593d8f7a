using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared hint box with one line of text. SetTooltip shows it with that text, reactivating its object;
/// HideTooltip hides it. enabled tells whether it is showing.
/// </summary>
public class ToolTip : MonoBehaviour {
	public Text text;

	void Awake () {
		text = GetComponentInChildren<Text>();
	}

	public void SetTooltip (string tooltipText) {
		gameObject.SetActive(true);
		enabled = true;
		text.text = tooltipText;
	}

	public void HideTooltip () {
		enabled = false;
		gameObject.SetActive(false);
	}
}
