/*
 * Draws one row of the event-dungeon list and keeps its countdown current. OnChangeItemData runs
 * when the row receives data. It sets the name, chooses plain or banner layout, picks which
 * remaining-time object to write to, sizes the bound area, and fills in the campaign multiplier
 * text and the unclaimed-count badge. Update then runs each frame, rewriting the countdown only
 * when its shown value changes, tracked in nTimePrev, and refreshing the badge only when the count
 * changes. Update needs objRemainTime, which stays null until OnChangeItemData picks a layout.
 */
using UnityEngine;


public class HomeEventDungeonSelectItem : SelectDlgItemBase<EventDungeonDataOne>
{
	public GameObject objText;
	public GameObject objRemainTimeNormal;
	public KTUIBoundObject boundObject;

	public GameObject normalBannerParent;
	public GameObject stillBannerParent;
	public GameObject limitEventParent;
	public EventBannerIcon eventBannerIcon;
	public GameObject objDailyText1;
	public GameObject objDailyText2;
	public GameObject objOnceText;      //バナー
	public GameObject objRemainTimeBanner;
	public GameObject objBannerTextBase;
	/// <summary>
	/// Set to objRemainTimeNormal or objRemainTimeBanner by the layout chosen in OnChangeItemData.
	/// </summary>
	private GameObject objRemainTime;
	//エリア手直し
	public GameObject objRakutenPtGroup;
	public GameObject objRakutenPtText;
	/// <summary>
	/// Last shown unclaimed count; Update touches the badge only when the live count differs.
	/// </summary>
	private int nUnclaimed;

	/// <summary>
	/// Last value written by the countdown: -1 for ended, 0 for under a minute, int.MaxValue for
	/// blank, otherwise the minutes, hours or days of the active branch. Starting at int.MinValue
	/// forces the first write.
	/// </summary>
	private int nTimePrev = int.MinValue;

