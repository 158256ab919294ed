/*
 * Runs a two-page screen: the player first picks a warrior, then spends resources on it on a
 * confirm page. The pages sit side by side under one parent object, OnUpdate slides that parent
 * toward the position ChangePage sets, and isMoving blocks input until the slide ends. The chosen
 * warrior lives in basePlayer, and tempBasePlayer holds it while the player looks for a
 * replacement. Confirmed actions run as coroutines that send a network request, apply the returned
 * data to GameData and then switch scene or play an effect. They store the warrior in GameWorkData
 * so the screen reopens on its confirm page.
 */
using System;
using System.Collections;
using UnityEngine;

public class SetupCorpsReiso : SceneMainBase
{
    public enum PAGES
    {
        BaseSelection,
        MainReiso
    }

    /// <summary>
    /// Page titles, indexed by page number, so their order must match PAGES and the page array.
    /// </summary>
    private string[] strTitles;

    public GameObject[] arPages;

    public GameObject[] arSecondaryPages;

    /// <summary>
    /// Pages actually in use: the grid set or the list set, chosen by bUseGridList in InitPages.
    /// </summary>
    private GameObject[] arPagesObj;

    protected GameObject objParent;

    public GameObject objConfirmPage;

    public GameObject effectPage;

    private ReisoConfirm confirmPage;

    private PlayerData basePlayer;

    private PlayerSelectSMain basePlayerSelect;

    private PlayerSelectSGrid basePlayerSelectG;

    /// <summary>
    /// Warrior set aside when the avatar is tapped to pick another. Back on page 0 restores it.
    /// </summary>
    private PlayerData tempBasePlayer;

    /// <summary>
    /// Target x and speed for the parent slide. ChangePage sets both, and OnUpdate uses them each
    /// frame.
    /// </summary>
    private float fMoveTo;

    private float fSpeed;

    private int nCurrentPage;

    private bool isMoving;

    private bool bUseGridList;

    protected override void OnStart()
    {
        base.OnStart();
        this.bUseGridList = ClientSettingData.Instance.isOptimizedList;
        // A warrior stored by a request coroutine before leaving the scene is taken once here and
        // then cleared. It must be set before InitPages, which jumps to the confirm page when
        // basePlayer is set.
        if (GameWorkData.Instance.pdReisoPlayer != null)
        {
            this.basePlayer = GameWorkData.Instance.pdReisoPlayer;
            GameWorkData.Instance.pdReisoPlayer = null;
        }
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
        this.objParent = UnityEngine.Object.Instantiate<GameObject>(new GameObject("Parent"));
        this.objParent.transform.parent = base.transform;
        Vector3 localPosition = base.gameObject.FindFromNameInChildWithCache("ReisoConfirm", ref this.objConfirmPage, int.MaxValue).transform.localPosition;
        // The effect page is placed at x 0 with the confirm page's height and depth, and stays
        // hidden until an exchange result needs it.
        this.effectPage.transform.localPosition = new Vector3(0f, localPosition.y, localPosition.z);
        this.effectPage.GetComponent<ReikiAnimation>().objParent = base.gameObject;
        this.effectPage.SetActive(false);
        this.InitPages();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        this.Hook_HelpMessage();
        this.strTitles = new string[]
        {
            "強化武将選択".Localize(),
            "霊護の儀".Localize()
        };
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // With a single page no slide is needed. MoveTowards lands exactly on the target once it
        // is within one step, so the exact equality check below does end the move.
        if (this.arPagesObj.Length > 1)
        {
            this.objParent.transform.localPosition = Vector3.MoveTowards(this.objParent.transform.localPosition, new Vector3(this.fMoveTo, this.objParent.transform.localPosition.y, this.objParent.transform.localPosition.z), this.fSpeed * Time.deltaTime);
        }
        if (this.objParent.transform.localPosition.x == this.fMoveTo)
        {
            this.isMoving = false;
        }
    }

