/*
 * Tracks one asynchronous read: a finished flag, a progress value and the loaded object.
 * GetProgress reports 1 once finished.
 */
using UnityEngine;

//! Resource base of the asynchronous read.
public class ResourceReadAsync_Base : ProgressInterface{
	public volatile bool isFinish;
	public volatile float progress;
	public object resourceObj;
	
	public ResourceReadAsync_Base(){
		isFinish = false;
		resourceObj = null;
		progress = 0f;
	}
	
	public float GetProgress(){
		return (isFinish == false) ? progress : 1f;
	}
	
	public bool IsFinish(){
		return this.isFinish;
	}
}
