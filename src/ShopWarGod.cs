/*
 * Runs the war-god selection scene. On start it spawns the selection list prefab, points its
 * receiver at this object and seeds both the stored id and the selected id from GameWorkData.
 * OnSelectWarGod records a picked id and falls back to 0 when the pick is empty or not owned.
 * ConfirmSelection writes the id back to GameWorkData, refreshes the list and sends the choice to
 * the server in a coroutine. A failed send goes to the error path back to the title, and Back
 * returns to the shop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 神珠選択シーン.
/// </summary>
public class ShopWarGod :SceneMainBase
{
    public GameObject prefabPlayerSelectSObject;
    private GameObject objPlayerSelectSObject = null;
    private WarGodSelectMain selectScript;

    /// <summary>
    /// Id held when the scene opened; nSelectedID tracks the pending choice and starts equal to it.
    /// </summary>
    private int nWarGodID;
    private int nSelectedID;

    protected override void OnAwake()
    {
        base.OnAwake();
        // ヘルプボタンフック
        Hook_HelpMessage();
    }

    protected override void OnStart()
    {
        base.OnStart();

        // 神珠選択画面を生成する
        GameObject objChild = (GameObject)Instantiate(prefabPlayerSelectSObject);
        selectScript = objChild.GetComponent<WarGodSelectMain>();
        selectScript.objectReciever = this.gameObject;
        nWarGodID = GameWorkData.Instance.nSelectedWarGod;
        nSelectedID = nWarGodID;
    }

    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
			GameController.Instance.SceneReply_GoShop();
        }
    }

    public void OnSelectWarGod(SelectDlgBase<WarGodFrame, ConstWarGodData>.Result result)
    {
        // An id counts only when it is positive and found in the player's war-god data; anything
        // else clears the choice to 0.
        if (result != null && result.item != null && result.item.id > 0 && GameData.Instance.warGodData.Get(result.item.id) != null) {
            nSelectedID = result.item.id;
        }else{
            nSelectedID = 0;
        }
    }

    public void ConfirmSelection()
    {
        // The id is stored before the list update and the send, so both run after the new id is in
        // GameWorkData.
        GameWorkData.Instance.nSelectedWarGod = nSelectedID;
        selectScript.UpdateList ();
        StartCoroutine(this.SendWarGodData());
    }

    private IEnumerator SendWarGodData()
	{
        AsyncProcess asyncProcess = new AsyncProcess();
        KTUIRoot.ShowProcessing(true);
        asyncProcess.Add(new AsyncProcess_Network<NetworkSendData_SetData_WarGod, NetworkRecieveData_SetData> (new NetworkSendData_SetData_WarGod ()));
        yield return asyncProcess.WaitEnd();
        // On failure the processing overlay is hidden before leaving for the title screen with the
        // error code; on success it is just hidden.
        if(!asyncProcess.isSuccess){
            KTUIRoot.HideProcessing();
            GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
            yield break;
        }
        KTUIRoot.HideProcessing();
    }

    public override string GetHelpMessage()
    {
        return ("装備したい神珠を選択してください。").Localize();
    }
}
