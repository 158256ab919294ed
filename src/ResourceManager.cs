/*
 * Runs once at startup: when the stored asset version differs from assetVersion it clears the
 * cache and saves the new version, then sets isInitFinish and removes its own component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ResourceManager : MonoBehaviour
{
	//======================================
	static string keyAssetVersion = "AssetBundleVersion";
	static int assetVersion = 6;

	public static bool isInitFinish;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		StartCoroutine(AwakeInside());
	}

	IEnumerator AwakeInside()
	{
		if(ThreadedIO.isEnableLocalFile()) {
			// A missing key reads as 4, so a first run clears the cache once.
			int nVersion = LocalSave.GetInt(keyAssetVersion, 4);
			if(nVersion != assetVersion) {
				Debug.Log(string.Format("Asset:version is changed ({0}->{1}). Clear all cache.", nVersion, assetVersion));
				ThreadedProcess process = CachedData.ClearCache();
				yield return process.WaitEnd();
				LocalSave.SetInt(keyAssetVersion, assetVersion);
				LocalSave.Save();
			}
		}

		isInitFinish = true; Destroy(this);
	}
		
}
