/*
 * Runs the profile menu screen, which shows the player's name, ID, rank-match marker, counts
 * against their limits, stone totals and age-restriction state, all read from GameData.Instance.
 * Refresh writes these values into named child objects through SetParam. At its end it stores the
 * three stone totals, and OnUpdate calls Refresh again whenever GameData no longer matches that
 * snapshot. OnUpdate also polls the ScriptInputBox opened by StartNameChangeInput until the name
 * is registered or the entry is cancelled. An age change runs from the Button_ChangeAge press, to
 * a ShopAgeConfirm dialog, to ConfirmAgeDoWindow, to the ConfirmAge network coroutine, which
 * merges the server reply into GameData and refreshes. Any failed network request in this class
 * sends the game back to the title with the error code.
 */
using UnityEngine;
using System.Collections;

// メニュー プロフィール管理クラス
public class MenuProfileMain : SceneMainBase
{
    // 固有情報
    public GameObject objNameChangeWindow = null;
    /// <summary>
    /// Non-null only while a name-change box is open. OnUpdate polls it, and EndDeviceChangeInput
    /// clears it.
    /// </summary>
    private ScriptInputBox scriptInputBox = null;
    public GameObject objectStoneDetail = null;				// 貴石内訳画面
    /// <summary>
    /// Holds the stone detail window created by Button_StoneDetail; while it is non-null, further
    /// presses create no second window.
    /// </summary>
    GameObject objStoneDetailUI = null;							// 貴石内訳UI
    public GameObject objRankMatchMarker = null;

    /// <summary>
    /// These three fields hold the stone totals as of the last Refresh, so OnUpdate can detect a
    /// change made anywhere in GameData.
    /// </summary>
    private int			nStoneChecker = 0;
    private int			nStonePayChecker = 0;
    private int			nStoneFreeChecker = 0;
    
    //2ページ構成への変更用
    int nMenuProfilePage = 1;

