using System.Collections.Generic;
using UnityEngine;
#if UNITY_PSP2 && !UNITY_EDITOR
using Sony.Vita.Dialog;
using Sony.Vita.Dialog.Messages;
#endif

/// <summary>
/// EditBox.
/// </summary>
public class KTUIEditBox : ExMonoBehaviour
{
#region SerializeField
	[SerializeField]
	public string explain = string.Empty;
	[SerializeField]
	public string inputLeft = "85px";
	[SerializeField]
	public string inputTop = "230px";
	[SerializeField]
	public string inputWidth = "245px";
	[SerializeField]
	public string inputHeight = "36px";
	[SerializeField]
	public string inputColor = "rgb(0, 0, 0)";
	[SerializeField]
	public string inputBackgroundColor = "rgb(255, 255, 255)";
	[SerializeField]
	public string inputFontSize = "28px";
	/// <summary>
	/// 表示情報を表すゲームオブジェクト.
	/// </summary>
	[SerializeField]
	public GameObject textObject;

	/// <summary>
	/// カーソルを表すゲームオブジェクト
	/// </summary>
	[SerializeField]
	public GameObject cursorObject;
	[SerializeField]
	public Vector2 cursorHotspot = new Vector2( 0, 0 );
	/// <summary>
	/// 入力数のリミット.
	/// </summary>
	[SerializeField]
	public int lengthLimit = 10;

	[SerializeField]
	public int inputNeedType = 0;
	[SerializeField]
	public Texture2D cursorTexture;
	/// <summary>
	/// 数字のみバージョン（空文字列も無効）.
	/// </summary>
	[SerializeField]
	public bool IsNumberOnly;
	/// <summary>
	/// パスの場合のように、入力値自身を見えないように半透明化して表示.
	/// </summary>
	[SerializeField]
	public bool IsMask;
	[SerializeField]
	public GameObject objReceiver;
#endregion

#region Public
	/// <summary>
	/// 入力中テキスト.
	/// PSP外なら直接書き換え、PSP中なら即時反映が出来ません.
	/// </summary>
	public string text {get;set;}

	public bool disable
	{
		get
		{
	        return boxCollider == null || !boxCollider.enabled;
		}
	    set
	    {
	        if ( boxCollider != null ){
				// enable の逆機能を有効にしている
				boxCollider.enabled = value ? false : true;
			}
	    }
	}
	public bool enable
	{
		get
		{
	        return !disable;
		}
	    set
	    {
			// enable の逆機能を有効にしている
			disable = value ? false : true;
		}
	}
#endregion

#region Private
	private Vector2 rCursorBasePosition = new Vector2(0, 0);

    /// <summary>
    /// 文字入力を受けてるコライダー.
    /// </summary>
    private MouseCollider boxCollider;

	/// <summary>
	/// ボックス押してるよ.
	/// </summary>
	protected bool isMousePush;

	/// <summary>
	/// ボックスに入ってるよ.
	/// </summary>
	protected bool isMouseEnter;

	private bool bActive;

	/// <summary>
	/// Touchキーボードのインスタンス.
	/// </summary>
	private TouchScreenKeyboard keyboard;

	/// <summary>
	/// アクティブなEditBoxを保持するリスト
	/// </summary>
	private static List<KTUIEditBox> currentInputBox = new List<KTUIEditBox>();
#endregion

#region Messaging
	protected override void OnAwake()
	{
		base.OnAwake();

	    // コライダーを自動取得
	    boxCollider = gameObject.GetCollider();

        // 無かったのでオブジェクト境界から作る
	    if ( boxCollider == null ){
            // 当たり判定作成
	        boxCollider = gameObject.AddComponent<MouseCollider>();

	        // 座標取得
	        Rect r = gameObject.GetBound( false, false );

	        // 中心位置     -->  0 つまり X,Y のオフセットはほとんどがアライメント対策用を期待
	        Vector2 center = new Vector2( 0, 0 );


	        // ★★ マウスコライダーとボーンの中心が違うモノを移動する場合の処理なので注意 ★★★
	        KTUIBoundObject bound = gameObject.GetComponent<KTUIBoundObject>();
	        if ( bound != null ){
				center.x = bound.boundObject.transform.localPosition.x;
				center.y = bound.boundObject.transform.localPosition.y;
	        }
	        boxCollider.center = center;


	        boxCollider.size.x = r.width;
	        boxCollider.size.y = r.height;
	    }

		// カーソルの基準位置
		rCursorBasePosition.x = boxCollider.center.x;
		rCursorBasePosition.y = boxCollider.center.y;

		// カーソルを細くしておく
		if ( cursorObject != null ){
			cursorObject.transform.localScale = new Vector3( 0.3f, cursorObject.transform.localScale.y, cursorObject.transform.localScale.z );
		}

		Input.imeCompositionMode = IMECompositionMode.On;
	}

