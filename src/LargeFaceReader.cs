/*
 * Loads large face images stored as a grid of tile textures plus a CSV descriptor in a single
 * asset bundle. ReadAssetBandle_Single reads the tile size and the full width and height from the
 * descriptor, computes the tile counts, and loads each tile into a row-major array.
 * PreReadResource supplies nothing locally, and ReleaseRequest unloads every tile.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Tiles are indexed x + y * nDivWX; nWidth and nHeight give the full image size in pixels, and
/// nDivSize is the tile edge length.
/// </summary>
public class LargeFaceResourceData {
	public Texture2D[] texture;
	public int nWidth;
	public int nHeight;
	public int nDivWX;
	public int nDivWY;
	public int nDivSize;
}

public class LargeFaceReader : ResourceManager<LargeFaceResourceData, LargeFaceResourceData> {
	public LargeFaceReader()
	{
		assetBandleType = AssetBandleType.Single;
	}

    public static LargeFaceReader Instance { get; private set; }
	
	protected override void OnAwake() {
		base.OnAwake();
		Instance = this;
	}

	protected override bool ReleaseRequest(int nID, LargeFaceResourceData resource, bool isAssetBundle) {
		if (resource != null && resource.texture != null) {
			foreach (Texture2D tex in resource.texture) {
				Resources.UnloadAsset(tex);
			}
			resource.texture = null;
		}
		return true;
	}

	protected override IEnumerator PreReadResource(PreReadResourceData data) {
		yield break;
	}

	protected override IEnumerator ReadAssetBandle_Single(int nID, AssetBundle bundle, ReadResourceResult result) {
		result.resource = new LargeFaceResourceData();
		AssetBundleRequest requestT = bundle.LoadAssetAsync(string.Format("stl_general_l_{0:D4}_s", nID), typeof(TextAsset));
		while (!requestT.isDone) yield return null;
		TextAsset t = requestT.asset as TextAsset;
		string[] p = null;
		// A missing descriptor leaves the result null.
		if (t == null) {
			result.resource = null;
			yield break;
		}

		p = t.text.SplitCsv(',');
		// With fewer than three fields, the resource is kept but has no textures.
		if (p != null && p.Length >= 3) {
			int nDivSize = int.Parse(p[0]);
			int nWX = int.Parse(p[1]);
			int nWY = int.Parse(p[2]);
			// Ceiling division: a tile size of 256 and a width of 600 give 3 columns.
			int nDivX = (nWX + nDivSize - 1) / nDivSize;
			int nDivY = (nWY + nDivSize - 1) / nDivSize;
			result.resource.nDivSize = nDivSize;
			result.resource.nWidth = nWX;
			result.resource.nHeight = nWY;
			result.resource.nDivWX = nDivX;
			result.resource.nDivWY = nDivY;
			result.resource.texture = new Texture2D[nDivX * nDivY];
			int x;
			for (int y = 0; y < nDivY; y++) {
				for (x = 0; x < nDivX; x++) {
					// Tile names put the row before the column: ID 12, row 1, column 2 gives
					// "stl_general_l_0012-1_2".
					AssetBundleRequest request = bundle.LoadAssetAsync(string.Format("stl_general_l_{0:D4}-{1}_{2}", nID, y, x), typeof(Texture2D));
					while (!request.isDone) yield return null;
					result.resource.texture[x + y * nDivX] = request.asset as Texture2D;
				}
			}
		}
	}

	protected override string GetResourceName(int nID) {
		return string.Format("largeface/stl_general_l_{0:D4}", nID);
	}

	
}
