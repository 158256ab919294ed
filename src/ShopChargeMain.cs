/*
 * Runs the in-game stone shop window. OnStart hides the cameras and the list, builds the shop
 * list, refreshes the counts and starts the intro animation. It then sets up Google billing and
 * queries inventory. Buy shows a confirmation dialog and waits on a KTUIYesNo.Blocked flag before
 * sending the purchase to GoogleIAB, and the billing callbacks hide the processing indicator.
 * OnUpdate watches shopData.nSpent to refresh the list. OnExit runs CloseAnime, which notifies any
 * Blocked waiter and the callback, stops the BGM and destroys the window.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;

using Prime31;
using Object = UnityEngine.Object;

public class ShopChargeMain : KTUIWindowBase
{
	public delegate void OnWindowClose();

	public GameObject prefabSwitchAnime;
	public GameObject ageConfirm;
	public GameObject shopList;
	public GameObject yesNoWindow;
	public GameObject infoYesNoWindow;
	public GameObject ruleWindow;
	/// <summary>
	/// Called once from CloseAnime, after resultReciever is notified and before the window is
	/// destroyed.
	/// </summary>
	public OnWindowClose callbackFunc;
	
	public GameObject objPartsRoot;
	
	public GameObject objStoneNum;
	public GameObject objChargeRemain;
	public GameObject objRange;
	
	public GameObject objNotice;
	public GameObject objInfoButton;
	
	private int nNewsID;
	
	private CameraBase camRoot;
	private CameraBase camList;
	private KTUIList scriptList;
	
	/// <summary>
	/// Records which dialog Buy opened last. ClearWindowNumOver restarts the purchase only when
	/// this is true.
	/// </summary>
	private bool bIsOpenExchangeInfo = false;
	/// <summary>
	/// Exchange prizes cached for selectedStoneItem. Buy reuses them without a network request when
	/// the same item id is bought again.
	/// </summary>
	private NetworkRecieveData_GetExchangeData.ExchangeData[] selectedExchangeData;
	
	private ConstBillingItemData selectedStoneItem;
	
	/// <summary>
	/// Last seen shopData.nSpent. OnUpdate compares against it to detect a change and refresh the
	/// list.
	/// </summary>
	private int nSpent = 0;

	// ブロッキングする場合はこれを利用する。
	public class Blocked
	{
		/// <summary>
		/// Marked volatile because a separate waiter polls it. CloseAnime sets it true.
		/// </summary>
		public volatile bool isClosed = false;

		/// <summary>
		/// Opens the charge window, registers this object as its resultReciever, and yields one
		/// frame at a time until CloseAnime marks it closed. Callers can yield on it to block until
		/// the shop is gone.
		/// </summary>
		public IEnumerator ChargeWindow()
		{
			isClosed = false;

			var root = KTUIRoot.ChargeWindow();
			root.resultReciever = this;

			// 終了まで待つ。
			while(!isClosed) {
				yield return null;
			}
		}
	}

	public Blocked resultReciever { get; set; }
	
	/// <summary>
	/// Returns true when a notice was shown. More than one message goes to the
	/// AnimationCosTextSwitcher if one exists. Otherwise it falls back to showing the first message
	/// as plain text. nNewsID ends as the last positive ID in array order. The info button is only
	/// ever switched on here, never off.
	/// </summary>
	private bool UpdateNotice()
	{
		bool isSwitcher = false;
		if(GameData.Instance != null && GameData.Instance.serverMessage != null && objNotice != null)
		{
			// 告知を取る
			var gossips = GameData.Instance.serverMessage.GetAll(ServerMessage.Type.ChargeMessage);
			if(gossips != null && gossips.Length > 0)
			{
				// Switcherあり
				if(gossips.Length > 1)
				{
					AnimationCosTextSwitcher script = objNotice.GetComponent<AnimationCosTextSwitcher>();
					if(script)
					{
						script.SetTextList(gossips);
						isSwitcher = true;
					}
				}
				
				// Switcherなし
				if(isSwitcher == false && gossips[0] != null)
				{
					objNotice.ChangeText(gossips[0].message);
					objNotice.SetActive(true);
					isSwitcher = true;
				}
				
				// 新着IDを取る
				for(int i = 0; i < gossips.Length; i++) {
					// Later entries overwrite earlier ones. For IDs 0, 5, 7, nNewsID becomes 7.
					if(gossips[i] != null && gossips[i].nNewsID > 0) {
						nNewsID = gossips[i].nNewsID;
					}
				}
				// 詳細ボタン
				if(objInfoButton != null && nNewsID > 0) {
					objInfoButton.SetActive(true);
				}
			}
		}
		
		return isSwitcher;
	}
	
	// Awake
	protected override void OnAwake()
	{
		// When the first UpdateNotice call shows a notice, objRange is moved down by 0.35 and its
		// y scale reduced by 0.7. This happens only in OnAwake, so the later UpdateNotice calls
		// from RefreshInfo never shift it again.
		base.OnAwake();
		
		// 最初の１枚目
		if(UpdateNotice())
		{
// 告知が複数ある場合
			// 貴石所持数
			objRange.transform.localPosition += new Vector3(0.0f, -0.35f, 0.0f);
			// 貴石行の領域を少し広げる
			objRange.transform.localScale += new Vector3(0.0f, -0.7f, 0.0f);
		}
		
		objPartsRoot.SetLayerChildAll(this.gameObject, 0);
	}
	
	// Start
	protected override void OnStart()
	{
		base.OnStart();

		// シェイダ系の状態を取る
		this.camRoot = GetComponent<CameraBase>();
		// All three renderers stay off until StartAnime has finished the intro animation and turns
		// them back on.
		this.camRoot.isRender = false;
		
		// リストのカメラを取る
		this.camList = GetComponentInChildren<KTUIListBoxViewport>();
		this.camList.isRender = false;
		
		// リストを取る
		this.scriptList = GetComponentInChildren<KTUIList>();
		this.scriptList.isRender = false;
		
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		this.shopList.GetComponent<ChargeSelectMain>().MakeShopList();
		
		// Seeding this from shopData keeps OnUpdate from refreshing the list right after startup.
		nSpent = GameData.Instance.shopData.nSpent;
		UnityEngine.Debug.Log("GameData.Instance.shopData.nSpent:" + GameData.Instance.shopData.nSpent);

		// 「貴石数」「残り課金上限金額」
		RefreshInfo();

		StartCoroutine( StartAnime() );
		// Subscribes the billing handlers. OnExit removes them through ClearEventQueue.
		InitGoogleIAB();
	}
	
	// Update
	protected override void OnUpdate()
	{
		base.OnUpdate();
		if( nSpent != GameData.Instance.shopData.nSpent )
		{
			nSpent = GameData.Instance.shopData.nSpent;
			RefreshList();
		}
	}
	
	#region アニメ再生

	/// <summary>
	/// Builds the intro animation paused and waits until it is ready and the BGM mute has finished
	/// before unpausing. It waits for the start part, which a full-screen tap can end, then enables
	/// rendering. If the age status is INVALID it opens the age confirmation. It then plays the End
	/// part, switches to the charge BGM, and destroys the AnimeParent object holding the animation.
	/// </summary>
	private IEnumerator StartAnime()
	{
		SoundManager.Instance.MuteBGM(true, 0);

		// アニメ作成
		var sync = new EffectSpriteStudio.ReadySync();
		sync.Pause(true);
		var ssScript = CreateAnime(sync);

		// 再生準備が出来るまで待つ。
		yield return sync.Wait();
		while( !SoundManager.Instance.IsMuteFinish() ) {
			yield return null;
		}
		sync.Pause(false);

		SoundManager.Instance.PlaySE(SE_ID.ChargeGate);

		// status
		AnimationStatus status = ssScript.GetStatus();

		// 削除用
		GameObject objDestroy = ssScript.transform.parent.gameObject;

		// 終了まで待つ
		while(ssScript.isStartAnime) {
			yield return null;
		}
		
		// ここから
		var camBase = GetComponent<CameraBase>();
		if(camBase != null)
		{
			camBase.hideBackCamera = true;
		}
		this.camRoot.isRender = true;
		this.camList.isRender = true;
		this.scriptList.isRender = true;
		
		// 年齢確認がまだの場合は表示する
		if(GameData.Instance.shopData.eStatus == ShopData.E_RESTRICTION_STATUS.INVALID)
		{
			var age = GameObject.Instantiate( this.ageConfirm ) as GameObject;
			age.GetComponent<ShopAgeConfirm>().receiverObject = this.gameObject;
			// The age window calls this method by name on this object, which routes the chosen
			// option into ConfirmAge.
			age.GetComponent<ShopAgeConfirm>().callbackFunc = "ConfirmAgeDoWindow";
		}

		ssScript.Play(EffectSpriteStudio.AnimationType.End);
		yield return StartCoroutine(status.WaitEnd());

		SoundManager.Instance.PlayTempBGM("Charge", BGM_PACK_ID.Charge);
		SoundManager.Instance.MuteBGM(false, 0);
		
		// 削除
		Destroy(objDestroy);
	}

	/// <summary>
	/// Creates an AnimeParent child holding the prefab at 1/100 scale and z 100. It adds a top-most
	/// window at camera depth 99 and a full-screen MouseCollider so that any tap ends the clip. The
	/// sync, when given, lets StartAnime hold playback until it is ready.
	/// </summary>
	private EffectSpriteStudio CreateAnime(EffectSpriteStudio.ReadySync sync = null)
	{
		var parent = this.gameObject.CreateChildObject("AnimeParent");

		var obj = GameObject.Instantiate(this.prefabSwitchAnime) as GameObject;
		obj.transform.localPosition = new Vector3(0, 0, 100);	//奥に出さないとボタンよりスペシャルムービー側が表示される。深度は考慮してない。
		obj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		obj.transform.parent = parent.transform;
		
		var ss = obj.AddComponent<EffectSpriteStudio>();
		ss.EnableClickEnd();
		ss.isAutoSpeed = false;
		ss.isWaitShuriken = false;
		ss.isShurikenDeativate = true;

		if(sync != null) {
			ss.SetReadySync(sync);
		}
		var script = parent.AddComponent<KTUIMostTopWindow>();
		script.SetCameraDepth(99);

		// 全画面タップでスキップ
		var simpleCollider = obj.AddComponent<MouseCollider>();
		simpleCollider.hitPlane = MouseCollider.HitPlane.FullScreen;

		return ss;
	}

	#endregion

	#region 終了時のアニメ再生
	private string _MakeMaintenanceMessage()
	{
		var message = "通信に問題が発生しました。".Localize();
		message += "\nご迷惑をおかけして \n申し訳ございません。".Localize();
		message += "\n購入画面を終了します。".Localize();
		return message;
	}
	
	/// <summary>
	/// Shows a blocking system dialog with the error sound, using the maintenance text when no
	/// message is passed, and closes the shop once it is dismissed.
	/// </summary>
	private IEnumerator _ExitForConnectionError(string message = null)
	{
		var yesNo = new KTUIYesNo.Blocked();
		yesNo.isErrorSE = true;
		yesNo.isSystem = true;

		yield return StartCoroutine( yesNo.Message(message ?? _MakeMaintenanceMessage(), null) );

		// 終了する
		this.OnExit();
	}
	
	/// <summary>
	/// Signals the Blocked waiter and the callback first, while this object still exists. The BGM
	/// is muted around stopping the charge BGM. Because it never yields, the whole close runs
	/// inside the StartCoroutine call.
	/// </summary>
	private IEnumerator CloseAnime()
	{
		// 終了完了通知用
		if(resultReciever != null) {
			resultReciever.isClosed = true;
		}
		// コールバック
		if(this.callbackFunc != null)
		{
			this.callbackFunc();
		}
		
		// 最初の章の部分を削除
		Destroy(objPartsRoot);
		
		// 直前と途中、終了時に貴石所持数の音が重なって聞こえることがあるので、貴石数をミュート
		SoundManager.Instance.MuteBGM(true, 0);
		SoundManager.Instance.StopTempBGM("Charge", true);
		SoundManager.Instance.MuteBGM(false, 0);

		Destroy(this.gameObject);
		
		yield break;
	}

	protected override void OnExit()
	{
		SonyNpCommerce.HideStoreIcon();
		// 終了を呼ぶ
		StartCoroutine(CloseAnime());

		// Unsubscribing keeps Google billing events from reaching handlers on the destroyed
		// window.
		this.ClearEventQueue();
	}
	#endregion
	
	/// <summary>
	/// Each name is checked on its own. Button_Info opens the news page for the nNewsID found by
	/// UpdateNotice.
	/// </summary>
	public void OnPushButton(string name)
	{
		if(name == "Cancel")
		{
			Exit();
		}
		
		// 注意事項ウインドウを開く
		if(name == "Button_Notice") {
			Instantiate(this.ruleWindow);
		}
		
		// お知らせする
		if(name == "Button_Info") {
			WebViewWindow.Open(WebAddress.News(nNewsID));
		}
	}
	
	public void RefreshInfo()
	{
		// 貴石数
		GameObject objNum = this.objStoneNum;
		int nNum = GameData.Instance.selfData.nStone;
		// The N0 format adds group separators, so 12345 shows as 12,345.
		objNum.ChangeText(nNum.ToString("N0"));
		
		// 残り課金上限金額
		int nRemain = GameData.Instance.shopData.RemainingAllowance();
		string sText = string.Empty;
		// int.MaxValue means there is no monthly cap, and the text stays empty. 0 means the cap is
		// reached. For example, 5000 shows as 5,000 yen remaining.
		if(nRemain != int.MaxValue)
		{
			if(nRemain == 0)
			{
				sText = "今月はこれ以上の課金はできません。".Localize();
			}
			else
			{
				sText += string.Format("今月の課金上限まであと {0}円".Localize(),nRemain.ToString("N0"));
			}
		}
		this.objChargeRemain.ChangeText(sText);
		
		// 告知文を表示
		UpdateNotice();
		
		this.shopList.GetComponent<ChargeSelectMain>().RefreshEmptyText();
	}
	
	/// <summary>
	/// Rebuilds the list before redrawing the info, so the empty-list text reflects the new list.
	/// </summary>
	public void RefreshList()
	{
		// Spentを更新する
		this.shopList.GetComponent<ChargeSelectMain>().RefreshList();
		
		// 各種情報更新
		RefreshInfo();
	}
	
	/// <summary>
	/// 年齢確認ウインドウ経由
	/// </summary>
	/// <param name='nOption'>
	/// 年齢情報
	/// </param>
	public void ConfirmAgeDoWindow(int nOption)
	{
		// Called from the age window, so no result object is passed.
		StartCoroutine(ConfirmAge(nOption, null));
	}

	public class AutoConfirmAgeResult
	{
		public volatile bool isSuccess = true;
	}
	
	/// <summary>
	/// 年齢確認を行う
	/// </summary>
	public IEnumerator ConfirmAge(int nOption, AutoConfirmAgeResult result)
	{
		// Maps the option to the server code: 0 to 2 (20 or older), 1 to 3 (authentication in
		// progress), 2 to 1 (under 20). Any other option sends 0.
		int nAgeStatus = 0;
		
		//1:20未満
		//2:20以上
		//3:認証最中
		
		switch(nOption)
		{
		case 0:
			nAgeStatus = 2;
			break;
		case 1:
			nAgeStatus = 3;
			break;
		case 2:
			nAgeStatus = 1;
			break;
		}
		
		// 年齢選択結果を送る
		var asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetAge, NetworkRecieveData_SetAge>(new NetworkSendData_SetAge(nAgeStatus)));
		yield return asyncProcess.WaitEnd();
		
		// On success the returned game data is applied and the list redrawn. On failure the error
		// code sends the game back to the title screen.
		if(asyncProcess.isSuccess)
		{
			var processResult = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetAge>;
			
			// 貴石情報を更新
			GameData.Instance.RecieveData(processResult.recieveData.gd);
			
			// 画面を更新
			RefreshList();

			if(result != null) {
				result.isSuccess = true;
			}
		}
		else
		{
			GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Refuses stones at 9999 or more. For exchange-type consumables it fetches or reuses the prize
	/// list and opens the info dialog; otherwise it opens the plain dialog. It waits for the
	/// answer, stops on "no", rebuilds the list for first-press limited items, and then starts the
	/// Google purchase. The outcome arrives through PurchaseSuccess or PurchaseFailed.
	/// </summary>
	public IEnumerator Buy(ConstBillingItemData stone)
	{
		// 購入上限
		if(stone.isStone && GameData.Instance.selfData.nStone >= 9999)
		{
			// 現状はメッセージを出すのみ。
			KTUIRoot.Message("所持上限に達しているため、これ以上貴石を購入できません".Localize());
			yield break;
		}
		
		// メッセージダイアログ表示
		var yesNo = new KTUIYesNo.Blocked();

		NetworkRecieveData_GetExchangeData.ExchangeData[] exchangeData = null;

		if( selectedStoneItem != null && stone.id == selectedStoneItem.id )
		{
			exchangeData = selectedExchangeData;
		} else if( !stone.isStone && stone.nConsumablesID > 0 && stone.nConsumablesNum > 0 ) {
			// Only items whose use effect is a ticket or item exchange need the prize list. A
			// failed request leaves exchangeData null, and the plain dialog is used.
			ConstConsumablesData itemData = ConstData.Instance.consumablesData[stone.nConsumablesID];
			if( itemData.eUseEffect == ConstConsumablesUseData.UseEffect.TicketExchange || itemData.eUseEffect == ConstConsumablesUseData.UseEffect.ItemExchange )
			{
				var async_tex = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetExchangeData, NetworkRecieveData_GetExchangeData>(new NetworkSendData_GetExchangeData(stone.nConsumablesID)));
				yield return async_tex.WaitEnd();
				
				if (async_tex.isSuccess)
				{
					var result = async_tex.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetExchangeData>;
					exchangeData = result.recieveData.ed;
				}
			}
		}
		
		if( exchangeData != null && exchangeData.Length > 0 )
		{
			// Caching both the item and its prizes lets ClearWindowNumOver restart this purchase
			// without fetching them again.
			this.selectedExchangeData = exchangeData;
			this.selectedStoneItem = stone;
			this.bIsOpenExchangeInfo = true;
			var dialog = GameObject.Instantiate(this.infoYesNoWindow) as GameObject;
			dialog.GetComponent<ShopChargeInfoYesNo>().itemData = stone;
			dialog.GetComponent<ShopChargeInfoYesNo>().recieveObject = gameObject;
			dialog.GetComponent<ShopChargeInfoYesNo>().resultReciever = yesNo;
			
			// 景品リストを表示させる
			KTUIDisplayList InfoScript = dialog.GetComponent<ShopChargeInfoYesNo>().listObj.GetComponent<KTUIDisplayList>();
			InfoScript.Set(exchangeData);
		}
		else
		{
			this.bIsOpenExchangeInfo = false;
			var dialog = GameObject.Instantiate(this.yesNoWindow) as GameObject;
			dialog.GetComponent<ShopChargeYesNo>().itemData = stone;
			dialog.GetComponent<ShopChargeYesNo>().recieveObject = gameObject;
			dialog.GetComponent<ShopChargeYesNo>().resultReciever = yesNo;
		}
		
		// 選ぶまで待つ
		while( !yesNo.isSelect ) {
			yield return null;
		}
		
		// 「いいえ」の場合は購入しない
		if( !yesNo.isYes ) {
			yield break;
		}

		// 購入期間でありかつ上限に達したら
		if(stone.isFirstPressLimited == true) {
			// 再リストアップ
			this.shopList.GetComponent<ChargeSelectMain>().ClearList();
			this.shopList.GetComponent<ChargeSelectMain>().MakeShopList(stone.id);
		}
		
		//Google*****************
		ShowProcessing();
		// The processing indicator stays up until one of the purchase callbacks hides it.
		GoogleIAB.purchaseProduct(stone.googleID);
	}
	
	
	private static String stringTransform(String s, int i )
	{
		char[] c = s.ToCharArray();  
		// 文字列を一文字ずつ取り出してkeyとXORする  
		for( int index=0 ; index<c.Length ; index++ )  
		{  
			c[index] = (char)((int)c[index] ^ i);  
		}  
		return new String(c);  
	}
	
	//Google*************************
	public void InitGoogleIAB()
	{
		GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

		GoogleIABManager.queryInventorySucceededEvent += QueryInventorySuccess;
		GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFail;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSuccess;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailed;

		ShowProcessing();
		// 課金商品IDの一覧で在庫を問い合わせる
		var productIDs = new List<string>();
		for(int i = 0; i < ConstData.Instance.billingData.Length; i++)
		{
			if(ConstData.Instance.billingData[i] != null && ConstData.Instance.billingData[i].id > 0)
			{
				productIDs.Add(ConstData.Instance.billingData[i].googleID);
			}
		}
		GoogleIAB.queryInventory(productIDs.ToArray());
	}
	
	public void QueryInventoryFail(string error)
	{
		HideProcessing();
	}
	
	public void QueryInventorySuccess(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		HideProcessing();
	}
	
	public void PurchaseSuccess(GooglePurchase purchase)
	{
		HideProcessing();
	}

	public void PurchaseFailed(string error, int errorNo)
	{
		HideProcessing();
		// Only failures show a message. Success just clears the indicator, and the list refresh
		// relies on OnUpdate seeing nSpent change.
		KTUIRoot.Message("購入に失敗しました。".Localize());
	}
	
	/// <summary>
	/// Removes exactly the four handlers added in InitGoogleIAB.
	/// </summary>
	public void ClearEventQueue()
	{
		GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySuccess;
		GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFail;
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSuccess;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
	}
	
	public void ShowProcessing()
	{
		KTUIRoot.ShowProcessing();
	}
	public void HideProcessing()
	{
		KTUIRoot.HideProcessing();
	}

	/// <summary>
	/// Builds a long sample text: markup examples, then ten blocks, one per digit 0 to 9. Each
	/// block has digit runs of 20 characters and of escapedLineCount / 10 = 40 characters, mixed
	/// with kana and br tags, and the text ends with [End].
	/// </summary>
	string _DebugExplainMessage()
	{
		int escapedLineCount = 400;
		var text =
@"信長の野望 201Xで使用するゲーム内通貨「貴石」6個分です。<br>
			改行開始<br>改行終了<br>
			空白開始 空白終了<br>
			太字開始<b>太字</b>太字終了<br>
			赤色開始<font color=""#ff0000"">赤色</font>赤色終了<br>
			山括弧はじまり開始&lt;山括弧はじまり終了<br>
			山括弧おわり開始&gt;山括弧おわり終了<br>
			存在しない画像開始<img src=""URL/file name"" width=""280"" />存在しない画像終了<br>";
		for (int i = 0; i < 10; ++i)
		{
			var ch = (char)('0' + i);
			text += new String(ch, 20);
			text += "あいうえお";
			text += "<br>";
			text += new String(ch, 20);
			text += "あいうえ";
			text += "<br>";
			text += new String(ch, 20);
			text += "あいうえ、";
			text += "<br>";
			text += new String(ch, escapedLineCount / 10);
			text += "<BR><test>\n";
		}
		text += "[End]";

		return text;
	}

	// 交換情報ウィンドウを開いていた場合は購入処理をやり直す
	public void ClearWindowNumOver()
	{
		if( bIsOpenExchangeInfo )
		{
			// ウィンドウ閉じたのでnullチェックはしなくていい
			StartCoroutine(Buy( selectedStoneItem ));
		}
	}
}
