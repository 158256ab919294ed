/*
 * Runs a two-slot rotating event banner for the home screen. A fixed pair of banner objects is
 * filled from the global event banner list, and each slot gets its sprite, end-date digits and
 * search overlays once its image is available. The slots slide over each other to cycle through
 * the events. Every frame OnUpdate polls ImageSet for both slots, advances the timer only when all
 * filled slots have images, and starts ChangeBanner on a leftward flick or timeout and
 * CounterChangeBanner on a rightward flick. OnSliding and OnSlideEnd set the flick flags and a
 * push lock that OnPushButton consumes, so releasing a drag over the button does not also fire the
 * banner's action.
 */
using UnityEngine;

/// <summary>
/// イベントトップバナー.
/// </summary>
public class HomeEventBunner : ExMonoBehaviour
{

	/// <summary>
	/// The slide code hard-codes slots 0 and 1, so every array sized by this constant relies on it
	/// staying 2.
	/// </summary>
	public const int nBuunerObjNum = 2;		///バナー画像オブジェクト数
	/// <summary>
	/// Compared with fTime, which gains GameMath.DeltaTime() per frame while images are ready;
	/// reaching it starts ChangeBanner.
	/// </summary>
	public const float fWaitTime = 5;		///バナー切り替え待ち時間

	/// <summary>
	/// Indexed by slot, matching bunnnerInfo, searchRarePowerPop, BunnerTerm and BunnerTerm2.
	/// </summary>
	public GameObject[]	objBunner = new GameObject[nBuunerObjNum];				///バナーオブジェクト
	public GameObject objReceiver;						///制御元オブジェクト ※基本HomeMGR推奨

	/// <summary>
	/// A slot stays null when there are fewer events than slots, and every reader null-checks it.
	/// </summary>
	BunnerInfo[] bunnnerInfo = new BunnerInfo[nBuunerObjNum];	///バナー単位管理

	/// <summary>
	/// Slot drawn at objNow (0 or 1); the other slot is parked or sliding.
	/// </summary>
	int nBunnerIndex;		///現在表示しているIndex
	/// <summary>
	/// Index of the last event loaded into a slot; after OnAwake it is 1 when there are two or more
	/// events.
	/// </summary>
	int nBunnerDataIndex;	///データ参照用のindex
	int nBunnerNum;			///バナーデータ数
	float fTime;				///写真切り替えまで制御用タイム

	Vector3 touchStartPos;	///タッチ開始位置
	Vector3 touchEndPos;	///タッチ終了位置
	/// <summary>
	/// Set at the end of every drag; OnPushButton clears it and swallows that one push.
	/// </summary>
	bool isPushLock;		///押下ロック
	bool isFlick;			///フリック（次へ）
	bool isCounterFlick;	///フリック（前へ）
	/// <summary>
	/// Lets only the first threshold crossing of a drag count; OnSlideEnd resets it.
	/// </summary>
	bool isFlickOnce;		///フリック判定済み
	/// <summary>
	/// Compared with param.vectDrag.x in both directions.
	/// </summary>
	float fFlickDist = 0.5f;	///フリック判定距離

	/// <summary>
	/// Resting position for the front slot; slides stop exactly at its x.
	/// </summary>
	public GameObject objNow;	///表示位置
	/// <summary>
	/// Parking position; the slides assume its x is greater than objNow's, because slots move left
	/// to enter and right to leave.
	/// </summary>
	public GameObject objNext;	///移動開始位置

	public SearchRarePowerPop[] searchRarePowerPop = new SearchRarePowerPop[nBuunerObjNum];		///サーチの倍率表示部分

	[System.Serializable]
	public class SearchRarePowerPop
	{
		public GameObject objRareParent;		///サーチレア親オブジェクト
		public GameObject objRarekind1;			///サーチレア1種
		public GameObject objRarekind2;			///サーチレア2種
		public GameObject objRarekind3;			///サーチレア3種
		public GameObject objPowerkind1;		///サーチ倍率1種
		public GameObject objPowerkind2;		///サーチ倍率2種
		public GameObject objPowerkind3;		///サーチ倍率3種
	}

