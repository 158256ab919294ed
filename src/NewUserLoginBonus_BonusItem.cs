/*
 * Fills one day's cell on the new user board. SetBonus records the gift type and ID, turns on the
 * item icon, player face or war god frame that matches the type, and writes the amount. A long
 * press opens the status popup for the recorded item, chosen by button name and gift type. Type 1
 * currency rewards have no popup.
 */
using UnityEngine;

/// <summary>
///  ログインボーナスの日付ごとの報酬アイテム
/// </summary>
public class NewUserLoginBonus_BonusItem : NewUserLoginBonus_BonusItemBase {
    public KTUIDrawFont         objDay          = null;

	/// <summary>
	/// ボーナスのセット
	/// </summary>
	/// <param name="bonus">Bonus.</param>
    public void SetBonus(NewUserLoginBonusData bonus) {
        // nType and nID are stored so that OnPushButtonLong can open the matching status popup
        // later.
        nType	= bonus.nGiftType;
        nID		= bonus.nGiftID;
        switch(bonus.nGiftType) {
        case 1:
            itemIcon.gameObject.SetActive(true);
            // A type 1 ID other than 1 to 7 still turns the icon on but assigns no iconID.
            switch(bonus.nGiftID) {
            case 1:
                itemIcon.iconID     = 91;		// クレジット
                break;
            case 3:
                itemIcon.iconID     = 96;		// 支援ポイント
                break;
            case 2:
                itemIcon.iconID     = 92;		// 貴石
                break;
            case 4:
                itemIcon.iconID     = 95;		// 名将紹介状
                break;
            case 5:
                itemIcon.iconID     = 93;		// 勾玉
                break;
            case 6:
                itemIcon.iconID     = 224;		// 永楽銭
                break;
            case 7:
                itemIcon.iconID     = 312;		// 強行チケット
                break;
            }
            break;

        case 2:
            ConstWeaponData weaponData	= ConstData.Instance.weaponData[bonus.nGiftID];
            if (weaponData != null) {
                itemIcon.gameObject.SetActive(true);
                itemIcon.iconID = weaponData.nIcon;
            }
            break;
        case 5:
            ConstSengokuEquipData equipData	= ConstData.Instance.sengokuEquipData[bonus.nGiftID];
            if (equipData != null) {
                itemIcon.gameObject.SetActive(true);
                itemIcon.iconID = equipData.nIcon;
            }
            break;
        case 3:
            ConstPlayerData playerData	= ConstData.Instance.playerData[bonus.nGiftID];
            if (playerData != null) {
                // Only the ID is filled in, and the PlayerFace component draws the face from it.
                PlayerData p = new PlayerData();
                p.id = bonus.nGiftID;
                playerFace.GetComponent<PlayerFace>().playerData = p;
                playerFace.gameObject.SetActive(true);
            }
            break;
        case 4:
            ConstConsumablesData consumablesData = ConstData.Instance.consumablesData[bonus.nGiftID];
            if (consumablesData != null) {
                itemIcon.gameObject.SetActive(true);
                // Consumables take their icon ID from nKind, not from an icon field.
                itemIcon.iconID = consumablesData.nKind;
            }
            break;
		case 8:
			ConstWarGodData warGodData	= ConstData.Instance.warGodData[bonus.nGiftID];
			if (warGodData != null) {
				wargodIcon.gameObject.SetActive(true);
				wargodIcon.isConst = true;
				wargodIcon.itemData = warGodData;
			}
			break;
        }
        // The amount is written without group separators, and it is written even when no icon
        // matched the type.
        objNum.Text = bonus.nGiftNum.ToString();
    }

	/// <summary>
	/// Init this instance.
	/// </summary>
	protected override void Init() {
        base.Init();
    }
	
	/// <summary>
	/// ロングアップ全体
	/// </summary>
	/// <param name="name">Name.</param>
    public void OnPushButtonLong(string name) {
        if (name == "Frame") {
			// Frame presses open popups only for types 2, 5 and 4. PlayerFace and WarGodFrame
			// presses also check the recorded type, so a press on the wrong part does nothing.
			if(nType==2){
	            KTUIRoot.ItemStatusConstData(ConstData.Instance.weaponData[nID], null);
			}else if(nType==5){
	            KTUIRoot.ItemStatusConstData(ConstData.Instance.sengokuEquipData[nID], null);
			}else if(nType==4){
				KTUIRoot.ItemStatusConstData(ConstData.Instance.consumablesData[nID], null,false);
			}
        } else if (name == "PlayerFace") {
			if(nType==3){
            	KTUIRoot.PlayerStatus(ConstData.Instance.playerData[nID], false, true, 0, null, true,false,1);
			}
		} else if (name == "WarGodFrame") {
			if(nType==8){
				KTUIRoot.WarGodStatus(ConstData.Instance.warGodData[nID],false,null,false);
			}
		}
	}
}
