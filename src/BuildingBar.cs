/*
 * Shows build progress with child sprites: Awake hides each slice at 35% opacity, and each
 * UpdateBar call reveals one more, then destroys the bar 0.5 s after the last.
 */
using UnityEngine;

public class BuildingBar : MonoBehaviour
{
    public Transform[] slices;
    /// <summary>
    /// slices also holds the bar's own Transform, which UpdateBar skips by name.
    /// </summary>
    public int currentSlice = 1;

    void Awake()

    {
        slices = gameObject.GetComponentsInChildren<Transform>();


        foreach (Transform slice in slices)

        {
            if (slice.gameObject.name != "BuildingBar")
            {
                slice.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.35f);
                slice.GetComponent<SpriteRenderer>().enabled = false;
            }

        }

    }


    public void UpdateBar()

    {
        if (slices[currentSlice].gameObject.name != "BuildingBar")
            slices[currentSlice].GetComponent<SpriteRenderer>().enabled = true; 
        
        currentSlice += 1;

        if (currentSlice == slices.Length)
            Destroy(gameObject,0.5f);  
    }
}
