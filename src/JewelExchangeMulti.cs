/*
 * Shows the jewel-exchange lineup as a selectable list filtered to one player category, and passes
 * a chosen entry upward. RefreshList reads the shop's jewel keys and looks each one up in the
 * constant tables. It keeps the entries whose player matches nCategory (mentor or not) and then
 * asks the base list to rebuild. GetItemNum and GetItemData serve the base list from that menus
 * list, and UpdateCategory is the entry point used when the category changes. A selection goes to
 * objectReciever as an OnPurchase message carrying the entry's id and price; cancel, back and
 * force close all close the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JewelExchangeMulti : SelectDlgBase<JewelPlayerListItem, KTUIGiftSelect_Item.ListData>
{
	public ExchangeParams objParams;

	protected override void OnAwake()
	{
		base.OnAwake();
		
		// レイヤ
		this.gameObject.SetLayerChildAll(this.gameObject, 0);
	}

	protected override void OnStart()
	{
		base.OnStart();
		
		// Until UpdateCategory is called, nCategory keeps its default value E_PLAYER (0), so the
		// first list shows non-mentor players.
		RefreshList();

		// Shows the current ticket balance beside the list.
		if ( objParams != null ) { objParams.RefreshParams( GameData.Instance.selfData.nEmployTicket ); }
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
	}
	
	protected override void OnExit()
	{
		GameObjectExtension.CloseDirect(gameObject);
	}

	/// <summary>
	/// Opens the status viewer on the tapped entry, paging through the same category-filtered
	/// players that RefreshList shows. item.detail holds a player ID; if no listed player has that
	/// ID, nothing opens.
	/// </summary>
	protected override void OnDetail(KTUIGiftSelect_Item.ListData item)
	{
		ConstPlayerData constPlayerData = null;

		List<ConstPlayerData> menus = new List<ConstPlayerData>();
		for ( int i = 0; i < GameData.Instance.shopData.arJewel.Length; ++i )
		{
			ConstJewelPlayerData jewelPlayer = ConstData.Instance.jewelPlayer[GameData.Instance.shopData.arJewel[i]];
			ConstPlayerData setPlayerData = ConstData.Instance.playerData[jewelPlayer.playerID];
			
			// This is the same filter as in RefreshList; the two must stay in step so the viewer
			// pages through exactly the rows of the list.
			if (nCategory == ShopJewelMain.PlayerCategory.E_PLAYER && !setPlayerData.IsMentorBushou() || 
				nCategory == ShopJewelMain.PlayerCategory.E_MENTOR && setPlayerData.IsMentorBushou())
			{
				menus.Add(setPlayerData);
				if (item.detail == jewelPlayer.playerID)
				{
					constPlayerData = setPlayerData;
				}
			}
		}

		if ( constPlayerData != null )
		{
			KTUIRoot.PlayerStatusList(menus.ToArray(), constPlayerData, false, true);
		}
	}


	protected override bool OnSelected(Result result)
	{
		if ( objectReciever != null )
		{
			// Both strings are parsed as integers, so a non-numeric id or price throws here.
			// ShopJewelMain.OnPurchase reads index 0 as the exchange ID and index 1 as the price
			// shown in its quantity prompt.
			int[] nParams = new int[]{ int.Parse(result.item.id), int.Parse(result.item.price) };// 購入されたプレイヤーのIDと、価格
			objectReciever.SendMessage("OnPurchase", nParams, SendMessageOptions.DontRequireReceiver);
		}
		// Returns false whether or not a receiver is set.
		return false;
	}

	protected override void OnCanceled()
	{
		Exit();
	}
	
	public override IEnumerator OnPushBackButton()
	{
		OnCanceled();
		// The dialog is cancelled first, and the sound plays afterwards.
		SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
		yield break;
	}
	
	protected override void OnForceClose()
	{
		OnCanceled();
	}
	
	protected override bool isEnabled(KTUIGiftSelect_Item.ListData item, out string text)
	{
		text = item.disableReason;
		return (item.isEnable);
	}

	protected override int GetItemNum()
	{
		if (menus == null)
			return 0;

		return menus.Count;
	}
	
	/// <summary>
	/// Indexes outside the list, or a null list, return null instead of throwing.
	/// </summary>
	protected override KTUIGiftSelect_Item.ListData GetItemData(int nID)
	{
		if (menus != null)
		{
			if (nID >= 0 && nID < menus.Count)
			{
				return menus[nID].ToGiftListData();
			}
		}

		return null;
	}
	
	protected List<ConstJewelPlayerData> menus      = new List<ConstJewelPlayerData>();// リスト要素格納用
	protected ShopJewelMain.PlayerCategory nCategory;					   			  // カテゴリ

	public JewelExchangeMulti()
	{
		methodSelected = "OnSelectListSelect";
		methodCanceled = "OnCancelListSelect";
	}

	public void UpdateCategory(ShopJewelMain.PlayerCategory category)
	{
		nCategory = category;
		RefreshList();
	}

	/// <summary>
	/// リストを再構築
	/// </summary>
	protected void RefreshList()
	{
		if (menus != null) { menus.Clear(); }
		
		for ( int i = 0; i < GameData.Instance.shopData.arJewel.Length; ++i )
		{
			ConstJewelPlayerData jewelPlayer = ConstData.Instance.jewelPlayer[GameData.Instance.shopData.arJewel[i]];
			ConstPlayerData playerData = ConstData.Instance.playerData[jewelPlayer.playerID];
			
			// E_PLAYER keeps non-mentor players and E_MENTOR keeps mentors; any other value, such
			// as E_NUM, matches nothing and leaves the list empty.
			if (nCategory == ShopJewelMain.PlayerCategory.E_PLAYER && !playerData.IsMentorBushou() || 
			    nCategory == ShopJewelMain.PlayerCategory.E_MENTOR && playerData.IsMentorBushou())
			{
				menus.Add(jewelPlayer);
			}
		}

		// The base list is rebuilt only after menus has been fully refilled.
		UpdateList();
	}
}
