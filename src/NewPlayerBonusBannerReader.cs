/*
 * Loads new-player bonus banner sprites by a four-digit zero-padded ID with a centred pivot; ID 7
 * maps to "banner/stl_bgnpack_0007".
 */
using UnityEngine;

public class NewPlayerBonusBannerReader : SpriteImageReader {
	public NewPlayerBonusBannerReader()
	{
		assetBandleType = AssetBandleType.Single;
	}
	public static NewPlayerBonusBannerReader Instance { get; private set; }

	protected override void OnAwake() {
		base.OnAwake();
		Instance = this;
	}

	protected override string GetResourceName(int nID) {
		return string.Format("banner/stl_bgnpack_{0:D4}", nID); 
	}
	protected override Vector2 GetPivot(int nID) {
		return new Vector2(0.5f, 0.5f);
	}
}