	void Update() {
		// The no-data placeholder row has no itemData.
		if(itemData == null) {
			return;
		}
		if(objRemainTime != null) {
			int nRemainMinutes;
            float nRemainSec = itemData.remainTime;

			string textStr = null;
			int nCheckCount = int.MaxValue;
			// Clamps before the cast, so times beyond int range stay at int.MaxValue and land in
			// the blank branch.
			if( nRemainSec < 2.1474836E+09f ) {
				nCheckCount = (int)nRemainSec;
			}

			if(!itemData.isEnable) {
				if(nTimePrev != -1) {
					textStr = "終了".Localize();
					nTimePrev = -1;
				}
			}
			else if(nCheckCount < 60) {
				if(nTimePrev != 0) {
					textStr = "まもなく終了".Localize();
					nTimePrev = 0;
				}
			}
            else if (nCheckCount < 60 * 60) { //一時間以下は 何分　表記
                // Whole minutes, e.g. 1,500 s gives 25.
                nRemainMinutes = (nCheckCount / 60);
				if(nTimePrev != nRemainMinutes) {
					textStr = string.Format("あと {0}分".Localize(), nRemainMinutes);
					nTimePrev = nRemainMinutes;
				}
			}
            else if (nCheckCount < 60 * 60 * 10)  // この場合の表記は　X時間YY分
            {
                // Total minutes split into hours and minutes, e.g. 5,000 s is 83 minutes, shown as
                // 1 and 23.
                nRemainMinutes = (nCheckCount / 60);
                if (nTimePrev != nRemainMinutes)
                {
                    textStr = string.Format("あと {0}時間{1}分".Localize(), (nRemainMinutes / 60), (nRemainMinutes % 60));
                    nTimePrev = nRemainMinutes;
                }
            }
            else if (nCheckCount < 3600 * 24)// これ以下なら　X時間 表記になる
            {
                nRemainMinutes = (nCheckCount / 3600);	// 時間（時間未満切捨て）
                if (nTimePrev != nRemainMinutes)
                {
					textStr = string.Format("あと {0}時間".Localize(), nRemainMinutes);
					nTimePrev = nRemainMinutes;
				}
			}
            else if (nCheckCount < (60 * 60 * 24 * 7))
            {
                // Total hours split into days and hours, e.g. 100,000 s is 27 hours, shown as 1
                // and 3.
                nRemainMinutes = (nCheckCount / 3600);	// 時間（時間未満切捨て）
				if(nTimePrev != nRemainMinutes) {
					textStr = string.Format("あと {0}日{1}時間".Localize(), (nRemainMinutes / 24), (nRemainMinutes % 24));
					nTimePrev = nRemainMinutes;
				}
			}
            else if (nCheckCount < (60 * 60 * 24 * 365)) //ここまで　ＸＸ日表記が出る
			{
                // Under a year only whole days show, e.g. 1,000,000 s gives 11.
                nRemainMinutes = (nCheckCount / 3600 / 24);	// 日（日未満切捨て）
				if(nTimePrev != nRemainMinutes) {
					textStr = string.Format("あと {0}日".Localize(), nRemainMinutes);
					nTimePrev = nRemainMinutes;
				}
			}
			else if(nTimePrev != int.MaxValue) {
				textStr = "";
				nTimePrev = int.MaxValue;
			}

            // Null means nothing changed this frame; an empty string also hides the banner text
            // base.
            if (textStr != null)
            {
                objRemainTime.ChangeText(textStr);
                objBannerTextBase.SetActive(textStr != "");
            }
		}


		//エリア手直し
		if (objRakutenPtGroup != null) {
			// Polls the unclaimed count every frame while the reward entry is open. Badge state is
			// reapplied only on a change, and rows with bannerID 0 get a fixed badge position.
			if (itemData.dungeonType == EventDungeonDataOne.DungeonType.RakutenReward && NetConf.IsRakutenRewardOpen) {
				int rakutenUnclaimed = RakutenReward.GetInstance().GetUnclaimedCount();
				if (rakutenUnclaimed != nUnclaimed) {
					nUnclaimed = rakutenUnclaimed;
					if (nUnclaimed > 0) {
						objRakutenPtGroup.SetActive(true);
						objRakutenPtText.ChangeText(nUnclaimed.ToString());
						if (itemData.bannerID == 0) {
							objRakutenPtGroup.transform.localPosition = new Vector3(2.5f, 0.24f, -1.0f);
						}
					} else {
						objRakutenPtGroup.SetActive(false);
					}
				}
			}
		}
	}

