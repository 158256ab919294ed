/*
 * Models one gift entry. RecieveData copies the server's NetworkData fields into typed properties,
 * and RWInside reads or writes the same fields in a fixed order for local save data. isCollectable
 * and CanGetNum read the shared GameData.Instance and ConstData.Instance singletons to compare
 * current holdings against slot limits, per-item stack limits and fixed per-resource caps, so
 * their answers depend on the state of those singletons at call time. GetName builds a display
 * label from a gift type, detail ID and count, taking item names from ConstData tables.
 */
using UnityEngine;
using System;

public class GiftData : SavedBaseData
{
	public enum E_SENDER_TYPE
	{
		INVALID = 0,
		ADMIN = 1,
		USER = 2,
		SERIAL_CODE = 3,
	}

	public enum E_GIFT_TYPE
	{
		MSG = 0,
		RESOURCE = 1,
		WEAPON = 2,
		PLAYER = 3,
		CONSUMABLE = 4,
		SENGOKU = 5,
		FRIEND_APPLY = 6,
		ITEM_PACK = 7,
		WARGOD = 8,
	}

	public enum E_RESOURCE_TYPE
	{
		INVALID = 0,
		CREDIT = 1,
		STONE = 2,
		FRIEND_POINT = 3,
		SEARCH_TICKET = 4,
		EMPLOY_TICKET = 5,
		COOP_POINT = 6,
		FORCE_POINT = 7,
	}

	public enum E_GIFT_REASON
	{
		INVALID = 0,

		REWARD = 1,
		OVERFLOW = 2,
		PACK = 3,
		ADMIN = 4,
        SERIAL_CODE = 5,
	}


	/// <summary>
	/// The defaults describe an empty message gift from an INVALID sender, with send and expiry
	/// dates both set to the current local time. senderInfo is created here because RWInside and
	/// RecieveData use it without a null check.
	/// </summary>
	public GiftData()
	{
		nID = 0;
		eSenderType = E_SENDER_TYPE.INVALID;
		nSenderID = 0;
		eGiftType = E_GIFT_TYPE.MSG;
		nGiftDetail = 0;
		nGiftNum = 0;
		nReason = 0;
		strTitle = string.Empty;
		strMsg = string.Empty;
		dSendDate = DateTime.Now;
		dExpireDate = DateTime.Now;
		senderInfo = new FriendData();
	}

	/// <summary>
	/// Builds a gift of the given type, detail ID and count with ADMIN as sender. Every other field
	/// takes the same default as in the parameterless constructor.
	/// </summary>
	public GiftData(E_GIFT_TYPE _eGiftType, int _nGiftDetail, int _GiftNum)
	{
		nID = 0;
		eSenderType = E_SENDER_TYPE.ADMIN;
		nSenderID = 0;
		eGiftType = _eGiftType;
		nGiftDetail = _nGiftDetail;
		nGiftNum = _GiftNum;
		nReason = 0;
		strTitle = string.Empty;
		strMsg = string.Empty;
		dSendDate = DateTime.Now;
		dExpireDate = DateTime.Now;
		senderInfo = new FriendData();
	}

	public ulong nID{ get; set; }					// ギフトID
	public E_SENDER_TYPE eSenderType{ get; set; }	// 贈り主種別
	public ulong nSenderID{ get; set; }				// 贈り主ID（運営はnull）
	public E_GIFT_TYPE eGiftType{ get; set; }		// ギフト種別
	/// <summary>
	/// The meaning depends on eGiftType. For RESOURCE it holds an E_RESOURCE_TYPE value. For
	/// WEAPON, SENGOKU, PLAYER, CONSUMABLE and WARGOD it is the key into the matching ConstData
	/// table.
	/// </summary>
	public int nGiftDetail{ get; set; }				// ギフト種別ID
	public int nGiftNum{ get; set; }				// ギフト数
	public int nReason{ get; set; }					// 理由
	public string strTitle{ get; set; }				// タイトル
	public string strMsg{ get; set; }				// ギフトメッセージ
	public DateTime dSendDate{ get; set; }			// 発送日
	public DateTime dExpireDate{ get; set; }		// 有効期限
	public FriendData senderInfo{ get; set; }       // 送付ユーザ情報

