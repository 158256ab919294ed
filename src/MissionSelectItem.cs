/*
 * A list row for one mission. OnChangeItemData fills in the name and switches between the normal
 * and timed layouts depending on whether endTime is set. For missions with a condition it also
 * shows progress text, bars, a done or collected label and the reward via
 * MissionDetail.SetRewardInfo. Update turns the time left until endTime into a countdown label,
 * using nTimePrev to rewrite it only when the shown value changes. When time runs out it disables
 * the row and notifies the owning list's root script.
 */
using UnityEngine;

public class MissionSelectItem : SelectDlgItemBase<MissionDataOne>
{
    public GameObject objName;
    public GameObject[] objProgressText;
    public GameObject objComplete;
    public KTUIBar[] objBar;
	public ItemIcon itemIcon;
    public GameObject objRewardNum;
	public GameObject objFaceParent;
	public GameObject prefabPlayerFace;
    public GameObject objNormal;
    public GameObject objTime;
    public GameObject objRemainTime;
    
	/// <summary>
	/// Set by the owning list; when it or its rootScript is null, the expiry notification is
	/// skipped.
	/// </summary>
	public MissionSelect selectListScript { get; set; }

    /// <summary>
    /// Last value shown by the countdown, in its band's unit. -1 marks ended, 0 the last minute and
    /// int.MaxValue an empty label. int.MinValue matches no band, so the first frame always writes
    /// text.
    /// </summary>
    int nTimePrev = int.MinValue;
    override protected void OnChangeItemData()
    {
        objName.ChangeText(itemData.name);

        // Normal/ Time切り替え
        objNormal.SetActive(itemData.endTime == null);
        objTime.SetActive(itemData.endTime != null);

        // 条件情報がある場合は、それを元に表示を変更し
        // なければそのまま
        if (itemData.conditionParam > 0)
        {
            // 0以下にならないようにする
            int numParam = GameMath.MinMax(itemData.num - itemData.conditionParamStart, 0, itemData.conditionParam);

            foreach (var obj in objProgressText)
            {
                obj.ChangeText(string.Format("{0}/{1}", numParam, itemData.conditionParam));
            }
            // No progress hides the bars instead of drawing empty ones.
            if (numParam <= 0)
            {
                // マイナス
                foreach (var obj in objBar)
                {
                    if (obj != null)
                        obj.gameObject.SetActive(false);
                }
            }
            else
            {
                foreach (var obj in objBar)
                {
                    if (obj != null)
                        obj.rate = (float)(numParam) / (float)(itemData.conditionParam);
                }
            }
            // 報酬受取済か
            if (itemData.isGetReward)
            {
                objComplete.ChangeText("受取済".Localize());
                objComplete.SetActive(true);
            }
            // 達成しているか
            else if (numParam >= itemData.conditionParam)
            {

                objComplete.ChangeText("達成！".Localize());
                objComplete.SetActive(true);
            }

            string strName;
            int nNum;
            string strType;
            MissionDetail.SetRewardInfo(itemData, itemIcon, objFaceParent, prefabPlayerFace, out strName, out nNum, out strType);
            // The reward count label is set only for a positive count.
            if (nNum > 0)
            {
                objRewardNum.SetActive(true);
                objRewardNum.ChangeText(nNum.ToString());
            }
        }
    }

    void Update()
    {
        // 有効期限部分
        if (objRemainTime != null && itemData.endTime != null)
        {
            // Seconds left, measured against server time.
            double remainTime = (itemData.endTime.Actual - NetworkDateTime.ServerTimeNow).TotalSeconds;
            string remainTimeText = null;
            int nTime = int.MaxValue;
            // Guards the int cast: at int.MaxValue seconds or more, nTime stays int.MaxValue and
            // falls to the last branch.
            if (remainTime < (double)int.MaxValue)
                nTime = (int)remainTime;

            // Expiry runs once, because nTimePrev becomes -1 and later frames skip the text, the
            // Disable call and the notification.
            if (remainTime < 0)
            {
                // 終了
                if (nTimePrev != -1)
                {
                    remainTimeText = "終了".Localize();
                    nTimePrev = -1;
                    this.Disable("終了");

					// 終了時刻・期限切れ時は、onChangeItemDataが呼ばれないから呼んでやる。
					if ((selectListScript != null) && (selectListScript.rootScript != null))
					{
						selectListScript.rootScript.OnMissionTimeEnd();
					}
                }
            }
            else if (nTime < 60)
            {
                // あと60秒以内
                if (nTimePrev != 0)
                {
                    remainTimeText = "まもなく終了".Localize();
                    nTimePrev = 0;
                }
            }
            else if (nTime < 60 * 60)
            {
                // あと60分以内
                nTime /= 60;
                if (nTimePrev != nTime)
                {
                    remainTimeText = string.Format("あと {0}分".Localize(), nTime);
                    nTimePrev = nTime;
                }
            }
            else if (nTime < 10 * 60 * 60)
            {
                // あと10時間以内
                nTime /= 60;
                if (nTimePrev != nTime)
                {
                    remainTimeText = string.Format("あと {0}時間{1}分".Localize(), nTime / 60, nTime % 60);
                    nTimePrev = nTime;
                }
            }
            else if (nTime < 24 * 60 * 60)
            {
                // あと1日以内
                nTime /= (60 * 60);
                if (nTimePrev != nTime)
                {
                    remainTimeText = string.Format("あと {0}時間".Localize(), nTime);
                    nTimePrev = nTime;
                }
            }
            else if (nTime < 7 * 24 * 60 * 60)
            {
                // あと1週間以内
                nTime /= (60 * 60);
                if (nTimePrev != nTime)
                {
                    remainTimeText = string.Format("あと {0}日{1}時間".Localize(), nTime / 24, nTime % 24);
                    nTimePrev = nTime;
                }

            }
            else if (nTime < 365 * 24 * 60 * 60)
            {
                // あと1年以内
                nTime /= (60 * 60 * 24);
                if (nTimePrev != nTime)
                {
                    remainTimeText = string.Format("あと {0}日".Localize(), nTime);
                    nTimePrev = nTime;
                }
            }
            else if (nTimePrev != int.MaxValue)
            {
                remainTimeText = string.Empty;
                nTimePrev = int.MaxValue;
            }

            // Null means the shown value has not changed, so the label is left as it is.
            if (remainTimeText != null)
            {
                objRemainTime.ChangeText(remainTimeText);
            }
        }
    }
}
