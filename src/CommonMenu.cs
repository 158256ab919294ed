/*
 * Drives the shared bottom menu. It highlights the button for the current scene group, turns badge
 * objects on or off from game and client data, runs a one-line help ticker, and turns button
 * presses into scene changes. OnStart registers the static Instance, sizes the ticker's tab width,
 * then calls Refresh and UpdateButtonState once; both stay public so other code can call them
 * again. Each frame OnUpdate runs UpdateHelpMsg, whose ticker state is the x position of
 * objMessage plus fMessageLength, fStopTime and fBlinkTime. UpdateMessage reruns that frame step
 * with m_bForceUpdate set, so a new text appears at once.
 */
using System;
using System.Diagnostics;
using UnityEngine;


public class CommonMenu : ExMonoBehaviour
{
	/// <summary>
	/// The values double as indexes. UpdateButtonState reads spriteButtonNormal and
	/// spriteButtonSelected by these numbers, so Home is 1 and Othres is 6, and Num (7) bounds the
	/// loop. None has no button.
	/// </summary>
	public enum Menu
	{
		None = 0,
		Home,
		Coprs,
		Shop,
		Search,
		Friend,
		Othres,
		Num,
	};

	//----------------------------------------------------
	//パブリック変数.
	//----------------------------------------------------
	public KTUIButton buttonHome;
	public KTUIButton buttonCoprs;
	public KTUIButton buttonShop;
	public KTUIButton buttonSearch;
	public KTUIButton buttonFriend;
	public KTUIButton buttonOthers;

	public GameObject objMessage;
	public GameObject objMessageBar;

	/// <summary>
	/// Indexed by Menu value, so each array needs entries at indexes 1 to 6 for every assigned
	/// button; index 0 is never read.
	/// </summary>
	public Sprite[] spriteButtonNormal;
	public Sprite[] spriteButtonSelected;

	public GameObject objEmergencyInfoParent;
	public GameObject objSearchInfoParent;
	public GameObject objSearchInfoLongParent;
	public GameObject objFriendInfoParent;
	public GameObject objOtherInfoParent;
	public GameObject objSponsorInfoParent;


	// 探索情報.
	public KTUIDrawFont textSearchInfo;
	public KTUIDrawFont textSearchInfoLong;

	// 募集情報.
	public KTUIDrawFont textFriendInfo;

	public Texture2D messageTextureNormal;
	public Texture2D messageTextureNotice;

	//------------------------------------------------------------------------------------
	//プライベート変数.
	//------------------------------------------------------------------------------------
	KTUIDrawFont scriptMessage;
	/// <summary>
	/// Width of the current ticker text, measured by scriptMessage after its mesh is rebuilt; every
	/// position limit below depends on it.
	/// </summary>
	float fMessageLength;
	/// <summary>
	/// Seconds spent paused while a long text scrolls: up to 3 s is the left pause, and up to 6 s
	/// is the right pause.
	/// </summary>
	float fStopTime = 0f;
	/// <summary>
	/// Blink phase in seconds, kept within 0 to 1.
	/// </summary>
	float fBlinkTime = 0f;
	/// <summary>
	/// True only inside UpdateMessage, so a pending text swaps in without first sliding the old one
	/// out.
	/// </summary>
	bool m_bForceUpdate = false;

	public static CommonMenu Instance { get; set; }
	/// <summary>
	/// Ticker x positions are in objMessage's local units: new text starts at 3.2 and rests at
	/// -3.16. For a text 10 wide, fMessageRight is -3.16 - 3.6 = -6.76, where its end is in view,
	/// and fMessageLimit is -13.16, where it is fully off to the left.
	/// </summary>
	float fMessageStart { get { return 3.2f; } }
	float fMessageLeft { get { return -3.16f; } }
	float fMessageRight { get { return -3.16f - Mathf.Max( 0.0f, fMessageLength - 6.4f); } }
	float fMessageLimit { get { return -3.16f - fMessageLength; } }
	/// <summary>
	/// Only texts wider than 6.32 scroll; shorter ones stay at fMessageLeft.
	/// </summary>
	bool isNeedScroll { get { return fMessageLength > 6.32f; } }
	/// <summary>
	/// Per-frame steps that cover 6.4 units in 0.35 s, 1 s and 5 s, about 18.3, 6.4 and 1.28 units
	/// per second. Each pause lasts 3 s.
	/// </summary>
	float fMessageScrollSpeed_Change { get { return -6.4f * Time.deltaTime / 0.35f; } }
	float fMessageScrollSpeed_Show { get { return -6.4f * Time.deltaTime / 1.0f; } }
	float fMessageScrollSpeed_Normal { get { return -6.4f * Time.deltaTime / 5.0f; } }
	float fMessageScrollSpeed_StopTime { get { return 3f; } }

