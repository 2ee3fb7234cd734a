/*
 * A thought's text and how many times it occurred, starting at one.
 */
using UnityEngine;

[System.Serializable]
public class Thought {
	public Thought(string thoughtText) {
		this.thoughtText = thoughtText;
		thoughtOccurance = 1;
	}
	
	public void IncreaseThoughtOccurance(){
		thoughtOccurance++;
	}

	public string thoughtText;	
	public int thoughtOccurance;
}
