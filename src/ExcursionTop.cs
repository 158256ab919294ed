/*
 * Scene controller for the campaign list. On start it unlocks input, plays the home BGM and starts
 * a coroutine that fetches the campaigns for this platform. A reply fills
 * GameWorkData.excursionCampaignData, and a failure nulls it. Refresh then redraws the selection
 * dialog and toggles the no-data marker. Picking a campaign stores its ID and moves to the subject
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExcursionTop : SceneMainBase
{
    override protected void OnAwake()
    {
        base.OnAwake();
        Hook_HelpMessage();
    }

    override protected void OnStart()
    {
        base.OnStart();

        // シーン開始時点でボタンの有効無効状態を確定（状態変化をさせない）
        MouseManager_InputPlane.Instance.EnableKey();

        // BGM再生
        SoundManager.Instance.PlayBGM(BGM_PACK_ID.Home);

        // キャンペーン一覧取得
        StartCoroutine(SendGetExcursionCampaign(NetworkSendData.GetPlatform()));
    }

    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            GameController.Instance.SceneReply_GoMenu();
        }
    }
    public IEnumerator SendGetExcursionCampaign(int nPlatformID)
    {
        // Wraps a single network request; WaitEnd below suspends the coroutine until it completes.
        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetExcursionCampaign, NetworkRecieveData_GetExcursionCampaign>(
            new NetworkSendData_GetExcursionCampaign(nPlatformID)
            ));

        yield return process.WaitEnd();

        if (process.isSuccess)
        {
            NetworkRecieveData_GetExcursionCampaign recieveData = (process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetExcursionCampaign>).recieveData;
            // A fresh 16-slot array is the receiver that RecieveData fills from arEC, and the
            // returned array replaces the stored one.
            GameWorkData.Instance.excursionCampaignData = new ExcursionCampaignData[16];
            GameWorkData.Instance.excursionCampaignData = GameWorkData.Instance.excursionCampaignData.RecieveData<ExcursionCampaignData, ExcursionCampaignData.NetworkData>(recieveData.arEC);
            Refresh();
        }
        else
        {
            // 失敗
            GameWorkData.Instance.excursionCampaignData = null;
            // Refresh runs before the error message, so the list and the no-data marker already
            // show the empty state.
            this.Refresh();
            KTUIRoot.Message("通信エラーが発生しました。".Localize(), null, null, SE_ID.ButtonError);
        }
    }

    public void Refresh()
    {
        selectDlg.UpdateList();

        // The no-data marker hides only when slot 1 holds a valid campaign. A null array or an
        // empty or invalid slot 1 shows it.
        if (GameWorkData.Instance.excursionCampaignData != null &&
            GameWorkData.Instance.excursionCampaignData[1] != null && GameWorkData.Instance.excursionCampaignData[1].isValid())
        {
            noDataObj.SetActive(false);
        }
        else
        {
            noDataObj.SetActive(true);
        }
    }

    public void OnSelectExcursionCampaign(SelectDlgBase<ExcursionCampaignSelectItem, ExcursionCampaignData>.Result result)
    {
        GameWorkData.Instance.nExcursionCampaignSelectID = (int)result.item.ID;
        // The loaded ID is reset to 0 together with each new selection.
        GameWorkData.Instance.nExcursionCampaignLoadedID = 0;

        GameController.Instance.SceneReply_GoExcursionSubject();
    }

    public override string GetHelpMessage()
    {
        return "連動キャンペーンを選択してください。".Localize();
    }
    public ExcursionCampaignSelect selectDlg;
    public GameObject noDataObj;
}
