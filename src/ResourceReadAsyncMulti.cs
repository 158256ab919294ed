using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//! With the callback after completion all reads, multi-resource.
public class ResourceReadAsyncMulti {
	/// <summary>
	/// Keys must be unique; Add throws on a duplicate name.
	/// </summary>
	private Dictionary<string, Data> list = new Dictionary<string, Data>();
	private int autoNumber = 0;

	//! Registration.
	public void Add(string name, ResourceReadAsync_Base obj, float fRate = 1f, bool isIgnoreError = false){
		list.Add(name, new Data(obj, fRate, isIgnoreError));
	}
	//! Registration auto number.
	public void Add(ResourceReadAsync_Base obj, float fRate = 1f, bool isIgnoreError = false){
		// Unnamed entries get keys __AID__0, __AID__1 and so on.
		list.Add(string.Format("__AID__{0}", autoNumber++), new Data(obj, fRate, isIgnoreError));
	}

	//! Whether the object obtained included.
	public bool isContain(string name){
		return list.ContainsKey(name);
	}

	//! Fetch the object.
	public ResourceReadAsync_Base Get(string name){
		return list[name].obj;
	}

	//! Fetch the resource.
	public object GetResource(string name) {
		return list[name].obj.resourceObj;
	}

	//! Process of waiting for read completion.
	public IEnumerator WaitForReadEnd(){
		while(isFinish == false) {
			yield return null;
		}
	}

	//! Progress rate.
	public float progress {
		// Weighted by each entry's rate; e.g. weights 1 and 3 with the second done give 0.75.
		// Empty or all-zero weights report 1.
		get {
			float fRate = 0f;
			float fFinish = 0f;
			foreach(Data data in list.Values) {
				fRate += data.fRate;
				if(data.obj.isFinish == true) {
					fFinish += data.fRate;
				}
			}
			if(fRate > 0.0001f) {
				return fFinish / fRate;
			}
			return 1f;
		}
	}
	
	//! Whether all of the read ends.
	public bool isFinish{
		// An empty list counts as finished.
		get{
			foreach(Data data in list.Values) {
				if(data.obj.isFinish == false) {
					return false;
				}
			}
			return true;
		}
	}
	//! Whether even even one there was an error.
	public bool isError{
		// A finished read with no resource is an error unless that entry was added with
		// isIgnoreError.
		get {
			foreach(Data data in list.Values) {
				if(data.obj.isFinish == true) {
					if(data.obj.resourceObj == null) {
						if(data.isIgnoreError == false) {
							return true;
						}
					}
				}
			}
			return false;
		}
	}


	//! Data struct.
	private struct Data{
		public ResourceReadAsync_Base obj;
		public float fRate;
		public bool isIgnoreError;
		public Data(ResourceReadAsync_Base _obj, float _fRate, bool _isIgnoreError) {
			obj = _obj;
			fRate = _fRate;
			isIgnoreError = _isIgnoreError;
		}
	}
}
