/*
 * Static registry of every resource manager, used to run the clear-use-flag pass and then the
 * release pass across all of them; the release pass also asks Unity to unload assets nothing
 * references.
 */
using UnityEngine;
using System.Collections;

public class ResourceManagerList {
	private static ArrayList classList = new ArrayList (); // 型が違う為一旦ArrayListで

	public ResourceManagerList(){
	}
	
	public static void Add( ResourceManager_Base manager ){
		classList.Add (manager);
	}

	public static void ClearUseFlag(){
		int nCnt = classList.Count;
		for (int i = 0; i < nCnt; ++i) {
			ResourceManager_Base manager = classList[i] as ResourceManager_Base;
			if( manager != null )
				manager.sysClearUseFlag();
		}
	}

	public static void ReleaseRequest(){
		int nCnt = classList.Count;
		for (int i = 0; i < nCnt; ++i) {
			ResourceManager_Base manager = classList[i] as ResourceManager_Base;
			if( manager != null )
				manager.sysReleaseRequest();
		}
		Resources.UnloadUnusedAssets();
	}

}
