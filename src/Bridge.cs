using UnityEngine;

/// <summary>
/// Sets the bridge's depth from its height so units draw correctly over and under it.
/// </summary>
public class Bridge : MonoBehaviour
{

    MapManager mainMapController;
    public  float shiftOnX;
    public float shiftOnY;

    public float X;
    public float Y;

	// Use this for initialization
	void Start()
	{
        shiftOnX = 8f;
        shiftOnY = 4f;
        mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
        this.X = this.transform.position.x;
        this.Y = this.transform.position.y;
        // Depth comes from y minus 345, which keeps the bridge between the 256 and 356 offsets
        // used for enemies at the same y.
        this.transform.localPosition = new Vector3(X, Y, this.transform.localPosition.y - 345F);
        
	}
	
	// Update is called once per frame
	void Update()
	{

	}
}