	/// <summary>
	/// The same calls serve both saving and loading, so the order of these lines is the stored
	/// layout and must match in both directions. Enums and ints pass through RW_MS as uint casts.
	/// Dates are stored as their ToString text and parsed back with GameFuncs.DateTimeParse.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, System.Object param)
	{
		nID = data.RW(nID);
		eSenderType = (E_SENDER_TYPE)data.RW_MS((uint)eSenderType);
		nSenderID = data.RW(nSenderID);
		eGiftType = (E_GIFT_TYPE)data.RW_MS((uint)eGiftType);
		nGiftDetail = (int)data.RW_MS((uint)nGiftDetail);
		nGiftNum = (int)data.RW_MS((uint)nGiftNum);
		nReason = (int)data.RW_MS((uint)nReason);
		strTitle = data.RW(strTitle);
		strMsg = data.RW(strMsg);
		dSendDate = GameFuncs.DateTimeParse(data.RW(dSendDate.ToString()));
		dExpireDate = GameFuncs.DateTimeParse(data.RW(dExpireDate.ToString()));
		// senderInfo must already exist; both constructors create it.
		senderInfo.RW(data, param);
		return this;
	}

	/// <summary>
	/// Expects a GiftData.NetworkData. The title and message arrive Base64-encoded and are decoded
	/// with DecodeFrom64.
	/// </summary>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData data = _data as NetworkData;

