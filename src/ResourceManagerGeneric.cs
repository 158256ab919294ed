/*
 * Generic cache of loaded resources keyed by int ID. Get returns a shared ResourceReadAsync at
 * once and, on a miss, starts CreateResourceAsync, which runs ReadResource (local Resources first,
 * then an asset bundle or a subclass's custom reader) and CreateResource, then stores the result
 * in dataList and marks it finished. String names become IDs through RegistAutoID. Each entry
 * carries an isUse flag: sysClearUseFlag lowers every flag, Get and Touch raise them, and
 * sysReleaseRequest frees finished entries still unused, so the clear must come before the
 * release. Subclasses supply GetResourceName and ReleaseRequest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ResourceManager<ReadType, CreateType> : ResourceManager_Base
	where ReadType : class
	where CreateType : class
{
	protected enum AssetBandleType {
		None	= 0,
		Single	= 1,
		Custom	= 2,
	}
	private AssetBandleType __assetBandleType;
	/// <summary>
	/// Selects the branch ReadResource takes when no local resource is read; subclasses set it in
	/// their constructor.
	/// </summary>
	protected AssetBandleType assetBandleType { get; set; }

	protected bool isReadingAssetBandle;
	protected AssetBundle assetBandle;
	/// <summary>
	/// Lets only one coroutine run ReadCommonAssetBandle at a time; the others wait in
	/// ReadAssetBandle until it is lowered.
	/// </summary>
	private bool isReadingCommonAssetBundle;

	public class ResourceReadAsync : ResourceReadAsync_Base {
		public CreateType resource {
			get { return resourceObj as CreateType; }
			set { resourceObj = value; }
		}
	}

	protected class PreReadResourceData {
		public int nID;
		public ReadResourceResult result;
		public bool isRead;

		public PreReadResourceData(int id, ReadResourceResult r){
			nID = id;
			result = r;
			isRead = false;
		}
	}

	protected class ReadResourceResult {
		public ReadType resource;
		public float progress;
		public bool isAssetBundle;
	}

	public class ResourceData {
		public bool isUse;
		/// <summary>
		/// Creation time, which GetInside uses to retry a failed load after three seconds.
		/// </summary>
		public float time;
		public bool isAssetBundle;
		public ResourceReadAsync asyncObj;
		/// <summary>
		/// The isAssetBundle argument is stored in the field;
		/// CreateResourceAsync sets isFinish on an existing entry and also updates this
		/// flag.
		/// </summary>
		public ResourceData(CreateType r, bool isAssetBundle) { asyncObj = new ResourceReadAsync(); asyncObj.resource = r; this.isAssetBundle = isAssetBundle; isUse = true; time = Time.realtimeSinceStartup; }

		public CreateType resource { get { return asyncObj.resource; } }
		public bool isFinish { get { return asyncObj.isFinish; } }

		public void Release()
		{
			asyncObj.resource = null;
			asyncObj = null;
		}
	}

	protected class CreateResourceResult {
		public CreateType resource;
		public float progress;
		public bool isAssetBundle;
	}

	/// <summary>
	/// Values are stored as object and cast back to ResourceData on every access.
	/// </summary>
	private Dictionary<int, object>		dataList = new Dictionary<int, object>();

	private System.Collections.ArrayList	autoIDList = new System.Collections.ArrayList();
	/// <summary>
	/// IDs at or above this are an autoIDList index plus the offset, e.g. the third registered name
	/// gets 0x70000002; numeric IDs must stay below it.
	/// </summary>
	private const int autoIDAdd = 0x70000000;

	private object dataListLock = new object();

	public ResourceManager()
	{
		assetBandleType		= AssetBandleType.None;
	}

	public int GetDataListNum()
	{
		return dataList.Count;
	} 

	protected abstract string GetResourceName( int nID );
	protected virtual string GetResourceNameS( string szID ) { return szID; }

	protected virtual Coroutine ReadCommonAssetBandle( int nID ) { return null; }

	protected abstract bool ReleaseRequest( int nID, CreateType resource, bool isAssetBundle ); // true:消去成功 false消去失敗
	public void ReleaseAll(){
		sysClearUseFlag();
		sysReleaseRequest();
	}
	public sealed override void sysClearUseFlag(){
		// 使用済みフラグを降ろす
		IList<object> tmpDataList = new List<object>( dataList.Values );
		foreach (object objData in tmpDataList) {
			ResourceData data = objData as ResourceData;
			if (data != null)
				data.isUse = false;
		}
	}
	public sealed override void sysReleaseRequest(){
		// リリースリストにある物を解放する
		IList<int> tmpKeyList = new List<int>( dataList.Keys );
		foreach (int nKey in tmpKeyList) {
			ResourceData data = (ResourceData)dataList[nKey];
			// Entries still loading are skipped; if the subclass returns false the entry stays for
			// the next pass.
			if( data != null && data.isFinish && !data.isUse ){
				if( ReleaseRequest( nKey, data.resource, data.isAssetBundle ) ){
					data.Release();
					dataList.Remove( nKey );
				}
			}
		}
	}


	protected bool isAutoID( int nID ){
		return nID >= autoIDAdd;
	}
	protected int RegistAutoID( string name ){
		for( int i = 0;i < autoIDList.Count;++ i ){
			// Case-insensitive, so a repeated name, even with different case, returns the ID it
			// already has.
			if( string.Compare( (string)autoIDList[i], name, true ) == 0 ){
				return autoIDAdd + i;
			}
		}
		autoIDList.Add(name);
		return autoIDList.Count - 1 + autoIDAdd;
	}

	private string GetResourceNameA( int nID ){
		if( nID >= autoIDAdd )
			return GetResourceNameS((string)( autoIDList[nID - autoIDAdd] ));
		return GetResourceName(nID);
	}

	void Awake(){
		// Registering here puts every manager in the global list that ResourceManagerList walks.
		ResourceManagerList.Add( this );
		OnAwake();
	}
	virtual protected void OnAwake(){}


	public static IEnumerator WaitForReadEnd( ResourceReadAsync a )
	{
		while( !a.isFinish ) yield return null;
	}

	IEnumerator CreateResourceAsync( int nID, uint uPriority, ResourceData dataProgress )
	{
		ReadResourceResult readResult = new ReadResourceResult();
		CreateResourceResult createResult = new CreateResourceResult();

		IEnumerator enumeratorReadResource = ReadResource( nID, readResult );
		while( enumeratorReadResource.MoveNext() ){
			// Reading fills 0 to 95% of progress and creation the last 5%, e.g. creation progress
			// 0.4 reports 0.95 + 0.02 = 0.97.
			dataProgress.asyncObj.progress	= readResult.progress * 0.95f;
			yield return null;
		}
		dataProgress.asyncObj.progress		= 0.95f;

		// On a failed read createResult.resource stays null, so the entry finishes with no
		// resource and GetInside treats it as a failure.
		if( readResult.resource != null )
		{
			IEnumerator enumeratorCreateResource = CreateResource( readResult.resource, nID, createResult, readResult.isAssetBundle );
			while( enumeratorCreateResource.MoveNext() ){
				dataProgress.asyncObj.progress	= 0.95f + createResult.progress * 0.05f;
				yield return null;
			}
		}
		else
			Debug.LogError( string.Format( "readResult.resource == null!! '{0}'", GetResourceNameA(nID) ) );

		dataProgress.asyncObj.progress		= 1.0f;


		// AsyncObjとして持っていたデータをResourceDataに適応（作り直し)
		lock (dataListLock){
			// GetInside adds a placeholder before starting, so normally that entry is updated in
			// place and callers' handles see isFinish; the else branch covers an entry removed
			// meanwhile.
			if (dataList.ContainsKey (nID)) {
				ResourceData data	= dataList[nID] as ResourceData;
				data.asyncObj.resource = createResult.resource;
				data.isAssetBundle = createResult.isAssetBundle;
				data.asyncObj.isFinish = true;

				dataList[nID]	= data;
			}
			else{
				ResourceData data = new ResourceData(createResult.resource, createResult.isAssetBundle);
				data.asyncObj.isFinish = true;
				dataList.Add (nID, data);
			}
		}
	}

	public virtual ResourceReadAsync Get( int nID ){
		return GetInside( nID );
	}
	protected ResourceReadAsync GetInside( int nID ){
		lock (dataListLock) {
			if( dataList.ContainsKey( nID ) ){
				ResourceData resourceData = dataList[nID] as ResourceData;
				// A finished entry with no resource is a failed load: within three seconds of
				// creation the same handle is returned, after that the entry is dropped and a new
				// load starts, e.g. created at 10.0 s, a call at 12.0 reuses it and one at 13.5
				// reloads.
				if( resourceData.isFinish && resourceData.resource == null ){
					if( resourceData.time + 3.0f < Time.realtimeSinceStartup ){
						dataList.Remove( nID );
					}else{
						return resourceData.asyncObj;
					}
				}else{
					resourceData.isUse = true;
					dataList[nID] = resourceData;
					return resourceData.asyncObj;
				}
			}
		}

		// With isTouchUseFlagOnly set, a miss returns null and starts no load.
		if (isTouchUseFlagOnly) return null;

		// The placeholder goes into the table before the coroutine starts, so later Get calls for
		// the same ID share this handle instead of loading again.
		ResourceData r = new ResourceData(null, false);
		lock (dataListLock)
			dataList.Add (nID, r);

		StartCoroutine( CreateResourceAsync( nID, 0, r ) );

		return r.asyncObj;	
	}


	/// <summary>
	/// The base version loads only the first asset in the bundle, as ReadType.
	/// </summary>
	protected virtual IEnumerator ReadAssetBandle_Single( int nID, AssetBundle bundle, ReadResourceResult result ){
		result.resource = null;
		// アセットバンドルは解放しない
		// 1つしか中身のない物を想定
		string[] assetNames = bundle.GetAllAssetNames();
		if( assetNames.Length > 0 ){
			AssetBundleRequest request = bundle.LoadAssetAsync( assetNames[ 0 ], typeof(ReadType) );
			while(!request.isDone){
				yield return null;
			}

			// bundleからUnityObject化
			result.resource = request.asset as ReadType;
		}
	}

	protected IEnumerator ReadAssetBandle( int nID, ReadResourceResult result ){
		while (isReadingCommonAssetBundle)
			yield return null;

		isReadingCommonAssetBundle = true;
		Coroutine commonReader	= ReadCommonAssetBandle( nID );
		if( commonReader != null )
			yield return commonReader;
		isReadingCommonAssetBundle = false;

		// バンドルの読み込み終了を待つ
		CachedAssetBundle reader = new CachedAssetBundle(this);
		// Download progress fills up to 95%; extracting from the bundle accounts for the rest.
		IEnumerator enumeratorRead = reader.Read( GetResourceNameA(nID), KT_WWW.Priority.Normal, false );
		while( enumeratorRead.MoveNext() ){
			result.progress		= reader.progress * 0.95f;
			yield return null;
		}
		result.progress		= 0.95f;
	
		if( reader.assetBundle != null ){
			IEnumerator enumeratorAssetBundle = ReadAssetBandle_Single( nID, reader.assetBundle, result );
			if (enumeratorAssetBundle != null) {
				while (enumeratorAssetBundle.MoveNext())
					yield return null;
			}
			// Unload(false) releases the bundle but keeps the objects taken from it, which is why
			// subclasses destroy them in ReleaseRequest when isAssetBundle is set.
			reader.assetBundle.Unload( false );
		}else
			result.resource = null;

		result.progress		= 1.0f;
	}

	public string GetLocalResourceName( string name ){
		return name;
	}

	protected virtual IEnumerator PreReadResource( PreReadResourceData data ){
		string resourceName = GetResourceNameA(data.nID);
		ResourceRequest request = Resources.LoadAsync(GetLocalResourceName(resourceName));
		if( request != null ){
			while(!request.isDone){
				yield return null;
			}
			
			data.result.resource = request.asset as ReadType;
			if( data.result.resource != null ){
				data.isRead = true;
			}
		}
	}
	protected virtual IEnumerator ReadResourceCustom( int nID, ReadResourceResult result )
	{
		Debug.LogWarning( "Warning:ReadResource Don't Override ReadResourceCustom in " + this.ToString() );
		{
			yield break;
		}
	}

	protected virtual IEnumerator ReadResource( int nID, ReadResourceResult result ){
		string resourceName = GetResourceNameA(nID);
		// When CachedData allows a local resource and it is read, the result is marked as not from
		// a bundle, so release will not destroy it.
		if( CachedData.IsEnableLocalResource(resourceName) ){
			PreReadResourceData preRead = new PreReadResourceData(nID, result);
			IEnumerator e = PreReadResource(preRead);
			while( e.MoveNext() ) { yield return null; }

			if( preRead.isRead ){
				result.isAssetBundle	= false;
				yield break;
			}
		}

		IEnumerator enumeratorReadAssetBundle = null;
		switch( assetBandleType ){
		case AssetBandleType.Single:
			enumeratorReadAssetBundle	= ReadAssetBandle( nID, result );
			while( enumeratorReadAssetBundle.MoveNext() ) { yield return null; }
			result.isAssetBundle		= true;
			break;
		// This branch does not set isAssetBundle; it stays false unless the custom reader sets it.
		// With None the resource stays null and the load fails.
		case AssetBandleType.Custom:
			enumeratorReadAssetBundle	= ReadResourceCustom( nID, result );
			while( enumeratorReadAssetBundle.MoveNext() ) { yield return null; }
			break;
		case AssetBandleType.None:
			break;
		}
	}

	protected virtual IEnumerator CreateResource( 
		ReadType readResource, int nID, CreateResourceResult result, bool isAssetBundle )
	{
		// If ReadType is not a CreateType the cast yields null and the load counts as failed.
		result.resource = readResource as CreateType;
		result.isAssetBundle = isAssetBundle;
		yield break;
	}

	/// <summary>
	/// Marks an existing entry as in use so the next release pass keeps it; unknown IDs are
	/// ignored.
	/// </summary>
	public void Touch( int nID )
	{
		lock (dataListLock) {
			if( dataList.ContainsKey( nID ) ){
				ResourceData data = ( dataList[nID] as ResourceData );
				data.isUse	= true;
				dataList[nID] = data;
			}
		}
	}
}
