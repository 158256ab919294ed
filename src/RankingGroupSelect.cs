/*
 * Pop-up list where the player picks a group (軍勢) for a group ranking. Items come from Set, or
 * from Blocked.ListSelect, which builds the list, points resultReciever back at itself and waits
 * until isSelect is set. Choosing an item asks for confirmation in a face dialog, sends the
 * decision to the server, stores the group ID in both ranking managers and closes the list.
 * Cancel, select and force close all set isSendMessage, so the receiver message is sent at most
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankingGroupSelect : SelectDlgBase<RankingGroupSelect_Item, RankingGroupSelect_Item.ListData>
{
    public EventDungeonDataOne event_dungeon_data;

    private RankingGroupSelect_Item.ListData[]          menus;
    
    // リソース参照
    [SerializeField] GameObject textObject = null;
    /// <summary>
    /// Set after the first cancel or select, so later cancel or select calls send no second message
    /// to recieveObject.
    /// </summary>
    bool isSendMessage = false;

    public KTUIButton                       btnNewsButton;
    public GameObject                       objStillParent;
    public EventBannerIcon eventBannerIcon;

    public KTUIDrawFont                     scriptText;
    public GameObject                       prefabYesNoFace;
    #region 引数
    // リザルトを返すクラス
    public Blocked resultReciever { get; set; }
    // メッセージの送信先
    public GameObject     recieveObject     { get; set; }
    // 決定した時に送信するメッセージ
    public string         decideMethod      { get; set; }
    // キャンセルした時に送信するメッセージ
    public string         cancelMethod      { get; set; }
    // 初回表示時に再生するSEID
    public SE_ID          se_Open           { get; set; }
    // リスト表示数
    public int            itemNum           { get; set; }
    #endregion

    public RankingGroupSelect()
    {
        resultReciever    = null;
        recieveObject     = null;
        decideMethod      = null;
        cancelMethod      = null;
        itemNum           = 0;
        methodSelected    = "OnSelectListSelect";
        methodCanceled    = "OnCancelListSelect";
        se_Open           = SE_ID.Default;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        Hook_BackButton();
        // Moves the whole hierarchy to the Popup3D layer so it draws as a pop-up.
        GameObjectExtension.SetLayerChildAll( this.gameObject, this.gameObject, Layer.Popup3D );
        btnNewsButton.gameObject.SetActive(true);
    }

    protected override void OnStart()
    {
        base.OnStart();
        
        GameObjectExtension.Open(gameObject, se_Open);
        //Search特殊ダンジョンのバナーを表示
        if (objStillParent != null && event_dungeon_data != null )
        {
            // The banner is shown only when a dungeon was given and the still parent exists.
            eventBannerIcon.resourceID  = event_dungeon_data.bannerID;
            objStillParent.SetActive(true);
        }
    }

    // 引数処理
    public void Set( RankingGroupSelect_Item.ListData[] _menus)
    {
        // The array is stored as it is; the list reads it through GetItemNum and GetItemData.
        menus        = _menus;
    }

    #region item
    protected override int GetItemNum()
    {
        if (null == menus)
        {
            return 0;
        }
        return menus.Length;
    }

    protected override RankingGroupSelect_Item.ListData GetItemData(int nID)
    {
        if( menus != null
        &&  0 <= nID && nID < menus.Length )
        {
            return menus[nID];
        }
        return null;
    }
    #endregion

    protected override void OnCanceled()
    {
        if ((null != recieveObject) && (null != cancelMethod) && (!isSendMessage))
        {
            recieveObject.SendMessage(cancelMethod, 0, SendMessageOptions.DontRequireReceiver);
        }

        if (null != resultReciever)
        {
            // A cancel reports ID 0, which isEnabled treats as not a real group.
            resultReciever.selectedID = 0;
            resultReciever.isSelect = true;
        }

        isSendMessage = true;
        // Exit leads to OnExit, which closes this window's GameObject.
        Exit();
    }

    protected override bool OnSelected(Result result)
    {
        if ((null != recieveObject) && (null != decideMethod) && (!isSendMessage))
        {
            // Reports the chosen item's group ID to both the message receiver and the result
            // object.
            recieveObject.SendMessage(decideMethod, result.item.id, SendMessageOptions.DontRequireReceiver);
        }

        if (null != resultReciever)
        {
            resultReciever.selectedID = result.item.id;
            resultReciever.isSelect = true;
        }

        isSendMessage = true;
        Exit();

        return true;
    }

    // ボタンが押された時
    // name   : 押されたボタン名
    public IEnumerator OnPushButton(string name)
    {
        if (name == "Cancel" || name == "Back")                  // キャンセルorBACKキー
        {
            yield return OnPushBackButton();
        }
        else if (StringExtension.SplitName(name, 0, '_') == "Item")                    // リストに表示されているアイテムのどれか
		{
			// Item buttons are named "Item_<index>"; the second underscore-separated part is the
			// index into menus.
			int    index    = StringExtension.SplitNameInt(name, 1, '_');
			if( menus == null || index < 0 || menus.Length <= index )
			{
				GameController.Instance.SceneReply_Error_GotoTitle( E_ERROR.INVALID_DATA );
			}

            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
            GameObject obj = Instantiate(prefabYesNoFace) as GameObject;
            YesNoFace yesNoWindow = obj.GetComponent<YesNoFace>();
            PlayerData data = new PlayerData();
            // The item's image_id picks the player data whose face is shown in the confirmation
            // dialog.
            data.playerData = ConstData.Instance.playerData[menus[index].image_id];
            yesNoWindow.playerData = data;
            yesNoWindow.text = string.Format("軍勢は決定した後に変更することができません。\n【{0}】で本当によろしいですか？".Localize(), menus[index].name);
            yesNoWindow.resultReciever = yesNo;

            // Waits one frame at a time until the dialog reports an answer.
            while (!yesNo.isSelect)
            {
                yield return null;
            }

            bool isOK = yesNo.isYes;

            if (isOK)
            {
                // 軍勢を決定
                int ranking_id = menus[index].ranking_id;
                int group_id = menus[index].id;
                AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<
                                                        NetworkSendData_GroupRanking_DecideGroup,
                                                        NetworkReceiveData_GroupRanking_DecideGroup>(new NetworkSendData_GroupRanking_DecideGroup(group_id)));
                yield return process.WaitEnd();

                if (process.isSuccess == false)
                {
                    // On a server error, the error code is passed on to go back to the title, and
                    // nothing is stored locally.
                    GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
                    yield break;
                }
                // Both the normal and the daily ranking managers record the same group for this
                // ranking.
                GameWorkData.Instance.groupRankingManager[ranking_id].player_group_id = group_id;
                GameWorkData.Instance.dailyGroupRankingManager[ranking_id].player_group_id = group_id;

                // Closes through the cancel path, so resultReciever gets selectedID 0 and
                // recieveObject gets cancelMethod with 0, even after a group was decided.
                yield return OnPushBackButton();
            }
        }
        else if (name == "NewsButton" && event_dungeon_data != null)
        {
            WebViewWindow.Open(WebAddress.News(event_dungeon_data.bannerID));
        }
    }

    public override IEnumerator OnPushBackButton()
    {
        OnCanceled();
        // The dialog sound plays after OnCanceled has already started the exit.
        SoundManager.Instance.PlaySE(SE_ID.Global_Dialog, 1f);
        yield break;
    }

    // リスト保存終了
    protected override void OnExit()
    {
        GameObjectExtension.CloseDirect(this.gameObject);
    }

    // ウィンドウを強制的に閉じる
    protected override void OnForceClose()
    {
        // A forced close goes through the same cancel reporting as a normal cancel.
        OnCanceled();
    }

    protected override bool isEnabled(RankingGroupSelect_Item.ListData item, out string text)
    {
        text = null;
        // Entries with ID 0 are shown disabled.
        return (item.id != 0);
    }
    protected override int GetItemSortResult(RankingGroupSelect_Item.ListData item, RankingGroupSelect_Item.ListData itemComp)
    {
        // 変更なし                
        return 1;
    }
    #region リザルトクラス
    /// <summary>
    /// リザルトクラス
    /// </summary>
    public class Blocked
    {
        public int selectedID;
        /// <summary>
        /// Read by the waiting coroutine each frame and set by the list when it finishes.
        /// </summary>
        public volatile bool isSelect;

        public Blocked()
        {
            selectedID = 0;
            isSelect = false;
        }

        public IEnumerator ListSelect(GameObject parent, EventDungeonDataOne dungeon, int itemNum, params RankingGroupSelect_Item.ListData[] items)
        {
            // Cleared first so an old result does not end the wait at once.
            isSelect = false;

            // リスト構築
            RankingGroupSelect listSelect = KTUIRoot.RankingGroupSelect(null, null, null, SE_ID.Default, itemNum, items);
            if(parent != null)
            {
                GameObjectExtension.ToChildObjectNCTrans(listSelect.gameObject, parent);
            }

            //バナー用
            listSelect.event_dungeon_data = dungeon;

            // Makes the list write its result into this object, which ends the loop below.
            listSelect.resultReciever = this;

            while (!isSelect)
            {
                yield return null;
            }

            // Waits one more frame after the result arrives before returning to the caller.
            yield return null;
        }
    }
    #endregion
}
