/*
 * Builds the dungeon entry points on the map from the dungeon category table and rebuilds them
 * when the world type changes or a special dungeon update is flagged. CreateMapPoint adds a child
 * per displayable category. Plain points are built at once, while the two effect types are
 * finished by coroutines once their effect prefab loads. Each builder also asks the marker root
 * for a new, last-played, other-world or forced-event marker. GetDungeon finds the nearest visible
 * point to a map position.
 */
using System;
using System.Collections;
using UnityEngine;

public class MapDungeonPointRoot : MonoBehaviour
{
	private void Awake()
	{
		this.CreateMapPoint();
	}

	private void Update()
	{
		// The flag is cleared after the rebuild so it triggers only once.
		if (GameWorkData.Instance.specialRule.isUpdateSpecialDungeon)
		{
			this.DestroyMapPoint();
			this.CreateMapPoint();
			GameWorkData.Instance.specialRule.isUpdateSpecialDungeon = false;
		}
		// CreateMapPoint records the world type, so this rebuild runs once per change.
		if (this.eWorldType != ClientUserData.Instance.eWorldType_NoOverride)
		{
			this.DestroyMapPoint();
			this.CreateMapPoint();
		}
	}

	/// <summary>
	/// Unity's Destroy is deferred, so deleting while iterating the children works; removed objects
	/// still exist until the end of the frame.
	/// </summary>
	private void DestroyMapPoint()
	{
		foreach (object child in base.transform)
		{
			Transform pointTransform = (Transform)child;
			MapDungeonPoint point = pointTransform.GetComponent<MapDungeonPoint>();
			if (point != null)
			{
				UnityEngine.Object.Destroy(point.gameObject);
			}
		}
		foreach (object newChild in this.newPointRoot.transform)
		{
			Transform newTransform = (Transform)newChild;
			MapDungeonNewPoint newPoint = newTransform.GetComponent<MapDungeonNewPoint>();
			if (newPoint != null)
			{
				UnityEngine.Object.Destroy(newPoint.gameObject);
			}
		}
	}

	private void CreateMapPoint()
	{
		int index = ConstData.Instance.dungeonCategory.Length;
		// Walks the table from the last entry to the first, skipping null, invalid or hidden
		// categories.
		while (index-- > 0)
		{
			ConstDungeonCategory constDungeonCategory = ConstData.Instance.dungeonCategory[index];
			if (constDungeonCategory != null && constDungeonCategory.isValid() && constDungeonCategory.IsDisplay(WorldType.Auto) && constDungeonCategory.IsDispOnMap(ClientUserData.Instance.nMapIndex))
			{
				GameObject objPos = base.gameObject.CreateChildObject(string.Format("DungeonPos_{0}", constDungeonCategory.id));
				// Table coordinates are shifted by posOffset and scaled by 0.01: nPosX 350 with
				// offset 100 gives x = 2.5.
				objPos.transform.localPosition = new Vector3((float)((double)((float)constDungeonCategory.nPosX) - (double)this.posOffset.x) * 0.01f, (float)((double)((float)constDungeonCategory.nPosY) - (double)this.posOffset.y) * 0.01f, 0f);
				switch (constDungeonCategory.ePointType)
				{
				case ConstDungeonCategory.PointType.Normal:
					this.CreateNormalPoint(objPos, constDungeonCategory);
					break;
				case ConstDungeonCategory.PointType.SwitchExtra:
					// Effect points finish in a coroutine, so they appear some frames after this
					// call returns.
					base.StartCoroutine(this.CreateSwitchExtraPoint(objPos, constDungeonCategory));
					break;
				case ConstDungeonCategory.PointType.ForceEvent:
					base.StartCoroutine(this.CreateForceEventPoint(objPos, constDungeonCategory));
					break;
				}
			}
		}
		this.eWorldType = ClientUserData.Instance.eWorldType_NoOverride;
		// The map is white in the Normal world and tinted in any other.
		GameController.Instance.SetMapColor((this.eWorldType != WorldType.Normal) ? new Color(0.6901961f, 0.2f, 1f, 1f) : Color.white);
	}

