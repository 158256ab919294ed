/*
 * Provides one persistent UI root whose instance is kept in a static field, so static methods
 * anywhere in the game can clone dialog, status, selection and sort-panel prefabs and get back the
 * configured component. It also runs a shared "processing" overlay whose visibility is
 * reference-counted across callers. Progress sources can be attached to that overlay, and they
 * slide a text object each frame from OnUpdate. ExecScriptCoroutine runs a server-driven exchange:
 * it sends the accumulated work data, receives one command, shows the matching blocking dialog,
 * stores the answer under a key and repeats. It stops on a Finish command, a cancel or an error.
 * Every static helper reaches the scene through __root, so a KTUIRoot must exist before any of
 * them is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each public factory comes in two forms: an instance method ending in Indirect and a static
/// wrapper that forwards through __root, so callers never hold a reference. CameraBase supplies the
/// OnAwake and OnUpdate hooks overridden below.
/// </summary>
public class KTUIRoot : CameraBase {
    /// <summary>
    /// Layer number given to the buttons built by CreateButtonIndirect and
    /// Create4StateButtonIndirect.
    /// </summary>
    public int					layerGUI_ID;				// GUIを描画するレイヤー
    public Material				materialSprite;				// スプライトに使用するマテリアル
    /// <summary>
    /// Cloned by CreateFadeIndirect, which reads a KTUIFade component from the clone without a null
    /// check, so the prefab must carry one.
    /// </summary>
    public GameObject			fadeWindow;					// フェード表示用プレハブ
    /// <summary>
    /// OnAwake tints this overlay's KTUIFade to black at 0.75 alpha. ShowProcessing activates it
    /// and starts a fade, and HideProcessing fades it out. TempHideProcess and
    /// RestoreTempHideProcess switch it off and on directly.
    /// </summary>
    public GameObject			processingFade;					// 処理中表示用フェード
    /// <summary>
    /// Slid along x by UpdateProgressingText to reflect combined progress, and switched on and off
    /// together with processingFade.
    /// </summary>
    public GameObject			processingText;					// 処理中表示用テキスト
    /// <summary>
    /// Deactivated by UpdateProgressingText whenever no progress source is registered.
    /// </summary>
    public GameObject			processingPercent;					// プログレスバーの%表示
    public GameObject			yesNoObject;				// YesNoメニュー用プレハブ
    public GameObject			yesNoOtherObject;				// YesNoメニュー用プレハブ
    public GameObject			inputNumObject;				// 数値入力メニュー用プレハブ
    public GameObject			inputNumDetailObject;		// 数値入力メニュー用プレハブ
    public GameObject			listSelectObject;			// リスト選択メニュー用プレハブ
    public GameObject			giftSelectObject;			// リスト選択メニュー用プレハブ
    public GameObject			inputTextObject;			// 文字入力メニュー用プレハブ
    public GameObject			msgPopupObject;				// 電話っぽいメッセージポップアップ用プレハブ
    public GameObject			msgPopupLObject;				// 電話っぽいメッセージポップアップ(横長)用プレハブ
    public GameObject			playerStatusObject;			// プレイヤーステータス表示用プレハブ

	public GameObject			playerStatusBattleObject;	// プレイヤーステータス(バトル)表示用プレハブ

    public GameObject			playerSelectObject;			// プレイヤー選択メニュー用プレハブ
    public GameObject			playerSelectGridObject;		// プレイヤー選択メニュー用プレハブ
    public GameObject			itemSelectObject;			// アイテム選択メニュー用プレハブ
    public GameObject			WeaponSelectObject;			// 武器選択メニュー用プレハブ
    public GameObject			simpleSelectObject;			// シンプルな選択メニュー用プレハブ
    public GameObject			itemStatusObject;			// アイテムステータス表示用プレハブ
    public GameObject			chargeWindowObject;			// 精霊石チャージメニュー用プレハブ
    public GameObject			sortSettingObject;			// ソート設定用プレハブ
    public GameObject			friendInfoObject;			// フレンド情報用プレハブ
    public GameObject			friendInfoWithMsgObject;	// フレンド情報用プレハブ(メッセージ付き)
    public GameObject			battleEnemyStatusObject;	// バトル時の敵ステータス
    public GameObject			paymentYesNoObject;	        // 支払い確認
    public GameObject			itempackYesNoObject;	    // 支払い確認
    public GameObject			itempackListYesNoObject;	    // 支払い確認
    public GameObject			premiumserviceYesNoObject;	// 支払い確認
    public GameObject			costExpireYesNoObject;			// ガチャコスト時間経過
    public GameObject stoneNoticeObject; //精霊石の使用確認画面
    public GameObject LimitBraekObject;//リミットブレイク
    public GameObject shopSortSettingObject;	    // ソート設定用プレハブ
    public GameObject filterSettingObject;			// フィルター設定用プレハブ
	public GameObject			powerSelectObject;			// パワー選択用プレハブ
    public GameObject			playerSelectYesNoLongObject;	// プレイヤー選択確認
    public GameObject			playerSortSettingObject;	// ソート設定用プレハブ
    public GameObject			warGodStatusObject;			// 軍神ステータス表示用プレハブ
    public GameObject			rankingGroupSelectObject;		// グループ選択メニュー
    public GameObject			dungeonConditionDetail;			// ダンジョンの開始条件詳細画面
    public GameObject			equipSortSettingObject;	// ソート設定用プレハブ
    public GameObject			yesNoRecoverObject;			//回復アイテム付きYesNoダイアログ
    public GameObject			scriptInputBoxObject;		// 入力ボックス用プレハブ
    /// <summary>
    /// Chooses how ShowProcessing starts the overlay. Fade calls FadeStart(true) and KeyFade calls
    /// KeyFade(). None only activates the overlay object and starts neither.
    /// </summary>
    public enum ProcessingFadeType {
        None,
        Fade,
        KeyFade,
    }

    /// <summary>
    /// Only ShowProcessingDelay checks this for null. Every other static method dereferences it
    /// directly, so a KTUIRoot must have been constructed first.
    /// </summary>
    private static KTUIRoot __root;
    /// <summary>
    /// Reference count of outstanding ShowProcessing calls, shared by all callers. The overlay is
    /// set up on the step from 0 to 1 and torn down when HideProcessing brings the count back to 0
    /// or below.
    /// </summary>
    private static int nProcessingShowCount;
    /// <summary>
    /// Holds the progress sources added by ShowProcessing and removed by HideProcessing. Duplicates
    /// are allowed, and Remove drops only the first match, so each show with a source needs a hide
    /// with that same source.
    /// </summary>
    private ArrayList progressShowRateList = new ArrayList();

    /// <summary>
    /// Records the component in __root as soon as the engine constructs it, so the static API
    /// points at the most recently constructed KTUIRoot.
    /// </summary>
    private KTUIRoot()
    {
        __root = this;
    }
    
    /// <summary>
    /// Returns __root, which stays null until a KTUIRoot has been constructed.
    /// </summary>
    public static KTUIRoot Instance
    {
        get {
            return __root;
        }
    }


    protected override void OnAwake()
    {
        // Keeps this object across scene loads, so __root and the prefab references stay valid
        // after a scene change.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        base.OnAwake();
        // The tint is applied once at startup. ShowProcessing and ChangeProcessing only start
        // fades on the overlay and do not reset its colour.
        this.processingFade.GetComponent<KTUIFade>().color = new Color(0.0f, 0.0f, 0.0f, 0.75f);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Runs after the base update and passes this frame's delta time, so the progress text
        // eases a little each frame instead of jumping.
        UpdateProgressingText(Time.deltaTime);
    }

    /// <summary>
    /// Places processingText according to the product of all registered progress values. fTime
    /// scales the step handed to GameMath.MoveValue. Calls from ShowProcessing and HideProcessing
    /// use the default of 100, which gives a step argument of 500 instead of a per-frame amount.
    /// </summary>
    void UpdateProgressingText(float fTime = 100f)
    {
        if (this.progressShowRateList.Count > 0) {
            // Starts at 1 and multiplies in each source's GetProgress result. Entries that do not
            // cast to ProgressInterface are skipped and leave the product unchanged. Example:
            // sources reporting 0.5 and 0.8 give 0.4.
            float fProgress = 1f;
            for (int i = 0; i < this.progressShowRateList.Count; i++) {
                ProgressInterface w = this.progressShowRateList[i] as ProgressInterface;
                if (w != null) {
                    fProgress *= w.GetProgress();
                }
            }

            // Maps progress onto x from -1.81 to 1.81. Progress 1 gives 1.81, 0.5 gives 1.81 - 0.5
            // * 3.62 = 0, and 0 gives -1.81. The product 0.4 above gives 1.81 - 0.6 * 3.62 =
            // -0.362.
            float offset = 1.810f - ((1.0f - fProgress) * 3.620f);
            float nowX = this.processingText.transform.localPosition.x;
            // Only movement to the right is eased. If the target lies left of the current x, for
            // example after a newly added source lowers the product, the text jumps straight to
            // it.
            if (nowX < offset) {
                nowX = GameMath.MoveValue(nowX, offset, fTime * 5.0f);
            } else {
                nowX = offset;
            }
            // y and z stay fixed at -3.32 and 1, so only x ever changes.
            this.processingText.transform.localPosition = new Vector3(nowX, -3.320f, 1f);
        } else {
            // With no sources left, the percent object is hidden and the text returns to the
            // full-progress position of x 1.81.
            this.processingPercent.SetActive(false);
            this.processingText.transform.localPosition = new Vector3(1.810f, -3.320f, 1f);
        }
    }

    //処理中表示をすべきかを返す関数
    public static bool isProcessingActive(){
        // True while at least one ShowProcessing call has not yet been matched by a HideProcessing
        // call.
        return (nProcessingShowCount > 0) ? true : false;
    }
	
	// 処理中マークを指定単位時間だけ遅れて表示する機能
	public class ShowProcessingDelay_Handle
	{
		/// <summary>
		/// Set by Finish, or by Update once the attached source reports finished. It is never
		/// cleared, so a handle finishes only once.
		/// </summary>
		bool isEnd;
		/// <summary>
		/// Optional source. When it is null, the handle finishes only through Finish.
		/// </summary>
		ProgressInterface showProgressRate = null;
		public ShowProcessingDelay_Handle(ProgressInterface p)
		{
			showProgressRate = p;
		}

		public void Update()
		{
			if (showProgressRate != null && showProgressRate.IsFinish()) {
				this.isEnd = true;
			}
		}
		public void Finish()
		{
			this.isEnd = true;
		}
		public bool IsFinish()
		{
			// Polls the progress source before answering, so a caller that only ever calls
			// IsFinish still sees a finished source.
			Update();
			return isEnd;
		}
	}
	
	/// <summary>
	/// Starts a coroutine that shows the processing overlay only if the work is still running after
	/// fDelay seconds, and hides it once the returned handle finishes. Callers must end the handle,
	/// either through Finish or a finishing rateShow, or the overlay stays up and the show count
	/// stays raised. When __root is null, the handle comes back without any coroutine, so nothing
	/// is ever shown.
	/// </summary>
	public static ShowProcessingDelay_Handle ShowProcessingDelay(float fDelay,bool isFade = true, ProgressInterface rateShow = null)
	{
		ShowProcessingDelay_Handle h = new ShowProcessingDelay_Handle(rateShow);
		
		if(__root != null){
			__root.StartCoroutine(ShowProcessingDelay_Func(fDelay, isFade,rateShow,h));
		}
		return h;
	}
	
	/// <summary>
	/// Waits by summing Time.deltaTime, so at about 60 frames per second a delay of 0.5 lasts about
	/// 30 frames. A delay of 0 or less skips the wait. Because StartCoroutine runs up to the first
	/// yield at once, ShowProcessing is then called before ShowProcessingDelay returns.
	/// </summary>
	private static IEnumerator ShowProcessingDelay_Func(float fDelay,bool isFade,ProgressInterface rateShow, ShowProcessingDelay_Handle handle)
	{
		float fTime = 0.0f;
		while (fTime < fDelay) {
			// 外からの終了要求を捕捉
			if (handle.IsFinish()) {
				// Ending here means the overlay was never shown, so no HideProcessing is owed.
				yield break;
			}
			fTime += Time.deltaTime;
			yield return null;
		}

		// 外からの終了要求を捕捉
		if (handle.IsFinish()) {
			// Checked once more after the loop, because the last frame of waiting may have
			// finished the handle.
			yield break;
		}
		
		// From here on, this coroutine owns one increment of the show count and one registration
		// of rateShow.
		ShowProcessing(isFade,rateShow);
		while(!handle.IsFinish()){
			yield return null;
		}
		// Passes the same rateShow, so the source registered by ShowProcessing is removed again
		// and the count drops by exactly one.
		HideProcessing(rateShow);
	}

    //処理中表示させる
    public static void ShowProcessing(bool isFade = true, ProgressInterface rateShow = null)
    {
		// true maps to ProcessingFadeType.Fade and false to KeyFade. None cannot be reached
		// through this overload.
		ShowProcessing(isFade?ProcessingFadeType.Fade:ProcessingFadeType.KeyFade,rateShow);
    }

    //処理中表示させる
    public static void ShowProcessing(ProcessingFadeType fadeType, ProgressInterface rateShow = null)
    {
        // A source is registered on every call, not only the first, and the text is repositioned
        // at once with the default time step.
        if (rateShow != null) {
            __root.progressShowRateList.Add(rateShow);
            __root.UpdateProgressingText();
        }

        // Only the first outstanding call sets up the overlay. Later calls only raise the count,
        // so their fadeType is ignored; ChangeProcessing is the way to restart the fade.
        if (nProcessingShowCount == 0) {
            __root.processingFade.SetActive(true);
            // ProcessingFadeType.None matches no case, so the overlay stays active with whatever
            // fade state it already had.
            switch(fadeType){
				case ProcessingFadeType.Fade:
					__root.processingFade.GetComponent<KTUIFade>().FadeStart(true);
					break;
				case ProcessingFadeType.KeyFade:
					__root.processingFade.GetComponent<KTUIFade>().KeyFade();
					break;
			}
            __root.processingText.SetActive(true);
        }
        // Incremented after the zero test, so that test sees the count from before this call.
        ++nProcessingShowCount;
    }

    //処理中表示を切り替える
    public static void ChangeProcessing(bool isFade = true)
    {
        // Does nothing while no processing display is outstanding, so it cannot bring the overlay
        // up on its own.
        if (nProcessingShowCount > 0) {
            if (isFade) {
                __root.processingFade.GetComponent<KTUIFade>().FadeStart(true);
            } else {
                __root.processingFade.GetComponent<KTUIFade>().KeyFade();
            }
        }
    }

    //処理中に表示させていたものを消去する
    public static void HideProcessing(ProgressInterface rateShow = null)
    {
        // Only the first matching entry is removed. Passing null here after showing with a source
        // leaves that source registered and still moving the text.
        if (rateShow != null) {
            __root.progressShowRateList.Remove(rateShow);
            __root.UpdateProgressingText();
        }

        // Every call decrements, including unmatched ones. The count is clamped back to 0 below,
        // so an extra hide does not make a later show skip the overlay setup.
        --nProcessingShowCount;
        if (nProcessingShowCount <= 0) {
            // The overlay is faded out with FadeEnd(false) rather than deactivated, while the text
            // is switched off at once. An extra call at count 0 runs this step again.
            __root.processingFade.GetComponent<KTUIFade>().FadeEnd(false);
            __root.processingText.SetActive(false);
            nProcessingShowCount = 0;
        }
    }

    //処理中に表示させていたものを一時的に非表示にする
    public static void TempHideProcess()
    {
        // Switches the objects off without touching the count or the source list, so a later
        // HideProcessing or RestoreTempHideProcess still balances.
        if (nProcessingShowCount > 0) {
            __root.processingFade.SetActive(false);
            __root.processingText.SetActive(false);
        }
    }

    //一時的に非表示にしていたものを再度表示する
    public static void RestoreTempHideProcess()
    {
        // Shows the objects again only while a show is still outstanding. If every show was hidden
        // in the meantime, they stay off.
        if (nProcessingShowCount > 0) {
            __root.processingFade.SetActive(true);
            __root.processingText.SetActive(true);
        }
    }

    /// <summary>
    /// Builds a sprite button directly under this root on the GUI layer. position is applied as a
    /// world position after parenting, and the new KTUIButton takes reciever as its message target.
    /// </summary>
    public GameObject CreateButtonIndirect(string name, GameObject reciever, Sprite sprite, Vector3 position, Vector3 scale)
    {
        // ゲームオブジェクトを作成しスプライトを設定する
        GameObject obj = new GameObject(name);
        obj.transform.parent = this.gameObject.transform;
        obj.layer = this.layerGUI_ID;
        obj.transform.position = new Vector3(position.x, position.y, position.z);
        obj.transform.rotation = Quaternion.identity;
        obj.transform.localScale = new Vector3(scale.x, scale.y, scale.z);
        SpriteRenderer renderer = obj.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite;
        renderer.color = Color.white;

        KTUIButton uiButton = obj.AddComponent<KTUIButton>();
        uiButton.messageReciever = reciever;

        return obj;
    }

    /// <summary>
    /// Static form of CreateButtonIndirect. It throws if no KTUIRoot has been constructed, because
    /// __root is used without a check.
    /// </summary>
    public static GameObject CreateButton(string name, GameObject reciever, Sprite sprite, Vector3 position, Vector3 scale)
    {
        return __root.CreateButtonIndirect(name, reciever, sprite, position, scale);
    }

    /// <summary>
    /// Works like CreateButtonIndirect but takes a sprite array. Index 0 is the sprite shown at
    /// creation and index 3 becomes the disabled sprite, so the array needs at least four elements
    /// or indexing throws.
    /// </summary>
    public GameObject Create4StateButtonIndirect(string name, GameObject reciever, Sprite[] sprite, Vector3 position, Vector3 scale)
    {
        // ゲームオブジェクトを作成しスプライトを設定する
        GameObject obj = new GameObject(name);
        obj.transform.parent = this.gameObject.transform;
        obj.layer = this.layerGUI_ID;
        obj.transform.position = new Vector3(position.x, position.y, position.z);
        obj.transform.rotation = Quaternion.identity;
        obj.transform.localScale = new Vector3(scale.x, scale.y, scale.z);
        SpriteRenderer renderer = obj.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite[0];
        renderer.color = Color.white;
        
        KTUIButton uiButton = obj.AddComponent<KTUIButton>();
        uiButton.messageReciever = reciever;
        uiButton.button_disable = sprite[3];
        uiButton.color_disable = Color.white;

        return obj;
    }

    public static GameObject Create4StateButton(string name, GameObject reciever, Sprite[] sprite, Vector3 position, Vector3 scale)
    {
        return __root.Create4StateButtonIndirect(name, reciever, sprite, position, scale);
    }

    /// <summary>
    /// Clones fadeWindow under objParent at x 0, y 0 and the parent's z plus fZOffset. For example,
    /// a parent at z 5 with an offset of -0.5 puts the fade at z 4.5.
    /// </summary>
    public KTUIFade CreateFadeIndirect(GameObject objParent, float fZOffset = 0.0f)
    {
        GameObject obj = GameObject.Instantiate(this.fadeWindow);
        obj.transform.parent = objParent.transform;
        obj.transform.position = new Vector3(0.0f, 0.0f, objParent.transform.position.z + fZOffset);
        obj.transform.rotation = Quaternion.identity;

        // If GetCollider finds no collider on the clone, a full-screen MouseCollider of 1000 by
        // 1000 centred on zero is added. An existing collider is left as it is.
        MouseCollider mouseColl = obj.GetCollider();
        if (mouseColl == null) {
            mouseColl = obj.AddComponent<MouseCollider>();
            mouseColl.hitPlane = MouseCollider.HitPlane.FullScreen;
            mouseColl.size = new Vector2(1000.0f, 1000.0f);
            mouseColl.center = Vector2.zero;
        }

        KTUIFade fade = obj.GetComponent<KTUIFade>();
        // The fade reports to objParent. SetLayerChildAll runs last, after every component is in
        // place, with objParent as its argument.
        fade.messageReciever = objParent;
        obj.SetLayerChildAll( objParent );
        return fade;
    }

    public static KTUIFade CreateFade(GameObject objParent, float fZOffset = 0.0f)
    {
        return __root.CreateFadeIndirect(objParent, fZOffset);
    }

    /// <summary>
    /// Clones the yes/no prefab, instantiated with no parent, and stores reciever together with the
    /// yesMethod and noMethod names. noMethod defaults to null and activeButton defaults to Yes.
    /// </summary>
    public KTUIYesNo YesNoIndirect(string message, GameObject reciever, string yesMethod, string noMethod = null, SE_ID se = SE_ID.Default ,KTUIYesNo.ButtonID activeButton = KTUIYesNo.ButtonID.Yes)
    {
        GameObject obj = Instantiate(yesNoObject);
        KTUIYesNo yesno = obj.GetComponent<KTUIYesNo>();
        yesno.text = message;
        yesno.recieveObject = reciever;
        yesno.yesMethod = yesMethod;
        yesno.noMethod = noMethod;
        yesno.se_Open = se;
        yesno.activeButton = activeButton;
        return yesno;
    }

    /// <summary>
    /// Static wrapper. Like every static factory here, it forwards to __root and so needs the
    /// instance to exist.
    /// </summary>
    public static KTUIYesNo YesNo(string message, GameObject reciever, string yesMethod, string noMethod = null, SE_ID se = SE_ID.Default,KTUIYesNo.ButtonID activeButton = KTUIYesNo.ButtonID.Yes)
    {
        return __root.YesNoIndirect(message, reciever, yesMethod, noMethod, se, activeButton);
    }

    /// <summary>
    /// Three-choice form on yesNoOtherObject. It adds strOtherButton as the extra button text and
    /// otherMethod as a third handler name. otherMethod has no default, while noMethod still does.
    /// </summary>
    public KTUIYesNo YesNoOtherIndirect(string message, string strOtherButton, GameObject reciever, string yesMethod, string otherMethod, string noMethod = null, SE_ID se = SE_ID.Default, KTUIYesNo.ButtonID activeButton = KTUIYesNo.ButtonID.Yes)
	{
		GameObject obj = Instantiate(yesNoOtherObject);
		KTUIYesNo yesno = obj.GetComponent<KTUIYesNo>();
		yesno.text = message;
		yesno.strOtherButton = strOtherButton;
		yesno.recieveObject = reciever;
		yesno.yesMethod = yesMethod;
		yesno.noMethod = noMethod;
		yesno.otherMethod = otherMethod;
		yesno.se_Open = se;
		yesno.activeButton = activeButton;
		return yesno;
	}

	public static KTUIYesNo YesNoOther(string message, string strOtherButton, GameObject reciever, string yesMethod, string otherMethod, string noMethod = null, SE_ID se = SE_ID.Default, KTUIYesNo.ButtonID activeButton = KTUIYesNo.ButtonID.Yes)
	{
		return __root.YesNoOtherIndirect(message, strOtherButton, reciever, yesMethod, otherMethod, noMethod, se, activeButton);
	}

	/// <summary>
	/// Clones yesNoRecoverObject and fills a KTUIRecoverEnergyYesNo with three extra button texts
	/// next to the usual yes and no handler names.
	/// </summary>
	public KTUIRecoverEnergyYesNo YesNoRecoverIndirect(string message, string strRecoverButton, string strRecoverSubButton, string strRecoverSub2Button, GameObject reciever, string yesMethod, string noMethod = null, SE_ID se = SE_ID.Default,KTUIYesNo.ButtonID activeButton = KTUIYesNo.ButtonID.Yes)
	{
		GameObject obj = Instantiate(yesNoRecoverObject);
		KTUIRecoverEnergyYesNo yesno = obj.GetComponent<KTUIRecoverEnergyYesNo>();
		yesno.text = message;
		yesno.strRecoverButton = strRecoverButton;
		yesno.strRecoverSubButton = strRecoverSubButton;
		yesno.strRecoverSub2Button = strRecoverSub2Button;
		yesno.recieveObject = reciever;
		yesno.yesMethod = yesMethod;
		yesno.noMethod = noMethod;
		yesno.se_Open = se;
		yesno.activeButton = activeButton;
		return yesno;
	}
	
	public static KTUIRecoverEnergyYesNo YesNoRecover(string message, string strRecoverButton, string strRecoverSubButton, string strRecoverSub2Button, GameObject reciever, string yesMethod, string noMethod = null, SE_ID se = SE_ID.Default,KTUIYesNo.ButtonID activeButton = KTUIYesNo.ButtonID.Yes)
	{
		return __root.YesNoRecoverIndirect(message, strRecoverButton, strRecoverSubButton, strRecoverSub2Button, reciever, yesMethod, noMethod, se, activeButton);
	}
	
    /// <summary>
    /// nMin and nMax are stored as the bounds, and nDefault is written to nNum as the starting
    /// value. Nothing is clamped here, so a default outside the range is passed through unchanged.
    /// The static wrapper lets decideMethod default to null.
    /// </summary>
    public KTUIInputNum InputNumIndirect(string message, GameObject reciever, int nMin, int nMax, int nDefault, string decideMethod, string cancelMethod = null, SE_ID se = SE_ID.Default)
    {
        GameObject obj = Instantiate(inputNumObject);
        KTUIInputNum inputnum = obj.GetComponent<KTUIInputNum>();
        inputnum.text = message;
        inputnum.recieveObject = reciever;
        inputnum.decideMethod = decideMethod;
        inputnum.cancelMethod = cancelMethod;
        inputnum.nMin = nMin;
        inputnum.nMax = nMax;
        inputnum.nNum = nDefault;
        inputnum.se_Open = se;
        return inputnum;
    }

    public static KTUIInputNum InputNum(string message, GameObject reciever, int nMin, int nMax, int nDefault, string decideMethod = null, string cancelMethod = null, SE_ID se = SE_ID.Default)
    {
        return __root.InputNumIndirect(message, reciever, nMin, nMax, nDefault, decideMethod, cancelMethod, se);
    }

    /// <summary>
    /// Same as InputNumIndirect, but on inputNumDetailObject and with no message text.
    /// </summary>
    public KTUIInputNumDetail InputNumDetailIndirect(GameObject reciever, int nMin, int nMax, int nDefault, string decideMethod, string cancelMethod = null, SE_ID se = SE_ID.Default)
    {
        GameObject obj = Instantiate(inputNumDetailObject);
        KTUIInputNumDetail inputnum = obj.GetComponent<KTUIInputNumDetail>();
        inputnum.recieveObject = reciever;
        inputnum.decideMethod = decideMethod;
        inputnum.cancelMethod = cancelMethod;
        inputnum.nMin = nMin;
        inputnum.nMax = nMax;
        inputnum.nNum = nDefault;
        inputnum.se_Open = se;
        return inputnum;
    }

    public static KTUIInputNumDetail InputNumDetail(GameObject reciever, int nMin, int nMax, int nDefault, string decideMethod = null, string cancelMethod = null, SE_ID se = SE_ID.Default)
    {
        return __root.InputNumDetailIndirect(reciever, nMin, nMax, nDefault, decideMethod, cancelMethod, se);
    }

    /// <summary>
    /// Items go through Set before CorrectListSize, so the size is corrected for the items just
    /// set. The opening sound is assigned last.
    /// </summary>
    public KTUIListSelect ListSelectIndirect(string message, GameObject reciever, string decideMethod, string cancelMethod, SE_ID se, params KTUIListSelect_Item.ListData[] items)
    {
        GameObject obj = Instantiate(listSelectObject);
        KTUIListSelect listselect = obj.GetComponent<KTUIListSelect>();
        listselect.text = message;
        listselect.recieveObject = reciever;
        listselect.decideMethod = decideMethod;
        listselect.cancelMethod = cancelMethod;
        listselect.Set(items);
        listselect.CorrectListSize();
        listselect.se_Open = se;
        return listselect;
    }

    public static KTUIListSelect ListSelect(string message, GameObject reciever, string decideMethod, string cancelMethod, SE_ID se, params KTUIListSelect_Item.ListData[] items)
    {
        return __root.ListSelectIndirect(message, reciever, decideMethod, cancelMethod, se, items);
    }

    /// <summary>
    /// Gift form of ListSelectIndirect on giftSelectObject, with the same Set-then-CorrectListSize
    /// order.
    /// </summary>
    public KTUIGiftSelect GiftSelectIndirect(string message, GameObject reciever, string decideMethod, string cancelMethod, SE_ID se, params KTUIGiftSelect_Item.ListData[] items)
    {
        GameObject obj = Instantiate(giftSelectObject);
        KTUIGiftSelect listselect = obj.GetComponent<KTUIGiftSelect>();
        listselect.text = message;
        listselect.recieveObject = reciever;
        listselect.decideMethod = decideMethod;
        listselect.cancelMethod = cancelMethod;
        listselect.Set(items);
        listselect.CorrectListSize();
        listselect.se_Open = se;
        return listselect;
    }

    public static KTUIGiftSelect GiftSelect(string message, GameObject reciever, string decideMethod, string cancelMethod, SE_ID se, params KTUIGiftSelect_Item.ListData[] items)
    {
        return __root.GiftSelectIndirect(message, reciever, decideMethod, cancelMethod, se, items);
    }

    /// <summary>
    /// Unlike the list and gift selects, this one takes itemNum, assigns it before Set, and never
    /// calls CorrectListSize.
    /// </summary>
    public RankingGroupSelect RankingGroupSelectIndirect(GameObject reciever, string decideMethod, string cancelMethod, SE_ID se, int itemNum, params RankingGroupSelect_Item.ListData[] items)
    {
        GameObject obj = Instantiate(rankingGroupSelectObject);
        RankingGroupSelect listselect = obj.GetComponent<RankingGroupSelect>();
        listselect.recieveObject = reciever;
        listselect.decideMethod = decideMethod;
        listselect.cancelMethod = cancelMethod;
        listselect.itemNum = itemNum;
        listselect.Set(items);
        listselect.se_Open = se;
        return listselect;
    }

	/// <summary>
	/// Same setup as RankingGroupSelectIndirect, on powerSelectObject. ExecScriptCoroutine's
	/// PowerList command uses PowerSelect.Blocked instead of this factory.
	/// </summary>
	public PowerSelect PowerSelectIndirect(GameObject reciever, string decideMethod, string cancelMethod, SE_ID se, int itemNum, params PowerSelect_Item.ListData[] items)
	{
		GameObject obj = Instantiate(powerSelectObject);
		PowerSelect listselect = obj.GetComponent<PowerSelect>();
		listselect.recieveObject = reciever;
		listselect.decideMethod = decideMethod;
		listselect.cancelMethod = cancelMethod;
		listselect.itemNum = itemNum;
		listselect.Set(items);
		listselect.se_Open = se;
		return listselect;
	}

	public static PowerSelect PowerSelect(GameObject reciever, string decideMethod, string cancelMethod, SE_ID se, int itemNum, params PowerSelect_Item.ListData[] items)
	{
		return __root.PowerSelectIndirect(reciever, decideMethod, cancelMethod, se, itemNum, items);
	}

	public static RankingGroupSelect RankingGroupSelect(GameObject reciever, string decideMethod, string cancelMethod, SE_ID se, int itemNum, params RankingGroupSelect_Item.ListData[] items)
    {
        return __root.RankingGroupSelectIndirect(reciever, decideMethod, cancelMethod, se, itemNum, items);
    }

    /// <summary>
    /// nMaxLength and szDefault are stored exactly as given, together with the decide and cancel
    /// handler names.
    /// </summary>
    public KTUIInputText InputTextIndirect(string message, GameObject reciever, int nMaxLength, string szDefault, string decideMethod, string cancelMethod = null, SE_ID se = SE_ID.Default)
    {
        GameObject obj = Instantiate(inputTextObject);
        KTUIInputText inputtext = obj.GetComponent<KTUIInputText>();
        inputtext.text = message;
        inputtext.recieveObject = reciever;
        inputtext.decideMethod = decideMethod;
        inputtext.cancelMethod = cancelMethod;
        inputtext.nMaxLength = nMaxLength;
        inputtext.szDefault = szDefault;
        inputtext.se_Open = se;
        return inputtext;
    }

    public static KTUIInputText InputText(string message, GameObject reciever, int nMaxLength, string szDefault, string decideMethod = null, string cancelMethod = null, SE_ID se = SE_ID.Default)
    {
        return __root.InputTextIndirect(message, reciever, nMaxLength, szDefault, decideMethod, cancelMethod, se);
    }

    /// <summary>
    /// Clones scriptInputBoxObject and starts its display at once through DispStart, passing an
    /// empty string.
    /// </summary>
    public ScriptInputBox ScriptInputBoxIndirect()
    {
        GameObject tempObj = Instantiate(scriptInputBoxObject);
        ScriptInputBox inputBox = tempObj.GetComponent<ScriptInputBox>();
        string Script = string.Empty;
        inputBox.DispStart(Script);
        return inputBox;
    }

    public static ScriptInputBox ScriptInputBox()
    {
        return __root.ScriptInputBoxIndirect();
    }

    /// <summary>
    /// Single-button popup. yesMethod and noMethod both receive method, so either result the dialog
    /// reports maps to one handler name. isYesNo is false. reciever and method may both stay null.
    /// </summary>
    public KTUIYesNo MessageIndirect(string message, GameObject reciever = null, string method = null, SE_ID se = SE_ID.Default)
    {
        GameObject obj = Instantiate(msgPopupObject);
        KTUIYesNo yesno = obj.GetComponent<KTUIYesNo>();
        yesno.text = message;
        yesno.recieveObject = reciever;
        yesno.yesMethod = method;
        yesno.noMethod = method;
        yesno.isYesNo = false;
        yesno.se_Open = se;
        return yesno;
    }

    public static KTUIYesNo Message(string message, GameObject reciever = null, string method = null, SE_ID se = SE_ID.Default)
    {
        return __root.MessageIndirect(message, reciever, method, se);
    }
    /// <summary>
    /// Same as MessageIndirect, but cloned from the wide msgPopupLObject.
    /// </summary>
    public KTUIYesNo MessageLIndirect(string message, GameObject reciever = null, string method = null, SE_ID se = SE_ID.Default)
    {
        GameObject obj = Instantiate(msgPopupLObject);
        KTUIYesNo yesno = obj.GetComponent<KTUIYesNo>();
        yesno.text = message;
        yesno.recieveObject = reciever;
        yesno.yesMethod = method;
        yesno.noMethod = method;
        yesno.isYesNo = false;
        yesno.se_Open = se;
        return yesno;
    }

    public static KTUIYesNo MessageL(string message, GameObject reciever = null, string method = null, SE_ID se = SE_ID.Default)
    {
        return __root.MessageLIndirect(message, reciever, method, se);
    }

	/// <summary>
	/// isNoProtect is inverted into isEnableProtect, so the default of false enables protection.
	/// Every other argument is copied straight onto the cloned PlayerStatus.
	/// </summary>
	public PlayerStatus PlayerStatusIndirect(BattlePlayerData player, bool isNoAnime = false, bool isNoProtect = false, int mode = 0,
                                             GameObject reciever = null, bool isShowFriendEquipItem = true, bool isLargeFaceEnable = false)
    {
        GameObject obj = Instantiate(playerStatusObject);
        PlayerStatus status = obj.GetComponent<PlayerStatus>();
        status.playerData = player;
        status.isNoAnime = isNoAnime;
        status.isEnableProtect = !isNoProtect;
        status.messageReciever = reciever;
        status.mode = mode;
        status.isShowFriendEquipItem = isShowFriendEquipItem;
        status.isLargeFaceEnable = isLargeFaceEnable;

        return status;
    }

    public static PlayerStatus PlayerStatus(BattlePlayerData player, bool isNoAnime = false, bool isNoProtect = false, int mode = 0,
                                            GameObject reciever = null, bool isShowFriendEquipItem = true, bool isLargeFaceEnable = false)
    {
        return __root.PlayerStatusIndirect(player, isNoAnime, isNoProtect, mode, reciever, isShowFriendEquipItem, isLargeFaceEnable);
    }

    /// <summary>
    /// Wraps a PlayerData in a new BattlePlayerData with a fresh PlayerPosID. The third constructor
    /// argument is true only for mode 0 or 3, and the fourth is false.
    /// </summary>
    public static PlayerStatus PlayerStatus(PlayerData player, bool isNoAnime = false, bool isNoProtect = false, int mode = 0,
                                            GameObject reciever = null, bool isShowFriendEquipItem = true, bool isLargeFaceEnable = false)
    {
		return __root.PlayerStatusIndirect(new BattlePlayerData(player,new PlayerPosID(),(mode==0 ||mode==3),false,BattleActorData.ActorType.Normal), isNoAnime, isNoProtect, mode, reciever, isShowFriendEquipItem, isLargeFaceEnable);
    }

    /// <summary>
    /// In this ConstPlayerData form, isNoProtect defaults to true, unlike the other overloads.
    /// nLevel (default 1) goes to the BattlePlayerData constructor together with the mode 0-or-3
    /// flag.
    /// </summary>
    public static PlayerStatus PlayerStatus(ConstPlayerData constPlayer, bool isNoAnime = false, bool isNoProtect = true, int mode = 0,
                                            GameObject reciever = null, bool isShowFriendEquipItem = true, bool isLargeFaceEnable = false, int nLevel = 1)
    {
		return __root.PlayerStatusIndirect(new BattlePlayerData(constPlayer, mode == 0 || mode == 3, nLevel), isNoAnime, isNoProtect, mode, reciever, isShowFriendEquipItem, isLargeFaceEnable);
    }

    /// <summary>
    /// Builds the PlayerStatusList with new rather than from a prefab, copies every argument onto
    /// it, and calls Init only after all fields are set.
    /// </summary>
    public PlayerStatusList PlayerStatusListIndirect(BattlePlayerData[] playerList, BattlePlayerData player, bool isNoAnime, bool[] isEnableProtect, int mode = 0,
                                                     GameObject reciever = null, int supportPosition = -1, bool isLargeFaceEnable = false)
    {
		PlayerStatusList list = new PlayerStatusList();
        list.playerData = player;
        list.playerList = playerList;
        list.isNoAnime = isNoAnime;
        list.isEnableProtect = isEnableProtect;
        list.messageReciever = reciever;
        list.mode = mode;
        list.supportPosition = supportPosition;
        list.isLargeFaceEnable = isLargeFaceEnable;
        list.Init();
        return list;
    }

    /// <summary>
    /// Makes one protection flag per entry, each equal to !isNoProtect. A null playerList still
    /// gets one flag, so the array is never empty. Example: three players with isNoProtect false
    /// give {true, true, true}.
    /// </summary>
    public static PlayerStatusList PlayerStatusList(BattlePlayerData[] playerList, BattlePlayerData player, bool isNoAnime = false, bool isNoProtect = false, int mode = 0,
                                                    GameObject reciever = null, int supportPosition = -1)
    {
        List<bool> enableList = new List<bool>();
        if (playerList != null) {
            for (int i = 0; i < playerList.Length; ++i) {
                enableList.Add(!isNoProtect);
            }
        } else {
            enableList.Add(!isNoProtect);
        }
        return __root.PlayerStatusListIndirect(playerList, player, isNoAnime, enableList.ToArray(), mode, reciever, supportPosition);
    }

    public static PlayerStatusList PlayerStatusList(PlayerData[] playerList, PlayerData player, bool isNoAnime = false, bool isNoProtect = false, int mode = 0,
                                                    GameObject reciever = null, int supportPosition = -1, bool isInitBattle = false, bool isLargeFaceEnable = false)
    {
        // A null list is treated as empty, which leads into the single-player path below.
        playerList = playerList ?? new PlayerData[0];
        List<BattlePlayerData> bdList = new List<BattlePlayerData>();
        List<bool> enableList = new List<bool>();
        BattlePlayerData select = null;

        // With zero or one entries, select starts as a wrapper of player itself, flagged when mode
        // is 0 or 3 or when supportPosition is 0. With two or more entries, it starts null and is
        // set only if player is found in the list.
        if (playerList.Length <= 1) {
			BattlePlayerData data = new BattlePlayerData(player,new PlayerPosID(),(mode == 0 || mode == 3 || 0 == supportPosition),isInitBattle,BattleActorData.ActorType.Normal);
			select = data;
        }
        
        // Null entries are skipped, so bdList and enableList can be shorter than playerList, while
        // the flag test still uses the original index i. An entry equal to player by == replaces
        // select, so the selection is one of the list's wrappers. Example: [A, B] with
        // supportPosition 1 and mode 2 gives false for A and true for B.
        for (int i = 0; i < playerList.Length; ++i) {
            if (playerList[i] != null) {
				BattlePlayerData data = new BattlePlayerData(playerList[i],new PlayerPosID(),(mode == 0 || mode == 3 || i == supportPosition),isInitBattle,BattleActorData.ActorType.Normal);
                bdList.Add(data);
                if(playerList[i] == player) select= data;
                enableList.Add(!isNoProtect);
            }
        }
        // Guarantees at least one protection flag even when no non-null entry was found.
        if (enableList.Count == 0) {
            enableList.Add(!isNoProtect);
        }
        return __root.PlayerStatusListIndirect(bdList.ToArray(), select, isNoAnime, enableList.ToArray(), mode, reciever, supportPosition, isLargeFaceEnable);
    }

    /// <summary>
    /// ConstPlayerData form of the list above, with the same selection and flag rules. isNoProtect
    /// defaults to true, and every wrapper is built at level 1.
    /// </summary>
    public static PlayerStatusList PlayerStatusList(ConstPlayerData[] constPlayerList, ConstPlayerData constPlayer, bool isNoAnime = false, bool isNoProtect = true, int mode = 0,
                                                    GameObject reciever = null, int supportPosition = -1, bool isLargeFaceEnable = false)
    {
        constPlayerList = constPlayerList ?? new ConstPlayerData[0];
        List<BattlePlayerData> bdList = new List<BattlePlayerData>();
        List<bool> enableList = new List<bool>();
        BattlePlayerData select = null;

        if (constPlayerList.Length <= 1) {
            select = new BattlePlayerData(constPlayer, (mode==0 || mode==3 || 0==supportPosition), 1);
        }
        
        for (int i = 0; i < constPlayerList.Length; ++i) {
            if (constPlayerList[i] != null) {
                BattlePlayerData bplayer = new BattlePlayerData(constPlayerList[i], (mode == 0 || mode == 3 || i == supportPosition), 1);
                bdList.Add(bplayer);
                if(constPlayerList[i] == constPlayer) select = bplayer;
                enableList.Add(!isNoProtect);
            }
        }
        if (enableList.Count == 0) {
            enableList.Add(!isNoProtect);
        }
        return __root.PlayerStatusListIndirect(bdList.ToArray(), select, isNoAnime, enableList.ToArray(), mode, reciever, supportPosition, isLargeFaceEnable);
    }

    /// <summary>
    /// The caller supplies the per-entry protection flags. Nothing pads them or checks them against
    /// the list length.
    /// </summary>
    public static PlayerStatusList PlayerStatusList(BattlePlayerData[] playerList, BattlePlayerData player, bool isNoAnime, bool[] isEnableProtect, int mode = 0, GameObject reciever = null, int supportPosition = -1)
    {
        return __root.PlayerStatusListIndirect(playerList, player, isNoAnime, isEnableProtect, mode, reciever, supportPosition);
    }

    /// <summary>
    /// Same conversion and selection as the PlayerData overload above, but isEnableProtect is used
    /// as given and isLargeFaceEnable stays at its default of false.
    /// </summary>
    public static PlayerStatusList PlayerStatusList(PlayerData[] playerList, PlayerData player, bool isNoAnime, bool[] isEnableProtect, int mode = 0, GameObject reciever = null, int supportPosition = -1, bool isInitBattle = false)
    {
        playerList = playerList ?? new PlayerData[0];
        List<BattlePlayerData> bdList = new List<BattlePlayerData>();
        BattlePlayerData select = null;

        if (playerList.Length <= 1) {
			BattlePlayerData data = new BattlePlayerData(player,new PlayerPosID(),(mode == 0 || mode == 3 || 0== supportPosition),isInitBattle,BattleActorData.ActorType.Normal);
            select = data;
        }
        
        for (int i = 0; i < playerList.Length; ++i) {
            if (playerList[i] != null) {
				BattlePlayerData data = new BattlePlayerData(playerList[i],new PlayerPosID(),(mode == 0 || mode == 3 || i == supportPosition),isInitBattle,BattleActorData.ActorType.Normal);
                bdList.Add(data);
                if(player == playerList[i]) select = data;
            }
        }
        return __root.PlayerStatusListIndirect(bdList.ToArray(), select, isNoAnime, isEnableProtect, mode, reciever, supportPosition);
    }

    /// <summary>
    /// ConstPlayerData form with caller-supplied flags. Every wrapper is built at level 1.
    /// </summary>
    public static PlayerStatusList PlayerStatusList(ConstPlayerData[] constPlayerList, ConstPlayerData constPlayer, bool isNoAnime, bool[] isEnableProtect, int mode = 0, GameObject reciever = null, int supportPosition = -1)
    {
        constPlayerList = constPlayerList ?? new ConstPlayerData[0];
        List<BattlePlayerData> bdList = new List<BattlePlayerData>();
        BattlePlayerData select = null;

        if (constPlayerList.Length <= 1) {
            select = new BattlePlayerData(constPlayer, (mode == 0 || mode == 3 || 0 == supportPosition), 1);
        }

        for (int i = 0; i < constPlayerList.Length; ++i) {
            if (constPlayerList[i] != null) {
                BattlePlayerData bplayer = new BattlePlayerData(constPlayerList[i], (mode == 0 || mode == 3 || i == supportPosition), 1);
                bdList.Add(bplayer);
                if (constPlayer == constPlayerList[i]) select = bplayer;
            }
        }

        return __root.PlayerStatusListIndirect(bdList.ToArray(), select, isNoAnime, isEnableProtect, mode, reciever, supportPosition);
    }

    /// <summary>
    /// Clones playerStatusBattleObject and sets only the player data.
    /// </summary>
    public PlayerStatusBattle PlayerStatusBattleIndirect(BattlePlayerData player)
    {
        GameObject obj = Instantiate(playerStatusBattleObject);
        PlayerStatusBattle status = obj.GetComponent<PlayerStatusBattle>();
        status.playerData = player;
        return status;
    }

    public static PlayerStatusBattle PlayerStatusBattle(BattlePlayerData player)
    {
        return __root.PlayerStatusBattleIndirect(player);
    }

    /// <summary>
    /// Same as the one-argument overload, then sets fadeIsAbsoluteTime when a component was found.
    /// </summary>
    public static PlayerStatusBattle PlayerStatusBattle(BattlePlayerData player, bool fadeIsAbsoluteTime)
    {
        PlayerStatusBattle ret = __root.PlayerStatusBattleIndirect(player);

        if (ret != null) {
            ret.fadeIsAbsoluteTime = fadeIsAbsoluteTime;
        }

        return ret;
    }

    /// <summary>
    /// Wraps the PlayerData with a fresh PlayerPosID and both flags false.
    /// </summary>
    public static PlayerStatusBattle PlayerStatusBattle(PlayerData player)
    {
		return __root.PlayerStatusBattleIndirect(new BattlePlayerData(player,new PlayerPosID(),false,false,BattleActorData.ActorType.Normal));
    }

    /// <summary>
    /// Built with new like PlayerStatusList, and Init is called after both fields are set.
    /// </summary>
    public PlayerStatusBattleList PlayerStatusBattleListIndirect(BattlePlayerData[] playerList, BattlePlayerData player)
    {
        PlayerStatusBattleList list = new PlayerStatusBattleList();
        list.playerData = player;
        list.playerList = playerList;
        list.Init();

        return list;
    }

    public static PlayerStatusBattleList PlayerStatusBattleList(BattlePlayerData[] playerList, BattlePlayerData player)
    {
        return __root.PlayerStatusBattleListIndirect(playerList, player);
    }

    /// <summary>
    /// Every entry and the selected player are wrapped with both flags false, and null entries are
    /// dropped. Unlike the PlayerStatusList overloads, the selected wrapper is a separate new
    /// object rather than one taken from the list.
    /// </summary>
    public static PlayerStatusBattleList PlayerStatusBattleList(PlayerData[] playerList, PlayerData player)
    {
        playerList = playerList ?? new PlayerData[0];
        List<BattlePlayerData> bdList = new List<BattlePlayerData>();

        for (int i = 0; i < playerList.Length; ++i) {
            if (playerList[i] != null) {
				bdList.Add(new BattlePlayerData(playerList[i],new PlayerPosID(), false,false,BattleActorData.ActorType.Normal));
            }
        }
        
        return __root.PlayerStatusBattleListIndirect(
			bdList.ToArray(),
			new BattlePlayerData(player,new PlayerPosID(),false,false,BattleActorData.ActorType.Normal)
        );
    }

    /// <summary>
    /// Searches the clone's whole hierarchy for PlayerSelectMain and returns null if none is found.
    /// The receiver goes to the main component and to both its params mode and box mode, and
    /// hideObject goes to both modes.
    /// </summary>
    public PlayerSelectMain PlayerSelectIndirect(GameObject reciever, GameObject hideObject = null)
    {
		GameObject obj = Instantiate(playerSelectObject);
		PlayerSelectMain list = obj.GetComponentInChildren<PlayerSelectMain>();
		if(!list)
			return null;
		
        list.objectReciever = reciever;
		list.objParamsMode.objectReciever = reciever;
		list.objBoxMode.objectReciever = reciever;
        list.objParamsMode.objectHide = hideObject;
        list.objBoxMode.objectHide = hideObject;
		// Open is called on the clone and isEnabledRenderer is cleared on what it returns. The
		// other select factories below follow the same pattern.
		obj.Open().isEnabledRenderer = false;

        return list;
    }

    public static PlayerSelectMain PlayerSelect(GameObject reciever, GameObject hideObject = null)
    {
        return __root.PlayerSelectIndirect(reciever, hideObject);
    }

    /// <summary>
    /// Sets up a single-pick grid in ChangePlayer mode. It allows at most one selection, decides
    /// automatically once that pick is made, is destroyed on decide, and shows the release button.
    /// </summary>
    public PlayerSelectSGrid PlayerSelectGridIndirect(GameObject reciever, GameObject hideObject = null)
    {
		GameObject obj = Instantiate(playerSelectGridObject);
		PlayerSelectSGrid list = obj.GetComponentInChildren<PlayerSelectSGrid>();
		if(!list)
			return null;
		
		list.mode = PlayerSelectSGrid.Mode.ChangePlayer;
		list.nMaxSelection = 1;
		list.objReceiver = reciever;
		list.bAutoDecideOnMaxSelect = true;
		list.bDestroyOnDecide = true;
		list.bShowReleaseButton = true;
		// The decide and cancel handler names are fixed here rather than passed in, so callers of
		// PlayerSelectGrid cannot change them.
		list.szOnDecide = "OnSelectPlayer";
		list.szOnCancel = "OnCancelSelectPlayer";
		obj.Open().isEnabledRenderer = false;
		return list;
    }

    public static PlayerSelectSGrid PlayerSelectGrid(GameObject reciever, GameObject hideObject = null)
    {
        return __root.PlayerSelectGridIndirect(reciever, hideObject);
    }

    /// <summary>
    /// Clones itemSelectObject, sets the receiver and hide object, and opens it with Open's default
    /// arguments.
    /// </summary>
    public ItemSelectMain ItemSelectIndirect(GameObject reciever, GameObject hideObject = null)
    {
        GameObject obj = Instantiate(itemSelectObject);
        ItemSelectMain list = obj.GetComponent<ItemSelectMain>();
        list.objectReciever = reciever;
        list.objectHide = hideObject;
        obj.Open().isEnabledRenderer = false;
        
        return list;
    }

    public static ItemSelectMain ItemSelect(GameObject reciever, GameObject hideObject = null)
    {
        return __root.ItemSelectIndirect(reciever, hideObject);
    }

	public WeaponSelectMain WeaponSelectIndirect(GameObject reciever, GameObject hideObject = null)
	{
		GameObject obj = Instantiate(WeaponSelectObject);
		WeaponSelectMain list = obj.GetComponent<WeaponSelectMain>();
		list.objectReciever = reciever;
		list.objectHide = hideObject;
		// Opened with SE_ID.None, whereas ItemSelectIndirect calls Open with no argument.
		obj.Open(SE_ID.None).isEnabledRenderer = false;
		
		return list;
	}

	
	
	public static WeaponSelectMain WeaponSelect(GameObject reciever, GameObject hideObject = null)
	{
		return __root.WeaponSelectIndirect(reciever, hideObject);
	}

    /// <summary>
    /// Items are set before the receiver, and the clone is opened with SE_ID.Default.
    /// </summary>
    public SimpleSelect SimpleSelectIndirect(GameObject reciever, params SimpleSelect.Item[] items)
    {
        GameObject obj = Instantiate(simpleSelectObject);
        SimpleSelect list = obj.GetComponent<SimpleSelect>();
		list.SetItems(items);
        list.objectReciever = reciever;
        obj.Open(SE_ID.Default).isEnabledRenderer = false;
        
        return list;
    }

    public static SimpleSelect SimpleSelect(GameObject reciever, params SimpleSelect.Item[] items)
    {
        return __root.SimpleSelectIndirect(reciever, items);
    }
	
    /// <summary>
    /// Stores both constData and itemData. SetMode_Weapon runs before the protection, show-player
    /// and receiver settings are written.
    /// </summary>
    public ItemStatus ItemInfoIndirectWeapon(ConstWeaponData constData, EquipItemData itemData, GameObject reciever = null, bool bProtect = true, bool bShowPlayer = true)
    {
        GameObject obj = Instantiate(itemStatusObject);
        ItemStatus status = obj.GetComponent<ItemStatus>();
        status.weaponData = constData;
        status.modeParam_Item = itemData;
        status.SetMode_Weapon();
        status.isEnableProtect = bProtect;
        status.isShowPlayer = bShowPlayer;
        status.messageReciever = reciever;
        return status;
    }

	/// <summary>
	/// Same flow as the weapon view, but for ConstSengokuEquipData, switching mode through
	/// SetMode_SengokuEquip.
	/// </summary>
	public ItemStatus ItemInfoIndirectSengokuEquip(ConstSengokuEquipData constData, EquipItemData itemData, GameObject reciever = null, bool bProtect = true, bool bShowPlayer = true)
	{
		GameObject obj = Instantiate(itemStatusObject);
		ItemStatus status = obj.GetComponent<ItemStatus>();
		status.sengokuEquipData = constData;
		status.modeParam_Item = itemData;
		status.SetMode_SengokuEquip();
		status.isEnableProtect = bProtect;
		status.isShowPlayer = bShowPlayer;
		status.messageReciever = reciever;
		return status;
	}

    /// <summary>
    /// isHave is stored before SetMode_Consumables runs. This view takes no protection or
    /// show-player settings.
    /// </summary>
    public ItemStatus ItemInfoIndirectConsumables(ConstConsumablesData constData, EquipItemData itemData, GameObject reciever = null, bool isHave = false)
    {
        GameObject obj = Instantiate(itemStatusObject);
        ItemStatus status = obj.GetComponent<ItemStatus>();
        status.consumablesData = constData;
        status.modeParam_Item = itemData;
        status.isHave = isHave;
        status.SetMode_Consumables();
        status.messageReciever = reciever;
        return status;
    }

    /// <summary>
    /// Picks the view from itemData's class type. Weapon and SengokuEquip get their own views; any
    /// other class type falls to the consumables view with isHave false. Const data is null on
    /// every branch, and a null itemData throws on GetClassType.
    /// </summary>
    public static ItemStatus ItemStatus(EquipItemData itemData, GameObject reciever = null, bool bProtect = true, bool bShowPlayer = true)
    {
        switch (itemData.GetClassType()) {
		case EquipItemData.ClassType.Weapon:
			return __root.ItemInfoIndirectWeapon(null, itemData, reciever, bProtect, bShowPlayer);
		case EquipItemData.ClassType.SengokuEquip:
			return __root.ItemInfoIndirectSengokuEquip(null, itemData, reciever, bProtect, bShowPlayer);
        default:
            return __root.ItemInfoIndirectConsumables(null, itemData, reciever);
        }
    }

    /// <summary>
    /// The ConstData overloads do the reverse of ItemStatus: const data is given and item data is
    /// null, with protection and show-player left at true.
    /// </summary>
    public static ItemStatus ItemStatusConstData(ConstWeaponData constData, GameObject reciever = null)
    {
        return __root.ItemInfoIndirectWeapon(constData, null, reciever);
    }
	
	public static ItemStatus ItemStatusConstData(ConstSengokuEquipData constData, GameObject reciever = null)
	{
		return __root.ItemInfoIndirectSengokuEquip(constData, null, reciever);
	}

    public static ItemStatus ItemStatusConstData(ConstConsumablesData constData, GameObject reciever = null, bool isHave = false)
    {
        return __root.ItemInfoIndirectConsumables(constData, null, reciever, isHave);
    }

    /// <summary>
    /// Static, unlike most Indirect methods, and builds ItemStatusList with new rather than from a
    /// prefab. Init runs after all fields are set.
    /// </summary>
    public static ItemStatusList ItemStatusListIndirect(JointItemData[] itemList, JointItemData selectedItem, GameObject reciever = null, bool isHave = false)
    {
        ItemStatusList list = new ItemStatusList();
        list.itemData = selectedItem;
        list.itemList = itemList;
        list.messageReciever = reciever;
        list.isHave = isHave;
        list.Init();
        return list;
    }

    /// <summary>
    /// Wraps the selected equipment with flag true and passes the caller's list through unchanged.
    /// </summary>
    public static ItemStatusList ItemStatusList(JointItemData[] itemList, EquipItemData equipData, GameObject reciever = null)
    {
        return ItemStatusListIndirect(itemList, new JointItemData(equipData, true), reciever);
    }

    public static ItemStatusList ItemStatusList(JointItemData[] itemList, ConstConsumablesData consumableData, GameObject reciever = null)
    {
        return ItemStatusListIndirect(itemList, new JointItemData(consumableData), reciever);
    }

    /// <summary>
    /// Wraps each non-null entry with flag true. A null array throws on Length, because no ??
    /// fallback is applied here as in the player lists.
    /// </summary>
    public static ItemStatusList ItemStatusList(EquipItemData[] equipList, EquipItemData equipData, GameObject reciever = null)
    {
        List<JointItemData> list = new List<JointItemData>();
        for (int i = 0; i < equipList.Length; ++i) {
            if (equipList[i] != null) {
                list.Add(new JointItemData (equipList[i], true));
            }
        }
        return ItemStatusListIndirect(list.ToArray(), new JointItemData(equipData, true), reciever);
    }

    public static ItemStatusList ItemStatusList(ConstConsumablesData[] itemList, ConstConsumablesData itemData, bool isHave = false, GameObject reciever = null)
    {
        List<JointItemData> list = new List<JointItemData>();
        for (int i = 0; i < itemList.Length; ++i) {
            if (itemList[i] != null) {
                list.Add(new JointItemData(itemList[i]));
            }
        }
        return ItemStatusListIndirect(list.ToArray(), new JointItemData(itemData), reciever, isHave);
    }

    /// <summary>
    /// Each entry is resolved through ConstData.Instance.consumablesData by nID and dropped when
    /// the entry or its lookup is null. The selected item is looked up the same way, without those
    /// checks.
    /// </summary>
    public static ItemStatusList ItemStatusList(ConsumableData[] itemList, ConsumableData itemData, GameObject reciever = null)
    {
        List<JointItemData> list = new List<JointItemData>();
        for (int i = 0; i < itemList.Length; ++i) {
            if (itemList[i] != null && ConstData.Instance.consumablesData[itemList[i].nID] != null) {
                list.Add(new JointItemData(ConstData.Instance.consumablesData[itemList[i].nID]));
            }
        }
        return ItemStatusListIndirect(list.ToArray(), new JointItemData(ConstData.Instance.consumablesData[itemData.nID]), reciever);
    }

    public static ItemStatusList ItemStatusList(ConstWeaponData[] itemList, ConstWeaponData itemData, GameObject reciever = null)
    {
        List<JointItemData> list = new List<JointItemData>();
        for (int i = 0; i < itemList.Length; ++i) {
            if (itemList[i] != null) {
                list.Add(new JointItemData(itemList[i]));
            }
        }
        return ItemStatusListIndirect(list.ToArray(), new JointItemData(itemData), reciever);
    }

    public static ItemStatusList ItemStatusList(ConstSengokuEquipData[] itemList, ConstSengokuEquipData itemData, GameObject reciever = null)
    {
        List<JointItemData> list = new List<JointItemData>();
        for (int i = 0; i < itemList.Length; ++i) {
            if (itemList[i] != null) {
                list.Add(new JointItemData(itemList[i]));
            }
        }
        return ItemStatusListIndirect(list.ToArray(), new JointItemData(itemData), reciever);
    }

    /// <summary>
    /// Builds the list from up to three slots in the fixed order weapon, sEquip1, sEquip2, skipping
    /// null slots and wrapping each with isProtect. Example: a weapon plus sEquip2 gives a
    /// two-entry list. selected is wrapped separately.
    /// </summary>
    public static ItemStatusList ItemStatusList(EquipItemData weapon, EquipItemData sEquip1, EquipItemData sEquip2, EquipItemData selected, bool isProtect, GameObject reciever = null)
    {
        List<JointItemData> list = new List<JointItemData>();
        if (weapon != null) {
            list.Add(new JointItemData (weapon, isProtect));
        }
        if (sEquip1 != null) {
            list.Add(new JointItemData (sEquip1, isProtect));
        }
        if (sEquip2 != null) {
            list.Add(new JointItemData (sEquip2, isProtect));
        }
        return ItemStatusListIndirect(list.ToArray(), new JointItemData (selected, isProtect), reciever);
    }


    public static WarGodStatusList WarGodStatusList(WarGodData[] warGodList, WarGodData warGod, bool isNoAnime, GameObject reciever = null, bool isLargeFaceEnable = false)
    {
        return __root.WarGodStatusListIndirect(warGodList, warGod, isNoAnime, reciever, isLargeFaceEnable);
    }

    /// <summary>
    /// Built with new and set up by Init once its fields are filled, like the other list views.
    /// </summary>
    public WarGodStatusList WarGodStatusListIndirect(WarGodData[] warGodList, WarGodData warGod, bool isNoAnime, GameObject reciever = null, bool isLargeFaceEnable = false)
    {
        WarGodStatusList list = new WarGodStatusList();
        list.warGodData = warGod;
        list.warGodList = warGodList;
        list.isNoAnime = isNoAnime;
        list.messageReciever = reciever;
        list.isLargeFaceEnable = isLargeFaceEnable;
        list.Init();

        return list;
    }




    public static WarGodStatus WarGodStatus(WarGodData warGod, bool isNoAnime = false, GameObject reciever = null, bool isLargeFaceEnable = false, bool inBattle = false)
    {
        return __root.WarGodStatusIndirect(warGod, isNoAnime, reciever, isLargeFaceEnable, inBattle);
    }

    /// <summary>
    /// inBattle reaches bInBattle only on this overload. The ConstWarGodData overload always writes
    /// false.
    /// </summary>
    public WarGodStatus WarGodStatusIndirect(WarGodData warGod, bool isNoAnime = false, GameObject reciever = null, bool isLargeFaceEnable = false, bool inBattle = false)
    {
        GameObject obj = Instantiate(warGodStatusObject);
        WarGodStatus status = obj.GetComponent<WarGodStatus>();
        status.warGodData = warGod;
        status.isNoAnime = isNoAnime;
        status.messageReciever = reciever;
        status.bInBattle = inBattle;
        status.isLargeFaceEnable = isLargeFaceEnable;
        return status;
    }

    public static WarGodStatus WarGodStatus(ConstWarGodData warGod, bool isNoAnime = false, GameObject reciever = null, bool isLargeFaceEnable = false)
    {
        return __root.WarGodStatusIndirect(warGod, isNoAnime, reciever, isLargeFaceEnable);
    }

    public WarGodStatus WarGodStatusIndirect(ConstWarGodData warGod, bool isNoAnime = false, GameObject reciever = null, bool isLargeFaceEnable = false)
    {
        GameObject obj = Instantiate(warGodStatusObject);
        WarGodStatus status = obj.GetComponent<WarGodStatus>();
        // Builds a new WarGodData from the const entry's id, with 0 as the second argument.
        status.warGodData = new WarGodData(warGod.id, 0);
        status.isNoAnime = isNoAnime;
        status.messageReciever = reciever;
        status.bInBattle = false;
        status.isLargeFaceEnable = isLargeFaceEnable;
        return status;
    }
    

    /// <summary>
    /// Clones chargeWindowObject and stores callback, which may be null.
    /// </summary>
    public ShopChargeMain ChargeWindowIndirect(ShopChargeMain.OnWindowClose callback = null)
    {
        GameObject obj = Instantiate(chargeWindowObject);
        ShopChargeMain list = obj.GetComponent<ShopChargeMain>();
        list.callbackFunc = callback;

        return list;
    }

    public static ShopChargeMain ChargeWindow(ShopChargeMain.OnWindowClose callback = null)
    {
        return __root.ChargeWindowIndirect(callback);
    }

    /// <summary>
    /// The receiver is written to objectHide as well as objectReciever. The weapon-category
    /// argument to SetItems is fixed at 0 here.
    /// </summary>
    public SortSetting SortSettingIndirect(GameObject reciever, int nSortType, int nNarrowType, bool isReverse, params SortSetting.Item[] items)
    {
        GameObject obj = Instantiate(sortSettingObject);
        SortSetting list = obj.GetComponent<SortSetting>();
        list.SetItems(items, nSortType, nNarrowType, 0, isReverse);
        list.objectReciever = reciever;
        list.objectHide = reciever;

        return list;
    }

    public static SortSetting SortSetting(GameObject reciever, int nSortType, int nNarrowType, bool isReverse, params SortSetting.Item[] items)
    {
        return __root.SortSettingIndirect(reciever, nSortType, nNarrowType, isReverse, items);
    }

    /// <summary>
    /// Same as SortSettingIndirect, but on equipSortSettingObject and with nWeaponCategory passed
    /// through.
    /// </summary>
    public SortSetting EquipSortSettingIndirect(GameObject reciever, int nSortType, int nNarrowType, int nWeaponCategory, bool isReverse, params SortSetting.Item[] items)
    {
        GameObject obj = Instantiate(equipSortSettingObject);
        SortSetting list = obj.GetComponent<SortSetting>();
        list.SetItems(items, nSortType, nNarrowType, nWeaponCategory, isReverse);
        list.objectReciever = reciever;
        list.objectHide = reciever;
        
        return list;
    }
    
    public static SortSetting EquipSortSetting(GameObject reciever, int nSortType, int nNarrowType, int nWeaponCategory, bool isReverse, params SortSetting.Item[] items)
    {
        return __root.EquipSortSettingIndirect(reciever, nSortType, nNarrowType, nWeaponCategory, isReverse, items);
    }

    /// <summary>
    /// Reads a FilterSetting component and returns it as a SortSetting. RemoveCommonJob runs before
    /// SetItems when NetConf.IsCommonJobOpen is false. SetItems here takes no weapon-category
    /// argument.
    /// </summary>
    public SortSetting FilterSettingIndirect(GameObject reciever, int nSortType, int nNarrowType, bool isReverse, params SortSetting.Item[] items)
    {
        GameObject obj = Instantiate(filterSettingObject);
        FilterSetting list = obj.GetComponent<FilterSetting>();

        if (!NetConf.IsCommonJobOpen)list.RemoveCommonJob();

        list.SetItems(items, nSortType, nNarrowType, isReverse);
        list.objectReciever = reciever;
        list.objectHide = reciever;

        return list;
    }

    public static SortSetting FilterSetting(GameObject reciever, int nSortType, int nNarrowType, bool isReverse, params SortSetting.Item[] items)
    {
        return __root.FilterSettingIndirect(reciever, nSortType, nNarrowType, isReverse, items);
    }

	/// <summary>
	/// Shop sorting uses 0 for both the narrow type and the weapon category, and calls
	/// ShowSpecialFilter last with bShowItemFilter.
	/// </summary>
	public SortSetting ShopSortSettingIndirect(GameObject reciever, int nSortType, bool isReverse, bool bShowItemFilter,params SortSetting.Item[] items)
    {
        GameObject obj = Instantiate(shopSortSettingObject);
        SortSetting list = obj.GetComponent<SortSetting>();
        list.SetItems(items, nSortType, 0, 0, isReverse);
        list.objectReciever = reciever;
        list.objectHide = reciever;
		list.ShowSpecialFilter(bShowItemFilter);
        return list;
    }
	
    /// <summary>
    /// This overload has no filter flag and passes false for it.
    /// </summary>
    public static SortSetting ShopSortSetting(GameObject reciever, int nSortType, bool isReverse, params SortSetting.Item[] items)
    {
        return __root.ShopSortSettingIndirect(reciever, nSortType, isReverse, false, items);
    }
	public static SortSetting ShopSortSetting(GameObject reciever, int nSortType, bool isReverse, bool bShowItemFilter, params SortSetting.Item[] items)
    {
        return __root.ShopSortSettingIndirect(reciever, nSortType, isReverse, bShowItemFilter, items);
    }
	

    /// <summary>
    /// RemoveCommonJob runs before SetItems when the network config has common jobs closed or the
    /// caller passes commonJob false. All filter values, including the powers BitArray, go to
    /// SetItems in one call.
    /// </summary>
    public PlayerSortSetting PlayerSortSettingIndirect(GameObject reciever, bool commonJob, int nSortType, int nNarrowType, bool isReverse, int nRarities, System.Collections.BitArray baPowers, int nPassiveID, int nLevelRnage, int nSex, int nCompat, params SortSetting.Item[] items)
    {
        GameObject obj = Instantiate(playerSortSettingObject);
        PlayerSortSetting list = obj.GetComponent<PlayerSortSetting>();

        if (!NetConf.IsCommonJobOpen || !commonJob)list.RemoveCommonJob();

        list.SetItems(items, nSortType, nNarrowType, isReverse, nRarities, baPowers, nPassiveID, nLevelRnage, nSex, nCompat);
        list.objectReciever = reciever;
        list.objectHide = reciever;

        return list;
    }

    public static PlayerSortSetting PlayerSortSetting(GameObject reciever, bool commonJob, int nSortType, int nNarrowType, bool isReverse, int nRarities, System.Collections.BitArray baPowers, int nPassiveID, int nLevelRange, int nSex, int nCompat, params SortSetting.Item[] items)
    {
        return __root.PlayerSortSettingIndirect(reciever, commonJob, nSortType, nNarrowType, isReverse, nRarities, baPowers, nPassiveID, nLevelRange, nSex, nCompat, items);
    }

    /// <summary>
    /// The prefab depends on the friend's status: FRIEND uses friendInfoWithMsgObject and every
    /// other status uses friendInfoObject. A null friendData throws. The default value uses
    /// global:: to name the FriendInfo type, because the static method FriendInfo has the same
    /// name.
    /// </summary>
    public FriendInfo FriendInfoIndirect(FriendData friendData, GameObject parent, FriendInfo.E_MODE eMode = global::FriendInfo.E_MODE.NORMAL,FriendData[] list = null, bool noAnime = false)
    {
        GameObject obj;
        if (friendData.eStatus == E_FRIEND_STATUS.FRIEND) {
            obj = Instantiate(friendInfoWithMsgObject);
        } else {
            obj = Instantiate(friendInfoObject);
        }
        FriendInfo info = obj.GetComponent<FriendInfo>();
        info.friendData = friendData;
        info.parent = parent;
        info.eMode = eMode;
        info.friendDataList = list;
        info.noAnime = noAnime;
        

        return info;
    }

    public static FriendInfo FriendInfo(FriendData friendData, GameObject parent, FriendInfo.E_MODE eMode = global::FriendInfo.E_MODE.NORMAL,FriendData[] list = null, bool noAnime = false)
    {
        return __root.FriendInfoIndirect(friendData, parent, eMode, list, noAnime);
    }

    /// <summary>
    /// Clones battleEnemyStatusObject and stores the enemy data, the owning EnemyPiece and noAnime.
    /// </summary>
    public BattleEnemyStatus BattleEnemyStatusIndirect(BattleEnemyData enemy, EnemyPiece parent, bool noAnime = false)
    {
        GameObject obj = Instantiate(battleEnemyStatusObject);
        BattleEnemyStatus status = obj.GetComponent<BattleEnemyStatus>();
        status.enemyData = enemy;
        status.parent = parent;
        status.noAnime = noAnime;
        
        return status;
    }

    public static BattleEnemyStatus BattleEnemyStatus(BattleEnemyData enemy, EnemyPiece parent, bool noAnime = false)
    {
        return __root.BattleEnemyStatusIndirect(enemy, parent, noAnime);
    }

    /// <summary>
    /// Same fields as YesNoIndirect, but cloned from costExpireYesNoObject, and the receiver and
    /// both handler names may stay null.
    /// </summary>
    public KTUIYesNo CostExpireYesNoIndirect(string message, GameObject reciever = null, string yesMethod = null, string noMethod = null, SE_ID se = SE_ID.Default, KTUIYesNo.ButtonID activeButton = KTUIYesNo.ButtonID.Yes)
    {
        GameObject tempObj = Instantiate(costExpireYesNoObject);
        KTUIYesNo yesno = tempObj.GetComponent<KTUIYesNo>();
        yesno.text = message;
        yesno.recieveObject = reciever;
        yesno.yesMethod = yesMethod;
        yesno.noMethod = noMethod;
        yesno.se_Open = se;
        yesno.activeButton = activeButton;
        return yesno;
    }

    public static KTUIYesNo CostExpireYesNo(string message, GameObject reciever = null, string yesMethod = null, string noMethod = null, SE_ID se = SE_ID.Default, KTUIYesNo.ButtonID activeButton = KTUIYesNo.ButtonID.Yes)
    {
        return __root.CostExpireYesNoIndirect(message, reciever, yesMethod, noMethod, se, activeButton);
    }

	/// <summary>
	/// Stores the payment type, shop item data, receiver and yes handler name on the billing
	/// confirmation window.
	/// </summary>
	public ShopBillingYesNo PaymentYesNoIndirect(ShopData.E_PAYMENT_TYPE type, ConstShopItemData itemData,GameObject parent, string yesMethod = null)
    {
        GameObject tempObj = Instantiate(paymentYesNoObject);
        ShopBillingYesNo window = tempObj.GetComponent<ShopBillingYesNo>();
        window.type = type;
        window.itemData = itemData;
        window.recieveObject = parent;
        window.yesMethod = yesMethod;
        return window;
    }
	
	public static ShopBillingYesNo PaymentYesNo(ShopData.E_PAYMENT_TYPE type, ConstShopItemData itemData, GameObject parent, string yesMethod = null)
    {
        return __root.PaymentYesNoIndirect(type, itemData, parent, yesMethod);
    }
	
	/// <summary>
	/// Reuses paymentYesNoObject with type OTHER and no item data. The caller supplies the four
	/// text lines and the stone count nNeedStone instead.
	/// </summary>
	public ShopBillingYesNo PaymentYesNoIndirectOther(string messageTop, string messageBottom, string messageTopBuy, string messageBottomBuy, int nNeedStone, GameObject parent, bool bHaveStoneMsgBottom = true, string yesMethod = null)
    {
        GameObject tempObj = Instantiate(paymentYesNoObject);
        ShopBillingYesNo window = tempObj.GetComponent<ShopBillingYesNo>();
        window.type = ShopData.E_PAYMENT_TYPE.OTHER;
        window.itemData = null;
        window.recieveObject = parent;
        window.yesMethod = yesMethod;
		window.nNeedStone = nNeedStone;
		window.bHaveStoneMsgBottom = bHaveStoneMsgBottom;
		window.strTop = messageTop;
		window.strBottom = messageBottom;
		window.strTopBuy = messageTopBuy;
		window.strBottomBuy = messageBottomBuy;
        return window;
    }
	
	public static ShopBillingYesNo PaymentYesNoOther(string messageTop, string messageBottom, string messageTopBuy, string messageBottomBuy, int nNeedStone, GameObject parent, bool bHaveStoneMsgBottom = true, string yesMethod = null)
    {
        return __root.PaymentYesNoIndirectOther(messageTop,messageBottom,messageTopBuy,messageBottomBuy,nNeedStone,parent, bHaveStoneMsgBottom, yesMethod);
    }
	
    /// <summary>
    /// Clones premiumserviceYesNoObject and stores the item data, receiver and yes handler name.
    /// </summary>
    public ShopPremiumServiceYesNo PremiumServiceYesNoYesNoIndirect(ConstShopItemData itemData, GameObject parent, string yesMethod = null)
    {
        GameObject tempObj = Instantiate(premiumserviceYesNoObject);
        ShopPremiumServiceYesNo premiumService = tempObj.GetComponent<ShopPremiumServiceYesNo>();
        premiumService.itemData = itemData;
        premiumService.recieveObject = parent;
        premiumService.yesMethod = yesMethod;
        return premiumService;
    }
	
    public static ShopPremiumServiceYesNo PremiumServiceYesNo(ConstShopItemData itemData, GameObject parent, string yesMethod = null)
    {
        return __root.PremiumServiceYesNoYesNoIndirect(itemData, parent, yesMethod);
    }
    
    public ShopItemPackYesNo ItemPackYesNoIndirect(ShopItemPackData itemData, GameObject parent, string yesMethod = null)
    {
        GameObject tempObj = Instantiate(itempackYesNoObject);
        ShopItemPackYesNo itempack = tempObj.GetComponent<ShopItemPackYesNo>();
		itempack.itemData = itemData;
        itempack.recieveObject = parent;
        itempack.yesMethod = yesMethod;
        return itempack;
    }
	
    public static ShopItemPackYesNo ItemPackYesNo(ShopItemPackData itemData, GameObject parent, string yesMethod = null)
    {
        return __root.ItemPackYesNoIndirect(itemData, parent, yesMethod);
    }
   
    
    /// <summary>
    /// After the fields are set, the list reached through listObj is filled with itemData and then
    /// has its size corrected, before the window is returned.
    /// </summary>
    public ShopItemPackListYesNo ItemPackListYesNoIndirect(ShopItemPackData itemData, GameObject parent, string yesMethod = null)
    {
        GameObject tempObj = Instantiate(itempackListYesNoObject);
        ShopItemPackListYesNo itempack = tempObj.GetComponent<ShopItemPackListYesNo>();
        itempack.itemData = itemData;
        itempack.recieveObject = parent;
        itempack.yesMethod = yesMethod;

        KTUIDisplayList ktList = itempack.listObj.GetComponent<KTUIDisplayList>();
        ktList.Set(itemData);
        ktList.CorrectListSize();
        return itempack;
    }
    
    public static ShopItemPackListYesNo ItemPackListYesNo(ShopItemPackData itemData, GameObject parent, string yesMethod = null)
    {
        return __root.ItemPackListYesNoIndirect(itemData, parent, yesMethod);
    }

    /// <summary>
    /// The message goes to textExe, and the used and held stone counts are stored next to the
    /// handler names.
    /// </summary>
    public StoneNotice StoneNoticeIndirect(string message, int nUseStoneNum, int nHaveStoneNum, GameObject reciever, string yesMethod, string noMethod = null, SE_ID se = SE_ID.Default)
    {
        GameObject tempObj = Instantiate(stoneNoticeObject);
        StoneNotice tempCom = tempObj.GetComponent<StoneNotice>();
        tempCom.textExe = message;
        tempCom.nUseStone = nUseStoneNum;
        tempCom.nHaveStone = nHaveStoneNum;
        tempCom.recieveObject = reciever;
        tempCom.yesMethod = yesMethod;
        tempCom.noMethod = noMethod;
        tempCom.se_Open = se;
        return tempCom;
    }

    public static StoneNotice StoneNotice(string message, int nUseStoneNum, int nHaveStoneNum, GameObject reciever, string yesMethod, string noMethod = null, SE_ID se = SE_ID.Default)
    {
        return __root.StoneNoticeIndirect(message, nUseStoneNum, nHaveStoneNum, reciever, yesMethod, noMethod, se);
    }

	/// <summary>
	/// Stores the kind and up to three handler names. noMethod and otherMethod default to null.
	/// </summary>
	public LimitBreakWindow LimitBreakWindowIndirect(GameObject reciever,LimitBreakWindow.E_KIND eKind, string yesMethod, string noMethod = null,string otherMethod = null, SE_ID se = SE_ID.Default)
	{
		GameObject tempObj = Instantiate(LimitBraekObject);
		LimitBreakWindow tempCom = tempObj.GetComponent<LimitBreakWindow>();
		tempCom.recieveObject = reciever;
		tempCom.yesMethod = yesMethod;
		tempCom.noMethod = noMethod;
		tempCom.otherMethod = otherMethod;
		tempCom.ekind = eKind;
		tempCom.se_Open = se;
		return tempCom;
	}

	public static LimitBreakWindow LimitBreakWindow(GameObject reciever, LimitBreakWindow.E_KIND eKind, string yesMethod, string noMethod = null, string otherMethod = null, SE_ID se = SE_ID.Default)
	{
		return __root.LimitBreakWindowIndirect(reciever, eKind, yesMethod, noMethod,otherMethod, se);
	}

    /// <summary>
    /// InitializeList runs before Open, so the players are in place when the window opens.
    /// </summary>
    public PlayerSelectSYesNo PlayerSelectYesNoLongIndirect(GameObject reciever, PlayerData[] players, PlayerSelectSYesNo.Mode mode)
    {
        GameObject tempObj = Instantiate(playerSelectYesNoLongObject);
        PlayerSelectSYesNo tempCom = tempObj.GetComponent<PlayerSelectSYesNo>();
        tempCom.objReciever = reciever;
        tempCom.InitializeList(players, mode);
        tempObj.Open();
        return tempCom;
    }

    public static PlayerSelectSYesNo PlayerSelectYesNoLong(GameObject reciever, PlayerData[] players, PlayerSelectSYesNo.Mode mode)
    {
        return __root.PlayerSelectYesNoLongIndirect(reciever, players, mode);
    }

    /// <summary>
    /// Clones dungeonConditionDetail and returns its component without configuring anything.
    /// </summary>
    public DungeonConditionDetail DungeonConditionDetailIndirect()
    {
        GameObject tempObj = Instantiate(dungeonConditionDetail);
        DungeonConditionDetail tempCom = tempObj.GetComponent<DungeonConditionDetail>();
        
        return tempCom;
    }

    public static DungeonConditionDetail DungeonConditionDetail()
    {
        return __root.DungeonConditionDetailIndirect();
    }

    // ======================================================================================
	
	public class ExecScriptParam {
		/// <summary>
		/// Shared between ExecScript and its caller. param is sent with every request, and isAgain
		/// is copied from each response. isFinish becomes true only when a Finish command carries 0
		/// as its second parameter; a cancel or an error ends the run with isFinish still false.
		/// </summary>
		public string param;
		public bool isFinish;
		public bool isAgain;
		public ExecScriptParam(string _param) { param = _param; }
	}
	
	/// <summary>
	/// Shape read by ParamClass for the ItemList2 command. Its fields are read by name in that
	/// branch.
	/// </summary>
	public class ExecScriptData_ItemList {
		public class ItemData {
			public int id;
			public int price;
			public int giftType;
			public int giftDetail;
			public int giftNum;
			public int exchange;
			public int max_exchange;

			/// <summary>
			/// ExecScriptCoroutine prefixes this with "disable:" when the item's price is above
			/// itemNum.
			/// </summary>
			public string priceText = string.Empty;
			public string text = string.Empty;
			public bool isEnable = true;
			/// <summary>
			/// A non-empty value puts the item into the second, disabled group of the ItemList2
			/// list.
			/// </summary>
			public string disableReason = string.Empty;
			public string addInfo = string.Empty;
		}
		
		/// <summary>
		/// Compared with each item's price. Items that cost more get their priceText marked.
		/// </summary>
		public int itemNum;
		public class Item {
			public int id;
			public ItemData data;
		}
		public Item[] list;
		
		/// <summary>
		/// key names the work-data slot for the choice, and message is shown above the list. A
		/// non-empty cancel is stored as the value when nothing is chosen, while an empty one ends
		/// the run.
		/// </summary>
		public string key = string.Empty;
		public string message = string.Empty;
		public string cancel = string.Empty;
	}

	/// <summary>
	/// Shape read by ParamClass for the PowerList command. add, unit and itemNum are shared by
	/// every row built from list.
	/// </summary>
	public class ExecScriptData_PowerList {
		public int add;
		public int unit;

		public int itemNum;
		public class Item {
			public int id;
			public int val;
			public int max;
			public int need;
			public string end = string.Empty;
		}
		public Item[] list;

		public string key = string.Empty;
	}

	/// <summary>
	/// Runs the server-driven script on the root instance and returns the Coroutine, so a caller
	/// can yield on it and then read param.
	/// </summary>
	public static Coroutine ExecScript(ExecScriptParam param)
	{
		return __root.StartCoroutine(__root.ExecScriptCoroutine(param));
	}
	
	/// <summary>
	/// Sends one request per step: param.param with the accumulated workData. It then applies the
	/// response and handles exactly one command. Input commands store a value in workData and loop
	/// again, so the next request carries the answer. Finish, cancels, unknown commands and network
	/// failures leave the loop.
	/// </summary>
	private IEnumerator ExecScriptCoroutine(ExecScriptParam param)
	{
		// Created once per run and kept across iterations, so values set by earlier commands are
		// sent again with every later request.
		InteractiveWorkData workData = new InteractiveWorkData();
		while(true){
			AsyncProcess_ResultData_Network<NetworkRecieveData_Interactive> result;
			AsyncProcess Process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Interactive, NetworkRecieveData_Interactive>(new NetworkSendData_Interactive(param.param,workData)));
			yield return Process.WaitEnd();
			// On failure, the process's m_nErrorCode goes to SceneReply_Error_GotoTitle and the
			// run ends.
			if(Process.isSuccess){
				result = Process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_Interactive>;
				// Game data and work data from the response are applied before the command runs,
				// so each command acts on the server's latest state.
				GameData.Instance.RecieveData(result.recieveData.gd);
				workData.RecieveData(result.recieveData.wd);
				// Overwritten on every successful response, so the caller sees the value from the
				// last response received.
				param.isAgain = result.recieveData.ag;
				InteractiveCommand command = new InteractiveCommand(result.recieveData.cmd);
				string cmd = command.Command();
				
				// -----------------------------------------------------------------
				if(cmd == "Finish"){
					// A non-empty ParamS(0) is shown as a blocking message before finishing.
					// isFinish is set only when ParamI(1) is 0; any other value ends the run
					// unfinished.
					string message = command.ParamS(0);
					if(message != null && message != string.Empty){
						KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
						yield return StartCoroutine(msg.Message(message,null,false));
					}
					param.isFinish = command.ParamI(1) == 0;
					yield break;
				}
				
				// -----------------------------------------------------------------
				if(cmd == "InputNum"){
					// ParamS(0) is the work-data key and ParamS(1) the message. ParamI(4),
					// ParamI(3) and ParamI(2) are passed to the blocking InputNum in that order.
					// Cancelling ends the run without storing anything.
					KTUIInputNum.Blocked inputNum = new KTUIInputNum.Blocked();
					string key = command.ParamS(0);
					
					yield return StartCoroutine(inputNum.InputNum(command.ParamS(1),command.ParamI(4),command.ParamI(3),command.ParamI(2)));
					if(inputNum.isDecide){
						workData.SetValue(key,inputNum.nNum);
					}else{
						yield break;
					}
				// -----------------------------------------------------------------
				}else if(cmd == "YesNo"){
					// Yes stores 1 under the key. No stores 2 when ParamI(2) is non-zero and ends
					// the run when it is 0.
					KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
					string key = command.ParamS(0);
					
					yield return StartCoroutine(yesno.YesNo(command.ParamS(1)));
					if(yesno.isYes){
						workData.SetValue(key,1);
					}else{
						if(command.ParamI(2) == 0){
							yield break;
						}else{
							workData.SetValue(key,2);
						}
					}
				// -----------------------------------------------------------------
				}else if(cmd == "List"){
					// Layout: ParamS(0) key, ParamS(1) message, ParamS(2) cancel value, ParamI(3)
					// item count, then two strings per item from index 4. Example: a count of 2
					// reads parameters 4 and 5, then 6 and 7.
					KTUIListSelect.Blocked listSelect = new KTUIListSelect.Blocked();
					string key = command.ParamS(0);
					int nListCount = command.ParamI(3);
					KTUIListSelect_Item.ListData[] listData = new KTUIListSelect_Item.ListData[nListCount];
					for(int i = 0; i < nListCount; ++i){
						listData[i] = new KTUIListSelect_Item.ListData (command.ParamS(4 + i*2), command.ParamS(5 + i*2));
					}
					
					yield return StartCoroutine(listSelect.ListSelect(command.ParamS(1),null,listData));
					// A decided selection stores its szSelectedID. Otherwise a non-empty cancel
					// value is stored in its place, and an empty one ends the run.
					if(listSelect.selectedItem != null && listSelect.selectedItem.isDecide){
						workData.SetValue(key,listSelect.selectedItem.szSelectedID);
					}else{
						if(command.ParamS(2) == string.Empty){
							yield break;
						}else{
							workData.SetValue(key,command.ParamS(2));
						}
					}
				// -----------------------------------------------------------------
				}else if(cmd == "ItemList"){
					// Same layout as List, but each item takes five parameters from index 4: two
					// strings, then three integers, all shown with the credit icon. Example: a
					// count of 2 reads parameters 4 to 8, then 9 to 13.
					KTUIGiftSelect.Blocked giftSelect = new KTUIGiftSelect.Blocked();
					string key = command.ParamS(0);
					int nListCount = command.ParamI(3);
					KTUIGiftSelect_Item.ListData[] listData = new KTUIGiftSelect_Item.ListData[nListCount];
					for(int i = 0; i < nListCount; ++i){
						listData[i] = new KTUIGiftSelect_Item.ListData (command.ParamS(4 + i*5), command.ParamS(5 + i*5), command.ParamI(6 + i*5), command.ParamI(7 + i*5), command.ParamI(8 + i*5), SpriteCorrecter.SpriteID.Icon_Credit);
					}
					
					yield return StartCoroutine(giftSelect.ListSelect(command.ParamS(1),null,listData));
					if(giftSelect.selectedItem != null && giftSelect.selectedItem.isDecide){
						workData.SetValue(key,giftSelect.selectedItem.szSelectedID);
					}else{
						if(command.ParamS(2) == string.Empty){
							yield break;
						}else{
							workData.SetValue(key,command.ParamS(2));
						}
					}
				// -----------------------------------------------------------------
				}else if(cmd == "ItemList2"){
					KTUIGiftSelect.Blocked giftSelect = new KTUIGiftSelect.Blocked();

					// Reads the whole list as one ExecScriptData_ItemList object. If it cannot be
					// read, the run ends.
					ExecScriptData_ItemList itemList = command.ParamClass<ExecScriptData_ItemList>(0);
					if(itemList != null){
						// With a missing or empty list, no dialog is shown, and the cancel rules
						// below still run on the untouched giftSelect.
						if(itemList.list != null && 0 < itemList.list.Length){
							KTUIGiftSelect_Item.ListData[] listData = new KTUIGiftSelect_Item.ListData[itemList.list.Length];
							int nData = 0;
							
							// Makes two passes over the same list. Pass 0 keeps items with an
							// empty disableReason and pass 1 keeps the rest, so usable items come
							// first and each group keeps its original order. Example: items A
							// (disabled), B, C come out as B, C, A.
							for(int i = 0;i < 2;++i){// 先に出来るモノを並べて
								for(int j = 0; j < itemList.list.Length; ++j){// 次に不可能なモノを並べる
									ExecScriptData_ItemList.Item item = itemList.list[j];
									if(item == null)continue;
									
									if(item.data.disableReason != null && item.data.disableReason != string.Empty){
										if(i == 0)continue;
									}else{
										if(i == 1)continue;
									}
									
									// Runs in both passes, so a usable item priced above itemNum
									// is still listed but marked. Example: with itemNum 100, a
									// price of 150 turns priceText P into "disable:P", while a
									// price of 100 is left alone.
									if(itemList.itemNum < item.data.price){
										item.data.priceText = "disable:" + item.data.priceText;
									}
									
									// Null items are skipped, so nData can stay below the array
									// length and the trailing slots stay null.
									listData[nData++] = new KTUIGiftSelect_Item.ListData (item.data);
								}
							}
							
							yield return StartCoroutine(giftSelect.ListSelect(itemList.message,null,listData));
						}
						// The result key and cancel value come from the deserialized object rather
						// than from positional parameters.
						if(giftSelect.selectedItem != null && giftSelect.selectedItem.isDecide){
							workData.SetValue(itemList.key,giftSelect.selectedItem.szSelectedID);
						}else{
							if(itemList.cancel == string.Empty){
								yield break;
							}else{
								workData.SetValue(itemList.key,itemList.cancel);
							}
						}
					}else{
						yield break;
					}
				// -----------------------------------------------------------------
				}else if(cmd == "InputText"){
					KTUIInputText.Blocked inputText = new KTUIInputText.Blocked();
					string key = command.ParamS(0);
					
					// The entered text is stored under ParamS(0), with ParamS(1) as the message
					// and ParamI(2) and ParamS(3) as the other arguments. Cancelling ends the run.
					yield return StartCoroutine(inputText.InputText(command.ParamS(1),command.ParamI(2),command.ParamS(3)));
					if(inputText.isDecide){
						workData.SetValue(key,inputText.text);
					}else{
						yield break;
					}
				// -----------------------------------------------------------------
				}else if(cmd == "Message"){
					KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
					string key = command.ParamS(0);
					
					yield return StartCoroutine(msg.Message(command.ParamS(1),null,false));
					// Always stores 1 once the message is closed, so the script continues on the
					// next request.
					workData.SetValue(key,1);
				// -----------------------------------------------------------------
				}else if(cmd == "PowerList"){
					PowerSelect.Blocked powerSelect = new PowerSelect.Blocked();

					ExecScriptData_PowerList itemList = command.ParamClass<ExecScriptData_PowerList>(0);
					if(itemList != null){
						if(itemList.list != null && 0 < itemList.list.Length){
							PowerSelect_Item.ListData[] listData = new PowerSelect_Item.ListData[itemList.list.Length];
							int nData = 0;
								for(int j = 0; j < itemList.list.Length; ++j){
									ExecScriptData_PowerList.Item item = itemList.list[j];
									if(item == null)continue;
									
									// Each non-null row combines its own id, val, max, need and
									// end with the list-wide add, itemNum and unit.
									listData[nData++] = new PowerSelect_Item.ListData (item.id,itemList.add,item.val,item.max,item.need,itemList.itemNum,itemList.unit,item.end);
								}
							
							yield return StartCoroutine(powerSelect.ListSelect(null,itemList.itemNum,listData));
						}
						// Only a selectedID above 0 counts as a choice. Anything else ends the
						// run, and this command has no cancel value.
						if(powerSelect.selectedID > 0){
							workData.SetValue(itemList.key,powerSelect.selectedID);
						}else{
							yield break;
						}
					}else{
						yield break;
					}
				// -----------------------------------------------------------------
				}else{
					// An unrecognised command name sends the game back to the title with
					// E_ERROR.UNKNOWN and ends the run.
					GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN, true);
					yield break;
				}
			}else{
				GameController.Instance.SceneReply_Error_GotoTitle(Process.m_nErrorCode, false);
				yield break;
			}
		}
	}
}
