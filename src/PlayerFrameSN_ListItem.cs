/*
 * List entry for a PlayerData that builds its PlayerFrameSN frame from prefabFrame only when the
 * entry first becomes visible, placing it at the child named PlayerFrame. Setting playerData or
 * sortType forwards the values to that frame through UpdatePlayerFrameSort, which does nothing
 * until the frame exists. When the entry leaves view, the visibility handlers hide every part.
 * When it returns, they show the frame or the deselect and filter texts, depending on whether
 * player data is present.
 */
#region

using UnityEngine;

#endregion

public class PlayerFrameSN_ListItem : SelectDlgItemBase<PlayerData>
{
    #region 変数

    /// <summary>
    /// When true, an entry with no player data shows objDeselectText while visible.
    /// </summary>
    public bool bHasDeselectText;
    public bool bHideExpeditionBuff = false; // 遠征補正を表示しない
    /// <summary>
    /// Created lazily by OnBecameVisibleRenderCheckItem and reused afterwards; until then it is
    /// null, which is also what GetFrame returns.
    /// </summary>
    protected GameObject objFrame;
    public GameObject prefabFrame;
    public GameObject objDeselectText;
    public GameObject objText; // 勢力とお告げの変数
    public GameObject objPlayerFrame;
    /// <summary>
    /// When true and objFilterText is set, UpdatePlayerFrameSort hides the frame and shows the
    /// filter text instead.
    /// </summary>
    public bool bHasFilterText;
    public GameObject objFilterText;

    PlayerSelectSMain.SortType __sortType;

    #endregion

    void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// 武将データ
    /// </summary>
    public PlayerData playerData
    {
        get
        {
            return itemData;
        }
        set
        {
            // Assigning here also refreshes the frame right away.
            itemData = value;
            OnChangeItemData();
        }
    }

    public PlayerSelectSMain.SortType sortType
    {
        get { return __sortType; }
        set
        {
            __sortType = value;
            UpdatePlayerFrameSort();
        }
    }

    protected override void OnChangeItemData()
    {
        UpdatePlayerFrameSort();
    }

    private void UpdatePlayerFrameSort()
    {
        if (objFrame != null)
        {
            // In the filter case, the frame and objText are hidden and the button is set not
            // disabled, whatever playerData holds.
            if (objFilterText != null && bHasFilterText == true)
            {
                objFrame.SetActive(false);
                objFilterText.SetActive(true);
                if (objText != null)
                {
                    objText.SetActive(false);
                }
                buttonScript.isDisable = false;
            }
            else
            {
                objFrame.SetActive(true);
                if (objFilterText != null)
                {
                    objFilterText.SetActive(false);
                }
                if (objText != null)
                {
                    objText.SetActive(true);
                }

                var target = objFrame.GetComponent<PlayerFrameSN>();
                if (target != null)
                {
                    target.bHideExpeditionBuff = bHideExpeditionBuff;
                    target.playerData = playerData;
                    target.sortType = __sortType;
                    // The level display is turned off whenever expedition bonuses are hidden.
                    if (bHideExpeditionBuff == true)
                    {
                        target.SetLevel(false);
                    }
                }
            }
        }
    }

    #region レンダリングチェック

    void OnBecameInvisibleRenderCheckItem() // これだけOnバージョンをオーバーライドする
    {
        if (this.objDeselectText != null)
        {
            this.objDeselectText.SetActive(false);
        }
        if (this.objFilterText != null)
        {
            this.objFilterText.SetActive(false);
        }
        if (this.objFrame != null)
        {
            this.objFrame.SetActive(false);
        }
        if (this.objText != null)
        {
            this.objText.SetActive(false);
        }
    }

    void OnBecameVisibleRenderCheckItem() // これだけOnバージョンをオーバーライドする
    {
        if (objFrame == null)
        {
            // The cached lookup stores the found child in objPlayerFrame; the new frame copies its
            // transform and becomes the first sibling.
            GameObject objTarget = gameObject.FindFromNameInChildWithCache("PlayerFrame", ref objPlayerFrame);

            objFrame = Instantiate(prefabFrame) as GameObject;

            objFrame.CloneTransform(objTarget);
            objFrame.transform.SetSiblingIndex(0);
            var target = objFrame.GetComponent<PlayerFrameSN>();
            target.bHideExpeditionBuff = bHideExpeditionBuff;
            target.playerData = playerData;
            target.sortType = __sortType;
            // Only a newly created frame gets SetBaseAddRockParts and UpdateItem; later data
            // changes go through UpdatePlayerFrameSort, which does not call them.
            target.SetBaseAddRockParts(true);
            target.UpdateItem();
            if (bHideExpeditionBuff)
            {
                target.SetLevel(false);
            }
        }

        // An entry without player data hides both the frame and objText.
        if (this.playerData == null)
        {
            this.objFrame.SetActive(false);
        }
        else
        {
            this.objFrame.SetActive(true);
        }

        if (this.objText != null)
        {
            if (this.playerData == null)
            {
                this.objText.SetActive(false);
            }
            else
            {
                this.objText.SetActive(true);
            }
        }

        // Example: with playerData null and bHasDeselectText true, the deselect text shows; once
        // data is present, it is hidden.
        if (this.playerData == null && this.objDeselectText != null && bHasDeselectText == true)
        {
            this.objDeselectText.SetActive(true);
        }
        else if (this.objDeselectText != null)
        {
            this.objDeselectText.SetActive(false);
        }

        // Here the filter text also requires playerData to be null, whereas UpdatePlayerFrameSort
        // shows it whenever the flag is set.
        if (this.playerData == null && this.objFilterText != null && bHasFilterText == true)
        {
            this.objFilterText.SetActive(true);
        }
        else if (this.objFilterText != null)
        {
            this.objFilterText.SetActive(false);
        }
    }

    #endregion

    public GameObject GetFrame()
    {
        return this.objFrame;
    }
}