	public void OnDestroy()
	{
		currentInputBox.Remove( this );
		base.OnDestroy();
	}

#if UNITY_PSP2 && !UNITY_EDITOR
	[System.Diagnostics.Conditional("UNITY_PSP2")]
	private void InitVitaIME()
	{
		Main.OnLog += OnVitaLog;
		Main.OnLogWarning += OnVitaLogWarning;
		Main.OnLogError += OnVitaLogError;
		Ime.OnGotIMEDialogResult += OnVitaGotIMEDialogResult;
	}

	[System.Diagnostics.Conditional("UNITY_PSP2")]
	private void TermVitaIME()
	{
		Main.OnLog -= OnVitaLog;
		Main.OnLogWarning -= OnVitaLogWarning;
		Main.OnLogError -= OnVitaLogError;
		Ime.OnGotIMEDialogResult -= OnVitaGotIMEDialogResult;
	}

	private void OnVitaLog( PluginMessage msg )
	{
		Debug.Log( "IME_LOG: " + msg.Text );
	}

	private void OnVitaLogWarning( PluginMessage msg )
	{
		Debug.LogWarning( "IME_WARNING: " + msg.Text );
	}

	private void OnVitaLogError( PluginMessage msg )
	{
		Debug.LogError( "IME_ERROR: " + msg.Text );
	}

	private void OnVitaGotIMEDialogResult( PluginMessage msg )
	{
		Ime.ImeDialogResult result = Ime.GetResult();
		if ( result.result == Ime.EnumImeDialogResult.RESULT_OK ){
			text = result.text;
			_SetResultText( text );
		}
		Inactivate();
	}
#endif

	protected override void OnStart()
	{
		base.OnStart();

		if ( text != null ){
			ActiveInputText( text );
		}else{
			text = textObject.GetComponent<KTUIDrawFont>().Text;
		}
		currentInputBox.Add( this );
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if ( keyboard != null ){
			if ( keyboard.wasCanceled ){
				OtherFocus();
				keyboard = null;
			}else{
				string inputText = string.Empty;
				if ( keyboard.text != null ){
					inputText = keyboard.text;
				}
				// 入力数のリミットで切る
				inputText = inputText.Substring( 0, inputText.Length <= lengthLimit ? inputText.Length : lengthLimit );
				if ( keyboard.done ){
					text = inputText;
					keyboard = null;
				}
				_SetResultText( inputText );
			}
		}
	}

	public void UpdateText()
	{
		_SetResultText( text );
	}

	private void _SetResultText( string resultText )
	{
		ActiveInputText( resultText );
		if ( objReceiver != null ){
			objReceiver.SendMessage( "OnMsgUpdate", resultText, SendMessageOptions.DontRequireReceiver );
		}
	}

	public override void OnMouseEvent_MouseDown( MouseManager_EventParam p )
	{
		if ( enable ){
			if ( TouchScreenKeyboard.visible ){
				return;
			}
			isMousePush = true;
			isMouseEnter = true;
		}
	}

	public override void OnMouseEvent_MouseEnter( MouseManager_EventParam p )
	{
		isMouseEnter = true;
	}

	public override void OnMouseEvent_MouseExit( MouseManager_EventParam p )
	{
		isMouseEnter = false;
	}

