/*
 * Loads battle background data as one texture plus a mesh per MeshIndex slot for a numeric ID, and
 * publishes itself through Instance when it wakes. The base class first tries local Resources
 * through PreReadResource, which only produces a result when the texture is found. Otherwise it
 * reads the asset bundle named by GetResourceName and hands it to ReadAssetBandle_Single, which
 * finds the texture by name and loads each mesh by index. ReleaseRequest destroys the loaded
 * objects only when they came from a bundle, and clears the references either way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleBGResourceData
{
	public UnityEngine.Texture2D texture;
	public UnityEngine.Mesh[] mesh;
}

public class BattleBGReader : ResourceManager<BattleBGResourceData, BattleBGResourceData> {
	public static BattleBGReader Instance { get; private set; }
	/// <summary>
	/// Num counts the real slots (four) and sizes the mesh array; a slot's number is also the mesh
	/// file suffix, e.g. ID 7 slot 2 loads "bgmesh_007_2".
	/// </summary>
	public enum MeshIndex
	{
		Near = 0,
		Far,
		Sky,
		Clear,
		
		Num,
	}

	public BattleBGReader() : base() {
		assetBandleType		= AssetBandleType.Single;
	}

	protected override void OnAwake(){
		base.OnAwake();
		Instance = this;
	}

	/// <summary>
	/// Objects from local Resources are only dereferenced, not destroyed; returning true lets the
	/// base class drop the entry from its table.
	/// </summary>
	protected override bool ReleaseRequest(int nID, BattleBGResourceData resource, bool isAssetBundle){
		if (resource != null) {
			if( resource.texture != null ){
				if( isAssetBundle )
					Destroy( resource.texture );
				resource.texture	= null;
			}
			if (resource.mesh != null) {
				for (int i = 0; i < resource.mesh.Length; ++i) {
					if (resource.mesh [i] != null) {
						if( isAssetBundle )
							Destroy( resource.mesh [i] );
						resource.mesh [i]	= null;
					}
				}
				resource.mesh = null;
			}
		}
		return true;
	}

	protected override IEnumerator PreReadResource( PreReadResourceData data )
	{
		ResourceRequest request;

		// The ID is padded to three digits, e.g. 5 becomes "stl_btl_background_005".
		request = Resources.LoadAsync(GetLocalResourceName(string.Format("battlebg/stl_btl_background_{0:D3}", data.nID)));
		Texture2D texture = null;
		if (request != null)
		{
			while(!request.isDone){
				yield return null;
			}
			
			texture	= request.asset as Texture2D;
		}
		// Without the texture isRead stays false, so the base ReadResource falls back to the asset
		// bundle; a missing mesh only leaves its slot null.
		if( texture != null ){
			data.result.resource			= new BattleBGResourceData();
			data.result.resource.texture	= texture;
			data.result.resource.mesh		= new Mesh[(int)MeshIndex.Num];
			data.result.resource.mesh.Clear();
			for( int i = 0;i < (int)MeshIndex.Num;++ i){
				request = Resources.LoadAsync(GetLocalResourceName(string.Format("battlebg/bgmesh_{0:D3}_{1}", data.nID, i)));
				if (request != null){
					while(!request.isDone){
						yield return null;
					}
					
					data.result.resource.mesh[i]	= request.asset as Mesh;
				}
			}
			data.isRead						= true;
		}
	}


	protected override IEnumerator ReadAssetBandle_Single( int nID, AssetBundle bundle, ReadResourceResult result ){
		AssetBundleRequest request = null;
		// アセットバンドルは解放しない
		
		result.resource					= new BattleBGResourceData();
		result.resource.texture			= null;

		// 1つしか中身のない物を想定
		string[] assetNames = bundle.GetAllAssetNames();
		// Only the first asset name containing the formatted file name is loaded; if none matches,
		// the texture stays null but the meshes are still read.
		if( assetNames.Length > 0 ){
			
			string search_string			= string.Format("stl_btl_background_{0:D3}.bmp", nID);
			foreach( string name in assetNames ){
				if (name.IndexOf (search_string) >= 0) {
					request	= bundle.LoadAssetAsync( name, typeof(Texture2D) );
					while(!request.isDone){
						yield return null;
					}
				
					// bundleからUnityObject化
					result.resource.texture	= request.asset as Texture2D;
					break;
				}
			}
		}

		// Four slots, matching MeshIndex.Num; meshes are requested by bare name, and one that
		// isn't in the bundle leaves its slot null.
		result.resource.mesh			= new Mesh[4];
		result.resource.mesh.Clear();
		for( int i = 0;i < 4;++ i){
			request	= bundle.LoadAssetAsync( string.Format("bgmesh_{0:D3}_{1}", nID, i), typeof(Mesh) );
			while(!request.isDone){
				yield return null;
			}

			// bundleからUnityObject化
			result.resource.mesh[i]	= request.asset as Mesh;
		}
	}

	/// <summary>
	/// Bundle path used when the local read does not succeed.
	/// </summary>
	protected override string GetResourceName( int nID ){
		return string.Format("battlebg/battlebg_{0:D3}", nID);
	}
}
