using System;
using System.Collections.Generic;
using System.Text.RegularExpressions; // Regex expession

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A research topic parsed from text, holding its cost, its placement on the tree canvas and the
/// IDs of the topics it requires.
/// </summary>
public class ResearchElement {

	public int ID; // may be useful with a relation with the archives
	
	
	
	public string name; // the text in the game
	
	public int cost;
	
	public int category;
	
	public bool active;
	
	public int unlockType;
	
	public int resCat;
	
	public float x; // where the topic is represented on the tree canvas
	public float y;

	public List<int> requirementsIds; // hold the prerequisites
	
	public Dictionary<string,int> attributes; // holds all other attributes

	public ResearchElement(int id, string name)
	{
		ID = id;
		this.name = name;
		// -1 marks "not set", so that a topic with no category or unlock attribute can be told
		// apart from one set to 0.
		category = -1;
		unlockType = -1;
		
		attributes = new Dictionary<string, int> (); // attributes could be stored here
		requirementsIds = new List<int> ();
	}
	
	// decodes a "name_value" attribute
	public void AddAttribute(string attType){
		// Any markup tags are removed before splitting, so "<b>research_40</b>" is read as
		// research = 40.
		attType = StripTagsRegex (attType);
		string attName = attType.Split ('_') [0];
		// Throws if there is no "_" or the part after it is not an integer. Only the first two
		// parts of the split are read.
		int attValue = int.Parse (attType.Split ('_') [1]);
		
		if (attName == "category") {
			
			category = attValue;
			
		} else if (attName == "research") {
			
			cost = attValue;
			
		} else if (attName == "unlock") { 
		
			unlockType = attValue;
	
		} else if (attName == "cat") { 
		
			resCat = attValue;
	
		} else if (attributes.ContainsKey(attName) == false){
			attributes.Add(attName, attValue);
		}
	}
	
	public void AddDependency(int id){
		requirementsIds.Add (id);
	} 
	
	public void FullDebug(Dictionary<int,ResearchElement> elems){
		
		DebugTopic ();
		DebugDependencies (elems);
	}
	// displayes all attributes of given topic
	public void DebugTopic(){
		Debug.Log ("Research topic : " + name);
		Debug.Log ("Topic ID : " + ID);
		
		Debug.Log ("Research points cost : " + cost);
			
		foreach (KeyValuePair<string, int> attribute in attributes) { 
		
			Debug.Log(attribute.Key + " - " + attribute.Value + "%");
		}
	}
	
	public void DebugDependencies (Dictionary<int,ResearchElement> elems ) {
	
		Debug.Log ("Required Technologies: ");
	
		foreach (int elem in requirementsIds) {
			
			Debug.Log (elem);
			// Throws if a required ID is not a key of elems.
			Debug.Log (elems[elem].name);
			
			
		}
	}
	
	public static string StripTagsRegex(string source) 
	{
		// The pattern is lazy, so each tag is removed on its own and the text between two tags is
		// kept.
		return Regex.Replace(source, "<.*?>", string.Empty);
	}
}
