/*
 * Shows the details of one received gift in a yes/no style dialog: a name, a quantity, an
 * explanation and an icon that fits the gift type. Refresh runs once at start. It replaces the
 * PlayerIcon placeholder with a copy of playerFace and fills the item frame or war-god frame from
 * ConstData tables keyed by nGiftDetail. Pressing an icon opens a status window for the gift's
 * master data, at most once, tracked in giftDetail. Back reports a "no" result to the caller and
 * exits.
 */
using UnityEngine;

/// <summary>
/// プレゼント情報表示UI
/// </summary>
public class GiftInfo : KTUIYesNo
{
	public GiftData giftData;
	/// <summary>
	/// Prefab copied into the PlayerIcon slot each time Refresh runs.
	/// </summary>
	public GameObject playerFace;
	
	public GameObject objPlayerIcon;
	public GameObject objItemIcon;
	public GameObject objWarGodIcon;
	public GameObject objName;
	public GameObject objNum;
	public GameObject objExplain;

	/// <summary>
	/// Status window opened by an icon press; while it is set, further icon presses open nothing.
	/// </summary>
	private GameObject giftDetail;

	protected override void OnStart()
	{
		base.OnStart();
		Refresh();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	/// <summary>
	/// 表示更新
	/// </summary>
	public void Refresh()
	{
		// Each text stays empty unless a branch fills it; for example, a WEAPON gift with quantity
		// 1 leaves Num blank.
		string strName = string.Empty;
		string strNum = string.Empty;
		string strExplane = string.Empty;

		// Bail out before any frame is instantiated, so an empty or message-only (MSG) gift closes the dialog
		// without touching the layout.
		if (giftData == null)
		{
			Exit();
			return;
		}

		if (giftData.eGiftType == GiftData.E_GIFT_TYPE.MSG)
		{
			Exit();
			return;
		}

		// プレイヤーフレーム作成
		GameObject playerIconObject = Instantiate(playerFace) as GameObject;
		GameObject iconObject = gameObject.FindFromNameInChildWithCache("PlayerIcon", ref objPlayerIcon);
		// The copy takes over the placeholder's transform and the placeholder is destroyed, so the
		// copy stands in its place. It starts hidden, and only the player-showing branches below
		// make it visible.
		playerIconObject.CloneTransform(iconObject);
		Destroy(iconObject);

		// リストに属さないフレームを設定する
		playerIconObject.GetComponent<PlayerFrameSN>().isNotInList = true;
		playerIconObject.SetActive(false);

		GameObject itemObject = gameObject.FindFromNameInChildWithCache("ItemIcon", ref objItemIcon);
		GameObject warGodObject = gameObject.FindFromNameInChildWithCache("WarGodFrame", ref objWarGodIcon);

		// The gift's own message is the default explanation; FRIEND_APPLY and reason 2 replace it.
		strExplane = giftData.strMsg;
		switch (giftData.eGiftType)
		{
			case GiftData.E_GIFT_TYPE.MSG:
				playerIconObject.SetActive(true);
				playerIconObject.GetComponent<PlayerFrameSN>().SetBaseParts(true);
				switch (giftData.eSenderType)
				{
					case GiftData.E_SENDER_TYPE.ADMIN:
						strName = "運営".Localize();
						playerIconObject.GetComponent<PlayerFrameSN>().scriptFace.faceID = 1;
						break;
					case GiftData.E_SENDER_TYPE.USER:
						strName = giftData.senderInfo.name;
						playerIconObject.GetComponent<PlayerFrameSN>().isFriend = true;
						playerIconObject.GetComponent<PlayerFrameSN>().isNotInList = true;
						playerIconObject.GetComponent<PlayerFrameSN>().playerData = giftData.senderInfo.leader;
						break;
					case GiftData.E_SENDER_TYPE.SERIAL_CODE:
						strName = "シリアルコード".Localize();
						playerIconObject.GetComponent<PlayerFrameSN>().scriptFace.faceID = 1;
						break;
				}
				break;
			case GiftData.E_GIFT_TYPE.FRIEND_APPLY:
				strName = giftData.senderInfo.name;
				playerIconObject.SetActive(true);
				playerIconObject.GetComponent<PlayerFrameSN>().isFriend = true;
				playerIconObject.GetComponent<PlayerFrameSN>().isNotInList = true;
				playerIconObject.GetComponent<PlayerFrameSN>().SetBaseParts(true);
				playerIconObject.GetComponent<PlayerFrameSN>().playerData = giftData.senderInfo.leader;
				strExplane = "友人申請".Localize();
				break;
			case GiftData.E_GIFT_TYPE.RESOURCE:
				{
					// nGiftDetail is the resource kind here; a kind outside 1–7 sets no name,
					// number or icon.
					int res_type = giftData.nGiftDetail;
					switch (res_type)
					{
						case 1: // Credit
							strName = "クレジット".Localize();
							// "N0" adds digit grouping with no decimals, so 12345 shows as
							// "12,345" under a culture that groups with commas.
							strNum = giftData.nGiftNum.ToString("N0");
							itemObject.SetActive(true);
							itemObject.GetComponentInChildren<ItemIcon>().iconID = 91;
							break;
						case 3: // Support Point
							strName = "支援ポイント".Localize();
							strNum = giftData.nGiftNum.ToString("N0");
							itemObject.SetActive(true);
							itemObject.GetComponentInChildren<ItemIcon>().iconID = 96;
							break;
						case 2: // Gold
							strName = "貴石".Localize();
							// These resource kinds show a count as "X " followed by the raw
							// number, so 5 shows as "X 5".
							strNum = "X " + giftData.nGiftNum;
							itemObject.SetActive(true);
							itemObject.GetComponentInChildren<ItemIcon>().iconID = 92;
							break;
						case 4: // WarGod Ticket
							strName = "名将紹介状".Localize();
							strNum = "X " + giftData.nGiftNum;
							itemObject.SetActive(true);
							itemObject.GetComponentInChildren<ItemIcon>().iconID = 95;
							break;
						case 5: // Battle Chip
							strName = "勾玉".Localize();
							strNum = "X " + giftData.nGiftNum;
							itemObject.SetActive(true);
							itemObject.GetComponentInChildren<ItemIcon>().iconID = 93;
							break;
						case 6: // Money
							strName = "永楽銭".Localize();
							strNum = giftData.nGiftNum.ToString("N0");
							itemObject.SetActive(true);
							itemObject.GetComponentInChildren<ItemIcon>().iconID = 224;
							break;
						case 7: // HeartTip
							strName = "強行チケット".Localize();
							strNum = giftData.nGiftNum.ToString("N0");
							itemObject.SetActive(true);
							itemObject.GetComponentInChildren<ItemIcon>().iconID = 312;
							break;
					}
					// The button and collider are removed from resource icons, which have no
					// status window in OnPushButton.
					Destroy(itemObject.GetComponent<KTUIButton>());
					Destroy(itemObject.GetComponent<MouseCollider>());
				}
				break;
			case GiftData.E_GIFT_TYPE.WEAPON:
				// The entry is looked up by nGiftDetail; if the cast gives null, the icon stays
				// hidden and the texts stay empty.
				ConstWeaponData weaponData = ConstData.Instance.weaponData[giftData.nGiftDetail] as ConstWeaponData;
				if (weaponData != null)
				{
					strName = weaponData.name;
					// The quantity is shown only when it is above 1.
					if (giftData.nGiftNum > 1)
					{
						strNum = "X " + giftData.nGiftNum;
					}
					itemObject.SetActive(true);
					itemObject.GetComponentInChildren<ItemIcon>().iconID = weaponData.nIcon;
				}
				break;
			case GiftData.E_GIFT_TYPE.SENGOKU:
				ConstSengokuEquipData sengokuData = ConstData.Instance.sengokuEquipData[giftData.nGiftDetail] as ConstSengokuEquipData;
				if (sengokuData != null)
				{
					strName = sengokuData.name;
					if (giftData.nGiftNum > 1)
					{
						strNum = "X " + giftData.nGiftNum;
					}
					itemObject.SetActive(true);
					itemObject.GetComponentInChildren<ItemIcon>().iconID = sengokuData.nIcon;
				}
				break;
			case GiftData.E_GIFT_TYPE.PLAYER:
				ConstPlayerData playerData = ConstData.Instance.playerData[giftData.nGiftDetail] as ConstPlayerData;
				if (playerData != null)
				{
					strName = playerData.name;
					if (giftData.nGiftNum > 1)
					{
						strNum = "X " + giftData.nGiftNum;
					}
					playerIconObject.SetActive(true);
					// The master data is wrapped in a PlayerData because the frame takes
					// playerData of that type.
					PlayerData p_data = new PlayerData();
					p_data.playerData = playerData;
					playerIconObject.GetComponent<PlayerFrameSN>().SetBaseParts(true);
					playerIconObject.GetComponent<PlayerFrameSN>().bUseInitialStats = true;
					playerIconObject.GetComponent<PlayerFrameSN>().playerData = p_data;
					// Sends presses on the player frame to this dialog's OnPushButton, which opens
					// the status window.
					playerIconObject.GetComponent<KTUIButton>().messageReciever = gameObject;
				}
				break;
			case GiftData.E_GIFT_TYPE.CONSUMABLE:
				ConstConsumablesData consumableData = ConstData.Instance.consumablesData[giftData.nGiftDetail] as ConstConsumablesData;
				if (consumableData != null)
				{
					strName = consumableData.name;
					if (giftData.nGiftNum > 1)
					{
						strNum = "X " + giftData.nGiftNum;
					}
					itemObject.SetActive(true);
					// Consumables use nKind as their icon id, unlike the other types, which use
					// nIcon.
					itemObject.GetComponentInChildren<ItemIcon>().iconID = consumableData.nKind;
				}
				break;
			case GiftData.E_GIFT_TYPE.WARGOD:
				ConstWarGodData warGodData = ConstData.Instance.warGodData[giftData.nGiftDetail] as ConstWarGodData;
				if (warGodData != null)
				{
					strName = warGodData.name;
					if (giftData.nGiftNum > 1)
					{
						strNum = "X " + giftData.nGiftNum;
					}
					warGodObject.SetActive(true);
					WarGodFrame warGodFrame = warGodObject.GetComponentInChildren<WarGodFrame>();
					warGodFrame.isConst = true;
					warGodFrame.itemData = warGodData;
				}
				break;
		}

		// Reason 2 replaces the explanation with an over-limit notice; reason 1 and any other
		// value keep the one set above.
		switch (giftData.nReason)
		{
			case 1: // Give
				break;
			case 2: // Max
				strExplane = "上限超過".Localize();
				break;
		}

		GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("Name", ref objName), strName);
		GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("Num", ref objNum), strNum);
		GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("Explain", ref objExplain), strExplane);
	}

	/// <summary>
	/// ボタン処理
	/// </summary>
	/// <param name="name"></param>
	public override void OnPushButton(string name)
	{
		base.OnPushButton(name);

		// The giftDetail check opens at most one status window. RESOURCE gifts have no case here
		// and open nothing.
		if ((name == "PlayerIcon" || name == "ItemIcon" || name == "WarGodFrame") && giftDetail == null)
		{
			switch (giftData.eGiftType)
			{
				case GiftData.E_GIFT_TYPE.PLAYER:
					ConstPlayerData playerData = ConstData.Instance.playerData[giftData.nGiftDetail] as ConstPlayerData;
					giftDetail = KTUIRoot.PlayerStatus(playerData).gameObject;
					break;
				case GiftData.E_GIFT_TYPE.WEAPON:
					ConstWeaponData weaponData = ConstData.Instance.weaponData[giftData.nGiftDetail] as ConstWeaponData;
					giftDetail = KTUIRoot.ItemStatusConstData(weaponData).gameObject;
					break;
				case GiftData.E_GIFT_TYPE.SENGOKU:
					ConstSengokuEquipData sengokuData = ConstData.Instance.sengokuEquipData[giftData.nGiftDetail] as ConstSengokuEquipData;
					giftDetail = KTUIRoot.ItemStatusConstData(sengokuData).gameObject;
					break;
				case GiftData.E_GIFT_TYPE.CONSUMABLE:
					ConstConsumablesData consumableData = ConstData.Instance.consumablesData[giftData.nGiftDetail] as ConstConsumablesData;
					giftDetail = KTUIRoot.ItemStatusConstData(consumableData).gameObject;
					break;
				case GiftData.E_GIFT_TYPE.WARGOD:
					ConstWarGodData warGodData = ConstData.Instance.warGodData[giftData.nGiftDetail] as ConstWarGodData;
					giftDetail = KTUIRoot.WarGodStatus(warGodData).gameObject;
					break;
			}
		}

		if (name == "Back")
		{
			// 戻り値処理
			if (recieveObject != null && noMethod != null && !isSendMessage)
			{
				recieveObject.SendMessage(noMethod);
			}
			if (resultReciever != null)
			{
				resultReciever.isYes = false;
				resultReciever.isSelect = true;
			}

			isSendMessage = true;
			Exit();
		}
	}

	public void OnPushButtonLong(string name)
	{
		// A long press on the player or item icon acts like a tap while no status window is open.
		if ((name == "PlayerIcon" || name == "ItemIcon") && giftDetail == null)
		{
			OnPushButton(name);
		}
	}
}
