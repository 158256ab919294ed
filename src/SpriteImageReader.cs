/*
 * SpriteImageReader turns loaded Texture2D assets into Sprites for ResourceManager, letting
 * subclasses set the pivot, the crop rectangle and the width that rectangle was authored against.
 * The other classes only map IDs to resource paths, some packing variants into offset ranges;
 * three derive from PackImageReader and one from SpriteImageReader. Each uses single asset-bundle
 * mode and publishes itself as Instance in OnAwake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class SpriteImageReader : ResourceManager<Texture2D, Sprite>
{
	protected SpriteImageReader() { }

	protected virtual Vector2 GetPivot(int nID) {
		return new Vector2(0.5f, 0.5f);
	}

	/// <summary>
	/// The width that rect coordinates refer to; the default is the texture's own width, so no
	/// scaling happens.
	/// </summary>
	protected virtual int GetOriginalTextureWX(Texture2D tex, int nID){
		return tex.width;
	}

	/// <summary>
	/// The default rect is given in authored coordinates: an authored width of 1024 with a 512-wide
	/// texture gives a scale of 2 and a rect 1024 wide.
	/// </summary>
	protected virtual Rect GetSpriteRect(Texture2D tex, int nID){
		int oldTexWX = GetOriginalTextureWX(tex, nID);
		float scale = (float)oldTexWX / (float)tex.width;
		return new Rect(0.0f, 0.0f, tex.width * scale, tex.height * scale);
	}

	protected override IEnumerator CreateResource(Texture2D tex, int nID, CreateResourceResult result, bool isAssetBundle) {
		if (tex != null) {
			Rect rect = GetSpriteRect(tex, nID);
			int oldTexWX = GetOriginalTextureWX(tex, nID);
			// Example: authored width 1024 and texture width 512 give a scale of 0.5, so the rect
			// is halved and pixels-per-unit becomes 50, keeping the world size unchanged.
			float scale = (float)tex.width / (float)oldTexWX;
			if(oldTexWX != tex.width){
				rect = new Rect(
					rect.xMin * scale, rect.yMin * scale,
					rect.width * scale, rect.height * scale);
			}

			result.resource = Sprite.Create(
				tex,
				rect,
				GetPivot(nID),
				(100.0f * scale));
		}
		// isAssetBundle is recorded even when tex is null, in which case no sprite is set.
		result.isAssetBundle = isAssetBundle;
		yield break;
	}

	protected override bool ReleaseRequest(int nID, Sprite resource, bool isAssetBundle) {
		if (resource != null && resource.texture != null) {
			// Only sprites created from asset bundles are destroyed here.
			if (isAssetBundle) {
				Destroy(resource);
			}
		}
		return true;
	}
}

public class CollaboMissionReader : PackImageReader
{
	public CollaboMissionReader()
	{
		assetBandleType = AssetBandleType.Single;
	}

    public static CollaboMissionReader Instance { get; private set; }
	
	protected override void OnAwake() {
		base.OnAwake();
		Instance = this;
	}

	/// <summary>
	/// ID ranges: 0–9999 are medium banners, 10000–19999 small banners, and 20000 and up stills;
	/// 10005 maps to "collabomission/ui_banner_collabomission_s_0005".
	/// </summary>
	public const int OFFSET_BANNER_M = 0;
	public const int OFFSET_BANNER_S = 10000;
	public const int OFFSET_STL_M = 20000;

	protected override string GetResourceName(int nID) {
		if (nID >= OFFSET_STL_M) {
			return "collabomission/stl_collabomission_m_" + (nID - OFFSET_STL_M).ToString().PadLeft(4, '0');	
		}
		else if (nID >= OFFSET_BANNER_S) {
			return "collabomission/ui_banner_collabomission_s_" + (nID - OFFSET_BANNER_S).ToString().PadLeft(4, '0');
		}
		return "collabomission/ui_banner_collabomission_m_" + nID.ToString().PadLeft(4, '0'); 
	}
	protected override Vector2 GetPivot(int nID) {
		return new Vector2(0.5f, 0.5f);
	}
}

public class DungeonMapReader : PackImageReader
{
	public DungeonMapReader()
	{
		assetBandleType = AssetBandleType.Single;
	}

    public static DungeonMapReader Instance { get; private set; }
	
	protected override void OnAwake() {
		base.OnAwake();
		Instance = this;
	}

	protected override string GetResourceName(int nID) {
		return string.Format("dungeonmap/ui_main_dungeon_map_{0:D3}", nID); 
	}
	protected override Vector2 GetPivot(int nID) {
		return new Vector2(0.5f, 0.5f);
	}
}

public class DungeonStillReader : SpriteImageReader
{
	public DungeonStillReader()
	{
		assetBandleType = AssetBandleType.Single;
	}

    public static DungeonStillReader Instance { get; private set; }
	
	protected override void OnAwake() {
		base.OnAwake();
		Instance = this;
	}

	public DungeonStillReader.ResourceReadAsync Get(int nID, bool isCleard)
	{
		// The cleared flag is encoded in the same way as in GuideIconReader: a last digit of 1
		// means cleared, 2 means not cleared.
		return Get(nID * 10 + ((!isCleard) ? 2 : 1));
	}

	protected override string GetResourceName(int nID) {
		return string.Format("dungeonstill/background_broken_{0:D3}_{1:D2}", nID / 10, nID % 10); 
	}
	protected override Vector2 GetPivot(int nID) {
		return new Vector2(0.5f, 0.5f);
	}
}


public class ExcursionReader : PackImageReader
{
	public const int OFFSET_STL_M = 20000;
	public const int OFFSET_STL_S = 30000;
	public const int OFFSET_BANNER_M = 0;
	public const int OFFSET_BANNER_S = 10000;

	public ExcursionReader()
	{
		assetBandleType = ResourceManager<Texture2D, Sprite>.AssetBandleType.Single;
	}

    public static ExcursionReader Instance { get; private set; }
	
	protected override void OnAwake()
	{
		base.OnAwake();
		Instance = this;
	}

	protected override string GetResourceName(int nID) 
	{ 
		if (nID >= OFFSET_STL_S){ 
			// Example: 30123 gives "excursion/stl_excursion_s_012_3"; because both offsets are
			// multiples of 10, subtracting OFFSET_STL_M still leaves nID's last digit.
			return "excursion/stl_excursion_s_" + ((nID - OFFSET_STL_S) / 10).ToString().PadLeft(3, '0') + "_" + ((nID - OFFSET_STL_M) % 10).ToString().PadLeft(1, '0');
		}else if (nID >= OFFSET_STL_M){ 
			return "excursion/stl_excursion_m_" + (nID - OFFSET_STL_M).ToString().PadLeft(3, '0');
		}else if (nID >= OFFSET_BANNER_S){
			return "excursion/ui_banner_excursion_s_" + (nID - OFFSET_BANNER_S).ToString().PadLeft(3, '0');
		}else{
			return "excursion/ui_banner_excursion_m_" + nID.ToString().PadLeft(3, '0');
		}
	}
	protected override Vector2 GetPivot(int nID) {
		return new Vector2(0.5f, 0.5f);
	}
}
