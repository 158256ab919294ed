/*
 * Drives a five-page enlighten-training wizard: choose the player to train, choose up to five
 * material players, choose passives to inherit, choose passives to overwrite, then confirm. The
 * page objects are laid side by side under one parent. ChangePage sets a target x, and OnUpdate
 * slides the parent there while isMoving blocks input. Selection callbacks arrive by method name
 * from the list components. Each step calls Refresh for the next page, to push the current
 * selections into it, before ChangePage shows that page. From the confirm page, a player avatar or
 * a status button can jump back to edit one step. nBackLimit and the temp fields remember that
 * jump so Back can restore the old choices and return to confirm. "Decide" opens a Yes/No dialog
 * naming SendRequest, which sends the request, records before and after stats, and changes scene.
 */
using System;
using System.Collections;
using UnityEngine;

public class SetupCorpsEnlightenMain : SceneMainBase
{
    /// <summary>
    /// The values 0 to 4 equal the page indices in arPagesObj. Code casts nCurrentPage and page
    /// arithmetic straight to this enum, so the order must stay in step with the page array. Page 2
    /// is the inherit list and page 3 is the overwrite list.
    /// </summary>
    public enum PAGES
    {
        BasePlayerSelect,
        MaterialPlayerSelect,
        EnlightenPassiveSelect2,
        EnlightenPassiveSelect,
        EnlightenExecution
    }

    /// <summary>
    /// The grid material list is given the same limit as a literal 5 in InitPages.
    /// </summary>
    public const int MAX_MATERIAL = 5;

    private string[] strTitles;
    public GameObject[] arPages;
    public GameObject[] arSecondaryPages;
    /// <summary>
    /// Holds the instantiated pages, taken from arSecondaryPages in grid mode or from arPages
    /// otherwise. Index i is page i.
    /// </summary>
    private GameObject[] arPagesObj;
    protected GameObject objParent;
    private PlayerData basePlayer;
    private PlayerData[] materialPlayer;
    private PlayerSelectSMain basePlayerSelect;
    private PlayerSelectSMain materialPlayerSelect;
    private PlayerSelectSGrid basePlayerSelectG;
    private PlayerSelectSGrid materialPlayerSelectG;
    private SelectEnlightenPassive enlightenPassiveSelect;
    private SelectEnlightenPassive enlightenPassiveSelect2;
    private EnlightenConfirm confirmPage;
    /// <summary>
    /// aEnlightenPassiveIndex holds the page-3 (overwrite) choices and is sent in the request.
    /// aEnlightenPassiveIndex2 holds the page-2 (inherit) choices and is mapped per player in
    /// SendRequest.
    /// </summary>
    private int[] aEnlightenPassiveIndex;
    private int[] aEnlightenPassiveIndex2;
    /// <summary>
    /// Snapshot taken when the user jumps back from the confirm page. Back on the page named by
    /// nBackLimit restores it; otherwise it is simply dropped.
    /// </summary>
    private PlayerData tempBasePlayer;
    private PlayerData[] tempMaterialPlayer;
    private int[] aTempPassiveSelect;
    /// <summary>
    /// fMoveTo is the parent's target local x. fSpeed is the slide speed in units per second, set
    /// by ChangePage.
    /// </summary>
    private float fMoveTo;
    private float fSpeed;
    private int nCurrentPage;
    private bool isMoving;
    /// <summary>
    /// -1 means no jump from the confirm page is pending. Otherwise it holds the page index on
    /// which Back returns straight to page 4 instead of stepping back.
    /// </summary>
    private int nBackLimit = -1;
    private bool bUseGridList;
    private bool isHighEnlighten;

