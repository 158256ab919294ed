/*
 * Builds and sorts the friend list. MakeFriendList collects friends and pending requests, and
 * FinishAdd sorts them and spawns one button for each, named prefix_index. The press handlers map
 * that index back into the sorted addItemList. The sort key and direction live in the client sort
 * setting for the friend list, which is loaded lazily into __Settings and saved on every change.
 * The comparer rereads the saved setting on each comparison. Refresh and remake requests are
 * passed on to the parent object by SendMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendListSelectMain : MonoBehaviour
{
    public GameObject objMessageReciever { get; set; }

    public KTUIList UI_List;
    public GameObject objListUIButton;
    public GameObject parent;
    private ArrayList addItemList = new ArrayList();

    protected enum SortType
    {
        Rank,
        LeaderLevel,
        LoginTime,
        Job,
        COUNT
    };
    /// <summary>
    /// Button captions indexed by SortType value, so their order must match that enum.
    /// </summary>
    public static string[] sortTypeInfo =
    {
        "Rank",
        "リーダーLv",
        "ログイン",
        "職業",
    };
    /// <summary>
    /// ソート用ボタンオブジェクト
    /// </summary>
    public GameObject objectSort;
    public GameObject objFriendInfo;

    private ClientSettingData.SortSetting __Settings = null;
    /// <summary>
    /// Loads the setting on first use; later calls return the cached object.
    /// </summary>
    private ClientSettingData.SortSetting GetSettings()
    {
        if (null == __Settings)
        {
            ResetSettings();
        }
        return __Settings;
    }
    private void ResetSettings()
    {
        __Settings = ClientSettingData.Instance.GetSortSetting(ClientSettingData.E_SORT_KIND.eFriendList);
        // A negative sort type counts as unset. It is replaced by rank order with the reverse flag
        // off, then saved.
        if (0 > __Settings.nSortType)
        {
            __Settings.nSortType = 0;
            __Settings.nNarrowType = 0;
            __Settings.isReverseSort = false;
            SortSettingSave();
        }
    }
    protected void SetSortButtonText()
    {
        if (null != objectSort)
        {
            int nNum = sortTypeInfo.Length;
            // Labels the button with the caption whose index equals the stored sort type, adding ▲
            // when reversed and ▼ otherwise. An out-of-range type leaves the caption untouched.
            for (int i = 0; i < nNum; ++i)
            {
                if (i == GetSettings().nSortType)
                {
                    KTUIButton button = objectSort.GetComponent<KTUIButton>();
                    if (null != button)
                    {
                        string strText = sortTypeInfo[i];
                        if (true == GetSettings().isReverseSort)
                        {
                            strText += "▲";
                        }
                        else
                        {
                            strText += "▼";
                        }
                        button.SetButtonText(strText);
                    }
                    break;
                }
            }
        }
    }

    protected void SortSettingSave()
    {
        ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eFriendList, __Settings);
        ClientSettingData.Instance.Save();
    }
    //上を向いている
    public void OnSelectSortListUp(int nID)
    {
        SetSortType(nID, true);
    }

    //下を向いてる
    public void OnSelectSortListDown(int nID)
    {
        SetSortType(nID, false);
    }
    /// <summary>
    /// Saving comes before the rebuild because the comparer reads the sort setting through
    /// ClientSettingData, not from __Settings.
    /// </summary>
    public void SetSortType(int nType, bool isReverseSort)
    {
        GetSettings().isReverseSort = isReverseSort;
        GetSettings().nSortType = nType;

        SortSettingSave();
        SetSortButtonText();
        ClearList();
        MakeFriendList();
    }



    // Use this for initialization
    void Awake()
    {

    }

    void Start()
    {
        // With no sort captions the sort button is destroyed, and every later objectSort check
        // then skips the sort handling.
        if (0 == sortTypeInfo.Length && null != objectSort)
        {
            Destroy(objectSort);
            objectSort = null;
        }
        SetSortButtonText();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void AddListButton(FriendData friendData)
    {
        addItemList.Add(new AddItemListItems(friendData));
    }

    public void FinishAdd(string buttonName)
    {
        // Sorting happens before spawning, so button index i names the i-th entry of the sorted
        // list.
        addItemList.Sort();
        for (int i = 0, nSize = addItemList.Count; i < nSize; ++i)
        {
            AddItemListItems items = addItemList[i] as AddItemListItems;
            GameObject obj = Instantiate(objListUIButton, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            obj.name = buttonName + "_" + i;

            FriendButton friendButton = obj.GetComponentInChildren<FriendButton>();
            friendButton.friendData = items.friendData;
            friendButton.parent = this;

            obj.GetComponent<KTUIListButton>().messageReciever = this.gameObject;
            UI_List.AddListItem(obj, 0);
        }
    }

    public void MakeFriendList()
    {
        ClearList();

        // Walks friendData from the last slot down, skipping null slots and any status other than
        // request or friend. The sort in FinishAdd sets the final order.
        for (int i = GameData.Instance.friendData.Length - 1; i >= 0; i--)
        {
            FriendData ekd = GameData.Instance.friendData[i];
            if (ekd != null)
            {
                if (ekd.eStatus == E_FRIEND_STATUS.REQUEST || ekd.eStatus == E_FRIEND_STATUS.FRIEND)
                {
                    AddListButton(ekd);
                }
            }
        }

        FinishAdd("Friend");
    }

    /// <summary>
    /// リストを空にする
    /// </summary>
    public void ClearList()
    {
        UI_List.DeleteAllItems();
        addItemList = new ArrayList();
    }

    /// <summary>
    /// 再描画
    /// </summary>
    public void RefreshList()
    {
        UI_List.RefreshAllItems();
    }

    public void OnPushButton(string name)
    {
        // The sort button opens the sort dialog with one item per caption, preset to the stored
        // type and direction.
        if (null != objectSort && name == objectSort.name)
        {
            int nSize = sortTypeInfo.Length;
            if (0 < nSize)
            {
                SortSetting.Item[] items = new SortSetting.Item[nSize];
                for (int i = 0; i < nSize; ++i)
                {
                    items[i] = new SortSetting.Item(i, sortTypeInfo[i]);
                }
                SortSetting shopSortSetting = KTUIRoot.ShopSortSetting(this.gameObject, GetSettings().nSortType, GetSettings().isReverseSort, items);
                shopSortSetting.objectHide = null;
            }
        }
        else if (null != objFriendInfo)
        {
            // Any other button name is read as prefix_index, and the index selects from the sorted
            // addItemList. Every entry is passed along so the info view can browse them.
            int idx = name.SplitNameInt(1, '_');
            List<FriendData> FriendList = new List<FriendData>();
            for (int i = 0; i < addItemList.Count; ++i)
            {
                AddItemListItems items = addItemList[i] as AddItemListItems;
                if (items != null)
                    FriendList.Add(items.friendData);
            }

            AddItemListItems addItem = addItemList[idx] as AddItemListItems;
            KTUIRoot.FriendInfo(addItem.friendData, this.gameObject, FriendInfo.E_MODE.NORMAL, FriendList.ToArray());
        }
    }

    public void OnPushButtonLong(string name)
    {
        if (null != objFriendInfo)
        {
            // Same index lookup as a short press, but it passes the leader of each entry to the
            // player status list.
            int idx = name.SplitNameInt(1, '_');

            List<PlayerData> PlayerList = new List<PlayerData>();
            for (int i = 0; i < addItemList.Count; ++i)
            {
                AddItemListItems items = addItemList[i] as AddItemListItems;
                if (items != null)
                    PlayerList.Add(items.friendData.leader);
            }

            AddItemListItems addItem = addItemList[idx] as AddItemListItems;
            KTUIRoot.PlayerStatusList(PlayerList.ToArray(), addItem.friendData.leader, false, true, 3);
        }
    }

    /// <summary>
    /// 申請を受けた・キャンセルしたなどね
    /// </summary>
    public void OnFriendListRefresh()
    {
        // Redraws only. If the parent carries FriendListMain, its handler recounts the limit and
        // rebuilds this list.
        RefreshList();
        parent.SendMessage("OnFriendListRefresh");
    }

    public void OnFriendListRemake()
    {
        // Rebuilds from GameData before the parent is notified.
        ClearList();
        MakeFriendList();
        parent.SendMessage("OnFriendListRefresh");
    }


    private class AddItemListItems : System.IComparable
    {
        public FriendData friendData;

        public AddItemListItems(FriendData friendData)
        {
            this.friendData = friendData;
        }
        /// <summary>
        /// Entries with different statuses sort by status value, higher first. Within a status the
        /// chosen key sorts descending: levels 10 and 20 give 20 - 10 = 10, so level 20 comes
        /// first. Ties fall back to ascending user_id. Reverse sort negates the whole result,
        /// tie-break included. A non-entry argument returns 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            AddItemListItems aild2 = obj as AddItemListItems;
            if (aild2 != null)
            {
                // ステータスが同じなら
                if (this.friendData.eStatus == aild2.friendData.eStatus)
                {
                    // Reread on every comparison, so the order follows the most recently saved
                    // setting.
                    ClientSettingData.SortSetting setting = ClientSettingData.Instance.GetSortSetting(ClientSettingData.E_SORT_KIND.eFriendList);

                    int value = 0;

                    switch ((SortType)setting.nSortType)
                    {
                        // ランク順
                        case SortType.Rank:
                            value = aild2.friendData.nLevel - this.friendData.nLevel;
                            break;
                        // リーダーLv順
                        case SortType.LeaderLevel:
                            value = aild2.friendData.leader.nLevel - this.friendData.leader.nLevel;
                            break;
                        // 最終ログイン順
                        case SortType.LoginTime:
                            value = aild2.friendData.nLastLogin - this.friendData.nLastLogin;
                            break;
                        // 職業順
                        case SortType.Job:
                            value = aild2.friendData.leader.nJob - this.friendData.leader.nJob;
                            break;
                    }

                    // サーバーでユーザーIDの昇順で取得してるので、UserIDで同じID順に並ぶようにしてやる
                    if(0 == value)
                    {
                        value = (int)(this.friendData.user_id - aild2.friendData.user_id);
                    }
                    return (setting.isReverseSort ? -value : value);
                }
                else
                {
                    return (int)aild2.friendData.eStatus - (int)this.friendData.eStatus;
                }
            }
            return 1;
        }
    }
}
