/*
 * Select dialog listing the expeditions in GameWorkData.Instance.expedition.expeditions, ordered
 * by nSortID. The constructor stores the OnSelectExpedition and OnCancelExpedition names for the
 * base dialog, and OnStart sets GameWorkData's isExpeditionFormation flag. GetItemNum counts every
 * slot, while GetItemData returns null for slots whose nDungeonID is 0. ShowDetail is a coroutine
 * that instantiates the detail prefab, fills it with the expedition and waits until its Back
 * button sets isClosed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomeExpeditionSelect : SelectDlgBase<HomeExpeditionSelectItem, ExpeditionDataOne>
{
	/// <summary>
	/// Prefab expected to carry a HomeExpeditionShowDetail component, read by ShowDetail.
	/// </summary>
	public	GameObject	prefabExpeditionShowDetail = null;

	public HomeExpeditionSelect()
	{
		// コールするメソッドを指定します。
		this.methodSelected = "OnSelectExpedition";
		this.methodCanceled = "OnCancelExpedition";
    }
	
	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		GameWorkData.Instance.isExpeditionFormation = true;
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
		// Counts every slot, including ones with nDungeonID 0 that GetItemData turns into null.
		return GameWorkData.Instance.expedition.expeditions.Length;
	}
	
	/// <summary>
	/// 項目データを取得します。
	/// </summary>
	/// <param name="nOrgID"></param>
	/// <returns></returns>
	protected override ExpeditionDataOne GetItemData( int nOrgID )
	{
		// A dungeon ID of 0 marks an empty slot, so it yields no item data.
		if ( GameWorkData.Instance.expedition.expeditions[nOrgID].nDungeonID == 0 )
			return null;
		return GameWorkData.Instance.expedition.expeditions[nOrgID];
	}

	/// <summary>
	/// 項目データからソートスコアを返します。
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	protected override int GetItemSortScore( ExpeditionDataOne item )
	{
		// The sort score is the expedition's nSortID.
		return item.nSortID;
	}
	
	/// <summary>
	/// 項目データからソート結果を返します。
	/// </summary>
	/// <param name="item"></param>
	/// <param name="itemComp"></param>
	protected override int GetItemSortResult( ExpeditionDataOne item, ExpeditionDataOne itemComp )
	{
		// ソートスコアを比較(nSortID)
		return itemComp.nSortID - item.nSortID;
	}
	
	/// <summary>
	/// 項目データから有効・無効を返します。
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	protected override bool isEnabled( ExpeditionDataOne item, out string text )
	{
		text = null;
		// Every expedition is selectable, with no reason text.
		return true;
	}

	protected override void OnDetail( ExpeditionDataOne data )
	{
	}
	
	private IEnumerator ShowDetail( ExpeditionDataOne data )
	{
		GameObject		obj = GameObject.Instantiate(prefabExpeditionShowDetail) as GameObject;
		obj.transform.localPosition = new Vector3(0f, 0f, 10f);

		HomeExpeditionShowDetail	script = obj.GetComponent<HomeExpeditionShowDetail>();
		// Data is pushed only when the component exists, but the wait loop below reads script
		// either way.
		if ( script != null )
			script.Set( data );

		obj.Open();

		// Yields once per frame until HomeExpeditionShowDetail.OnPushButton("Back") closes the
		// window and sets isClosed.
		while ( script.isClosed == false )
		{
			yield return null;
		}
	}
    public override string GetHelpMessage()
    {
        // The two sentences are joined with a tab and localized as a single key.
        return ("遠征の行き先を選択してください。"
			+ "\t"
			+ "調査進捗に応じ、大成功時に特殊魔境を発見することがあります。").Localize();
    }
}
