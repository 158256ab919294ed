/*
 * Loads background-music packs as an intro clip and a loop clip keyed by pack ID, on top of
 * ResourceManager. GetName turns an ID into a base filename from ConstData's bgmResource table and
 * derives "_intro" and "_loop" names unless the pack is intro-only. PreReadResource loads the
 * clips from local Resources, and ReadAssetBandle_Single picks them out of a single asset bundle.
 * ReleaseRequest refuses release while SoundManager reports the pack in use, and otherwise
 * destroys bundle-loaded clips.
 */
using UnityEngine;
using System.Collections;

public class BGMReader : ResourceManager<BGMResourceData, BGMResourceData>
{
	public BGMReader()
	{ 
		assetBandleType = AssetBandleType.Single;
	}
    public static BGMReader Instance { get; private set; }
	
	protected override void OnAwake() {
		base.OnAwake();
		Instance = this;
	}

	protected override bool ReleaseRequest(int nID, BGMResourceData resource, bool isAssetBundle)
	{
		// Returning false keeps the pack loaded while SoundManager still reports it in use.
		if (SoundManager.Instance != null && SoundManager.Instance.IsUseBGM((BGM_PACK_ID)nID)){
			return false;
		}

		// Clips are destroyed only when they came from an asset bundle; locally loaded clips are
		// left alone.
		if (isAssetBundle && resource != null){
			if (resource.intro != null) { 
				Destroy(resource.intro); 
				resource.intro = null;
			}
			if (resource.loop != null) { 
				Destroy(resource.loop); 
				resource.loop = null; 
			}
		}

		return true;
	}

	public static string GetName(int nID)
	{
		// With no table loaded, every ID maps to "bgm01".
		if (ConstData.Instance.bgmResource == null) {
			return "bgm01";
		}

		return (ConstData.Instance.bgmResource[nID] != null)? ConstData.Instance.bgmResource[nID].filename : null;
	}

	public static bool IsIntroOnly(int nID)
	{
		if (ConstData.Instance.bgmResource == null) {
			return false;
		}
		return (ConstData.Instance.bgmResource[nID] != null)?ConstData.Instance.bgmResource[nID].introOnly : false;
	}

	public static string GetName(int nID, bool isIntro)
	{
		// Example: a pack whose filename is "bgm03" gives "bgm03_intro" and "bgm03_loop"; an
		// intro-only pack gives "bgm03" for the intro and null for the loop, so loaders skip the
		// loop.
		if(IsIntroOnly(nID)){
			return isIntro?GetName(nID):null;
		}else{
			return isIntro?GetName(nID) + "_intro":GetName(nID) + "_loop";
		}
	}

	protected override IEnumerator PreReadResource(PreReadResourceData data) {
		string intro = GetName(data.nID, true);
		string loop = GetName(data.nID, false);

		data.result.resource = new BGMResourceData();
		AudioClip bgmIntro = null;
		AudioClip bgmLoop = null;
		if(intro != null){
			ResourceRequest request = Resources.LoadAsync(GetLocalResourceName(string.Format("sound/bgm/{0}", intro)));
			if(request != null){
				while(!request.isDone) yield return null;
				bgmIntro = request.asset as AudioClip;
			}
		}
		if(loop != null){
			ResourceRequest request = Resources.LoadAsync(GetLocalResourceName(string.Format("sound/bgm/{0}", loop)));
			if(request != null){
				while(!request.isDone) yield return null;
				bgmLoop = request.asset as AudioClip;
			}
		}
		
		// isRead is set only when at least one clip loaded, though result.resource was already
		// assigned above.
		if(bgmIntro != null  || bgmLoop != null){
			data.result.resource = new BGMResourceData();
			data.result.resource.intro = bgmIntro;
			data.result.resource.loop = bgmLoop;
			data.isRead = true;
		}
	}

	protected override IEnumerator ReadAssetBandle_Single(int nID, AssetBundle bundle, ReadResourceResult result)
	{
		AssetBundleRequest request = null;

		result.resource = new BGMResourceData();

		result.resource.intro = null;

		string[]	assetNames	=	bundle.GetAllAssetNames();

		if	(	assetNames.Length	>	0	)
		{
			string	search_string	=	GetName( nID, true );

			foreach	( string name in assetNames )
			{
				// The first asset whose name contains the intro name as a substring is taken; for
				// intro-only packs this is the bare name.
				if	( name.IndexOf( search_string ) >= 0 )
				{
					request = bundle.LoadAssetAsync( name, typeof( AudioClip ) );

					while(!request.isDone) yield return null;

					result.resource.intro = request.asset as AudioClip;

					break;
				}
			}
		}

		// The loop is loaded by its bare name; intro-only packs have no loop name and skip it.
		string loopName = GetName(nID, false);
		if (loopName != null) {
			request = bundle.LoadAssetAsync(loopName, typeof(AudioClip));
			while(!request.isDone) yield return null;
			result.resource.loop = request.asset as AudioClip;
		}
	}

	protected override string GetResourceName(int nID) {
		// The resource name uses the base name without the intro or loop suffix.
		return string.Format("sound/bgm/{0}", GetName(nID));
	}
}