		nID = data.id;
		eSenderType = (E_SENDER_TYPE)data.st;
		nSenderID = data.si;
		eGiftType = (E_GIFT_TYPE)data.gt;
		nGiftDetail = data.gd;
		nGiftNum = data.gn;
		nReason = data.re;
		// A missing title leaves the previous strTitle, which is empty for a fresh instance.
		if(data.ti != null)
		{
			strTitle = data.ti.DecodeFrom64();
		}
		strMsg = data.msg.DecodeFrom64();
		dSendDate = GameFuncs.DateTimeParse(data.sd);
		dExpireDate = GameFuncs.DateTimeParse(data.ed);
		// When no sender info is sent, senderInfo keeps its existing contents.
		if(data.info != null)
		{
			senderInfo.RecieveData(data.info);
		}
		return this;
	}

	/// <summary>
	/// Returns an empty NetworkData; no gift field is copied into it.
	/// </summary>
	public override NetworkData_Base CreateSendData()
	{
		NetworkData data = new NetworkData();
		
		return data;
	}

	/// <summary>
	/// nSelectedCount is added to the current count before the limit check. For example, with a
	/// player limit of 100, 98 players held and 2 selected, 98 + 2 &gt;= 100, so the gift is
	/// refused. Gift types not handled here (MSG, FRIEND_APPLY, ITEM_PACK, WARGOD) and resource IDs
	/// outside the inner switch fall through to true.
	/// </summary>
	public bool isCollectable(int nSelectedCount = 0)
	{
		switch(eGiftType)
		{
		case E_GIFT_TYPE.PLAYER:
			if(GameData.Instance.playerData.ValidCount() + nSelectedCount >= GameData.Instance.selfData.nPlayerLimit)
			{
				return false;
			}
			else
			{
				return true;
			}
		case E_GIFT_TYPE.WEAPON:
		case E_GIFT_TYPE.SENGOKU:
			if(GameData.Instance.selfData.GetTotalItemCount() + nSelectedCount >= GameData.Instance.selfData.nItemLimit)
			{
				return false;
			}
			else
			{
				return true;
			}
		// A consumable needs a free item slot only when none of that kind is held yet. If some are
		// held, it is refused once the held count reaches the table's nEnableStackNum. For
		// example, with a stack limit of 10 and 10 held, the result is false even when slots are
		// free.
		case E_GIFT_TYPE.CONSUMABLE:
			if(GameData.Instance.consumableData.GetConsumableCount(nGiftDetail) == 0 &&
			   GameData.Instance.selfData.GetTotalItemCount() + nSelectedCount >= GameData.Instance.selfData.nItemLimit)
			{
				return false;
			}
			else
			{
				if(GameData.Instance.consumableData.GetConsumableCount(nGiftDetail) >=
				   ConstData.Instance.consumablesData[nGiftDetail].nEnableStackNum)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		// Each resource cap is written inline, and the same numbers appear in CanGetNum, so a cap
		// changed here must be changed there too. Only the current amount is compared, not the
		// amount the gift would add, and nSelectedCount is ignored.
		case E_GIFT_TYPE.RESOURCE:
			switch(nGiftDetail)
			{
			case (int)E_RESOURCE_TYPE.CREDIT:
				if(GameData.Instance.selfData.nCredit >= 99999999)
				{
					return false;
				}
				else
				{
					return true;
				}
			case (int)E_RESOURCE_TYPE.FRIEND_POINT:
				if(GameData.Instance.selfData.nFriendPoint >= 9999)
				{
					return false;
				}
				else
				{
					return true;
				}
			case (int)E_RESOURCE_TYPE.STONE:
				if(GameData.Instance.selfData.nStone >= 9999)
				{
					return false;
				}
				else
				{
					return true;
				}
			case (int)E_RESOURCE_TYPE.EMPLOY_TICKET:
				if(GameData.Instance.selfData.nEmployTicket >= 99999)
				{
					return false;
				}
				else
				{
					return true;
				}
			case (int)E_RESOURCE_TYPE.SEARCH_TICKET:
				if(GameData.Instance.selfData.nSearchTicket >= 99)
				{
					return false;
				}
				else
				{
					return true;
				}
			case (int)E_RESOURCE_TYPE.COOP_POINT:
				if(GameData.Instance.selfData.nCoopPoint >= 10000000)
				{
					return false;
				}
				else
				{
					return true;
				}
			case (int)E_RESOURCE_TYPE.FORCE_POINT:
				if(GameData.Instance.selfData.nForcePoint >= 9999)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// CREDIT, FRIEND_POINT, COOP_POINT and FORCE_POINT show a localized label plus the count with
	/// group separators ("N0", so 12345 becomes 12,345). STONE, SEARCH_TICKET and EMPLOY_TICKET
	/// show the label, " × " and the raw count. Item types show the table name and add " × n" only
	/// when the count is above 1. Unlisted types, unmatched resource IDs and null table entries all
	/// return an empty string.
	/// </summary>
	public static string GetName(E_GIFT_TYPE eGiftType, int nGiftDetail, int nGiftNum = 1)
	{
		string strName = string.Empty;

		switch(eGiftType)
		{
		case E_GIFT_TYPE.RESOURCE:
			switch(nGiftDetail)
			{
			case (int)E_RESOURCE_TYPE.CREDIT:		// クレジット
				strName = "クレジット ".Localize() + nGiftNum.ToString("N0");
				break;
			case (int)E_RESOURCE_TYPE.FRIEND_POINT:	// 支援ポイント
				strName = "支援ポイント ".Localize() + nGiftNum.ToString("N0");
				break;
			case (int)E_RESOURCE_TYPE.STONE:		// 貴石
				strName = "貴石".Localize() + " × " + nGiftNum;
				break;
			case (int)E_RESOURCE_TYPE.SEARCH_TICKET:// 名将紹介状
				strName = "名将紹介状".Localize() + " × " + nGiftNum;
				break;
			case (int)E_RESOURCE_TYPE.EMPLOY_TICKET:// 勾玉
				strName = "勾玉".Localize() + " × " + nGiftNum;
				break;
			case (int)E_RESOURCE_TYPE.COOP_POINT:	// 永楽銭
				strName = "永楽銭 ".Localize() + nGiftNum.ToString("N0");
				break;
			case (int)E_RESOURCE_TYPE.FORCE_POINT:	// 強行チケット
				strName = "強行チケット ".Localize() + nGiftNum.ToString("N0");
				break;
			}
			break;
		case E_GIFT_TYPE.WEAPON:
			{
				ConstWeaponData data = ConstData.Instance.weaponData[nGiftDetail];
				if(data != null)
				{
					strName = data.name;
					if(nGiftNum > 1)
					{
						strName += " × " + nGiftNum;
					}
				}
			}
			break;
		case E_GIFT_TYPE.SENGOKU:
			{
				ConstSengokuEquipData data = ConstData.Instance.sengokuEquipData[nGiftDetail];
				if(data != null)
				{
					strName = data.name;
					if(nGiftNum > 1)
					{
						strName += " × " + nGiftNum;
					}
				}
			}
			break;
		case E_GIFT_TYPE.PLAYER:
			{
				ConstPlayerData data = ConstData.Instance.playerData[nGiftDetail];
				if(data != null)
				{
					strName = data.name;
					if(nGiftNum > 1)
					{
						strName += " × " + nGiftNum;
					}
				}
			}
			break;
		case E_GIFT_TYPE.CONSUMABLE:
			{
				ConstConsumablesData data = ConstData.Instance.consumablesData[nGiftDetail];
				if(data != null)
				{
					strName = data.name;
					if(nGiftNum > 1)
					{
						strName += " × " + nGiftNum;
					}
				}
			}
			break;
		case E_GIFT_TYPE.WARGOD:
			{
				ConstWarGodData data = ConstData.Instance.warGodData[nGiftDetail];
				if(data != null)
				{
					strName = data.name;
					if(nGiftNum > 1)
					{
						strName += " × " + nGiftNum;
					}
				}
			}
			break;
		}

		return strName;
	}

	/// <summary>
	/// Returns how many more of the gift fit: the limit minus the current amount, using the same
	/// caps as isCollectable. For example, a SEARCH_TICKET with 95 held gives 99 - 95 = 4. WEAPON
	/// and SENGOKU share the item limit. WARGOD gives int.MaxValue. MSG, FRIEND_APPLY, ITEM_PACK
	/// and unmatched resource IDs give 0.
	/// </summary>
	public static int CanGetNum(E_GIFT_TYPE eGiftType, int nGiftDetail)
	{
		switch(eGiftType)
		{
		case E_GIFT_TYPE.PLAYER:
			// 保有武将枠数-武将総数
			return GameData.Instance.selfData.nPlayerLimit - GameData.Instance.playerData.ValidCount();
		case E_GIFT_TYPE.WEAPON:
		case E_GIFT_TYPE.SENGOKU:
			// 保持アイテム上限数-アイテム総数
			return GameData.Instance.selfData.nItemLimit - GameData.Instance.selfData.GetTotalItemCount();
		case E_GIFT_TYPE.CONSUMABLE:
			// 消耗品最大所持数-所持数
			return ConstData.Instance.consumablesData[nGiftDetail].nEnableStackNum
				 - GameData.Instance.consumableData.GetConsumableCount(nGiftDetail);
		case E_GIFT_TYPE.RESOURCE:
			switch(nGiftDetail)
			{
			case (int)E_RESOURCE_TYPE.CREDIT:		// クレジット
				return 99999999 - GameData.Instance.selfData.nCredit;
			case (int)E_RESOURCE_TYPE.FRIEND_POINT:	// 支援ポイント
				return 9999 - GameData.Instance.selfData.nFriendPoint;
			case (int)E_RESOURCE_TYPE.STONE:		// 貴石
				return 9999 - GameData.Instance.selfData.nStone;
			case (int)E_RESOURCE_TYPE.EMPLOY_TICKET:// 勾玉
				return 99999 - GameData.Instance.selfData.nEmployTicket;
			case (int)E_RESOURCE_TYPE.SEARCH_TICKET:// 名将紹介状
				return 99 - GameData.Instance.selfData.nSearchTicket;
			case (int)E_RESOURCE_TYPE.COOP_POINT:	// 永楽銭
				return 10000000 - GameData.Instance.selfData.nCoopPoint;
			case (int)E_RESOURCE_TYPE.FORCE_POINT:	// 強行チケット
				return 9999 - GameData.Instance.selfData.nForcePoint;
			}
			break;
		case E_GIFT_TYPE.WARGOD:		// 軍神のワラジ
			return int.MaxValue;
		}

		return 0;
	}

	/// <summary>
	/// st and gt carry the enum numbers, and ti and msg carry Base64 text that RecieveData decodes.
	/// sd and ed are date strings parsed by GameFuncs.DateTimeParse, and info holds optional sender
	/// data.
	/// </summary>
	public new class NetworkData : NetworkData_Base
	{
		public ulong id;
		public int st;
		public ulong si;
		public int gt;
		public int gd;
		public int gn;
		public int re;
		public string ti;
		public string msg;
		public string sd;
		public string ed;
		public FriendData.NetworkData info;
	}
}
