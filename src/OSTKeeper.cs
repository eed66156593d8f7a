using UnityEngine;

/*
 *  This script will make sure that the object it's attached to will continue to exist when switching between scenes.
 *  
 */

public class OSTKeeper : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

    void Awake()
    {
        // Keeps this object through scene loads; Unity only honours this on root objects.
        DontDestroyOnLoad(this.gameObject);
    }

    public void Restart()
    {
    }
	// Update is called once per frame
	void Update () {
		
	}
}
