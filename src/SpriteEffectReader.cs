/*
 * Loads effect prefabs of two kinds, SpriteStudio under "effect/ss" and particle under
 * "effect/pt". Numeric IDs go through GetEffectID, which strips a debug offset or looks up
 * ConstData's effect table to get the kind and file number; string names get auto IDs and are
 * routed by prefix. Before a bundle is read, ReadCommonAssetBandle makes sure the kind's shared
 * common bundle is loaded, starting it once and letting later callers wait on flags. LoadMaterial
 * reads from the SpriteStudio common bundle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpriteEffectReader : ResourceManager<GameObject, GameObject> {
	public static SpriteEffectReader Instance { get; private set; }

	private AssetBundle assetBundleCommonSpriteStudio;
	private bool isReadingCommonSpriteStudio;
	private AssetBundle assetBundleCommonParticle;
	private bool isReadingCommonParticle;

	public SpriteEffectReader() : base() {
		assetBandleType		= AssetBandleType.Single;
	}

	protected override void OnAwake(){
		base.OnAwake();
		Instance = this;
	}

	protected override bool ReleaseRequest(int nID, GameObject resource, bool isAssetBundle){
		if (isAssetBundle)
			Destroy (resource);
		return true;
	}

	public ResourceReadAsync DebugGet( int nID, bool isSpriteStudio ){
		if (isSpriteStudio)
			return Get (nID + nOffsetDebugSpriteStudio);
		return Get (nID + nOffsetDebugShuriken);
	}
	public ResourceReadAsync Get( string szName ){
		return Get( RegistAutoID( szName.ToLower() ) );
	}
	protected override string GetResourceNameS( string szID ){
		// Only names longer than the 20-character prefix go to "effect/ss"; all others go to
		// "effect/pt".
		if (szID.Length > 20 && szID.Substring (0, 20) == "ss_eff_battle_eff_s_") {
			return "effect/ss/" + szID;
		}
		return "effect/pt/" + szID;
	}

	/// <summary>
	/// The flag is raised before yielding so other requests wait instead of starting a second read;
	/// the common bundle is kept, not unloaded.
	/// </summary>
	private IEnumerator ReadCommonAssetBundleInside( bool isSpriteStudio ){
		CachedAssetBundle reader = new CachedAssetBundle( this );
		if( isSpriteStudio ){
			isReadingCommonSpriteStudio	= true;

			yield return StartCoroutine( reader.Read( "effect/ss/ss_common", KT_WWW.Priority.Normal, false ) );
			assetBundleCommonSpriteStudio = reader.assetBundle;
			isReadingCommonSpriteStudio	= false;
		}else{
			isReadingCommonParticle		= true;

			yield return StartCoroutine( reader.Read( "effect/pt/pt_common", KT_WWW.Priority.Normal, false ) );
			assetBundleCommonParticle	= reader.assetBundle;
			isReadingCommonParticle		= false;
		}
	}

	private IEnumerator WaitReadCommonSpriteStudio(){
		while (isReadingCommonSpriteStudio) {
			yield return null;
		}
	}

	private IEnumerator WaitReadCommonParticle(){
		while (isReadingCommonParticle) {
			yield return null;
		}
	}

	/// <summary>
	/// Auto IDs are treated as particle effects. Returns null when nothing needs waiting for: the
	/// bundle is already loaded, not needed, or the ID is invalid.
	/// </summary>
	protected override Coroutine ReadCommonAssetBandle( int nID ){
		bool isSpriteStudio;
		if (isAutoID (nID)) {
			isSpriteStudio = false;
		} else {
			bool isNeedCommonAsset;
			nID = GetEffectID (nID, out isSpriteStudio, out isNeedCommonAsset);
			if (!isNeedCommonAsset || nID < 0) {
				return null;
			}
		}

		if (isSpriteStudio) {
			if( assetBundleCommonSpriteStudio == null ){
				// Another coroutine is already reading it, so this caller only waits for that
				// read.
				if( isReadingCommonSpriteStudio ) return StartCoroutine ( WaitReadCommonSpriteStudio() );
				return StartCoroutine(ReadCommonAssetBundleInside( isSpriteStudio ));
			}
		} else {
			if( assetBundleCommonParticle == null ){
				if( isReadingCommonParticle ) return StartCoroutine ( WaitReadCommonParticle() );
				return StartCoroutine(ReadCommonAssetBundleInside( isSpriteStudio ));
			}
		}
		return null;
	}

	protected override string GetResourceName( int nID ){
		bool isSpriteStudio;
		bool isNeedCommonAsset;
		nID = GetEffectID (nID, out isSpriteStudio, out isNeedCommonAsset);
		// An ID outside the effect table gives an empty name.
		if (nID < 0)
			return string.Empty;

		if (isSpriteStudio) {
			return string.Format ("effect/ss/ss_eff_battle_eff_s_{0:D4}_control", nID);
		}
		return string.Format ("effect/pt/eff_p_{0:D4}", nID);
	}

	private int nOffsetDebugShuriken = 1000000;
	private int nOffsetDebugSpriteStudio = 2000000;
	private int GetEffectID(int nID, out bool isSpriteStudio, out bool isNeedCommonAsset){
		isSpriteStudio		= false;
		isNeedCommonAsset	= true;


		// Offsets are checked from the largest down, e.g. 2000005 is SpriteStudio effect 5,
		// 1000005 is particle effect 5, and smaller IDs are table indexes.
		if (nID >= nOffsetDebugSpriteStudio) {
			isSpriteStudio		= true;
			nID					= nID - nOffsetDebugSpriteStudio;
		}
		else if (nID >= nOffsetDebugShuriken) {
			isSpriteStudio		= false;
			nID					= nID - nOffsetDebugShuriken;
		}else{
			if (nID < 0 || nID >= ConstData.Instance.effectResource.Length) {
				return -1;
			}
			ConstEffectResource constResource = ConstData.Instance.effectResource[nID];
			// A null table entry keeps the index itself as the particle effect number.
			if (constResource != null) {
				isSpriteStudio		= constResource.isSpriteStudio;
				nID					= constResource.nEffectID;
				// SpriteStudio effects numbered above 100 skip the common bundle.
				if( isSpriteStudio && nID > 100 )
					isNeedCommonAsset = false;
			}
		}

		return nID;
	}

	/// <summary>
	/// Returns Get for the first table index from 1 up whose kind and effect number match, e.g.
	/// particle 12; with no match, or nID of zero or less, it falls back to an auto ID for the
	/// name, e.g. "eff_p_0012".
	/// </summary>
	public ResourceReadAsync GetFromDirectID( int nID, bool isSpriteStudio ){
		if (nID > 0) {
			for (int i = 1; i < ConstData.Instance.effectResource.Length; i++) {
				ConstEffectResource constResource = ConstData.Instance.effectResource[i];
				if (constResource != null && constResource.isSpriteStudio == isSpriteStudio && constResource.nEffectID == nID) {
					return Get (i);
				}
			}
		}

		if (isSpriteStudio)
			return Get (string.Format ("ss_eff_battle_eff_s_{0:D4}_control", nID));
		return Get (string.Format ("eff_p_{0:D4}", nID));
	}

	/// <summary>
	/// Returns null until the SpriteStudio common bundle has loaded.
	/// </summary>
	public Material LoadMaterial( string name ){
		if (assetBundleCommonSpriteStudio == null)
			return null;
		if (name == string.Empty)
			return null;

		return assetBundleCommonSpriteStudio.LoadAsset (name, typeof(Material)) as Material;
	}
}
