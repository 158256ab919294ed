/*
 * Represents one square map tile, 20.48 units on each side. It tests and clamps a map position so
 * the tile covers the whole screen, and loads the tile's sprite either synchronously from a cached
 * asset bundle or through MapReader in a coroutine. isAsyncGet records which path supplied the
 * sprite, so Release unloads the texture only for the synchronous path.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MapSwitcherParts : MonoBehaviour
{
	public int mapID;
	private Sprite sprite;
	const float fWx = 20.48f;
	const float fWy = 20.48f;
	bool isAsyncGet = false;

	public Rect GetRect()
	{
		Vector3 vPos	= transform.localPosition;
		Rect rect		= new Rect(vPos.x - fWx * 0.5f, vPos.y - fWy * 0.5f, fWx, fWy);
		return rect;
	}
	/// <summary>
	/// Gives the tile's rectangle in screen units when its parent sits at pos with the given scale,
	/// centred on the tile's scaled local position.
	/// </summary>
	private Rect GetRect(Vector3 pos, float scale)
	{
		Rect rect		= new Rect(pos.x - fWx * scale * 0.5f + transform.localPosition.x * scale, pos.y - fWy * scale * 0.5f + transform.localPosition.y * scale, fWx * scale, fWy * scale);
		return rect;
	}
	public bool IsInScreen(Vector3 pos, float scale)
	{
		Rect rect = GetRect(pos, scale);
		// True only when the tile reaches past all four screen edges; screen size times 0.01 gives
		// world units, so a 1280-wide screen spans -6.4 to 6.4.
		if (rect.min.x < -(CameraMain.Instance.wxScreen * 0.01f) * 0.5f &&
			rect.min.y < -(CameraMain.Instance.wyScreen * 0.01f) * 0.5f && 
			rect.max.x > (CameraMain.Instance.wxScreen * 0.01f) * 0.5f &&
			rect.max.y > (CameraMain.Instance.wyScreen * 0.01f) * 0.5f)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Shifts pos so the tile covers each screen edge it falls short of. Example at scale 1, with
	/// the tile at local x 0 on a 1280-wide screen: a left edge inside the screen moves pos.x to
	/// -6.4 + 10.24 = 3.84, which puts the edge at -6.4. Checks run left, bottom, right, top, so
	/// for a tile smaller than the screen the right and top shifts win.
	/// </summary>
	public void Correct(ref Vector3 pos, float scale)
	{
		Rect rect = GetRect(pos, scale);
		if (rect.min.x > -(CameraMain.Instance.wxScreen * 0.01f) * 0.5f)
		{
			pos.x = -(CameraMain.Instance.wxScreen * 0.01f) * 0.5f + fWx * scale * 0.5f - transform.localPosition.x * scale;
			rect = GetRect(pos, scale);
		}
		if (rect.min.y > -(CameraMain.Instance.wyScreen * 0.01f) * 0.5f)
		{
			pos.y = -(CameraMain.Instance.wyScreen * 0.01f) * 0.5f + fWy * scale * 0.5f - transform.localPosition.y * scale;
			rect = GetRect(pos, scale);
		}
		if (rect.max.x < (CameraMain.Instance.wxScreen * 0.01f) * 0.5f)
		{
			pos.x = (CameraMain.Instance.wxScreen * 0.01f) * 0.5f - fWx * scale * 0.5f - transform.localPosition.x * scale;
			rect = GetRect(pos, scale);
		}
		if (rect.max.y < (CameraMain.Instance.wyScreen * 0.01f) * 0.5f)
		{
			pos.y = (CameraMain.Instance.wyScreen * 0.01f) * 0.5f - fWy * scale * 0.5f - transform.localPosition.y * scale;
			rect = GetRect(pos, scale);
		}
	}

	/// <summary>
	/// With caching on, the texture is read synchronously from the cached bundle file or, for map 0
	/// only, from Resources, and null is returned. Otherwise the async read runs on GameController
	/// and its Coroutine is returned for the caller to wait on.
	/// </summary>
	public Coroutine Read()
	{
		isAsyncGet = false;
		if (CachedData.isEnableCache() == true)
		{
			Texture2D texture = null;
			string filename = string.Format("Map/ui_map_big_area_{0:D2}", mapID);
			if (CachedData.IsExistCache(filename) == true)
			{
				byte[] data = null;
				string path = CachedData.GetCachePath(filename);
				System.IO.FileStream fStream = System.IO.File.Open(path, System.IO.FileMode.Open);
				data = new byte[fStream.Length];
				fStream.Read(data, 0, (int)fStream.Length);
				fStream.Close();
				// The bundle's first asset is taken as the texture, and Unload(false) frees the
				// bundle while keeping that loaded texture.
				AssetBundle assetBundle = AssetBundle.LoadFromMemory(data);
				if (assetBundle != null)
				{
					texture = null;
					string[] assets = assetBundle.GetAllAssetNames();
					if (assets.Length > 0)
					{
						texture = assetBundle.LoadAsset(assets[0], typeof(Texture2D)) as Texture2D;
					}
					assetBundle.Unload(false);
				}
			}
			else if (mapID == 0)
			{
				UnityEngine.Object obj = Resources.Load(MapReader.Instance.GetLocalResourceName(filename));
				texture = obj as Texture2D;
			}
			if (texture != null)
			{
				SetTexture(texture);
			}
			return null;
		}
		return GameController.Instance.StartCoroutine(ReadAsync());
	}
	private IEnumerator ReadAsync()
	{
		// MapReader is asked for mapID plus one, while the cache filename uses mapID itself.
		ResourceManager<Texture2D, Sprite>.ResourceReadAsync process = MapReader.Instance.Get(mapID + 1);
		while (process.isFinish == false)
		{
			yield return null;
		}
		sprite = process.resource;
		if (sprite != null)
		{
			gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
			gameObject.SetActive(true);
			isAsyncGet = true;
		}
	}
	/// <summary>
	/// An existing sprite is kept, so a second texture does not replace it until Release clears the
	/// sprite.
	/// </summary>
	private void SetTexture(Texture2D texture)
	{
		if (texture != null)
		{
			if (sprite == null)
			{
				sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			if (sprite != null)
			{
				gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
				gameObject.SetActive(true);
			}
		}
	}
	/// <summary>
	/// Clears the renderer and hides the tile; the texture is unloaded only when it came from the
	/// synchronous path.
	/// </summary>
	public void Release()
	{
		gameObject.GetComponent<SpriteRenderer>().sprite = null;
		if (sprite != null)
		{
			if (isAsyncGet == false)
			{
				Resources.UnloadAsset(sprite.texture);
			}
			sprite = null;
		}
		gameObject.SetActive(false);
	}
	public void SetColor(Color color)
	{
		gameObject.GetComponent<SpriteRenderer>().color = color;
	}
}
