using UnityEngine;

/*
 *  This script will make sure that the object it's attached to will continue to exist when switching between scenes.
 *  
 */

public class OSTKeeper : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

    static OSTKeeper keeper;

    void Awake()
    {
        // The first OST is kept through scene loads (Unity only honours this on root objects); the
        // copy that each return to the menu brings destroys itself.
        if (keeper != null && keeper != this) {
            Destroy(this.gameObject);
            return;
        }
        keeper = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void Restart()
    {
    }
	// Update is called once per frame
	void Update () {
		
	}
}
