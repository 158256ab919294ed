/*
 * Displays one battle reward cell. rewardData reads and writes the base class's itemData, and
 * OnChangeItemData decides from the reward's kind which child parts are visible. Resources,
 * weapons, consumables and sengoku gear use the item frame and icon, players use the PlayerFrameSN
 * frame, and war gods use the WarGodFrame. The NEW badge and count appear only when the data calls
 * for them, a null reward hides all six parts, and SetColor tints four of them.
 */
using UnityEngine;

/// <summary>
///  新しい作り.
/// </summary>
public class BattleReward_SS : SelectDlgItemBase<BattleReportData.BattleReward>
{
	/// <summary>
	/// 武将のオブジェクト.
	/// </summary>
	public GameObject objectPlayer;

	/// <summary>
	/// 枠のオブジェクト.
	/// </summary>
	public GameObject objectItemFrame;
	
	/// <summary>
	/// 全国武のオブジェクト.
	/// </summary>
	public GameObject objectWarGod;

	/// <summary>
	/// アイテムアイコンのオブジェクト.
	/// </summary>
	public GameObject objectItemIcon;

	/// <summary>
	/// NEWのオブジェクト.
	/// </summary>
	public GameObject objectItemNew;
	
	/// <summary>
	/// 個数のオブジェクト.
	/// </summary>
	public GameObject objectItemNum;

    /// <summary>
    /// 参照を分かりやすく.
    /// </summary>
    public BattleReportData.BattleReward rewardData
    {
        // Same storage as itemData, so an assignment from BattleReport_Event and the base class
        // see one value.
        get { return itemData; }
        set { itemData = value; }
    }

	#region MonoBehaviour 関連で使う.
	/// <summary>
	/// 初期設定
	/// </summary>
	void Awake ()
	{
        // 継承しているので、派生クラスの時用の呼び出し.
        // なくても、継承元のAwakeが呼ばれています.
        AwakeBase();

        // null.
        rewardData = null;
	}
	
