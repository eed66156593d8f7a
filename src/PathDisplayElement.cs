/*
 * Fades a path sprite in and out once, then destroys it. After Init, alpha climbs from 0 to about
 * 0.9, restarts at 0.8 and falls to 0, so each element lives roughly 1.7 s. While visible is
 * false, the timers still run but the sprite stays fully transparent.
 */
using UnityEngine;

public class PathDisplayElement : MonoBehaviour {
	
	SpriteRenderer element;
	
	PathsShower pathShower;
	
	float timerIn = 0f;
	bool fadingIn = false;
	
	float timerOut = 0f;
	bool fadingOut = false;
	
	public bool visible = false;
	
	Color elemColor;
	
	int path;

	// Use this for initialization
	public void Init (Color color, PathsShower ps, int path) {
		element = gameObject.GetComponent<SpriteRenderer>();
		
		elemColor = color;
		
		timerIn = 0f;
		fadingIn = true;
		
		fadingOut = false;
		
		pathShower = ps;
		
		this.path = path;
	}

	/// <summary>
	/// Needs Init to have run, since pathShower and path are set only there.
	/// </summary>
	public void PathDetected(){
		pathShower.detectedPaths [path] = true;
	}
	// Update is called once per frame
	void FixedUpdate () {
		if (fadingIn){
			PathElementIn();
		}
		
		if (fadingOut){
			PathElementOut();
		}
	}
	
	public void PathElementIn(){
		if (timerIn < 0.9f && fadingIn){
			timerIn += Time.fixedDeltaTime;
			
			if(visible){
				element.color = new Color(elemColor.r,elemColor.g,elemColor.b,timerIn);
			} else {
				element.color = new Color(0f,0f,0f,0f);
			}
			
		} else {
			fadingIn = false;
			
			timerOut = 0.8f;
			fadingOut = true;
		}
	}
	
	public void PathElementOut(){
		if (timerOut > 0f && fadingOut){
			timerOut -= Time.fixedDeltaTime;
			
			if(visible){
				element.color = new Color(elemColor.r,elemColor.g,elemColor.b,timerOut);
			} else {
				element.color = new Color(0f,0f,0f,0f);
			}
			
		} else {
			Destroy(gameObject);
		}
	}
}
