/*
 * Each frame mirrors the MapManager's castle health on this Image, filling it to current over max
 * and shading it toward dark red as health drops; the sibling Text shows "current/max" unless
 * ThorMode is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class CastleHealthBar : MonoBehaviour {
    MapManager mainMapController;

    Image healthImage;
    Text healthVal;

    Color starting;
    Color final;

	// Use this for initialization
	void Start () {
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
        healthImage = this.GetComponent<Image>();
        healthVal = transform.parent.GetComponentInChildren<Text>();

        starting = healthImage.color;
        final = new Color(165f/255f, 0, 0, 219f/255f);
        
	}
	
	// Update is called once per frame
	void Update () {
        int curr = mainMapController.currentCastleHealth;
        int max = mainMapController.castleHealth;

        // The float cast avoids integer division: 30 of 120 gives fill 0.25 and a colour three
        // quarters of the way to the red.
        float fillDif = ((float)curr/max);
        healthImage.fillAmount = fillDif;
        healthImage.color = Color.Lerp(starting, final, (1-fillDif));
        if (mainMapController.ThorMode == true) { healthVal.text = "ThorMode"; }
        else { healthVal.text = curr + "/" + max; }
	}
}