    protected void InitPages()
    {
        if (this.bUseGridList)
        {
            this.arPagesObj = this.arSecondaryPages;
        }
        else
        {
            this.arPagesObj = this.arPages;
        }
        float posX = 0f;
        float pageWidth = CameraMain.Instance.wxScreen * 0.01f;
        for (int i = 0; i < this.arPagesObj.Length; i++)
        {
            // Page 1 is used as given, and every other page is cloned. Because arPagesObj refers
            // to the serialized array itself, the clones replace that array's entries.
            if (i != 1)
            {
                this.arPagesObj[i] = UnityEngine.Object.Instantiate<GameObject>(this.arPagesObj[i]);
            }
        }
        // Pages are laid out left to right, one page width apart. With a wxScreen of 1280 the
        // width is 12.8, so page 1 sits at x 12.8.
        for (int j = 0; j < this.arPagesObj.Length; j++)
        {
            this.arPagesObj[j].transform.parent = this.objParent.transform;
            this.arPagesObj[j].transform.localPosition = new Vector3(posX, 0f, 0f);
            posX += pageWidth;
        }
        this.objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(this.strTitles[this.nCurrentPage]);
        // The grid selector takes one warrior, decides as soon as it is picked, and then calls
        // OnSelectBaseGrid. The list selector calls OnSelectBase.
        if (this.bUseGridList)
        {
            this.basePlayerSelectG = this.arPagesObj[0].GetComponent<PlayerSelectSGrid>();
            this.basePlayerSelectG.mode = PlayerSelectSGrid.Mode.ReisoBasePlayer;
            this.basePlayerSelectG.nMaxSelection = 1;
            this.basePlayerSelectG.objReceiver = base.gameObject;
            this.basePlayerSelectG.bAutoDecideOnMaxSelect = true;
            this.basePlayerSelectG.szOnDecide = "OnSelectBaseGrid";
            this.basePlayerSelectG.szOnSelect = string.Empty;
        }
        else
        {
            this.basePlayerSelect = this.arPagesObj[0].GetComponent<PlayerSelectSMain>();
            this.basePlayerSelect.methodSelected = "OnSelectBase";
            this.basePlayerSelect.objectReciever = base.gameObject;
            this.basePlayerSelect.SetMode_ReisoBasePlayer(this.basePlayer);
        }
        this.confirmPage = this.arPagesObj[1].GetComponent<ReisoConfirm>();
        this.confirmPage.objReceiver = base.gameObject;
        // When a warrior carried over from a finished request, base selection is skipped and the
        // view slides straight to the confirm page.
        if (this.basePlayer != null)
        {
            this.confirmPage.SetPlayers(this.basePlayer);
            this.Refresh(SetupCorpsReiso.PAGES.MainReiso);
            this.ChangePage(1);
        }
    }

    protected void Refresh(SetupCorpsReiso.PAGES nextPage = SetupCorpsReiso.PAGES.BaseSelection)
    {
        // BaseSelection clears any previous pick and refreshes the list. MainReiso only passes the
        // current warrior to the confirm page.
        if (nextPage != SetupCorpsReiso.PAGES.MainReiso)
        {
            if (nextPage == SetupCorpsReiso.PAGES.BaseSelection)
            {
                GameWorkData.Instance.TogglePlayerLevelUpData(true);
                if (this.bUseGridList)
                {
                    this.basePlayerSelectG.pSelectedList = new PlayerData[0];
                    this.basePlayerSelectG.RefreshList();
                }
                else
                {
                    this.basePlayerSelect.SetMode_ReisoBasePlayer(this.basePlayer);
                    this.basePlayerSelect.UpdateListItemEnableStatusAll();
                }
            }
        }
        else
        {
            this.confirmPage.SetPlayers(this.basePlayer);
        }
    }

    protected void ChangePage(int nPage)
    {
        this.nCurrentPage = nPage;
        // The parent moves left one page width per page, and the speed is set so the slide takes
        // about 0.2 seconds. For example, a width of 12.8 going to page 1 gives a target of -12.8
        // and a speed of 64. Speeds under 10 are raised to 10.
        this.fMoveTo = -(CameraMain.Instance.wxScreen * 0.01f) * (float)this.nCurrentPage;
        this.fSpeed = Mathf.Abs(this.fMoveTo - this.objParent.transform.localPosition.x) / 0.2f;
        if (this.fSpeed < 10f)
        {
            this.fSpeed = 10f;
        }
        this.isMoving = true;
        this.objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(this.strTitles[this.nCurrentPage]);
    }

