/*
 * Component whose Start and Update hooks are empty, adding no behaviour.
 */
using UnityEngine;

public class SettingsPanel : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
