/*
 * Loads guide icon sprites from the dungeon still images, storing the cleared state in the last
 * digit of the ID.
 */
using UnityEngine;

public class GuideIconReader : SpriteImageReader {
	public GuideIconReader()
	{
		assetBandleType = AssetBandleType.Single;
	}

    public static GuideIconReader Instance { get; private set; }
	
	protected override void OnAwake() {
		base.OnAwake();
		Instance = this;
	}

	public GuideIconReader.ResourceReadAsync Get(int nID, bool isCleard)
	{
		// Example: Get(5, true) gives ID 51, which maps to
		// "dungeonstill/background_broken_005_01"; not cleared gives "_02".
		return Get(nID * 10 + ((!isCleard) ? 2 : 1));
	}

	protected override string GetResourceName(int nID) {
		return string.Format("dungeonstill/background_broken_{0:D3}_{1:D2}", nID / 10, nID % 10);
	}

}