	/// <summary>
	/// Digit renderers per slot for the layout under the "Base" child, used for eEndTimeKind_ALL
	/// and for unlisted flag values.
	/// </summary>
	public BunnerTermDate[] BunnerTerm = new BunnerTermDate[nBuunerObjNum];			///期間表示部分

	//期間部分
	[System.Serializable]
	public class BunnerTermDate
	{
		public GameObject objEndMonthDay;		///月日 親
		public GameObject objEndWeek;			///曜日 親
		public GameObject objEndTime;			///時間 親
		public GameObject objBottom;			///全体（下部分）
		public SpriteRenderer objEndMonthParam1;	///月1桁目
		public SpriteRenderer objEndMonthParam2;	///月2桁目
		public SpriteRenderer objEndDayParam1;	///日1桁目
		public SpriteRenderer objEndDayParam2;	///日2桁目
		public SpriteRenderer objEndWeekParam1;	///曜日1桁目
		public SpriteRenderer objEndTimeParam1;	///時1桁目
		public SpriteRenderer objEndTimeParam2;	///時2桁目
		public SpriteRenderer objEndTimeParam3;	///分1桁目
		public SpriteRenderer objEndTimeParam4;	///分2桁目
	}

	/// <summary>
	/// Digit renderers per slot for the layout under the "Base2" child, used for
	/// eEndTimeKind_TIME_NONE.
	/// </summary>
	public BunnerTermDate[] BunnerTerm2 = new BunnerTermDate[nBuunerObjNum];		///期間表示部分

	/// <summary>
	/// バナーごとの情報
	/// </summary>
	public class BunnerInfo
	{
		public EventBannerEventData	bunnerData;	///バナー単位データ
		public GameObject						objBunner;	///バナーオブジェクト
		/// <summary>
		/// Cleared whenever the slot receives new data, so ImageSet redraws it.
		/// </summary>
		public bool						isImageOk;	///画像取得チェック
	}