	//------------------------------------------------------------------------------------
	//プライベート関数.
	//------------------------------------------------------------------------------------

	/// <summary>
	/// 開始時.
	/// </summary>
	protected override void OnStart()
	{
		// 継承元の処理を呼び出す.
		base.OnStart();

		// Instance stays set until OnDestroyCalled clears it.
		Instance = this;

		scriptMessage = objMessage.GetComponent<KTUIDrawFont>();
		// The tab width is 1% of the screen width, divided by the object's x scale to put it in
		// the text's own scale.
		scriptMessage.fTabWidth = CameraMain.Instance.wxScreen * 0.01f / scriptMessage.transform.localScale.x;
		
		Refresh();

		UpdateButtonState();
	}
	
	/// <summary>
	/// 破棄時.
	/// </summary>
	protected override void OnDestroyCalled()
	{
		Instance = null;
		
		base.OnDestroyCalled();

	}

	/// <summary>
	/// Gives the button of the current menu group its selected sprite and every other assigned
	/// button its normal sprite. Index 0 and null buttons are skipped, and when the current menu is
	/// None no button is selected.
	/// </summary>
	public void UpdateButtonState()
	{
		Menu menu = GetCurrentMenu();

		for (int i = 0; i < (int)Menu.Num; i++)
		{
			KTUIButton button = null;
			switch (i)
			{
			case (int)Menu.Home: button = buttonHome; break;
			case (int)Menu.Coprs: button = buttonCoprs; break;
			case (int)Menu.Shop: button = buttonShop; break;
			case (int)Menu.Search: button = buttonSearch; break;
			case (int)Menu.Friend: button = buttonFriend; break;
			case (int)Menu.Othres: button = buttonOthers; break;
			}
			if (button != null)
			{
				if (i == (int)menu)
				{
					button.SetButtonSprite(spriteButtonSelected[i], false);
				}
				else
				{
					button.SetButtonSprite(spriteButtonNormal[i], false);
				}
			}
		}
	}

