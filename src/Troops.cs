using UnityEngine;

public class Troops : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Includes Animators on this object, and sets every one to direction 1 once at start.
		Animator[] anims = this.gameObject.GetComponentsInChildren<Animator>();
		foreach(Animator a in anims){
			a.SetInteger("direction",1);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
