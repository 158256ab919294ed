////////////////////////////////////////////////////////////////
// トロフィー取得処理
////////////////////////////////////////////////////////////////
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



/// <summary>
/// Holds the objects loaded for one ID together with the raw script bytes that list their names.
/// </summary>
public class TorophyResourceData
{
	public UnityEngine.Object[] objects;
	public byte[] script;

}



// データ読み込み
public class TorophyReader : ResourceManager<TorophyResourceData,TorophyResourceData>
{

	public static TorophyReader Instance{ get; private set; }
	
	
	public TorophyReader()
	{
		this.assetBandleType = AssetBandleType.Single;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		Instance = this;

		return;
	}

	protected override bool ReleaseRequest( int nID, TorophyResourceData resource, bool isAssetBundle )
	{
		// Only the object references are dropped; the script bytes stay on the resource.
		if( resource != null && resource.objects != null )
		{
			resource.objects = null;
		}
		return true;
	}
	
	// データ読込実行
	protected override IEnumerator ReadAssetBandle_Single( int nID, AssetBundle bundle, ReadResourceResult result )
	{
		AssetBundleRequest request = null;
		
		result.resource = new TorophyResourceData();
		byte[] bytes = null;
		// データ数分ループ
		string[] assetNames = bundle.GetAllAssetNames();
		if( assetNames.Length > 0 )
		{
			string search_string = ".bytes";
			foreach( var name in assetNames )
			{
				if (name.IndexOf(search_string) >= 0) {

					request = bundle.LoadAssetAsync( name, typeof(TextAsset) );
					// Waits a frame at a time until the async load finishes.
					while (request.isDone==false) {
						yield return null;
					}
					TextAsset asset = request.asset as TextAsset;
					bytes = asset.bytes;
					break;
				}
			}
		}
		// データ拡張
		DataRW data = DataRW.CreateReader( bytes );
		// The script is a count followed by that many asset names; each name is loaded from the
		// same bundle in turn, so objects[i] matches the i-th name.
		int nObject = data.RW_MSU(0);
		if (nObject > 0) {
			result.resource.objects = new UnityEngine.Object[nObject];
			for (int i=0; i < nObject; i++) {
				string name = data.RW(string.Empty);
				request = bundle.LoadAssetAsync( name, typeof(UnityEngine.Object) );
				while (request.isDone==false) {
					yield return null;
				}
				result.resource.objects[i] = (UnityEngine.Object)request.asset;
			}
		}
		// The raw script is kept alongside the objects it described.
		result.resource.script = bytes;
	}
	
	protected override string GetResourceName(int nID)
	{
		// For example, ID 7 gives torophy/torophy007.
		return String.Format( "torophy/torophy{0:D3}", nID );
	}

}
