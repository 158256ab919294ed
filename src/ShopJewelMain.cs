/*
 * Runs the jewel shop scene: two category tabs, a saved switch between a single-entry panel and
 * the multi-entry list, and the purchase conversation. ChangeTab records the category, and
 * ModeCheck activates only the panel that matches the saved mode and hands it that category. The
 * int[] form of OnPurchase asks how many times to exchange, asks for confirmation and sends the
 * exchange request to the server. On success it loads the returned game data, refreshes the ticket
 * display and rebuilds the visible panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopJewelMain : SceneMainBase
{
	/// <summary>
	/// These values double as indices into objTabs, and E_NUM is the number of categories.
	/// </summary>
	public enum PlayerCategory
	{
		E_PLAYER = 0,			/// 武将
		E_MENTOR,				/// 軍師

		E_NUM,
	}


	public KTUIButton[] objTabs;

	public GameObject objJewelExchange;

	public JewelExchange scriptJewelExchange;

	public GameObject objJewelExchangeMulti;

	public JewelExchangeMulti scriptJewelExchangeMulti;
	
	private PlayerStatusList playerStatus;

	private KTUIYesNo.Blocked yesNo;

	public GameObject objModeChange;		/// 常駐 / 期間限定の切り替え

	public GameObject objModeChangeNormal;

	public GameObject objModeChangeSelected;
	
	private PlayerCategory currentCategory;

	public ExchangeParams objParams;

	/// <summary>
	/// Each assignment writes the client setting and saves it at once, so the chosen mode persists.
	/// </summary>
	bool bIsMultiMode
	{
		get{ return ClientSettingData.Instance.isJewelMultiMode; }
		set
		{
			ClientSettingData.Instance.isJewelMultiMode = value;
			ClientSettingData.Instance.Save();
		}
	}
	
	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		mouseProcessType |= MouseProcessType.LongTouch;
		
		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );

		// Starting on the player tab also runs ModeCheck, so the saved mode is applied before any
		// input.
		ChangeTab( PlayerCategory.E_PLAYER );
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
	}
	
	public void OnPushButton(string name)
	{
		if ( name == "Back" )
		{
			// 味方ステータスに戻る
			GameController.Instance.ChangeScene(GameController.GameScene.SetupCorps, false);
		}
		else if ( name == "Tab_Player" )
		{
			ChangeTab( PlayerCategory.E_PLAYER );
		}
		else if ( name == "Tab_Mentor" )
		{
			ChangeTab( PlayerCategory.E_MENTOR );
		}
		else if (name == "ModeChange")
		{
			ChangeMode();
		}
	}

	private void ChangeTab(PlayerCategory category)
	{
		currentCategory = category;

		// The selected tab is switched on, made unclickable and given dark text; the others stay
		// clickable with the fixed text color. objTabs needs one entry per category, in enum
		// order.
		for ( int i = 0; i < (int)PlayerCategory.E_NUM; ++i )
		{
			bool bIsOn = (i == (int)category);

			objTabs[i].on = bIsOn;
			objTabs[i].enable = !bIsOn;
			objTabs[i].textObject.SetObjectColor(!bIsOn ? GameColor.FixText : GameColor.Dark);
		}
		
		ModeCheck();
	}

	protected void OnLongTouch(MouseManager_EventParam p)
	{
		if ( playerStatus == null && yesNo == null )
		{
		}
	}

	private IEnumerator OnPurchase(int[] aParams)
	{
		if (! GameController.Instance.GeneralExpandCheck())
			yield break;

		// aParams[0] is the exchange ID, and aParams[1] is the price shown in the quantity prompt.
		int nPurchaseID = aParams[0];
		
		// The entry is searched only among currently available exchanges, and later lines
		// dereference it.
		ConstJewelPlayerData exchangeData = Array.Find(
			ConstJewelPlayerData.GetAvailableArray(),
			x => x != null && x.id == nPurchaseID
			);
		
		string szPlayerName = GiftData.GetName(GiftData.E_GIFT_TYPE.PLAYER, exchangeData.playerID, 1);

		KTUIInputNum.Blocked inputNum = new KTUIInputNum.Blocked();
		// The maximum quantity starts at the number of free player slots, with a floor of 1. It is
		// then capped by the remaining per-entry allowance, when exchangeMax > 0 and a count
		// exists for this ID, and finally by how many exchanges the tickets can pay for. Example:
		// limit 100 with 95 owned gives 5; exchangeMax 10 with 7 used gives 3; 250 tickets at
		// price 100 gives 2.
		int nMax = GameData.Instance.selfData.nPlayerLimit - GameData.Instance.playerData.GetHavePlayerNum();
		nMax = Math.Max(1, nMax);

		ConstJewelPlayerData jewelPlayer = ConstData.Instance.jewelPlayer[nPurchaseID];

		if (jewelPlayer.exchangeMax > 0 && GameData.Instance.shopData != null)
		{
			int nOldIndex = -1;
			for (int i = 0; i < GameData.Instance.shopData.arJewelExchangeID.Length; ++i)
			{
				if (GameData.Instance.shopData.arJewelExchangeID[i] == nPurchaseID)
				{
					nOldIndex = i;
					break;
				}
			}
			if (nOldIndex >= 0)
			{
				nMax = Math.Min(nMax, jewelPlayer.exchangeMax - GameData.Instance.shopData.arJewelExchangeCount[nOldIndex]);
			}

		}

		nMax = Math.Min( nMax, UnityEngine.Mathf.FloorToInt(GameData.Instance.selfData.nEmployTicket / exchangeData.price) );

		int nTimes = 1;

		
		// When nMax ends at 1 or lower, no prompt appears and a single exchange is offered.
		if ( nMax > 1 )
		{
			yield return StartCoroutine(inputNum.InputNum(
				string.Format(StringExtension.Localize("勾玉{0}で\n{1}と、\n何回分交換しますか？"), aParams[1], szPlayerName), 
				nMax, 1, 1)
			);

			// Backing out of the quantity prompt ends the purchase before any confirmation.
			if (!inputNum.isDecide)
				yield break;

			nTimes = inputNum.nNum;
		}

		
		// The name is rebuilt with the chosen count, so the confirmation and the result message
		// show the quantity.
		szPlayerName = GiftData.GetName(GiftData.E_GIFT_TYPE.PLAYER, exchangeData.playerID, nTimes);

		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		// The confirmation shows the total cost, price × count; for example, 2 × 100 = 200.
		yield return StartCoroutine(yesNo.YesNo(
			string.Format(StringExtension.Localize("勾玉{0}で\n{1}\nと交換します\nよろしいですか？"), exchangeData.price * nTimes, szPlayerName)));
		
		if (yesNo.isYes)
		{
			AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_JewelExchange, NetworkReceiveData_JewelExchange>(new NetworkSendData_JewelExchange(exchangeData.id, nTimes)));
			yield return process.WaitEnd();

			if (process.isSuccess)
			{
				AsyncProcess_ResultData_Network<NetworkReceiveData_JewelExchange> result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_JewelExchange>;

				// The server's game data replaces the local state before the displays are
				// refreshed, so the ticket balance and the exchange counts reflect the purchase.
				GameData.Instance.RecieveData(result.recieveData.gd);

				if ( objParams != null ) { objParams.RefreshParams( GameData.Instance.selfData.nEmployTicket ); }

				// Rebuilds whichever panel is visible with the current category, so entries
				// affected by the purchase update.
				ModeCheck();
				
				string szGetMessage = szPlayerName + StringExtension.Localize("を\n獲得しました。");
				yield return StartCoroutine(yesNo.Message(szGetMessage));
			}
			else
			{
				// A new dialog object is used for the failure message, which shows the server's
				// error code.
				yesNo = new KTUIYesNo.Blocked();
				yield return StartCoroutine(yesNo.Message(string.Format(StringExtension.Localize("交換に失敗しました。\nエラーコード：{0}"), process.m_nErrorCode)));
			}
		}
	}

	public void OnPlayerStatusExit()
	{
		playerStatus = null;
	}

	public override string GetHelpMessage()
	{
		return StringExtension.Localize("勾玉を消費して、武将を入手することができます。");
	}

	private void ChangeMode()
	{	
		bIsMultiMode = !bIsMultiMode;
		
		ModeCheck();
	}

	/// <summary>
	/// Each object is optional. Only the panel that ends up active is refreshed, so the hidden one
	/// keeps its old list until a later ModeCheck shows it.
	/// </summary>
	private void ModeCheck()
	{
		if (objModeChangeNormal != null)
		{
			objModeChangeNormal.SetActive(!bIsMultiMode);
		}

		if (objModeChangeSelected != null)
		{
			objModeChangeSelected.SetActive(bIsMultiMode);
		}			
		
		if ( objJewelExchange != null )
		{
			objJewelExchange.SetActive(!bIsMultiMode);
			if (objJewelExchange.activeSelf)
			{
				scriptJewelExchange.UpdateCategory(currentCategory);
			}
		}

		if ( objJewelExchangeMulti != null )
		{
			objJewelExchangeMulti.SetActive(bIsMultiMode);
			if (objJewelExchangeMulti.activeSelf)
			{
				scriptJewelExchangeMulti.UpdateCategory(currentCategory);
			}
		}
	}
}