	/// <summary>
	/// Picks the ticker text and look, then moves it one frame. If the app version is older than
	/// NetConf.NewestVersion, it shows the localized update notice with the notice texture, a
	/// 2-wide dark red frame and blinking. Otherwise the text comes from the first ExMonoBehaviour
	/// on the object under the pointer that is in the help hook list, and only while
	/// ScriptController allows common menu messages. With no match the text is empty, which hides
	/// the bar once it swaps in.
	/// </summary>
	private void UpdateHelpMsg()
	{
		string text = string.Empty;
		Texture2D tex = messageTextureNormal;
		bool blink = false;
		float frameSize = 0f;
		Color frameColor = Color.black;
		if (NetConf.Instance.VERSION < NetConf.NewestVersion)
		{
			text = string.Format(StringExtension.Localize("アプリの最新バージョンがリリースされています。アプリの更新をしてください。"));
			tex = messageTextureNotice;
			blink = true;
			frameColor = new Color(0.75f, 0f, 0f, 1f);
			frameSize = 2f;
		}
		else
		{
			GameObject obj = MouseManager_InputPlane.Instance.GetHitObject((MouseCollider.ColliderListBase)ExMonoBehaviour.GetHelpMessageHookList(), false, false);
			if (ScriptController.Instance.IsCommonMenuMessage() && obj != null)
			{
				ExMonoBehaviour[] ksComponents = obj.GetComponents<ExMonoBehaviour>();
				if (ksComponents != null)
				{
					for (int i = 0; i < ksComponents.Length; i++)
					{
						if (ExMonoBehaviour.GetHelpMessageHookList().Contains(ksComponents[i]))
						{
							text = ksComponents[i].GetHelpMessage();
							break;
						}
					}
				}
			}
		}

		// x is the ticker's position state. The branches below form a cycle: slide the old text
		// out, swap, slide in, pause, scroll, pause, slide out, and repeat.
		float x = objMessage.transform.localPosition.x;
		if (scriptMessage.cFontTexture != tex)
		{
			scriptMessage.cFontTexture = tex;
		}

		scriptMessage.fFrameSize = frameSize;
		scriptMessage.cTextFrameColor = frameColor;
		if (scriptMessage.Text != text)
		{
			// While the text differs, the old text slides left fast. The swap waits until it
			// passes fMessageLimit, which still uses the old length, unless UpdateMessage forces
			// it.
			x += fMessageScrollSpeed_Change;
			if (x <= fMessageLimit || m_bForceUpdate)
			{
				scriptMessage.Text = text;
				scriptMessage.UpdateMesh(false, false);
				// New text restarts off to the right, and its width is read only after UpdateMesh
				// has rebuilt it.
				x = fMessageStart;

				fMessageLength = scriptMessage.m_fStringWidth;

				if (scriptMessage.Text == string.Empty)
				{
					objMessageBar.SetActive(false);
				}
				else
				{
					objMessageBar.SetActive(true);
				}
			}
		}
		else if (x > fMessageLeft)
		{
			// Slides in from the right and clamps at fMessageLeft. fStopTime is reset here, so
			// every arrival starts a fresh left pause.
			fStopTime = 0f;
			x += fMessageScrollSpeed_Show;
			if (x < fMessageLeft)
			{
				x = fMessageLeft;
			}
		}
		else if (isNeedScroll)
		{
			// Long text only. fStopTime counts the total pause: hold at the left until 3 s, then
			// scroll to fMessageRight.
			if (fStopTime < fMessageScrollSpeed_StopTime)
			{
				x = fMessageLeft;
				fStopTime += Time.deltaTime;
			}
			else if (x > fMessageRight + 0.001f)
			{
				x += fMessageScrollSpeed_Normal;
				if (x < fMessageRight)
				{
					x = fMessageRight;
				}
			}
			else if (fStopTime < fMessageScrollSpeed_StopTime * 2f)
			{
				x = fMessageRight;
				fStopTime += Time.deltaTime;
			}
			else
			{
				// Slides out fast. Once past fMessageLimit, x jumps to fMessageStart, and the
				// slide-in branch restarts the cycle on the next frame.
				x += fMessageScrollSpeed_Change;
				if (x < fMessageLimit)
				{
					x = fMessageStart;
				}
			}
		}
		else
		{
			// The text fits, so it stays at rest on the left.
			x = fMessageLeft;
		}

		if (blink)
		{
			// fBlinkTime wraps into 0 to 1 s. t rises and falls as a cosine each second and is
			// squared, so alpha dips from 1 to 0.25 at the half second. At 0.25 s, t is 0.5,
			// squared 0.25, and alpha is 0.8125.
			fBlinkTime += Time.deltaTime;
			while (fBlinkTime > 1f)
			{
				fBlinkTime -= 1f;
			}
			float t = fBlinkTime / 1f;
			t = (1 - Mathf.Cos(t * Mathf.PI * 2)) * 0.5f;
			t *= t;
			scriptMessage.cTextColor = new Color(1f, 1f, 1f, 1 - 0.75f * t);
		}
		else
		{
			scriptMessage.cTextColor = Color.white;
		}

		// Only x changes; y and z are kept.
		objMessage.transform.localPosition = new Vector3(x, objMessage.transform.localPosition.y, objMessage.transform.localPosition.z);
	}

