using UnityEngine;
using System.Collections;
#if !UNITY_3_5
using System.Collections.Generic;
#endif

public class KTUIButton : ExMonoBehaviour
{
	public static string szOnlyArrowedButton;

	public enum ButtonState 
	{
		None = 0,
		Normal,		//通常状態
		Over,		//マーカー上
		Push,		//押し込み中
		Disable,	//無効
		Highlighted,	//ハイライト
		Max
	}

	public enum Type
	{
		Normal = 0,	//照光無し
		Toggle,	//押すと押し込まれたままになる
		Repeat,	//押し込んでいる間、照光
		Multi,	//押した直後から待機無し
	}

	private const float fPushTime = 0.1f;	//ボタンの押し込みにかかる時間

	public bool isFlashOnPush = true;	//ボタンらしいフラッシュをONにするか
	public float animePower = 1f;	//アニメの強さ

	public GameObject messageReciever;	//メッセージの送信先

	private Sprite button_main;	//使用中のボタンの画像

	public float pushDelayMin = 0.3f;	//ボタンを押したら、次に押せるようになるまでの時間

	public GameObject objFlashOnPush;	//Pushのときに明滅させるオブジェクト
	public GameObject[] objFlashOnPushMulti;	//複数設定時

	public float lightAnimeCycle = 0f;	//サイクルが0より大きい時は、ボタン照光のパルスが回る
	public float lightAnimePower = 1f;
	public Sprite button_disable;	//ボタン機能がない
	public Color color_disable = new Color(0.35f, 0.35f, 0.35f, 1f);
	public float disableAlpha = 0.65f;		//ボタン機能無いときの透過レート
	public bool isUseDisablePlate = true;	//クローン作って描画するか
	public Vector2 button_disable_move = Vector2.zero;
	public Vector2 repeatSpeed = new Vector2(0.5f, 0.1f);	//次の信号を送る閾値(）
	public GameObject[] ignoreDisable = null;	//ignore processing button disable.
	public GameObject textObject = null;    // change text object.

	//SE
	public SE_ID se_ButtonDown = SE_ID.Default;		//未指定ならデフォルト
	public SE_ID se_ButtonEnabled = SE_ID.None;		//無効化されたら
	public SE_ID se_ButtonDisable = SE_ID.Default;	//Disableボタンを押したとき
	private float pushDelay = -1f;

	public float pushLongWaitMin = 0.5f;

	public Type type; //押下タイプ
	public ProgressManager.Condition progressCondition;

	public bool isSystemButton = false; // システム的なButton、現状、メニュー表示を行いたくないときに使う
	protected bool isMousePush = false;

	protected bool isMouseEnter = false;	//マウスが中に入っている

	protected ButtonState state = ButtonState.Normal;	//ボタンの状態
	public float fPushRate = 0f;	//ボタンが押し込まれている度合い
	private Vector3 positionOrg;	//移動する足場の為のstarヤー位置の保険
	private MouseCollider boxCollider;	//衝突判定オブジェクトをキャッシュ

	public bool isDisable = false;	//ボタンとして使えない（灰色になる）
	public bool on{ get; set; }
    public bool disable{ get { return boxCollider == null || isArrowedButton() == false || isDisable; } set { isDisable = value; } }
    public bool enable { get { return disable == false; } set { disable = !value; } }

	public AudioClip se_ButtonDownClip;
	public bool escapeShortcut = false;
	public bool process_children = false;

	private bool isProceessText = true;
	public bool process_text { get { return isProceessText; } set { isProceessText = value; } }
	private float fDisableRate = 0f;

	private float m_fPushTime = 0f;
	private float pushWait = 0f;
	private float pushLongWait = 0f;

	private string onlyArrowedButton { get{ return isSystemButton ? null : szOnlyArrowedButton;} set{ szOnlyArrowedButton = value;} }
	public bool isPushOnce=false;
	private bool isPushButton=false;

	private KTUISynchroTime lightAnimeTime=null;
	private GameObject[] objDisabler = null;
	public GameObject[] objDisable{ get{ return objDisabler; } set{ objDisabler = value; }}

	private Renderer objRenderer = null;

	public bool isHighlightParamAutoset = true;
	public Color color_highlight = new Color(1f, 1f, 1f, 0.6f);
	public Sprite[] button_highlight;
	[HideInInspector] public bool isHighlighted = false;
	private GameObject[] objHighlighter;