    public void OnPushButton(string name)
    {
        // Every button is ignored while the pages are sliding.
        if (this.isMoving)
        {
            return;
        }
        if (name == "Back")
        {
            // Back from the confirm page drops any held warrior and returns to selection. Back
            // from selection first returns to a held warrior if there is one. Only without one
            // does it leave the scene, to Home or to corps setup depending on bFromHome.
            if (this.nCurrentPage == 1)
            {
                this.tempBasePlayer = null;
                this.Refresh(SetupCorpsReiso.PAGES.BaseSelection);
                this.ChangePage(0);
            }
            else if (this.tempBasePlayer != null)
            {
                this.basePlayer = this.tempBasePlayer;
                this.tempBasePlayer = null;
                this.Refresh(SetupCorpsReiso.PAGES.MainReiso);
                this.ChangePage(1);
            }
            else if (GameWorkData.Instance.dataAssaultEvent.bFromHome)
            {
                GameController.Instance.ChangeScene(GameController.GameScene.Home, false);
            }
            else
            {
                GameController.Instance.ChangeScene(GameController.GameScene.SetupCorps, false);
            }
        }
        else if (name == "BasePlayerAvatar")
        {
            // The current warrior is set aside and cleared, so the selection page is refreshed
            // with no warrior. Back restores it from tempBasePlayer.
            this.tempBasePlayer = this.basePlayer;
            this.basePlayer = null;
            this.Refresh(SetupCorpsReiso.PAGES.BaseSelection);
            this.ChangePage(0);
        }
        else if (name == "Exchange")
        {
            string exchangeMessage = "霊気の雫とクレジットを消費して\n霊素を精製します。\n本当によろしいですか？".Localize();
            // Nothing is sent here. The dialog gets this object and the name of the request method
            // for the Yes answer, with Yes as the default button.
            KTUIRoot.YesNo(exchangeMessage, base.gameObject, "SendRequestExchange", null, SE_ID.Default, KTUIYesNo.ButtonID.Yes);
        }
        else if (name == "Decide")
        {
            string reisoMessage = "霊素を消費して武将を強化します。\nよろしいですか？".Localize();
            KTUIRoot.YesNo(reisoMessage, base.gameObject, "SendRequestReiso", null, SE_ID.Default, KTUIYesNo.ButtonID.Yes);
        }
    }

    public void OnSelectBase(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result)
    {
        if (this.isMoving)
        {
            return;
        }
        if (this.basePlayer != result.item)
        {
            this.basePlayer = result.item;
        }
        this.OnSelectBaseProceed();
    }

    public void OnSelectBaseGrid(PlayerData[] result)
    {
        if (this.isMoving)
        {
            return;
        }
        // The grid selector is limited to one warrior, so only the first entry is used.
        if (this.basePlayer != result[0])
        {
            this.basePlayer = result[0];
        }
        this.OnSelectBaseProceed();
    }

    public void OnSelectBaseProceed()
    {
        this.Refresh(SetupCorpsReiso.PAGES.MainReiso);
        this.ChangePage(1);
    }

