/*
 * Lets the player pick a consumable from tabbed lists and reports the choice back to the object
 * that opened the dialog. Init stores the receiver, the method name and the current selection,
 * then reopens the tab remembered in ClientSettingData. SetTab shows one ConsumableSelectMain per
 * tab. On a tab's first view it switches the list into the mode that matches the tab name; later
 * it rebuilds the list only when the favorites or settings flags ask for it. Selecting or
 * cancelling saves the current tab and exits, and the switch's value is saved by the Save
 * coroutine, either locally or over the network.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

public class ConsumableSelectRoot : KTUIWindowBase
{
    #region 変数

    // Variables that can be set from the inspector
    public ConsumableSelectMain[] objSelect; // 項目リスト.現状6,7割は実質ソートが違うだけなので、２つになるかも
    /// <summary>
    /// Parallel to objSelect: SetTab uses a tab's index to pick objSelect[index], so every tab
    /// named Tab_Main, Tab_Favorites or Tab_History needs a list at the same index.
    /// </summary>
    public KTUIButton[] tabs; // タブボタン
    public GameObject objSort; // ソート機能のボタン
    /// <summary>
    /// Target and method name for the selection message; both come from Init, which must run before
    /// OnSelectItem.
    /// </summary>
    protected GameObject objMessageReceiver; // 選択時のメッセージを送るレシーバー
    protected string sMethodSelected = "OnSelectConsumable"; // 選択時のメッセージ
    protected ConsumableData selectedConsumableData; // 選択してるアイテムのデータ

    /// <summary>
    /// Index into tabs and objSelect; only SetTab changes it, after its range check, and it is
    /// written back to ClientSettingData on select or cancel.
    /// </summary>
    private int nCurrentTab; // 現在表示しているタブ
    /// <summary>
    /// Set when the Main tab consumes the update flags, and cleared only when the Favorites tab
    /// rebuilds.
    /// </summary>
    private bool bFavoritesPending; // お気に入りタブの再構築待ち


    /// <summary>
    /// Written only by the network branch of Save: true on success, false on failure; the
    /// local-only branch leaves it as it was.
    /// </summary>
    [HideInInspector]
    public bool saveSuccess = true; // ブラパトに設定保存成功かどうか
    /// <summary>
    /// Copy of the setting taken at the start of a network save, put back if the request fails.
    /// </summary>
    bool oldPrevConsumable;

    /// <summary>
    /// Switch bound to ClientSettingData.isPrevConsumableSet; OnChangeValue and Save read it.
    /// </summary>
    public KTUISwitchButton buttonPrevConsumable;
    #endregion

    #region 表示時の初期化処理

    /// <summary>
    /// Starts with no pending favorites or settings refresh, so the first SetTab only switches list
    /// modes.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        bUpdateFavorites = false;
        bUpdateSettings = false;

        // The switch takes the saved setting before UpdatePos is called.
        buttonPrevConsumable.isOn = ClientSettingData.Instance.isPrevConsumableSet;
        buttonPrevConsumable.UpdatePos();
    }

    /// <summary>
    /// 初期化、表示
    /// </summary>
    public void Init(GameObject objectReceiver, string methodSelected, ConsumableData selectedData)
    {
        // 送るメッセージを登録
        sMethodSelected = methodSelected;
        // メッセージを送る対象を登録
        objMessageReceiver = objectReceiver;
        // 選択しているアイテムのデータを登録
        selectedConsumableData = selectedData;

        // 最後に開いたタブを復帰する
        nCurrentTab = ClientSettingData.Instance.nConsumableSelectTab;
        // selectedConsumableData must already be assigned, because SetTab hands it to SetMode_* on
        // a tab's first view.
        SetTab(nCurrentTab);
    }

    #endregion

    #region 選択、戻るボタンなどのイベント

    /// <summary>
    /// アイテム選択時
    /// </summary>
    public void OnSelectItem(SelectDlgBase<ConsumableSelectItem, ConsumableData>.Result result)
    {
        // With DontRequireReceiver, a receiver without that method raises no error; the tab is
        // saved and the dialog closed either way.
        objMessageReceiver.SendMessage(sMethodSelected, result, SendMessageOptions.DontRequireReceiver);
        // このダイアログで所持アイテム表示してたタブを保存
        ClientSettingData.Instance.nConsumableSelectTab = nCurrentTab;
        ClientSettingData.Instance.Save();
        // ダイアログ終了
        Exit();
    }

    /// <summary>
    /// ボタン押した時
    /// </summary>
    public void OnPushButton(string name)
    {
        // タブ押した時
        if (name.Contains("Tab_") == true)
        {
            // Every tab is compared, so if two tabs share a name, the last match becomes the
            // current tab.
            for (int i = 0; i < tabs.Length; i++)
            {
                if (tabs[i].name == name)
                {
                    SetTab(i);
                }
            }
        }

        // キャンセルボタン押した時
        if (name == "Cancel")
        {
            // このダイアログで所持アイテム表示してたタブを保存
            ClientSettingData.Instance.nConsumableSelectTab = nCurrentTab;
            ClientSettingData.Instance.Save();
            // ダイアログ終了
            Exit();
        }

        // ソート機能ボタンが押されたときの処理
        if (objSort != null)
        {
            // objSort の名前
            if (name == objSort.name)
            {
                // 現在選択されているタブに関する objSelect の中身
                if (nCurrentTab < objSelect.Length && objSelect[nCurrentTab] != null)
                {
                    // The sort press is forwarded as a coroutine to the current tab's list, after
                    // a bounds and null check.
                    StartCoroutine(objSelect[nCurrentTab].OnPushButton(objSort.name));
                }
            }
        }
    }

    #endregion

    #region タブ関連

    /// <summary>
    /// タブを設定
    /// </summary>
    /// <param name="nTab"></param>
    void SetTab(int nTab)
    {
        // Out-of-range indexes, such as a saved tab number beyond the tab count, are ignored and
        // leave the current tab unchanged.
        if (nTab < 0 || nTab >= tabs.Length)
        {
            return;
        }

        nCurrentTab = nTab;

        // ソートボタンは履歴だけ非表示
        objSort.SetActive(tabs[nTab].name != "Tab_History");

        // 表示エリアでアクティブなタブのみ表示
        for (int i = 0; i < objSelect.Length; i++)
        {
            // Example: with three lists and nTab 1, only objSelect[1] stays active.
            objSelect[i].gameObject.SetActive(i == nTab);
        }

        // 選択状態、色の変更
        for (int i = 0; i < tabs.Length; i++)
        {
            // The chosen tab is marked on, disabled and drawn in the dark colour; all other tabs
            // are off, enabled and use the fixed text colour.
            tabs[i].on = i == nTab;
            tabs[i].enable = (i == nTab) == false;
            tabs[i].textObject.SetObjectColor(i == nTab ? GameColor.Dark : GameColor.FixText);
        }

        // タブの種類
        switch (tabs[nTab].name)
        {
            case "Tab_Main":
                // A list whose mode already matches was set up earlier and is rebuilt only if a
                // flag is set; otherwise it is switched into its mode with the current selection
                // and given this dialog as objParent.
                if (objSelect[nTab].mode == ConsumableSelectMain.Mode.SelectConsumable)
                {
                    if (bUpdateSettings == true || bUpdateFavorites == true)
                    {
                        bUpdateSettings = false;
                        bUpdateFavorites = false;
                        // Both flags are cleared here, so the Favorites list is marked to be
                        // rebuilt the next time it is opened.
                        bFavoritesPending = true;
                        objSelect[nTab].SetSettings();
                        objSelect[nTab].UpdateList();
                    }
                }
                else
                {
                    objSelect[nTab].SetMode_SelectConsumable(selectedConsumableData);
                    objSelect[nTab].objParent = this;
                }
                break;
            case "Tab_Favorites":
                if (objSelect[nTab].mode == ConsumableSelectMain.Mode.SelectFavorites)
                {
                    // Also rebuilds when bFavoritesPending is set, so flags consumed on the Main
                    // tab still reach this list; all three flags are cleared.
                    if (bUpdateSettings == true || bUpdateFavorites == true || bFavoritesPending == true)
                    {
                        bFavoritesPending = false;
                        bUpdateSettings = false;
                        bUpdateFavorites = false;
                        objSelect[nTab].SetSettings();
                        objSelect[nTab].UpdateList();
                    }
                }
                else
                {
                    objSelect[nTab].SetMode_SelectFavorites(selectedConsumableData);
                    objSelect[nTab].objParent = this;
                }
                break;
            case "Tab_History":
                if (objSelect[nTab].mode == ConsumableSelectMain.Mode.SelectHistory)
                {
                    // History reacts only to bUpdateFavorites and skips SetSettings, so a settings
                    // change alone does not rebuild it.
                    if (bUpdateFavorites == true)
                    {
                        bUpdateFavorites = false;
                        objSelect[nTab].UpdateList();
                    }
                }
                else
                {
                    objSelect[nTab].SetMode_SelectHistory(selectedConsumableData);
                    objSelect[nTab].objParent = this;
                }
                break;
        }
    }
    #endregion

    #region お気に入り関連

    /// <summary>
    /// ヘルプメッセージ
    /// </summary>
    /// <returns></returns>
    public override string GetHelpMessage()
    {
        return "出陣式で振舞うアイテムを選択してください。".Localize();
    }

    /// <summary>
    /// お気に入り登録
    /// </summary>
    public void OnItemFavoriteSet()
    {
        // Only raises the flag; the rebuild happens on the next SetTab.
        bUpdateFavorites = true;
    }

    /// <summary>
    /// Public setters; SetTab reads and clears these flags.
    /// </summary>
    public bool bUpdateFavorites { get; set; } // お気に入りを更新
    public bool bUpdateSettings { get; set; } // 設定を更新

    #endregion

    #region 設定保存関連
    /// <summary>
    /// ブラパトに保存するかどうか
    /// </summary>
    /// <returns></returns>
    public IEnumerator Save()
    {
        // The old value is needed only in the network branch, where a failed request has to be
        // undone.
        if (ClientSettingData.isSaveToDB == true)
        {
            oldPrevConsumable = ClientSettingData.Instance.isPrevConsumableSet;
        }

        ClientSettingData.Instance.isPrevConsumableSet = buttonPrevConsumable.isOn;
        if (ClientSettingData.isSaveToDB == true)
        {
            ClientSettingData.Instance.isSettingChanged = true;
            AsyncProcess c_asyncProccess = new AsyncProcess(
                new AsyncProcess_Network<NetworkSendData_SetClientSettings, NetworkRecieveData>(
                    new NetworkSendData_SetClientSettings()
                )
            );
            // OnChangeValue starts this coroutine without waiting, so the outcome shows only later
            // through saveSuccess.
            yield return c_asyncProccess.WaitEnd();
            if (c_asyncProccess.isSuccess == true)
            {
                ClientSettingData.Instance.Save();
                saveSuccess = true;
            }
            else
            {
                // On failure, the value read at the start of Save is put back and the local file
                // is not written.
                ClientSettingData.Instance.isPrevConsumableSet = oldPrevConsumable;
                saveSuccess = false;
            }
        }
        else
        {
            // Without database saving, the setting is only written locally and saveSuccess is not
            // touched.
            ClientSettingData.Instance.Save();
        }
    }
    #endregion

    /// <summary>
    /// 値変更
    /// </summary>
    public void OnChangeValue(string name)
    {
        // ブラパトに保存するかどうか
        if (name == "PrevConsumable" && buttonPrevConsumable != null)
        {
            // The value is written and marked changed here, and then Save runs as a coroutine that
            // may still be sending after this method returns.
            ClientSettingData.Instance.isPrevConsumableSet = buttonPrevConsumable.isOn;
            ClientSettingData.Instance.isSettingChanged = true;
            StartCoroutine(Save());
        }
    }
}