	private void KeepCompilerQuiet()
	{
		if (objHighlighter != null) { }
	}

	protected void OnEnable()
	{
		if (isPushButton)
		{
			GameWorkData.Instance.bAllButtonDisable = false;
			isPushButton = false;
		}
	}
	protected void OnDisable()
	{
		if (isPushButton)
		{
			GameWorkData.Instance.bAllButtonDisable = false;
			isPushButton = false;
			pushDelay = -1f;
			RemovePushAnime();
		}
	}

	//初期化
	protected override void OnAwake() 
	{
		base.OnAwake();

		if (name == "Back" || name == "Cancel" || escapeShortcut)
			this.Hook_BackButton();

		this.objRenderer = gameObject.GetComponent<Renderer>();
		if (this.objRenderer is SpriteRenderer)
		{
			button_main = (objRenderer as SpriteRenderer).sprite;
			if (button_disable == null)
				button_disable = button_main;
		}

		this.boxCollider = this.gameObject.GetCollider();
		if (this.boxCollider == null)
        {
			this.boxCollider = this.gameObject.AddComponent<MouseCollider>();

			Rect bound = this.gameObject.GetBound();
			this.boxCollider.size.x = bound.width;
			this.boxCollider.size.y = bound.height;
			this.boxCollider.center = bound.center;
		}
	}

	public void SetButtonSprite(Sprite sprite, bool isForceChangeDisable = false)
    {
		if (button_main == button_disable || isForceChangeDisable)
			button_disable = sprite;
		button_main = sprite;

		if (objRenderer is SpriteRenderer)
			(objRenderer as SpriteRenderer).sprite = sprite;
	}

	//破棄されるときに必ず呼ばれる
	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();

