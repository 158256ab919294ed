/*
 * Resolves map image names for PackImageReader: ID 9999 is the full map, and every other ID is an
 * area map numbered one lower.
 */
using UnityEngine;

public class MapReader : PackImageReader {
	public const int LargeMapID = 9999;
	public MapReader()
	{
		assetBandleType = AssetBandleType.Single;
	}

    public static MapReader Instance { get; private set; }
	
	protected override void OnAwake() {
		base.OnAwake();
		Instance = this;
	}

	protected override string GetResourceName(int nID) {
		if(nID == LargeMapID){
			return string.Format("map/ui_map_big"); 	// 大きい画像
		}else{
			// Example: ID 3 maps to "map/ui_map_big_area_02".
			return string.Format("map/ui_map_big_area_{0:D2}", (nID - 1));
		}
	}
	protected override Vector2 GetPivot(int nID) {
		return new Vector2(0.5f, 0.5f);
	}
}