    public IEnumerator SendRequestExchange()
    {
        // The amount to exchange comes from the confirm page's nShizukuExchange.
        AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Reiso, NetworkReceiveData_Reiso>(new NetworkSendData_Reiso(this.confirmPage.nShizukuExchange)));
        yield return async.WaitEnd();
        if (async.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_Reiso> resultData = (AsyncProcess_ResultData_Network<NetworkReceiveData_Reiso>)async.GetResult(0);
            if (resultData.recieveData.gd != null)
            {
                GameData.Instance.RecieveData(resultData.recieveData.gd);
            }
            // Each received entry becomes one custom gacha result row of type 4 with a count of 1,
            // so three entries give three rows. With no entries, the screen stays as it is after
            // the data is applied.
            if (resultData.recieveData.exc != null && resultData.recieveData.exc.Length > 0)
            {
                LotteryGachaResultData lotteryGachaResultData = new LotteryGachaResultData();
                lotteryGachaResultData.custom = true;
                CReceiveData_LotteryGachaData[] gachaData = new CReceiveData_LotteryGachaData[resultData.recieveData.exc.Length];
                for (int i = 0; i < resultData.recieveData.exc.Length; i++)
                {
                    gachaData[i] = new CReceiveData_LotteryGachaData();
                    gachaData[i].type = 4;
                    gachaData[i].dtl = resultData.recieveData.exc[i];
                    gachaData[i].num = 1;
                }
                lotteryGachaResultData.ReceiveLotteryGachaData = gachaData;
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData = lotteryGachaResultData;
                // The warrior is looked up again by uniqueID in the refreshed data and stored, so
                // returning to this scene opens its confirm page. Then the menus are hidden and
                // the effect animation starts.
                GameWorkData.Instance.pdReisoPlayer = GameData.Instance.playerData.GetPlayerFromUniqueID(this.basePlayer.uniqueID);
                this.objConfirmPage.SetActive(false);
                this.objSceneMenuRoot.SetActive(false);
                CommonTopBar.Instance.gameObject.SetActive(false);
                CommonMenu.Instance.gameObject.SetActive(false);
                this.effectPage.SetActive(true);
                this.effectPage.GetComponent<ReikiAnimation>().StartAnimation();
            }
        }
        else
        {
            // A failed request sends the player to the title with the error code.
            GameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode, true);
        }
        yield return null;
    }

    public void OnAnimationEnd()
    {
        GameController.Instance.ChangeScene(GameController.GameScene.LotteryGachaResult, false);
    }

    public IEnumerator SendRequestReiso()
    {
        AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Reiso, NetworkReceiveData_Reiso>(new NetworkSendData_Reiso(this.confirmPage.basePlayer, this.confirmPage.nHPJob, this.confirmPage.nHPAll, this.confirmPage.nStrJob, this.confirmPage.nStrAll, this.confirmPage.nSpdJob, this.confirmPage.nSpdAll)));
        yield return async.WaitEnd();
        if (async.isSuccess)
        {
            // The before values come from basePlayer before the server data is applied. The after
            // values come from the warrior looked up again by uniqueID afterwards, and both sets
            // go into trainingWorkData for the ReisoAnimation scene.
            GameWorkData.TrainingWorkData trainingWorkData = new GameWorkData.TrainingWorkData();
            BattlePlayerData battlePlayerData = new BattlePlayerData(this.basePlayer, default(PlayerPosID), false, false, BattleActorData.ActorType.Normal);
            trainingWorkData.type = GameWorkData.TrainingWorkData.Type.Reiso;
            trainingWorkData.result = GameWorkData.TrainingWorkData.Result.Reiso;
            trainingWorkData.playerTraining = this.basePlayer;
            trainingWorkData.lastPlayerTrained = this.basePlayer;
            trainingWorkData.useLastPlayerTrained = true;
            trainingWorkData.nBeforeMaxHP = battlePlayerData.GetMaxHP();
            trainingWorkData.nBeforeAttack = battlePlayerData.GetAttack(false);
            trainingWorkData.nBeforeSpeed = battlePlayerData.GetBattleSpeed(null);
            trainingWorkData.nLevel = battlePlayerData.playerData.nLevel;
            trainingWorkData.nMaxLevel = battlePlayerData.playerData.nMaxLevel;
            trainingWorkData.nExp = battlePlayerData.playerData.nExp;
            AsyncProcess_ResultData_Network<NetworkReceiveData_Reiso> resultData = (AsyncProcess_ResultData_Network<NetworkReceiveData_Reiso>)async.GetResult(0);
            GameData.Instance.RecieveData(resultData.recieveData.gd);
            battlePlayerData = new BattlePlayerData(GameData.Instance.playerData.GetPlayerFromUniqueID(this.basePlayer.uniqueID), default(PlayerPosID), false, false, BattleActorData.ActorType.Normal);
            trainingWorkData.nAfterLevel = battlePlayerData.playerData.nLevel;
            trainingWorkData.nAfterMaxLevel = battlePlayerData.playerData.nMaxLevel;
            trainingWorkData.nAfterExp = battlePlayerData.playerData.nExp;
            trainingWorkData.nAfterMaxHP = battlePlayerData.GetMaxHP();
            trainingWorkData.nAfterAttack = battlePlayerData.GetAttack(false);
            trainingWorkData.nAfterSpeed = battlePlayerData.GetBattleSpeed(null);
            GameWorkData.Instance.pdReisoPlayer = GameData.Instance.playerData.GetPlayerFromUniqueID(this.basePlayer.uniqueID);
            GameWorkData.Instance.trainingWorkData = trainingWorkData;
            GameController.Instance.ChangeScene(GameController.GameScene.ReisoAnimation, false);
        }
        else
        {
            GameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode, true);
        }
        yield return null;
    }

    public void ReisoResult()
    {
        GameController.Instance.SceneReply_SetupCorpsReiso();
    }

    /// <summary>
    /// Page 0 and page 1 each have a prompt; any other page number gives an empty string.
    /// </summary>
    public string GetStateHelpMessage()
    {
        int page = this.nCurrentPage;
        if (page != 0)
        {
            if (page == 1)
            {
                return "使用する霊素を選択してください。".Localize();
            }
        }
        else
        {
            return "強化武将を選択してください。".Localize();
        }
        return string.Empty;
    }

    public override string GetHelpMessage()
    {
        return this.GetStateHelpMessage();
    }

    public void OnPlayerStatusExit()
    {
        // The page number is cast to PAGES, so page 0 refreshes the selection list and page 1
        // refreshes the confirm page.
        this.Refresh((SetupCorpsReiso.PAGES)this.nCurrentPage);
    }
}
