/*
 * Runs a name-entry window that checks a name with the server and then registers it. It is used in
 * two ways: an owner opens it and polls strInputName and bCancel, or Blocked.InputText creates one
 * through KTUIRoot, sets resultReciever and yields until isSelect is set. A decide press trims the
 * text, runs SendUserNameCheck, and on result 0 runs SendUserNameRegist, whose success stores
 * strInputName and, if present, fills the Blocked receiver and exits. DispStart must be called to
 * pick between first-time mode, with the default name and Button_Decide, and rename mode, with
 * Button_Decide1 and Cancel.
 */
using UnityEngine;
using System.Collections;

public class ScriptInputBox : KTUIWindowBase
{
	public GameObject objectText1;
    public GameObject objectText2;
    public GameObject objButtonDecide;
    public GameObject objInputBox;
    /// <summary>
    /// Set only by the Cancel button; the window does not close itself, so the polling owner must
    /// close it.
    /// </summary>
    public bool bCancel = false;
	/// <summary>
	/// Stays empty until registration succeeds, so owners can treat non-empty as "done".
	/// </summary>
	public string strInputName = string.Empty;
    /// <summary>
    /// The trimmed input, used by the check request and then by the registration request.
    /// </summary>
    public string strWorkName = string.Empty;
    public string strDefaultName = string.Empty;
    /// <summary>
    /// Sent with the registration request.
    /// </summary>
    public bool isScript = true;

	/// <summary>
	/// Caller-side handle that lets a coroutine wait for the window's result.
	/// </summary>
	public class Blocked
	{
		public string text;		
		public bool isDecide;	
		public volatile bool isSelect;	// 選択したか(isDecideを見る前にまず見る)	

		public Blocked()
		{
			text		= string.Empty;			
			isDecide	= false;			
			isSelect	= false;
		}

        // 入力開始
        public IEnumerator InputText(GameObject parent = null)
        {
            // Reset so that a reused Blocked waits again instead of returning at once.
            isSelect = false;

            // 入力ウィンドウ開始
            ScriptInputBox inputText = KTUIRoot.ScriptInputBox();
            if (parent != null)
            {
                // Moves the window under the given parent when one is passed.
                inputText.gameObject.ToChildObjectNCTrans(parent);
            }
            inputText.resultReciever = this;

            // Spins one frame at a time; in this class, only a successful registration sets
            // isSelect.
            while (isSelect == false)
            {
                yield return null;
            }
        }
	}
	
	/// <summary>
	/// Null when an owner such as the profile screen opens the box directly; then strInputName is
	/// the only result channel.
	/// </summary>
	public Blocked resultReciever
    {
        get;
        set;
    }

