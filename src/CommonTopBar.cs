/*
 * Keeps the top bar in step with GameData.Instance.selfData: level, gold, gems, the exp bar,
 * energy with its recovery countdown, the premium marks, the buy-button animation and the
 * limited-sale countdown. OnStart registers the static Instance and calls Refresh. OnUpdate then
 * redraws energy once per whole second, redraws the premium marks only when a flag differs from
 * the cached bPremium values, and refreshes the sale countdown every frame. OnPushButton routes
 * presses by object name. Energy recovery goes through OnEnergyCharge, then either a recover-item
 * window (OnSelectRecoverItem takes its result) or a stone payment dialog, and both end in the
 * network request in OnEnergyRecover.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CommonTopBar : ExMonoBehaviour {
	//! Bar
	public GameObject expBar;
	/// <summary>
	/// Prefab that OnPushButton instantiates when a premium service the player holds is pressed;
	/// its PremiumLoginRoot receives the type and the sale ID.
	/// </summary>
	public GameObject premiumStatus;
	public GameObject premiumServiceParent;		//	プレミアムサービス　ルート
	/// <summary>
	/// The On and Off arrays are indexed 0 to 2 for marks 1 to 3, so RefreshPremium needs each
	/// array to hold at least three sprites.
	/// </summary>
	public Sprite[] spritePremiumOn;		//	プレミアムサービス
	public Sprite[] spritePremiumOff;		//	プレミアムサービス

	//! Parameters.
	public GameObject objRankParam;						//!< Text of the rank.
	public GameObject objGoldParam;						//!< Text of the Gold.
	public GameObject objGemParam;						//!< Text of the gem.
	public GameObject objPremiumMark1, objPremiumMark2, objPremiumMark3;	//! Text of the premium member.
	/// <summary>
	/// Premium flags as last drawn, written by RefreshPremium and compared in OnUpdate, so sprites
	/// are swapped only when a flag changes.
	/// </summary>
	bool[] bPremium = new bool[3];

	public GameObject objExpRemainParam;				//!< Text of the remaining exp.
	public GameObject objPowerParam;						//!< Text of the power.
	public GameObject objPowerParamMax;					//!< Text of the max power.
	public GameObject objPowerTimeRemain;				//!< Text of the remaining time.
	public GameObject objPowerBar;						//!< power param.

	/// <summary>
	/// Whole seconds of Time.time at the last energy redraw; OnUpdate advances it and RefreshEnergy
	/// feeds it into the countdown.
	/// </summary>
	int nSecond = 0;
	
	public GameObject prefabRecoverSelect;				//!< The prefab recover select.
	public GameObject prefabBuyButtonAnime;
	public GameObject objBuyButton;						//! button of the buy
	/// <summary>
	/// Exists only while isChargeStoneNotify is set; null means no animation is attached.
	/// </summary>
	GameObject objBuyButtonAnime;

	/// <summary>
	/// Filled by the by-name lookup in RefreshFirstPressLimitedTime; while it stays null the sale
	/// countdown is skipped.
	/// </summary>
	GameObject	objFirstPressLimitedRestTime;		//！初回プレス限定の残り時間ルート

	//! The instance.
	private static CommonTopBar _Instance = null;
	/// <summary>
	/// Set in OnStart and cleared in OnDestroyCalled, so it is null before the bar starts and after
	/// it is destroyed.
	/// </summary>
	public static CommonTopBar Instance{
		get{return CommonTopBar._Instance;}
		set{CommonTopBar._Instance = value;}
	}

	/// <summary>
	/// False only while the stone purchase window is open; OnPushButton ignores every press until
	/// it returns.
	/// </summary>
	private bool bMenuEnable = true;	//! メニュー操作可能か

	//! Dispose.
	protected override void OnDestroyCalled(){
		// Clearing the static reference keeps other code from reaching a destroyed bar.
		Instance = null;
		base.OnDestroyCalled();
	}
		
	//! Start this instance.
	protected override void OnStart(){
		base.OnStart();

		//	プレミアムサービス　ボタン有効
		premiumServiceParent.SetActive(NetConf.IsPremiumService);

		//! Current time.
		nSecond = (int)Time.time;
		
		//! Set static.
		Instance = this;
		
		//! First reset.
		Refresh();	
	}

	//! Reset.
	public void Reset(){
		//! Current time.
		nSecond = (int)Time.time;	
		
		//! Reflesh.
		Refresh();			
	}

	//! Refresh.
	public void Refresh(){
		//! Make the parameter of the rank.
		objRankParam.ChangeText( GameData.Instance.selfData.nLevel.ToString());
		
		//! Make the parameter of the gold.
		objGoldParam.ChangeText( GameData.Instance.selfData.nCredit.ToString("N0"));

		//! Make the parameter of the stone.
		objGemParam.ChangeText( GameData.Instance.selfData.nStone.ToString("N0"));

		//! Make the parameter of the premium.
		RefreshPremium();

		//! Exp of the bar.
		float fRate = (float)GameData.Instance.selfData.uExp / (float)GameData.Instance.selfData.uNextExp;
		// Fill is exp over next-level exp, e.g. 300 / 1200 gives a quarter-full bar.
		expBar.GetComponent<KTUIBar>().rate = fRate;

		//! Exp of the remaining.
		int nExpRemain = (int)(GameData.Instance.selfData.uNextExp - GameData.Instance.selfData.uExp);
		// The remaining exp is the unsigned difference cast to int (1200 - 300 shows 900); at max
		// level dashes are shown instead.
		if(GameData.Instance.selfData.nLevel < GameData.Instance.selfData.nMaxLevel){
			//! Make the parameter of the remaining exp.
			objExpRemainParam.ChangeText( nExpRemain.ToString());
		}else{
			//! Make the parameter of the remaining exp.
			objExpRemainParam.ChangeText("－－－");
		}

		RefreshBuyButton();

		RefreshEnergy();

		RefreshFirstPressLimitedTime();
	}

	//! Refresh buy button.
	public void RefreshBuyButton(){
		// The button itself is always shown; only its animation overlay depends on the notify
		// flag.
		objBuyButton.gameObject.SetActive(true);

		bool isAnime = GameData.Instance.isChargeStoneNotify;
		if(isAnime){
			// The null check stops repeated refreshes from stacking copies; the single instance
			// sits at the button's origin at 0.01 scale and loops.
			if(objBuyButtonAnime == null){
				objBuyButtonAnime = Instantiate(prefabBuyButtonAnime) as GameObject;
				objBuyButtonAnime.ToChildObject(objBuyButton);
				objBuyButtonAnime.transform.localPosition = Vector3.zero;
				objBuyButtonAnime.transform.localScale = new Vector3(0.01f, 0.01f, 1);
					
				EffectSpriteStudio effect = objBuyButtonAnime.AddComponent<EffectSpriteStudio>();
				effect.Play(EffectSpriteStudio.AnimationType.Loop);	
			}
		}else{
			// Setting the field back to null lets a later notify create a new animation.
			if(objBuyButtonAnime != null){
				Destroy(objBuyButtonAnime);
				objBuyButtonAnime = null;
			}
		}
	}

	//! Refresh energy.
	public void RefreshEnergy(){
		// All four values come from selfData on each call, so a redraw reflects server data as
		// soon as GameData is updated.
		int nPower = GameData.Instance.selfData.nEnergy;
		int nPowerLimit = GameData.Instance.selfData.nEnergyLimit;
		int nPowerRecoverStarted = GameData.Instance.selfData.nEnergyRecoverStarted;
		int nPowerRecoverSecond = GameData.Instance.selfData.nEnergyRecoverSecond;
		
		//! Make the parameter of the power.
		objPowerParam.ChangeText( string.Format("{0}", nPower));
		objPowerParamMax.ChangeText( string.Format("/{0}", nPowerLimit));
		
		//! Make the parameter of the remaining time.
		int nTimeRemain = 0;
		if(nPower < nPowerLimit){
			// Seconds to the next point: elapsed = recover start + nSecond - client start, and
			// remaining = period - 1 - elapsed mod period. E.g. period 300, start 100, nSecond
			// 250, client start 50: elapsed 300, mod 0, remaining 299. At or above the limit it
			// stays 0.
			nTimeRemain = nPowerRecoverSecond - 1 - ((nPowerRecoverStarted + nSecond - GameWorkData.Instance.nClientCountStarted) % nPowerRecoverSecond);
		}
		int nTimeRemainM = nTimeRemain / 60;
		int nTimeRemainS = nTimeRemain % 60;
		// Seconds are split into tens and ones digits for zero padding: 299 shows "4:59" and 65
		// shows "1:05".
		objPowerTimeRemain.ChangeText( string.Format("{0}:{1}{2}", nTimeRemainM, nTimeRemainS/10, nTimeRemainS%10));
		
		//! Bar of the power.
		KTUIBar powerBar = objPowerBar.GetComponent<KTUIBar>();
		float fRate = (float)nPower / (float)nPowerLimit;
		// The bar is capped at full when energy exceeds the limit, e.g. 80 / 50 = 1.6 becomes 1.
		if(fRate > 1f){
			fRate = 1f;
		}
		powerBar.rate = fRate;
	}

	//! プレミアムサービスの表示
	public void RefreshPremium(){
		// The assignment inside the condition stores each flag into the bPremium cache and picks
		// the sprite in one step; OnUpdate compares against that cache.
		if(bPremium[0] = GameData.Instance.selfData.IsPremium1)
			(objPremiumMark1.GetComponent<Renderer>() as SpriteRenderer).sprite = spritePremiumOn[0];
		else
			(objPremiumMark1.GetComponent<Renderer>() as SpriteRenderer).sprite = spritePremiumOff[0];

		if(bPremium[1] = GameData.Instance.selfData.IsPremium2)
			(objPremiumMark2.GetComponent<Renderer>() as SpriteRenderer).sprite = spritePremiumOn[1];
		else
			(objPremiumMark2.GetComponent<Renderer>() as SpriteRenderer).sprite = spritePremiumOff[1];

		if(bPremium[2] = GameData.Instance.selfData.IsPremium3)
			(objPremiumMark3.GetComponent<Renderer>() as SpriteRenderer).sprite = spritePremiumOn[2];
		else
			(objPremiumMark3.GetComponent<Renderer>() as SpriteRenderer).sprite = spritePremiumOff[2];
	}

	//! Update the instance.
	protected override void OnUpdate(){
		base.OnUpdate();

		//! Every second.
		if(nSecond < (int)Time.time){
			// Runs once per change of the whole-second value, so the energy text and countdown
			// redraw at most once per second.
			nSecond = (int)Time.time;
			
			//! Refresh energy.
			RefreshEnergy();
		}

		// Redraws only when any of the three flags differs from what was last drawn.
		if( bPremium[0] != GameData.Instance.selfData.IsPremium1 ||
			bPremium[1] != GameData.Instance.selfData.IsPremium2 ||
			bPremium[2] != GameData.Instance.selfData.IsPremium3)
			RefreshPremium();

		//　初回プレスセール購入の有効時間と判定
		RefreshFirstPressLimitedTime();
	}

	/// <summary>
	/// Dispatches on the pressed object's name; nothing happens while bMenuEnable is false.
	/// </summary>
	public IEnumerator OnPushButton(string name){
		if(!bMenuEnable){
			yield break;
		}

		// The menu stays locked for as long as the charge window coroutine runs and unlocks when
		// it returns.
		if(name == "Button_Buy"){
			//! Open stone charge window.
			bMenuEnable = false;
			ShopChargeMain.Blocked shopCharge = new ShopChargeMain.Blocked();
			yield return StartCoroutine(shopCharge.ChargeWindow());
			bMenuEnable = true;
			
		}else if(name == "CommonTopLeft"){
			//! Recover energy.
			yield return StartCoroutine(OnEnergyCharge());
			
		}else if(name.Contains("premium")){
			//! Premium service!
			if(GameController.Instance.scene != GameController.GameScene.LoginBonus){
				// Premium button names end in a digit: "premium2" gives type 2, and the premium
				// lookups use the zero-based index 1. int.Parse throws if the last character is
				// not a digit. The LoginBonus scene skips this branch.
				int type = int.Parse(name.Substring(name.Length - 1));
				// A held service opens its status prefab; otherwise ShopMain.CheckExpire runs
				// instead.
				if(GameData.Instance.selfData.IsPremium(type -1)){
					GameObject obj = (GameObject)Instantiate(premiumStatus);
					PremiumLoginRoot bonus = obj.GetComponentInChildren<PremiumLoginRoot>();
					bonus.nPremiumType = type;
					bonus.nSaleID = GameWorkData.Instance.premiumServiceData.GetPremiumServiceSaleID(type - 1);
				}else{
					StartCoroutine(ShopMain.CheckExpire(1, false));
				}
			}
		}
	}

	//! Recovery energy process.
	private IEnumerator OnEnergyCharge(){
		// At or above the limit only a message is shown and nothing is requested.
		if(GameData.Instance.selfData.nEnergy >= GameData.Instance.selfData.nEnergyLimit){
			KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
			yield return StartCoroutine(msg.Message(string.Format(("霊力は最大です。\n回復の必要はありません。")), null, false, 0));
			yield break;
		}
		
		// Resetting to 0 makes OnSelectRecoverItem default to one item unless the selection window
		// sets a needed amount.
		RecoverSelectMain.nNeedEnergy = 0;
		// The selection window opens only if its prefab is set and recover items exist or video
		// ads are active; this coroutine then ends without waiting, and the window gets this
		// object as its receiver.
		if(prefabRecoverSelect != null){
			//! If contain the kind of item. → show the item select window.
			if( GameData.Instance.consumableData.GetRecoverItems().Length > 0 || NoahVideoAdsHandler201X.IsNoahVideoAdsActive == true)
			{
				GameObject objSelect = Instantiate( prefabRecoverSelect) as GameObject;
				// Unity's object truth test, false when instantiation gave no object.
				if( objSelect) {
					RecoverSelectMain selectMain = objSelect.GetComponent<RecoverSelectMain>();
					selectMain.objectReciever = this.gameObject;
					objSelect.Open();
				}
				
				yield break;
			}
		}		
		
		//! If not contain the kind of item. → ask crystal.
		//! Stone.
		int nStone = 5;
		//! Yes or no dlg.
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		// The preview shows energy rising by the full limit, e.g. 12 with limit 50 shows 12⇒62.
		string strTop = string.Format(StringExtension.Localize("貴石{0}個で霊力を回復できます。\n\n\n\n霊力 {1}⇒{2}"), nStone, GameData.Instance.selfData.nEnergy, GameData.Instance.selfData.nEnergy + GameData.Instance.selfData.nEnergyLimit);
		string strButtom = string.Format(StringExtension.Localize("回復しますか？"));
		string strTopBuy = string.Format(StringExtension.Localize("霊力を回復するには\n貴石が{0}個必要です。"), nStone);
		string strButtomBuy = StringExtension.Localize("貴石を購入しますか？");
		// The payment dialog reports its choice into yesNo through resultReciever.
		ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nStone, this.gameObject);
		yesNoWindow.resultReciever = yesNo;
		// Polls once per frame until a button is chosen.
		while(yesNo.isSelect == false)
		{
			yield return 0;
		}

		//! Only if Yes → pay stone and add energy.
		if(yesNo.isYes == true){
			// Only Yes sends the request, with the defaults item 0, count 1 and no video ad.
			yield return StartCoroutine(OnEnergyRecover());
		}
	}

	//! Recovery energy.
	private IEnumerator OnEnergyRecover(int nItemID = 0, int nUseNum = 1, bool IsVideoAds = false){
		// Sends item ID, count and ad flag, waits for the reply, and on success applies the
		// returned game data to GameData.
		AsyncProcess asyncProcess 
			= new AsyncProcess(new AsyncProcess_Network<NetworkSendData_RecoverEnergy, NetworkRecieveData_RecoverEnergy>(
				new NetworkSendData_RecoverEnergy( nItemID, nUseNum, IsVideoAds, VideoAdsFrom.FromTopBar)));
		yield return asyncProcess.WaitEnd();
		if(asyncProcess.isSuccess){
			AsyncProcess_ResultData_Network<NetworkRecieveData_RecoverEnergy> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_RecoverEnergy>;
			GameData.Instance.RecieveData(result.recieveData.gd);

			// Item ID 0 covers both stone payment and video rewards, so the ad event fires for
			// both paths but not for consumables.
			if(nItemID == 0)
			{
				GameController.AdPluginDoEvent( GameController.AdPluginActionKey.RecoverEnergy);
			}
			
			KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
			yield return StartCoroutine(msg.Message(string.Format(StringExtension.Localize("霊力を回復しました")), null, false, 0));
		}else{
			KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
			yield return StartCoroutine(msg.Message(string.Format(StringExtension.Localize("サーバーとの通信に失敗しました。")), null, false, 0));
		}
	}	

	//! Callback of the recover select.
	public IEnumerator OnSelectRecoverItem(SelectDlgBase<RecoverSelectItem, ConsumableData>.Result result){
		//! Yes or no dlg.
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		int nItemID = 0;
		int nUseNum = 1;		// 何個使うといいバーが満タンになるのか分かり難いので何個使うか判定する用
		int nValue = 0;
		bool bIsVideoAds = false;
		// Item ID 99999 marks the video-ad entry: the confirmation shows the server-defined video
		// gain, and nItemID stays 0.
		if(result.item != null && result.item.nID == 99999){
			//　特殊動画広告のIDならメッセージだけ変更する。
			bIsVideoAds = true;
			yield return StartCoroutine(
				yesNo.YesNo(string.Format(StringExtension.Localize("動画を視聴して\n霊力を{0}回復します。\n\n霊力 {1}⇒{2}\n\nよろしいですか？"), GameData.Instance.serverDefineData.video_ads_get_energy, GameData.Instance.selfData.nEnergy, GameData.Instance.selfData.nEnergy + GameData.Instance.serverDefineData.video_ads_get_energy)
				, null, KTUIYesNo.ButtonID.Yes)
			);
		}else if(result.item != null){
			// Other items take their per-use gain from const consumable data, looked up by ID.
			nItemID = result.item.nID;		// 0の場合は消耗アイテム以外から使用したことを意味する。
			ConstConsumablesData itemData = ConstData.Instance.consumablesData[nItemID];
			switch(itemData.eUseEffect){
			// Fixed effect: the gain is the parameter itself.
			case ConstConsumablesUseData.UseEffect.RecoverFix:
				nValue = itemData.nUseParam;
				break;
			// Percent effect: percent of the limit rounded up, e.g. 33% of 50 is 16.5, which
			// becomes 17.
			case ConstConsumablesUseData.UseEffect.RecoverPercent:
				nValue = Mathf.CeilToInt((float)itemData.nUseParam / 100f * (float)GameData.Instance.selfData.nEnergyLimit);
				break;
			}			
			// Effect kinds other than these two leave the gain at 0, and the method ends without
			// any dialog.
			if(nValue <= 0){
				yield break;		// エラー
			}
			if(RecoverSelectMain.nNeedEnergy > 0){
				// Items needed to reach the requested energy, rounded up and capped at the owned
				// count: need 40, energy 12, gain 10 gives 2.8, so 3, and owning 2 gives 2.
				nUseNum = Mathf.CeilToInt((float)(RecoverSelectMain.nNeedEnergy - GameData.Instance.selfData.nEnergy) / (float)nValue);
				if(nUseNum > GameData.Instance.consumableData.GetConsumableCount(nItemID)){
					nUseNum = GameData.Instance.consumableData.GetConsumableCount(nItemID);		// 持ってる最大値でおさえとく。
				}
			}
			yield return StartCoroutine(
				yesNo.YesNo(string.Format(StringExtension.Localize("{0}を{1}個使って\n霊力を{2}回復します。\n\n霊力 {3}⇒{4}\n\nよろしいですか？"), itemData.name, nUseNum, nValue * nUseNum, GameData.Instance.selfData.nEnergy, GameData.Instance.selfData.nEnergy + nValue * nUseNum)
				, null, KTUIYesNo.ButtonID.Yes)
			);
		}else{

			//! Stone.
			int nStone = 5;
			// A null item falls back to the same stone payment dialog as OnEnergyCharge.
			string strTop = string.Format(StringExtension.Localize("貴石{0}個で霊力を回復できます。\n\n\n\n霊力 {1}⇒{2}"), nStone, GameData.Instance.selfData.nEnergy, GameData.Instance.selfData.nEnergy + GameData.Instance.selfData.nEnergyLimit);
			string strButtom = string.Format(StringExtension.Localize("回復しますか？"));
			string strTopBuy = string.Format(StringExtension.Localize("霊力を回復するには\n貴石が{0}個必要です。"), nStone);
			string strButtomBuy = StringExtension.Localize("貴石を購入しますか？");
			ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nStone, this.gameObject);
			yesNoWindow.resultReciever = yesNo;
			while(yesNo.isSelect == false)
			{
				yield return 0;
			}
		}
		
		//! Only if Yes → pay stone and add energy.
		if(yesNo.isYes == true){
			// Consumables and stones send the request directly. The ad path first plays the video
			// and sends the reward request only if the video reports it may.
			if( bIsVideoAds == false) {
				yield return StartCoroutine( OnEnergyRecover( nItemID, nUseNum, false));
			}else{
				NoahVideoAdsHandler201X.Blocked VideoAds = new NoahVideoAdsHandler201X.Blocked();
				string strError = null;
				// When the video cannot start, a localized error is shown only if one was
				// returned.
				if( VideoAds.ShowRewardVideo( out strError)) {
					yield return StartCoroutine( VideoAds.IsVideoEnd());		// 往路判定
					if( VideoAds.canSendReward)
					{
						yield return StartCoroutine( OnEnergyRecover( 0, 1, true));
					} 
				}
				else if( strError != null) {
					KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
					yield return StartCoroutine(msg.Message(StringExtension.Localize(strError), null, false, 0));
				}
			}
		}
	}
	//　初回プレス限定の残り時間更新処理
	private void RefreshFirstPressLimitedTime()
	{
		// Looks the countdown object up by child name into the field, by reference.
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "FirstPressLimitedRestTime", ref objFirstPressLimitedRestTime);

		if(objFirstPressLimitedRestTime != null)
		{
			if(GameData.Instance.selfData.bHaveFirstPressLimitedSale == true)
			{
				// The sale ends 72 hours after firstPressStartTime; time left is that end minus
				// server time, and the object is hidden once it goes negative or when no sale is
				// held.
				var	lastTime = GameData.Instance.selfData.firstPressStartTime.AddHours(72.0);
				System.TimeSpan	leftTime = new System.TimeSpan();
				leftTime = lastTime - NetworkDateTime.ServerTimeNow;
				var	bTimeOut = leftTime.TotalSeconds < 0.0;
				if(!bTimeOut)
				{
					// Days are folded into hours, so 1 day 3 h 5 m 9 s shows "27:05:09".
					string	strHour = (leftTime.Days * 24+ leftTime.Hours).ToString("00");
					string	strMinute = leftTime.Minutes.ToString("00");
					string	strSecond = leftTime.Seconds.ToString("00");

					string	str = string.Format(StringExtension.Localize("{0}:{1}:{2}"), strHour, strMinute, strSecond);

					objFirstPressLimitedRestTime.ChangeText(str);

					objFirstPressLimitedRestTime.SetActive(true);
				}
				else
				{
					objFirstPressLimitedRestTime.SetActive(false);
				}
			}
			else
			{
				objFirstPressLimitedRestTime.SetActive(false);
			}
		}
	}
}