		if (isPushButton)
		{
			GameWorkData.Instance.bAllButtonDisable = false;
		}
	}
	protected override void OnStart() 
	{
		base.OnStart();

		//------------
		//初期化とか
		this.positionOrg = this.transform.localPosition.Duplicate();
		if (disable)//ボタンを無効にしてたら、フェードレートを最大に
		{
			fDisableRate = 1f;
		}
		else
		{
			fDisableRate = 0f;
		}
	}

	private void SendPushMessage()
    {
		if (this.messageReciever != null)
		{
			if (this.enable || this.type == Type.Multi)
			{
				if (this.isPushOnce)
				{
					disable = true;
				}
				this.messageReciever.SendMessage("OnPushButton", this.name, SendMessageOptions.DontRequireReceiver);//メッセージ送信
			}
		}		
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if(pushDelay > 0f)
		{
			pushDelay -= Time.deltaTime;
			//StageSelect動作中の場合はメッセージ送信を後まわし
			if(pushDelay <= 0f && messageReciever != null)
			{
				if (!IsDisableKey())
				{
					if(onlyArrowedButton != null && name == onlyArrowedButton)
						onlyArrowedButton = null;
					GameWorkData.Instance.bAllButtonDisable = false;//凍結前に解除
					isPushButton = false;
					SendPushMessage();
				}
			}
		}

		if (pushWait >= 0f)
		{
			pushWait -= Time.deltaTime;
		}

		if (pushLongWait >= 0f)
		{
			pushLongWait -= Time.deltaTime;
		}

		if (isPushButton)
		{
			if (pushDelay <= 0 && pushWait <= 0)
			{
				GameWorkData.Instance.bAllButtonDisable = false;
				isPushButton = false;
			}
		}
		//プロセッシング条件（ボタンの機能無効）
		if (progressCondition != ProgressManager.Condition.None)
		{
			enable = (ProgressManager.IsEnabled (progressCondition, 0));
		}

		Vector3 linkDelta = Vector3.zero;	//一緒に動くオブジェクトの相対的な移動量

		ButtonState new_state = GetState ();

		if (this.state == ButtonState.Disable && new_state != ButtonState.Disable)
		{//ボタン有効化時

			if (se_ButtonEnabled != SE_ID.None && se_ButtonEnabled != SE_ID.Default)
				SoundManager.Instance.PlaySE(se_ButtonEnabled, 1f);
		}

		this.fDisableRate = GameMath.MoveValue
			(fDisableRate, new_state == ButtonState.Disable ? 1f : 0f, Time.deltaTime / 0.350f);

		float slope = fDisableRate * fDisableRate;	//補間の変化が曲線になって見えるように乗する
		Vector3 disable_delta = new Vector3(button_disable_move.x * slope, button_disable_move.y * slope, 0f);
		linkDelta += disable_delta;

		//マウスが乗ってる状態でRepeta稼動中等
		if (this.type == Type.Repeat && this.isMousePush && this.enable)
		{
			this.m_fPushTime += Time.deltaTime;		//信号を送るまでの時間	

			//一定時間を超えたので信号を送ります
			if (this.m_fPushTime >= this.repeatSpeed.x)
			{
				this.SendPushMessage();						//プッシュを送る
				this.m_fPushTime -= this.repeatSpeed.y;		//押し始めてから信号を送るまでの時間を少しだけ短くします。
			}
		}

		if (this.objRenderer is SpriteRenderer && new_state != state)
        {
			switch (new_state)
			{
				case ButtonState.Normal:
				case ButtonState.Over:
				case ButtonState.Push:
					(objRenderer as SpriteRenderer).sprite = button_main;
					break;
				case ButtonState.Disable:
					(objRenderer as SpriteRenderer).sprite = button_disable;
					break;
            }
        }

		//
		if (new_state == ButtonState.Disable 
			&& this.objDisabler == null	//未生成
			&& this.isUseDisablePlate)
		{
			float z = gameObject.GetTopZ(ignoreDisable, float.MaxValue) - 0.01f;

			var obj_list = this.GetOverlayPlateBase();
			if (obj_list != null)
			{
				this.objDisabler = new GameObject[obj_list.Length];
				bool is_created = false;
				for (int i = 0; i < obj_list.Length; ++i)
                {
					this.objDisabler[i] =
						obj_list[i].CreateDisablePlate(z);
					if(this.objDisabler[i] != null)
					{
						is_created = true;
						this.objDisabler[i].SetObjectAlpha(disableAlpha);
					}
                }
				if (!is_created)
				{
					this.objDisabler = null;
				}
			}
		}

		if (state != new_state)
		{
			if (new_state == ButtonState.Disable)
			{
				if (objDisabler != null)
				{
					foreach (var dable in objDisabler)
					{
						if (dable != null)
							dable.SetActive(true);
					}
				}
			}
			else
            {
				if (objDisabler != null)
				{
					foreach (var dable in objDisabler)
					{
						if (dable != null)
							dable.SetActive(false);
					}
				}
			}
		}

			state = new_state;
		
		if (state == ButtonState.Push)
		{//ボタンを押した

			fPushRate += Time.deltaTime / fPushTime;
			if (fPushRate > 1f)
			{
				fPushRate = 1f;
			}

		}
		else
		{//押してない
			fPushRate -= Time.deltaTime / fPushTime;

			if (fPushRate < 0f)
			{
				fPushRate = 0f;
			}
		}

		float push;
		if (state == ButtonState.Push)
        {
			push = 1f - fPushRate;
			push *= push * push;
			push = 1f - push;
		}
		else
			push = fPushRate * fPushRate * fPushRate;

		//click upate
		this.transform.localPosition = positionOrg + linkDelta;

		if( lightAnimeCycle>0.01f && enable )
		{//ライトアニメが有効（でかつボタンが有効）
			this.lightAnimeTime = KTUIGlobalSynchroTime.Instance.buttonAnime.Get(lightAnimeCycle,this.lightAnimeTime);
			if(this.lightAnimeTime.IsTurn())
			{
				PushAnime(-1,lightAnimePower*0.75f,KTUIButtonAnime.Type.FlashOver);
			}
		}
	}

	private void Enable(bool isEnable)
	{
	}

	private bool isArrowedButton()
    {
		//矢印押下してない状態で実行
		if (onlyArrowedButton != null && name != onlyArrowedButton)
		{		
			return false;
		}

		if (GameWorkData.Instance != null && !isSystemButton)
		{
			if (GameWorkData.Instance.specialRule.isLineFix)
			{
				return false;
			}
		}

		return true;
    }

	protected ButtonState GetState()
	{
		if (disable)
			return ButtonState.Disable ;

		if (this.type == Type.Toggle && this.on)	//トグル型で押されてトグルボタンがオンになってる・・・
			return ButtonState.Push;

		if (this.isMousePush)
		{
			if (isMouseEnter)
				return ButtonState.Push;
			else
				return ButtonState.Over;
		}
		else
        {
			if (isMouseEnter)
				return ButtonState.Over;
			else
				return ButtonState.Normal;
        }
	}


	//ボタンの文字列変更
	public void SetButtonText(string text)
	{
		if (textObject != null)
		{
			textObject.ChangeText(text);
		}
	}

	//ボタンの文字列カラー変更
	public void SetButtonTextColor(Color color)
	{
		if (textObject != null)
		{
			textObject.SetObjectColor(color);
		}
	}

	//ボタンを無効にのみ
	public void SetButtonDisableOnly()
	{
		this.isDisable = true;
	}

	//ボタンを押した音を鳴らす
	private void PlayPushSE()
    {
		if (se_ButtonDownClip != null)
		{
			//登録しているSE
			SoundManager.Instance.PlaySE(se_ButtonDownClip, 1f);
		}
		else if (se_ButtonDown != SE_ID.None)
		{//押したときの音が設定されている
			SE_ID se = SE_ID.ID_Start;
			if (se_ButtonDown != SE_ID.Default)
			{//音が登録されている
				se = se_ButtonDown;
			}
			else if (string.Compare(name, "Back", true) == 0)//名前で比較
			{
				se = SE_ID.ButtonCancel;
			}
			else if (string.Compare(name, "Cancel", true) == 0)//名前で比較
			{
				se = SE_ID.Global_Dialog;
			}

			SoundManager.Instance.PlaySE(se, 1f);
		}
	}

	//ボタンをdisableの状態で押したときにならす
	private void PlayDisableSE()	
	{
		if (se_ButtonDisable != SE_ID.None)
		{//押したときの音が設定されている
			SE_ID se = SE_ID.ButtonError;
			if (se_ButtonDisable != SE_ID.Default)
			{//音が登録されている
				se = se_ButtonDisable;
			}
			SoundManager.Instance.PlaySE(se, 1f);
		}
	}

	//ドラッグ開始が開始された
	protected virtual void OnMouseEvent_SlideStart(MouseManager_EventParam p)
	{

	}

	//ドラッグ開始が開始された
	protected virtual void OnMouseEvent_SlideEnd(MouseManager_EventParam p)
	{

	}

	//ドラッグされた
	protected virtual void OnMouseEvent_Sliding(MouseManager_EventParam p)
	{

	}

	//マウスがこのオブジェクトで押された
	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
		//先送りにされたメッセージ送信
		if (IsCancelObjcectCheck() == true)
		{
			//待機中の固着防止
			if (p.device != null)
			{
				p.device.CancelObject();
			}
			return;
		}

		if (this.pushDelay <= 0f)
		{
			this.isMousePush = true;
			this.isMouseEnter = true;	//そら、生きてるから
			this.m_fPushTime = 0f;

			if (this.messageReciever != null)
			{//送信先を決めないと成立しないよ。
							
				this.messageReciever.SendMessage("OnPushButtonImmediate", this.name, SendMessageOptions.DontRequireReceiver);//メッセージ送信
				if (this.type == Type.Repeat)
				{//連続押しボタン
					//元のアニメやSEとか
					this.PushAnime(1, 1f,KTUIButtonAnime.Type.Both);
					if (disable)
						PlayDisableSE();
					else
						PlayPushSE();
					this.SendPushMessage();
				}
                else
                {
					if (gameObject.activeInHierarchy)
					{
						this.isPushButton = true;
					}
				}
			}
		}

	}

	//マウスがこのオブジェクト上で離された（一リリース）
	public override void OnMouseEvent_MouseUp( bool isThis, MouseManager_EventParam p)
	{
		if (isThis && isMouseEnter && isMousePush)
		{
			if (disable && (type != Type.Repeat) && (type != Type.Multi))
			{//ボタンを無効になっている
				PlayDisableSE();
			}
			else
		    {
				if (this.type == Type.Toggle)
					on = !on;

				if (this.messageReciever != null)
				{//送信先を決めないと成立しないよ。
					if (this.type != Type.Repeat)
					{
						//元のアニメやSEとか
						this.PushAnime(1,1f,KTUIButtonAnime.Type.Both);
						PlayPushSE();

						this.pushWait = pushDelayMin;
						if (pushWait <= 0f)
						{
							if(onlyArrowedButton != null && name == onlyArrowedButton)
								onlyArrowedButton = null;
							this.SendPushMessage();
							GameWorkData.Instance.bAllButtonDisable = false;
							isPushButton = false;
						}
						else if (gameObject.activeInHierarchy)
						{
							this.pushDelay = this.pushWait;
							GameWorkData.Instance.bAllButtonDisable = true;
							isPushButton = true;
						}
					}
				}
			}
		}
		this.isMousePush = false;
	}

	protected virtual void OnMouseEvent_LongTouch(MouseManager_EventParam p)
	{
		if (pushLongWait > 0)
			return;

		if (this.messageReciever != null)
		{
			//メッセージ送信
			messageReciever.SendMessage("OnPushButtonLong", this.name,SendMessageOptions.DontRequireReceiver);//メッセージ送信
			pushLongWait = pushLongWaitMin;
		}
	}

	//マウスがRectの範囲に入った
	//Rect領域より判定した、自動的な入ったイベントのみ
	
	public override void OnMouseEvent_MouseEnter(MouseManager_EventParam p)
    {
		if (enable && this.messageReciever != null)
		{
			this.messageReciever.SendMessage("OnOverButton", this.name, SendMessageOptions.DontRequireReceiver);//メッセージ送信
            
		}
		this.isMouseEnter = true;
	}
	public override void OnMouseEvent_MouseExit(MouseManager_EventParam p)
	{
		if (enable && this.messageReciever != null)
		{
			this.messageReciever.SendMessage("OnExitButton", this.name, SendMessageOptions.DontRequireReceiver);//メッセージ送信
            
		}
		this.isMouseEnter = false;
	}

	//ドラッグの開始
	private void OnSlideStart(MouseManager_EventParam p)
	{
		this.OnMouseEvent_SlideStart(p);
	}

	//ドラッグの終了
	private void OnSlideEnd(MouseManager_EventParam p)
	{
		this.OnMouseEvent_SlideEnd(p);
	}

	//ドラッグの動作中
	private void OnSliding(MouseManager_EventParam p)
	{
		this.OnMouseEvent_Sliding(p);
	}

	private void OnLongTouch(MouseManager_EventParam p)
	{
		this.OnMouseEvent_LongTouch(p);
	}

    public override IEnumerator OnPushBackButton()
    {
		//iPhoneで戻るボタン押した場合はコレ
		if (enable)
		{
			if(onlyArrowedButton != null && name == onlyArrowedButton)
				onlyArrowedButton = null;

			if (messageReciever != null)
			{
				yield return new WaitForFixedUpdate();
				this.SendPushMessage();
				GameWorkData.Instance.bAllButtonDisable = false;
				isPushButton = false;
			}
		}

		yield break;
	}
	//----------------
	//ボタンが機能しているときに見た目を変化させるオブジェクト（押し込み線を表示しているオブジェクト）
	private GameObject[] GetOverlayPlateBase()
    {
		if (objFlashOnPush != null)
			return new GameObject[] { objFlashOnPush};
		else if (objFlashOnPushMulti != null && objFlashOnPushMulti.Length>0)
			return objFlashOnPushMulti;
		return new GameObject[] { gameObject };
    }

	//ボタンの事を表現するアニメ
	private void PushAnime(int layerOffset = 1, float power = 1f, KTUIButtonAnime.Type type = KTUIButtonAnime.Type.Both)
	{
		if (this.isFlashOnPush)
        {
			var obj_list = this.GetOverlayPlateBase();
			if (obj_list != null)
			{
				foreach (var obj in obj_list)
					obj.AddPushAnime(layerOffset, this.animePower * power, type);
			}
        }
    }

	private void RemovePushAnime()
    {
		var obj_list = this.GetOverlayPlateBase();
		if (obj_list != null)
		{
			foreach (var obj in obj_list)
				obj.RemovePushAnime();
		}
	}

	//送れてるメッセージの動作タイミング
	public bool IsCancelObjcectCheck()
	{
		return (GameWorkData.Instance.bAllButtonDisable || isPushButton);
	}


	//UIが変更されたときなどにリセットする
	public void ResetPositionOrg()
	{
		this.positionOrg = this.transform.localPosition.Duplicate();
	}

	//ボタンを押したことにする（デバッグ用）
    [System.Diagnostics.Conditional("DEBUG_NAVIGATION")]
    public void DebugAutoTap()
    {
		if(GetState() == ButtonState.Disable )
			return ;
		if(GetState() == ButtonState.Push )
			OnMouseEvent_MouseUp(true,null);
        else
        {
			if (IsCancelObjcectCheck() == true)
				return;

			OnMouseEvent_MouseDown(null);
		}
	}
}
