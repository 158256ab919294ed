/*
 * Selection dialog listing the assault floors of the selected event, meaning rows whose nCategory
 * equals its nEventID. Rows are ordered by ascending nSortID, for example 3 before 7 because 3 − 7
 * is −4. A floor is enabled only when the player's last attempt level equals its nNeedClear.
 * Without stored assault data, every listed floor is enabled. Starting the dialog sets
 * isAssaultFormation.
 */
using UnityEngine;

//=============================================
/// <summary>
/// アタッカー候補リスト表示(武将選択画面) 
/// </summary>
//=============================================
public class HomeAssaultEventLevelSelect : SelectDlgBase<HomeAssaultEventLevelSelectItem, ConstAssaultDungeonLevel>
{
	public HomeAssaultEventLevelSelect()
	{
		methodSelected = "OnSelectAssaultEventLevel";
		methodCanceled = "OnCancelAssaultEventLevel";
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		GameWorkData.Instance.isAssaultFormation = true;
	}

	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		UpdateEnableStatus();
	}

	protected override bool isAdd( ConstAssaultDungeonLevel item )	
	{
		// 一致するイベントIDを持っているか判定
		if ( GameWorkData.Instance.dataAssaultEvent.selectedData != null && 
			 item.nCategory == GameWorkData.Instance.dataAssaultEvent.selectedData.nEventID )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// アイテム数を取得.
	/// </summary>
	/// <returns>アイテムの総数.</returns>
	protected override int GetItemNum()
	{
		return ConstData.Instance.assaultDungeonLevel.Length;
	}

	protected override ConstAssaultDungeonLevel GetItemData( int nOrgID )
	{
		if ( ConstData.Instance.assaultDungeonLevel == null )
		{
			return null;
		}

		return ConstData.Instance.assaultDungeonLevel[nOrgID];
	}

    protected override int GetItemSortScore(ConstAssaultDungeonLevel item)
    {
        return item.nSortID;
    }

    protected override int GetItemSortResult(ConstAssaultDungeonLevel item, ConstAssaultDungeonLevel itemComp)
	{
		return item.nSortID - itemComp.nSortID;
	}

	protected override bool isEnabled( ConstAssaultDungeonLevel item, out string text)
	{
		text = null;

		// 攻略済みかどうかで判定
		if ( GameWorkData.Instance.dataAssaultEvent.dbAssaultData != null &&
			 GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nLastAttemptLevel != item.nNeedClear )
		{
			return false;
		}

		return true;
	} 

	public override string GetHelpMessage()
	{
		return "攻略する階層を選択してください。".Localize();
	}
}
