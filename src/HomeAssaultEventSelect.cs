/*
 * Lists assault dungeons for selection through SelectDlgBase, which calls back here for the count,
 * item data, sort keys and enabled state. arAssaultData supplies the rows. When dbAssaultData has
 * a positive nEventID, an event is already in progress: the stop and formation controls are
 * revealed on start and selection is limited to that event. Enabled status is re-evaluated every
 * frame through OnUpdate.
 */
using System;
using UnityEngine;

public class HomeAssaultEventSelect : SelectDlgBase<HomeAssaultEventSelectItem, AssaultDungeonData>
{
	public HomeAssaultEventSelect()
	{
		this.methodSelected = "OnSelectAssaultEvent";
		this.methodCanceled = "OnCancelAssaultEvent";
	}

	// Use this for initialization
	protected override void OnAwake()
	{
		base.OnAwake();
		this.Hook_HelpMessage();
	}

	// Use this for initialization
	protected override void OnStart()
	{
		base.OnStart();
		GameWorkData.Instance.isAssaultFormation = false;
		if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData != null)
		{
			if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID > 0)
			{
				this.gameObject.FindFromNameInChild("AssaultStop").SetActive(true);
				this.gameObject.FindFromNameInChild("AssaultFormation").SetActive(true);
			}
		}
	}

	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		this.UpdateEnableStatus();
	}

	protected override int GetItemNum()
	{
		return GameWorkData.Instance.dataAssaultEvent.arAssaultData.Length;
	}

	/// <summary>
	/// An index past the array end yields a fresh AssaultDungeonData rather than null, while a null
	/// array slot is passed back as null.
	/// </summary>
	protected override AssaultDungeonData GetItemData(int nOrgID)
	{
		if(nOrgID >= GameWorkData.Instance.dataAssaultEvent.arAssaultData.Length)
		{
			return new AssaultDungeonData();
		}
		if(GameWorkData.Instance.dataAssaultEvent.arAssaultData[nOrgID] == null)
		{
			return null;
		}
		return GameWorkData.Instance.dataAssaultEvent.arAssaultData[nOrgID];
	}

	protected override int GetItemSortScore(AssaultDungeonData item)
	{
		if(item.nEventID == 0)
		{
			return 0;
		}
		var c = ConstData.Instance.assaultDungeon[item.nEventID];
		return c.nSort;
	}

	/// <summary>
	/// An item with nEventID 0 gives -1, checked first, so two such items also give -1. Otherwise
	/// the result is the compared item's nSort minus this item's; for example, sorts 3 and 5 give
	/// 2.
	/// </summary>
	protected override int GetItemSortResult(AssaultDungeonData item, AssaultDungeonData itemComp)
	{
		if(item.nEventID == 0)
		{
			return -1;
		}
		if(itemComp.nEventID == 0)
		{
			return 1;
		}
		var c = ConstData.Instance.assaultDungeon[item.nEventID];
		var c1 = ConstData.Instance.assaultDungeon[itemComp.nEventID];
		return (c1.nSort - c.nSort);
	}

	protected override bool isEnabled(AssaultDungeonData item, out string text)
	{
		text = null;
		if(item.nEventID == 0)
		{
			return true;
		}
		// End time and server time are compared as seconds taken from their ticks; at or past the
		// end, the item is disabled with the ended label.
		var span = TimeSpan.FromTicks(item.dEnd.Display.Ticks);
		if(span.TotalSeconds - TimeSpan.FromTicks(NetworkDateTime.ServerTimeNow.Ticks).TotalSeconds <= 0)
		{
			text = "終了".Localize();
			return false;
		}

		// While an event is in progress, every item with a nonzero ID is disabled once the live
		// remaining count reaches zero; otherwise only the in-progress event stays enabled.
		if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData != null && GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID > 0)
		{
			if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nRemain <= 0)
			{
				return false;
			}
		}
		if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData != null)
		{
			if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID > 0)
			{
				if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID != item.nEventID)
				{
					return false;
				}
			}
		}
		
		return true;
	}

	public override string GetHelpMessage()
	{
		return "攻略先を選択してください。".Localize();
	}
}