    /// <summary>
    /// 処理開始
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        //ヘルプメッセージをフックさせる場合
        Hook_HelpMessage();
    }

    /// <summary>
    /// 開始
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        // Re-enables the input keys that were disabled for the scene switch.
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
        // チャット規制中は名前変更不可
        if (GameController.Instance.m_isChatRestriction)
        {
            gameObject.FindFromNameInChild("Button_ChangeName").SetActive(false);
        }

        Refresh();
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void OnUpdate()
    {        
        base.OnUpdate();
        
        // 名前変更入力
        if(scriptInputBox != null)
        {
            // ScriptInputBox sets strInputName only after the server has accepted and registered
            // the name, so this branch closes the box and redraws with the name now held in
            // GameData.
            if(scriptInputBox.strInputName != string.Empty)
            {
                EndDeviceChangeInput();
                Refresh();
            }
            else if(scriptInputBox.bCancel)
            {
                // A cancel only closes the box; nothing changed, so no Refresh is needed.
                EndDeviceChangeInput();
            }
        }

        // 貴石表示更新
        if( nStoneChecker != GameData.Instance.selfData.nStone ||
            nStonePayChecker != GameData.Instance.selfData.nStonePay ||
            nStoneFreeChecker != GameData.Instance.selfData.nStoneFree )
        {
            // Refresh stores a new snapshot, so this fires once per change and not every frame.
            Refresh();
        }
    }

    /// <summary>
    /// 表示を更新
    /// </summary>
    public void Refresh()
    {
        // Refresh reads everything from GameData and can be called at any time; OnStart, OnUpdate,
        // the name change and both network coroutines rely on it to redraw.
        SetParam("Name", GameData.Instance.selfData.name);
        SetParam("ID", "ユーザー".Localize() + "ID:" + NetConf.InquiryUserID);

        // ランクマッチマーカー表示切り替え
        this.objRankMatchMarker.SetActive(GameData.Instance.selfData.nRankMatchRank > 0);
        // The sprite is swapped only for a rank above 0; at rank 0 the marker is hidden, so its
        // old sprite does not matter.
        if (GameData.Instance.selfData.nRankMatchRank > 0)
        {
            SpriteRenderer spriteComp
                = this.objRankMatchMarker.GetComponent<Renderer>() as SpriteRenderer;
            spriteComp.sprite
                = SpriteCorrecter.GetRankMatchRankSprite(GameData.Instance.selfData.nRankMatchRank);
        }

        // Each count follows the same pattern: value, cap, and the MinusValue colour when the
        // value exceeds the cap. For example, 100000 tickets against 99999 turns the number that
        // colour.
        SetParam("EmployTicket_Param", GameData.Instance.selfData.nEmployTicket);
        SetParam("EmployTicket_Max",   99999);
        if (GameData.Instance.selfData.nEmployTicket > 99999)
        {
            gameObject.FindFromNameInChild("EmployTicket_Param").SetObjectColor(GameColor.MinusValue);
        }

        SetParam("FriendPoint_Param", GameData.Instance.selfData.nFriendPoint);
        SetParam("FriendPoint_Max",   9999);
        if (GameData.Instance.selfData.nFriendPoint > 9999)
        {
            gameObject.FindFromNameInChild("FriendPoint_Param").SetObjectColor(GameColor.MinusValue);
        }

        SetParam("SearchTicket_Param", GameData.Instance.selfData.nSearchTicket);
        SetParam("SearchTicket_Max",   99);
        if (GameData.Instance.selfData.nSearchTicket > 99)
        {
            gameObject.FindFromNameInChild("SearchTicket_Param").SetObjectColor(GameColor.MinusValue);
        }

        // Unlike the fixed caps above, the player, item and friend caps come from per-player
        // limits in selfData.
        int nPlayerCount = GameData.Instance.playerData.ValidCount();
        SetParam("PlayerCount_Param", nPlayerCount);
        SetParam("PlayerCount_Max",   GameData.Instance.selfData.nPlayerLimit);
        if (nPlayerCount > GameData.Instance.selfData.nPlayerLimit)
        {
            gameObject.FindFromNameInChild("PlayerCount_Param").SetObjectColor(GameColor.MinusValue);
        }

        int nItemCount = GameData.Instance.selfData.GetTotalItemCount();
        SetParam("ItemCount_Param", nItemCount);
        SetParam("ItemCount_Max",   GameData.Instance.selfData.nItemLimit);
        if (nItemCount > GameData.Instance.selfData.nItemLimit)
        {
            gameObject.FindFromNameInChild("ItemCount_Param").SetObjectColor(GameColor.MinusValue);
        }

        SetParam("ConsumableCount_Param", GameData.Instance.consumableData.TotalCount());
        SetParam("WeaponCount_Param",     GameData.Instance.equipItemData.GetWeaponCount());
        SetParam("SWeaponCount_Param",    GameData.Instance.equipItemData.GetSengokuWeaponCount());
        SetParam("SArmorCount_Param",     GameData.Instance.equipItemData.GetSengokuArmorCount());

        // The friend count includes pending requests, so requests also count toward nFriendLimit.
        int nFriendCount = GameData.Instance.friendData.GetFriendAndRequestNum();
        SetParam("FriendCount_Param", nFriendCount);
        SetParam("FriendCount_Max",   GameData.Instance.selfData.nFriendLimit);
        if (nFriendCount > GameData.Instance.selfData.nFriendLimit)
        {
            gameObject.FindFromNameInChild("FriendCount_Param").SetObjectColor(GameColor.MinusValue);
        }

        int nStones = GameData.Instance.selfData.nStone;
        // N0 adds group separators, so 12345 shows as 12,345 under a culture that uses commas.
        SetParam("Stone_Param", nStones.ToString("N0") );

        ShopData.E_RESTRICTION_STATUS eRestriction = GameData.Instance.shopData.eStatus;
        // INVALID and any unknown status both show as not set.
        switch( eRestriction )
        {
        case ShopData.E_RESTRICTION_STATUS.NO_LIMIT:
            SetParam("Age_Param", "20歳以上".Localize());
            break;
            
        case ShopData.E_RESTRICTION_STATUS.U20:
            SetParam("Age_Param", "20歳未満".Localize());
            break;
            
        case ShopData.E_RESTRICTION_STATUS.U16:
            SetParam("Age_Param", "16歳未満".Localize());
            break;  
        
        case ShopData.E_RESTRICTION_STATUS.INVALID:
        default:
            SetParam("Age_Param", "設定なし".Localize());
            break;            
        }
        GameObject objChangeAge = gameObject.FindFromNameInChild("Button_ChangeAge");
        // The age button is offered only when no restriction is set or the status is INVALID;
        // under U20 or U16 it is hidden, so a restricted setting cannot be changed from this
        // screen.
        if( GameData.Instance.shopData.eStatus == ShopData.E_RESTRICTION_STATUS.NO_LIMIT ||
            GameData.Instance.shopData.eStatus == ShopData.E_RESTRICTION_STATUS.INVALID     )
        {
            objChangeAge.SetActive(true);
        }
        else
        {
            objChangeAge.SetActive(false);
        }

        // 貴石表示用
        SetParam("PayStoneValue", GameData.Instance.selfData.nStonePay);
        SetParam("FreeStoneValue", GameData.Instance.selfData.nStoneFree);
        SetParam("TotalStoneValue", GameData.Instance.selfData.nStone);

        // 貴石更新チェック用
        nStoneChecker = GameData.Instance.selfData.nStone;
        nStonePayChecker = GameData.Instance.selfData.nStonePay;
        nStoneFreeChecker = GameData.Instance.selfData.nStoneFree;
        
        // Runs last, so each redraw leaves only the current page's panel visible.
        ChangeDisplayPage();
    }

    /// <summary>
    /// パラメータ設定
    /// </summary>
    void SetParam(string name, int nValue, string format = "N0")
    {
        // The default N0 format puts separators into every count shown by this overload.
        gameObject.FindFromNameInChild(name).ChangeText(nValue.ToString(format));
    }

    /// <summary>
    /// パラメータ設定
    /// </summary>
    void SetParam(string name, string value)
    {
        gameObject.FindFromNameInChild(name).ChangeText(value);
    }

    /// <summary>
    /// ボタン関係
    /// </summary>
    public void OnPushButton(string name)
    {
        if(name == "Back")
        {
            GameController.Instance.SceneReply_GoMenu();
        }
        else if(name == "Button_ChangeName")
        {
            StartNameChangeInput();
        }
        else if(name == "Button_StoneDetail")
        {
            // Only the first press creates the window.
            if( objStoneDetailUI == null )
            {
                objStoneDetailUI = CreateStoneDetailUI();
            }
        }
        else if(name == "Button_ChangeAge")
        {
            // The dialog reports the chosen option by SendMessage to this object, which ends up in
            // ConfirmAgeDoWindow.
            GameObject obj = (GameObject) GameObject.Instantiate(ageConfirm);
            obj.GetComponent<ShopAgeConfirm>().receiverObject = gameObject;
            obj.GetComponent<ShopAgeConfirm>().callbackFunc = "ConfirmAgeDoWindow";
            
        }
        else if(name == "LeftButton")
        {
            // The page may drop to 0 or rise to 3 here; ChangeDisplayPage wraps it back into 1..2.
            nMenuProfilePage--;
            ChangeDisplayPage();
        }
        else if(name == "RightButton")
        {
            nMenuProfilePage++;
            ChangeDisplayPage();
        }
    }
    
    /// <summary>
    /// Prefab that Button_ChangeAge instantiates for the age dialog.
    /// </summary>
    public GameObject ageConfirm = null;

    /// <summary>
    /// 名前変更スタート
    /// </summary>
    void StartNameChangeInput()
    {
        // Reuses a box that is already a child. Otherwise the prefab is instantiated and given
        // this name, so EndDeviceChangeInput can find it again.
        GameObject obj = gameObject.FindFromNameInChild("NameChangeInputBox");
        if (obj == null)
        {
            obj = (GameObject)GameObject.Instantiate(objNameChangeWindow);
            obj.name = "NameChangeInputBox";
            obj.transform.parent = transform;
            obj.Open();
        }

        scriptInputBox = obj.GetComponent<ScriptInputBox>();
        if(scriptInputBox != null)
        {
            // This value goes into the registration request as its script flag.
            scriptInputBox.isScript = false;
            // The box opens in rename mode with the current name filled in, unless the current
            // name is empty.
            scriptInputBox.DispStart(GameData.Instance.selfData.name);
        }
    }

    /// <summary>
    /// 名前変更入力終了
    /// </summary>
    void EndDeviceChangeInput()
    {
        // Cleared before the lookup, so OnUpdate stops polling even if no box is found.
        scriptInputBox = null;
        GameObject obj = gameObject.FindFromNameInChild("NameChangeInputBox");
        if (obj != null)
        {
			obj.Close();
        }
    }

    /// <summary>
    /// 貴石確認ウィンドウ生成
    /// </summary>
    GameObject CreateStoneDetailUI()
    {
        GameObject obj = (GameObject)GameObject.Instantiate( objectStoneDetail );
        MenuStoneDetail script = obj.GetComponent<MenuStoneDetail>();
        // The detail window is told to send its messages back to this screen object.
        script.objMessageReciever = gameObject;
        obj.Open();

        return obj;
    }

    // プレイヤー変更選択
    public IEnumerator OnSelectPlayer(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result)
    {
        // ServerData 変更
        AsyncProcess process = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_SetLeader, NetworkRecieveData_SetLeader>( new NetworkSendData_SetLeader(result.item.uniqueID) ) );
        // Waits for the set-leader request. On success, the returned data is merged into GameData
        // and a blocking message naming the chosen player is shown. Refresh runs only after the
        // player closes it.
        yield return process.WaitEnd();
        if(process.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_SetLeader> data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetLeader>;
            GameData.Instance.RecieveData( data.recieveData.gd );

            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();	
            yield return this.StartCoroutine( yesNo.Message(result.item.name, null, false) );
            
            Refresh();
        }
        else
        {
            // On failure the scene goes back to the title with the error code.
            GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
        }
    }

    public override string GetHelpMessage()
    {
        return "「名前変更」選択すると、名前を変更できます。".Localize();
    }
    
    /// <summary>
    /// 表示しているページに変更
    /// </summary>
    void ChangeDisplayPage()
    {
        // Wraps the page index: 3 becomes 1 and 0 becomes 2. For example, LeftButton on page 1
        // gives 0, which shows page 2.
        if(nMenuProfilePage >= 3)
        {
            nMenuProfilePage = 1;
        }
        if(nMenuProfilePage <= 0)
        {
            nMenuProfilePage = 2;
        }
        
        // Each of the two pages gets its Point_On, Point_Off and WindowPars objects toggled, so
        // exactly one panel and one "on" marker stay active.
        for(int i = 1; i <= 2; i ++)
        {
            if(nMenuProfilePage == i)
            {
                GameObject obj;

                obj = gameObject.FindFromNameInChild("Point_On" + i);
                obj.SetActive(true);
                obj = gameObject.FindFromNameInChild("Point_Off" + i);
                obj.SetActive(false);
                obj = gameObject.FindFromNameInChild("WindowPars" + i);
                obj.SetActive(true);
            }
            else
            {
                GameObject obj;

                obj = gameObject.FindFromNameInChild("Point_On" + i);
                obj.SetActive(false);
                obj = gameObject.FindFromNameInChild("Point_Off" + i);
                obj.SetActive(true);
                obj = gameObject.FindFromNameInChild("WindowPars" + i);
                obj.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Target of ShopAgeConfirm's SendMessage. ConfirmAge can wait on the network only as a
    /// coroutine, so it is started here.
    /// </summary>
    public void ConfirmAgeDoWindow(int nOption)
    {
        StartCoroutine(ConfirmAge(nOption));
    }

    /// <summary>
    /// Lets a caller that passes this to ConfirmAge read the outcome after the coroutine ends.
    /// </summary>
    public class AutoConfirmAgeResult
    {
        public volatile bool isSuccess = true;		// 成功したか
    }

    public IEnumerator ConfirmAge(int nOption, MenuProfileMain.AutoConfirmAgeResult result = null)
    {
        // Maps the dialog option to the status sent to the server: 0 becomes 2, 1 becomes 3 and 2
        // becomes 1. Any other option sends 0.
        int nAgeStatus = 0;
        switch(nOption)
        {
        case 0:
            nAgeStatus = 2;
            break;
            
        case 1:
            nAgeStatus = 3;
            break;
            
        case 2:
            nAgeStatus = 1;
            break;
        }
        
        // 制限解除申請
        AsyncProcess asyncProcess = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_SetAge, NetworkRecieveData_SetAge>( new NetworkSendData_SetAge(nAgeStatus) ) );
        yield return asyncProcess.WaitEnd();
        if(asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_SetAge> data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetAge>;
            // Server data is merged before Refresh, so the age label and button state reflect the
            // new restriction.
            GameData.Instance.RecieveData( data.recieveData.gd );	
            Refresh();
            // The result object is touched only on success; on failure the scene leaves for the
            // title.
            if (result != null)
            {
                result.isSuccess = true;
            }
        }
        else
        {
            GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }
    }

}