	public override void OnMouseEvent_MouseUp( bool isThis, MouseManager_EventParam p )
	{
		if ( isThis && isMouseEnter && isMousePush ){
			if ( keyboard != null && keyboard.active ){
				return;
			}
			if ( keyboard == null || !keyboard.active ){
				TouchScreenKeyboardType type = TouchScreenKeyboardType.Default;
				if ( IsNumberOnly ){
					type = TouchScreenKeyboardType.NumberPad;
				}
				keyboard = TouchScreenKeyboard.Open( text, type, true, false, IsMask, false, explain );
			}
			CheckOtherEdit();
		}
		isMousePush = false;
	}
#endregion

#region Method
#if UNITY_PSP2 && !UNITY_EDITOR
	[System.Diagnostics.Conditional("UNITY_PSP2")]
	private void OpenVitaIME()
	{
		Ime.ImeDialogParams param = new Ime.ImeDialogParams();
		param.canCancel = false;
		param.enterLabel = Ime.EnumImeDialogEnterLabel.ENTER_LABEL_DEFAULT;
		param.languagesForced = true;
		param.maxTextLength = lengthLimit;
		param.option = Ime.FlagsTextBoxOption.OPTION_DEFAULT;
		param.supportedLanguages = Ime.FlagsSupportedLanguages.LANGUAGE_JAPANESE;
		param.textBoxMode = Ime.FlagsTextBoxMode.TEXTBOX_MODE_WITH_CLEAR;
		param.type = Ime.EnumImeDialogType.TYPE_DEFAULT;
		param.initialText = text;
		param.title = explain;
		if ( Application.platform == RuntimePlatform.PSP2 ){
			Ime.Open( param );
		}
	}
#endif

	private void Inactivate()
	{
		bActive = false;
		if ( cursorObject != null ){
			cursorObject.SetActive( false );
		}
	}

	public void UpdateCursorPosition()
	{
		if ( textObject != null ){
			KTUIDrawFont font = textObject.GetComponent<KTUIDrawFont>();
			if ( font != null ){
				cursorObject.transform.localPosition = font.m_rCursorPositionH;
				if ( !font.IsUseRect ){
					cursorObject.transform.localPosition = new Vector3(
						cursorObject.transform.localPosition.x + rCursorBasePosition.x + 0.05f,
						cursorObject.transform.localPosition.y + rCursorBasePosition.y + 0.03f,
						cursorObject.transform.localPosition.z );
				}else{
					cursorObject.transform.localPosition = new Vector3(
						cursorObject.transform.localPosition.x + font.transform.localPosition.x + 0.05f,
						cursorObject.transform.localPosition.y + font.transform.localPosition.y + 0.05f,
						cursorObject.transform.localPosition.z );
				}
				cursorObject.transform.localScale = font.m_rCursorScaleH;
			}
		}
	}

	/// <summary>
	/// 他のEditBoxのフォーカスを外す
	/// </summary>
	public void CheckOtherEdit()
	{
		foreach( KTUIEditBox c in currentInputBox )
		{
			if ( c != null && c != this ){
				c.OtherFocus();
			}
		}
	}

	public void OtherFocus()
	{
		string viewText = text;
		if ( text.Length > 0 && IsMask ){
			viewText = string.Empty;
			for ( int i = 0; i < text.Length; i++ ){
				viewText += "*";
			}
		}
		textObject.ChangeText( viewText );
		Inactivate();
		if ( objReceiver != null ){
			objReceiver.SendMessage( "OnMsgExit", text, SendMessageOptions.DontRequireReceiver );
		}
	}

	public void ActiveInputText( string strInputText )
	{
		string viewText = strInputText;
		if ( strInputText.Length > 0 && IsMask ){
			// 最後の一文字以外は伏せる
			viewText = string.Empty;
			for ( int i = 0; i < strInputText.Length - 1; i++ ){
				viewText += "*";
			}
			viewText += strInputText.Substring( strInputText.Length - 1, 1 );
		}
		textObject.ChangeText( viewText );
	}

	public void SetCursor( bool bVisible )
	{
		if ( bVisible ){
			Cursor.SetCursor( cursorTexture, cursorHotspot, CursorMode.Auto );
		}else{
			Cursor.SetCursor( null, new Vector2( 0, 0 ), CursorMode.Auto );
		}
	}
#endregion
}
