/*
 * Draws one PowerSelect entry from a ListData: the bonus title, its limit, any bonus already
 * active, the cost and, when given, the time it ends. The name and face image come from
 * ConstData.powerList by the entry's id; if no entry is found, the item's display is left
 * unchanged.
 */
#region

using UnityEngine;

#endregion

public class PowerSelect_Item : SelectDlgItemBase<PowerSelect_Item.ListData>
{
    public GameObject objLimit; // 強化上限
    public GameObject objCurrBuff; // すでに振った上限
    public GameObject objTitle;
    public GameObject objCost;
    public FaceIcon scriptFace;
    public GameObject objTime; // 消えるまでの時間

    /// <summary>
    /// Plain data holder; an empty endTime means the entry has no time limit.
    /// </summary>
    public class ListData
    {
        public int id; // 勢力のID
        public int addBuff; // 加算する補正
        public int currBuff; // 現在の補正値
        public int buffLimit; // 勢力の上限
        public int needNum; // 必要数
        public int haveNum; // 持ち数
        public int unit;
        public string endTime;
        
        public ListData(int _id, int _addBuff, int _currBuff, int _buffLimit
            , int _needNum, int _haveNum, int _unit, string _endTime)
        {
            id = _id;
            addBuff = _addBuff;
            currBuff = _currBuff;
            buffLimit = _buffLimit;

            needNum = _needNum;
            haveNum = _haveNum;
            unit = _unit;
            endTime = _endTime;
        }
    }

    protected override void OnChangeItemData()
    {
        var data = ConstData.Instance.powerList[itemData.id];
        if (data != null)
        {
            this.objTitle.ChangeText(string.Format("「{0}」に+{1}%ボーナス".Localize(), data.name, itemData.addBuff));
            this.objLimit.ChangeText(string.Format("強化上限:{0}/{1}".Localize(), itemData.currBuff, itemData.buffLimit));
            // The limit turns to the minus colour once currBuff reaches buffLimit, the same test
            // PowerSelect.isEnabled uses to disable the entry.
            if (itemData.currBuff >= itemData.buffLimit)
            {
                this.objLimit.SetObjectColor(GameColor.MinusValue);
            }
            // The bonus text stays empty when GameData has no positive bonus for this id.
            this.objCurrBuff.ChangeText(GameData.Instance.powerBuffData[itemData.id] <= 0
                ? string.Empty
                : string.Format("現在+{0}%ボーナス".Localize(), GameData.Instance.powerBuffData[itemData.id]));
            this.objCurrBuff.SetObjectColor(GameColor.PlusValue);
            this.objCost.ChangeText(ConstConsumablesData.GetUnitString(itemData.needNum, itemData.unit));
            // This compares against the entry's own haveNum, whereas PowerSelect.isEnabled checks
            // the dialog's itemNum.
            if (itemData.needNum > itemData.haveNum)
            {
                this.objCost.SetObjectColor(GameColor.MinusValue);
            }
            if (itemData.endTime == string.Empty)
            {
                this.objTime.SetActive(false);
            }
            else
            {
                objTime.ChangeText(itemData.endTime + "まで".Localize());
            }
            scriptFace.faceID = data.nImageID;
            scriptFace.gameObject.SetActive(true);
        }
    }
}