    /// <summary>
    /// 処理開始
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        //ヘルプメッセージをフックさせる場合
        Hook_HelpMessage();
        // The default name that DispStart fills in for a first-time entry.
        strDefaultName = "主人公".Localize();
    }

    /// <summary>
    /// 処理開始
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        if (objButtonDecide != null)
        {
            objButtonDecide.GetComponent<KTUIButton>().disable = false;
        }
    }
    
    /// <summary>
    /// 更新
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (objButtonDecide != null)
        {
            bool bflg = false;
            // objButtonDecide may point at Button_Decide or Button_Decide1 after DispStart, so
            // whichever one is visible follows the empty or non-empty state.
            if (objInputBox.GetComponent<KTUIEditBox>().text == string.Empty)
                bflg = true;
            objButtonDecide.GetComponent<KTUIButton>().disable = bflg;
        }
    }
    
    /// <summary>
    /// 表示開始
    /// </summary>
    public void DispStart( string strNowName )
    {
        // An empty current name selects first-time mode; for example, "" shows the default name,
        // while "Taro" shows "Taro" with the rename buttons.
        bool bDefault = true;
        if (strNowName != string.Empty)
            bDefault = false;

        string strprompt = "名前を入力してください".Localize();
		objectText1.ChangeText(strprompt);
        if (bDefault)
            strprompt = "・８文字まで入力できます\n・「プレイヤー情報」で再設定できます".Localize();
        else
            strprompt = "・８文字まで入力できます\n・いつでも再設定できます".Localize();
		objectText2.ChangeText(strprompt);

        // 入力欄の説明文言
        KTUIEditBox editBox = objInputBox.GetComponent<KTUIEditBox>();
        if(editBox != null)
        {
            // The edit box caps input at 8 characters, matching the prompt text.
            editBox.lengthLimit = 8;
            editBox.explain     = "名前を入力してください".Localize();
        }
        
        // ボタンを切り替える
        if (bDefault)
        {
            // 決定ボタンアクティブ化 
            GameObject obj = gameObject.FindFromNameInChild("Button_Decide");
            if (obj != null)
            {
                obj.SetActive(true);
                KTUIButton btn = obj.GetComponent<KTUIButton>();
                if (btn != null)
                {
                    btn.messageReciever = this.gameObject;
                }
                // Redirected so that OnUpdate enables and disables the visible button.
                objButtonDecide = obj;
            }

            // もう一度入力ボタンデアクティブ化 
            obj = gameObject.FindFromNameInChild("Button_Decide1");
            if (obj != null)
            {
                obj.SetActive(false);
            }
            
            // First-time mode offers no cancel.
            obj = gameObject.FindFromNameInChild("Cancel");
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
        else
        {
            // 決定ボタンデアクティブ化 
            GameObject obj = gameObject.FindFromNameInChild("Button_Decide");
            if (obj != null)
            {
                obj.SetActive(false);
            }

            // もう一度入力ボタンアクティブ化 
            obj = gameObject.FindFromNameInChild("Button_Decide1");
            if (obj != null)
            {
                obj.SetActive(true);
                KTUIButton btn = obj.GetComponent<KTUIButton>();
                if (btn != null)
                {
                    btn.messageReciever = this.gameObject;
                }
                // In rename mode the per-frame enable check applies to Button_Decide1.
                objButtonDecide = obj;
            }
            
            obj = gameObject.FindFromNameInChild("Cancel");
            if (obj != null)
            {
                obj.SetActive(true);
                KTUIButton btn = obj.GetComponent<KTUIButton>();
                if (btn != null)
                {
                    btn.messageReciever = this.gameObject;
                }
            }
        }
        
        // テキスト切り替え
        GameObject objText = objInputBox.FindFromNameInChild("InputText");
        if(objText != null)
        {
            KTUIDrawFont kfText = objText.GetComponent<KTUIDrawFont>();
            if(kfText != null)
            {
                // Pre-fills the entry text with the default name or the current name.
                if (bDefault)
                {
                    kfText.Text = strDefaultName;
                }
                else
                {
                    kfText.Text = strNowName;
                }
            }
        }
    }

    /// <summary>
	/// 決定
	/// </summary>
	protected void PushButtonDecide()
	{
		if (objInputBox.GetComponent<KTUIEditBox>().text == string.Empty)
			return;

		strWorkName = objInputBox.GetComponent<KTUIEditBox>().text ;
        // Trimming means whitespace-only input is dropped without any request.
        strWorkName = strWorkName.Trim();
		if( strWorkName == string.Empty )
			return;

        Debug.Log("InputName = " + strWorkName);
		
		// 名前重複チェック
		StartCoroutine( SendUserNameCheck(strWorkName));
	}
	
	/// <summary>
	/// ボタン選択処理
	/// </summary>
	public void OnPushButton(string name)
	{
		if (name == "Button_Decide")
		{
			PushButtonDecide();
		}
		else if (name == "Button_Decide1")
		{
			PushButtonDecide();
		}
        else if (name == "Cancel")
        {
            bCancel = true;
        }
	}

	/// <summary>
	/// ユーザー名前チェック：通信処理
	/// </summary>
	protected IEnumerator SendUserNameCheck( string strName)
	{
		// 名前チェック中
		AsyncProcess process = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_UserNameCheck, NetworkReceiveData_UserNameCheck>( new NetworkSendData_UserNameCheck(strName) ) );
		yield return process.WaitEnd();	
		if(process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_UserNameCheck> data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_UserNameCheck>;
			GameData.Instance.RecieveData( data.recieveData.gd );
			// A result of 0 means the name is acceptable, and registration starts as a separate
			// coroutine.
			if (data.recieveData.result == 0)
			{
				// 名前登録中
                StartCoroutine( SendUserNameRegist( strWorkName ));
			}
			else
			{
				// A rejected name keeps the window open for another try.
				string strMessage = "その名前は入力できません\nもう一度入力してください".Localize();
				KTUIRoot.Message(strMessage, null, null, SE_ID.ButtonError);
			}
		}
		else
		{
			GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
			yield break;
		}
	}

	/// <summary>
	/// ユーザー名前登録：通信処理
	/// </summary>
	protected IEnumerator SendUserNameRegist( string strName )
	{
		// 名前登録中
		AsyncProcess process = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_UserNameRegist, NetworkReceiveData_UserNameRegist>( new NetworkSendData_UserNameRegist(strName, isScript) ) );
		yield return process.WaitEnd();	
		if(process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_UserNameRegist> data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_UserNameRegist>;
			GameData.Instance.RecieveData( data.recieveData.gd );
			if (data.recieveData.result == 0)
			{
				// Set whether or not a receiver exists; without a receiver the window stays open
				// for the owner to close.
				strInputName = strName;				
                
                if(resultReciever != null)
                {
                    resultReciever.text = strWorkName;
                    resultReciever.isDecide = true;
                    resultReciever.isSelect = true;
                    // Exit runs only on the Blocked path, after isSelect releases the waiting
                    // coroutine.
                    Exit();
                }
			}
			else
			{
				string strMessage = "名前登録に失敗しました\nもう一度入力してください".Localize();
				KTUIRoot.Message(strMessage, null, null, SE_ID.ButtonError);
			}
		}
		else
		{
            GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
            yield break;
        }
	}
    
    public override string GetHelpMessage()
	{
        return "新しい名前を入力し、「決定」を選択してください。".Localize();
	}
}
