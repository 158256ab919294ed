/*
 * Confirmation dialog for buying a premium service with stones, and the entry point to its
 * login-bonus detail lists. Callers set itemData before OnStart; if itemData is null, the game
 * goes back to the title screen with an error. OnStart first works out whether the service is
 * already running and whether its first-day gifts would overflow the gift box. It then builds the
 * texts from those flags, sets up the buttons, and picks the sale IDs that Decide and the detail
 * buttons use. Without enough stones, Decide opens the charge window and reopens this dialog
 * afterwards if stones now suffice.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopPremiumServiceYesNo : KTUIYesNo
{
	/// <summary>
	/// Define
	/// </summary>
	public GameObject premiumLoginList; // FOR PENDING
	public ConstShopItemData itemData { get; set; }
	public string strExplain { get; set; }
	public string strWarning { get; set; }
	protected bool bGiftCountOver = false;
	protected bool bPremiumActive = false;

	public ShopPremiumServiceYesNo()
	{
		itemData = null;
		strExplain = string.Empty;
		strWarning = string.Empty;
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		if (itemData == null)
		{
			GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN);
			return;
		}

		// nValue is a 1-based premium type, and selfData is indexed with nValue-1. "Active" here
		// means the service is running and the window for buying the next period ahead of time is
		// not yet open.
		bPremiumActive = GameData.Instance.selfData.IsPremium(itemData.nValue - 1) && !GameData.Instance.selfData.isPremiumContinuationPurchasableDay(itemData.nValue - 1);

		int nGiftCount = 0;
		// Only entries for login day 1 are counted, since those gifts arrive at once on purchase.
		// Example: 98 held gifts plus 3 day-one entries gives 101, which is over 100.
		List<ConstPremiumServiceLoginBonusData> loginBonusList = ConstPremiumServiceLoginBonusData.GetListByType(itemData.nValue);
		foreach ( ConstPremiumServiceLoginBonusData data in loginBonusList )
		{
			// 初日のギフト件数
			if ( data.nLoginDay == 1 ) { nGiftCount++; }
		}
		if ( ShopMain.g_nMyGiftCount + nGiftCount > 100 ) { bGiftCountOver = true; }

		// This must run after both flags are set, because the texts depend on them.
		GenerateMsgs();
		
		// ON GUI
		GameObjectExtension.FindFromNameInChild(gameObject, "Explain").ChangeText(strExplain);
		GameObjectExtension.FindFromNameInChild(gameObject, "Warning").ChangeText(strWarning);
		GameObjectExtension.FindFromNameInChild(gameObject, "Decide").FindTextObject().ChangeText(StringExtension.Localize("決定"));
		// Only the running and overflow cases disable Decide. The stone check below just relabels
		// the button, so with too few stones it still responds by opening the charge window.
		if ( bPremiumActive || bGiftCountOver ) { GameObjectExtension.FindFromNameInChild(gameObject, "Decide").GetComponent<KTUIButton>().disable = true; }
		if ( !CheckStone() )
		{
			GameObjectExtension.FindFromNameInChild(gameObject, "Decide").FindTextObject().ChangeText(StringExtension.Localize("貴石購入"));
		}
		GameObjectExtension.FindFromNameInChild(gameObject, "Cancel").FindTextObject().ChangeText(StringExtension.Localize("中止"));

		// イベントリスナー初期化
		ShopEventListener.Instance.objReceiver = this.recieveObject;

		// 変数初期化
		InitSaleID();

		// _nDispReserveDetail is set by InitSaleID just above, so that call must come first. When
		// reserve details exist, Detail is moved to world x = -1.25 and ReserveDetail is shown
		// beside it.
		if ( _nDispReserveDetail )
		{
			GameObject objDetail = GameObjectExtension.FindFromNameInChild(gameObject, "Detail");
			if ( objDetail != null )
			{
				Vector3 vecPos = objDetail.transform.position;
				vecPos.x = (-1.25f);
				objDetail.transform.position = vecPos;

				GameObjectExtension.FindFromNameInChild(gameObject, "ReserveDetail").SetActive(true);
			}
		}
	}

	protected bool CheckStone()
	{
		return GameData.Instance.selfData.nStone >=  itemData.nPrice;
	}
	
	/// <summary>
	/// Only kind 3 produces text; for other kinds the texts stay as the constructor or the caller
	/// left them. The first line is chosen in this order: running, advance-purchase window open,
	/// gift overflow, then the plain offer.
	/// </summary>
	protected void GenerateMsgs()
	{
		int nKind = itemData.nKind;

		if ( nKind == 3 )
		{
			if ( bPremiumActive )
			{
				strExplain = StringExtension.Localize("購入済みです。\n\n");
			}
			else if ( GameData.Instance.selfData.isPremiumContinuationPurchasableDay(itemData.nValue - 1) )
			{
				strExplain = StringExtension.Localize("次の30日分を\n予約購入することが可能です。\n\n");
			}
			else if ( bGiftCountOver )
			{
				strExplain = StringExtension.Localize("購入するとギフトが\n上限を超えてしまいます。\n\n"); 
			}
			else
			{
				strExplain = StringExtension.Localize("購入すると30日間、以下の効果が得られます。\n\n");
			}

			// Type 1 adds 20% bonuses plus a recovery time cut from 6 to 5 minutes, type 2 adds
			// 10%, and type 3 adds 5%; any other type adds no effect lines.
			switch (itemData.nValue)
			{
				case 1 :
					strExplain += string.Format(StringExtension.Localize("戦闘、訓練の経験値{0}%上昇\n"), 20);
					strExplain += string.Format(StringExtension.Localize("戦闘、スポンサーからの取得クレジット{0}%上昇\n"), 20);
					strExplain += string.Format(StringExtension.Localize("霊力回復時間短縮　{0}分→{1}分\n"), 6, 5);
					break;
				case 2 :
					strExplain += string.Format(StringExtension.Localize("戦闘、訓練の経験値{0}%上昇\n"), 10);
					strExplain += string.Format(StringExtension.Localize("戦闘、スポンサーからの取得クレジット{0}%上昇\n"), 10);
					break;
				case 3 :
					strExplain += string.Format(StringExtension.Localize("戦闘、訓練の経験値{0}%上昇\n"), 5);
					strExplain += string.Format(StringExtension.Localize("戦闘、スポンサーからの取得クレジット{0}%上昇\n"), 5);
					break;
			}

			// The slot line appears only when premiumFormationSlot[0] is set. While the service is
			// running or can be bought ahead it reads "+1"; otherwise it shows the current and
			// next counts, for example 3 → 4.
			if ( GameData.Instance.selfData.premiumFormationSlot[0] )
			{
				if ( bPremiumActive || GameData.Instance.selfData.isPremiumContinuationPurchasableDay(itemData.nValue - 1) )
				{
					strExplain += StringExtension.Localize("部隊編成枠追加　+1枠\n");
				}
				else
				{
					int nSlot = GameData.Instance.selfData.nNormalFormationSlot;
					strExplain += string.Format(StringExtension.Localize("部隊編成枠追加　{0}枠→{1}枠\n"), nSlot, nSlot + 1);
				}
			}

			strExplain += StringExtension.Localize("ログイン日数により特典を入手\n");

			// While the service is running, the warning shows its expiry time for this type
			// instead of the price.
			if ( bPremiumActive )
			{
				strWarning = string.Format(StringExtension.Localize("{0}\nまで有効です。"), OtherExtension.ToJPTimeString(GameData.Instance.selfData.premiumExpire[itemData.nValue - 1]));
			}
			else if ( bGiftCountOver )
			{
				strWarning = StringExtension.Localize("ギフトを整理してください。");
			}
			else
			{
				strWarning = string.Format(StringExtension.Localize("貴石{0}個で購入しますか？\n(現在の貴石所持数：{1})"), itemData.nPrice, GameData.Instance.selfData.nStone);
			}
		}
	}

	public override void OnPushButton(string name)
	{
		if (itemData != null)
		{
			if ( name == "Decide" )
			{
				// 貴石確認
				if ( !CheckStone() )
				{
					// 貴石購入画面を開く
					KTUIRoot.ChargeWindow(OpenPaymentAgain);

					// Force Close
					this.Exit();
				}
				else
				{
					// When reserve details are shown the reserve sale ID is bought; otherwise the
					// regular one is.
					int nSaleID = !_nDispReserveDetail ? _nSaleID : _nReserveSaleID;
					ShopEventListener.Instance.BuyShopItem (ShopData.E_PAYMENT_TYPE.SHOP_ITEM, itemData, nSaleID);
					
					// Return To Scene
					if (resultReciever != null) { resultReciever.isYes = true; resultReciever.isSelect = true; }
					this.Exit();
				}
			}
			else if ( name == "Cancel" )
			{
				// Cancel notifies recieveObject without requiring a handler there.
				recieveObject.SendMessage("PurchaseCanceled", SendMessageOptions.DontRequireReceiver);

				// Return To Scene
				if (resultReciever != null) { resultReciever.isYes = false; resultReciever.isSelect = true; }
				this.Exit();
			}
			else if (name == "Detail")
			{
				// The regular detail list always opens as a non-reserved view with the regular
				// sale ID.
				GameObject objCloned = GameObject.Instantiate(premiumLoginList) as GameObject;
				PremiumLoginRoot root = objCloned.GetComponentInChildren<PremiumLoginRoot>();
				root.nPremiumType = itemData.nValue;
				root.nSaleID = this._nSaleID;
				root.bReserveDetail = false;
				root.bReserved = false;
			}
			else if (name == "ReserveDetail")
			{
				GameObject objCloned = GameObject.Instantiate(premiumLoginList) as GameObject;
				PremiumLoginRoot root = objCloned.GetComponentInChildren<PremiumLoginRoot>();
				root.nPremiumType = itemData.nValue;
				root.nSaleID = this._nReserveSaleID;
				root.bReserveDetail = true;
				// Whether this is shown as already reserved comes from InitSaleID.
				root.bReserved = this._nReserved;
			}
		}
		else
		{
			base.OnPushButton(name);
		}
	}

	public void OpenPaymentAgain()
	{
		// Called back from the charge window; the dialog reopens only if stones now cover the
		// price, and otherwise nothing further happens.
		if ( CheckStone() )
		{
			KTUIRoot.PremiumServiceYesNo(itemData, recieveObject, null);
		}
	}

	private int _nSaleID = 0;
	private int _nReserveSaleID = 0;
	private bool _nDispReserveDetail = false;
	private bool _nReserved = false;

	/// <summary>
	/// Resets all four fields, then sets them from the first state that matches. Reserved gives the
	/// regular and reserved IDs, shows reserve details and marks them reserved. Reservable gives
	/// the regular and buyable IDs and shows reserve details. Running gives the regular ID only,
	/// and no service gives the buyable ID only.
	/// </summary>
	private void InitSaleID()
	{
		this._nSaleID = 0;
		this._nReserveSaleID = 0;
		this._nDispReserveDetail = false;
		this._nReserved = false;

		// FOR PENDING
		int nPremiumType = itemData.nValue - 1;
		if ( GameWorkData.Instance.premiumServiceData.IsPremiumServiceReserved(nPremiumType) )
		{
			this._nSaleID = GameWorkData.Instance.premiumServiceData.GetPremiumServiceSaleID(nPremiumType); // チャージ可能なデータがこちちらになるか (予約済み有効期限外と想定)
			this._nReserveSaleID = GameWorkData.Instance.premiumServiceData.GetPremiumServiceReservedSaleID(nPremiumType); // データが存在する場合は、予約中のデータも見れるように
			this._nDispReserveDetail = true;
			this._nReserved = true;
		}
		else if ( GameWorkData.Instance.premiumServiceData.IsPremiumServiceReservable(nPremiumType) )
		{
			this._nSaleID = GameWorkData.Instance.premiumServiceData.GetPremiumServiceSaleID(nPremiumType); // 購入可能なデータがこちちらになるか  (予約可能と想定)
			this._nReserveSaleID = GameWorkData.Instance.premiumServiceData.GetPremiumServiceBuyableSaleID(nPremiumType); // 予約用の詳細を見るデータは一世代前( 予約可能と想定 )だとして
			this._nDispReserveDetail = true;
		}
		else if ( GameWorkData.Instance.premiumServiceData.IsPremiumService(nPremiumType) )
		{
			this._nSaleID = GameWorkData.Instance.premiumServiceData.GetPremiumServiceSaleID(nPremiumType); // サイレント処理
			this._nReserveSaleID = 0;
			this._nDispReserveDetail = false;
		}
		else
		{
			this._nSaleID = GameWorkData.Instance.premiumServiceData.GetPremiumServiceBuyableSaleID(nPremiumType); // 購入可能なデータがこちちらになるか  (予約可能と想定)
			this._nReserveSaleID = 0;
			this._nDispReserveDetail = false;
		}
	}
}