	/// <summary>
	/// フレーム開始前の初期化
	/// </summary>
	void Start ()
	{
	
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update ()
	{
		
	}
	#endregion

	/// <summary>
	/// データの設定で変更された.
	/// </summary>
	protected override void OnChangeItemData()
	{
        // Null data takes the final else branch and hides every part.
        if (rewardData != null)
        {
            // Resource ids 1 to 7 each select a fixed resource icon; any other id leaves iconID as
            // it was.
            if (rewardData.kind == (int)GiftData.E_GIFT_TYPE.RESOURCE)    //コイン.
            {
                if (rewardData.id == 1)
                {
                    ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
                    itemIcon.iconID = (int)ConstParam.RESOURCE_ICON.RESOURCE_KOBAN;
                }
                else if (rewardData.id == 2)
                {
                    ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
                    itemIcon.iconID = (int)ConstParam.RESOURCE_ICON.RESOURCE_KIN;
                }
                else if (rewardData.id == 3)
                {
                    ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
                    itemIcon.iconID = (int)ConstParam.RESOURCE_ICON.RESOURCE_KIZOKUKIN;
                }
                else if (rewardData.id == 4)
                {
                    ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
                    itemIcon.iconID = (int)ConstParam.RESOURCE_ICON.RESOURCE_NANBANKIN;
                }
                else if (rewardData.id == 5)
                {
                    ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
                    itemIcon.iconID = (int)ConstParam.RESOURCE_ICON.RESOURCE_GINNBUKI;
                }
                else if (rewardData.id == 6)
                {
                    ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
                    itemIcon.iconID = (int)ConstParam.RESOURCE_ICON.ITEM_SIMAI_COIN;
                }
                else if (rewardData.id == 7)
                {
                    ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
                    itemIcon.iconID = (int)ConstParam.RESOURCE_ICON.COIN_RANK_EVENT;
                }

                objectItemFrame.SetActive(true);
                objectItemIcon.SetActive(true);
                objectItemNew.SetActive(false);
                // The count shows only above one: num 3 shows 3, while num 1 hides it. Resources
                // never show NEW.
                if (rewardData.num > 1)
                {
                    objectItemNum.ChangeText(rewardData.num.ToString());
                    objectItemNum.SetActive(true);
                }
                else
                {
                    objectItemNum.SetActive(false);
                }
                objectPlayer.SetActive(false);
            }
            else if (rewardData.kind == (int)GiftData.E_GIFT_TYPE.WEAPON)   //武器.
            {
                ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
                // Weapon and sengoku icons use the ConstData entry's nIcon, consumables use its
                // nKind, so the reward id must exist in the matching table.
                itemIcon.iconID = ConstData.Instance.weaponData[rewardData.id].nIcon;

                objectItemFrame.SetActive(true);
                objectItemIcon.SetActive(true);
                if (rewardData.newFlag != 0)
                {
                    objectItemNew.SetActive(true);
                }
                else
                {
                    objectItemNew.SetActive(false);
                }
                objectItemNum.SetActive(false);
                objectPlayer.SetActive(false);
            }
            else if (rewardData.kind == (int)GiftData.E_GIFT_TYPE.PLAYER)   //武将．
            {
                // オブジェクトの取り違え防止.
                int kPlayerIndex =
                    ConstData.Instance.playerData[rewardData.id].id;

                // Uses the id stored in the table entry itself. A value of 0 or below leaves the
                // player frame untouched, while the item frame and icon below are still hidden.
                if (kPlayerIndex > 0)
                {
                    PlayerFrameSN script =
                        objectPlayer.GetComponent<PlayerFrameSN>();

                    //プレイヤー枠を出現.
                    objectPlayer.SetActive(true);

                    //データを変更
                    PlayerData pd = new PlayerData();
                    pd.playerData = ConstData.Instance.playerData[kPlayerIndex];
                    script.SetBattleRewardItemParts(true); //戦力は他とは違った表示を行う
                    script.playerData = pd;
                    script.SetLevel(false);
                    //NEW表示は、.new演出で、指定されているとき.
                    if (rewardData.newFlag != 0)
                    {
                        script.SetNew(true);
                    }
                    else
                    {
                        script.SetNew(false);
                    }

                    // The frame's selection and disable overlays are always hidden in this cell.
                    script.objSelectedText.SetActive(false);
                    script.objSelected.SetActive(false);
                    script.objDisableText.SetActive(false);
                    script.objDisabler.SetActive(false);
                }

                objectItemFrame.SetActive(false);
                objectItemIcon.SetActive(false);
            }
            else if (rewardData.kind == (int)GiftData.E_GIFT_TYPE.CONSUMABLE)   //アイテム.
            {
                ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
                itemIcon.iconID = ConstData.Instance.consumablesData[rewardData.id].nKind;

                objectItemFrame.SetActive(true);
                objectItemIcon.SetActive(true);
                if (rewardData.newFlag != 0)
                {
                    objectItemNew.SetActive(true);
                }
                else
                {
                    objectItemNew.SetActive(false);
                }
                if (rewardData.num > 1)
                {
                    objectItemNum.ChangeText(rewardData.num.ToString());
                    objectItemNum.SetActive(true);
                }
                else
                {
                    objectItemNum.SetActive(false);
                }
                objectPlayer.SetActive(false);
            }
            else if (rewardData.kind == (int)GiftData.E_GIFT_TYPE.SENGOKU)   //戦国装備.
            {
                ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
                itemIcon.iconID = ConstData.Instance.sengokuEquipData[rewardData.id].nIcon;

                objectItemFrame.SetActive(true);
                objectItemIcon.SetActive(true);
                if (rewardData.newFlag != 0)
                {
                    objectItemNew.SetActive(true);
                }
                else
                {
                    objectItemNew.SetActive(false);
                }
                objectItemNum.SetActive(false);
                objectPlayer.SetActive(false);
            }
            else if (rewardData.kind == (int)GiftData.E_GIFT_TYPE.WARGOD)    //全国武威.
            {
                WarGodFrame script =
                    objectWarGod.GetComponent<WarGodFrame>();

                // isConst is set before itemData, and the frame is given the ConstData entry for
                // the id.
                script.isConst = true;
                script.itemData = ConstData.Instance.warGodData[rewardData.id];

                objectWarGod.SetActive(true);
                objectPlayer.SetActive(false);

                objectItemNum.SetActive(false);
                objectPlayer.SetActive(false);
            }
        }
        else
        {
            // Empty cell: all six parts are hidden.
            objectItemFrame.SetActive(false);
            objectItemIcon.SetActive(false);
            objectWarGod.SetActive(false);
            objectItemNew.SetActive(false);
            objectItemNum.SetActive(false);
            objectPlayer.SetActive(false);
        }
	}

	/// <summary>
	/// Tints the frame, war god, icon and player parts; the NEW badge and count keep their colors.
	/// </summary>
	public void SetColor(Color color){ objectItemFrame.SetObjectColor(color);objectWarGod.SetObjectColor(color);objectItemIcon.SetObjectColor(color);objectPlayer.SetObjectColor(color);}
}
