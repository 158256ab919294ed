///////////////////////////////////////////////////////////////////////////////////////////////////
// スクリプト画像アクセス
///////////////////////////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using System;


public class ScriptImageReader : SpriteImageReader
{
	public static ScriptImageReader Instance{ get; private set; }

	public ScriptImageReader()
	{
		this.assetBandleType = AssetBandleType.Single;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		Instance = this;

		return;
	}
	
#region PRIVATE_METHOD
#pragma warning disable 0219
	private enum ImageType : int
	{
		BackGround = 0,
		TitleText = 1,
		Others = 2,
		TutorialStill = 3,
	}
	
		
	/// <summary>
	/// IDs fall into bands of one million: 3,000,000 and up is a tutorial still, then 2,000,000
	/// others, 1,000,000 title text, and anything lower a background. nConvID is the ID minus its
	/// band base, e.g. 2000015 gives Others with 15. Checking from the highest band down puts each
	/// ID in exactly one band.
	/// </summary>
	private ImageType GetImageType(int nID, out int nConvID)
	{
		nConvID = nID;
		
		if (nID >= 3000000)
		{
			nConvID -= 3000000;
			return ImageType.TutorialStill;
		}
		if (nID >= 2000000)
		{
			nConvID -= 2000000;
			return ImageType.Others;
		}
		if (nID >= 1000000)
		{
			nConvID -= 1000000;
			return ImageType.TitleText;
		}
		
		return ImageType.BackGround;
	}
	
	protected override string GetResourceName(int nID)
	{
		int nConvID;
		ImageType eType = GetImageType(nID, out nConvID);
		
		switch( eType )
		{
		case ImageType.TutorialStill:
			{
				// For example, 3000203 gives nConvID 203, so nNo is 3 and nPos is 2, naming
				// ui_common_tutorial_still_2-3.
				int nNo  = nConvID%100;
				int nPos = nConvID/100;
				return String.Format( "scriptimage/ui_common_tutorial_still_{0}-{1}", nPos, nNo );
			}
		
		case ImageType.Others:
			return String.Format( "scriptimage/otherimage_{0:D3}", nConvID );
		
		case ImageType.TitleText:
			{
				// Here the last digit comes first in the name: nConvID 1234 gives nNo 4 and nPos
				// 123, naming ui_common_text_title_04_123.
				int nNo  = nConvID%10;
				int nPos = nConvID/10;
				return String.Format( "scriptimage/ui_common_text_title_{0:D2}_{1:D3}", nNo, nPos );
			}
		
		case ImageType.BackGround:
		default:
			{
				int nNo  = nConvID%100;
				int nPos = nConvID/100;
				// Zero in the lower two digits selects the name without a suffix: nConvID 500
				// gives background_event_005, while 512 gives background_event_005_12.
				if( nNo == 0 ) {
					return String.Format( "scriptimage/background_event_{0:D3}", nPos );
				} else {
					return String.Format( "scriptimage/background_event_{0:D3}_{1:D2}", nPos, nNo );
				}
			}
		}
	}

	protected override int GetOriginalTextureWX(Texture2D tex, int nID)
	{
		int nConvID;
		ImageType eType = GetImageType(nID, out nConvID);
		
		switch( eType )
		{
		case ImageType.BackGround:
			// Backgrounds report a fixed original width of 640; every other type uses the base
			// class result.
			return 640;
		
		case ImageType.Others:
		case ImageType.TitleText:
		case ImageType.TutorialStill:
		default:
			return base.GetOriginalTextureWX(tex, nID);
		}
	}

	protected override Vector2 GetPivot(int nID)
	{
		return new Vector2(0.5f, 0.5f);
	}	
#pragma warning restore 0219
#endregion PRIVATE_METHOD
}