	/// <summary>
	/// Web遷移のプレファブ取得.
	/// </summary>
	/// <value>The prefab web view.</value>
	public GameObject prefabWebView
	{
		get
		{
			return SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.WebView);
		}
	}


	/// <summary>
	/// 生成時処理
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();

		//バナーイベント数に合わせて仮保管数を設定
		if (GameWorkData.Instance.eventBannerData.eventBannerEventData != null)
		{
			// Copies up to two events into the slots. Example: with 5 events, slots 0 and 1 get
			// events 0 and 1 and nBunnerDataIndex ends at 1; with one event only slot 0 exists, so
			// the slide methods return early.
			nBunnerNum = GameWorkData.Instance.eventBannerData.eventBannerEventData.Length;
			for (int i = 0;i < nBuunerObjNum && i < nBunnerNum;i++)
			{
				bunnnerInfo[i] = new BunnerInfo();
				bunnnerInfo[i].bunnerData = GameWorkData.Instance.eventBannerData.eventBannerEventData[i];
				bunnnerInfo[i].objBunner = objBunner[i];
				nBunnerDataIndex = i;
			}
		}
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();
	}

	/// <summary>
	/// A rightward drag past the threshold requests the previous banner, a leftward one the next
	/// banner.
	/// </summary>
	void OnSliding(MouseManager_EventParam param)
	{
		if(isFlickOnce != true)
		{
			Vector3 vectDOF = param.vectDrag;
			if(vectDOF.x > fFlickDist)
			{
				isCounterFlick = true;
				isFlickOnce = true;
			}
			if(param.vectDrag.x < -fFlickDist)
			{
				isFlick = true;
				isFlickOnce = true;
			}
		}
	}

	void OnSlideEnd(MouseManager_EventParam param)
	{
		isFlickOnce = false;
		// Turning off the button flash keeps the release after a drag from flashing; OnPushButton
		// turns it back on.
		isPushLock = true;
		KTUIButton	trigger;
		trigger = this.gameObject.GetComponent<KTUIButton>();
		trigger.isFlashOnPush = false;
	}

	/// <summary>
	/// 更新時処理
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();
		//保管数分画像の取得チェック
		int n = 0;
		bool bOk = true;
		// ImageSet is retried every frame until the sprite arrives. bOk stays false while any
		// existing slot lacks its image, and null slots count as ready.
		for (n = 0;n < nBuunerObjNum;n++)
		{
			ImageSet(n);
			if (bunnnerInfo[n] != null)
			{
				if (!bunnnerInfo[n].isImageOk)
				{
					bOk = false;
				}
			}
		}

		// With one event the timer never advances, so there is no automatic change.
		if (nBunnerNum > 1)
		{
			//イベント数が１個以上は移動制御
			if (bOk)
			{
				AddTime();
			}
		}

		// The flags stay set until a slide finishes, so these calls repeat every frame and move
		// the slot one step per call.
		if (isFlick)
		{
			ChangeBanner();
		}

		if (isCounterFlick)
		{
			CounterChangeBanner();
		}

		// fTime is reset only when ChangeBanner completes, so a timed change also continues over
		// several frames.
		if (fTime >= fWaitTime)
		{
			ChangeBanner();
		}
	}

	/**
	 * バナー情報
	 */
	public void ImageSet(int nDispBannerIndex)
	{
		if (bunnnerInfo[nDispBannerIndex] != null)
		{
			if (!bunnnerInfo[nDispBannerIndex].isImageOk)
			{
				// A null sprite means it is not yet available, and the slot is left for a later
				// retry. The image and overlays are applied only when the sprite differs from the
				// renderer's current one.
				Sprite spriteItem = BannerImageReader.Instance.Get(bunnnerInfo[nDispBannerIndex].bunnerData.nBannerImageID, false).resource;
				if (spriteItem != null)
				{
					GameObject objBunner = bunnnerInfo[nDispBannerIndex].objBunner;
					SpriteRenderer spiBunner = objBunner.GetComponent<SpriteRenderer>();
					if (spriteItem != spiBunner.sprite)
					{
						spiBunner.sprite = spriteItem;
						bunnnerInfo[nDispBannerIndex].isImageOk = true;

						GameObject objBanner = this.objBunner[nDispBannerIndex].FindFromNameInChild("Base");
						GameObject objBanner2 = this.objBunner[nDispBannerIndex].FindFromNameInChild("Base2");
						// The date overlay needs both "Base" and "Base2" children; both are hidden
						// and at most one is re-enabled.
						if (objBanner != null && objBanner2 != null)
						{
							objBanner.SetActive(false);
							objBanner2.SetActive(false);
							//期間表記の有無設定
							if(bunnnerInfo[nDispBannerIndex].bunnerData.nEndDateFlag > 0)
							{
								// Defaults to the ALL layout; TIME_NONE switches to Base2 and
								// BunnerTerm2.
								GameObject	objBannerWk	= objBanner;
								BunnerTermDate[] BunnerTermWk	= BunnerTerm;
								switch ((EventBannerEventData.eEndTimeKind)bunnnerInfo[nDispBannerIndex].bunnerData.nEndDateFlag)
								{
									case EventBannerEventData.eEndTimeKind.eEndTimeKind_ALL:
										objBanner.SetActive(true);
										break;
									case EventBannerEventData.eEndTimeKind.eEndTimeKind_TIME_NONE:
										objBanner2.SetActive(true);
										objBannerWk = objBanner2;
										BunnerTermWk = BunnerTerm2;
									break;
								}

								//終了日数の計算
								System.DateTime time = System.DateTime.Now;
								// GetEndTime writes the end time into time; false skips all digit
								// updates.
								if (bunnnerInfo[nDispBannerIndex].bunnerData.GetEndTime(ref time))
								{
									GameObject objEndDate = objBannerWk.FindFromNameInChild("Date");
									if(objEndDate != null)
									{
										//月
										int month10 = time.Month/10;
										int month1	= time.Month % 10;
										// Month 11 gives digits 1 and 1; month 3 clears the first
										// renderer, so only one digit shows.
										if(month10 > 0)
										{
											BunnerTermWk[nDispBannerIndex].objEndMonthParam1.sprite = SpriteCorrecter.GetSBannerNumber(month10);
										}
										else
										{
											BunnerTermWk[nDispBannerIndex].objEndMonthParam1.sprite = null;
										}
										BunnerTermWk[nDispBannerIndex].objEndMonthParam2.sprite = SpriteCorrecter.GetSBannerNumber(month1);

										//日
										int day10 = time.Day/10;
										int day1	= time.Day % 10;
										// When the tens digit is zero, the units digit moves to
										// the first renderer and the second is cleared. Example:
										// day 7 gives "7" and null, and day 25 gives "2" and "5".
										BunnerTermWk[nDispBannerIndex].objEndDayParam1.sprite = (day10 > 0)	? SpriteCorrecter.GetSBannerNumber(day10)	: SpriteCorrecter.GetSBannerNumber(day1);
										if(day10 > 0)
										{
											BunnerTermWk[nDispBannerIndex].objEndDayParam2.sprite = SpriteCorrecter.GetSBannerNumber(day1);
										}
										else
										{
											BunnerTermWk[nDispBannerIndex].objEndDayParam2.sprite = null;
										}

										//曜日
										BunnerTermWk[nDispBannerIndex].objEndWeekParam1.sprite = SpriteCorrecter.GetSBannerWeek(time.DayOfWeek);

										//時分
										if(BunnerTermWk[nDispBannerIndex].objEndTime != null)
										{
											//時
											int hour10 = time.Hour/10;
											int hour1	= time.Hour % 10;
											// Hours and minutes always use two digits each, so
											// 9:05 gives 0, 9, 0, 5. They are set only when
											// objEndTime is assigned.
											BunnerTermWk[nDispBannerIndex].objEndTimeParam1.sprite = SpriteCorrecter.GetSBannerNumber(hour10);
											BunnerTermWk[nDispBannerIndex].objEndTimeParam2.sprite = SpriteCorrecter.GetSBannerNumber(hour1);

											//分
											int min10 = time.Minute/10;
											int min1	= time.Minute % 10;
											BunnerTermWk[nDispBannerIndex].objEndTimeParam3.sprite = SpriteCorrecter.GetSBannerNumber(min10);
											BunnerTermWk[nDispBannerIndex].objEndTimeParam4.sprite = SpriteCorrecter.GetSBannerNumber(min1);
										}
									}
								}
							}
						}

						//倍率設定
						searchRarePowerPop[nDispBannerIndex].objRareParent.SetActive(false);
						if(bunnnerInfo[nDispBannerIndex].bunnerData.nAddInfoParam > 0)
						{
							switch((EventBannerEventData.eEventKind)bunnnerInfo[nDispBannerIndex].bunnerData.nEventKind)
							{
								case EventBannerEventData.eEventKind.eEventKind_NONE:
								break;
								case EventBannerEventData.eEventKind.eEventKind_DUNGEON:
								break;
								case EventBannerEventData.eEventKind.eEventKind_SEARCH:
								searchRarePowerPop[nDispBannerIndex].objRareParent.SetActive(true);
								searchRarePowerPop[nDispBannerIndex].objRarekind1.SetActive(false);
								searchRarePowerPop[nDispBannerIndex].objRarekind2.SetActive(false);
								searchRarePowerPop[nDispBannerIndex].objRarekind3.SetActive(false);
								searchRarePowerPop[nDispBannerIndex].objPowerkind1.SetActive(false);
								searchRarePowerPop[nDispBannerIndex].objPowerkind2.SetActive(false);
								searchRarePowerPop[nDispBannerIndex].objPowerkind3.SetActive(false);
								// Bits 1, 2 and 4 choose one rarity object and bits 16, 32 and 64
								// choose one power object; in each group the lowest set bit wins.
								// Example: 6 turns on only objRarekind2 and no power object.
								if ((bunnnerInfo[nDispBannerIndex].bunnerData.nAddInfoParam & 1) == 1)
								{
									searchRarePowerPop[nDispBannerIndex].objRarekind1.SetActive(true);
								}
								else if ((bunnnerInfo[nDispBannerIndex].bunnerData.nAddInfoParam & 2) == 2)
								{
									searchRarePowerPop[nDispBannerIndex].objRarekind2.SetActive(true);
								}
								else if ((bunnnerInfo[nDispBannerIndex].bunnerData.nAddInfoParam & 4) == 4)
								{
									searchRarePowerPop[nDispBannerIndex].objRarekind3.SetActive(true);
								}
								if ((bunnnerInfo[nDispBannerIndex].bunnerData.nAddInfoParam & 16) == 16)
								{
									searchRarePowerPop[nDispBannerIndex].objPowerkind1.SetActive(true);
								}
								else if ((bunnnerInfo[nDispBannerIndex].bunnerData.nAddInfoParam & 32) == 32)
								{
									searchRarePowerPop[nDispBannerIndex].objPowerkind2.SetActive(true);
								}
								else if ((bunnnerInfo[nDispBannerIndex].bunnerData.nAddInfoParam & 64) == 64)
								{
									searchRarePowerPop[nDispBannerIndex].objPowerkind3.SetActive(true);
								}
								break;
								case EventBannerEventData.eEventKind.eEventKind_WEB:
								break;
								case EventBannerEventData.eEventKind.eEventKind_SHOP:
								break;
								case EventBannerEventData.eEventKind.eEventKind_COLLABOMISSION:
								break;
							}
						}
					}
				}
			}
		}
	}

	/**
	 * バナー表示切り替え
	 */
	public void ChangeBanner()
	{
		// Needs both slots, so with fewer than two events it only clears isFlick.
		if (bunnnerInfo == null || bunnnerInfo[0] == null || bunnnerInfo[1] == null)
		{
			isFlick = false;
			return;
		}

		Vector3 posStart = bunnnerInfo[(nBunnerIndex == 0) ? 1 : 0].objBunner.transform.localPosition;
		//次から順に進めていく
		bunnnerInfo[(nBunnerIndex == 0) ? 1 : 0].objBunner.transform.localPosition = new Vector3(Mathf.Max(objNow.transform.localPosition.x, posStart.x - GameMath.DeltaTime() * 20f), posStart.y, posStart.z);
		if (bunnnerInfo[(nBunnerIndex == 0) ? 1 : 0].objBunner.transform.localPosition.x == objNow.transform.localPosition.x)
		{
			//表示していたオブジェクトを移動開始位置へ戻す
			bunnnerInfo[(nBunnerIndex == 0) ? 0 : 1].objBunner.transform.localPosition = objNext.transform.localPosition;
			//前後切り替え
			SetSortingLayer layer = bunnnerInfo[(nBunnerIndex == 0) ? 0 : 1].objBunner.GetComponent<SetSortingLayer>();
			layer.OrderInLayer = 1;
			var data = bunnnerInfo[(nBunnerIndex == 0) ? 0 : 1].objBunner.GetComponent<SpriteRenderer>();
			data.sortingOrder = layer.OrderInLayer;

			layer = bunnnerInfo[(nBunnerIndex != 0) ? 0 : 1].objBunner.GetComponent<SetSortingLayer>();
			layer.OrderInLayer = 0;
			data = bunnnerInfo[(nBunnerIndex != 0) ? 0 : 1].objBunner.GetComponent<SpriteRenderer>();
			data.sortingOrder = layer.OrderInLayer;

			//イベントが３個以上の場合、非表示になった画像を次のイベント表示まで展開させる
			if (nBunnerNum > 2)
			{
				nBunnerDataIndex++;
				if (nBunnerDataIndex >= nBunnerNum)
				{
					nBunnerDataIndex = 0;
				}
				bunnnerInfo[(nBunnerIndex != 0) ? 1 : 0].isImageOk = false;
				bunnnerInfo[(nBunnerIndex != 0) ? 1 : 0].bunnerData = GameWorkData.Instance.eventBannerData.eventBannerEventData[nBunnerDataIndex];
			}

			nBunnerIndex = (nBunnerIndex == 0) ? 1 : 0;

			//フラッシュ変更
			KTUIButton	trigger;
			trigger = this.gameObject.GetComponent<KTUIButton>();
			// The button's push flash now follows the new front slot.
			trigger.objFlashOnPush = bunnnerInfo[nBunnerIndex].objBunner;

			//切り替え動作は最小限にするためここでとめておく
			fTime = 0.0f;
			isFlick = false;
		}
	}

	/**
	 * バナー表示切り替え（逆
	 */
	public void CounterChangeBanner()
	{
		if (bunnnerInfo == null || bunnnerInfo[0] == null || bunnnerInfo[1] == null)
		{
			isCounterFlick = false;
			return;
		}

		Vector3 posLocal = bunnnerInfo[(nBunnerIndex == 0) ? 0 : 1].objBunner.transform.localPosition;
		// Runs on the first call of a backward slide, while the front slot still rests at objNow.
		// The hidden slot is prepared underneath it.
		if(posLocal.x == objNow.transform.localPosition.x)
		{//前を読み込んだ後に前後切り替え
			//３以上なら前に戻す
			if (nBunnerNum > 2)
			{
				// nBunnerDataIndex steps back to the front slot's event, and the hidden slot gets
				// the one before it. Example: with 5 events, front showing 2 and index 3, the
				// index becomes 2 and the hidden slot gets event 1.
				bunnnerInfo[(nBunnerIndex != 0) ? 0 : 1].bunnerData = GameWorkData.Instance.eventBannerData.eventBannerEventData[(nBunnerDataIndex > 0) ? nBunnerDataIndex - 1 : nBunnerNum - 1];
				nBunnerDataIndex--;
				if (nBunnerDataIndex < 0)
				{
					nBunnerDataIndex = nBunnerNum - 1;
				}
				bunnnerInfo[(nBunnerIndex != 0) ? 0 : 1].isImageOk = false;
				bunnnerInfo[(nBunnerIndex != 0) ? 0 : 1].bunnerData = GameWorkData.Instance.eventBannerData.eventBannerEventData[(nBunnerDataIndex > 0) ? nBunnerDataIndex - 1 : nBunnerNum - 1];
			}

			//前後切り替え
			SetSortingLayer layer = bunnnerInfo[(nBunnerIndex == 0) ? 0 : 1].objBunner.GetComponent<SetSortingLayer>();
			// The front slot goes on top so it can slide away and reveal the prepared slot below.
			layer.OrderInLayer = 1;
			var data = bunnnerInfo[(nBunnerIndex == 0) ? 0 : 1].objBunner.GetComponent<SpriteRenderer>();
			data.sortingOrder = layer.OrderInLayer;

			layer = bunnnerInfo[(nBunnerIndex != 0) ? 0 : 1].objBunner.GetComponent<SetSortingLayer>();
			layer.OrderInLayer = 0;
			data = bunnnerInfo[(nBunnerIndex != 0) ? 0 : 1].objBunner.GetComponent<SpriteRenderer>();
			data.sortingOrder = layer.OrderInLayer;

			// Drawn immediately; if the sprite is not ready yet, OnUpdate retries it.
			ImageSet((nBunnerIndex != 0) ? 0 : 1);
			bunnnerInfo[(nBunnerIndex != 0) ? 0 : 1].objBunner.transform.localPosition = objNow.transform.localPosition;
		}

		Vector3 posStart = bunnnerInfo[(nBunnerIndex == 0) ? 0 : 1].objBunner.transform.localPosition;
		//次から順に進めていく
		bunnnerInfo[(nBunnerIndex == 0) ? 0 : 1].objBunner.transform.localPosition = new Vector3(Mathf.Max(objNow.transform.localPosition.x, posStart.x + GameMath.DeltaTime() * 20f), posStart.y, posStart.z);
		// Uses >= because the rightward move is not clamped, and the slot is snapped to objNext
		// afterwards.
		if (bunnnerInfo[(nBunnerIndex == 0) ? 0 : 1].objBunner.transform.localPosition.x >= objNext.transform.localPosition.x)
		{
			//次のオブジェクトを移動開始位置へ戻す
			bunnnerInfo[(nBunnerIndex == 0) ? 0 : 1].objBunner.transform.localPosition = objNext.transform.localPosition;

			nBunnerIndex = (nBunnerIndex == 0) ? 1 : 0;

			//フラッシュ変更
			KTUIButton	trigger;
			trigger = this.gameObject.GetComponent<KTUIButton>();
			trigger.objFlashOnPush = bunnnerInfo[nBunnerIndex].objBunner;

			//切り替え動作は最小限にするためここでとめておく
			fTime = 0.0f;
			isCounterFlick = false;
		}
	}

	/// <summary>
	/// 押下時イベント
	/// </summary>
	public void OnPushButton(string name)
	{	
		// A push during a slide, or the first push after a drag, is swallowed. The flash is
		// restored and the lock cleared.
		if(isFlick || isCounterFlick || isPushLock)//切り替わり中も押下はできない
		{
			KTUIButton	trigger;
			trigger = this.gameObject.GetComponent<KTUIButton>();
			trigger.isFlashOnPush = true;
			isPushLock = false;
			return;
		}
		// Acts only when the front slot has data and a loaded image; kinds without a case do
		// nothing.
		if (bunnnerInfo[nBunnerIndex] != null)
		{
			if (bunnnerInfo[nBunnerIndex].isImageOk)
			{
				if (bunnnerInfo[nBunnerIndex].bunnerData != null)
				{
					switch ((EventBannerEventData.eEventKind)bunnnerInfo[nBunnerIndex].bunnerData.nEventKind)
					{
					case EventBannerEventData.eEventKind.eEventKind_DUNGEON:
						objReceiver.SendMessage("OnBunnerDungeon", SendMessageOptions.DontRequireReceiver);
						break;
					case EventBannerEventData.eEventKind.eEventKind_SEARCH:
						StartCoroutine(GameWorkData.Instance.MoveSearchScene(bunnnerInfo[nBunnerIndex].bunnerData.nEventID));
						break;
					case EventBannerEventData.eEventKind.eEventKind_WEB:
						// The banner's image ID goes in as WebView's first argument and its event
						// ID as the second.
						WebView(bunnnerInfo[nBunnerIndex].bunnerData.nBannerImageID, bunnnerInfo[nBunnerIndex].bunnerData.nEventID);
						break;
					case EventBannerEventData.eEventKind.eEventKind_SHOP:
						StartCoroutine(ShopMain.CheckExpire(1, true));
						break;
					case EventBannerEventData.eEventKind.eEventKind_COLLABOMISSION:
						MenuMain.GoToCollaboMission();
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// 制御用にタイムを加算.
	/// </summary>
	public void AddTime()
	{
		// Called from OnUpdate only while all filled slots have their images.
		fTime += GameMath.DeltaTime();
	}

	public void WebView(int nEventID, int nEventNo)
	{
		// A first argument of 0 opens WebAddress.Notice; otherwise WebAddress.News builds the page
		// from both values.
		WebViewWindow.Open(nEventID == 0 ? WebAddress.Notice : WebAddress.News(nEventID, nEventNo), this.gameObject, false);
	}

}
