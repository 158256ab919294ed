/*
 * Drives the corps-setup menu scene: it routes each menu button to a scene transition and shows
 * limited-campaign labels on the Levelup, Succession and Enlighten buttons. OnAwake starts a
 * coroutine that fetches dungeon event data; when it succeeds, it clears bDispLimitEvent. OnUpdate
 * then reads the three campaigns once, writes their labels and sets the flag again. UpdateCheck
 * clears the flag whenever a cached campaign's end date has passed, so the labels are rebuilt on
 * that same update. The jewel exchange button goes through a shop-expiry check first, which may
 * refetch shop data before changing scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SetupCorpsMain : SceneMainBase {

    /// <summary>
    /// Campaigns cached from the last label refresh; OnUpdate hands them to UpdateCheck on every
    /// frame to detect expiry, and null means no such campaign.
    /// </summary>
    DungeonEventData dungeonEventDataLevelup = null;
    DungeonEventData dungeonEventDataSuccessionup = null;
    DungeonEventData dungeonEventDataEnlightenDiscount = null;

    /// <summary>
    /// Maps a button index to its "Item_&lt;index&gt;" child, so GetSelectItem searches the
    /// hierarchy only once per index.
    /// </summary>
    private Dictionary<int, GameObject> m_button_gameobject_list_cache = new Dictionary<int, GameObject>();

    //----------------------------------------------
    // OnAwake
    //----------------------------------------------
    protected override void OnAwake() {
        base.OnAwake();

        this.Hook_HelpMessage();

        //限定キャンペーンイベント
        this.StartCoroutine(GetDungeonEventData());
    }

    //----------------------------------------------
    // Start
    //----------------------------------------------
    protected override void OnStart() {
        base.OnStart();

        // Re-enables input that was disabled for the scene switch.
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);

        SoundManager.Instance.PlayBGM(BGM_PACK_ID.Home, float.MinValue);

        GameWorkData.Instance.isExpeditionFormation = false;
    }

    protected override void OnUpdate() {
        base.OnUpdate();

        //有効期限チェック、判定したら１回だけリフレッシュさせる。限定イベントのフラグから見る
        this.UpdateCheck(this.dungeonEventDataLevelup);
        this.UpdateCheck(this.dungeonEventDataSuccessionup);
        this.UpdateCheck(this.dungeonEventDataEnlightenDiscount);

        // The flag starts true, and the cached campaigns start null so UpdateCheck cannot clear
        // it; labels are therefore first drawn only after GetDungeonEventData succeeds.
        if (this.bDispLimitEvent == false)
        {
            // All three campaigns are re-read together on each refresh, and they replace the
            // cached values that UpdateCheck watches.
            this.dungeonEventDataLevelup = DungeonEventData.GetLimitCampaign_Levelup();
            this.dungeonEventDataSuccessionup = DungeonEventData.GetLimitCampaign_Successionup();
            this.dungeonEventDataEnlightenDiscount = DungeonEventData.GetLimitCampaign_EnlightenDiscount();

            //レベルアップ
            int nBmpIndex = this.GetSceneButtonIndexFromButtonName("Button_Levelup");
            if ( this.dungeonEventDataLevelup != null )
            {
                string limit_event_disp_name = "経験値".Localize();
                int nPercentage = DungeonEventData.GetPercent(this.dungeonEventDataLevelup, 100);
                // A whole multiple of 100 prints as an integer, anything else with one decimal:
                // GetPercent giving 150 shows "1.5" before the 倍 suffix, and 200 shows "2".
                if(nPercentage % 100 != 0)
                {
                    float fWork = (float)nPercentage/100;
                    limit_event_disp_name += fWork.ToString( "0.0" );
                }
                else
                {
                    int nWork = nPercentage / 100;
                    limit_event_disp_name += nWork.ToString();
                }
                limit_event_disp_name += "倍".Localize();

                this.SetEventDisp( nBmpIndex, limit_event_disp_name, this.dungeonEventDataLevelup, false );
            }
            else
            {
                this.SetEventDispNull( nBmpIndex );
            }

            //継承
            nBmpIndex = this.GetSceneButtonIndexFromButtonName("Button_Succession");
            if (this.dungeonEventDataSuccessionup != null)
            {
                // The succession label is an additive rate, so a GetPercent of 10 reads "+10%"
                // after the 継承確率 text.
                int nPercentage = DungeonEventData.GetPercent(this.dungeonEventDataSuccessionup, 0);
                string limit_event_disp_name = "継承確率".Localize();
                limit_event_disp_name += "+" + nPercentage + "%".Localize();

                this.SetEventDisp( nBmpIndex, limit_event_disp_name, this.dungeonEventDataSuccessionup, false );
            }
            else
            {
                this.SetEventDispNull( nBmpIndex );
            }

            //エンライテン
            nBmpIndex = this.GetSceneButtonIndexFromButtonName("Button_Enlighten");
            if (this.dungeonEventDataEnlightenDiscount != null)
            {
                //ジュエル割引時、文言を「XX％OFF」にする
                int nPercentage = DungeonEventData.GetPercent(this.dungeonEventDataEnlightenDiscount, 100);
                // The percentage is read as the share still paid, so the label shows the
                // remainder: GetPercent giving 80 becomes 100 - 80 = 20, shown as "20%OFF".
                float fWork = 100-(float)nPercentage;

                string limit_event_disp_name = fWork.ToString();
                limit_event_disp_name += "%OFF".Localize();

                // Only the Enlighten label turns on the coin icon.
                this.SetEventDisp( nBmpIndex, limit_event_disp_name, this.dungeonEventDataEnlightenDiscount, true );
            }
            else
            {
                this.SetEventDispNull( nBmpIndex );
            }

            // Blocks further refreshes until an expiry or a new fetch clears the flag again.
            this.bDispLimitEvent = true;
        }
    }

    /// <summary>
    /// 限定キャンペーンイベントの有効期限チェックUpdate
    /// </summary>
    private bool UpdateCheck(DungeonEventData dungeonEventData)
    {
        if (dungeonEventData != null)
        {
	        // When the end date has passed, the flag is cleared so the next refresh block re-reads
	        // the campaigns. A null campaign never triggers this.
	        if (dungeonEventData.dtEndDate.IsEnd())
	        {
	            this.bDispLimitEvent = false;
                return true;
	        }
        }

        return false;
    }

    private SimpleSelectItem GetSelectItem(int button_index)
    {
        //----------------------------------------------
        // 座標を取得
        //----------------------------------------------
        string key_name = "Item_" + button_index.ToString();
        // For example, index 3 looks up the child "Item_3"; the result is cached under key 3. When
        // the child is missing, the method returns null and SetEventDisp does nothing.
        GameObject obj = this.gameObject.FindFromNameInChildWithCache(key_name, ref this.m_button_gameobject_list_cache, button_index);

        if (obj != null)
        {
            SimpleSelectItem ssi = obj.GetComponent<SimpleSelectItem>();
            return ssi;
        }

        return null;
    }

    // 限定キャンペーンイベント表示
    private void SetEventDisp(int button_index, string strLimitEvent, DungeonEventData dungeonEventData, bool use_limit_event_coin)
    {
        SimpleSelectItem ssi = GetSelectItem(button_index);
        if (ssi != null)
        {
            // A null campaign hides both the text and the coin; SetEventDispNull uses this path.
            if (dungeonEventData != null)
            {
                // テキスト
                ssi.objTextLimitEvent.ChangeText(strLimitEvent);
                ssi.objTextLimitEvent.SetActive(true);
                if (use_limit_event_coin)
                {
                    ssi.objLimitEventCoin.SetActive(true);
                }

                // 残り時間設定
                ssi.SetTimeEnd(true, DungeonEventData.GetEndDate(dungeonEventData));
            }
            else
            {
                // テキスト
                ssi.objTextLimitEvent.SetActive(false);
                ssi.objLimitEventCoin.SetActive(false);

                // 残り時間設定
                ssi.SetTimeEnd(true, DungeonEventData.GetEndDate(dungeonEventData));
            }
        }
    }

    // 限定キャンペーンイベントを表示しない
    private void SetEventDispNull(int button_index)
    {
        // An empty string and a null campaign send SetEventDisp down its hiding branch.
        this.SetEventDisp(button_index, string.Empty, null, false);
    }

    /// <summary>
    /// Dispatches on the pressed button's name to a GameController scene reply. Names not listed
    /// here are ignored.
    /// </summary>
    public void OnPushButton(string name) {

        if (name == "Button_Formation") {
            GameController.Instance.SceneReply_SetupCorps_Formation();
        } else if (name == "Button_SetLeader") {
            GameController.Instance.SceneReply_SetupCorps_Leader();
        } else if (name == "Button_PlayerList") {
            GameController.Instance.SceneReply_SetupCorps_ShowPlayer();
        } else if (name == "Button_Levelup") {
            GameController.Instance.SceneReply_SetupCorps_Levelup();
        } else if (name == "Button_Equip") {
            GameController.Instance.SceneReply_SetupCorps_Equip();
        } else if (name == "Button_Succession") {
            GameController.Instance.SceneReply_SetupCorpsSuccession();
        } else if (name == "Button_ClassChange") {
            GameController.Instance.SceneReply_SetupCorpsClassChange();
        } else if (name == "Button_Enlighten") {
            // Normal and high Enlighten share one reply; the bool argument tells them apart.
            GameController.Instance.SceneReply_SetupCorpsEnlighten(false);
        }
        else if(name == "Button_HighEnlighten")
        {
            GameController.Instance.SceneReply_SetupCorpsEnlighten(true);
        }
        else if (name == "Button_Reiso") {
            // Marks the Reiso entry as not coming from home before the scene reply is made.
            GameWorkData.Instance.dataAssaultEvent.bFromHome = false;
            GameController.Instance.SceneReply_SetupCorpsReiso();
        } else if (name == "Button_Promote") {
            GameController.Instance.SceneReply_SetupCorpsPromote(0);
        }
        else if (name == "Button_JewelExchange")
        {
            // Runs as a coroutine because the shop data may need a network refresh before the
            // scene can change.
            this.StartCoroutine(this.CheckShopExpire());
        }
        else if ( name == "Button_Sell" )
        {
            GameController.Instance.SceneReply_SetupCorps_Sell();
        }
    }

    private IEnumerator GetDungeonEventData()
    {
        AsyncProcess ap_getData = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetData_DungeonEventData, NetworkRecieveData_GetData>(new NetworkSendData_GetData_DungeonEventData()));
        yield return ap_getData.WaitEnd();
        // On failure the game is forced back to the title screen with the request's error code.
        if (ap_getData.isSuccess == true)
        {
            // When CheckUpdateData returns true, the coroutine stops early; the received data is
            // not applied and the labels stay unrefreshed.
            if (GameController.Instance.CheckUpdateData() == true) { yield break; }

            AsyncProcess_ResultData_Network<NetworkRecieveData_GetData> arace = ap_getData.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
            GameData.Instance.RecieveData(arace.recieveData.gd);

            // ロード処理が終わったところから限定イベントの時間を取得するためここでリフレッシュさせる
            this.bDispLimitEvent = false;
        }
        else
        {
            // エラーが発生した場合は強制的にタイトルに戻す
            GameController.Instance.SceneReply_Error_GotoTitle(ap_getData.m_nErrorCode, true);
        }
    }

    /// <summary>
    /// ショップを開く前に有効期限チェック
    /// </summary>
    private IEnumerator CheckShopExpire()
    {
        // A network request is made only when the cached shop data has expired. Both the fresh
        // path and the successful refetch end in the ShopJewel scene.
        if (GameData.Instance.shopData.IsExpired())
        {
            //有効期限切れの場合はデータを再取得
            AsyncProcess ap_getData = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetData_ShopData, NetworkRecieveData_GetData>(new NetworkSendData_GetData_ShopData()));
            yield return ap_getData.WaitEnd();
            if (ap_getData.isSuccess == true)
            {
                AsyncProcess_ResultData_Network<NetworkRecieveData_GetData> arace = ap_getData.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
                GameData.Instance.RecieveData(arace.recieveData.gd);

                GameController.Instance.ChangeScene(GameController.GameScene.ShopJewel);
            }
            else
            {
                // エラーが発生した場合は強制的にタイトルに戻す
                GameController.Instance.SceneReply_Error_GotoTitle(ap_getData.m_nErrorCode, true);
            }
        }
        else
        {
            GameController.Instance.ChangeScene(GameController.GameScene.ShopJewel);
        }
    }

    public override string GetHelpMessage()
    {
        return "部隊の編成、武将の強化、離別などを行うことができます。".Localize();
    }

    //限定キャンペーンイベント表示済みかどうか
    public bool bDispLimitEvent = true;
}
