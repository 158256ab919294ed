/*
 * Shows one gift in the gift list, or a "no data" placeholder when no gift is set. Refresh runs on
 * Start and again whenever the base class reports new item data. It hides or shows the main parts,
 * fills the reward icon and name through the static UpdateInfo, builds a shortened content line
 * and a send date, and sets the "New" label. The "New" state is shared across rows through the
 * saved ID list in LocalNewInfoData. UpdateInfo takes every widget as a parameter and touches no
 * instance state, so any caller holding those widgets can use it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレゼントデータ用ボタン
/// </summary>
public class GiftButtonMulti : SelectDlgItemBase<GiftData>
{
	/// <summary>
	/// プレイヤーアイコン
	/// </summary>
	public GameObject playerFace;
	public GameObject objPlayerIcon;
	
	/// <summary>
	/// アイテムアイコン
	/// </summary>
	public ItemIcon itemIcon;

	/// <summary>
	/// アイテムかプレイヤーの数(アイテム付与数)
	/// </summary>
	public GameObject objRewardNum;

	/// <summary>
	/// 送り主
	/// </summary>
	public GameObject objFrom;

	/// <summary>
	/// メッセージ内容
	/// </summary>
	public GameObject objContent;

	/// <summary>
	/// 送信日時
	/// </summary>
	public GameObject objSentDate;

	/// <summary>
	/// 新着ラベル
	/// </summary>
	public GameObject objNew;

	/// <summary>
	/// 「プレゼントデータ無し」以外の各部品をまとめてある親
	/// </summary>
	public GameObject objMainParts;
	
	/// <summary>
	/// プレゼントデータがなかった場合に表示するオブジェクト
	/// </summary>
	public GameObject objNoData;

	/// <summary>
	/// WarGodIcon
	/// </summary>
	public WarGodFrame wargodIcon;

	public GiftButtonMulti()
	{
		NoMultiNumber = true;
	}

	/// <summary>
	/// このボタンで新着として記録したプレゼントデータ
	/// </summary>
	private GiftData newGiftData;

	/// <summary>
	/// 表示しているプレゼントデータ
	/// </summary>
	public GiftData giftData
	{
		// giftData is only another name for the base itemData, so both always refer to the same
		// gift.
		get { return this.itemData; }
		set { this.itemData = value; }
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		this.Refresh();
	}

	void Update()
	{

	}

	protected override void OnChangeItemData()
	{
		// Reassigning a row's gift therefore redraws it right away, without waiting for Start.
		Refresh();
	}

	/// <summary>
	/// 情報の更新
	/// </summary>
	public void Refresh()
	{
		string strFrom = "NA";	// 送り元
		string strContent = "NA";	// 内容

		// A null gift hides every part except objNoData and skips all further work. This is how
		// the placeholder row added by the list is drawn.
		if(giftData == null)
		{
			// データがセットされていない場合は、各パーツ(objMainParts)ををオフにして、NoDataを表示する
			this.objMainParts.SetActive(false);
			this.objNoData.SetActive(true);
			return;
		}

		// データありの場合は、各パーツ(objMainParts)ををオンにして、NoDataをオフにする
		this.objMainParts.SetActive(true);
		this.objNoData.SetActive(false);

		// An empty title falls back to the message body, but a reason ID handled further down
		// replaces either one.
		strContent = this.giftData.strTitle;	// 運営メッセージタイトル

		if(strContent == string.Empty)
		{
			// タイトルが存在しない場合
			strContent = this.giftData.strMsg;	// メッセージ
		}

		// Gift types not listed here skip UpdateInfo, so their icons and reward name are left as
		// they were.
		switch(this.giftData.eGiftType)
		{
		case GiftData.E_GIFT_TYPE.RESOURCE:		// アイテム(勾玉、支援ポイント、クレジット、貴石、名将紹介状)
		case GiftData.E_GIFT_TYPE.WEAPON:		// 武器
		case GiftData.E_GIFT_TYPE.PLAYER:		// 武将
		case GiftData.E_GIFT_TYPE.CONSUMABLE:	// 消費アイテム
		case GiftData.E_GIFT_TYPE.SENGOKU:		// 陣装備
		case GiftData.E_GIFT_TYPE.WARGOD:		// 神珠
			// The From label is passed in, so UpdateInfo writes the reward name there rather than
			// a sender name.
			UpdateInfo(this.giftData.eGiftType, this.giftData.nGiftDetail, this.giftData.nGiftNum, this.gameObject.FindFromNameInChildWithCache("From", ref objFrom), objPlayerIcon.GetComponent<PlayerFrameSN>(), itemIcon, wargodIcon, objRewardNum);
			break;
		}

		// 付与対象が武将の場合は選択時の文字位置を調整する
		if(this.giftData.eGiftType == GiftData.E_GIFT_TYPE.PLAYER || this.giftData.eGiftType == GiftData.E_GIFT_TYPE.WARGOD)
		{
			// For player and war god gifts, the selected and disabled labels move to the icon's x
			// position. Their y and z stay unchanged.
			this.objSelectedText.transform.localPosition = new Vector3(this.objPlayerIcon.transform.localPosition.x, this.objSelectedText.transform.localPosition.y, this.objSelectedText.transform.localPosition.z);
			this.objDisableText.transform.localPosition = new Vector3(this.objPlayerIcon.transform.localPosition.x, this.objDisableText.transform.localPosition.y, this.objDisableText.transform.localPosition.z);
		}

		// 理由ID
		switch(this.giftData.nReason)
		{
		// Reason IDs 2, 3 and 5 replace the title or message with a fixed localized label. Any
		// other reason keeps the text chosen above.
		case 2:	// 上限超過で運営プレゼントになった場合
			strContent = StringExtension.Localize("上限超過");
			break;
		case 3:	// アイテムパックでの付属物で運営プレゼントになった場合 
			strContent = StringExtension.Localize("アイテムパック");
			break;
		case 5:		// シリアルコードで運営プレゼントになった場合
			strContent = StringExtension.Localize("シリアルコード");
			break;
		}

		// Text longer than 9 characters is cut to its first 8 plus "..". A 12-character title
		// becomes 10 characters, while a 9-character title is left whole.
		if (strContent.Length > 9)
		{
			strContent = strContent.Substring(0, 8) + "..";
		}

		// 送信者名を表示
		if (strFrom != "NA")
		{
			this.gameObject.FindFromNameInChildWithCache("From", ref this.objFrom).ChangeText(strFrom);
		}

		// 内容を表示
		this.gameObject.FindFromNameInChildWithCache("Content", ref this.objContent).ChangeText(strContent);

		// 送信日を表示
		if(this.giftData.dSendDate.Date == DateTime.Today)
		{
			// 送信日が今日の場合は、時刻だけ表示
			this.gameObject.FindFromNameInChildWithCache("SentDate", ref this.objSentDate).ChangeText(this.giftData.dSendDate.ToTimeString());
		}
		else
		{
			// 送信日が今日以外の場合は、年月日の形式で表示
			this.gameObject.FindFromNameInChildWithCache("SentDate", ref this.objSentDate).ChangeText(this.giftData.dSendDate.ToDateString());
		}

		// A gift counts as new only until its first draw; its ID is then recorded and saved, so it
		// shows as new only in the row that first drew it.
		if(!LocalNewInfoData.Instance.arGiftIDList.Contains(this.giftData.nID))
		{
			// 未読のメールは「New」を表示して履歴に追加しておく
			this.gameObject.FindFromNameInChildWithCache("New", ref this.objNew).SetActive(true);
			// The ID is saved right away, so every later Refresh, in this row or any other, finds
			// it already recorded.
			LocalNewInfoData.Instance.arGiftIDList.Add(this.giftData.nID);
			LocalNewInfoData.Instance.Save();
			// Remembering the gift lets this row keep showing "New" when it refreshes the same
			// gift again.
			this.newGiftData = this.giftData;
		}
		else
		{
			// This compares references, so a row showing a different GiftData object whose ID is
			// already recorded shows no "New" label.
			this.gameObject.FindFromNameInChildWithCache("New", ref this.objNew).SetActive(this.giftData == this.newGiftData);
		}
	}

	/// <summary>
	/// 報酬表示内容を更新する
	/// </summary>
	public static void UpdateInfo(GiftData.E_GIFT_TYPE eGiftType, int nGiftDetail, int nGiftNum, GameObject textObject, PlayerFrameSN playerIcon, ItemIcon itemIcon, WarGodFrame wargodIcon, GameObject giftNum)
	{
		// strFrom stays empty for an unknown resource detail or a missing master entry, and the
		// label is then cleared to empty text.
		string strFrom = string.Empty;	// 送り元

		switch(eGiftType)
		{
		case GiftData.E_GIFT_TYPE.RESOURCE:
			itemIcon.gameObject.SetActive(true);
			// Details 1, 3, 6 and 7 format the amount with N0 digit grouping, for example 12345 as
			// "12,345" under a culture that groups with commas. Details 2, 4 and 5 use " × n"
			// instead.
			switch(nGiftDetail)	// nGiftDetail ... 1:クレジット 2:貴石 3:支援ポイント 4:名将紹介状 5:勾玉 6:永楽銭 7:強行チケット
			{
			case 1:
				strFrom = StringExtension.Localize("クレジット ") + nGiftNum.ToString("N0");
				itemIcon.iconID = 91;
				break;
			case 3:
				strFrom = StringExtension.Localize("支援ポイント ") + nGiftNum.ToString("N0");
				itemIcon.iconID = 96;
				break;
			case 2:
				strFrom = StringExtension.Localize("貴石") + " × " + nGiftNum;
				itemIcon.iconID = 92;
				break;
			case 4:
				strFrom = StringExtension.Localize("名将紹介状") + " × " + nGiftNum;
				itemIcon.iconID = 95;
				break;
			case 5:
				strFrom = StringExtension.Localize("勾玉") + " × " + nGiftNum;
				itemIcon.iconID = 93;
				break;
            case 6:
                strFrom = StringExtension.Localize("永楽銭 ") + nGiftNum.ToString("N0");
                itemIcon.iconID = 224;
                break;
            case 7:
                strFrom = StringExtension.Localize("強行チケット ") + nGiftNum.ToString("N0");
                itemIcon.iconID = 312;
                break;
            }
			// Only resource gifts write the separate reward-number label.
			giftNum.ChangeText(nGiftNum.ToString());
			break;

		case GiftData.E_GIFT_TYPE.WEAPON:
			// The master entry is looked up by nGiftDetail. A null entry leaves the icon unchanged
			// and the text empty.
			ConstWeaponData weaponData = ConstData.Instance.weaponData[nGiftDetail];
			if(weaponData != null)
			{
				strFrom = weaponData.name;
				// The count suffix is added only above one, so a single weapon shows just its
				// name.
				if(nGiftNum > 1)
				{
					strFrom += " × " + nGiftNum;
				}
				itemIcon.gameObject.SetActive(true);
				itemIcon.iconID = weaponData.nIcon;
			}
			break;
		case GiftData.E_GIFT_TYPE.SENGOKU:
			ConstSengokuEquipData sengokuEquipData = ConstData.Instance.sengokuEquipData[nGiftDetail];
			if(sengokuEquipData != null)
			{
				strFrom = sengokuEquipData.name;
				if(nGiftNum > 1)
				{
					strFrom += " × " + nGiftNum;
				}
				itemIcon.gameObject.SetActive(true);
				itemIcon.iconID = sengokuEquipData.nIcon;
			}
			break;

		case GiftData.E_GIFT_TYPE.PLAYER:
			ConstPlayerData playerData = ConstData.Instance.playerData[nGiftDetail];
			if(playerData != null)
			{
				strFrom = playerData.name;
				if(nGiftNum > 1)
				{
					strFrom += " × " + nGiftNum;
				}
				playerIcon.gameObject.SetActive(true);
				playerIcon.SetBaseParts(true);	// ヘッダー非表示
				playerIcon.bUseInitialStats = true;	// 初期値マーカーを隠すフラグをON
				// The icon is given a new PlayerData that wraps only the master data, with
				// bUseInitialStats on, so it draws as a base unit.
				PlayerData player = new PlayerData();
				player.playerData = playerData;
				playerIcon.playerData = player;	// アイコンコンポーネント
			}
			break;
		case GiftData.E_GIFT_TYPE.CONSUMABLE:
			ConstConsumablesData consumableData = ConstData.Instance.consumablesData[nGiftDetail];
			if(consumableData != null)
			{
				strFrom = consumableData.name;
				if(nGiftNum > 1)
				{
					strFrom += " × " + nGiftNum;
				}
				itemIcon.gameObject.SetActive(true);
				// Consumables use their nKind value as the icon ID.
				itemIcon.iconID = consumableData.nKind;
			}
			break;
		case GiftData.E_GIFT_TYPE.WARGOD:
			ConstWarGodData warGodData = ConstData.Instance.warGodData[nGiftDetail];
			Debug.Log(warGodData);
			if(warGodData != null)
			{
				strFrom = warGodData.name;
				if(nGiftNum > 1)
				{
					strFrom += " × " + nGiftNum;
				}
				wargodIcon.gameObject.SetActive(true);
				// isConst is set before itemData is assigned, so the frame already has it when it
				// receives the master data.
				wargodIcon.isConst = true;	// マスターデータ優先フラグON
				wargodIcon.itemData = warGodData;	// アイコンコンポーネント
			}
			break;
		}

		// 送り元を表示
		textObject.ChangeText(strFrom);
	}

	public override void OnSelected (bool isSelected)
	{
		// 送信者名を表示
		objFrom.GetComponent<KTUIDrawFont>().fFrameSize = isSelected ? 2 : 0;
		// Selection sets the outline of the From and Content labels to 2; deselection sets it back
		// to 0.
		objContent.GetComponent<KTUIDrawFont>().fFrameSize = isSelected ? 2 : 0;
	}

}
