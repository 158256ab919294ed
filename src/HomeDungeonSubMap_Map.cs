/*
 * Shows the dungeon category map and turns taps on it into sub-dungeon selections. OnAwake caches
 * the resting transform and hides the map at zero scale, and OnStart drops the loading text if the
 * map texture is already loaded. OnUpdate polls DungeonMapReader until the texture arrives, swaps
 * it into the noise sprite, and builds the point markers once through AddMapPoint. It then drives
 * the fly-in, the noise fade and the loading text shrink. subDungeonList holds the shown
 * sub-dungeons in sort order, and both AddMapPoint and OnTap use it. DataPos2Pos maps data
 * coordinates to local positions for the points, the splines and the tap test.
 */
using System;
using System.Collections;
using UnityEngine;

public class HomeDungeonSubMap_Map : HomeUI_BaseParts<HomeDungeonSubMapRoot> {
	/// <summary>
	/// Wraps a sub-dungeon so an ArrayList can be sorted by sortID in descending order.
	/// </summary>
	class SubDungeonOrder : IComparable
	{
		public ConstDungeonSub subDungeon;

		public SubDungeonOrder(ConstDungeonSub sub)
		{
			subDungeon = sub;
		}

		public int CompareTo(object obj)
		{
			var target = obj as SubDungeonOrder;

			// target minus this puts the higher sortID first: with this=1 and target=3 the result
			// is 2, so this sorts after target.
			return target.subDungeon.sortID - this.subDungeon.sortID;
		}
	}
	public GameObject loadingText;
	private const float fMapShowAnimeTime = 0.66f;
	AnimationCombine loadingTextAnimation;

	public HomeDungeonSubMap_MapPointRoot pointRoot;

	public Vector2 posFrom;
	private const float noiseRateAnimeMax = 1f;
	/// <summary>
	/// Noise strength runs from 1 while the map is loading down to 0 once it is revealed.
	/// </summary>
	float noiseRate = noiseRateAnimeMax;

	KTUIEffectedSprite_Noise noiseScript;
	Vector3 posOrg;
	Vector3 posFrom3;
	Vector3 scaleOrg;
	Vector3 ltScaleOrg;

	Rect rectSprite;

	/// <summary>
	/// Set once the map texture has been applied and the points have been built, which stops
	/// OnUpdate from doing this again.
	/// </summary>
	bool m_isRead = false;
	/// <summary>
	/// Once a selectable point has been chosen, this stays set and blocks any further taps.
	/// </summary>
	ConstDungeonSub subSelected = null;

	public ConstDungeonCategory category { get; set; }

	ArrayList subDungeonList = new ArrayList();


	protected override void OnAwake() {
		base.OnAwake();
		pointRoot.parentScript = this;

		noiseScript = GetComponent<KTUIEffectedSprite_Noise>();
		rectSprite = noiseScript.sprite.textureRect;
		posOrg = transform.localPosition;
		posFrom3 = new Vector3(posFrom.x, posFrom.y, posOrg.z);
		scaleOrg = transform.localScale;
		ltScaleOrg = loadingText.transform.localScale;

		// The map starts invisible, and OnUpdate scales it up from the rate.
		transform.localScale = Vector3.zero;
	}

	protected override void OnStart() {
		base.OnStart();

		ResourceManager<Texture2D, Sprite>.ResourceReadAsync rra = DungeonMapReader.Instance.Get(this.rootScript.category.nMapStillID);
		// If the texture was cached earlier, the loading text is removed before it is ever shown.
		if (rra.isFinish && null != loadingText) {
			GameObject.Destroy(loadingText);
			loadingText = null;
		}

		if(null != loadingText)
		{
			loadingTextAnimation = loadingText.GetComponent<AnimationCombine>();
		}


		subSelected = null;
	}


	/// <summary>
	/// Rebuilds the list with only the displayable sub-dungeons and sorts it. It then staggers the
	/// pop-in delays across 0.33 to 0.66 seconds. With 3 points, dt is 0.11, so the delays are
	/// 0.33, 0.44 and 0.55. When isDelay is false, -1 is passed, which skips the open animation.
	/// </summary>
	void AddMapPoint(bool isDelay = true) {
		subDungeonList.Clear();
		foreach (System.Object obj in category.GetSubList()) {
			ConstDungeonSub sub = (ConstDungeonSub)obj;
			if (sub.isDisp(WorldType.Auto)) {
				subDungeonList.Add(new SubDungeonOrder(sub));
			}
		}
		if(subDungeonList.Count > 0){
			subDungeonList.Sort();
			float fTimeOffset = 0.33f;
			float t = fTimeOffset;
			float dt = (fMapShowAnimeTime - fTimeOffset) / subDungeonList.Count;
			for (int i = 0; i < subDungeonList.Count; i++) {
				pointRoot.AddPoint((subDungeonList[i] as SubDungeonOrder).subDungeon, isDelay ? t : -1f);
				t += dt;
			}
		}
	}

