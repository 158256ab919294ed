/*
 * Drives the equipment strengthening scene as three side-by-side pages (selection, confirmation
 * and result animation) that slide horizontally inside objParent. Picking an item in the selection
 * list calls OnSelectTarget, which fills the target display and slides to the confirm page.
 * Confirming sends a strengthening request; on success it hides the menus, plays the result
 * animation and applies the returned game data. When the animation ends, OnAnimationEnd restores
 * the menus, reloads the target from game data and returns to the confirm page, or to selection
 * once the item is at its maximum level.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 装備の強化
/// </summary>
public class ShopStrengtheningMain : SceneMainBase
{
    /// <summary>
    /// The order matches the page indices 0, 1 and 2 used by MovePage, strTitles and
    /// GetHelpMessage.
    /// </summary>
    public enum E_PAGES
    {
        SELECTION,
        CONFIRM,
        ANIMATION,
    }
    //インスペクタ設定

    // ページタイトル
    public string[] strTitles;
    // ターゲット
    public ShopTargetItem objTarget;
    // 素材選択
    public WeaponSelectMain objSelection;
    // アニメーションページ
    public GameObject effectPage;
    // ページスクロール用
    public GameObject objParent;

    // 内部データ
    protected int nCurrentPage;
    /// <summary>
    /// These hold the target x position of objParent and the speed, in units per second, at which
    /// OnUpdate moves it there.
    /// </summary>
    protected float fMoveTo;
    protected float fSpeed;

    //フィールド
    private EquipItemData.SengokuEquip itemTarget;

    public KTUIButton objButtonConfirm;
    public GameObject objConfirmPage; //強化確認ページ

    protected override void OnAwake()
    {
        base.OnAwake();

        Hook_HelpMessage();

        // タイトルを作成
        strTitles = new string[]
        {
            "強化装備選択".Localize(),
            "装備強化確認".Localize(),
            "装備強化".Localize(),
        };

        // 素材選択をセット
        objSelection.methodSelected = "OnSelectTarget";
        // The selection list reports its choice by calling OnSelectTarget on this object.
        objSelection.objectReciever = this.gameObject;
        objSelection.SetMode_SelectStrengthenWeapon();
    }

    protected override void OnDestroyCalled()
    {
        base.OnDestroyCalled();
    }

    /// <summary>
    /// 起動時初期化
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);

        if (objParent == null)
            objParent = gameObject.FindFromNameInChild("Parent");  // ページスクロール用ゲームオブジェクト

        if (objButtonConfirm == null)
            objButtonConfirm = gameObject.FindFromNameInChild("Button_Confirm").GetComponent<KTUIButton>();

        objButtonConfirm.process_text = true;

        Vector3 v;
        v = gameObject.FindFromNameInChildWithCache("ConfirmPage", ref objConfirmPage).transform.localPosition;
        // Each page sits one screen width, scaled by 0.01, to the right of the previous one: the
        // confirm page at one width and the effect page at two, matching the offsets MovePage
        // scrolls to.
        gameObject.FindFromNameInChildWithCache("ConfirmPage", ref objConfirmPage).transform.localPosition = new Vector3(CameraMain.Instance.wxScreen * 0.01f, v.y, v.z);
        effectPage.transform.localPosition = new Vector3(CameraMain.Instance.wxScreen * 0.01f * 2, v.y, v.z);

        // アニメーションのゲームオブジェクトに親を設定する
        effectPage.GetComponent<ShopStrentheningResultAnimation>().objParent = gameObject;

        // The result page stays inactive until a strengthening request succeeds.
        effectPage.SetActive(false);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // ページ移動用
        objParent.transform.localPosition = Vector3.MoveTowards(objParent.transform.localPosition, new Vector3(fMoveTo, objParent.transform.localPosition.y, objParent.transform.localPosition.z), fSpeed * Time.deltaTime);
    }

    /// <summary>
    /// 指定のページに移動する
    /// </summary>
    /// <param name="nPage"></param>
    public void MovePage(int nPage)
    {
        nCurrentPage = nPage;

        fMoveTo = -(CameraMain.Instance.wxScreen * 0.01f) * nCurrentPage;
        // The speed is chosen so the slide takes 0.2 seconds, with a floor of 10 units per second;
        // for example, with wxScreen 1000 and objParent at x 0, moving to page 1 gives fMoveTo -10
        // and a speed of 10 / 0.2 = 50.
        fSpeed = Mathf.Abs(fMoveTo - objParent.transform.localPosition.x) / 0.2f;

        if (fSpeed < 10)
            fSpeed = 10;

        // 上部タイトルのテキストを変更する
        objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(strTitles[nCurrentPage]);
    }

    /// <summary>
    /// 表示の再構築を行う
    /// </summary>
    public void Refresh()
    {
        // Looks the target up again by uniqueID so it reflects the game data received after
        // strengthening, and with no target it stays null.
        itemTarget = itemTarget == null ? null : GameData.Instance.equipItemData.GetItemFromUniqueID(itemTarget.uniqueID) as EquipItemData.SengokuEquip;

        objTarget.itemData = itemTarget;
        objTarget.nLevel = 1;
        objTarget.Refresh();

        objSelection.UpdateList();
        objSelection.OnPushButton(string.Empty);
    }

    //強化確認ボタンのON/OFF
    public void CheckButton()
    {
        if (objTarget.isOK)
        {
            objButtonConfirm.enable = true;
        }
        else
        {
            objButtonConfirm.enable = false;
        }
    }

    /// <summary>
    /// SceneMenuRootの、送信された時点で時間の掛かる操作
    /// レスポンスで直接的なシーン遷移はしないように
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public IEnumerator OnPushButton(string name)
    {
        if (name == "Back")
        {
            // Back steps one page to the left, and only leaves for the shop scene from the
            // selection page.
            if (nCurrentPage > 0)
                MovePage(nCurrentPage - 1);
            else
                GameController.Instance.SceneReply_GoShop();
        }
        else if (name == "Button_Confirm")
        {
            // The request carries the target's uniqueID and the level set on objTarget.
            AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Strengthening, NetworkRecieveData_Strengthening>(new NetworkSendData_Strengthening(itemTarget.uniqueID, objTarget.nLevel)));
            yield return process.WaitEnd();

            if (process.isSuccess)
            {
                // 強化アニメーションを開始する
                objSceneMenuRoot.SetActive(false);
                // The top bar and common menu stay hidden during the animation and are shown again
                // in OnAnimationEnd.
                CommonTopBar.Instance.gameObject.SetActive(false);
                CommonMenu.Instance.gameObject.SetActive(false);
                effectPage.SetActive(true);
                effectPage.GetComponent<ShopStrentheningResultAnimation>().itemTarget = itemTarget;
                effectPage.GetComponent<ShopStrentheningResultAnimation>().nLevel = objTarget.nLevel;
                effectPage.GetComponent<ShopStrentheningResultAnimation>().StartAnimation();

                //一応ここでページ遷移
                MovePage(2);

                AsyncProcess_ResultData_Network<NetworkRecieveData_Strengthening> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_Strengthening>;

                // The response's game data is applied locally, and Refresh later reloads the
                // target from it by uniqueID.
                GameData.Instance.RecieveData(resultData.recieveData.gd);
            }
            else
            {
                // A failed request sends the player back to the title with the error code.
                GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
            }
        }
    }

    /// <summary>
    /// ダイアログで選択が行われた際
    /// </summary>
    /// <param name="result"></param>
    public void OnSelectTarget(SelectDlgBase<WeaponFrame, EquipItemData>.Result result)
    {
        // Selections are ignored unless the selection page is showing.
        if (nCurrentPage != 0)
            return;

        itemTarget = result.item as EquipItemData.SengokuEquip;

        objTarget.itemData = itemTarget;
        objTarget.nLevel = 1;
        objTarget.Refresh();

        MovePage(1);
    }

    /// <summary>
    /// 結果アニメーション終了後に呼び出される
    /// </summary>
    public void OnAnimationEnd()
    {
        objSceneMenuRoot.SetActive(true);
        CommonTopBar.Instance.gameObject.SetActive(true);
        CommonTopBar.Instance.Refresh();
        CommonMenu.Instance.gameObject.SetActive(true);

        SoundManager.Instance.StopTempBGM("reinforce_bgm", true);

        Refresh();

        // 強化完了後にifで確認ページか選択ページに飛ぶ
        if (itemTarget.nLevel == itemTarget.sengokuEquip.nMaxLevel)
            MovePage(0);
        else
            MovePage(1);
    }

    /// <summary>
    /// ヘルプメッセージを取得する
    /// </summary>
    /// <returns></returns>
    public override string GetHelpMessage()
    {
        switch (nCurrentPage)
        {
            case 0:
                return "強化する装備品を選択してください。".Localize();
            case 1:
                // Only the confirm page's message uses itemTarget, which OnSelectTarget sets
                // before moving to that page.
                return string.Format("{0}の強化を行います。".Localize(), itemTarget.name);
            case 2:
                return "".Localize();
        }

        return string.Empty;
    }

    //武器選択から、装備をプロテクトした場合は必ず呼び出される
    public void ChildItemProtectSet()
    {
        objSelection.UpdateListItem(null);
    }

    //プレイヤー画面に行ってから強化1ページ目に戻った時に呼び出される
    public void OnPlayerStatusExit()
    {
        MovePage(0);
        Refresh();
    }
}