	private void CreateNormalPoint(GameObject obj, ConstDungeonCategory category)
	{
		SpriteRenderer spriteRenderer = obj.AddSpriteRenderer();
		spriteRenderer.sprite = this.spriteVisibleCheck;
		// The sprite is attached fully transparent, so it never shows.
		spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
		MapDungeonPoint_Point mapDungeonPoint_Point = obj.AddComponent<MapDungeonPoint_Point>();
		mapDungeonPoint_Point.rootScript = this;
		mapDungeonPoint_Point.dungeonCategory = category;
		GameObject objNew = obj.CreateChildObject("NewPoint");
		objNew.transform.localPosition = new Vector3(this.newPointOffset.x, this.newPointOffset.y, 0f);
		mapDungeonPoint_Point.objNew = objNew;
		// Only one marker is added, by priority: new, then forced event, then last played.
		if (category.IsNewDungeon(WorldType.Auto))
		{
			this.newPointRoot.AddPoint(mapDungeonPoint_Point, 0);
		}
		else if (category.isForceEvent)
		{
			this.newPointRoot.AddPoint(mapDungeonPoint_Point, 3);
		}
		else if ((ClientUserData.Instance.eWorldType != WorldType.Hell && LocalSettingData.Instance.nLastPlayedDungeon == category.id) || (ClientUserData.Instance.eWorldType == WorldType.Hell && LocalSettingData.Instance.nLastPlayedAnotherDungeon == category.id))
		{
			this.newPointRoot.AddPoint(mapDungeonPoint_Point, 1);
		}
	}

	private IEnumerator CreateSwitchExtraPoint(GameObject obj, ConstDungeonCategory category)
	{
		GameObject prefabEffect = null;
		// Polls the effect loader each frame until the request reports finished.
		for (;;)
		{
			ResourceManager<GameObject, GameObject>.ResourceReadAsync resourceReadAsync = SpriteEffectReader.Instance.Get("eff_ui_high_levelmode");
			if (resourceReadAsync.isFinish)
			{
				prefabEffect = resourceReadAsync.resource;
				break;
			}
			yield return null;
		}
		GameObject objEffect = UnityEngine.Object.Instantiate<GameObject>(prefabEffect);
		objEffect.transform.parent = obj.transform;
		objEffect.transform.localPosition = Vector3.zero;
		objEffect.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
		objEffect.SetLayerChildAll(obj, 0);
		EffectShuriken effectShuriken = objEffect.AddComponent<EffectShuriken>();
		effectShuriken.isLoop = true;
		GameObject objName = obj.CreateChildObject("Name");
		KTUIDrawFont nameScript = objName.AddTextComponect(string.Empty);
		nameScript.eFontType = FontType.Number;
		nameScript.eAlignment = TextAlignment.Center;
		nameScript.eAnchor = TextAnchor.UpperCenter;
		nameScript.fFrameSize = 1f;
		nameScript.cTextColor = new Color(1f, 0.96862745f, 0.6392157f, 1f);
		nameScript.cTextFrameColor = new Color(1f, 0.7058824f, 0f, 1f);
		nameScript.transform.localScale = new Vector3(1f, 1f, 1f);
		nameScript.transform.localPosition = new Vector3(0f, -0.15f, 0f);
		nameScript.Text = category.name;
		MapDungeonPoint_SwitchExtra script = obj.AddComponent<MapDungeonPoint_SwitchExtra>();
		script.rootScript = this;
		script.dungeonCategory = category;
		script.nameScript = nameScript;
		// The marker is "new" when the reversed world is new, otherwise the other-world marker.
		if (WorldType.Auto.Reverse().isNew())
		{
			this.newPointRoot.AddPoint(script, 0);
		}
		else
		{
			this.newPointRoot.AddPoint(script, 2);
		}
		yield break;
	}

