/*
 * Opens a warrior selector in selling mode and, when a set is decided, confirms the sale and sends
 * a sell request to the server. The grid selector reports through OnSelectSellPlayerGrid, and the
 * list selector reports through OnSelectSellPlayer, which passes its items on. A set containing
 * rare warriors is stored in pdResult and shown in a warning dialog instead of being sent.
 * RareCheckProceed sells the stored pdResult with only the cap check. After a successful sale the
 * returned data is applied and the selector is cleared and refreshed.
 */
using System;
using System.Collections;
using UnityEngine;

public class SetupCorpsSellPlayer : SceneMainBase
{
    public GameObject prefabPlayerSelectSObject;

    public GameObject prefabPlayerSelectSGridObject;

    public GameObject prefabPlayerSelectSYesNo;

    private GameObject objPlayerSelectSObject;

    private GameObject objPlayerSelectSYesNo;

    /// <summary>
    /// Set that is held while the rare warning dialog is open; RareCheckProceed reads it back.
    /// </summary>
    private PlayerData[] pdResult;

    private bool bUseGridList;

    protected override void OnAwake()
    {
        base.OnAwake();
        this.Hook_HelpMessage();
    }

    protected override void OnStart()
    {
        base.OnStart();
        this.bUseGridList = ClientSettingData.Instance.isOptimizedList;
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
        this.SellPlayer();
    }

    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            GameController.Instance.SceneReply_SetupCorpsFormation_Cancel();
        }
    }

    private void SellPlayer()
    {
        if (this.bUseGridList)
        {
            this.objPlayerSelectSObject = UnityEngine.Object.Instantiate<GameObject>(this.prefabPlayerSelectSGridObject);
            PlayerSelectSGrid gridSelect = this.objPlayerSelectSObject.GetComponent<PlayerSelectSGrid>();
            gridSelect.mode = PlayerSelectSGrid.Mode.SellPlayer;
            // The grid allows up to 999 warriors in one sale.
            gridSelect.nMaxSelection = 999;
            gridSelect.objReceiver = base.gameObject;
            gridSelect.szOnDecide = "OnSelectSellPlayerGrid";
            gridSelect.szOnSelect = string.Empty;
        }
        else
        {
            this.objPlayerSelectSObject = UnityEngine.Object.Instantiate<GameObject>(this.prefabPlayerSelectSObject);
            PlayerSelectSMain listSelect = this.objPlayerSelectSObject.GetComponent<PlayerSelectSMain>();
            listSelect.methodSelected = "OnSelectSellPlayer";
            // Cancel is routed to an empty handler, so cancelling the list changes nothing here.
            listSelect.methodCanceled = "OnCanceledSellPlayer";
            listSelect.multiSelect = true;
            listSelect.SetMode_SellPlayer();
            listSelect.objectReciever = base.gameObject;
        }
    }

    public IEnumerator OnSelectSellPlayerGrid(PlayerData[] result)
    {
        // A null or empty decision does nothing.
        if (result == null)
        {
            yield break;
        }
        if (result.Length <= 0) {
            yield break;
        }
        // Sets with rare warriors stop at the dialog, and this coroutine sends nothing for them.
        if (result.CheckSellingRarePlayers())
        {
            this.pdResult = result;
            this.objPlayerSelectSYesNo = UnityEngine.Object.Instantiate<GameObject>(this.prefabPlayerSelectSYesNo);
            PlayerSelectSYesNo yesNoDialog = this.objPlayerSelectSYesNo.GetComponent<PlayerSelectSYesNo>();
            yesNoDialog.objReciever = base.gameObject;
            yesNoDialog.InitializeList(this.pdResult, PlayerSelectSYesNo.Mode.RareWarning);
            this.objPlayerSelectSYesNo.Open(SE_ID.Default);
        }
        else
        {
            bool bCaution = false;
            bool bOverCaution = false;
            // Both arrays keep the input length. Non-null warriors fill them from the front and
            // the rest stay 0 or null, so [A, null, B] gives the IDs A, B, 0.
            ulong[] aunUID = new ulong[result.Length];
            PlayerData[] sellPlayers = new PlayerData[result.Length];
            int n = 0;
            foreach (PlayerData pd in result)
            {
                if (pd != null)
                {
                    aunUID[n] = pd.uniqueID;
                    Debug.Log("player sell : " + pd.name + "uid : " + aunUID[n]);
                    sellPlayers[n] = pd;
                    n++;
                }
            }
            // The reward call also sets bCaution, which triggers a first confirmation.
            int nRewardCredit = sellPlayers.GetPlayerSellReward(ref bCaution);
            int nRewardEmployTicket = sellPlayers.GetEmployTicketNum();
            bool isOK = true;
            if (bCaution)
            {
                isOK = false;
                KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                yield return base.StartCoroutine(yesNo.YesNo(string.Format("☆2の武将が含まれています。\n\n本当によろしいですか？".Localize(), new object[0]), null, KTUIYesNo.ButtonID.Yes));
                isOK = yesNo.isYes;
            }
            // A second warning appears when the sale would push credits past 99,999,999 or the
            // other currency past 99,999. For example, 99,990,000 credits plus a 20,000 reward
            // makes 100,010,000. It is asked only if the first confirmation was accepted, and
            // declining either one cancels the sale.
            if (nRewardCredit + GameData.Instance.selfData.nCredit > 99999999 || nRewardEmployTicket + GameData.Instance.selfData.nEmployTicket > 99999)
            {
                bOverCaution = true;
            }
            if (bOverCaution && isOK)
            {
                isOK = false;
                KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                yield return base.StartCoroutine(yesNo.YesNo(string.Format("所持クレジット、または勾玉が\n上限をオーバーします。\n\n上限を超えた分は\n消失します。\n本当によろしいですか？".Localize(), new object[0]), null, KTUIYesNo.ButtonID.Yes));
                isOK = yesNo.isYes;
            }
            if (isOK)
            {
                AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SellPlayer, NetworkRecieveData_SellPlayer>(new NetworkSendData_SellPlayer(aunUID)));
                yield return async.WaitEnd();
                if (async.isSuccess)
                {
                    AsyncProcess_ResultData_Network<NetworkRecieveData_SellPlayer> resultData = (AsyncProcess_ResultData_Network<NetworkRecieveData_SellPlayer>)async.GetResult(0);
                    GameData.Instance.RecieveData(resultData.recieveData.gd);
                    // The selection is reset and the list is refiltered or rebuilt from the
                    // updated data, then the credit sound plays.
                    if (this.bUseGridList)
                    {
                        PlayerSelectSGrid gridSelect = this.objPlayerSelectSObject.GetComponent<PlayerSelectSGrid>();
                        gridSelect.pSelectedList = new PlayerData[0];
                        gridSelect.FilterList();
                    }
                    else
                    {
                        PlayerSelectSMain listSelect = this.objPlayerSelectSObject.GetComponent<PlayerSelectSMain>();
                        listSelect.UpdateList();
                        listSelect.UpdateEnableStatus();
                    }
                    SoundManager.Instance.PlaySE(SE_ID.Global_Credit, 1f, false, 0f);
                }
                else
                {
                    GameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode, true);
                }
            }
        }
        yield break;
    }

    public IEnumerator OnSelectSellPlayer(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result)
    {
        // The list selector's result is passed on as its items, so both selectors share one sale
        // path.
        yield return base.StartCoroutine(this.OnSelectSellPlayerGrid(result.items));
        yield break;
    }

    public IEnumerator RareCheckProceed()
    {
        // bCaution is filled by the reward call but never asked about here, so only the cap
        // warning can stop this sale.
        bool bCaution = false;
        bool bOverCaution = false;
        // pdResult is compacted the same way as in the grid path: nulls are skipped and unused
        // slots are left at 0 or null.
        ulong[] aunUID = new ulong[this.pdResult.Length];
        PlayerData[] sellPlayers = new PlayerData[this.pdResult.Length];
        int n = 0;
        foreach (PlayerData pd in this.pdResult)
        {
            if (pd != null)
            {
                aunUID[n] = pd.uniqueID;
                Debug.Log("player sell : " + pd.name + "uid : " + aunUID[n]);
                sellPlayers[n] = pd;
                n++;
            }
        }
        int nRewardCredit = sellPlayers.GetPlayerSellReward(ref bCaution);
        int nRewardEmployTicket = sellPlayers.GetEmployTicketNum();
        bool isOK = true;
        if (nRewardCredit + GameData.Instance.selfData.nCredit > 99999999 || nRewardEmployTicket + GameData.Instance.selfData.nEmployTicket > 99999)
        {
            bOverCaution = true;
        }
        if (bOverCaution && isOK)
        {
            isOK = false;
            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
            yield return base.StartCoroutine(yesNo.YesNo(string.Format("所持クレジット、または勾玉が\n上限をオーバーします。\n\n上限を超えた分は\n消失します。\n本当によろしいですか？".Localize(), new object[0]), null, KTUIYesNo.ButtonID.Yes));
            isOK = yesNo.isYes;
        }
        if (isOK)
        {
            AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SellPlayer, NetworkRecieveData_SellPlayer>(new NetworkSendData_SellPlayer(aunUID)));
            yield return async.WaitEnd();
            if (async.isSuccess)
            {
                AsyncProcess_ResultData_Network<NetworkRecieveData_SellPlayer> resultData = (AsyncProcess_ResultData_Network<NetworkRecieveData_SellPlayer>)async.GetResult(0);
                GameData.Instance.RecieveData(resultData.recieveData.gd);
                if (this.bUseGridList)
                {
                    PlayerSelectSGrid gridSelect = this.objPlayerSelectSObject.GetComponent<PlayerSelectSGrid>();
                    gridSelect.pSelectedList = new PlayerData[0];
                    gridSelect.FilterList();
                }
                else
                {
                    PlayerSelectSMain listSelect = this.objPlayerSelectSObject.GetComponent<PlayerSelectSMain>();
                    listSelect.UpdateList();
                    listSelect.UpdateEnableStatus();
                }
                SoundManager.Instance.PlaySE(SE_ID.Global_Credit, 1f, false, 0f);
            }
            else
            {
                GameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode, true);
            }
        }
        yield break;
    }

    public void OnCanceledSellPlayer()
    {
    }

    public override string GetHelpMessage()
    {
        return "離別する武将を選択してください。\t武将は戦国時代に帰還し、戦力の補填費用としてクレジットや勾玉を入手します。".Localize();
    }
}
