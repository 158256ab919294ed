/*
 * Selection dialog listing the assault difficulties offered on the currently chosen floor. The
 * base dialog walks ConstData's assaultDifficulty table through GetItemNum and GetItemData, keeps
 * the entries isAdd accepts, orders them with the sort callbacks, and reports the outcome through
 * the method names set in the constructor. The floor's assaultDungeonLevel row holds up to five
 * difficulty IDs in nDifficulty, and only positive ones count. An earlier slot ranks higher: slot
 * 0 scores 5 and slot 4 scores 1. Starting the dialog sets isAssaultFormation.
 */
using System.Collections;
using UnityEngine;

//=============================================
/// <summary>
/// アタッカー候補リスト表示(武将選択画面) 
/// </summary>
//=============================================
public class HomeAssaultEventDifficultySelect : SelectDlgBase<HomeAssaultEventDifficultySelectItem, ConstAssaultDifficulty>
{
	public GameObject prefabAssaultOrder;

	public HomeAssaultEventDifficultySelect()
	{
		methodSelected = "OnSelectAssaultEventDifficulty";
		methodCanceled = "OnCancelAssaultEventDifficulty";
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

		// The enable state of each item is refreshed every frame.
		UpdateEnableStatus();
	}

	protected override bool isAdd( ConstAssaultDifficulty item )	
	{
		// 表示対象の階層を持っているか判定
		if ( GameWorkData.Instance.dataAssaultEvent.selectedData != null && 
			 GameWorkData.Instance.dataAssaultEvent.selectedFloor > 0 )
		{
			ConstAssaultDungeonLevel dData = ConstData.Instance.assaultDungeonLevel[ GameWorkData.Instance.dataAssaultEvent.selectedFloor ];
			for ( int iP = 0; iP < 5; ++iP )
			{
				if ( dData.nDifficulty[iP] <= 0 )
				{
					continue;
				}

				if ( item.id == dData.nDifficulty[iP] )
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// アイテム数を取得.
	/// </summary>
	/// <returns>アイテムの総数.</returns>
	protected override int GetItemNum()
	{
		return ConstData.Instance.assaultDifficulty.Length;
	}

	protected override ConstAssaultDifficulty GetItemData( int nOrgID )
	{
		if ( ConstData.Instance.assaultDifficulty == null )
		{
			return null;
		}

		return ConstData.Instance.assaultDifficulty[nOrgID];
	}

    protected override int GetItemSortScore(ConstAssaultDifficulty item)
    {
        if (GameWorkData.Instance.dataAssaultEvent.selectedData != null &&
            GameWorkData.Instance.dataAssaultEvent.selectedFloor > 0)
        {
            ConstAssaultDungeonLevel dData = ConstData.Instance.assaultDungeonLevel[GameWorkData.Instance.dataAssaultEvent.selectedFloor];
            for (int iP = 0; iP < 5; ++iP)
            {
                if (dData.nDifficulty[iP] <= 0)
                {
                    continue;
                }

                if (item.id == dData.nDifficulty[iP])
                {
                    // For example, an ID in slot 1 scores 4; IDs not on the floor score 0.
                    return 5 - iP;
                }
            }
        }

        return 0;
    }

	protected override int GetItemSortResult(ConstAssaultDifficulty item, ConstAssaultDifficulty itemComp)
	{
        int nCorrectNum = 0;
        int nCorrectNumComp = 0;
        if (GameWorkData.Instance.dataAssaultEvent.selectedData != null &&
            GameWorkData.Instance.dataAssaultEvent.selectedFloor > 0)
        {
            ConstAssaultDungeonLevel dData = ConstData.Instance.assaultDungeonLevel[GameWorkData.Instance.dataAssaultEvent.selectedFloor];
            for (int iP = 0; iP < 5; ++iP)
            {
                if (dData.nDifficulty[iP] <= 0)
                {
                    continue;
                }

                if (item.id == dData.nDifficulty[iP])
                {
                    nCorrectNum = 5 - iP;
                }
                if (itemComp.id == dData.nDifficulty[iP])
                {
                    nCorrectNumComp = 5 - iP;
                }
            }
        }

        // For example, item in slot 1 (4) against itemComp in slot 3 (2) returns 2 − 4 = −2.
        return nCorrectNumComp - nCorrectNum;
	}

	protected override bool isEnabled( ConstAssaultDifficulty item, out string text)
	{
		// Every difficulty offered on the floor is selectable.
		text = null;

		return true;
	}

	public override string GetHelpMessage()
	{
		return "難易度を選択してください。".Localize();
	}

	public IEnumerator OnPushButton(string name)
	{
		if(name == "Order")
		{
			// "Order" opens the order prefab at local z 1. Every name, including Order, is then
			// passed to the base handler.
			var go = Instantiate(prefabAssaultOrder) as GameObject;
			go.transform.localPosition = new Vector3(0, 0, 1f);
			go.Open();
		}
		yield return base.OnPushButton (name);
	}

}