    protected override void OnStart()
    {
        base.OnStart();
        this.isHighEnlighten = GameWorkData.Instance.bEnteredHighEnlightenEntrance;
        this.bUseGridList = ClientSettingData.Instance.isOptimizedList;
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
        this.objParent = UnityEngine.Object.Instantiate<GameObject>(new GameObject("Parent"));
        // Parenting under this object means every page moves with the one parent transform.
        this.objParent.transform.parent = base.transform;
        this.InitPages();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        this.Hook_HelpMessage();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // A single page never slides.
        if (this.arPagesObj.Length > 1)
        {
            this.objParent.transform.localPosition = Vector3.MoveTowards(this.objParent.transform.localPosition, new Vector3(this.fMoveTo, this.objParent.transform.localPosition.y, this.objParent.transform.localPosition.z), this.fSpeed * Time.deltaTime);
        }
        // The exact float compare is reliable because Vector3.MoveTowards returns the target
        // itself once it is within one step.
        if (this.objParent.transform.localPosition.x == this.fMoveTo)
        {
            this.isMoving = false;
        }
        // Rebuilt every frame, so the first title follows isHighEnlighten. The array is indexed by
        // nCurrentPage, so it must keep five entries in page order.
        this.strTitles = new string[]
        {
            (!this.isHighEnlighten) ? "開眼修行武将選択".Localize() : "大開眼修行武将選択".Localize(),
            "師範武将選択".Localize(),
            "継承開眼特性選択".Localize(),
            "上書き開眼特性選択".Localize(),
            "確認".Localize()
        };
        this.objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(this.strTitles[this.nCurrentPage]);
    }

    protected void InitPages()
    {
        if (this.bUseGridList)
        {
            // The client's optimized-list setting picks the grid prefabs over the scrolling-list
            // prefabs.
            this.arPagesObj = this.arSecondaryPages;
        }
        else
        {
            this.arPagesObj = this.arPages;
        }
        float fPosX = 0f;
        // Each page is one screen width wide in world units. For example, wxScreen 1280 gives
        // 12.8, so the pages sit at x 0, 12.8, 25.6, 38.4 and 51.2.
        float fPageWidth = CameraMain.Instance.wxScreen * 0.01f;
        for (int i = 0; i < this.arPagesObj.Length; i++)
        {
            // Element 4 (the confirm page) is used as it stands. Every other element is replaced
            // by its clone.
            if (i != 4)
            {
                this.arPagesObj[i] = UnityEngine.Object.Instantiate<GameObject>(this.arPagesObj[i]);
            }
        }
        for (int i = 0; i < this.arPagesObj.Length; i++)
        {
            this.arPagesObj[i].transform.parent = this.objParent.transform;
            this.arPagesObj[i].transform.localPosition = new Vector3(fPosX, 0f, 0f);
            fPosX += fPageWidth;
        }
        if (this.bUseGridList)
        {
            // In grid mode the callbacks go by method name to this object. The base list
            // auto-decides after one pick and calls OnSelectBaseGrid. The material list allows
            // five picks and waits for an explicit decide before calling OnSelectMaterialGrid.
            this.basePlayerSelectG = this.arPagesObj[0].GetComponent<PlayerSelectSGrid>();
            this.basePlayerSelectG.mode = PlayerSelectSGrid.Mode.EnlightenBasePlayer;
            this.basePlayerSelectG.nMaxSelection = 1;
            this.basePlayerSelectG.objReceiver = base.gameObject;
            this.basePlayerSelectG.bAutoDecideOnMaxSelect = true;
            this.basePlayerSelectG.szOnDecide = "OnSelectBaseGrid";
            this.basePlayerSelectG.szOnSelect = string.Empty;
            this.basePlayerSelectG.RefreshList();
            this.materialPlayerSelectG = this.arPagesObj[1].GetComponent<PlayerSelectSGrid>();
            this.materialPlayerSelectG.mode = PlayerSelectSGrid.Mode.EnlightenMaterialPlayer;
            this.materialPlayerSelectG.nMaxSelection = 5;
            this.materialPlayerSelectG.objReceiver = base.gameObject;
            this.materialPlayerSelectG.bAutoDecideOnMaxSelect = false;
            this.materialPlayerSelectG.szOnDecide = "OnSelectMaterialGrid";
            this.materialPlayerSelectG.szOnSelect = string.Empty;
            this.materialPlayerSelectG.RefreshList();
        }
        else
        {
            this.basePlayerSelect = this.arPagesObj[0].GetComponent<PlayerSelectSMain>();
            this.basePlayerSelect.methodSelected = "OnSelectBase";
            this.basePlayerSelect.objectReciever = base.gameObject;
            // In list mode both lists receive the current base and materials, which are still null
            // at scene start. Results come back through OnSelectBase and OnSelectMaterial.
            this.basePlayerSelect.SetMode_EnlightenBasePlayer(this.basePlayer, this.materialPlayer);
            this.materialPlayerSelect = this.arPagesObj[1].GetComponent<PlayerSelectSMain>();
            this.materialPlayerSelect.methodSelected = "OnSelectMaterial";
            this.materialPlayerSelect.objectReciever = base.gameObject;
            this.materialPlayerSelect.SetMode_EnlightenMaterialPlayer(this.basePlayer, this.materialPlayer);
        }
        // Page 3 is the overwrite list and reports to OnSelectEnlightenPassive. Page 2 uses the
        // material layout and reports to OnSelectEnlightenPassive2.
        this.arPagesObj[3].GetComponent<SelectEnlightenPassive>().methodSelected = "OnSelectEnlightenPassive";
        this.arPagesObj[3].GetComponent<SelectEnlightenPassive>().objectReciever = base.gameObject;
        this.enlightenPassiveSelect = this.arPagesObj[3].GetComponent<SelectEnlightenPassive>();
        this.enlightenPassiveSelect.isMaterialLayout = false;
        this.arPagesObj[2].GetComponent<SelectEnlightenPassive>().methodSelected = "OnSelectEnlightenPassive2";
        this.arPagesObj[2].GetComponent<SelectEnlightenPassive>().objectReciever = base.gameObject;
        this.enlightenPassiveSelect2 = this.arPagesObj[2].GetComponent<SelectEnlightenPassive>();
        this.enlightenPassiveSelect2.isMaterialLayout = true;
        this.confirmPage = this.arPagesObj[4].GetComponent<EnlightenConfirm>();
        this.confirmPage.objReceiver = base.gameObject;
    }