	/// <summary>
	/// 更新.
	/// </summary>
	protected override void OnUpdate()
	{
		// 継承元の処理を呼び出す.
		base.OnUpdate();

		UpdateHelpMsg();

		// Same version check as the update notice, so the other-info badge shows on every frame
		// while the app is outdated.
		if (NetConf.Instance.VERSION < NetConf.NewestVersion)
		{
			objOtherInfoParent.SetActive(true);
		}
		else
		{
			objOtherInfoParent.SetActive(false);
		}
	}

	///<summary>
	///表示更新.
	///</summary>
	public void Refresh()
	{
		//汎用お知らせ
		if (GameWorkData.Instance.nEmergencyReportID > 0 && ClientSettingData.Instance.nEmergencyReportID_Direction != GameWorkData.Instance.nEmergencyReportID)
		{
			// Shown only when an emergency report id is positive and differs from the id stored in
			// client settings.
			objEmergencyInfoParent.SetActive(true);
		}
		else
		{
			objEmergencyInfoParent.SetActive(false);
		}

		//未読バッジ数をカウントします。
		int cnt = GiftDataArrayExtension.GetNewMsgNum(GameData.Instance.giftData);

		//プレゼントメッセージ受信時のみ表示.
		if (cnt > 0)
		{
			// The friend badge shows the count of new gift messages and hides at zero.
			objFriendInfoParent.SetActive(true);
			//データを設定します。
			textFriendInfo.Text = cnt.ToString();
		}
		else
		{
			objFriendInfoParent.SetActive(false);
		}
		
		if (GameWorkData.Instance.freeSearchInfo != null && GameWorkData.Instance.isShowFreeSearch)
		{
			// The free 10-pull badge takes priority and hides the ticket badge.
			objSearchInfoLongParent.SetActive(true);
			textSearchInfoLong.Text = "10連無料!";
			objSearchInfoParent.SetActive(false);
		}
		else
		{
			objSearchInfoLongParent.SetActive(false);
			// 探索ポイント（スカウトチケット）
			int rareTicketNum = GameData.Instance.selfData.nFriendPoint / 100;
			if (rareTicketNum > 0)
			{
				objSearchInfoParent.SetActive(true);
				textSearchInfo.Text = rareTicketNum.ToString();
			}
			else
			{
				objSearchInfoParent.SetActive(false);
			}
		}

		//お気に入り武将の機能解禁され、契約上限枠(契約枠＋限定枠)を満たしていない時
		//ショップの解禁＆新入荷があり、最後にショップを訪れた後に入荷した時.
		if (ProgressManager.IsEnabled(ProgressManager.Condition.ShopSponsorEnabled, 0) &&
			GameData.Instance.sponsorData.GetActiveSponsorCount() < GameData.Instance.sponsorData.nMaxNormalContacts + GameData.Instance.sponsorData.GetLimitedContactsCount() ||
			(ProgressManager.IsEnabled(ProgressManager.Condition.ShopMenuEnabled, 0) &&
			GameData.Instance.shopData.bHasNewItemPack &&
			GameData.Instance.shopData.dNewItemPackTime.Actual > ClientSettingData.Instance.dLastShopVisitTime))
		{
			// Because && binds tighter than ||, this shows when the sponsor feature is on with
			// active sponsors below normal plus limited slots, or when the shop is on with a new
			// pack newer than the last shop visit.
			objSponsorInfoParent.SetActive(true);
		}
		else
		{
			objSponsorInfoParent.SetActive(false);
		}

		// バナーが表示されていたら削除する.
		if (NoahUnity.Noah.Instance.GetBannerFlag() == true)
		{
			// Refresh also closes any banner that is showing.
			NoahUnity.Noah.Instance.CloseBanner();
		}
	}

