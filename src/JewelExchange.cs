/*
 * Shows the jewel shop entries from the player's shop data as a selectable list dialog, filtered
 * by a player category. RefreshList rebuilds the filtered entries and redraws the list; it runs on
 * start and whenever UpdateCategory changes the category. The detail action opens a status viewer
 * over the same filtered players. Choosing a row sends the row's id and price to the receiver as
 * "OnPurchase". Cancel, the back button and a forced close all exit the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 名将強行交換ダイアログ
/// </summary>
public class JewelExchange : SelectDlgBase<KTUIGiftSelect_Item, KTUIGiftSelect_Item.ListData>
{
	public ExchangeParams objParams;

	/// <summary>
	/// Filtered entries in display order; a row's index here is the nID that GetItemData receives.
	/// </summary>
	protected List<ConstJewelPlayerData> menus;

	protected ShopJewelMain.PlayerCategory nCategory;

	public JewelExchange()
	{
		menus = new List<ConstJewelPlayerData>();

		methodSelected = "OnSelectListSelect";
		methodCanceled = "OnCancelListSelect";
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		this.gameObject.SetLayerChildAll(this.gameObject, 0);
	}

	protected override void OnStart()
	{
		base.OnStart();

		RefreshList();

		// Unity's object check means an unassigned or destroyed objParams skips the refresh of the
		// ticket count.
		if(objParams)
		{
			objParams.RefreshParams(GameData.Instance.selfData.nEmployTicket);
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	protected override void OnExit()
	{
		this.gameObject.CloseDirect();
	}

	// ここより上はテンプレです

	protected override void OnDetail(KTUIGiftSelect_Item.ListData item)
	{
		ConstPlayerData player = null;
		List<ConstPlayerData> list = new List<ConstPlayerData>();

		// Applies the same category filter as RefreshList but collects player data, so the viewer
		// pages through exactly the visible players; player stays null when no playerID matches
		// item.detail, and then nothing opens.
		for(int i = 0 ; i < GameData.Instance.shopData.arJewel.Length ; i++)
		{
			var data = ConstData.Instance.jewelPlayer[GameData.Instance.shopData.arJewel[i]];
			var menu = ConstData.Instance.playerData[data.playerID];

			if((nCategory == ShopJewelMain.PlayerCategory.E_PLAYER &&  !menu.IsMentorBushou()) ||
				(nCategory == ShopJewelMain.PlayerCategory.E_MENTOR && menu.IsMentorBushou()))
			{
				list.Add(menu);

				if(item.detail == data.playerID)
				{
					player = menu;
				}
			}
		}

		if(player != null)
		{
			KTUIRoot.PlayerStatusList(list.ToArray(), player, false, true, 0);
		}
	}

	protected override bool OnSelected(Result result)
	{
		if(objectReciever != null)
		{
			// Both values are strings on the list item, so int.Parse throws if either is not a
			// plain integer; the receiver gets a two-element array with the id first.
			int[] param = new int[] { int.Parse(result.item.id), int.Parse(result.item.price) };
			objectReciever.SendMessage("OnPurchase", param, SendMessageOptions.DontRequireReceiver);
		}

		return false;
	}

	protected override void OnCanceled()
	{
		Exit();
	}

	public override IEnumerator OnPushBackButton()
	{
		// The back button behaves as a cancel and then plays the dialog sound.
		OnCanceled();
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
		return item.isEnable;
	}

	protected override int GetItemNum()
	{
		if(menus == null) return 0;
		return menus.Count;
	}

	protected override KTUIGiftSelect_Item.ListData GetItemData(int nID)
	{
		// 個数オーバー
		if(menus != null && 0 <= nID && nID < menus.Count)
		{
			return menus[nID].ToGiftListData();
		}
		// 結果がない
		return null;
	}

	public void UpdateCategory(ShopJewelMain.PlayerCategory category)
	{
		// The category must be stored first, because RefreshList filters by nCategory.
		nCategory = category;
		RefreshList();
	}

	protected void RefreshList()
	{
		if(menus != null)
		{
			menus.Clear();
		}

		for(int i = 0 ; i < GameData.Instance.shopData.arJewel.Length ; i++)
		{
			var data = ConstData.Instance.jewelPlayer[GameData.Instance.shopData.arJewel[i]];
			var player = ConstData.Instance.playerData[data.playerID];

			// E_PLAYER keeps entries whose player is not a mentor and E_MENTOR keeps mentors; any
			// other category value keeps nothing, which leaves an empty list.
			if((nCategory == ShopJewelMain.PlayerCategory.E_PLAYER && !player.IsMentorBushou()) ||
				(nCategory == ShopJewelMain.PlayerCategory.E_MENTOR && player.IsMentorBushou()))
			{
				menus.Add(data);
			}
		}

		// UpdateList comes after the rebuild, so any rows it reads already reflect the new filter.
		UpdateList();
	}
}
