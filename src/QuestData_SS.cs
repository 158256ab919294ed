/*
 * Renders list items and handles a list button. The two frames display an equipment or consumable
 * item through the base class's itemData, and their OnChangeItemData overrides rebuild the icon,
 * badges and overlays from it. Their Set methods switch single parts on or off independently of
 * that rebuild. KTUIListButton records whether a press began on it, sends drag events on to a list
 * object, and reports a click on release only if no slide cleared that press in between.
 */
using UnityEngine;


public class EquipItemFrame_SS : SelectDlgItemBase<EquipItemData>
{
    public ItemIcon scriptItem;
    public GameObject objectNew;
    public GameObject objParamLv;
    public GameObject objRock;
    public bool bRockIconVisible = true;

    /// <summary>
    /// Reads and writes the base class's itemData field directly.
    /// </summary>
    public EquipItemData equipItemData
    {
        get {
            return itemData;
        }

        set {
            itemData = value;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // AwakeBase runs first, then the item is cleared through the property.
        AwakeBase();
        equipItemData = null;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    protected override void OnChangeItemData()
    {
        if (equipItemData != null) {
            // A null item skips this block, so it only resets the icon and leaves the level badge
            // and objRock as they were.
            scriptItem.iconID = equipItemData.iconID;
            // SengokuEquip shows its level as a "+N" badge. For example, nLevel 5 with nMaxLevel 5
            // gives "+5" in MinusValue colour, while nLevel 3 gives "+3" in NormalText colour, and
            // 0 hides the badge.
            if (equipItemData is EquipItemData.SengokuEquip) {
                EquipItemData.SengokuEquip equip = equipItemData as EquipItemData.SengokuEquip;
                if (equip.nLevel > 0) {
                    // Each call passes objParamLv by ref along with the child name "Param_Lv".
                    gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv).SetActive(true);
                    gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv).ChangeText("+" + equip.nLevel);
                    if (equip.nLevel == equip.sengokuEquip.nMaxLevel) {
                        gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv).SetObjectColor(GameColor.MinusValue);
                    } else {
                        gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv).SetObjectColor(GameColor.NormalText);
                    }
                } else {
                    gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv).SetActive(false);
                }
            }

            // Weapon uses the same badge for nCustomizeCount, coloured MinusValue when it equals
            // nCustomizeLimit. Items of neither type leave the badge untouched.
            if (equipItemData is EquipItemData.Weapon) {
                EquipItemData.Weapon wepon = equipItemData as EquipItemData.Weapon;
                if (wepon.nCustomizeCount > 0) {
                    gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv).SetActive(true);
                    gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv).ChangeText("+" + wepon.nCustomizeCount);
                    if (wepon.nCustomizeCount == wepon.nCustomizeLimit) {
                        gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv).SetObjectColor(GameColor.MinusValue);
                    } else {
                        gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv).SetObjectColor(GameColor.NormalText);
                    }
                } else {
                    gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv).SetActive(false);
                }
            }

            if ((itemData is EquipItemData.SengokuEquip) ||
                (itemData is EquipItemData.Weapon)) {
                // objRock is shown only when the object exists, bRockIconVisible is set and the
                // item has isProtect. In every other case where objRock exists it is hidden.
                if (objRock != null &&
                    bRockIconVisible &&
                    itemData.isProtect) {
                    // アイコン表示
                    objRock.SetActive(true);
                } else if (objRock != null) {
                    if (bRockIconVisible == false || itemData.isProtect == false) {
                        // アイコン非表示
                        objRock.SetActive(false);
                    }
                }
            }
        } else {
            scriptItem.iconID = 0;
        }

    }

    public void SetNew(bool isEnable)
    {
        if (objectNew != null) {
            objectNew.SetActive(isEnable);
        }
    }

    /// <summary>
    /// Sets objRock directly, without checking bRockIconVisible or isProtect.
    /// </summary>
    public void SetRockIcon(bool isEnable)
    {
        if (objRock != null) {
            objRock.SetActive(isEnable);
        }
    }
}


public class ConsumableFrame_SS : SelectDlgItemBase<ConsumableData>
{
    public ItemIcon scriptItem;
    public GameObject objectNew;
    public GameObject objectNum;
    public GameObject objFav;
    /// <summary>
    /// Holds the count from SetNum, which is kept apart from consumableData.nNum.
    /// </summary>
    int nItemNum;
    public GameObject objFrame;
    public GameObject objClearFrame;
    public GameObject objText;
    public ConsumableData consumableData
    {
        get {
            return itemData;
        }

        set {
            itemData = value;
        }
    }

