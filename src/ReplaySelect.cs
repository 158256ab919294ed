/*
 * Implements a replay list dialog that fills its slots from the temporary, local or server replay
 * store chosen by rootScript.type. For the server list, it first downloads the headers when none
 * have been received. If the download still leaves nothing received, it backs out of the replay
 * list scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ReplaySelect : SelectDlgBase<ReplaySelectItem, BattleReplayManager.Header>
{
    public ReplayListMain rootScript;

    public ReplaySelect()
    {
        // Names of the callbacks the base dialog uses when an item is picked or the dialog is
        // cancelled.
        this.methodSelected = "OnSelectReplay";
        this.methodCanceled = "OnCancelSelectReplay";
    }

    protected override void OnAddItem()
    {
        StartCoroutine(AddItemCoroutine());
    }

    private IEnumerator AddItemCoroutine()
    {
        if (rootScript.type == ReplayListMain.Type.ServerList
        && BattleReplayData.serverReplay.m_isRecieveData == false)
        {
            //サーバーから取得してくる
            yield return StartCoroutine(rootScript.GetServerDataList(true));

            // Checked again after the download; on failure the scene is cancelled and no items are
            // added.
            if(BattleReplayData.serverReplay.m_isRecieveData == false)
            {
                GameController.Instance.SceneReply_ReplayList_Cancel();
                //通信に失敗
                yield break;
            }
        }

        AddItemDefault();
    }

    /// <summary>
    /// Returns fixed slot counts, not data lengths: 100 for the temporary and local lists and 5 for
    /// the server list. Slots past the end of the data array get null from GetItemData.
    /// </summary>
    protected override int GetItemNum()
    {
        switch (rootScript.type)
        {
        case ReplayListMain.Type.TempList:  return 100;
        case ReplayListMain.Type.LocalList: return 100;
        case ReplayListMain.Type.ServerList: return 5;
        }

        return 0;
    }

    protected override BattleReplayManager.Header GetItemData(int nID)
    {
        switch (rootScript.type)
        {
        case ReplayListMain.Type.TempList:
            if (nID >= 0 && nID < BattleReplayData.tempReplay.m_cDatas.Length)
            {
                return BattleReplayData.tempReplay.m_cDatas[nID];
            }
        break;
        case ReplayListMain.Type.LocalList:
            if (nID >= 0 && nID < BattleReplayData.localReplay.m_cDatas.Length)
            {
                return BattleReplayData.localReplay.m_cDatas[nID];
            }
        break;
        case ReplayListMain.Type.ServerList:
            if (nID >= 0 && nID < BattleReplayData.serverReplay.m_cDatas.Length)
            {
                return BattleReplayData.serverReplay.m_cDatas[nID];
            }
        break;
        }

        return null;
    }

    protected override bool isEnabled(BattleReplayManager.Header item, out string text)
    {
        text = null;
        // A slot is selectable only when its header reports valid; no disabled text is set.
        return item.isValid();
    }
}
