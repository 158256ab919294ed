/*
 * Describes one player offered for exchange against employ tickets, with a price, a sale window, a
 * permanent flag and an exchange cap. GetAvailableArray resolves the shop's current jewel ID list
 * into these rows through ConstData. ToGiftListData turns one row into a gift dialog entry, using
 * the player's ticket count and the shop's exchange counters from GameData.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ConstJewelPlayerData : ConstBaseData
{
	public ConstJewelPlayerData()
	{
	}

	public int playerID {get;set;}
	public int price	{get;set;}
	public string description	{get;set;}
	public System.DateTime dateSellStart	{get;set;}
	public System.DateTime dateSellEnd	{get;set;}
	public bool isPermanent				{ get; set; }
	public int exchangeMax				{ get; set; }

	protected override bool RW( DataRW data )
	{
		id = (int)data.RW_MS((UInt32)id);
		playerID = data.RW_MS(playerID);
		price = data.RW_MS(price);
		description = data.RW(description);
		dateSellStart = GameFuncs.DateTimeParse(data.RW(dateSellStart.ToString()));
		dateSellEnd = GameFuncs.DateTimeParse(data.RW(dateSellEnd.ToString()));
		isPermanent = data.RW_MS(isPermanent);
		exchangeMax = data.RW_MS(exchangeMax);
		return(true);
	}

	public static ConstJewelPlayerData[] GetAvailableArray()
	{
		var ret = new List<ConstJewelPlayerData>();
		for (int i = 0; i < GameData.Instance.shopData.arJewel.Length; i++)
		{
			// Rows come back in the order of shopData.arJewel, each looked up by its stored ID.
			ret.Add(ConstData.Instance.jewelPlayer[GameData.Instance.shopData.arJewel[i]]);
		}
		return ret.ToArray();
	}

	// ギフト選択ダイアログ 選択肢構築
	public KTUIGiftSelect_Item.ListData ToGiftListData()
	{
		var ret = new KTUIGiftSelect_Item.ListData(id.ToString(), price.ToString(), 3, playerID, 1);
		ret.priceIcon = SpriteCorrecter.SpriteID.Icon_EmployTicket;

		// Limited offers get an end-date notice; a permanent offer shows none.
		if (!isPermanent) ret.notice = dateSellEnd.ToJPTimeString() + StringExtension.Localize("まで");
		// Too few tickets disables the entry. A reached exchange cap below also disables it and
		// overwrites the reason text.
		if (GameData.Instance.selfData.nEmployTicket < price)
		{
			ret.disableReason = StringExtension.Localize("勾玉不足");
			ret.isEnable = false;
		}

		// A cap of zero or less skips the counter entirely. Otherwise the count is taken from the
		// index where this id sits in arJewelExchangeID, read from the same index of
		// arJewelExchangeCount. For example, count 2 with exchangeMax 3 shows 2/3 and stays
		// enabled, while 3/3 disables the entry. An id not in the list counts as 0.
		if (exchangeMax > 0)
		{
			int count = 0;
			if (GameData.Instance.shopData != null)
			{
				int index = -1;
				for (int i = 0; i < GameData.Instance.shopData.arJewelExchangeID.Length; i++)
				{
					if (GameData.Instance.shopData.arJewelExchangeID[i] == id)
					{
						index = i;
						break;
					}
				}
				if (index >= 0)
				{
					count = GameData.Instance.shopData.arJewelExchangeCount[index];
					if (count >= exchangeMax)
					{
						ret.disableReason = StringExtension.Localize("交換上限");
						ret.isEnable = false;
					}
				}
			}
			ret.addInfo = StringExtension.Localize("交換回数:") + count + "/" + exchangeMax;
		}
		return ret;
	}
}
