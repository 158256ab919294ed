/*
 * Builds the event-dungeon list by laying out one flat index space over several sources in a fixed
 * order: the server dungeons in GameWorkData.Instance.eventDungeon, a computed list of additional
 * event types, then debug, assault and skill-upgrade slots. GetItemNum adds up the size of each
 * block. GetDungeonType maps a flat index to its block and an offset inside it, and GetItemData
 * turns that into an EventDungeonDataOne, either a stored one or one built on demand. isEnabled
 * gives each row's selectable state and reason text, and the sort overrides order rows by nSortID.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;


public class HomeEventDungeonSelect : SelectDlgBase<HomeEventDungeonSelectItem, EventDungeonDataOne>
{
	/// <summary>
	/// Block kinds returned by GetDungeonType; the order of its checks, not the order of these
	/// values, sets the index layout.
	/// </summary>
	enum DungeonType
	{
		Normal,
		Additional,
		Debug,
		AssaultEvent,
		SkillUpgrade,
	}

	/// <summary>
	/// Stores the names of the selection and cancel handlers in the base class fields.
	/// </summary>
	public HomeEventDungeonSelect()
		: base()
	{
		methodSelected = "OnSelectEventDungeon";
		methodCanceled = "OnCancelEventDungeon";
	}



	protected override void OnAwake()
	{
		base.OnAwake();

		// Clears the assault event's after-battle flag and any selected event ID each time the
		// dialog wakes.
		GameWorkData.Instance.dataAssaultEvent.bAfterBattle = false;
		ScriptController.Instance.ClearSelectedEventID();

		Hook_HelpMessage();
	}

	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Re-checks row enable state every frame after the base update.
		UpdateEnableStatus();
	}


	/// <summary>
	/// Rebuilt on every read from current game state, so its count and order can differ between
	/// calls; GetItemNum, GetDungeonType and GetItemData each read it separately. Lottery gacha
	/// entries get consecutive enum values starting at LotteryGachaData, one per valid gacha,
	/// because i counts only valid ones: valid entries at positions 0 and 2 of cGachaData become
	/// LotteryGachaData+0 and LotteryGachaData+1.
	/// </summary>
	protected System.Collections.Generic.List<EventDungeonDataOne.DungeonType> AdditionalEventTypes
	{
		get
		{
			System.Collections.Generic.List<EventDungeonDataOne.DungeonType> list = new System.Collections.Generic.List<EventDungeonDataOne.DungeonType>();
			if (GameWorkData.Instance.rankMatchEvent.isValid()) {
				list.Add (EventDungeonDataOne.DungeonType.RankMatchEvent);
			}
			if (NetConf.IsRakutenRewardOpen && ClientSettingData.Instance.isRakutenRewardOn) {
				list.Add (EventDungeonDataOne.DungeonType.RakutenReward);
			}
			if (GameWorkData.Instance.dataCoopEvent.isValid()) {
				list.Add (EventDungeonDataOne.DungeonType.CoopEvent);
			}
			if (GameWorkData.Instance.dataLotteryGacha.isValid()) {
				int i = 0;
				foreach (LotteryGachaData data in GameWorkData.Instance.dataLotteryGacha.cGachaData) {
					if (data.isValid()) {
						list.Add((EventDungeonDataOne.DungeonType)((int)EventDungeonDataOne.DungeonType.LotteryGachaData + i));
						i++;
					}
				}
			}
			return list;
		}
	}
	/// <summary>
	/// Returns null outside the open period; otherwise returns a permanent entry with event ID 0,
	/// no dungeon list, the configured banner and sort ID 0, one lower than the skill-upgrade
	/// entry.
	/// </summary>
	public EventDungeonDataOne CreateRakutenRewardEventDataOne()
	{
		//楽天リワードが開催期間外の場合
		if (!NetConf.IsRakutenRewardOpen) {
			return null;
		}

		EventDungeonDataOne dataOne = new EventDungeonDataOne();
		
		dataOne.name = "楽天リワード".Localize();
		dataOne.nEventID = 0;
		dataOne.dungeonType = EventDungeonDataOne.DungeonType.RakutenReward;
		dataOne.dungeonList = null;

		dataOne.bannerID = NetConf.RakutenRewardBannerID;

		dataOne.nSortID = 0;

		dataOne.SetPermament();
		
		return dataOne;
    }
	EventDungeonDataOne CreateDebugEventDataOne(int nID)
	{
        return null;
    }

    /// <summary>
    /// Built fresh on each call: event ID 0, no dungeon list, banner 505, sort ID 1, marked
    /// permanent.
    /// </summary>
    public EventDungeonDataOne CreateSkillUpgradeEventDataOne()
    {
        EventDungeonDataOne dataOne = new EventDungeonDataOne();

        dataOne.name = "スキル強化".Localize();
        dataOne.nEventID = 0;
        dataOne.dungeonType = EventDungeonDataOne.DungeonType.SkillUpgrade;
        dataOne.dungeonList = null;

        dataOne.bannerID = 505;

        dataOne.nSortID = 1;

        dataOne.SetPermament();

        return dataOne;
    }

	/// <summary>
	/// Debug block size is zero, so GetDungeonType never returns Debug.
	/// </summary>
	int GetDebugDungeonNum()
	{
		return 0;
	}
	/// <summary>
	/// The assault block has at most one slot, present whenever arAssaultData has any entry.
	/// </summary>
	int GetAssaultDungeonNum()
	{
		return GameWorkData.Instance.dataAssaultEvent.arAssaultData.Length > 0 ? 1 : 0;
	}
    /// <summary>
    /// Skill upgrade uses the same one-or-zero rule, driven by the active dungeon number.
    /// </summary>
    int GetSkillUpgradeDungeonNum()
    {
        return ConstSkillUpgradeEvent.GetActiveDungeonNumber() > 0 ? 1 : 0;
    }
	/// <summary>
	/// Walks the blocks in order Normal, Additional, Debug, AssaultEvent, SkillUpgrade, subtracting
	/// each block's size so nID ends as the offset inside the matched block. Example: 3 server
	/// dungeons, 2 additional types, no debug, assault present: index 4 gives Additional with nID
	/// 1, index 5 gives AssaultEvent with nID 0, index 6 gives SkillUpgrade.
	/// </summary>
	DungeonType GetDungeonType(int nOrgID, out int nID)
	{
		nID = nOrgID;
		if(nID < GameWorkData.Instance.eventDungeon.dungeons.Length) {
			return DungeonType.Normal;
		}
		nID -= GameWorkData.Instance.eventDungeon.dungeons.Length;
		if(nID < AdditionalEventTypes.Count) {
			return DungeonType.Additional;
		}
		nID -= AdditionalEventTypes.Count;
		if(GetDebugDungeonNum() > 0) {
			if(nID < 1) {
				return DungeonType.Debug;
			}
			nID -= 1;
		}
		if(GetAssaultDungeonNum() > 0) {
			if(nID < 1) {
				return DungeonType.AssaultEvent;
			}
			nID -= 1;
		}
        return DungeonType.SkillUpgrade;
	}

	/// <summary>
	/// Adds the block sizes in the order GetDungeonType walks them; both must change together.
	/// </summary>
	protected override int GetItemNum()
	{
		return (
			GameWorkData.Instance.eventDungeon.dungeons.Length +
			AdditionalEventTypes.Count +
			GetDebugDungeonNum() +
			GetAssaultDungeonNum()+
            GetSkillUpgradeDungeonNum()
			);
	}
	
	/// <summary>
	/// Maps the flat index through GetDungeonType and dispatches per block. A null server entry,
	/// RankingResult, or any additional type not listed falls through to the final null.
	/// </summary>
	protected override EventDungeonDataOne GetItemData(int nOrgID) {
		int nID;
		if(GetDungeonType(nOrgID, out nID) == DungeonType.Normal) {
			if(GameWorkData.Instance.eventDungeon.dungeons[nID] != null) {
				return GameWorkData.Instance.eventDungeon.dungeons[nID];
			}
		}
		else if(GetDungeonType(nOrgID, out nID) == DungeonType.Additional) {
			// nID indexes the freshly built list; the lottery cases subtract the LotteryGachaData
			// base to recover the 0-based count of valid gachas before it.
			EventDungeonDataOne.DungeonType nType = AdditionalEventTypes[nID];
			switch(nType) {
				case EventDungeonDataOne.DungeonType.RankMatchEvent:
					return GameWorkData.Instance.rankMatchEvent.CreateEventDungeonDataOne();
				case EventDungeonDataOne.DungeonType.RankingResult:
					break;
				case EventDungeonDataOne.DungeonType.RakutenReward:
					return CreateRakutenRewardEventDataOne();
				case EventDungeonDataOne.DungeonType.CoopEvent:
					return GameWorkData.Instance.dataCoopEvent.CreateEventDungeonDataOne();
				case EventDungeonDataOne.DungeonType.LotteryGachaData:
				case EventDungeonDataOne.DungeonType.LotteryGachaData1:
				case EventDungeonDataOne.DungeonType.LotteryGachaData2:
				case EventDungeonDataOne.DungeonType.LotteryGachaData3:
					return GameWorkData.Instance.dataLotteryGacha.CreateEventDungeonDataOne( (int)(nType - EventDungeonDataOne.DungeonType.LotteryGachaData) );
			}
		}
		else if(GetDungeonType(nOrgID, out nID) == DungeonType.Debug) {
			return CreateDebugEventDataOne(nID);
		}
		else if(GetDungeonType(nOrgID, out nID) == DungeonType.AssaultEvent) {
			return GameWorkData.Instance.dataAssaultEvent.CreateEventDungeonDataOne();
		}
        else if (GetDungeonType(nOrgID, out nID) == DungeonType.SkillUpgrade)
        {
            return CreateSkillUpgradeEventDataOne();
        }
		return null;
	}

	protected override int GetItemSortScore(EventDungeonDataOne item)
	{
		return item.nSortID;
	}

	/// <summary>
	/// Difference of sort IDs, so lower nSortID orders first; sort IDs 0 and 1 give -1.
	/// </summary>
	protected override int GetItemSortResult(EventDungeonDataOne item, EventDungeonDataOne itemComp)
	{
		return item.nSortID - itemComp.nSortID;
	}

	/// <summary>
	/// Checks ended, app version, then rank limit, returning the first failing reason as text.
	/// nLimitKind 1 caps rank from above (fails when the player level exceeds nLimitValue), and 2
	/// sets a floor (fails below it); 0 and other values pass. Example: kind 2, value 30, level 25
	/// fails with 30 in the text.
	/// </summary>
	protected override bool isEnabled(EventDungeonDataOne item, out string text)
	{
		text = null;
		if (!item.isEnable) {
			text = "終了".Localize();
			return false;
		}
		if (!item.isVersionOK) {
			text = "アプリの更新が必要です".Localize();
			return false;
		}
		if (item.nLimitKind > 0) {
			int nPlayerLevel = GameData.Instance.selfData.nLevel;
			if (item.nLimitKind == 1) {
				if (item.nLimitValue < nPlayerLevel) {
					text = string.Format("ランク{0}以下出撃可".Localize(), item.nLimitValue);
					return false;
				}
			} else if (item.nLimitKind == 2) {
				if (item.nLimitValue > nPlayerLevel) {
					text = string.Format("ランク{0}以上出撃可".Localize(), item.nLimitValue);
					return false;
				}
			}
		}
		return true;
	}
	
    public override string GetHelpMessage()
    {
        return "期間限定ダンジョンです。".Localize();
    }
}