	private IEnumerator CreateForceEventPoint(GameObject obj, ConstDungeonCategory category)
	{
		GameObject prefabEffect = null;
		for (;;)
		{
			ResourceManager<GameObject, GameObject>.ResourceReadAsync resourceReadAsync = SpriteEffectReader.Instance.Get("eff_ui_demonicon");
			if (resourceReadAsync.isFinish)
			{
				prefabEffect = resourceReadAsync.resource;
				break;
			}
			yield return null;
		}
		GameObject objEffect = UnityEngine.Object.Instantiate<GameObject>(prefabEffect);
		objEffect.transform.parent = obj.transform;
		objEffect.transform.localPosition = Vector3.zero;
		objEffect.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
		objEffect.SetLayerChildAll(obj, 0);
		EffectShuriken effectShuriken = objEffect.AddComponent<EffectShuriken>();
		effectShuriken.isLoop = true;
		GameObject objName = obj.CreateChildObject("Name");
		KTUIDrawFont nameScript = objName.AddTextComponect(string.Empty);
		nameScript.eFontType = FontType.Number;
		nameScript.eAlignment = TextAlignment.Center;
		nameScript.eAnchor = TextAnchor.UpperCenter;
		nameScript.fFrameSize = 1f;
		nameScript.cTextColor = new Color(1f, 0.96862745f, 0.6392157f, 1f);
		nameScript.cTextFrameColor = new Color(1f, 0.7058824f, 0f, 1f);
		nameScript.transform.localScale = new Vector3(1f, 1f, 1f);
		nameScript.transform.localPosition = new Vector3(0f, -0.15f, 0f);
		nameScript.Text = category.name;
		MapDungeonPoint_ForceEvent script = obj.AddComponent<MapDungeonPoint_ForceEvent>();
		script.rootScript = this;
		script.dungeonCategory = category;
		script.nameScript = nameScript;
		// Unlike normal points, a forced-event point never gets a last-played marker.
		if (category.IsNewDungeon(WorldType.Auto))
		{
			this.newPointRoot.AddPoint(script, 0);
		}
		else if (category.isForceEvent)
		{
			this.newPointRoot.AddPoint(script, 3);
		}
		yield break;
	}

	/// <summary>
	/// Only the point whose category id equals nID is set active; all others are set inactive.
	/// </summary>
	public void SetActiveDungeonID(int nID)
	{
		foreach (object child in base.transform)
		{
			Transform pointTransform = (Transform)child;
			MapDungeonPoint point = pointTransform.GetComponent<MapDungeonPoint>();
			if (point != null)
			{
				point.SetActive(point.dungeonCategory.id == nID);
			}
		}
	}

	/// <summary>
	/// Distances are in table coordinates, so pos must use the same units as nPosX and nPosY. The
	/// nearest visible point counts only within 70 divided by this root's x scale times the point's
	/// scale: x scale 2 and scale 1 allow 35.
	/// </summary>
	public ConstDungeonCategory GetDungeon(Vector2 pos)
	{
		MapDungeonPoint mapDungeonPoint = null;
		float minDistanceSq = 99980000f;
		foreach (object child in base.transform)
		{
			Transform pointTransform = (Transform)child;
			MapDungeonPoint point = pointTransform.GetComponent<MapDungeonPoint>();
			if (!(point == null) && point.isVisible())
			{
				if (point.dungeonCategory.IsDispOnMap(ClientUserData.Instance.nMapIndex))
				{
					float dx = (float)point.dungeonCategory.nPosX - pos.x;
					float dy = (float)point.dungeonCategory.nPosY - pos.y;
					float distanceSq = dx * dx + dy * dy;
					if (minDistanceSq > distanceSq)
					{
						minDistanceSq = distanceSq;
						mapDungeonPoint = point;
					}
				}
			}
		}
		if (mapDungeonPoint != null)
		{
			if (Mathf.Sqrt(minDistanceSq) < 70f / base.transform.localScale.x * mapDungeonPoint.GetScale())
			{
				return mapDungeonPoint.dungeonCategory;
			}
		}
		return null;
	}

	public Sprite spriteVisibleCheck;

	public GameObject dungeonPointObject;

	public MapDungeonNewRoot newPointRoot;

	/// <summary>
	/// Local offset of the child each normal point makes for its marker.
	/// </summary>
	public Vector2 newPointOffset;

	/// <summary>
	/// World type the current points were built for; Update compares it to detect changes.
	/// </summary>
	public WorldType eWorldType;

	public Vector2 posOffset = Vector2.zero;
}
