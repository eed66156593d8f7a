using System.Text.RegularExpressions; // Regex expession

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds no behaviour yet.
/// </summary>
public class SkillsManager : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {	
		
		
	}
}
