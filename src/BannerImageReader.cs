/*
 * Loads event banner sprites in small and large variants that share one ID space, with large IDs
 * shifted up by 10000. GetResourceName and GetSpriteRect both undo that shift to pick the file
 * prefix and the crop rectangle.
 */
using UnityEngine;

public class BannerImageReader : SpriteImageReader {
	public BannerImageReader()
	{
		assetBandleType = AssetBandleType.Single;
	}

    public static BannerImageReader Instance { get; private set; }
	
	protected override void OnAwake() {
		base.OnAwake();
		Instance = this;
	}

	protected override bool ReleaseRequest(int nID, Sprite resource, bool isAssetBundle) {
		if (resource != null && resource.texture != null) {
			if (isAssetBundle) {
				Destroy(resource);
			}
		}
		return true;
	}

	public BannerImageReader.ResourceReadAsync Get(int nID, bool isLarge)
	{
		int offset = 0;
		// Example: Get(12, true) requests ID 10012, which GetResourceName maps to
		// "banner/ui_banner_event_m_0012".
		if(isLarge) { offset += nOffsetLargeImage; }
		nID += offset;
		return Get(nID);
	}

	const int nOffsetLargeImage = 10000;

	protected override string GetResourceName(int nID) {
		if(nID >= nOffsetLargeImage) {
			nID -= nOffsetLargeImage;
			return "banner/ui_banner_event_m_" + nID.ToString().PadLeft( 4, '0' ); 	
		}
		return "banner/ui_banner_event_s_" + nID.ToString().PadLeft( 4, '0' );
	}

	protected override Rect GetSpriteRect(Texture2D tex, int nID)
	{
		if(nID >= nOffsetLargeImage) {
			// Large banners crop 640x300 starting at y 10; small ones crop 512x112 starting at y
			// 8.
			return new Rect(0, 10, 640, 300);
		}
		return new Rect(0, 8, 512, 112);
	}
}
