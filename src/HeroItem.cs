/*
 * An empty Unity component with no fields or behaviour.
 */
using UnityEngine;

public class HeroItem : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
