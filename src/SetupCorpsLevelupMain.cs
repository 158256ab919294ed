/*
 * Runs a three-page scene in which the player picks one unit to train, then up to
 * Playerfood.Length material (food) units, then confirms and sends a training request to the
 * server. A State value records which step is active. StateChangeStep and StateChangeBack move
 * between states and call ChangePage, which builds the page if needed, refreshes it and slides it
 * into view. Pages come from arPages or arSecondaryPages depending on bUseGridList, sit side by
 * side under objParent, and OnUpdate moves objParent toward the current page. Selection callbacks,
 * named by string, write PlayerPowerUp and Playerfood. OnSelectDecide or RareCheckProceed then
 * sends the IDs, stores before and after stats in GameWorkData and switches to the training
 * animation scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetupCorpsLevelupMain : SceneMainBase
{
    /// <summary>
    /// Title text per page, indexed 0..2 by page number; built in OnAwake so it exists before
    /// OnStart calls InitPages.
    /// </summary>
    private string[] strTitles;

    private int nCurrentPage;

    /// <summary>
    /// Target local x for objParent, set by ChangePage so the current page lands at the origin.
    /// </summary>
    private float fMoveTo;

    /// <summary>
    /// Slide speed in units per second, recomputed by ChangePage for each page change.
    /// </summary>
    private float fSpeed;

    /// <summary>
    /// Page prefabs for the list UI, indexed by page number; arPagesObj is sized from this array
    /// even when the grid prefabs are used.
    /// </summary>
    public GameObject[] arPages;

    /// <summary>
    /// Page prefabs for the grid UI, used instead of arPages when bUseGridList is true; indexed the
    /// same way.
    /// </summary>
    public GameObject[] arSecondaryPages;

    /// <summary>
    /// Instantiated pages, one slot per page; a slot stays null until that page is first shown, so
    /// each page is created once and reused.
    /// </summary>
    private GameObject[] arPagesObj;

    protected GameObject objParent;

    /// <summary>
    /// Grid-mode page components; only these two are set when bUseGridList is true, and only the
    /// PlayerSelectSMain pair below is set otherwise.
    /// </summary>
    private PlayerSelectSGrid baseSelectG;

    private PlayerSelectSGrid materialSelectG;

    private PlayerSelectSMain baseSelect;

    private PlayerSelectSMain materialSelect;

    private SetupCorpsLevelupCheckState CheckState;

    /// <summary>
    /// Current step of the flow; every selection and cancel callback checks it before acting, so
    /// callbacks arriving in the wrong step are ignored.
    /// </summary>
    public SetupCorpsLevelupMain.State state;

    /// <summary>
    /// Ten material slots, null meaning empty; the length doubles as the selection limit passed to
    /// both list and grid pages, and RefreshFoodPlayer keeps filled slots packed at the front.
    /// </summary>
    public PlayerData[] Playerfood = new PlayerData[10];

    private GameObject objectSccssesEffect;

    public GameObject PrefabSccssesEffect;

    private GameObject objectSpecialSccssesEffect;

    public GameObject PrefabSpecialSccssesEffect;

    private GameObject objectLevelUpEffect;

    public GameObject PrefabLevelUpEffect;

    public GameObject prefabPlayerSelectSYesNo;

    private GameObject objPlayerSelectSYesNo;

    /// <summary>
    /// Check-page result saved by OnSelectDecide when it opens the rare warning dialog, so
    /// RareCheckProceed can reuse its nAddExpAll and bOver later.
    /// </summary>
    private SetupCorpsLevelupMain.ResultTraining sResult;

    /// <summary>
    /// Unit to be trained; null until a unit is chosen on page 0.
    /// </summary>
    public PlayerData PlayerPowerUp;

    /// <summary>
    /// Read once in OnStart; chooses between RefreshParam and RefreshParamSecondary for the life of
    /// the scene.
    /// </summary>
    private bool bUseGridList;

    protected override void OnAwake()
    {
        base.OnAwake();
        // Title strings are localized once here, so a language change later in the scene does not
        // update them.
        Hook_HelpMessage();
        this.strTitles = new string[]
        {
            "訓練武将選択".Localize(),
            "師範武将選択".Localize(),
            "確認".Localize()
        };
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Must be set before InitPages, since ChangePage picks the list or grid path from this
        // flag.
        this.bUseGridList = ClientSettingData.Instance.isOptimizedList;
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
        // All pages are parented under this object, so moving it in OnUpdate slides every page
        // together.
        this.objParent = UnityEngine.Object.Instantiate<GameObject>(new GameObject("Parent"));
        this.objParent.transform.parent = base.transform;
        // InitPages shows page 0 before state is set; ChangePage does not read state, so the order
        // only affects which callbacks are accepted afterwards.
        this.InitPages();
        this.state = SetupCorpsLevelupMain.State.PowerUp;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // MoveTowards caps each frame's step at fSpeed * deltaTime and never overshoots, so the
        // slide stops exactly on fMoveTo.
        if (this.arPagesObj.Length > 1)
        {
            this.objParent.transform.localPosition = Vector3.MoveTowards(this.objParent.transform.localPosition, new Vector3(this.fMoveTo, this.objParent.transform.localPosition.y, this.objParent.transform.localPosition.z), this.fSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Allocates one empty slot per page, shows the title for nCurrentPage (0 on first call) and
    /// opens page 0.
    /// </summary>
    protected void InitPages()
    {
        this.arPagesObj = new GameObject[this.arPages.Length];
        this.arPagesObj.Clear<GameObject>();
        this.objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(this.strTitles[this.nCurrentPage]);
        this.ChangePage(0);
    }

    /// <summary>
    /// Returns the live Playerfood array, not a copy, so callers that keep it (such as foodPlayer
    /// in the training work data) share the scene's slots.
    /// </summary>
    private PlayerData[] GetSelectedPlayer()
    {
        return this.Playerfood;
    }

    /// <summary>
    /// Only the "Back" button is handled; it steps back one state.
    /// </summary>
    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            this.StateChangeBack();
        }
    }

    /// <summary>
    /// Sends the training request for the current selection, reusing sResult saved by
    /// OnSelectDecide instead of taking a parameter. It skips the material count confirmation and
    /// shows only the over-cap confirmation when sResult.bOver is set. It does nothing when no
    /// target is chosen.
    /// </summary>
    public IEnumerator RareCheckProceed()
    {
        bool isOK = true;
        PlayerData[] players = this.GetSelectedPlayer();
        if (this.PlayerPowerUp != null && players != null)
        {
            int i = 0;
            int nFoodNum = 0;
            // Slots may contain gaps, so only non-null entries are counted; this count sizes the
            // ID array below.
            for (i = 0; i < players.Length; i++)
            {
                if (players[i] != null)
                {
                    nFoodNum++;
                }
            }
            if (this.sResult.bOver)
            {
                if (isOK)
                {
                    KTUIYesNo.Blocked yN = new KTUIYesNo.Blocked();
                    yield return base.StartCoroutine(yN.YesNo(string.Format("レベルが上限を超えるため\n突破率が加算されない\n師範武将がいます。\n\n本当によろしいですか？".Localize(), new object[0]), null, KTUIYesNo.ButtonID.Yes));
                    isOK = yN.isYes;
                }
            }
            if (isOK)
            {
                ulong nTarget = this.PlayerPowerUp.uniqueID;
                // A second pass fills the IDs in slot order; if it collects fewer IDs than were
                // counted, the coroutine ends without sending.
                ulong[] arMaterial = new ulong[nFoodNum];
                int NUM = 0;
                foreach (PlayerData c in players)
                {
                    if (c != null)
                    {
                        arMaterial[NUM++] = c.uniqueID;
                    }
                }
                if (NUM != nFoodNum)
                {
                    yield break;
                }
                // The request carries the target's uniqueID, the material uniqueIDs and the
                // experience total computed by the check page.
                AsyncProcess proc = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Training, NetworkReceiveData_Training>(new NetworkSendData_Training(nTarget, arMaterial, this.sResult.nAddExpAll)));
                yield return proc.WaitEnd();
                if (proc.isSuccess)
                {
                    AsyncProcess_ResultData_Network<NetworkReceiveData_Training> Result = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Training>;
                    // Level, cap and experience are read before RecieveData applies the server
                    // data, and the after values come from looking the unit up again by uniqueID,
                    // so the work data holds both states for the animation scene.
                    int oldLevel = this.PlayerPowerUp.nLevel;
                    int max = this.PlayerPowerUp.nMaxLevel;
                    int exp1 = this.PlayerPowerUp.nExp;
                    GameData.Instance.RecieveData(Result.recieveData.gd);
                    PlayerData updated = GameData.Instance.playerData.GetPlayerFromUniqueID(this.PlayerPowerUp.uniqueID);
                    if (GameWorkData.Instance != null)
                    {
                        GameWorkData.Instance.trainingWorkData = new GameWorkData.TrainingWorkData();
                        GameWorkData.Instance.trainingWorkData.playerTraining = this.PlayerPowerUp;
                        GameWorkData.Instance.trainingWorkData.lastPlayerTrained = this.PlayerPowerUp;
                        GameWorkData.Instance.trainingWorkData.foodPlayer = players;
                        // Success is the default; the server's bSccess flag upgrades it to
                        // GreatSuccess.
                        GameWorkData.Instance.trainingWorkData.result = GameWorkData.TrainingWorkData.Result.Success;
                        if (Result.recieveData.bSccess)
                        {
                            GameWorkData.Instance.trainingWorkData.result = GameWorkData.TrainingWorkData.Result.GreatSuccess;
                        }
                        GameWorkData.Instance.trainingWorkData.nLevel = oldLevel;
                        GameWorkData.Instance.trainingWorkData.nMaxLevel = max;
                        GameWorkData.Instance.trainingWorkData.nExp = exp1;
                        GameWorkData.Instance.trainingWorkData.nAfterLevel = updated.nLevel;
                        GameWorkData.Instance.trainingWorkData.nAfterMaxLevel = updated.nMaxLevel;
                        GameWorkData.Instance.trainingWorkData.nAfterExp = updated.nExp;
                    }
                    GameController.Instance.ChangeScene(GameController.GameScene.TrainingAnimation, false);
                }
                else
                {
                    // A failed request goes to the error handler with the process's error code
                    // instead of the animation scene.
                    GameController.Instance.SceneReply_Error_GotoTitle(proc.m_nErrorCode, true);
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Called by the check page through its methodSelect string. If CheckSellingRarePlayers reports
    /// a rare material, it saves the result, opens the warning dialog with this object as receiver
    /// and returns without sending. Otherwise each confirmation must be accepted in turn before the
    /// request is sent.
    /// </summary>
    public IEnumerator OnSelectDecide(SetupCorpsLevelupMain.ResultTraining result)
    {
        bool isOK = true;
        bool isRareLevel = false;
        PlayerData[] players = this.GetSelectedPlayer();
        if (this.PlayerPowerUp != null && players != null)
        {
            if (players.CheckSellingRarePlayers())
            {
                this.sResult = result;
                this.objPlayerSelectSYesNo = UnityEngine.Object.Instantiate<GameObject>(this.prefabPlayerSelectSYesNo);
                PlayerSelectSYesNo comp = this.objPlayerSelectSYesNo.GetComponent<PlayerSelectSYesNo>();
                comp.objReciever = base.gameObject;
                comp.InitializeList(players, PlayerSelectSYesNo.Mode.RareWarning);
                this.objPlayerSelectSYesNo.Open(SE_ID.Default);
            }
            else
            {
                int i = 0;
                int nFoodNum = 0;
                for (i = 0; i < players.Length; i++)
                {
                    if (players[i] != null)
                    {
                        // Any material with nRare 2 or higher switches to the confirmation text
                        // that adds a rarity notice. Example: three materials, one with nRare 2,
                        // give nFoodNum 3 and the longer message.
                        if (players[i].nRare >= 2)
                        {
                            isRareLevel = true;
                        }
                        nFoodNum++;
                    }
                }
                if (isRareLevel)
                {
                    KTUIYesNo.Blocked yN = new KTUIYesNo.Blocked();
                    yield return base.StartCoroutine(yN.YesNo(string.Format("選択した師範武将{0}人を失い\n訓練を行います。\n\n☆2の武将が含まれています。\n\n本当によろしいですか？".Localize(), nFoodNum), null, KTUIYesNo.ButtonID.Yes));
                    isOK = yN.isYes;
                }
                else
                {
                    KTUIYesNo.Blocked yN = new KTUIYesNo.Blocked();
                    yield return base.StartCoroutine(yN.YesNo(string.Format("選択した師範武将{0}人を失い\n訓練を行います。\n\n本当によろしいですか？".Localize(), nFoodNum), null, KTUIYesNo.ButtonID.Yes));
                    isOK = yN.isYes;
                }
                // The over-cap confirmation appears only when the first one was accepted and the
                // check page reported bOver.
                if (result.bOver)
                {
                    if (isOK)
                    {
                        KTUIYesNo.Blocked yN = new KTUIYesNo.Blocked();
                        yield return base.StartCoroutine(yN.YesNo(string.Format("レベルが上限を超えるため\n突破率が加算されない\n師範武将がいます。\n\n本当によろしいですか？".Localize(), new object[0]), null, KTUIYesNo.ButtonID.Yes));
                        isOK = yN.isYes;
                    }
                }
                // From here the send and result handling match RareCheckProceed, except that
                // nAddExpAll comes from the parameter.
                if (isOK)
                {
                    ulong nTarget = this.PlayerPowerUp.uniqueID;
                    ulong[] arMaterial = new ulong[nFoodNum];
                    int NUM = 0;
                    foreach (PlayerData c in players)
                    {
                        if (c != null)
                        {
                            arMaterial[NUM++] = c.uniqueID;
                        }
                    }
                    if (NUM != nFoodNum)
                    {
                        yield break;
                    }
                    AsyncProcess proc = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Training, NetworkReceiveData_Training>(new NetworkSendData_Training(nTarget, arMaterial, result.nAddExpAll)));
                    yield return proc.WaitEnd();
                    if (proc.isSuccess)
                    {
                        AsyncProcess_ResultData_Network<NetworkReceiveData_Training> Result = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Training>;
                        int oldLevel = this.PlayerPowerUp.nLevel;
                        int max = this.PlayerPowerUp.nMaxLevel;
                        int exp1 = this.PlayerPowerUp.nExp;
                        GameData.Instance.RecieveData(Result.recieveData.gd);
                        PlayerData updated = GameData.Instance.playerData.GetPlayerFromUniqueID(this.PlayerPowerUp.uniqueID);
                        if (GameWorkData.Instance != null)
                        {
                            GameWorkData.Instance.trainingWorkData = new GameWorkData.TrainingWorkData();
                            GameWorkData.Instance.trainingWorkData.playerTraining = this.PlayerPowerUp;
                            GameWorkData.Instance.trainingWorkData.lastPlayerTrained = this.PlayerPowerUp;
                            GameWorkData.Instance.trainingWorkData.foodPlayer = players;
                            GameWorkData.Instance.trainingWorkData.result = GameWorkData.TrainingWorkData.Result.Success;
                            if (Result.recieveData.bSccess)
                            {
                                GameWorkData.Instance.trainingWorkData.result = GameWorkData.TrainingWorkData.Result.GreatSuccess;
                            }
                            GameWorkData.Instance.trainingWorkData.nLevel = oldLevel;
                            GameWorkData.Instance.trainingWorkData.nMaxLevel = max;
                            GameWorkData.Instance.trainingWorkData.nExp = exp1;
                            GameWorkData.Instance.trainingWorkData.nAfterLevel = updated.nLevel;
                            GameWorkData.Instance.trainingWorkData.nAfterMaxLevel = updated.nMaxLevel;
                            GameWorkData.Instance.trainingWorkData.nAfterExp = updated.nExp;
                        }
                        GameController.Instance.ChangeScene(GameController.GameScene.TrainingAnimation, false);
                    }
                    else
                    {
                        GameController.Instance.SceneReply_Error_GotoTitle(proc.m_nErrorCode, true);
                    }
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Lets the check page reopen target selection. The CheckPowerUp state makes the next
    /// StateChangeStep return straight to Check instead of going on to the material page.
    /// </summary>
    public void OnCheckPowerUpPlayer()
    {
        if (this.state == SetupCorpsLevelupMain.State.Check)
        {
            this.state = SetupCorpsLevelupMain.State.CheckPowerUp;
            this.StatePowerUp();
        }
    }

    /// <summary>
    /// Same as OnCheckPowerUpPlayer for the material page; CheckFood returns to Check on the next
    /// step.
    /// </summary>
    public void OnCheckFood()
    {
        if (this.state == SetupCorpsLevelupMain.State.Check)
        {
            this.state = SetupCorpsLevelupMain.State.CheckFood;
            this.StateFood();
        }
    }

    /// <summary>
    /// Forward transitions: None to PowerUp to Food to Check. Check stays put, and both Check
    /// sub-states return to Check. Each move also shows the matching page.
    /// </summary>
    public void StateChangeStep()
    {
        switch (this.state)
        {
            case SetupCorpsLevelupMain.State.None:
                this.state = SetupCorpsLevelupMain.State.PowerUp;
                this.StatePowerUp();
                break;
            case SetupCorpsLevelupMain.State.PowerUp:
                this.state = SetupCorpsLevelupMain.State.Food;
                this.StateFood();
                break;
            case SetupCorpsLevelupMain.State.Food:
                this.state = SetupCorpsLevelupMain.State.Check;
                this.StateCheck();
                break;
            case SetupCorpsLevelupMain.State.Check:
                break;
            case SetupCorpsLevelupMain.State.CheckPowerUp:
                this.state = SetupCorpsLevelupMain.State.Check;
                this.StateCheck();
                break;
            case SetupCorpsLevelupMain.State.CheckFood:
                this.state = SetupCorpsLevelupMain.State.Check;
                this.StateCheck();
                break;
        }
    }

    /// <summary>
    /// Backward transitions: PowerUp leaves the scene through the cancel reply, Food returns to
    /// PowerUp, Check returns to Food, and both Check sub-states return to Check.
    /// </summary>
    public void StateChangeBack()
    {
        switch (this.state)
        {
            case SetupCorpsLevelupMain.State.None:
                break;
            case SetupCorpsLevelupMain.State.PowerUp:
                this.state = SetupCorpsLevelupMain.State.None;
                GameController.Instance.SceneReply_SetupCorpsLevelup_Cancel();
                break;
            case SetupCorpsLevelupMain.State.Food:
                this.state = SetupCorpsLevelupMain.State.PowerUp;
                this.StatePowerUp();
                break;
            case SetupCorpsLevelupMain.State.Check:
                this.state = SetupCorpsLevelupMain.State.Food;
                this.StateFood();
                this.StateCheckCancel();
                break;
            case SetupCorpsLevelupMain.State.CheckPowerUp:
                this.state = SetupCorpsLevelupMain.State.Check;
                this.StateCheck();
                break;
            case SetupCorpsLevelupMain.State.CheckFood:
                this.state = SetupCorpsLevelupMain.State.Check;
                this.StateCheck();
                break;
        }
    }

    /// <summary>
    /// Refreshes the page first so it exists before the slide starts. The target x is minus the
    /// page number times one hundredth of the screen width. Example: wxScreen 1280 gives a page
    /// width of 12.8, so page 2 targets -25.6.
    /// </summary>
    protected void ChangePage(int nPage)
    {
        if (this.bUseGridList)
        {
            this.RefreshParamSecondary(nPage);
        }
        else
        {
            this.RefreshParam(nPage);
        }
        this.nCurrentPage = nPage;
        this.fMoveTo = -(CameraMain.Instance.wxScreen * 0.01f) * (float)this.nCurrentPage;
        // Speed is set so the slide takes about 0.2 seconds, with a floor of 10. Example: moving
        // from 0 to -25.6 gives 128 per second, and a zero distance gives 10.
        this.fSpeed = Mathf.Abs(this.fMoveTo - this.objParent.transform.localPosition.x) / 0.2f;
        if (this.fSpeed < 10f)
        {
            this.fSpeed = 10f;
        }
        this.objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(this.strTitles[this.nCurrentPage]);
    }

    /// <summary>
    /// List-mode refresh. The first visit creates the page at x = nPage * page width, which cancels
    /// ChangePage's negative offset so the page shows at the origin, and wires its callbacks by
    /// method name. Every visit then refreshes the page's contents.
    /// </summary>
    protected void RefreshParam(int nPage)
    {
        float fPageWidth = CameraMain.Instance.wxScreen * 0.01f;
        float fPosX = (float)nPage * fPageWidth;
        if (this.arPagesObj[nPage] == null)
        {
            this.arPagesObj[nPage] = UnityEngine.Object.Instantiate<GameObject>(this.arPages[nPage]);
            this.arPagesObj[nPage].transform.parent = this.objParent.transform;
            this.arPagesObj[nPage].transform.localPosition = new Vector3(fPosX, 0f);
            switch (nPage)
            {
                case 0:
                    this.baseSelect = this.arPagesObj[0].GetComponent<PlayerSelectSMain>();
                    this.baseSelect.methodSelected = "OnSelectPowerupPlayer";
                    this.baseSelect.multiSelect = false;
                    this.baseSelect.objectReciever = base.gameObject;
                    this.baseSelect.SetMode_LevelupPlayer();
                    break;
                case 1:
                    this.materialSelect = this.arPagesObj[1].GetComponent<PlayerSelectSMain>();
                    this.materialSelect.methodSelected = "OnSelectFoodPlayer";
                    // Limits material selection to the number of slots, currently ten.
                    this.materialSelect.nMaxSelect = this.Playerfood.Length;
                    this.materialSelect.objectReciever = base.gameObject;
                    this.materialSelect.SetMode_LevelupFoodPlayer(this.PlayerPowerUp, this.GetSelectedPlayer());
                    break;
                case 2:
                    this.CheckState = this.arPagesObj[2].GetComponent<SetupCorpsLevelupCheckState>();
                    this.CheckState.methodSelect = "OnSelectDecide";
                    this.CheckState.objReceiver = base.gameObject;
                    break;
            }
        }
        switch (nPage)
        {
            case 0:
                // The level-up data toggle is set on for page 0 and off for page 1, before each
                // list is refreshed.
                GameWorkData.Instance.TogglePlayerLevelUpData(true);
                this.baseSelect.SetSettings(ClientSettingData.E_SORT_KIND.ePlayerLevelup);
                this.baseSelect.UpdateListItemEnableStatusAll();
                break;
            case 1:
                GameWorkData.Instance.TogglePlayerLevelUpData(false);
                this.materialSelect.SetSettings(ClientSettingData.E_SORT_KIND.ePlayerLevelup);
                // The mode is applied again on every visit because the target or the materials may
                // have changed since the page was built.
                this.materialSelect.SetMode_LevelupFoodPlayer(this.PlayerPowerUp, this.GetSelectedPlayer());
                this.materialSelect.UpdateListItemEnableStatusAll();
                break;
            case 2:
                // The check page is refreshed on every visit with the current target and the live
                // material slots.
                this.CheckState.ParamUpdate(this.PlayerPowerUp, this.Playerfood);
                break;
        }
    }

    /// <summary>
    /// Grid-mode refresh. The first visit creates and configures the page. On later visits, page 0
    /// clears its selection and page 1 takes the current target and the live slots as its
    /// preselection. Page 2 is reconfigured only through ParamUpdate below.
    /// </summary>
    protected void RefreshParamSecondary(int nPage)
    {
        float fPageWidth = CameraMain.Instance.wxScreen * 0.01f;
        float fPosX = (float)nPage * fPageWidth;
        if (this.arPagesObj[nPage] == null)
        {
            this.arPagesObj[nPage] = UnityEngine.Object.Instantiate<GameObject>(this.arSecondaryPages[nPage]);
            this.arPagesObj[nPage].transform.parent = this.objParent.transform;
            this.arPagesObj[nPage].transform.localPosition = new Vector3(fPosX, 0f);
            switch (nPage)
            {
                case 0:
                    this.baseSelectG = this.arPagesObj[nPage].GetComponent<PlayerSelectSGrid>();
                    this.baseSelectG.mode = PlayerSelectSGrid.Mode.LevelupPlayer;
                    this.baseSelectG.nMaxSelection = 1;
                    this.baseSelectG.objReceiver = base.gameObject;
                    // With one allowed selection and auto-decide on, picking a unit immediately
                    // calls OnSelectPowerupPlayerGrid.
                    this.baseSelectG.bAutoDecideOnMaxSelect = true;
                    this.baseSelectG.szOnDecide = "OnSelectPowerupPlayerGrid";
                    this.baseSelectG.szOnSelect = string.Empty;
                    break;
                case 1:
                    this.materialSelectG = this.arPagesObj[nPage].GetComponent<PlayerSelectSGrid>();
                    this.materialSelectG.mode = PlayerSelectSGrid.Mode.LevelupFoodPlayer;
                    this.materialSelectG.nMaxSelection = this.Playerfood.Length;
                    this.materialSelectG.objReceiver = base.gameObject;
                    this.materialSelectG.szOnDecide = "OnSelectFoodPlayerGrid";
                    this.materialSelectG.szOnSelect = string.Empty;
                    this.materialSelectG.playerTarget = this.PlayerPowerUp;
                    break;
                case 2:
                    this.CheckState = this.arPagesObj[2].GetComponent<SetupCorpsLevelupCheckState>();
                    this.CheckState.methodSelect = "OnSelectDecide";
                    this.CheckState.objReceiver = base.gameObject;
                    break;
            }
        }
        else
        {
            switch (nPage)
            {
                case 0:
                    // Page 0 reopens with nothing selected rather than the previous target.
                    this.baseSelectG.pSelectedList = new PlayerData[0];
                    this.baseSelectG.RefreshList();
                    break;
                case 1:
                    this.materialSelectG.playerTarget = this.PlayerPowerUp;
                    this.materialSelectG.pSelectedList = this.GetSelectedPlayer();
                    this.materialSelectG.RefreshList();
                    this.materialSelectG.UpdateParam();
                    break;
            }
        }
        switch (nPage)
        {
            case 0:
                GameWorkData.Instance.TogglePlayerLevelUpData(true);
                break;
            case 1:
                GameWorkData.Instance.TogglePlayerLevelUpData(false);
                break;
            case 2:
                this.CheckState.ParamUpdate(this.PlayerPowerUp, this.Playerfood);
                break;
        }
    }

    /// <summary>
    /// Page 0 is target selection, page 1 is material selection and page 2 is the check page.
    /// </summary>
    public void StatePowerUp()
    {
        this.ChangePage(0);
    }

    public void StateFood()
    {
        this.ChangePage(1);
    }

    public void StateCheck()
    {
        this.ChangePage(2);
    }

    public void StateCheckCancel()
    {
    }

    /// <summary>
    /// Accepted only in PowerUp or CheckPowerUp. It sets the target, drops materials that no longer
    /// fit it, then advances either to the material page or back to Check.
    /// </summary>
    public void OnSelectPowerupPlayer(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result)
    {
        if (this.state == SetupCorpsLevelupMain.State.PowerUp || this.state == SetupCorpsLevelupMain.State.CheckPowerUp)
        {
            this.PlayerPowerUp = result.item;
            this.RefreshFoodPlayer();
            this.StateChangeStep();
        }
    }

    public void OnSelectPowerupPlayerGrid(PlayerData[] result)
    {
        if (this.state == SetupCorpsLevelupMain.State.PowerUp || this.state == SetupCorpsLevelupMain.State.CheckPowerUp)
        {
            // Expects at least one element, which the grid's single-selection auto-decide
            // supplies.
            this.PlayerPowerUp = result[0];
            this.RefreshFoodPlayer();
            this.StateChangeStep();
        }
    }

    /// <summary>
    /// Clears every material slot that is invalid for the current target, then packs the remaining
    /// entries to the front. When no target is set, nothing is cleared.
    /// </summary>
    public void RefreshFoodPlayer()
    {
        int i = 0;
        bool bchange = false;
        for (i = 0; i < this.Playerfood.Length; i++)
        {
            if (this.PlayerPowerUp != null)
            {
                if (this.Playerfood[i] != null)
                {
                    // The material's summed passive effects for raising the level cap, normal and
                    // the separate Sp variant, are used by several rules below.
                    var nCorpsMaxLv = ConstPassiveSkill.GetTotalEffect(this.Playerfood[i].GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevel));
                    var nIncreaseMaxLvSp = ConstPassiveSkill.GetTotalEffect(this.Playerfood[i].GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevelSp));
					// The target itself can never be its own material.
					if (this.PlayerPowerUp.uniqueID == this.Playerfood[i].uniqueID)
					{
						this.Playerfood[i] = null;
						bchange = true;
                    }
                    else
                    {
	                    // Extra rules apply only when the target is at its current cap and that
	                    // cap is below 100. They apply to materials with a different same_id, or
	                    // with the same same_id once the target's nAddMaxLevel reaches 20.
	                    if (this.PlayerPowerUp.nLevel >= this.PlayerPowerUp.nMaxLevel && this.PlayerPowerUp.nMaxLevel < 100)
	                    {
													if( this.PlayerPowerUp.same_id != this.Playerfood[i].same_id ||
												    (this.PlayerPowerUp.same_id == this.Playerfood[i].same_id && this.PlayerPowerUp.nAddMaxLevel >= 20))
														{
		                        // Without Sp power, a material whose cap effect does not exceed
		                        // the target's cap is dropped. With Sp power, the material's Sp
		                        // total is dropped if its remainder mod 100 differs from the
		                        // target's power, or if its quotient by 100 is between 1 and the
		                        // target's cap. Example: total 305 and power 5 at cap 60 gives 5
		                        // and 3, so it is dropped.
		                        if (this.PlayerPowerUp.nIncMaxLvSpPSkillPower <= 0 && nCorpsMaxLv <= this.PlayerPowerUp.nMaxLevel)
			                        {
			                            this.Playerfood[i] = null;
			                            bchange = true;
			                            continue;
			                        }
			                        else if(this.PlayerPowerUp.nIncMaxLvSpPSkillPower > 0 && 
			                                 ((nIncreaseMaxLvSp % 100 != this.PlayerPowerUp.nIncMaxLvSpPSkillPower && nIncreaseMaxLvSp > 0) 
			                                 || (this.PlayerPowerUp.nIncMaxLvSpPSkillPower > 0 && nIncreaseMaxLvSp / 100 <= this.PlayerPowerUp.nMaxLevel 
			                                 && nIncreaseMaxLvSp / 100 > 0 && nIncreaseMaxLvSp > 0)))
			                        {
			                            this.Playerfood[i] = null;
			                            bchange = true;
			                            continue;
			                        }
													}
	                    }
                        // Applies whatever the target's level: a target with Sp power drops
                        // materials with a positive Sp total whose remainder mod 100 differs from
                        // its power, and a target without Sp power drops every material with a
                        // positive Sp total.
                        if (this.PlayerPowerUp.nIncMaxLvSpPSkillPower > 0)
	                    {
	                        if(nIncreaseMaxLvSp > 0 && nIncreaseMaxLvSp % 100 != this.PlayerPowerUp.nIncMaxLvSpPSkillPower)
	                        {
	                            this.Playerfood[i] = null;
	                            bchange = true;
	                        }
	                    }
	                    else if (this.PlayerPowerUp.nIncMaxLvSpPSkillPower <= 0)
	                    {
	                        if(nIncreaseMaxLvSp > 0)
	                        {
	                            this.Playerfood[i] = null;
	                            bchange = true;
	                        }
	                    }
	                    // Runs only if the earlier rules kept the material.
	                    if (this.Playerfood[i] != null)
	                    {
	                	    // When the target's cap already equals its positive potential maximum,
	                	    // materials that would raise the cap are dropped: the normal effect
	                	    // for targets without Sp power, the Sp effect for targets with it.
	                	    if(this.PlayerPowerUp.nPotentialMaxLevel > 0 && 
	                	       this.PlayerPowerUp.nPotentialMaxLevel == this.PlayerPowerUp.nMaxLevel)
	                	    {
	                	        if((this.PlayerPowerUp.nIncMaxLvSpPSkillPower <= 0 && nCorpsMaxLv > 0) ||
	                	           (this.PlayerPowerUp.nIncMaxLvSpPSkillPower > 0  && nIncreaseMaxLvSp > 0)) 
	                	        {
	                	            this.Playerfood[i] = null;
	                	            bchange = true;
	                	            continue;
	                	        }
	                	    }
	                	    // A material with a positive power restriction is kept only when that
	                	    // value equals the target's nPower.
	                	    if(ConstPassiveSkill.GetTotalEffect(this.Playerfood[i].GetPassiveEffectList(PassiveSkillEffectID.PowerRestriction)) > 0 &&
	                	       ConstPassiveSkill.GetTotalEffect(this.Playerfood[i].GetPassiveEffectList(PassiveSkillEffectID.PowerRestriction)) != this.PlayerPowerUp.nPower)
	                	    {
	                	        this.Playerfood[i] = null;
	                	        bchange = true;
	                	    }
	                    }
                    }
                }
            }
        }
        // For each empty slot, every later slot shifts down by one until the slot is filled or
        // nothing non-null remains after it. Example: [A, null, null, B] becomes [A, null, B,
        // null] and then [A, B, null, null]. nErrorCount stops the loop after more than 20 shifts
        // in total.
        if(bchange == true)
        {
            int nErrorCount = 0;
            for(i = 0; i < this.Playerfood.Length; i++)
            {
                while (this.Playerfood[i] == null)
                {
                    int nPlayer = 0;
                    for(int j = i + 1; j < this.Playerfood.Length; j++)
						{
							if (this.Playerfood[j] != null)
							{
								nPlayer++;
							}
                        this.Playerfood[j-1] = this.Playerfood[j];
                        this.Playerfood[j] = null;
                    }
                    nErrorCount++;
                    if(nErrorCount > 20 || nPlayer == 0)
                    {
                       break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cancel from target selection steps back, which leaves the scene from PowerUp or returns to
    /// Check from CheckPowerUp.
    /// </summary>
    public void OnCancelPowerupPlayer()
    {
        if (this.state == SetupCorpsLevelupMain.State.PowerUp || this.state == SetupCorpsLevelupMain.State.CheckPowerUp)
        {
            this.StateChangeBack();
        }
    }

    /// <summary>
    /// Copies the chosen items into the slots from the front and clears the rest. If items is null,
    /// the slots stay unchanged but the flow still advances. items must not be longer than
    /// Playerfood.
    /// </summary>
    public void OnSelectFoodPlayer(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result)
    {
        if (this.state == SetupCorpsLevelupMain.State.Food || this.state == SetupCorpsLevelupMain.State.CheckFood)
        {
            int i = 0;
            if (result.items != null)
            {
                for (i = 0; i < result.items.Length; i++)
                {
                    this.Playerfood[i] = result.items[i];
                }
                for (; i < this.Playerfood.Length; i++)
                {
                    this.Playerfood[i] = null;
                }
            }
            this.StateChangeStep();
        }
    }

    /// <summary>
    /// Grid version of OnSelectFoodPlayer; result must be non-null and no longer than Playerfood.
    /// </summary>
    public void OnSelectFoodPlayerGrid(PlayerData[] result)
    {
        if (this.state == SetupCorpsLevelupMain.State.Food || this.state == SetupCorpsLevelupMain.State.CheckFood)
        {
            int i = 0;
            for (i = 0; i < result.Length; i++)
            {
                this.Playerfood[i] = result[i];
            }
            for (; i < this.Playerfood.Length; i++)
            {
                this.Playerfood[i] = null;
            }
            this.StateChangeStep();
        }
    }

    /// <summary>
    /// Cancel from material selection returns to target selection, or to Check when entered from
    /// the check page.
    /// </summary>
    public void OnCancelFoodPlayer()
    {
        if (this.state == SetupCorpsLevelupMain.State.Food || this.state == SetupCorpsLevelupMain.State.CheckFood)
        {
            this.StateChangeBack();
        }
    }

    /// <summary>
    /// Each Check sub-state shares the help text of the page it reopens.
    /// </summary>
    public string GetStateHelpMessage()
    {
        switch (this.state)
        {
            case SetupCorpsLevelupMain.State.None:
                return string.Empty;
            case SetupCorpsLevelupMain.State.PowerUp:
            case SetupCorpsLevelupMain.State.CheckPowerUp:
                return "訓練対象武将を選択してください。".Localize();
            case SetupCorpsLevelupMain.State.Food:
            case SetupCorpsLevelupMain.State.CheckFood:
                return "師範となる武将を選択してください。\t師範武将は訓練後、部隊を離れ戦国時代に帰還します。\t".Localize();
            case SetupCorpsLevelupMain.State.Check:
                return "訓練を行います。\t師範武将は訓練後、部隊を離れ戦国時代に帰還します。\t".Localize();
            default:
                return string.Empty;
        }
    }

    public override string GetHelpMessage()
    {
        return this.GetStateHelpMessage();
    }

    /// <summary>
    /// Values computed by the check page: nAddExpAll is sent with the training request, and bOver
    /// triggers the extra over-cap confirmation.
    /// </summary>
    public class ResultTraining
    {
        public int nAddExpAll;

        public bool bOver;
    }

    /// <summary>
    /// Values match the page indices 0..2 used by ChangePage.
    /// </summary>
    public enum Pages
    {
        PowerUp,
        Food,
        Check
    }

    /// <summary>
    /// PowerUp, Food and Check are the forward steps; CheckPowerUp and CheckFood mark a page
    /// reopened from the check page.
    /// </summary>
    public enum State
    {
        None,
        PowerUp,
        Food,
        Check,
        CheckPowerUp,
        CheckFood
    }
}
