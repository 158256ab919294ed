///////////////////////////////////////////////////////////////////////////////////////////////////
// BattleSearch画像アクセス
///////////////////////////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class SearchImageReader : ResourceManager<Texture2D,Sprite>
{
	public static SearchImageReader Instance { get; private set; }

	/// <summary>
	/// Size and event flags are folded into the ID as offsets, large adding 10000 and event adding
	/// 100000, so a base ID must stay below 10000 for GetResourceName to decode it correctly.
	/// </summary>
	const int nOffsetLargeImage		= 10000;
	const int nOffsetEventImage		= 100000;

	public SearchImageReader()
	{
		this.assetBandleType = AssetBandleType.Single;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		Instance = this;
	}

	protected override bool ReleaseRequest( int nID, Sprite resource, bool isAssetBundle )
	{
		// Sprites are destroyed only when they came from an asset bundle, and the release reports
		// success in every case.
		if( resource != null && resource.texture != null )
		{
			if( isAssetBundle )
			{
				Destroy(resource);
			}
		}
		return true;
	}

	public ResourceReadAsync Get( int nID, bool isEvent, bool isLarge )
	{
		// For example, ID 42 with isEvent and isLarge becomes 110042, which GetResourceName maps
		// to ui_banner_event_m_0042.
		int offset = 0;
		if( isLarge ) offset += nOffsetLargeImage;
		if( isEvent ) offset += nOffsetEventImage;
		nID += offset;
		return Get( nID );
	}

	protected override string GetResourceName(int nID)
	{
		// The larger event offset is tested and removed first, so what remains can then be tested
		// against the large offset.
		if( nID >= nOffsetEventImage )
		{
			nID -= nOffsetEventImage;
			if( nID >= nOffsetLargeImage )
			{
				nID -= nOffsetLargeImage;
				return "searchbanner/ui_banner_event_m_"+nID.ToString().PadLeft(4,'0');
			}
			return "searchbanner/ui_banner_event_s_"+nID.ToString().PadLeft(4,'0');
		}
		if( nID >= nOffsetLargeImage )
		{
			nID -= nOffsetLargeImage;
			return "searchbanner/ui_banner_area_m_"+nID.ToString().PadLeft(4,'0');
		}
		return "searchbanner/ui_banner_area_s_"+nID.ToString().PadLeft(4,'0');
	}
	
	protected Vector2 GetPivot( int nID )
	{
 		return new Vector2 (0.5f, 0.5f);
	}	

	protected override IEnumerator CreateResource(Texture2D tex, int nID, CreateResourceResult result, bool isAssetBundle)
	{
		if (tex != null) {
			// The sprite covers the whole texture with a centre pivot; a null texture leaves
			// result.resource unset.
			result.resource = Sprite.Create(tex, new Rect(0f, 0f ,(float)tex.width, (float)tex.height), this.GetPivot(nID));
		}
		result.isAssetBundle = isAssetBundle;
		yield break;
	}
}
