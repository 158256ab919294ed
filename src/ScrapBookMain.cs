/*
 * Opens the scrap-book scene. Init requests the trophy list; on success it instantiates the list
 * prefab under objScrapParent, gives it the records and sets this object as the receiver for its
 * callbacks. On failure the game returns to the title with the error code. Choosing a record opens
 * a TorophyRoot view in scrap-book mode as a top-most window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


public class ScrapBookMain : SceneMainBase
{
    public GameObject objScrapRoot;	//生成されたシーンダイアログの子が登録される
    public GameObject objScrapParent;	//生成されたシーンダイアログの子が登録される

    public GameObject objTorophy;	//生成されたシーンダイアログの子が登録される
    public GameObject objEmpty;	    //生成されたシーンダイアログの子が登録される

    /// <summary>
    /// Holds the most recently opened detail view; each selection replaces the reference.
    /// </summary>
    private GameObject objTorophyRoot;      //選択された項目

    //-----------------------------------------
    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        this.Hook_HelpMessage();

        //２回呼び出しチェックも兼ねて
        if (GameController.Instance != null)
        {
            StartCoroutine(this.Init());
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        if (ClientUserData.Instance != null)
        {
            ClientUserData.Instance.SetExecFlag(ClientUserData.ExecFlag.OpenScrapBook);
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    private IEnumerator Init()
    {
        AsyncProcess async;
        async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetTorophyList, NetworkRecieveData_GetTorophyList>(new NetworkSendData_GetTorophyList()));
        yield return async.WaitEnd();
        if (async.isSuccess)
        {
            // 通信結果を読み出す
            AsyncProcess_ResultData_Network<NetworkRecieveData_GetTorophyList> result = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetTorophyList>;
            // When the reply has no list, nothing is created and objEmpty is left as it is.
            if (result.recieveData.trp != null)
            {
                TorophyData[] arTorophy = new TorophyData[result.recieveData.trp.Length];
                arTorophy = SavedBaseDataExtension.RecieveData(arTorophy, result.recieveData.trp);
                // An empty array shows the empty notice, but the list is still created below.
                if (arTorophy.Length > 0)
                {
                    this.objEmpty.SetActive(false);
                }
                else
                {
                    this.objEmpty.SetActive(true);
                }

                GameObject objRoot = GameObject.Instantiate(this.objScrapRoot) as GameObject;
                ScrapBookList list_script = objRoot.GetComponentInChildren<ScrapBookList>();
                list_script.torophyData = arTorophy;
                // Selection and cancel callbacks from the list are sent to this object.
                list_script.objectReciever = base.gameObject;

                // Parenting through transform.parent keeps the world position, so the local
                // position is reset to zero afterwards.
                objRoot.transform.parent = this.objScrapParent.transform;
                objRoot.transform.localPosition = Vector3.zero;

                GameObjectExtension.Open(objRoot);
            }
        }
        else
        {
            GameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode);
        }
    }

    // 「戻る」ボタンの処理
    public void OnPushButton(String name)
    {
        if (name == "Back")
        {
            GameController.Instance.SceneReply_ScrapBookCancel();
        }
    }

    public void OnSelectScrapBook(SelectDlgBase<ScrapBookItem, ScrapBookList.Item>.Result param)
    {
        ScrapBookList.Item item = param.item;
        // Disabled entries carry no record data and are ignored.
        if (item != null && item.torophyData != null)
        {
            this.objTorophyRoot = GameObject.Instantiate(this.objTorophy) as GameObject;
            // The added KTUIMostTopWindow gives the detail view its own overlay layer and camera
            // above the list.
            objTorophyRoot.AddComponent<KTUIMostTopWindow>();
            var tScript = objTorophyRoot.GetComponent<TorophyRoot>();
            tScript.torophyData = item.torophyData;
            // In scrap-book mode, TorophyRoot enables its back button at once, finishes its slide
            // animations and closes itself on Back, Window or Cancel.
            tScript.scrapBook = true;

            GameObjectExtension.Open(objTorophyRoot);
        }
    }

    /** ヘルプ説明文を返す
     */
    public override String GetHelpMessage()
    {
        return "選択することで、内容の確認やSNSへの投稿ができます。".Localize();
    }

}
