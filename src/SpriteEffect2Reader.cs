///////////////////////////////////////////////////////////////////////////////////////////////////
// SpriteEffect2アクセス
///////////////////////////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using System;

public class SpriteEffect2Reader : ResourceManager<GameObject,GameObject>
{
	public static SpriteEffect2Reader Instance{ get; private set; }

	public SpriteEffect2Reader()
	{
		this.assetBandleType = AssetBandleType.Single;
	}
	
	protected override void OnAwake()
	{
		base.OnAwake();
		Instance = this;

		return;
	}

	/// <summary>
	/// Only objects loaded from an asset bundle are destroyed; the release always reports true.
	/// </summary>
	protected override bool ReleaseRequest( int nID, GameObject resource, bool isAssetBundle )
	{
		if( isAssetBundle )
		{
			Destroy(resource);
		}
		return true;
	}
	
	public ResourceReadAsync Get( string szName )
	{
		// The name is lower-cased before registering, so names differing only in case register as
		// the same string.
		return Get( RegistAutoID(szName.ToLower()) );
	}

#region PRIVATE_METHOD
	/// <summary>
	/// Named resources load from effectss/ by their name; numeric IDs use the pattern below, e.g. 7
	/// gives ss_ui_common_enact_07_control.
	/// </summary>
	protected override string GetResourceNameS(string szID)
	{
		return "effectss/"+szID;
	}
	protected override string GetResourceName(int nID)
	{
		return String.Format( "effectss/ss_ui_common_enact_{0:D2}_control", nID );
	}
#endregion PRIVATE_METHOD
}