	protected override void OnChangeItemData()
	{
		// Plain layout by default; a positive bannerID switches to banner layout and sets the icon
		// resource.
		bool bNormal = true;

		if (itemData == null)
		{
			objText.ChangeText("");
		}
		else
		{
			objText.ChangeText(itemData.name);

			if (itemData.bannerID > 0)
			{
				bNormal = false;
				eventBannerIcon.resourceID = itemData.bannerID;
			}
		}

			// itemData may be null here, as the branch above allows it to be.
			if (itemData != null && itemData.dungeonType == EventDungeonDataOne.DungeonType.Daily)
			{
					// A positive daily clear count shows the second daily text, otherwise the
					// first.
					if (GameData.Instance.selfData.nDailyDungeonClear > 0)
					{
						objDailyText1.SetActive(false);
						objDailyText2.SetActive(true);
					}
					else
					{
						objDailyText1.SetActive(true);
						objDailyText2.SetActive(false);
					}
			}
		else
			{
				objDailyText1.SetActive(false);
				objDailyText2.SetActive(false);
			}

		//ここから
		ConstDungeonEvent data = itemData != null && itemData.nEventID < ConstData.Instance.dungeonEvent.Length
			? ConstData.Instance.dungeonEvent[itemData.nEventID]
				: null;
		// Event IDs inside the constant table look up their event data; one-time events hide both
		// daily texts and show the once text.
		if (data != null) {
			if (data.isOnce) {
				objDailyText1.SetActive(false);
				objDailyText2.SetActive(false);
				objOnceText.SetActive(true);
			}
		}
		//ここまで

		normalBannerParent.SetActive(bNormal);
		stillBannerParent.SetActive(!bNormal);

		// The layout fixes which countdown object Update writes to and the base bound height.
		if (bNormal) {
			objRemainTime = objRemainTimeNormal;
			boundObject.bound = new Rect(0, 0, 5.4f, 0.88f);
		} else {
			objRemainTime = objRemainTimeBanner;
			boundObject.bound = new Rect(0, 0, 5.4f, 1.2f);
		}

		if (itemData != null) {
			// Each rate is a percentage where 100 means unchanged, and each other value adds a
			// part to the text, separated by spaces. Values not divisible by 100 print one decimal
			// (150 gives 1.5); others use integer division (200 gives 2).
			int nExp = LimitEventData.GetLimitCampaign_BattleResult_Exp(itemData.dungeonList);
			int nCredit = LimitEventData.GetLimitCampaign_BattleResult_Credit(itemData.dungeonList);
			int nDrop = LimitEventData.GetLimitCampaign_BattleResult_Drop(itemData.dungeonList);
			int nEnergy = LimitEventData.GetLimitCampaign_Energy(itemData.dungeonList);

			if (nExp != 100 || nCredit != 100 || nDrop != 100 || nEnergy != 100) {
				GameObject objChild = limitEventParent.FindFromNameInChild("LimitEventText");
				if (objChild != null) {
					string textStr = null;
					if (nExp != 100) {
						textStr = "経験値".Localize();
						if (nExp % 100 != 0) {
							textStr += (nExp / 100f).ToString("0.0");
						} else {
							textStr += (nExp / 100).ToString();
						}
						textStr += "倍".Localize();
					}
					if (nCredit != 100) {
						if (textStr != null) {
							textStr += " ";
						}
						textStr += "クレジット".Localize();
						if (nCredit % 100 != 0) {
							textStr += (nCredit / 100f).ToString("0.0");
						} else {
							textStr += (nCredit / 100).ToString();
						}
						textStr += "倍".Localize();
					}
					if (nDrop != 100) {
						if (textStr != null) {
							textStr += " ";
						}
						textStr += "ドロップ".Localize();
						if (nDrop % 100 != 0) {
							textStr += (nDrop / 100f).ToString("0.0");
						} else {
							textStr += (nDrop / 100).ToString();
						}
						textStr += "倍".Localize();
					}
					if (nEnergy != 100) {
						if (textStr != null) {
							textStr += " ";
						}
						textStr += "消費霊力".Localize();
						// Energy prints 1/2 for exactly 50, otherwise the raw percentage, e.g. 80
						// prints 80%.
						if (nEnergy == 50) {
							textStr += "1/2";
						} else {
							textStr += nEnergy.ToString();
							textStr += "%";
						}
					}
				    objChild.ChangeText(textStr);
				}
				limitEventParent.SetActive(true);
				// With the campaign line shown, the bound grows for either layout, and the three
				// parents move 0.3 along their own y axes.
				if (bNormal) {
					boundObject.bound = new Rect(0, 0, 5.4f, 1.3f);
				} else {
					boundObject.bound = new Rect(0, 0, 5.4f, 1.6f);
				}
				normalBannerParent.transform.Translate(0, 0.3f, 0.0f);
				stillBannerParent.transform.Translate(0, 0.3f, 0.0f);
				limitEventParent.transform.Translate(0, 0.3f, 0.0f);
			}

			//エリア手直し
			if (objRakutenPtGroup != null) {
                // Same badge logic as Update, but it stores the count unconditionally and hides
                // the badge for other rows, so Update compares against the current count.
                if (itemData.dungeonType == EventDungeonDataOne.DungeonType.RakutenReward && NetConf.IsRakutenRewardOpen)
                {
                    nUnclaimed = RakutenReward.GetInstance().GetUnclaimedCount();
					if (nUnclaimed > 0) {
						objRakutenPtGroup.SetActive(true);
						objRakutenPtText.ChangeText(nUnclaimed.ToString());
						if (itemData.bannerID == 0) {
							objRakutenPtGroup.transform.localPosition = new Vector3(2.5f, 0.24f, -1.0f);
						}
					} else {
						objRakutenPtGroup.SetActive(false);
					}
				} else {
					objRakutenPtGroup.SetActive(false);
				}
			}
		}
	}
}