	/// <summary>
	/// メニューボタンを押したときの処理.
	/// </summary>
	public void OnPushButton(string name)
	{
		// Each button name maps to one scene; an unknown name does nothing.
		if(name == "Button_Home")
		{
			if(GameController.Instance.scene == GameController.GameScene.Home)
			{
				if (HomeMain.Instance != null)
				{
					// Pressing Home while already in Home forwards the press to HomeMain, when
					// present, without requiring a receiver.
					HomeMain.Instance.SendMessage("OnPushButton", name, SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				if(GameWorkData.Instance.isAssaultFormation || GameController.Instance.scene == GameController.GameScene.Reiso)
				{
					// Home data is fully cleared only when leaving assault formation or Reiso.
					GameWorkData.Instance.ClearHomeData(true);
				}
				ChangeScene(GameController.GameScene.Home);
			}
		}
		else if(name == "Button_Corps")
		{
			// The other buttons clear home data with false and reset the formation flag unless the
			// scene is SetupCorpsFormation.
			GameWorkData.Instance.ClearHomeData(false);
			if(GameController.Instance.scene != GameController.GameScene.SetupCorpsFormation)
			{
				GameWorkData.Instance.resetFormationFlag();
			}
			ChangeScene(GameController.GameScene.SetupCorps);
		}
		else if(name == "Button_Shop")
		{
			GameWorkData.Instance.ClearHomeData(false);
			if(GameController.Instance.scene != GameController.GameScene.SetupCorpsFormation)
			{
				GameWorkData.Instance.resetFormationFlag();
			}
			ChangeScene(GameController.GameScene.Shop);
		}
		else if(name == "Button_Search")
		{
			GameWorkData.Instance.ClearHomeData(false);
			if (ScriptController.Instance.IsRunScript())
			{
				// Search is ignored while a script runs, though home data has already been
				// cleared.
				return;
			}
			if(GameController.Instance.scene != GameController.GameScene.SetupCorpsFormation)
			{
				GameWorkData.Instance.resetFormationFlag();
			}
			ChangeScene(GameController.GameScene.Search);
		}
		else if(name == "Button_Friend")
		{
			GameWorkData.Instance.ClearHomeData(false);
			ChangeScene(GameController.GameScene.Friend);
			if(GameController.Instance.scene != GameController.GameScene.SetupCorpsFormation)
			{
				GameWorkData.Instance.resetFormationFlag();
			}
		}
		else if(name == "Button_Menu")
		{
			GameWorkData.Instance.ClearHomeData(false);
			if(GameController.Instance.scene != GameController.GameScene.SetupCorpsFormation)
			{
				GameWorkData.Instance.resetFormationFlag();
			}
			ChangeScene(GameController.GameScene.Menu);
		}
	}

	/// <summary>
	/// シーンチェンジ.
	/// </summary>
	void ChangeScene(GameController.GameScene scene)
	{
		// Changing to the scene that is already active is skipped.
		if(GameController.Instance.scene != scene)
		{
			GameController.Instance.ChangeScene(scene, false);
		}
	}

	/// <summary>
	/// メッセージボタンの更新処理.
	/// </summary>
	public void UpdateMessage()
	{
		// Forcing makes UpdateHelpMsg swap a changed text within this one call, and resetting the
		// flag lets later frames slide normally. The call also runs base.OnUpdate and the badge
		// toggle.
		m_bForceUpdate = true;
		OnUpdate();
		m_bForceUpdate = false;
	}

	/// <summary>
	/// 現在のメニューを取得する
	/// </summary>
	private Menu GetCurrentMenu()
	{
		// Maps sceneWithNext to a menu group. A missing GameController, or any scene not listed,
		// gives None.
		if (GameController.Instance != null)
		{
			switch (GameController.Instance.sceneWithNext)
			{
			// Dungeon scenes count as Home.
			case GameController.GameScene.DungeonSelect:
			case GameController.GameScene.DungeonRoute:
			case GameController.GameScene.DungeonBattle:
			case GameController.GameScene.DungeonClear:

			case GameController.GameScene.Home:
			case GameController.GameScene.BattleGroupSelectMain:
			case GameController.GameScene.Mission:
				return CommonMenu.Menu.Home;

			case GameController.GameScene.SetupCorps:
			case GameController.GameScene.SetupCorpsFormation:
			case GameController.GameScene.SetupCorpsLevelup:
			case GameController.GameScene.SetupCorpsEquip:
			case GameController.GameScene.ShopJewel:
			case GameController.GameScene.SetupCorpsSuccession:
			case GameController.GameScene.SetupCorpsSellPlayer:
			case GameController.GameScene.SetupCorpsShowPlayer:
			case GameController.GameScene.SetupCorpsLeader:
			case GameController.GameScene.TrainingAnimation:
			case GameController.GameScene.SetupCorpsClassChange:
			case GameController.GameScene.SuccessionAnimation:
			case GameController.GameScene.SetupCorpsEnlighten:
				return CommonMenu.Menu.Coprs;

			case GameController.GameScene.Search:
			case GameController.GameScene.SearchWholeArea:
			case GameController.GameScene.SearchArea:
			case GameController.GameScene.SearchResult:
			case GameController.GameScene.SearchEffect:
			case GameController.GameScene.SearchEvent:
				return CommonMenu.Menu.Search;

			case GameController.GameScene.Shop:
			case GameController.GameScene.ShopStrengthening:
			case GameController.GameScene.ShopCredit:
			case GameController.GameScene.ShopSell:
			case GameController.GameScene.ShopStone:
			case GameController.GameScene.SetupSponsor:
			case GameController.GameScene.SetupSponsorLevelup:
			case GameController.GameScene.ItemList:
				return CommonMenu.Menu.Shop;

			case GameController.GameScene.Friend:
			case GameController.GameScene.FriendList:
			case GameController.GameScene.FriendSearch:
			case GameController.GameScene.FriendInvite:
			case GameController.GameScene.FriendMsg:
				return CommonMenu.Menu.Friend;

			case GameController.GameScene.Notice:
			case GameController.GameScene.DebugSound:
			case GameController.GameScene.DebugSolravia:
			case GameController.GameScene.DebugXu:
			case GameController.GameScene.Menu:
			case GameController.GameScene.DebugZenvelio:
			case GameController.GameScene.MenuOption:
			case GameController.GameScene.MenuProfile:
			case GameController.GameScene.MenuLibrary:
			case GameController.GameScene.MenuLibraryBushou:
			case GameController.GameScene.MenuSerialInput:
			case GameController.GameScene.ScrapBook:
			case GameController.GameScene.GiftBox:
			case GameController.GameScene.MenuDeviceChange:
			case GameController.GameScene.Replay:
			case GameController.GameScene.ReplayList_Temp:
			case GameController.GameScene.ReplayList_Local:
			case GameController.GameScene.ReplayList_Server:
			case GameController.GameScene.Chronology:
			case GameController.GameScene.MenuSupport:
			case GameController.GameScene.MenuHistory:
			case GameController.GameScene.StoryFlashback:
			case GameController.GameScene.StoryFlashback_Event:
			case GameController.GameScene.ExcursionTop:
			case GameController.GameScene.ExcursionSubject:
			case GameController.GameScene.ExcursionTitleSimple:
			case GameController.GameScene.ExcursionTitleMulti:
			case GameController.GameScene.DebugBelrero:
			case GameController.GameScene.MenuIssueSerial:
			case GameController.GameScene.DebugCeremony:
			case GameController.GameScene.CollaboMissionTop:
			case GameController.GameScene.CollaboMissionTitle:
			case GameController.GameScene.CollaboMissionSubject:
				return CommonMenu.Menu.Othres;

			// These scenes select no menu button.
			case GameController.GameScene.GameDataLoad:
			case GameController.GameScene.Title:
			case GameController.GameScene.GameStart:
			case GameController.GameScene.DebugSetting:
			case GameController.GameScene.DebugView:
			case GameController.GameScene.MainSceneResources:
			case GameController.GameScene.BattleResult1:
			case GameController.GameScene.BattleResult2:
			case GameController.GameScene.BattleResult3:

			case GameController.GameScene.EventScene:
			case GameController.GameScene.LoginBonus:
			case GameController.GameScene.Torophy:
			case GameController.GameScene.TrainingEffect:
			case GameController.GameScene.DebugDungeonBattle:
				return CommonMenu.Menu.None;

			}
		}
		return CommonMenu.Menu.None;
	}


	/// <summary>
	/// Conditional removes calls to this method at compile time unless DEBUG_NAVIGATION is defined;
	/// its body is empty.
	/// </summary>
	[Conditional("DEBUG_NAVIGATION")]
	void _DebugForceTicket()
	{
	}
}
