/*
 * Runs the serial-code entry screen. Each frame the decide button is enabled only while the edit
 * box has text. A decide press rejects inputs of 11 to 14 characters locally and sends any other
 * length to the server. The server's result code is turned into a localized error message; on
 * success an ad event is fired and a message is shown whose close returns to the menu. A network
 * failure goes back to the title.
 */
using UnityEngine;
using System.Collections;

// メニュー（シリアル入力画面）クラス
public class MenuSerialInputMain : SceneMainBase
{	
	public GameObject inputBox;
	public GameObject objButtonDecide;

    const ushort SERIAL_MIN_LENGTH       = 15;
    const ushort SERIAL_MAX_LENGTH       = 19;
    const ushort INCENTIVE_MAX_LENGTH    = 10;
    /// <summary>
    /// Inputs whose length falls in this inclusive range are refused before sending.
    /// </summary>
    const ushort INVALID_INPUT_MIN_LENGTH = 11;
    const ushort INVALID_INPUT_MAX_LENGTH = 14;

    /// <summary>
    /// 処理開始
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        //ヘルプメッセージをフックさせる場合
        Hook_HelpMessage();
    }

    /// <summary>
    /// 開始
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
        KTUIEditBox editBox = inputBox.GetComponent<KTUIEditBox>();
        if (editBox != null)
        {
            editBox.explain = "シリアルを入力してください。".Localize();
        }
        
        // Starts disabled; OnUpdate re-evaluates it every frame.
        objButtonDecide.GetComponent<KTUIButton>().disable = true;
        inputBox.GetComponent<KTUIEditBox>().textObject.GetComponent<KTUIDrawFont>().cTextColor = Color.black;
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void OnUpdate()
    {        
        base.OnUpdate();
        
        bool bflg = false;
        if (inputBox.GetComponent<KTUIEditBox>().text == string.Empty)
            bflg = true;
        objButtonDecide.GetComponent<KTUIButton>().disable = bflg;
    }
	
	/// <summary>
	/// シリアルコード送信
	/// </summary>
	protected IEnumerator SendSerialCode( string strCode)
	{
		AsyncProcess process = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_SerialInput, NetworkReceiveData_SerialInput>( new NetworkSendData_SerialInput(strCode) ) );
		yield return process.WaitEnd();	
		if(process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_SerialInput> data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SerialInput>;
			// The server data is merged before the result is checked, so even error replies update
			// GameData.
			GameData.Instance.RecieveData( data.recieveData.gd );

			// エラーメッセージを決定
			string strMessage = "取得に失敗しました。".Localize();
			// Any non-zero code not listed here keeps the generic failure message.
			switch (data.recieveData.result)
            {
            case (int)E_ERROR.SERIAL_INVALID:					// 無効なシリアル
            case (int)E_ERROR.SERIAL_NOT_EXIST:					// シリアルが存在しません
			    strMessage = "入力が無効です。".Localize();
				break;

            case (int)E_ERROR.SERIAL_NOT_CAMPAIGN_DATA:			// 該当キャンペーンのシリアルではない
			    strMessage = "シリアルが無効です。".Localize();
				break;
				
			case (int)E_ERROR.SERIAL_USE:						// シリアル使用済み
                strMessage = "既に使用されたシリアルです。".Localize();
                break;
			
			case (int)E_ERROR.SERIAL_EARLY:						// シリアル開始時刻未到達
				strMessage = "まだ使用できません。\n開始日時は以下の通りです。\n".Localize();
				// The server-supplied start date is appended after the localized text.
				strMessage += data.recieveData.strStartDate;
				break;
            
            case (int)E_ERROR.SERIAL_EXPIRED:					// シリアル期限切れ
				strMessage = "このシリアルは期限切れです。".Localize();
				break;
			
			case (int)E_ERROR.SERIAL_DOUBLE_REGIST:				// シリアルの重複登録
				strMessage = "該当キャンペーンで使用できる\nシリアルは１つのみです。".Localize();
				break;

            case (int)E_ERROR.INCENTIVE_RECEIVED:					// インセンティブの二重受け取り
                strMessage = "既に受け取り済みです。\n該当シリアルの入力は\n１回のみです。".Localize();
				break;
			}

			// 正常終了でなかった場合はメッセージを表示
			if (data.recieveData.result != 0)
			{
		        // The error is shown with the error sound and the coroutine stops, leaving the
		        // screen open for another try.
		        KTUIRoot.Message(strMessage, null, null, SE_ID.ButtonError);		
		        yield break;
			}
            
            // The ad event is fired only after a result of 0.
            GameController.AdPluginDoEvent(GameController.AdPluginActionKey.SerialCode, string.Empty, 0, null);

            // 正常終了の場合はメッセージを表示
            strMessage = "取得しました。\nギフトを確認してください。".Localize();
            // Closing this message calls CloseSuccessMessage on this object, which returns to the
            // menu.
            KTUIRoot.Message(strMessage, this.gameObject, "CloseSuccessMessage");		
		}
		else
		{
			GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
			yield break;
		}
    }
    
    // 正常終了メッセージを閉じた
    protected void CloseSuccessMessage()
    {
        GameController.Instance.SceneReply_GoMenu();
    }

	/// <summary>
	/// 決定処理
	/// </summary>
	protected void PushButtonDecide()
	{
        string strCode = string.Empty;
		if (inputBox.GetComponent<KTUIEditBox>().text == string.Empty)
        {
            Debug.Log("Serial Code is EMPTY");
            return;
        }
        
        strCode = inputBox.GetComponent<KTUIEditBox>().text;
        // For example, a 12-character code is refused here, while codes of 10 or 15 characters are
        // sent.
        if(strCode.Length >= INVALID_INPUT_MIN_LENGTH && strCode.Length <= INVALID_INPUT_MAX_LENGTH)
        {
            Debug.Log("Serial Code is SHORT");
            KTUIRoot.Message("入力が正しくありません。".Localize(), null, null, SE_ID.ButtonError);  
            return;
        }

        Debug.Log("Serial Code = " + strCode);
		
		// 送信
		StartCoroutine( SendSerialCode(strCode));
	}
	
	public void OnPushButton( string name )
	{
		if( name == "Back" )
		{
            GameController.Instance.SceneReply_GoMenu();
		}
		// A plain if rather than else-if; because the names differ, at most one branch runs.
		if (name == "Button_Decide")
		{
			PushButtonDecide();
		}
	}
	
	public override string GetHelpMessage()
	{
		return "シリアルコードを入力してください。".Localize();
	}
}
