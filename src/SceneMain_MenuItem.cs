using UnityEngine;


/// <summary>
/// Serializable lets Unity show and save these in the inspector.
/// </summary>
[System.Serializable]
public class SceneMain_MenuItem
{
	public	string							buttonName;
	public	string							buttonString;
	public	ProgressManager.Condition		progressCondition;
	public	bool						isHideIfDisable; //< if disable, just hide it.
}
