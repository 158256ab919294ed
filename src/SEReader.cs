/*
 * Loads sound effect AudioClips: names of the form "se_eff_" plus digits map to numeric IDs, and
 * any other name gets an auto ID and is read from "sound/se/".
 */
using UnityEngine;

public class SEReader : ResourceManager<AudioClip, AudioClip> {
	public static SEReader Instance { get; private set; }

	public SEReader() : base() {
		assetBandleType		= AssetBandleType.Single;
	}

	protected override void OnAwake(){
		base.OnAwake();
		Instance = this;
	}

	protected override bool ReleaseRequest(int nID, AudioClip resource, bool isAssetBundle){
		if (isAssetBundle)
			Destroy (resource);
		return true;
	}

	public ResourceReadAsync Get( string filename ){
		// A length of 11 means four digits, e.g. "se_eff_0012" becomes 12 and
		// "sound/se/se_eff_0012"; other lengths get the 100000 offset, e.g. "se_eff_012" becomes
		// 100012, which GetResourceName turns back into "se_eff_012".
		if (filename.Length >= 7 && string.Compare (filename.Substring (0, 7), "se_eff_", true) == 0 && filename[filename.Length - 1].isNumber()) {
			if( filename.Length == 11 )
				return Get (int.Parse (filename.Substring (7)));
			else
				return Get (int.Parse (filename.Substring (7)) + nOffsetEffectSE_Old);
		}
		return Get ( RegistAutoID( filename.ToLower() ) );
	}
	protected override string GetResourceNameS( string szID ){
		return "sound/se/" + szID;
	}

	private const int nOffsetEffectSE = 0;
	private const int nOffsetEffectSE_Old = 100000;
	protected override string GetResourceName( int nID ){
		if (nID >= nOffsetEffectSE_Old) {
			return string.Format ("sound/se/se_eff_{0:D3}", nID - nOffsetEffectSE_Old );
		}
		return string.Format ("sound/se/se_eff_{0:D4}", nID);
	}
}
