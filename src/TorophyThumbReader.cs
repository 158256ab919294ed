///////////////////////////////////////////////////////////////////////////////////////////////////
// トロフィー画像アクセス
///////////////////////////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using System;


public class TorophyThumbReader : PackImageReader
{
	public static TorophyThumbReader Instance{ get; private set; }

	public TorophyThumbReader()
	{
		this.assetBandleType = AssetBandleType.Single;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		Instance = this;

		return;
	}

	protected override string GetResourceName(int nID)
	{
		// The ID is padded to four digits, e.g. 12 gives torophythumb/stl_news_background_s_0012.
		return String.Format( "torophythumb/stl_news_background_s_{0:D4}", nID );
	}

	protected override Vector2 GetPivot(int nID)
	{
		// Every thumbnail is pivoted at its centre, whatever the ID.
		return new Vector2(0.5f, 0.5f);
	}	

}
