/*
 * Confirmation window for spending stones: it shows a message with the amount to use and the
 * amount owned, and reports the player's answer. Answers go out two ways, both optional: a named
 * method sent to recieveObject, and flags on a Blocked instance. Blocked.StoneNotice opens the
 * window through KTUIRoot, registers itself as resultReciever and yields every frame until a
 * choice is made, so a coroutine can wait for the answer and then read isYes. Back and a forced
 * close both count as no.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoneNotice : KTUIWindowBase {

    // クラスデータ
    public class Blocked
    {
        /// <summary>
        /// Set true by the window on any answer or forced close; the waiting coroutine polls it
        /// each frame.
        /// </summary>
        public volatile bool isSelect;
        public bool isYes {get;set;}
        public bool isErrorSE { get; set; }

        // クラス初期化
        public Blocked()
        {
            isSelect = false;
            isErrorSE = false;
            isYes = false;
        }

        // ストーン消費画面を表示し選択されるまで処理を止める
        public IEnumerator StoneNotice(string message, int useStoneNum, int haveStoneNum, GameObject parent = null)
        {
            // Reset first so a reused instance waits for the new window's answer instead of
            // returning at once.
            isSelect = false;
            // isErrorSE plays the error sound on opening; otherwise no sound is passed.
            StoneNotice stoneNotice = KTUIRoot.StoneNotice(message, useStoneNum, haveStoneNum, null, null, se:(isErrorSE ? SE_ID.ButtonError : SE_ID.None));
            if(parent != null)
			{
                stoneNotice.gameObject.ToChildObjectNCTrans(parent);
			}
            stoneNotice.resultReciever = this;
            while (!isSelect)
            {
                yield return null;
            }
        }
    }

	public string textExe{get;set;} //実行文

    public int nUseStone{get;set;} // ストーン消費
    public int nHaveStone { get; set; } // 現在所持ストーン

    public GameObject textExeObject;
    public GameObject textUseStoneObject;
    public GameObject textHaveStoneObject;

    public GameObject recieveObject{get;set;}
    public string yesMethod{get;set;}
    public string noMethod { get; set; }

	private GameObject objPartsRoot;

    /// <summary>
    /// Sound for the open animation; None skips the Open call in OnStart, and Default is the
    /// constructor's value.
    /// </summary>
    public SE_ID se_Open { get; set; }

	// resultRecieverクラス
	public Blocked resultReciever {get;set;}


	// 初期化
	public StoneNotice() : base(){
		resultReciever = null;
		recieveObject = null;
		yesMethod = null;
		noMethod = null;
		textExe = "";
		nUseStone = nHaveStone = 0;
        se_Open = SE_ID.Default;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		
		objPartsRoot = this.gameObject.FindFromNameInChild("Parts");
		objPartsRoot.SetLayerChildAll(gameObject, 0);
	}
	
	protected override void OnStart()
	{
		base.OnStart();

        if (se_Open != SE_ID.None)
        {
            objPartsRoot.Open(se_Open);
        }

        textExeObject.ChangeText(textExe);

        textUseStoneObject.ChangeText(nUseStone.ToString());
        textHaveStoneObject.ChangeText(nHaveStone.ToString());
	}

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    public void OnPushButton(string name)
    {
        if (name == "Decide")
        {
            // データを更新する
            if(recieveObject != null && yesMethod != null)
            {
                recieveObject.SendMessage(yesMethod);
            }
            if (resultReciever != null)
			{
				resultReciever.isYes = true;
                resultReciever.isSelect = true;
			}

            Exit();
        }
        else if (name == "Back")
        {
            // データを戻す
            if (recieveObject != null && noMethod != null)
            {
                recieveObject.SendMessage(noMethod);
            }
			if (resultReciever != null)
			{
				resultReciever.isYes = false;
                resultReciever.isSelect = true;
			}

            Exit();
        }
    }

	protected override void OnExit()
	{
		base.gameObject.CloseDirect(objPartsRoot);
	}
	
	/// <summary>
	/// Closing without a button press reports no, the same as Back, but does not call Exit.
	/// </summary>
	protected override void OnForceClose()
	{
		// データを戻す
		if(recieveObject != null && noMethod != null)
		{
			recieveObject.SendMessage(noMethod);
		}
		if (resultReciever != null)
		{
			resultReciever.isYes = false;
            resultReciever.isSelect = true;
		}
	}
}
