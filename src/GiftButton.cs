/*
 * Draws one row of the gift and message list from a GiftData: the sender, an icon, a short title,
 * the send date and a "new" badge. Refresh swaps the row's placeholder icon for a fresh player
 * frame, then picks the sender and content by gift type. For item gifts it hands off to the static
 * UpdateInfo, which can be called from other code with its own targets. The badge is shown only
 * the first time a gift or friend-request ID is seen, and seen IDs are saved in LocalNewInfoData.
 */
using System;
using UnityEngine;

public class GiftButton : KTUIListButton
{
    public GiftData giftData;
    public GameObject playerFace;
    public GameObject objPlayerIcon;
    public ItemIcon itemIcon;
    public GameObject objRewardNum;
    public GameObject objFrom;
    public GameObject objContent;
    public GameObject objSentDate;
    public GameObject objNew;
    public GameObject objNameVita;
    public GameObject objPSNHeader;
    public GameObject objPSN;

    public WarGodFrame wargodIcon;


    protected override void OnStart()
    {
        base.OnStart();

        // Turns on text handling in the base list button before the first Refresh draws the
        // labels.
        process_text = true;

        Refresh();
    }

    // Update is called once per frame
    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// Redraws every part of the row from giftData. When giftData is null, it only enables the
    /// button and returns, so the row keeps whatever it showed before.
    /// </summary>
    public void Refresh()
    {
        enable = true;

        // "NA" marks that no sender name was chosen, so the From label is not written below; item
        // gifts leave it as "NA" because UpdateInfo writes that label itself.
        string from = "NA";
        string content = "NA";
        if (giftData == null)
            return;

        // The prefab copy takes the placeholder's transform and replaces it, then stays hidden
        // unless a case below activates it.
        GameObject newPlayerIcon = Instantiate(playerFace) as GameObject;
        GameObject face = gameObject.FindFromNameInChildWithCache("PlayerIcon",ref objPlayerIcon);
        newPlayerIcon.CloneTransform(face);
        Destroy(face);

        newPlayerIcon.SetActive(false);

        // The title is the default content; when the title is empty, the message body is used
        // instead.
        content = giftData.strTitle;
        if (content == string.Empty)
        {
            content = content = giftData.strMsg;
        }

        switch (giftData.eGiftType)
        {
            case GiftData.E_GIFT_TYPE.MSG:
                newPlayerIcon.SetActive(true);
                switch (giftData.eSenderType)
                {
                    // Admin and serial-code senders show a notice frame with face 1 in place of a
                    // player portrait.
                    case GiftData.E_SENDER_TYPE.ADMIN:
                        from = "運営".Localize();
                        newPlayerIcon.GetComponent<PlayerFrameSN>().SetNoticeParts(true);
                        newPlayerIcon.GetComponent<PlayerFrameSN>().scriptFace.faceID = 1;
                        break;
                    case GiftData.E_SENDER_TYPE.USER:
                        newPlayerIcon.GetComponent<PlayerFrameSN>().SetBaseParts(true);
                        from = giftData.senderInfo.name;
                        newPlayerIcon.GetComponent<PlayerFrameSN>().isFriend = true;
                        newPlayerIcon.GetComponent<PlayerFrameSN>().isNotInList = true;
                        newPlayerIcon.GetComponent<PlayerFrameSN>().playerData = giftData.senderInfo.leader;
                        break;
                    case GiftData.E_SENDER_TYPE.SERIAL_CODE:
                        from = "シリアルコード".Localize();
                        newPlayerIcon.GetComponent<PlayerFrameSN>().SetNoticeParts(true);
                        newPlayerIcon.GetComponent<PlayerFrameSN>().scriptFace.faceID = 1;
                        break;
                }
                break;
            // Friend requests show the sender's leader portrait and a fixed label in place of the
            // gift title.
            case GiftData.E_GIFT_TYPE.FRIEND_APPLY:
                from = giftData.senderInfo.name;
                newPlayerIcon.SetActive(true);
                newPlayerIcon.GetComponent<PlayerFrameSN>().SetBaseParts(true);
                newPlayerIcon.GetComponent<PlayerFrameSN>().isFriend = true;
                newPlayerIcon.GetComponent<PlayerFrameSN>().isNotInList = true;
                newPlayerIcon.GetComponent<PlayerFrameSN>().playerData = giftData.senderInfo.leader;
                content = "友人申請".Localize();
                break;
            case GiftData.E_GIFT_TYPE.RESOURCE:
            case GiftData.E_GIFT_TYPE.WEAPON:
            case GiftData.E_GIFT_TYPE.PLAYER:
            case GiftData.E_GIFT_TYPE.CONSUMABLE:
            case GiftData.E_GIFT_TYPE.SENGOKU:
            case GiftData.E_GIFT_TYPE.WARGOD:
                UpdateInfo(
                    giftData.eGiftType,giftData.nGiftDetail,giftData.nGiftNum,gameObject.FindFromNameInChildWithCache("From",ref objFrom),newPlayerIcon.GetComponent<PlayerFrameSN>(),itemIcon,wargodIcon,objRewardNum);
                break;
        }

        // Reasons 2, 3 and 5 replace any title chosen above with a fixed label; other reasons keep
        // it.
        switch (giftData.nReason)
        {
            case 2:
                content = "上限超過".Localize();
                break;
            case 3:
                content = "アイテムパック".Localize();
                break;
            case 5:
                content = "シリアルコード".Localize();
                break;
        }

        // Text longer than 9 characters is cut to its first 8 plus "..". For example, a
        // 12-character title becomes 10 characters, while a 9-character title stays whole.
        if (content.Length > 9)
        {
            content = content.Substring(0, 8) + "..";
        }

        if (from != "NA")
        {
            gameObject.FindFromNameInChildWithCache("From",ref objFrom).ChangeText(from);
        }

        gameObject.FindFromNameInChildWithCache("Content",ref objContent).ChangeText(content);
        
        // Gifts sent today show only the time; older ones show the date.
        if (giftData.dSendDate.Date == DateTime.Today)
            gameObject.FindFromNameInChildWithCache("SentDate",ref objSentDate).ChangeText(giftData.dSendDate.ToTimeString());
        else
            gameObject.FindFromNameInChildWithCache("SentDate",ref objSentDate).ChangeText(giftData.dSendDate.ToDateString());

        // Friend requests are tracked by sender ID and other gifts by gift ID, in separate lists.
        // An ID seen for the first time shows the badge, is recorded and is saved right away, so
        // the next Refresh for the same ID hides it.
        if (giftData.eGiftType == GiftData.E_GIFT_TYPE.FRIEND_APPLY)
        {
            // まだこのIDの友人申請を見ていない
            if (LocalNewInfoData.Instance.arFriendIDList.Contains(giftData.nSenderID) == false)
            {
                gameObject.FindFromNameInChildWithCache("New",ref objNew).SetActive(true);
                LocalNewInfoData.Instance.arFriendIDList.Add(giftData.nSenderID);

                LocalNewInfoData.Instance.Save();
            }
            else
            {
                gameObject.FindFromNameInChildWithCache("New",ref objNew).SetActive(false);
            }
        }
        else
        {
            // まだこのIDのメッセージを見ていない
            if (LocalNewInfoData.Instance.arGiftIDList.Contains(giftData.nID) == false)
            {
                gameObject.FindFromNameInChildWithCache("New",ref objNew).SetActive(true);
                LocalNewInfoData.Instance.arGiftIDList.Add(giftData.nID);

                LocalNewInfoData.Instance.Save();
            }
            else
            {
                gameObject.FindFromNameInChildWithCache("New",ref objNew).SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills textObject with a gift's name and amount and turns on the icon that fits its type.
    /// Resources are chosen by a detail code; the other types use nGiftDetail to look up their
    /// constant table. giftNum is written only for resources. When a lookup returns null, no icon
    /// is turned on and the text is set to empty.
    /// </summary>
    public static void UpdateInfo(GiftData.E_GIFT_TYPE eGiftType,int nGiftDetail,int nGiftNum,GameObject textObject,PlayerFrameSN playerIcon,ItemIcon itemIcon,WarGodFrame wargodIcon, GameObject giftNum)
    {
        string content = string.Empty;
        switch (eGiftType)
        {
            case  GiftData.E_GIFT_TYPE.RESOURCE:
                itemIcon.gameObject.SetActive(true);
                // Detail codes 1 to 7 each set a label and an icon ID. Some amounts use "N0" with
                // digit grouping, such as 12345 shown as 12,345, and others use " × n". Any other
                // code leaves the text empty, while the item icon is still turned on.
                switch (nGiftDetail)
                {
                    case 1:
                        content = "クレジット ".Localize() + nGiftNum.ToString("N0");
                        itemIcon.iconID = 91;
                        break;
                    case 3:
                        content = "支援ポイント ".Localize() + nGiftNum.ToString("N0");
                        itemIcon.iconID = 96;
                        break;
                    case 2:
                        content = "貴石".Localize() + " × " + nGiftNum;
                        itemIcon.iconID = 92;
                        break;
                    case 4:
                        content = "名将紹介状".Localize() + " × " + nGiftNum;
                        itemIcon.iconID = 95;
                        break;
                    case 5:
                        content = "勾玉".Localize() + " × " + nGiftNum;
                        itemIcon.iconID = 93;
                        break;
                    case 6:
                        content = "永楽銭 ".Localize() + nGiftNum.ToString("N0");
                        itemIcon.iconID = 224;
                        break;
                    case 7:
                        content = "強行チケット ".Localize() + nGiftNum.ToString("N0");
                        itemIcon.iconID = 312;
                        break;
                }
                
                giftNum.ChangeText(nGiftNum.ToString());
                break;
            case GiftData.E_GIFT_TYPE.WEAPON:
                ConstWeaponData weaponData = ConstData.Instance.weaponData[nGiftDetail];
                if (weaponData != null)
                {
                    content = weaponData.name + " × " + nGiftNum;
                    itemIcon.gameObject.SetActive(true);
                    itemIcon.iconID = weaponData.nIcon;
                }
                break;
            case GiftData.E_GIFT_TYPE.SENGOKU:
                ConstSengokuEquipData sengokuData = ConstData.Instance.sengokuEquipData[nGiftDetail];
                if (sengokuData != null)
                {
                    content = sengokuData.name + " × " + nGiftNum;
                    itemIcon.gameObject.SetActive(true);
                    itemIcon.iconID = sengokuData.nIcon;
                }
                break;
            case GiftData.E_GIFT_TYPE.PLAYER:
                // Wraps the constant player entry in a new PlayerData because the frame expects a
                // PlayerData.
                ConstPlayerData playerData = ConstData.Instance.playerData[nGiftDetail];
                if (playerData != null)
                {
                    content = playerData.name + " × " + nGiftNum;
                    playerIcon.gameObject.SetActive(true);
                    playerIcon.SetBaseParts(true);
                    PlayerData senderInfo = new PlayerData();
                    senderInfo.playerData = playerData;
                    playerIcon.playerData = senderInfo;
                }
                break;
            case GiftData.E_GIFT_TYPE.CONSUMABLE:
                ConstConsumablesData consumablesData = ConstData.Instance.consumablesData[nGiftDetail];
                if (consumablesData != null)
                {
                    content = consumablesData.name + " × " + nGiftNum;
                    itemIcon.gameObject.SetActive(true);
                    // Consumables use nKind as the icon ID, while weapons and equipment use nIcon.
                    itemIcon.iconID = consumablesData.nKind;
                }
                break;
            case GiftData.E_GIFT_TYPE.WARGOD:
                ConstWarGodData warGodData = ConstData.Instance.warGodData[nGiftDetail];
                if (warGodData != null)
                {
                    content = warGodData.name + " × " + nGiftNum;
                    wargodIcon.gameObject.SetActive(true);
                    // isConst marks that the frame is given constant table data and not an owned
                    // item.
                    wargodIcon.isConst = true;
                    wargodIcon.itemData = warGodData;
                }
                break;
        }
        textObject.ChangeText(content);
    }
}
