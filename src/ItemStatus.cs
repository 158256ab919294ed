/*
 * Shows a detail dialog for one inventory entry: a weapon, a Sengoku armor piece or a consumable.
 * The `mode` value, set before OnStart, picks which one. OnStart builds the whole view in one
 * pass: the lock and favorite toggles, the player who has the item equipped, then one of three UI
 * groups (the other two are destroyed), and a Use button when `useParam` ends up non-null. Button
 * presses arrive by object name through OnPushButton. The lock and favorite toggles flip their
 * icons at once, then send a network request in a coroutine that writes the new state to local
 * data only on success, and results are reported to `messageReciever` via SendMessage. When
 * `parentList` is set, side swipes are passed to that list, and SetMoveDestination plus OnUpdate
 * slide the window, destroying it when it stops anywhere other than x = 0.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// インベントリ／合成インベントリで
/// 項目（武器・防具・アイテム）を選択した際に表示される情報画面
/// </summary>
public class ItemStatus : KTUIWindowBase
{
	/// <summary>
	/// Send Message対象
	/// </summary>
	public GameObject messageReciever;

	/// <summary>
	/// 情報対象
	/// </summary>
	public EquipItemData modeParam_Item;

	/// <summary>
	/// 情報対象
	/// </summary>
	public ConstWeaponData weaponData;

	/// <summary>
	/// 情報対象
	/// </summary>
	public ConstSengokuEquipData sengokuEquipData;

	/// <summary>
	/// 情報対象
	/// </summary>
	public ConstConsumablesData consumablesData;

	/// <summary>
	/// 所持フラグ
	/// </summary>
	[HideInInspector] public bool isHave;

	/// <summary>
	/// 所持変更前 保護状態
	/// </summary>
	private bool bBeforeProtectState;

	/// <summary>
	/// 所持変更後 保護状態
	/// </summary>
	private bool bAfterProtectState;

	/// <summary>
	/// 登場演出の不要設定
	/// </summary>
	public bool isNoAnime;

	/// <summary>
	/// リスト親
	/// </summary>
	public ItemStatusList parentList;

	/// <summary>
	/// フェードなし設定
	/// </summary>
	public bool noFade;

	/// <summary>
	/// 付加情報
	/// </summary>
	public object useParam;

	/// <summary>
	/// 移動方向
	/// </summary>
	private MoveState swipeDir;

	/// <summary>
	/// 移動終了位置
	/// </summary>
	private float destX;

	/// <summary>
	/// 移動ロック
	/// </summary>
	private float slideLock;
	
    /// <summary>
    /// 保護可能フラグ
    /// </summary>
    public bool isEnableProtect = true;

    /// <summary>
    /// プレイヤー表示フラグ
    /// </summary>
    public bool isShowPlayer = true;

    /// <summary>
    /// プレイヤー装備状態
    /// </summary>
    public GameObject objEquipPlayer;
    
	/// <summary>
	/// 装備者品の表示テキストの親
	/// </summary>
	public GameObject objTextparent;
	
	/// <summary>
	/// 装備者品の表示テキスト
	/// </summary>
	public GameObject objText;

    /// <summary>
    /// ダイアログ部分の親
    /// </summary>
    public GameObject objWindowParent;

    /// <summary>
    /// 情報ダイアログ部分
    /// </summary>
    public GameObject objInfoWindow;

    /// <summary>
    /// 情報の親
    /// </summary>
    public GameObject objInfoParent;

    /// <summary>
    /// かぎアイコン開
    /// </summary>
    public GameObject objOpen;

    /// <summary>
    /// かぎアイコン封
    /// </summary>
    public GameObject objRock;

    /// <summary>
    /// かぎボタン
    /// </summary>
    public GameObject objButtonRock;

    /// <summary>
    /// キャンセルボタン
    /// </summary>
    public GameObject objButtonCancel;

    /// <summary>
    /// 使用ボタン
    /// </summary>
    public GameObject objButtonUse;

    /// <summary>
    /// 名前テキスト
    /// </summary>
    public GameObject objName;

    /// <summary>
    /// 解説テキスト
    /// </summary>
    public GameObject objExplain;

    /// <summary>
    /// 解説グループ
    /// </summary>
    public GameObject objExplainGroup;



    /// <summary>
    /// 武器UIグループ
    /// </summary>
    public GameObject objWeapon;

    /// <summary>
    /// 戦国防具UIグループ
    /// </summary>
    public GameObject objSWeapon;

    /// <summary>
    /// 消費アイテムUIグループ
    /// </summary>
    public GameObject objItemExp;

    /// <summary>
    /// 装備アイコン
    /// </summary>
    public GameObject objWeaponIcon;

    /// <summary>
    /// 攻撃速度値
    /// </summary>
    public GameObject objWParamAtkSpd;

    /// <summary>
    /// 攻撃力値
    /// </summary>
    public GameObject objWParamAtk;

    /// <summary>
    /// 変化速度値
    /// </summary>
    public GameObject objWParamSpd;

    /// <summary>
    /// 会心値
    /// </summary>
    public GameObject objWParamCri;

    /// <summary>
    /// 改造上限値
    /// </summary>
    public GameObject objWParamCustomMax;

    /// <summary>
    /// レベル値
    /// </summary>
    public GameObject objWParamLv;

    /// <summary>
    /// ジョブ可能アイコン
    /// </summary>
    public GameObject[] aobjWeaponJobIcon;

    /// <summary>
    /// ジョブ不可アイコン
    /// </summary>
    public GameObject[] aobjWeaponJobIconNg;

    /// <summary>
    /// 特殊効果値
    /// </summary>
    public GameObject objWSpecialEffect;

    /// <summary>
    /// 特殊効果ボタン
    /// </summary>
    public GameObject objWSpecialEffectBtn;

    /// <summary>
    /// 特殊効果ダイアログ
    /// </summary>
    public GameObject prefabWSpecialEffectDetail;

    /// <summary>
    /// 改造ボタン
    /// </summary>
    public GameObject objWCustomizeBtn;

    /// <summary>
    /// 改造ダイアログ
    /// </summary>
    public GameObject prefabWCustomizeDetail;

    /// <summary>
    /// 装備アイコン
    /// </summary>
    public GameObject objSWeaponIcon;

    /// <summary>
    /// HP値
    /// </summary>
    public GameObject objSParamHP;

    /// <summary>
    /// 攻撃力値
    /// </summary>
    public GameObject objSParamAtk;

    /// <summary>
    /// 速度値
    /// </summary>
    public GameObject objSParamSpd;

    /// <summary>
    /// レベル上限値
    /// </summary>
    public GameObject objSParamMaxLv;

    /// <summary>
    /// レベル値
    /// </summary>
    public GameObject objSParamLv;

    /// <summary>
    /// ジョブ可能アイコン
    /// </summary>
    public GameObject[] aobjSWeaponJobIcon;

    /// <summary>
    /// ジョブ不可アイコン
    /// </summary>
    public GameObject[] aobjSWeaponJobIconNg;



    /// <summary>
    /// 消費アイテム用アイコン
    /// </summary>
    public GameObject objItemIcon;

    /// <summary>
    /// お気に入りオフアイコン
    /// </summary>
    public GameObject objFavOff;

    /// <summary>
    /// お気に入りオンアイコン
    /// </summary>
    public GameObject objFavOn;

    /// <summary>
    /// お気に入りボタン
    /// </summary>
    public GameObject objButtonFav;

    /// <summary>
    /// お気に入り状態
    /// </summary>
    protected bool bFavoriteState;

    /// <summary>
    /// 消費アイテム用数値
    /// </summary>
    public GameObject objItemNum;



    /// <summary>
    /// ダイアログ演出
    /// </summary>
    private AnimationShow anmDetail;



    /// <summary>
    /// Set only by the customize button, when the receiver's PlayerStatus sits in a list. That list
    /// is closed temporarily there and reopened in OnExit with ReOpenTemp.
    /// </summary>
    PlayerStatusList receiverList;



    /// <summary>
    /// Read only once, by the switch in OnStart, so changing it after OnStart leaves the already
    /// built UI unchanged.
    /// </summary>
    public Mode mode { get; set; }

    /// <summary>表示モード</summary>
    public enum Mode
    {
        /// <summary>
        /// No case in OnStart handles this value, so none of the three UI groups is activated or
        /// destroyed and the dialog stays open with whatever the prefab shows.
        /// </summary>
        None,

        Weapon,
        SengokuEquip,

        Consumables,
    }

    /// <summary>
    /// 移動状態
    /// </summary>
    public enum MoveState
    {
        /// <summary>
        /// No slide in progress. OnUpdate moves nothing, and OnSideSwipe accepts input only in this
        /// state.
        /// </summary>
        None,
        /// <summary>
        /// x of WindowParent increases each frame until it reaches destX.
        /// </summary>
        Right,
        /// <summary>
        /// x of WindowParent decreases each frame until it reaches destX.
        /// </summary>
        Left,
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    /// <summary>
    /// Runs the setup in a fixed order: lock, favorite, equipped player, the mode-specific group,
    /// then the Use button layout, fade and swipe setup, and finally the opening animation. A mode
    /// case that calls Exit and returns skips everything after the switch.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        // 子要素の描画レイヤーを変更
        gameObject.SetLayerChildAll(gameObject, 0);

        // かぎ初期化
        if (modeParam_Item != null && modeParam_Item.uniqueID > 0 && isEnableProtect)
        {
            // Before and after start out equal. TogleRockButton flips only the after value, and
            // that value is what SendItemProtect sends.
            bBeforeProtectState = modeParam_Item.isProtect;
            bAfterProtectState = bBeforeProtectState;

            // Open is active when the item is unprotected and Rock when it is protected, so
            // exactly one of the two icons shows.
            gameObject.FindFromNameInChildWithCache("Open", ref objOpen).SetActive(bBeforeProtectState == false);
            gameObject.FindFromNameInChildWithCache("Rock", ref objRock).SetActive(bBeforeProtectState);
        }
        else
        {
            // With no item, a uniqueID of 0 or less, or protection disabled, the lock button is
            // hidden, so its press cannot arrive from this dialog.
            gameObject.FindFromNameInChildWithCache("Button_Rock", ref objButtonRock).SetActive(false);
        }

        // お気に入り
        if (consumablesData != null && consumablesData.id > 0)
        {
            // The favorite state comes from the player's own consumable record, not from the const
            // table, so an item the player doesn't hold returns no record.
            ConsumableData consumableData = GameData.Instance.consumableData.
                GetConsumableItem(consumablesData.id);

            // Only items whose const entry has IsNotBattleItem false get a favorite toggle. An
            // unowned item (null record) or a non-battle item hides the button instead.
            if (consumableData != null &&
                ConstData.Instance.consumablesData[consumableData.nID].IsNotBattleItem == false)
            {
                bFavoriteState = consumableData.bFavorite;

                gameObject.FindFromNameInChildWithCache("FavOff", ref objFavOff).SetActive(!bFavoriteState);
                gameObject.FindFromNameInChildWithCache("FavOn", ref objFavOn).SetActive(bFavoriteState);
            }
            else
            {
                gameObject.FindFromNameInChildWithCache("Button_Fav", ref objButtonFav).SetActive(false);
            }
        }
        else
        {
            gameObject.FindFromNameInChildWithCache("Button_Fav", ref objButtonFav).SetActive(false);
        }

        // 装備者の表示
        if (modeParam_Item != null && modeParam_Item.uniqueID > 0 && objEquipPlayer != null && isShowPlayer)
        {
            // GetEquipedData finds the player wearing this item. Null means it is unequipped, and
            // objEquipPlayer is then left in its prefab state.
            PlayerData equipedPlayer = GameData.Instance.playerData.GetEquipedData(modeParam_Item);
			
            if (equipedPlayer != null)
            {
                objEquipPlayer.SetActive(true);
                
				// 装備表示
                PlayerFrameSN parts = objEquipPlayer.GetComponent<PlayerFrameSN>();

                if (parts != null)
                {
                    // The frame, disabler and selection overlays are turned off, so the entry
                    // shows only the base player parts with the Text and NormalText labels.
                    parts.SetBaseParts(true);
                    parts.objFrame.SetActive(false);
                    parts.objDisabler.SetActive(false);
                    parts.objSelected.SetActive(false);
					
					objEquipPlayer.FindFromNameInChildWithCache("Text",ref objTextparent).SetActive(true);
					objEquipPlayer.FindFromNameInChildWithCache("NormalText",ref objText).SetActive(true);
                    parts.playerData = equipedPlayer;
                }
            }
        }

        // These lookups fill the three group fields before the switch, so each case can activate
        // its own group and destroy the other two.
        gameObject.FindFromNameInChildWithCache("Weapon",ref objWeapon);
        gameObject.FindFromNameInChildWithCache("SWeapon",ref objSWeapon);
        gameObject.FindFromNameInChildWithCache("ItemExp",ref objItemExp);
        
		// 種類別使用ＵＩ
        switch (this.mode)
        {
            case Mode.Weapon:
                // Stays null when only const weaponData was supplied. The checks below use that
                // null to show plain table values instead of an owned weapon's modified ones.
                EquipItemData.Weapon wpn = null;

                if (modeParam_Item != null)
                {
                    wpn = modeParam_Item as EquipItemData.Weapon;
                    // In Weapon mode, an item of another kind closes the dialog at once.
                    if (wpn == null)
                    {
                        this.Exit();
                        return;
                    }

                    weaponData = wpn.weapon;
                }

                // Neither an owned weapon nor const weaponData is available, so nothing can be
                // shown and the dialog closes.
                if (weaponData == null)
                {
                    Exit();
                    return;
                }

                // 武器情報表示
                objWeapon.SetActive(true);

                // The two unused groups are destroyed rather than hidden, so this dialog cannot be
                // switched to another mode later.
                Destroy(objSWeapon);
                Destroy(objItemExp);

                if (objInfoWindow != null)
                {
                    KTUIDrawWindow window =objInfoWindow.GetComponent<KTUIDrawWindow>();
                    if (window != null)
                    {
                        // Only in Weapon mode does the info window grow 0.5 in height and move
                        // down 0.3, with the explanation group and Cancel button each moved down
                        // 0.6.
                        window.size = window.size + new Vector2(0, 0.5f);
                        objInfoWindow.transform.localPosition = objInfoWindow.transform.localPosition + new Vector3(0, -0.3f, 0);
                    }
                }
                if (objExplainGroup != null)
                {
                    objExplainGroup.transform.localPosition = objExplainGroup.transform.localPosition + new Vector3(0, -0.6f, 0);
                }
                if (objButtonCancel != null)
                {
                    objButtonCancel.transform.localPosition = objButtonCancel.transform.localPosition + new Vector3(0, -0.6f, 0);
                }

                // UI変更差分
                gameObject.FindFromNameInChildWithCache("WWeaponIcon", ref objWeaponIcon);
                // The icon object must carry an ItemIcon. It takes the weapon's icon ID and the
                // large flag.
                ItemIcon itmIcon = objWeaponIcon.GetComponent<ItemIcon>();
                itmIcon.iconID = weaponData.nIcon;
                itmIcon.isLarge = true;

                // 値設定
                SetParam("Name", ref objName, weaponData.name);

                int iLoop = 0;

                // ジョブ可能性
                for (iLoop = 0; iLoop < 4; iLoop++)
                {
                    // WJobIcon1 to WJobIcon4 map to bits 0 to 3 of uEnableJob. For example,
                    // uEnableJob = 5 (binary 0101) leaves icons 1 and 3 showing, while icons 2 and
                    // 4 are hidden and their _ng counterparts shown.
                    gameObject.FindFromNameInChildWithCache("WJobIcon" + (iLoop + 1), ref aobjWeaponJobIcon[iLoop]);

                    // Every icon is switched on first, and a job whose bit is clear then swaps to
                    // its _ng icon.
                    aobjWeaponJobIcon[iLoop].SetActive(true);

                    if ((weaponData.uEnableJob & (1 << iLoop)) == 0)
                    {
                        aobjWeaponJobIcon[iLoop].SetActive(false);

                        gameObject.FindFromNameInChildWithCache(
                            "WJobIcon" + (iLoop + 1) + "_ng",
                            ref aobjWeaponJobIconNg[iLoop]
                        ).SetActive(true);
                    }
                }

                // パラメータ プレイヤー持ち & 状況別に分ける
                if (wpn != null)
                {
                    // Each owned value is compared with the const base to pick a color. For wait,
                    // lower counts as better: base nWait 30 with GetWait 25 gives PlusValue, 35
                    // gives MinusValue and 30 gives NormalText.
                    SetParam("WParam_AtkSpd", ref objWParamAtkSpd, wpn.GetWaitDisplay());
                    SetColor("WParam_AtkSpd", ref objWParamAtkSpd, wpn.GetWait() < wpn.weapon.nWait
                        ? GameColor.PlusValue
                        : (wpn.GetWait() > wpn.weapon.nWait ? GameColor.MinusValue : GameColor.NormalText));

                    // For attack, and for change speed below, higher than base counts as better,
                    // and equal stays NormalText.
                    SetParam("WParam_Atk", ref objWParamAtk, wpn.GetAttack());
                    SetColor("WParam_Atk", ref objWParamAtk, wpn.GetAttack() > wpn.weapon.nAttack
                        ? GameColor.PlusValue
                        : (wpn.GetAttack() < wpn.weapon.nAttack ? GameColor.MinusValue: GameColor.NormalText));

                    SetParam("WParam_Spd", ref objWParamSpd, wpn.GetSpeed());
                    SetColor("WParam_Spd", ref objWParamSpd, wpn.GetSpeed() > wpn.weapon.nChangeSpeed
                        ? GameColor.PlusValue
                        : (wpn.GetSpeed() < wpn.weapon.nChangeSpeed ? GameColor.MinusValue : GameColor.NormalText));

                    // Critical is shown as a localized "+N%". Any value above 0 is colored
                    // PlusValue, matching the const branch, which always shows +0%.
                    SetParam("WParam_Cri", ref objWParamCri, string.Format("+{0}%".Localize(), wpn.GetCritical()));
                    SetColor("WParam_Cri", ref objWParamCri, wpn.GetCritical() > 0
                        ? GameColor.PlusValue
                        : GameColor.NormalText);

                    // The customize limit is colored only when it is above the weapon's base
                    // limit. Equal or lower both stay NormalText.
                    SetParam("WParam_CustomMax", ref objWParamCustomMax, string.Format("改造上限 {0}".Localize(), wpn.nCustomizeLimit));
                    SetColor("WParam_CustomMax", ref objWParamCustomMax, wpn.nCustomizeLimit > wpn.weapon.nCustomizeLimit
                        ? GameColor.PlusValue
                        : GameColor.NormalText);

                    // The level line shows the customization count, so 3 shows "+3" and 0 leaves
                    // the text blank.
                    if (wpn.nCustomizeCount > 0)
                    {
                        SetParam("WParam_Lv", ref objWParamLv, string.Format("+{0}", wpn.nCustomizeCount));
                    }
                    else
                    {
                        SetParam("WParam_Lv", ref objWParamLv, string.Empty);
                    }
                }
                else
                {
                    // Without an owned instance, the raw const values are shown and no SetColor
                    // call runs, so these labels keep their current colors. Critical is fixed at
                    // +0% and the level is blank.
                    SetParam("WParam_AtkSpd", ref objWParamAtkSpd, weaponData.GetWaitDisplay());
                    SetParam("WParam_Atk", ref objWParamAtk, weaponData.nAttack);
                    SetParam("WParam_Spd", ref objWParamSpd, weaponData.nChangeSpeed);
                    SetParam("WParam_Cri", ref objWParamCri, string.Format("+{0}%".Localize(), 0));
                    SetParam("WParam_CustomMax", ref objWParamCustomMax, string.Format("改造上限 {0}".Localize(), weaponData.nCustomizeLimit));
                    SetParam("WParam_Lv", ref objWParamLv, string.Empty);
                }

                SetParam("Explain", ref objExplain, weaponData.explain);

                // 武器特殊効果説明
                SetParam("Param_SpecialEffect", ref objWSpecialEffect, wpn != null && wpn.weaponSpecialEffect != null
                    ? wpn.weaponSpecialEffect.name
                    : "なし".Localize());

                if (objWSpecialEffectBtn != null)
                {
                    // The special-effect button appears only for an owned weapon that has an
                    // effect. OnPushButton recognizes this button by its object name.
                    objWSpecialEffectBtn.SetActive(wpn != null && wpn.weaponSpecialEffect != null);
                }

                // 改造ボタン
                if (objWCustomizeBtn != null)
                {
                    // The customize button appears only for an owned weapon customized at least
                    // once.
                    objWCustomizeBtn.SetActive(wpn != null && wpn.nCustomizeCount > 0);
                }
                break;

            case Mode.SengokuEquip:
                EquipItemData.SengokuEquip seqp = null;

                if (modeParam_Item != null)
                {
                    seqp = modeParam_Item as EquipItemData.SengokuEquip;
                    if (seqp == null)
                    {
                        return;
                    }

                    // From here on, the const data comes from the owned armor, and seqp stays
                    // non-null, which picks the owned-value branch below.
                    sengokuEquipData = seqp.sengokuEquip;
                }

                // 戦国防具情報表示
                if (sengokuEquipData == null)
                {
                    // Neither an owned armor nor const sengokuEquipData is available, so the
                    // dialog closes.
                    Exit();
                    return;
                }

                Destroy(objWeapon);
                objSWeapon.SetActive(true);

                Destroy(objItemExp);

                // UI変更差分
                gameObject.FindFromNameInChildWithCache("SWeaponIcon", ref objSWeaponIcon);
                // Same icon setup as the weapon case, using the armor's nIcon.
                ItemIcon itmIcon2 = objSWeaponIcon.GetComponent<ItemIcon>();
                itmIcon2.iconID = sengokuEquipData.nIcon;
                itmIcon2.isLarge = true;

                SetParam("Name", ref objName, sengokuEquipData.name);

                int iLoop2 = 0;
                
                // ジョブ可能性
                for (iLoop2 = 0; iLoop2 < 4; iLoop2++)
                {
                    // Same bit-to-icon mapping as the weapon case, using SJobIcon1 to SJobIcon4
                    // and the armor's uEnableJob bits 0 to 3.
                    gameObject.FindFromNameInChildWithCache("SJobIcon" + (iLoop2 + 1), ref aobjSWeaponJobIcon[iLoop2]);

                    aobjSWeaponJobIcon[iLoop2].SetActive(true);

                    if ((sengokuEquipData.uEnableJob & (1 << iLoop2)) == 0)
                    {
                        aobjSWeaponJobIcon[iLoop2].SetActive(false);

                        gameObject.FindFromNameInChildWithCache(
                            "SJobIcon" + (iLoop2 + 1) + "_ng",
                            ref aobjSWeaponJobIconNg[iLoop2]
                        ).SetActive(true);
                    }
                }

                // A null seqp means only const data was given, so the change values from the table
                // are shown and the level is left blank.
                if (seqp == null)
                {
                    // パラメータ 状況別に分ける
                    string tmpStr = string.Format("{0}", sengokuEquipData.nChangeHP);
                    SetParam("SParam_HP", ref objSParamHP, tmpStr);

                    tmpStr = string.Format("{0}", sengokuEquipData.nChangeAttack);
                    SetParam("SParam_Atk", ref objSParamAtk, tmpStr);

                    tmpStr = string.Format("{0}", sengokuEquipData.nChangeSpeed);
                    SetParam("SParam_Spd", ref objSParamSpd, tmpStr);

                    // A max level of 0 shows the localized cannot-enhance text instead of "強化上限
                    // N".
                    if (sengokuEquipData.nMaxLevel == 0)
                    {
                        SetParam("SParam_MaxLv", ref objSParamMaxLv, "強化不可".Localize());
                    }
                    else
                    {
                        SetParam("SParam_MaxLv", ref objSParamMaxLv, string.Format("強化上限 {0}".Localize(), sengokuEquipData.nMaxLevel));
                    }

                    SetParam("SParam_Lv", ref objSParamLv, string.Empty);
                }
                else
                {
                    // パラメータ 状況別に分ける
                    string tmpStr = string.Format("{0}", seqp.GetHP());
                    // Owned armor shows its computed HP, attack and speed from the Get methods,
                    // all uncolored.
                    SetParam("SParam_HP", ref objSParamHP, tmpStr);
                    
                    tmpStr = string.Format("{0}", seqp.GetAttack());
                    SetParam("SParam_Atk", ref objSParamAtk, tmpStr);
                    
                    tmpStr = string.Format("{0}", seqp.GetSpeed());
                    SetParam("SParam_Spd", ref objSParamSpd, tmpStr);

                    if (sengokuEquipData.nMaxLevel == 0)
                    {
                        SetParam("SParam_MaxLv", ref objSParamMaxLv, "強化不可".Localize());
                    }
                    else
                    {
                        SetParam("SParam_MaxLv", ref objSParamMaxLv, string.Format("強化上限 {0}".Localize(), sengokuEquipData.nMaxLevel));
                    }

                    // An owned level of 2 shows "+2", and level 0 shows nothing.
                    if (seqp.nLevel > 0)
                    {
                        SetParam("SParam_Lv", ref objSParamLv, string.Format("+{0}", seqp.nLevel));
                    }
                    else
                    {
                        SetParam("SParam_Lv", ref objSParamLv, string.Empty);
                    }
                }

                // 強化上限値が０の場合は表示しない
                if (sengokuEquipData.nMaxLevel == 0)
                {
                    // When the armor cannot be enhanced, the level label is hidden entirely, even
                    // though a value was written to it above.
                    gameObject.FindFromNameInChildWithCache("SParam_Lv", ref objSParamLv).SetActive(false);
                }

                SetParam("Explain", ref objExplain, sengokuEquipData.strExplain);
                break;

            case Mode.Consumables:
                // Consumables mode has no owned-item path. It needs the const consumablesData, or
                // the dialog closes.
                if (consumablesData == null)
                {
                    Exit();
                    return;
                }

                Destroy(objWeapon);
                Destroy(objSWeapon);
                objItemExp.SetActive(true);




                // UI変更差分
                gameObject.FindFromNameInChildWithCache("ItemIcon", ref objItemIcon);
                ItemIcon itmIcon3 = objItemIcon.GetComponent<ItemIcon>();
                // The consumable icon is chosen by nKind, not by the item id.
                itmIcon3.iconID = consumablesData.nKind;
                itmIcon3.isLarge = true;

                SetParam("Name", ref objName, consumablesData.name);
                SetParam("Explain", ref objExplain, consumablesData.strExplain2);



                // objItemNum is used directly here, so it must already be assigned before this
                // line. SetParam then looks up "Num" into the same field.
                objItemNum.SetActive(true);
                // Shows owned count over stack limit. For example, 3 held with nEnableStackNum 99
                // shows "3/99".
                SetParam("Num", ref objItemNum, string.Format("{0}/{1}",
                    GameData.Instance.consumableData.GetConsumableCount(consumablesData.id),
                    consumablesData.nEnableStackNum));

                if (isHave && consumablesData.isUsable)
                {
                    // Set only when the caller marked the item as held and it is usable. A
                    // non-null useParam is what turns on the Use button below.
                    useParam = consumablesData;
                }
                break;
        }



        gameObject.FindFromNameInChildWithCache("InfoWindow", ref objInfoWindow);

        // The window grows 0.94 while InfoParent moves up 0.47 and Cancel moves down 0.47, making
        // room for the Use button. The same happens in any mode where useParam was set, including
        // a value set by the caller.
        if (useParam != null)
        {
            gameObject.FindFromNameInChildWithCache("InfoParent", ref objInfoParent);
            if (objInfoParent != null)
            {
                objInfoParent.transform.localPosition = objInfoParent.transform.localPosition + new Vector3(0, 0.47f, 0);
            }

            gameObject.FindFromNameInChildWithCache("Cancel", ref objButtonCancel);
            if (objButtonCancel != null)
            {
                objButtonCancel.transform.localPosition = objButtonCancel.transform.localPosition - new Vector3(0, 0.47f, 0);
            }

            if (objInfoWindow != null)
            {
                KTUIDrawWindow window = objInfoWindow.GetComponent<KTUIDrawWindow>();
                if (window != null)
                {
                    window.size = window.size + new Vector2(0, 0.94f);
                }
            }

            gameObject.FindFromNameInChildWithCache("Use", ref objButtonUse);
            if (objButtonUse != null)
            {
                objButtonUse.SetActive(true);
            }
        }

        if (objInfoWindow != null)
        {
            // InfoWindow must carry a KTUIDetectOutputTap, since its result is used without a null
            // check. The fade is on unless noFade is set.
            objInfoWindow.GetComponent<KTUIDetectOutputTap>().isFade = !noFade;
            if (parentList !=null)
            {
                // The swipe attachment is added only when this dialog belongs to a list, and it is
                // given this script as its parentScript.
                SideSwiperAttachment sd = objInfoWindow.AddComponent<SideSwiperAttachment>();
                sd.parentScript = this;
            }
            objInfoWindow.SetActive(true);
        }

        // 登場演出
        if (!isNoAnime)
        {
            // The opening animation runs on WindowParent unless isNoAnime is set. With isNoAnime,
            // the window appears without it.
            gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).Open();
        }
    }

    /// <summary>
    /// Writes an integer as text into the named child. The field is passed by ref so the lookup
    /// helper can fill it.
    /// </summary>
    void SetParam(string name,ref GameObject cache, int nValue)
    {
        gameObject.FindFromNameInChildWithCache(name, ref cache).ChangeText(nValue.ToString());
    }

    /// <summary>
    /// Writes a string into the named child, looked up the same way as the integer overload.
    /// </summary>
    void SetParam(string name, ref GameObject cache, string value)
    {
        gameObject.FindFromNameInChildWithCache(name, ref cache).ChangeText(value);
    }

    /// <summary>
    /// Colors the named child. The weapon case uses it to show whether a value is above or below
    /// the weapon's base.
    /// </summary>
    void SetColor(string name, ref GameObject cache, Color color)
    {
        gameObject.FindFromNameInChildWithCache(name, ref cache).SetObjectColor(color);
    }

    /// <summary>
    /// Must run before OnStart, because the mode is read only there.
    /// </summary>
    public void SetMode_Weapon()
    {
        mode = Mode.Weapon;
    }

    public void SetMode_SengokuEquip()
    {
        mode = Mode.SengokuEquip;
    }

    public void SetMode_Consumables()
    {
        mode = Mode.Consumables;
    }



    /// <summary>
    /// Counts down the swipe lock and, while a slide is active, moves WindowParent toward destX.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (slideLock > 0)
        {
            // Counts down in seconds of frame time and may go below zero, which OnSideSwipe treats
            // as unlocked.
            slideLock -= GameMath.DeltaTime();
        }

        if (swipeDir != MoveState.None)
        {
            gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);
            float move = 0.0f;

            switch (swipeDir)
            {
                case MoveState.Right:
                    // The slide runs at 50 units per second. At a 0.02 s frame, x moves by 1 per
                    // frame and is clamped to destX on the frame that would pass it.
                    move = objWindowParent.transform.localPosition.x + GameMath.DeltaTime() * 50;
                    if (move >= destX)
                    {
                        move = destX;
                        swipeDir = MoveState.None;
                    }
                    objWindowParent.transform.localPosition = new Vector3(move, objWindowParent.transform.localPosition.y, objWindowParent.transform.localPosition.z);
                    break;
                case MoveState.Left:
                    move = objWindowParent.transform.localPosition.x - GameMath.DeltaTime() * 50;
                    if (move <= destX)
                    {
                        move = destX;
                        swipeDir = MoveState.None;
                    }
                    objWindowParent.transform.localPosition = new Vector3(move, objWindowParent.transform.localPosition.y, objWindowParent.transform.localPosition.z);
                    break;
            }

            // A slide that stops at 0 keeps the window. A slide that stops anywhere else means it
            // left the screen, and the object is destroyed at once.
            if (swipeDir == MoveState.None && destX != 0.0f)
            {
                DestroyImmediate(gameObject);
            }
        }
    }

    /// <summary>
    /// Closes the owning list when this object is destroyed. The field is cleared so the list is
    /// closed only once, whether OnExit or this method runs first.
    /// </summary>
    protected override void OnDestroyCalled()
    {
        if (parentList != null)
        {
            parentList.Close();
            parentList = null;
        }

        base.OnDestroyCalled();
    }

    /// <summary>
    /// Any button press blocks side swipes for 0.7 seconds.
    /// </summary>
    public void OnPushButtonImmediate(string name)
    {
        slideLock = 0.7f;
    }

    public void OnPushButton(string name)
    {
        if (name == "Back" || name == "Cancel")
        {
            // Back or Cancel closes the dialog only when no detail dialog is open or its animation
            // has finished.
            if (anmDetail == null ||
                anmDetail.GetStatus().isFinish)
            {
                Exit();
            }
        }
        else if (name == "Button_Rock")
        {
            // The lock toggle works only when protection is allowed and an item is present, the
            // same conditions under which OnStart shows the button.
            if (isEnableProtect && modeParam_Item != null)
            {
                TogleRockButton();
            }
        }
        else if (name == "Button_Fav" && consumablesData != null)
        {
            ToggleFavButton();
        }
        else if (name == "Use")
        {
            // Use passes useParam to the receiver's OnItemUse and closes. Without a receiver, the
            // button does nothing.
            if (messageReciever != null)
            {
                messageReciever.SendMessage("OnItemUse", useParam, SendMessageOptions.DontRequireReceiver);
                Exit();
            }
        }
        else if ((objWSpecialEffectBtn != null) && (prefabWSpecialEffectDetail != null) &&
            (name == objWSpecialEffectBtn.name) && (modeParam_Item != null))
        {
            // Opens the special-effect detail with this object as its message receiver. The
            // returned animation is kept so Cancel waits for it.
            GameObject instObj = (GameObject)Instantiate(prefabWSpecialEffectDetail);
            WeaponSpecialEffectDetail detail = instObj.GetComponent<WeaponSpecialEffectDetail>();
            detail.weaponSpecialEffect = (modeParam_Item as EquipItemData.Weapon).weaponSpecialEffect;
            detail.messageReciever = gameObject;
            anmDetail = instObj.Open();
        }
        else if ((objWCustomizeBtn != null) && (prefabWCustomizeDetail != null) &&
            (name == objWCustomizeBtn.name) && (modeParam_Item != null))
        {
            // Outside a list, the receiver is warned with CoutionWIndowNumOver, and if it is a
            // PlayerStatus inside a list, that list is closed temporarily. The list is remembered
            // so OnExit can reopen it.
            if (messageReciever != null && parentList == null)
            {
                messageReciever.SendMessage("CoutionWIndowNumOver", SendMessageOptions.DontRequireReceiver);
                PlayerStatus playerStatus = messageReciever.GetComponent<PlayerStatus>();
                if (playerStatus != null && playerStatus.parentList != null)
                {
                    receiverList = playerStatus.parentList;
                    receiverList.CloseTemp();
                }
            }

            GameObject instObj = (GameObject)Instantiate(prefabWCustomizeDetail);
            WeaponCustomizeDetail detail = instObj.GetComponent<WeaponCustomizeDetail>();
            // The customize detail receives the owned weapon, and its animation likewise holds
            // back Cancel until it finishes.
            detail.weaponData = modeParam_Item as EquipItemData.Weapon;
            anmDetail = instObj.Open();
        }
    }

    /// <summary>
    /// かぎ操作
    /// </summary>
    private void TogleRockButton()
    {
        // かぎ状態切り替え
        this.bAfterProtectState = !bAfterProtectState;

        // かぎ反映
        this.gameObject.SetLayerChildAll(gameObject, 0);
        // The icons switch before the server answers. If the request fails, SendItemProtect leaves
        // the scene for the title, so the shown state is never left out of sync in this scene.
        gameObject.FindFromNameInChildWithCache("Open", ref objOpen).SetActive(bAfterProtectState == false);
        gameObject.FindFromNameInChildWithCache("Rock", ref objRock).SetActive(bAfterProtectState);

        // データ送信
        this.StartCoroutine(SendItemProtect());
    }

    /// <summary>
    /// お気に入り操作
    /// </summary>
    private void ToggleFavButton()
    {
        // お気に入り状態切り替え
        this.bFavoriteState = !bFavoriteState;

        // お気に入り反映
        this.gameObject.SetLayerChildAll(gameObject, 0);
        // Same order as the lock toggle: the icons flip at once and the request follows in a
        // coroutine.
        gameObject.FindFromNameInChildWithCache("FavOff", ref objFavOff).SetActive(!bFavoriteState);
        gameObject.FindFromNameInChildWithCache("FavOn", ref objFavOn).SetActive(bFavoriteState);

        // データ送信
        this.StartCoroutine(SendItemFavorite());
    }

    /// <summary>
    /// かぎ状態送信
    /// </summary>
    /// <returns>Response</returns>
    public IEnumerator SendItemProtect()
    {
        // Sends the item's uniqueID and the new lock state, and waits for the request to end
        // before checking the result.
        if (modeParam_Item != null)
        {
            AsyncProcess asyncProcess = new AsyncProcess(
                new AsyncProcess_Network<NetworkSendData_ProtectItem, NetworkReceiveData_Protect>(
                new NetworkSendData_ProtectItem(modeParam_Item.uniqueID, this.bAfterProtectState)));

            yield return asyncProcess.WaitEnd();

            if (asyncProcess.isSuccess)
            {
                // Local data changes only after success. The receiver is then told with
                // OnItemProtectSet, so it can refresh its view.
                modeParam_Item.isProtect = this.bAfterProtectState;

                if (messageReciever != null)
                {
                    messageReciever.SendMessage("OnItemProtectSet", SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                // Any failure goes to the error flow with the request's error code and sends the
                // player back to the title.
                GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
            }
        }
    }

    /// <summary>
    /// お気に入り状態送信
    /// </summary>
    /// <returns>Response</returns>
    public IEnumerator SendItemFavorite()
    {
        // Sends the consumable id and the new favorite state, and uses the same response type as
        // the lock request.
        if (consumablesData != null)
        {
            AsyncProcess asyncProcess = new AsyncProcess(
                new AsyncProcess_Network<NetworkSendData_FavoriteItem, NetworkReceiveData_Protect>(
                new NetworkSendData_FavoriteItem(consumablesData.id, this.bFavoriteState)));

            yield return asyncProcess.WaitEnd();

            if (asyncProcess.isSuccess)
            {
                // On success, the favorite flag is written to the player's consumable data before
                // the receiver gets OnItemFavoriteSet.
                GameData.Instance.consumableData.SetFavorite(consumablesData.id, this.bFavoriteState);

                if (messageReciever != null)
                {
                    messageReciever.SendMessage("OnItemFavoriteSet", SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                // A failed favorite request is handled like a failed lock request: the error code
                // goes to SceneReply_Error_GotoTitle.
                GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
            }
        }
    }
    
	/// <summary>
	/// OnItemStatusExit goes to the receiver only when the dialog is not part of a list. Then the
	/// owning list is closed, a temporarily closed receiver list is reopened, and WindowParent is
	/// closed without animation.
	/// </summary>
	protected override void OnExit()
    {
        if (messageReciever != null && parentList == null)
        {
            messageReciever.SendMessage("OnItemStatusExit", SendMessageOptions.DontRequireReceiver);
        }

        if (parentList != null)
        {
            parentList.Close();
            parentList = null;
        }
        if (receiverList != null)
        {
            // Reopens the list that the customize button closed. The field is not cleared.
            receiverList.ReOpenTemp();
        }

        gameObject.CloseDirect(gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent));
    }

    /// <summary>
    /// Sets WindowParent's x directly, keeping its y and z, with no slide.
    /// </summary>
    public void Reposition(float x)
    {
        gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).transform.localPosition = new Vector3(x, gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).transform.localPosition.y, gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).transform.localPosition.z);
    }

    /// <summary>
    /// Picks the slide direction from the current x. For example, x = 0 with destX = -10 gives
    /// Left. An equal x gives None, so nothing moves and OnUpdate's destroy check is not reached.
    /// </summary>
    public void SetMoveDestination(float x)
    {
        destX = x;
        float cur = gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).transform.localPosition.x;

        if (cur > destX)
        {
            swipeDir = MoveState.Left;
        }
        else if (cur < destX)
        {
            swipeDir = MoveState.Right;
        }
        else
        {
            swipeDir = MoveState.None;
        }
    }

    public void OnSideSwipe(bool isRight)
    {
        // A swipe is accepted only after the button lock has run out, only inside a list, and only
        // while no slide is running. The list gets the direction and a flick sound plays.
        if (slideLock <= 0 && parentList != null && swipeDir == MoveState.None)
        {
            parentList.OnItemSlideEnd(isRight);
            SoundManager.Instance.PlaySE(SE_ID.Global_Flick);
        }
    }
}
