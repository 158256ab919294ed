/*
 * Lists the expedition difficulty rows from ConstData.Instance.expeditionDifficulty whose
 * nExpeditionDungeonID equals the nDungeonID of cSelectedExpedition, in a select dialog sorted by
 * nDifficulty. The constructor stores the names OnSelectExpeditionDifficulty and
 * OnCancelExpeditionDifficulty in methodSelected and methodCanceled for the base dialog.
 * GetItemNum and GetItemData apply the same filter, so index nOrgID maps to the nOrgID-th matching
 * row. Every row is enabled.
 */
using UnityEngine;

public class HomeExpeditionDifficultySelect : SelectDlgBase<HomeExpeditionDifficultySelectItem, ConstExpeditionDifficulty>
{
	/// <summary>
	/// Must be assigned before the base dialog counts or fetches items, because both filters read
	/// its nDungeonID without a null check.
	/// </summary>
	public ExpeditionDataOne	cSelectedExpedition = null;
	
	public HomeExpeditionDifficultySelect()
	{
		// コールするメソッドを指定します。
		this.methodSelected = "OnSelectExpeditionDifficulty";
		this.methodCanceled = "OnCancelExpeditionDifficulty";
    }
	
	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
	}
	
	/// <summary>
	/// 毎フレーム呼び出されます。
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		// アイテムの有効・無効の更新
		this.UpdateEnableStatus();
	}
	
	/// <summary>
	/// 項目の数を取得します。
	/// </summary>
	/// <returns></returns>
	protected override int GetItemNum()
	{
		int		count = 0;
		
		// Counts matches only; null table entries are skipped, so the count can be smaller than
		// the table length.
		for ( int i = 0; i < ConstData.Instance.expeditionDifficulty.Length; i++ )
		{
			ConstExpeditionDifficulty	difficulty = ConstData.Instance.expeditionDifficulty[i];
			
			if ( difficulty != null && difficulty.nExpeditionDungeonID == this.cSelectedExpedition.nDungeonID )
				count++;
		}

		return count;
	}
	
	/// <summary>
	/// 項目データを取得します。
	/// </summary>
	/// <param name="nOrgID"></param>
	/// <returns></returns>
	protected override ConstExpeditionDifficulty GetItemData( int nOrgID )
	{
		// count holds the position among matching rows only, so for matches at table indices 2, 5
		// and 9, nOrgID 1 returns the row at index 5.
		int		count = 0;

		for ( int i = 0; i < ConstData.Instance.expeditionDifficulty.Length; i++ )
		{
			ConstExpeditionDifficulty	difficulty = ConstData.Instance.expeditionDifficulty[i];

			if ( difficulty != null && difficulty.nExpeditionDungeonID == this.cSelectedExpedition.nDungeonID )
			{
				if ( count == nOrgID )
					return ConstData.Instance.expeditionDifficulty[i];

				count++;
			}
		}

		// Reached when nOrgID is at or past the number of matches for this dungeon.
		return null;
	}

	/// <summary>
	/// 項目データからソートスコアを返します。
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	protected override int GetItemSortScore( ConstExpeditionDifficulty item )
	{
		// The raw difficulty value serves as the sort score, matching the comparison in
		// GetItemSortResult.
		return item.nDifficulty;
	}
	
	/// <summary>
	/// 項目データからソート結果を返します。
	/// </summary>
	/// <param name="item"></param>
	/// <param name="itemComp"></param>
	protected override int GetItemSortResult( ConstExpeditionDifficulty item, ConstExpeditionDifficulty itemComp )
	{
		// ソートスコアを比較(nDifficulty)
		return item.nDifficulty - itemComp.nDifficulty;
	}
	
	/// <summary>
	/// 項目データから有効・無効を返します。
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	protected override bool isEnabled( ConstExpeditionDifficulty item, out string text )
	{
		// No difficulty is ever disabled, so no reason text is given.
		text = null;
		return true;
	}
    public override string GetHelpMessage()
    {
        // The whole help sentence is localized as one key.
        return ("遠征の難易度を選択してください。").Localize();
    }
}