    /// <summary>
    /// Loads the current selection state into the page about to be shown. It must run before
    /// ChangePage so the page is filled when it slides in. With no argument it prepares the confirm
    /// page.
    /// </summary>
    protected void Refresh(SetupCorpsEnlightenMain.PAGES nextPage = SetupCorpsEnlightenMain.PAGES.EnlightenExecution)
    {
        switch (nextPage)
        {
            case SetupCorpsEnlightenMain.PAGES.BasePlayerSelect:
                // The base page passes true here and the material page passes false.
                GameWorkData.Instance.TogglePlayerLevelUpData(true);
                if (this.bUseGridList)
                {
                    this.basePlayerSelectG.playerMaterials = this.materialPlayer;
                    // The base grid always starts with nothing selected. The current materials are
                    // given so the list can take them into account.
                    this.basePlayerSelectG.pSelectedList = new PlayerData[0];
                    this.basePlayerSelectG.RefreshList();
                }
                else
                {
                    this.basePlayerSelect.SetMode_EnlightenBasePlayer(this.basePlayer, this.materialPlayer);
                    this.basePlayerSelect.UpdateListItemEnableStatusAll();
                }
                break;
            case SetupCorpsEnlightenMain.PAGES.MaterialPlayerSelect:
                GameWorkData.Instance.TogglePlayerLevelUpData(false);
                if (this.bUseGridList)
                {
                    this.materialPlayerSelectG.playerTarget = this.basePlayer;
                    this.materialPlayerSelectG.pSelectedList = this.materialPlayer;
                    this.materialPlayerSelectG.RefreshList();
                    // Besides the list, the grid's decide state and enlighten parameters are
                    // refreshed for the current base and materials.
                    this.materialPlayerSelectG.RefreshDecide();
                    this.materialPlayerSelectG.RefreshEnlightenParam();
                }
                else
                {
                    this.materialPlayerSelect.SetMode_EnlightenMaterialPlayer(this.basePlayer, this.materialPlayer);
                    this.materialPlayerSelect.UpdateListItemEnableStatusAll();
                }
                break;
            case SetupCorpsEnlightenMain.PAGES.EnlightenPassiveSelect:
                // Both passive pages are fed the inherit choices in aEnlightenPassiveIndex2,
                // together with the base and materials.
                this.enlightenPassiveSelect.SetData(this.basePlayer, this.materialPlayer, this.aEnlightenPassiveIndex2);
                break;
            case SetupCorpsEnlightenMain.PAGES.EnlightenPassiveSelect2:
                this.enlightenPassiveSelect2.SetData(this.basePlayer, this.materialPlayer, this.aEnlightenPassiveIndex2);
                break;
            case SetupCorpsEnlightenMain.PAGES.EnlightenExecution:
                // Reaching the confirm page ends any pending jump.
                this.nBackLimit = -1;
                this.confirmPage.SetPlayers(this.basePlayer, this.materialPlayer, this.aEnlightenPassiveIndex, this.aEnlightenPassiveIndex2);
                break;
        }
    }

