/*
 * Empty behaviour: its Start and Update callbacks do nothing.
 */
using UnityEngine;

public class BuildersTent : MonoBehaviour
{

	void Start ()

    {
		
	}
	
	void Update ()

    {
		
	}
}
