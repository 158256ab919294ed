/*
 * Handles Google in-app billing callbacks. While enabled, it subscribes a handler to every
 * GoogleIABManager event and removes them again when disabled, and the object survives scene
 * loads. Most handlers only log. An inventory query and a successful purchase both pass each
 * purchase to ConsumeProduct. That coroutine sends the purchase's original JSON and signature to
 * the game server and applies the returned game data to GameData. It then asks the store to
 * consume the product and, when the server flags success, reports the sale to the ad plugin and
 * shows a purchase message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

/// <summary>リスナー.</summary>
public class GoogleEventListener : ExMonoBehaviour {

	// Use this for initialization
	protected override void OnAwake () {
		// Keeps the listener alive across scene changes, so store callbacks that arrive after a
		// scene switch still have a subscriber.
		DontDestroyOnLoad(gameObject);
		base.OnAwake();
	}

	
	// Unity hooks
	public void OnEnable()
	{
		// Listen to all events for illustration purposes
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;

		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;

		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}


	/// <summary>
	/// Each subscription made in OnEnable is removed here with the same method group. The static
	/// events hold delegates to this object, so a handler left attached would still be invoked
	/// after the object is disabled.
	/// </summary>
	public void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;

		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;

		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	
	#region Event listeners
	
	void billingSupportedEvent()
	{
		Debug.Log( "billingSupportedEvent" );
	}

	
	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}

	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( skus );

		// コンシューマル品は即時消費が必要
		if (purchases.Count > 0) {
			// Every purchase returned by the query goes to the server and is consumed, each in its
			// own coroutine, so several server requests can be in flight at once.
			foreach(GooglePurchase p in purchases) {
				StartCoroutine(ConsumeProduct(p));
			}
		}
	}

	
	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error );
	}

	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}
	
	/// <summary>
	/// A completed purchase takes the same server-then-consume path as purchases found by an
	/// inventory query.
	/// </summary>
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "purchaseSucceededEvent: " + purchase );

		// 即時消費
		StartCoroutine(ConsumeProduct(purchase));
	}

	
	void purchaseFailedEvent( string error, int errorCode )
	{
		Debug.Log( "purchaseFailedEvent: " + error + "(" + errorCode + ")" );
	}

	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
	}


	/// <summary>アイテム消費(ビリング割り当て後)</summary>
	public IEnumerator ConsumeProduct(GooglePurchase purchase)
	{
		// 消費前のストーン
		int nStonePrev = GameData.Instance.selfData.nStone;

		// The raw purchase JSON and signature go to the server, and the coroutine waits on WaitEnd
		// before it reads any result.
		AsyncProcess async_network = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ChargeAndroid, NetworkRecieveData_ChargeAndroid>
		                                              (new NetworkSendData_ChargeAndroid(purchase.originalJson, purchase.signature)));
		yield return async_network.WaitEnd();
		if (async_network.isSuccess) {
			
			// Stone events are suppressed only while the server's game data is applied. nStonePrev
			// and nStoneAfter bracket this update so the message can show the difference.
			GameData.Instance.selfData.ignoreStoneEvent = true;
			AsyncProcess_ResultData_Network<NetworkRecieveData_ChargeAndroid> result =
				async_network.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_ChargeAndroid>;
			GameData.Instance.RecieveData(result.recieveData.gd);
			GameData.Instance.selfData.ignoreStoneEvent = false;
			
			// 消費後のストーン
			int nStoneAfter = GameData.Instance.selfData.nStone;

			// 問い合わせ成功した発行済みの請求を消費
			GoogleIAB.consumeProduct(purchase.productId);

			// The product has already been consumed here once the request itself succeeded,
			// whatever sc says. sc only decides whether the ad event and purchase message follow.
			// On a network failure nothing is consumed.
			if (result.recieveData.sc) {
				// 課金アイテムデータ.
				ConstBillingItemData billingItem = ConstBillingItemData.SearchByGoogleID(purchase.productId);

				// 購入メッセージ
				string msg = GameFuncs.GetBoughtMessage(billingItem, nStonePrev, nStoneAfter);

				// アド連動.
				GameController.AdPluginDoEvent(GameController.AdPluginActionKey.Buy
				                               , billingItem.strAdID, billingItem.nPrice
				                               , null);

				// 成功メッセージ.
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				// Waits until the blocking message dialog closes before the coroutine ends.
				yield return StartCoroutine(yesNo.Message(msg, null, false, 0));
			}

		} else {
			
			// 通信失敗
			string strMessage = "通信エラーが発生しました。".Localize();
			// On a failed request only an error message is shown; the purchase is neither consumed
			// nor retried here.
			KTUIRoot.Message( strMessage, null, null, SE_ID.Default );
		}
	}
	#endregion
}