    // Use this for initialization
    void Awake()
    {
        AwakeBase();
        consumableData = null;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    protected override void OnChangeItemData()
    {
        if (consumableData != null) {
            // With an item, the count shows nNum even when it is 1, the favourite mark follows
            // bFavorite, and the normal frame replaces any empty-slot frame and text.
            scriptItem.iconID = consumableData.iconID;
            objectNum.SetActive(true);
            objectNum.ChangeText(string.Format("{0}", consumableData.nNum));
            if (objFav != null) {
                objFav.SetActive(consumableData.bFavorite);
            }
            if (objFrame != null) {
                objFrame.SetActive(true);
            }
            if (objClearFrame != null) {
                objClearFrame.SetActive(false);
            }
            if (objText != null) {
                objText.SetActive(false);
            }
        } else {
            scriptItem.iconID = 0;
            objectNew.SetActive(false);
            objectNum.SetActive(false);
            if (objFav != null) {
                objFav.SetActive(false);
            }
            // The empty-slot look (clear frame plus emptyString text) is used only when
            // emptyString is non-empty and all three objects are assigned. Otherwise the frame
            // objects keep their previous state.
            if (emptyString != null && emptyString != string.Empty &&
                objFrame != null && objClearFrame != null && objText != null) {
                objFrame.SetActive(false);
                objClearFrame.SetActive(true);
                objText.ChangeText(emptyString);
                objText.SetActive(true);
            }
        }
    }

    public void SetNew(bool isEnable)
    {
        if (objectNew != null) {
            objectNew.SetActive(isEnable);
        }
    }

    public int GetNum()
    {
        return nItemNum;
    }

    /// <summary>
    /// The count shows only above 1. For example, SetNum(1) hides it and SetNum(3) shows "3".
    /// GetNum returns nNum either way.
    /// </summary>
    public void SetNum(int nNum)
    {
        nItemNum = nNum;
        if (objectNum != null &&
            nNum > 1) {
            objectNum.ChangeText(string.Format("{0}", nNum));
            objectNum.SetActive(true);
        } else {
            objectNum.SetActive(false);
        }
    }
}

public class KTUIListButton : KTUIButton
{
    public GameObject listUI { get; set; }
    /// <summary>
    /// Set only by a press on this button, so a release that began elsewhere does not count as a
    /// click.
    /// </summary>
    private bool isButtonDownEnable = false;

    public KTUIListButton()
    {
        // With listUI null, no events are sent on until it is assigned.
        listUI = null;
    }

    public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
    {
        //ボタンの開始イベントを取得
        isButtonDownEnable = true;
        base.OnMouseEvent_MouseDown(p);

        //スクロール停止
        if (listUI != null) {
            // DontRequireReceiver means no error is raised if listUI has no StopScroll handler.
            listUI.SendMessage("StopScroll", SendMessageOptions.DontRequireReceiver);
        }
    }

    public override void OnMouseEvent_MouseUp(bool isThis, MouseManager_EventParam p)
    {
        //開始イベントを取得していた場合カウントする
        bool isActionClick = (isThis && isButtonDownEnable == true) ? true : false;
        base.OnMouseEvent_MouseUp(isActionClick, p);
        // Cleared after the base handler so that the next release needs a new press.
        isButtonDownEnable = false;
    }

    protected override void OnMouseEvent_SlideStart(MouseManager_EventParam p)
    {
        // Starting a slide cancels the pending press and clears isMousePush, so lifting the finger
        // after dragging the list does not trigger the button.
        isButtonDownEnable = false;
        isMousePush = false;

        if (listUI != null) {
            // The slide start, each move and the slide end are all passed to listUI with the event
            // parameter, letting the list scroll while the drag begins on a button.
            listUI.SendMessage("OnSlideStart", p, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected override void OnMouseEvent_SlideEnd(MouseManager_EventParam p)
    {
        if (listUI != null) {
            listUI.SendMessage("OnSlideEnd", p, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected override void OnMouseEvent_Sliding(MouseManager_EventParam p)
    {
        if (listUI != null) {
            listUI.SendMessage("OnSliding", p, SendMessageOptions.DontRequireReceiver);
        }
    }
}