    /// <summary>
    /// Target x is minus one page width times the page. Speed is the distance divided by 0.2, so
    /// every slide takes about 0.2 s, with a floor of 10 units/s. For example, with width 12.8,
    /// going from page 0 to page 3 gives target -38.4 and speed 192.
    /// </summary>
    protected void ChangePage(int nPage)
    {
        this.nCurrentPage = nPage;
        this.fMoveTo = -(CameraMain.Instance.wxScreen * 0.01f) * (float)this.nCurrentPage;
        this.fSpeed = Mathf.Abs(this.fMoveTo - this.objParent.transform.localPosition.x) / 0.2f;
        if (this.fSpeed < 10f)
        {
            this.fSpeed = 10f;
        }
        this.isMoving = true;
        this.objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(this.strTitles[this.nCurrentPage]);
    }

    /// <summary>
    /// Buttons pressed while the pages slide are ignored.
    /// </summary>
    public void OnPushButton(string name)
    {
        if (this.isMoving)
        {
            return;
        }
        if (name == "Back")
        {
            // Back on the page reached by a jump returns to confirm. Limit 0 restores base,
            // materials and overwrite choices. Limit 1 restores materials and overwrite choices.
            // Limits 2 and 3 restore nothing and just go back. The snapshot is cleared in every
            // case.
            if (this.nBackLimit == this.nCurrentPage)
            {
                if (this.nBackLimit == 0)
                {
                    this.basePlayer = this.tempBasePlayer;
                    this.materialPlayer = this.tempMaterialPlayer;
                    this.aEnlightenPassiveIndex = this.aTempPassiveSelect;
                }
                if (this.nBackLimit == 1)
                {
                    this.materialPlayer = this.tempMaterialPlayer;
                    this.aEnlightenPassiveIndex = this.aTempPassiveSelect;
                }
                this.tempBasePlayer = null;
                this.tempMaterialPlayer = null;
                this.aTempPassiveSelect = null;
                this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenExecution);
                this.ChangePage(4);
                this.nBackLimit = -1;
                return;
            }
            if (this.nCurrentPage == 0)
            {
                // Back on the first page leaves the wizard.
                GameController.Instance.SceneReply_SetupCorpsEnlighten_Cancel();
            }
            else
            {
                if (this.nCurrentPage == 1)
                {
                    // Leaving the material page discards the material selection.
                    this.materialPlayer = null;
                }
                // From confirm, Back goes to page 1 when passives cannot change. It goes to page 3
                // when an inherit choice other than "no select" exists and this is not the first
                // enlighten. Otherwise it goes to page 2.
                if (this.nCurrentPage == 4)
                {
                    if (!EnlightenFunc.IsAbleChangePassiveEnlightenList(this.basePlayer, this.materialPlayer))
                    {
                        this.Refresh((SetupCorpsEnlightenMain.PAGES)(this.nCurrentPage - 3));
                        this.ChangePage(this.nCurrentPage - 3);
                        return;
                    }
                    if (this.aEnlightenPassiveIndex2 != null && this.aEnlightenPassiveIndex2[0] != EnlightenFunc.ENLIGHTEN_PASSIVE_NO_SELECT_INDEX && !EnlightenFunc.IsFirstEnlighten(this.basePlayer))
                    {
                        this.Refresh((SetupCorpsEnlightenMain.PAGES)(this.nCurrentPage - 1));
                        this.ChangePage(this.nCurrentPage - 1);
                        return;
                    }
                    this.Refresh((SetupCorpsEnlightenMain.PAGES)(this.nCurrentPage - 2));
                    this.ChangePage(this.nCurrentPage - 2);
                    return;
                }
                // Pages 1 to 3 step back by exactly one.
                this.Refresh((SetupCorpsEnlightenMain.PAGES)(this.nCurrentPage - 1));
                this.ChangePage(this.nCurrentPage - 1);
                return;
            }
        }
        if (name == "BasePlayerAvatar")
        {
            // The base avatar on the confirm page reopens base selection. Base, materials and
            // overwrite choices are snapshotted, then base and overwrite choices are cleared.
            // Clone copies only the arrays; the PlayerData objects stay shared.
            this.tempBasePlayer = this.basePlayer;
            this.tempMaterialPlayer = (PlayerData[])this.materialPlayer.Clone();
            this.aTempPassiveSelect = (int[])this.aEnlightenPassiveIndex.Clone();
            this.basePlayer = null;
            this.aEnlightenPassiveIndex = null;
            this.nBackLimit = 0;
            this.Refresh(SetupCorpsEnlightenMain.PAGES.BasePlayerSelect);
            this.ChangePage(0);
            return;
        }
        // Any button whose name starts with this prefix reopens material selection, whichever slot
        // was tapped.
        if (name.StartsWith("MaterialPlayerAvatar_"))
        {
            this.tempMaterialPlayer = (PlayerData[])this.materialPlayer.Clone();
            this.aTempPassiveSelect = (int[])this.aEnlightenPassiveIndex.Clone();
            this.materialPlayer = null;
            this.nBackLimit = 1;
            this.Refresh(SetupCorpsEnlightenMain.PAGES.MaterialPlayerSelect);
            this.ChangePage(1);
            return;
        }
        // If passives cannot change with these players, the materials are reopened instead (limit
        // 1). With no real inherit choice it opens page 2; otherwise it opens the overwrite page
        // 3.
        if (name == "BeforeStatusButton")
        {
            if (!EnlightenFunc.IsAbleChangePassiveEnlightenList(this.basePlayer, this.materialPlayer))
            {
                this.tempMaterialPlayer = (PlayerData[])this.materialPlayer.Clone();
                this.aTempPassiveSelect = (int[])this.aEnlightenPassiveIndex.Clone();
                this.nBackLimit = 1;
                this.Refresh(SetupCorpsEnlightenMain.PAGES.MaterialPlayerSelect);
                this.ChangePage(1);
                return;
            }
            if (this.aEnlightenPassiveIndex2 == null || this.aEnlightenPassiveIndex2[0] == EnlightenFunc.ENLIGHTEN_PASSIVE_NO_SELECT_INDEX)
            {
                this.nBackLimit = 2;
                this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenPassiveSelect2);
                this.ChangePage(2);
                return;
            }
            this.nBackLimit = 3;
            this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenPassiveSelect);
            this.ChangePage(3);
            return;
        }
        else
        {
            // Same as above, except that when passives can change it always opens the inherit page
            // 2.
            if (name == "AfterStatusButton")
            {
                if (!EnlightenFunc.IsAbleChangePassiveEnlightenList(this.basePlayer, this.materialPlayer))
                {
                    this.tempMaterialPlayer = (PlayerData[])this.materialPlayer.Clone();
                    this.aTempPassiveSelect = (int[])this.aEnlightenPassiveIndex.Clone();
                    this.nBackLimit = 1;
                    this.Refresh(SetupCorpsEnlightenMain.PAGES.MaterialPlayerSelect);
                    this.ChangePage(1);
                    return;
                }
                this.nBackLimit = 2;
                this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenPassiveSelect2);
                this.ChangePage(2);
                return;
            }
            else
            {
                // Unknown button names do nothing.
                if (!(name == "Decide"))
                {
                    return;
                }
                string text = "選択した師範武将を失い、\n開眼修行を行います。\nコストが上昇するため、\n編成にて問題が生じる可能性があります。\n\n本当によろしいですか？".Localize();
                // When nEnlighten is already at or above the maximum for the base, the longer
                // message variant is used. The dialog is given this object and the method name
                // SendRequest.
                if (this.basePlayer.nEnlighten >= EnlightenFunc.GetMaxEnlighten(this.basePlayer))
                {
                    text = "選択した師範武将を失い、\n開眼修行を行います。\nコストが上昇するため、\n編成にて問題が生じる可能性があります。\n\n開眼率が上限に達しており、修行をしても上昇しません。\n\n本当によろしいですか？".Localize();
                }
                KTUIRoot.YesNo(text, base.gameObject, "SendRequest", null, SE_ID.Default, KTUIYesNo.ButtonID.Yes);
                return;
            }
        }
    }

    /// <summary>
    /// A list callback: it stores the picked base and then follows the shared path.
    /// </summary>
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
        if (this.basePlayer != result[0])
        {
            this.basePlayer = result[0];
        }
        this.OnSelectBaseProceed();
    }

    /// <summary>
    /// Checks the existing materials against the newly chosen base. The whole material selection is
    /// dropped if the base was the only material, or if any other material has a different nRare,
    /// has a different id while the base nRare is 2 or less, or can change neither the enlighten
    /// value nor a passive. If the base is one of several materials, only it is removed. For
    /// example, with materials [A,B,C] and new base B, the materials become [A,C] if A and C pass
    /// the checks.
    /// </summary>
    public void OnSelectBaseProceed()
    {
        int nBaseIndex = -1;
        if (this.materialPlayer != null)
        {
            for (int i = 0; i < this.materialPlayer.Length; i++)
            {
                if (this.materialPlayer[i] != null)
                {
                    if (this.basePlayer == this.materialPlayer[i])
                    {
                        if (this.materialPlayer.Length == 1)
                        {
                            this.materialPlayer = null;
                            break;
                        }
                        nBaseIndex = i;
                    }
                    else
                    {
                        if (this.materialPlayer[i].nRare != this.basePlayer.nRare)
                        {
                            this.materialPlayer = null;
                            break;
                        }
                        if (this.basePlayer.nRare <= 2 && this.basePlayer.id != this.materialPlayer[i].id)
                        {
                            this.materialPlayer = null;
                            break;
                        }
                        if (!EnlightenFunc.IsAbleChangeEnlightenValue(this.basePlayer, this.materialPlayer[i]) && !EnlightenFunc.IsAbleChangePassiveEnlighten(this.basePlayer, this.materialPlayer[i]))
                        {
                            this.materialPlayer = null;
                            break;
                        }
                    }
                }
            }
        }
        // Copies every material except the one at nBaseIndex, into an array one shorter.
        if (this.materialPlayer != null && nBaseIndex >= 0)
        {
            int nIndex = 0;
            PlayerData[] arMaterial = new PlayerData[this.materialPlayer.Length - 1];
            for (int j = 0; j < this.materialPlayer.Length; j++)
            {
                if (nBaseIndex != j)
                {
                    arMaterial[nIndex] = this.materialPlayer[j];
                    nIndex++;
                }
            }
            this.materialPlayer = arMaterial;
        }
        if (this.materialPlayer != null)
        {
            // Materials kept and no passive can change: both passive lists become empty and the
            // wizard skips straight to confirm.
            if (!EnlightenFunc.IsAbleChangePassiveEnlightenList(this.basePlayer, this.materialPlayer))
            {
                this.aEnlightenPassiveIndex2 = new int[0];
                this.aEnlightenPassiveIndex = new int[0];
                this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenExecution);
                this.ChangePage(4);
                return;
            }
            // In every other case, including when the materials were dropped, the material page is
            // shown next.
            this.Refresh(SetupCorpsEnlightenMain.PAGES.MaterialPlayerSelect);
            this.ChangePage(1);
            return;
        }
        else
        {
            this.Refresh(SetupCorpsEnlightenMain.PAGES.MaterialPlayerSelect);
            this.ChangePage(1);
            return;
        }
    }

    public void OnSelectMaterial(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result)
    {
        if (this.isMoving)
        {
            return;
        }
        // The picked list replaces the previous materials entirely.
        this.materialPlayer = result.items;
        this.OnSelectMaterialProceed();
    }

    public void OnSelectMaterialGrid(PlayerData[] result)
    {
        if (this.isMoving)
        {
            return;
        }
        this.materialPlayer = result;
        this.OnSelectMaterialProceed();
    }

    public void OnSelectMaterialProceed()
    {
        // Both passive pages are refreshed first, even when they are then skipped. When passives
        // cannot change, both choice lists become empty and the wizard jumps to confirm; otherwise
        // it shows the inherit page.
        if (!EnlightenFunc.IsAbleChangePassiveEnlightenList(this.basePlayer, this.materialPlayer))
        {
            this.aEnlightenPassiveIndex2 = new int[0];
            this.aEnlightenPassiveIndex = new int[0];
            this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenPassiveSelect);
            this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenPassiveSelect2);
            this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenExecution);
            this.ChangePage(4);
            return;
        }
        this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenPassiveSelect);
        this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenPassiveSelect2);
        this.ChangePage(2);
    }

    public void OnSelectEnlightenPassive(SelectDlgBase<SelectEnlightenPassiveButton, SelectEnlightenPassiveButton.ListData>.Result result)
    {
        if (this.isMoving)
        {
            return;
        }
        // A null or empty result leaves the choices and the page unchanged.
        if (result != null && result.items.Length > 0)
        {
            this.aEnlightenPassiveIndex = new int[result.items.Length];
            int nIndex = 0;
            foreach (SelectEnlightenPassiveButton.ListData listData in result.items)
            {
                this.aEnlightenPassiveIndex[nIndex] = listData.index;
                nIndex++;
            }
            this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenExecution);
            this.ChangePage(4);
        }
    }

    public void OnSelectEnlightenPassive2(SelectDlgBase<SelectEnlightenPassiveButton, SelectEnlightenPassiveButton.ListData>.Result result)
    {
        // Copies the inherit indices and notes whether any of them is the "no select" index.
        if (result != null && result.items.Length > 0)
        {
            this.aEnlightenPassiveIndex2 = new int[result.items.Length];
            int nIndex = 0;
            bool bNoSelect = false;
            foreach (SelectEnlightenPassiveButton.ListData listData in result.items)
            {
                if (listData.index == EnlightenFunc.ENLIGHTEN_PASSIVE_NO_SELECT_INDEX)
                {
                    bNoSelect = true;
                }
                this.aEnlightenPassiveIndex2[nIndex] = listData.index;
                nIndex++;
            }
            // For a first enlighten, the overwrite choice is fixed to the single index 1 and page
            // 3 is skipped.
            if (EnlightenFunc.IsFirstEnlighten(this.basePlayer))
            {
                this.aEnlightenPassiveIndex = new int[]
                {
                    1
                };
                this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenExecution);
                this.ChangePage(4);
                return;
            }
            // A lone "no select" means nothing is inherited, so nothing needs overwriting: the
            // overwrite list is empty and the wizard goes to confirm.
            if (bNoSelect && this.aEnlightenPassiveIndex2.Length == 1)
            {
                this.aEnlightenPassiveIndex = new int[0];
                this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenExecution);
                this.ChangePage(4);
                return;
            }
            // If the earlier overwrite choices already match the inherit count, they are kept and
            // page 3 is skipped. Otherwise page 3 is shown.
            if (this.aEnlightenPassiveIndex != null && this.aEnlightenPassiveIndex.Length == this.aEnlightenPassiveIndex2.Length)
            {
                this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenExecution);
                this.ChangePage(4);
                return;
            }
            this.Refresh(SetupCorpsEnlightenMain.PAGES.EnlightenPassiveSelect);
            this.ChangePage(3);
        }
    }

    /// <summary>
    /// Builds one send slot per player: slot 0 is the base and slot j is material j-1. Each slot
    /// starts at -1. For each inherit choice other than "no select", the matching entry comes from
    /// GetNewPassiveSkillsList. If that entry's player uniqueID is the slot's player, the slot gets
    /// nPassiveIndex minus 3 when it is positive, else nPassiveIndex unchanged. The first match
    /// wins. For example, with two materials and one choice whose entry belongs to material 2 with
    /// nPassiveIndex 5, the result is [-1, -1, 2].
    /// </summary>
    public IEnumerator SendRequest()
    {
        System.Collections.Generic.Dictionary<int, EnlightenMaterialData> skill_list_material = EnlightenFunc.GetNewPassiveSkillsList(this.basePlayer, this.materialPlayer);
        int[] aSendIndexList = new int[this.materialPlayer.Length + 1];
        for (int j = 0; j < aSendIndexList.Length; j++)
        {
            aSendIndexList[j] = -1;
            if (this.aEnlightenPassiveIndex2 != null)
            {
                PlayerData pd;
                if (j == 0)
                {
                    pd = this.basePlayer;
                }
                else
                {
                    pd = this.materialPlayer[j - 1];
                }
                int[] aInheritIndex = this.aEnlightenPassiveIndex2;
                for (int i = 0; i < aInheritIndex.Length; i++)
                {
                    int nInheritIndex = aInheritIndex[i];
                    if (nInheritIndex == EnlightenFunc.ENLIGHTEN_PASSIVE_NO_SELECT_INDEX)
                    {
                        continue;
                    }
                    // The dictionary indexer requires every chosen inherit index to be a key of
                    // the list built above.
                    EnlightenMaterialData emd = skill_list_material[nInheritIndex];
                    if (emd.playerData.uniqueID == pd.uniqueID)
                    {
                        if (emd.nPassiveIndex > 0)
                        {
                            aSendIndexList[j] = emd.nPassiveIndex - 3;
                        }
                        else
                        {
                            aSendIndexList[j] = emd.nPassiveIndex;
                        }
                        break;
                    }
                }
            }
        }
        // The request carries base, materials, overwrite choices and the per-player inherit slots.
        // The coroutine waits until the network process ends.
        AsyncProcess proc = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Enlighten, NetworkReceiveData_Enlighten>(new NetworkSendData_Enlighten(this.basePlayer, this.materialPlayer, this.aEnlightenPassiveIndex, aSendIndexList)));
        yield return proc.WaitEnd();
        if (proc.isSuccess)
        {
            GameWorkData.TrainingWorkData trianingData = new GameWorkData.TrainingWorkData();
            // The before stats are taken from basePlayer before GameData.RecieveData applies the
            // server data. That order keeps the comparison meaningful.
            BattlePlayerData bpdBefore = new BattlePlayerData(this.basePlayer, default(PlayerPosID), false, false, BattleActorData.ActorType.Normal);
            trianingData.type = GameWorkData.TrainingWorkData.Type.Enlighten;
            trianingData.playerTraining = this.basePlayer;
            trianingData.lastPlayerTrained = this.basePlayer;
            trianingData.useLastPlayerTrained = true;
            trianingData.nBeforeMaxHP = bpdBefore.GetMaxHP();
            trianingData.nBeforeAttack = bpdBefore.GetAttack(false);
            trianingData.nBeforeSpeed = bpdBefore.GetBattleSpeed(null);
            trianingData.nBeforeCost = bpdBefore.playerData.nCost;
            AsyncProcess_ResultData_Network<NetworkReceiveData_Enlighten> result = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Enlighten>;
            // The result counts as HighEnlighten or normal Enlighten according to the new
            // enlighten value returned.
            bool highEnlightenEntered = EnlightenFunc.IsPlayerHighEnlightened_ValueVer(result.recieveData.ne);
            trianingData.result = ((!highEnlightenEntered) ? GameWorkData.TrainingWorkData.Result.Enlighten : GameWorkData.TrainingWorkData.Result.HighEnlighten);
            GameData.Instance.RecieveData(result.recieveData.gd);
            trianingData.nEnlightenBefore = result.recieveData.oe;
            trianingData.nEnlightenAfter = result.recieveData.ne;
            trianingData.nPassiveBefore = result.recieveData.op;
            trianingData.nPassiveAfter = result.recieveData.np;
            trianingData.nPassiveBefore2 = result.recieveData.op2;
            trianingData.nPassiveAfter2 = result.recieveData.np2;
            // The after stats come from the player looked up again by uniqueID in the updated game
            // data.
            PlayerData afterPd = GameData.Instance.playerData.GetPlayerFromUniqueID(this.basePlayer.uniqueID);
            BattlePlayerData bpdAfter = new BattlePlayerData(afterPd, default(PlayerPosID), false, false, BattleActorData.ActorType.Normal);
            trianingData.nAfterMaxHP = bpdAfter.GetMaxHP();
            trianingData.nAfterAttack = bpdAfter.GetAttack(false);
            trianingData.nAfterSpeed = bpdAfter.GetBattleSpeed(null);
            trianingData.nAfterCost = bpdAfter.playerData.nCost;
            GameWorkData.Instance.trainingWorkData = trianingData;
            // The training data is stored before the scene change so the animation scene can read
            // it.
            GameController.Instance.ChangeScene(GameController.GameScene.ClassChangeAnimation, false);
        }
        else
        {
            // Any failure sends the game to the title with the process error code.
            GameController.Instance.SceneReply_Error_GotoTitle(proc.m_nErrorCode, true);
        }
    }

    /// <summary>
    /// Leaves the scene the same way as Back on the first page.
    /// </summary>
    public void EnlightenResult()
    {
        GameController.Instance.SceneReply_SetupCorpsEnlighten_Cancel();
    }

    /// <summary>
    /// Pages 0 to 4 each have one message; any other value gives an empty string.
    /// </summary>
    public string GetStateHelpMessage()
    {
        switch (this.nCurrentPage)
        {
            case 0:
                return "修行する武将を選択してください。".Localize();
            case 1:
                return "師範武将を選択してください。".Localize();
            case 2:
                return "継承させる開眼特性を選択してください。".Localize();
            case 3:
                return "変更したい開眼特性を選択してください。".Localize();
            case 4:
                return "開眼修行を行います。".Localize();
        }
        return string.Empty;
    }

    public override string GetHelpMessage()
    {
        return this.GetStateHelpMessage();
    }

    /// <summary>
    /// Reloads the current page's data after the status view closes. It relies on page index and
    /// enum value being equal.
    /// </summary>
    public void OnPlayerStatusExit()
    {
        this.Refresh((SetupCorpsEnlightenMain.PAGES)this.nCurrentPage);
    }
}