	/// <summary>
	/// Replaces every marker without animation. It does nothing until the map has loaded.
	/// </summary>
	public void Reflesh()
	{
		if (m_isRead) {
			pointRoot.DestroyAll();
			AddMapPoint(false);
		}
	}

	protected override void OnUpdate() {
		base.OnUpdate();

		if (!m_isRead) {
			ResourceManager<Texture2D, Sprite>.ResourceReadAsync rra = DungeonMapReader.Instance.Get(this.rootScript.category.nMapStillID);
			if (rra.isFinish) {
				noiseScript.sprite = rra.resource;
				rectSprite = noiseScript.sprite.textureRect;
				m_isRead = true;
				AddMapPoint();
			}
		}

		float fRate = GetRate();
		// A rate near zero leaves the map at its current transform, which is zero scale right
		// after OnAwake.
		if (fRate < 0.0001f) {
			return;
		}

		float rateShow = fRate.SubRate(0f, 0.4f);

		if (m_isRead) {
			// 移動アニメ終了時にロードテキストを消す
			noiseRate = GameMath.MoveValue(noiseRate, 0f, Time.deltaTime / fMapShowAnimeTime);
			if(null != loadingText)
			{
				if(noiseRate < 0.0001f)
				{
					GameObject.Destroy(loadingText);
					loadingText = null;
				}else{
					Vector2 scaleMultiply = AnimationShow.GetScale(noiseRate);

					if(null != loadingTextAnimation)
					{
						loadingTextAnimation.scaleOrg = new Vector3(ltScaleOrg.x * scaleMultiply.x, ltScaleOrg.y * scaleMultiply.y, ltScaleOrg.z);
					}
				}
			}
		} else {
			// Keeps the noise at full strength while the texture is still loading.
			noiseRate = noiseRateAnimeMax;
		}

		Vector2 scale = AnimationShow.GetScale(rateShow);
		transform.localPosition = Vector3.Lerp(posFrom3, posOrg, rateShow);
		transform.localScale = new Vector3(scaleOrg.x * scale.x, scaleOrg.y * scale.y, scaleOrg.z);
		noiseScript.m_fNoiseRate = noiseRateAnimeMax * noiseRate;
		noiseScript.colorScreen2 = Color.Lerp(Color.white, Color.gray, noiseRate);
		noiseScript.m_fNoiseLineRate = 0.2f * noiseRate;
	}

	/// <summary>
	/// Maps data coordinates to local units: value × 0.001 × half the sprite size × 0.01. With
	/// nPosX=1000 and a width of 200, x is 1, so ±1000 reaches the sprite's horizontal edge.
	/// </summary>
	public Vector3 DataPos2Pos(int nPosX, int nPosY) {
		float x = nPosX * (0.001f) * rectSprite.width * 0.5f * 0.01f;
		float y = nPosY * (0.001f) * rectSprite.height * 0.5f * 0.01f;
		return new Vector3(x, y, 0f);
	}

	public void OnTap(MouseManager_EventParam p) {
		//画面内のタップ位置をプロジェクション行列の逆行列で変換して得る座標を求める

		Vector3 posForTap = this.gameObject.GetCamera().GlobalPixel2Pos(p.posGlobal) - this.transform.localPosition;

		// Returns before any search once a sub-dungeon is already selected.
		if(subSelected != null)
		{
			// 自動選択された場合は、タップを打ち消す
			return;
		}

		// Searches for the nearest point within 0.8 units (0.64 squared). Each hit shrinks the
		// limit, so the closest point wins.
		float fLimitLengthSquaredSearch = 0.80f * 0.80f;
		for (int i = 0; i < subDungeonList.Count; i++) {
			ConstDungeonSub sub = (subDungeonList[i] as SubDungeonOrder).subDungeon;
			Vector3 pos = DataPos2Pos(sub.nPosX, sub.nPosY);

			float fLengthSquared = (pos.x - posForTap.x) * (pos.x - posForTap.x) + (pos.y - posForTap.y) * (pos.y - posForTap.y);
			if (fLengthSquared < fLimitLengthSquaredSearch) {
				fLimitLengthSquaredSearch = fLengthSquared;
				subSelected = sub;
			}
		}

		if (null != subSelected) {
			// A locked sub-dungeon plays an error sound and shows why it is locked. It then clears
			// the selection so that later taps work again.
			if (subSelected.isSelectable(WorldType.Auto)) {
				rootScript.OnSelectedSubDungeon(subSelected);
			} else {
				SoundManager.Instance.PlaySE(SE_ID.ButtonError);
				DungeonConditionDetail conditonDetail = KTUIRoot.DungeonConditionDetail();
				conditonDetail.UpdateMessage(subSelected, WorldType.Auto);
				subSelected = null;
			}
		}
	}

	public HomeDungeonSubMapRoot GetRootScript()
	{
		return rootScript;
	}

	public Vector2 GetPointSize()
	{
		return new Vector2(0.8f, 0.8f);
	}
}
