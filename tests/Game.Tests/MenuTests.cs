using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;
using static TestParts;

// J27: the menu's profile (age P28, name P45/P46), options kept on the device, history (chronicle P55, trophy
// scrapbook P44), guides (P100), support and the library of generals.
public class MenuTests
{
	// A text as the screens hold it (a mesh drawn with a font).
	static GameObject Label(GameObject parent, string name) { return Font<KTUIDrawFontSetting>(parent, name).gameObject; }

	static T Font<T>(GameObject parent, string name) where T : KTUIDrawFontSetting
	{
		GameObject label = Child(parent, name);
		label.AddComponent<MeshFilter>();
		label.AddComponent<MeshRenderer>();
		return label.AddComponent<T>();
	}

	static string Text(Component screen, string name)
	{
		return screen.gameObject.FindFromNameInChild(name).GetComponent<KTUIDrawFontSetting>().Text;
	}

	static MenuMain Menu()
	{
		return TestUI.Screen<MenuMain>(s => {
			s.sceneButtons = new SceneMain_MenuItem[40];
			for (int i = 0; i < s.sceneButtons.Length; i++) s.sceneButtons[i] = new SceneMain_MenuItem();
		});
	}

	// The profile scene: its texts, page parts and the name window it opens.
	static MenuProfileMain Profile()
	{
		return TestUI.Screen<MenuProfileMain>(s => {
			foreach (string name in new[] { "Name", "Age_Param" })
				Label(s.gameObject, name);
			foreach (string name in new[] { "Button_ChangeAge", "Button_ChangeName", "Point_On1", "Point_On2", "Point_Off1", "Point_Off2", "WindowPars1", "WindowPars2" })
				Child(s.gameObject, name);
			s.objRankMatchMarker = Child(s.gameObject, "RankMatchMarker");
			s.objNameChangeWindow = EngineHost.Prefab("NameChangeInputBox", go => {
				ScriptInputBox box = go.AddComponent<ScriptInputBox>();
				box.objectText1 = Child(go, "Text1");
				box.objectText2 = Child(go, "Text2");
				box.objInputBox = Child(go, "InputBox");
				box.objInputBox.AddComponent<KTUIEditBox>();
				foreach (string button in new[] { "Button_Decide", "Button_Decide1", "Cancel" })
					Child(go, button).AddComponent<KTUIButton>();
			});
		});
	}

	// The menu opens the profile scene; the age given (P28) shows and hides its button; a new name is checked
	// (P45), then registered (P46) as the player's own choice, and shows.
	[Fact]
	public void TheProfileFromTheMenuSetsTheAgeAndTheName()
	{
		using (ReplyServer server = Replies.Start("{" + Replies.Self("'nm':'Nobu'") + "}"))
		{
			MenuProfileMain profile = null;
			EngineHost.RegisterScene("MenuProfile", () => (profile = Profile()).enabled = true);
			Menu().OnPushButton("Btn_Profile");
			TestGame.RunUntil(() => profile != null && GameController.Instance.IsSceneNow(GameController.GameScene.MenuProfile));
			EngineHost.Frame(0f);
			Assert.Equal("Nobu", Text(profile, "Name"));
			Assert.Equal("設定なし", Text(profile, "Age_Param"));

			server.Reply(E_PROTOCOL.E_PROTOCOL_SET_AGE, "{'errorCode':0,'gd':{'sh':{'es':3,'sp':0,'nipt':" + Replies.Now + "}}}");
			profile.ConfirmAgeDoWindow(2);
			TestGame.RunUntil(() => Text(profile, "Age_Param") == "20歳未満");
			Assert.Equal(1, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_SET_AGE)[0]["id"]);
			Assert.False(profile.gameObject.FindFromNameInChild("Button_ChangeAge").activeSelf);

			server.Reply(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_CHECK, "{'errorCode':0,'result':0}");
			server.Reply(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_REGIST, "{'errorCode':0,'result':0,'gd':{" + Replies.Self("'nm':'Oda'") + "}}");
			profile.OnPushButton("Button_ChangeName");
			ScriptInputBox box = profile.GetComponentInChildren<ScriptInputBox>();
			box.objInputBox.GetComponent<KTUIEditBox>().text = " Oda ";
			EngineHost.Frame(0f);
			box.OnPushButton("Button_Decide1");
			TestGame.RunUntil(() => Text(profile, "Name") == "Oda");
			Assert.Equal("Oda", (string)server.Requests(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_CHECK)[0]["strName"]);
			Assert.True((bool)server.Requests(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_REGIST)[0]["ac"]);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The option page as its prefab holds it: sliders and switches (their art absent), the variable options, the
	// story preview and the four-dot pager.
	static GameObject OptionPage()
	{
		return EngineHost.Prefab("PageOption", go => {
			PageOption page = go.AddComponent<PageOption>();
			page.objOption = Child(go, "Option");
			page.objStory = Child(go, "Story");
			page.objOrder = Child(go, "Order");
			page.objMessage = Child(go, "Message");
			Label(page.objMessage, "Text");
			foreach (string name in new[] { "Close", "Window", "WindowExtend" })
				Child(go, name);
			page.pager = Child(go, "Pager");
			for (int i = 1; i <= 4; i++)
			{
				Child(page.pager, "Point_On" + i);
				Child(page.pager, "Point_Off" + i);
			}
			KTUISliderNew[] sliders = new KTUISliderNew[4];
			for (int i = 0; i < sliders.Length; i++)
			{
				sliders[i] = Child(go, "Slider" + i).AddComponent<KTUISliderNew>();
				sliders[i].enabled = false;
			}
			page.sliderAutoBar = sliders[0];
			page.sliderWaitBar = sliders[1];
			page.sliderBGMVolume = sliders[2];
			page.sliderSEVolume = sliders[3];
			page.objVariableOptions = new[] { Child(go, "FPS"), Child(go, "RakutenReward"), Child(go, "Fullscreen"), Child(go, "OptimizeList") };
			page.buttonFPS = page.objVariableOptions[0].AddComponent<KTUISwitchButton>();
			page.buttonRakutenReward = page.objVariableOptions[1].AddComponent<KTUISwitchButton>();
			page.buttonFullscreen = page.objVariableOptions[2].AddComponent<KTUISwitchButton>();
			page.buttonOptimizeList = page.objVariableOptions[3].AddComponent<KTUISwitchButton>();
			page.buttonBattleSpeed = Child(page.objOption, "BattleSpeedParent").AddComponent<KTUISwitchButton>();
			page.buttonBattleRace = Child(page.objOption, "BattleRaceParent").AddComponent<KTUISwitchButton>();
			page.buttonBattleNum = Child(page.objOption, "BattleNumParent").AddComponent<KTUISwitchButton>();
		});
	}

	// The option screen shows the device's settings and writes them back on leaving; they stay on the device (the
	// settings request P75 is not sent: ClientSettingData.isSaveToDB). The switches go six to a page, the variable
	// ones after the three battle switches; the pages wrap, the story preview last.
	[Fact]
	public void OptionsAreKeptOnTheDeviceAndPaged()
	{
		using (ReplyServer server = Replies.Start())
		{
			GameData.Instance.scriptFlags = new GameFlags(64);
			GameData.Instance.scriptFlags.Set(8);
			GameData.Instance.scriptFlags.Set(12);
			ClientSettingData.Instance.unBGMVolume = 30;
			ClientSettingData.Instance.isBattleSpeedUp = false;
			MenuOptionMain options = TestUI.Screen<MenuOptionMain>(s => {
				s.objOptionParent = Child(s.gameObject, "OptionParent");
				s.prefabPageOption = OptionPage();
			});
			EngineHost.Frame(0f);
			PageOption page = options.GetComponentInChildren<PageOption>();
			Assert.Equal(0.3f, page.sliderBGMVolume.value, 3);
			Assert.False(page.gameObject.FindFromNameInChild("Close").activeSelf);
			Assert.Equal(new Vector3(1.55f, -1.25f, 0f), page.buttonFPS.transform.localPosition);
			Assert.False(page.buttonRakutenReward.gameObject.activeSelf);
			Assert.Equal(new Vector3(-1.55f, -2.29f, 0f), page.buttonFullscreen.transform.localPosition);
			Assert.Equal(new Vector3(1.55f, -2.29f, 0f), page.buttonOptimizeList.transform.localPosition);

			page.OnPushButton("LeftButton");
			Assert.True(page.objStory.activeSelf);
			Assert.True(page.pager.FindFromNameInChild("Point_On2").activeSelf);
			page.OnPushButton("RightButton");
			Assert.True(page.objOption.activeSelf);
			Assert.False(page.objStory.activeSelf);

			page.sliderBGMVolume.value = 0.75f;
			page.buttonBattleSpeed.isOn = true;
			options.StartCoroutine(options.OnPushButton("Back"));
			TestGame.RunUntil(() => GameController.Instance.sceneWithNext == GameController.GameScene.Menu);
			ClientSettingData saved = new ClientSettingData();
			saved.SetSaveData(GameController.Instance.ReadLocalData("ClientSetting"));
			Assert.Equal(75u, saved.unBGMVolume);
			Assert.True(saved.isBattleSpeedUp);
			Assert.Empty(server.Requests(E_PROTOCOL.E_PROTOCOL_SET_CLIENT_SETTINGS));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The option window grows once two variable options show besides the three fixed ones (FPS and fullscreen
	// here: the reward service needs an Android API level the device stand-in does not report).
	[Fact]
	public void TheOptionWindowGrowsWithItsOptions()
	{
		Replies.Start().Dispose();
		Vector3[] slots = { new Vector3(0f, -1f, 0f), new Vector3(0f, -2f, 0f), new Vector3(0f, -3f, 0f) };
		MenuOptionRoot root = TestUI.Screen<MenuOptionRoot>(r => {
			r.objNormalWindow = Child(r.gameObject, "Window");
			r.objExtendedWindow = Child(r.gameObject, "WindowExtend");
			r.objVariableOptions = new[] { Child(r.gameObject, "FPS"), Child(r.gameObject, "RakutenReward"), Child(r.gameObject, "Fullscreen"), Child(r.gameObject, "OptimizeList") };
			r.vec3VariablePos = slots;
		});
		Assert.True(root.bWindowExtended);
		Assert.True(root.objExtendedWindow.activeSelf);
		Assert.False(root.objNormalWindow.activeSelf);
		Assert.Equal(slots[0], root.objVariableOptions[0].transform.localPosition);
		Assert.Equal(slots[1], root.objVariableOptions[2].transform.localPosition);
		Assert.False(root.objVariableOptions[1].activeSelf);
		Assert.False(root.objVariableOptions[3].activeSelf);
	}

	static Sprite Art() { return Sprite.Create(new Texture2D(30, 30), new Rect(0f, 0f, 30f, 30f), new Vector2(0.5f, 0.5f)); }


	static GameObject DateLabel(GameObject parent)
	{
		GameObject date = Child(parent, "Date");
		foreach (string name in new[] { "YearMonth", "Date", "Day" }) Label(date, name);
		date.AddComponent<ChronoDate>();
		return date;
	}

	// The chronicle scene; its *Main is internal to the game, so it is added and wired by name.
	static SceneMainBase Chronology()
	{
		GameObject go = new GameObject("Chronology");
		go.SetActive(false);
		go.AddComponent<Camera>();
		System.Type type = typeof(MenuMain).Assembly.GetType("ChronologyMain");
		SceneMainBase main = (SceneMainBase)typeof(GameObject).GetMethod("AddComponent", System.Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
		main.useBackOverlay = false;
		main.sceneTitle = string.Empty;
		System.Action<string, object> set = (field, value) => type.GetField(field).SetValue(main, value);
		set("chronoList", ListBox(go));
		set("chronoDate", EngineHost.Prefab("ChronoDate", d => { foreach (string name in new[] { "YearMonth", "Date", "Day" }) Label(d, name); d.AddComponent<ChronoDate>(); }));
		set("chronoSimpleItem", EngineHost.Prefab("ChronoSimpleItem", item => {
			Label(item, "Text");
			GameObject window = Child(item, "Window");
			window.AddComponent<MeshFilter>();
			window.AddComponent<MeshRenderer>();
			KTUIDrawWindow frame = window.AddComponent<KTUIDrawWindow>();
			frame.sprite = Art();
			frame.size = new Vector2(5f, 0.5f);
		}));
		set("chronoItem", EngineHost.Prefab("ChronoItem", item => Label(item, "Text")));
		Pager(go);
		Child(go, "DisplayMode");
		go.SetActive(true);
		return main;
	}

	// The scrapbook scene: the list it puts under its parent, a row a trophy (title, text, date, still).
	static ScrapBookMain ScrapBook()
	{
		return TestUI.Screen<ScrapBookMain>(s => {
			s.objScrapParent = Child(s.gameObject, "ScrapParent");
			s.objEmpty = Child(s.gameObject, "Empty");
			s.objScrapRoot = EngineHost.Prefab("ScrapRoot", root => {
				ScrapBookList list = root.AddComponent<ScrapBookList>();
				list.listUI = ListBox(root);
				list.objectItem = EngineHost.Prefab("ScrapBookItem", row => {
					ScrapBookItem item = row.AddComponent<ScrapBookItem>();
					item.objTitle = Label(row, "Title");
					item.objInfo = Label(row, "Info");
					item.date = DateLabel(row).GetComponent<ChronoDate>();
					// The still is not shown here: it is not loaded.
					GameObject thumb = Child(row, "Thumb");
					thumb.SetActive(false);
					item.thumb = thumb.AddComponent<ScrapBookThumb>();
				});
			});
		});
	}

	// A page-dot pager: the on and off samples the dots are cloned from, and the arrows.
	static void Pager(GameObject parent)
	{
		GameObject pager = Child(parent, "PagerParts");
		foreach (string point in new[] { "Point_On", "Point_Off" })
			Child(pager, point).AddComponent<SpriteRenderer>().sprite = Art();
		foreach (string name in new[] { "LeftButton", "RightButton" }) Child(parent, name);
	}

	static string Chrono(int id, string time) { return "{'id':" + id + ",'pa':0,'tm':'" + time + "'}"; }

	// The chronicle (P55) shows this year's entries under their days, a page per year from the player's first; the
	// other years are fetched as they are paged to. The scrapbook lists the trophies won (P44).
	[Fact]
	public void HistoryShowsTheChronicleByYearAndTheTrophies()
	{
		ConstChronologyData start = Replies.Row(new ConstChronologyData { id = 1, nCondition = (int)ConstChronologyData.E_CHRONO_CONDITION.GAME_START, strExplain = "{0} took office" });
		ConstChronologyData rank = Replies.Row(new ConstChronologyData { id = 2, nCondition = (int)ConstChronologyData.E_CHRONO_CONDITION.RANK_UP, strExplain = "Rank up\nagain" });
		ConstRewardOneShotTorophy won = Replies.Row(new ConstRewardOneShotTorophy { id = 3, name = "First win", explain = "Won a battle" });
		won.telop = new string[ConstRewardOneShotTorophy.nMaxTelop];
		for (int i = 0; i < won.telop.Length; i++) won.telop[i] = string.Empty;
		Dictionary<string, ConstBaseData[]> rows = new Dictionary<string, ConstBaseData[]> { { "Chronology", new ConstBaseData[] { start, rank } }, { "RewardOneShotTorophy", new ConstBaseData[] { won } } };
		using (ReplyServer server = Replies.Start("{" + Replies.Self("'nm':'Nobu'") + "}", rows))
		{
			int year = System.DateTime.Now.Year;
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_CHRONOLOGY, "{'errorCode':0,'nStartYear':" + (year - 2) + ",'nEndYear':" + year + ",'chrono':[" +
				Chrono(1, year + "/03/01 10:00:00") + "," + Chrono(2, year + "/03/01 12:00:00") + "," + Chrono(2, year + "/04/02 09:00:00") + "]}");
			SceneMainBase chronicle = null;
			EngineHost.RegisterScene("Chronology", () => chronicle = Chronology());
			GameController.Instance.SceneReply_GoMenuChronology();
			TestGame.RunUntil(() => chronicle != null && chronicle.GetComponentsInChildren<ChronoDate>().Length == 2);
			EngineHost.Frame(0f);
			Assert.Equal(year, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_GET_CHRONOLOGY)[0]["nRequestYear"]);
			List<string> texts = new List<string>();
			foreach (KTUIDrawFontSetting text in chronicle.GetComponentsInChildren<KTUIDrawFontSetting>())
				if (text.transform.parent.GetComponent<ChronoDate>() == null) texts.Add(text.Text);
			Assert.Equal(new[] { "Nobu took office", "Rank up\nagain", "Rank up\nagain" }, texts.ToArray());
			Assert.Equal("03/", Text(chronicle.GetComponentsInChildren<ChronoDate>()[0], "YearMonth").Substring(5));
			Assert.Equal(0.5f, chronicle.GetComponentsInChildren<KTUIDrawWindow>()[1].size.y);
			Assert.Equal(3, chronicle.gameObject.FindFromNameInChild("PagerParts").GetComponentsInChildren<SpriteRenderer>().Length);

			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_CHRONOLOGY, "{'errorCode':0,'nStartYear':" + (year - 2) + ",'nEndYear':" + year + ",'chrono':[" + Chrono(1, (year - 1) + "/12/31 23:00:00") + "]}");
			chronicle.SendMessage("OnPushButton", "RightButton");
			TestGame.RunUntil(() => chronicle.GetComponentsInChildren<ChronoDate>().Length == 1);
			Assert.Equal(year - 1, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_GET_CHRONOLOGY)[1]["nRequestYear"]);

			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_TOROPHY_LIST, "{'errorCode':0,'trp':[{'id':3,'st':5,'tl':0,'tm':'2026/05/05 10:00:00','im':[]}]}");
			ScrapBookMain scrapBook = ScrapBook();
			TestGame.RunUntil(() => scrapBook.GetComponentInChildren<ScrapBookItem>() != null);
			EngineHost.Frame(0f);
			ScrapBookItem trophy = scrapBook.GetComponentInChildren<ScrapBookItem>();
			Assert.False(scrapBook.objEmpty.activeSelf);
			Assert.Equal("First win", trophy.objTitle.GetComponent<KTUIDrawFontSetting>().Text);
			Assert.Equal(5, trophy.thumb.resourceID);
			Assert.Equal(new System.DateTime(2026, 5, 5, 10, 0, 0), trophy.date.date);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// A row with setters the data reader alone uses.
	static T Row<T>(T row, params object[] values) where T : ConstBaseData
	{
		for (int i = 0; i < values.Length; i += 2)
			typeof(T).GetProperty((string)values[i]).SetValue(row, values[i + 1]);
		return Replies.Row(row);
	}

	// The guide list with its four category tabs and its rows (title and "new" mark).
	static HomeGuideSelect GuideList()
	{
		return TestUI.Screen<HomeGuideSelect>(g => {
			g.listUI = ListBox(g.gameObject);
			g.objTabs = new KTUIButton[4];
			for (int i = 0; i < g.objTabs.Length; i++)
			{
				g.objTabs[i] = Child(g.gameObject, "Tab" + (i + 1)).AddComponent<KTUIButton>();
				g.objTabs[i].textObject = Label(g.objTabs[i].gameObject, "Text");
			}
			g.objectItem = EngineHost.Prefab("GuideRow", row => {
				HomeGuideSelectItem item = row.AddComponent<HomeGuideSelectItem>();
				item.objTitle = Font<KTUIDrawFont>(row, "Title");
				item.objNew = Child(row, "New").AddComponent<SpriteRenderer>();
			});
		});
	}

	// Guides show once opened, by category and in their order, marked new till read; a guide opened and read keeps
	// both bits (3). Reading one marks it read on the server (P100: id * 10 + 2), once; its text is wrapped.
	[Fact]
	public void GuidesShowWhenOpenedAndAreMarkedRead()
	{
		Dictionary<string, ConstBaseData[]> rows = new Dictionary<string, ConstBaseData[]> {
			{ "GuideData", new ConstBaseData[] {
				Row(new ConstGuideData { id = 1 }, "category", 1, "sort", 2, "title", "Map"),
				Row(new ConstGuideData { id = 2 }, "category", 1, "sort", 1, "title", "Battle"),
				Row(new ConstGuideData { id = 3 }, "category", 1, "sort", 0, "title", "Shop"),
				Row(new ConstGuideData { id = 4 }, "category", 3, "sort", 0, "title", "Training") } },
			{ "GuideDetail", new ConstBaseData[] { Row(new ConstGuideDetail { id = 2 }, "text", "Move your units across the grid and attack the enemy.\nGood luck") } } };
		// Guide 1 opened and read, 2 opened, 3 closed, 4 opened: two bits a guide from bit 2.
		using (ReplyServer server = Replies.Start("{'gdf':{'fg':'HAE=','fl':2}}", rows))
		{
			Assert.Equal(3, GameData.Instance.guideFlags.GetGuideFlag(1));
			Assert.Equal(2, GameData.Instance.guideFlags.GetNewCount());
			HomeGuideSelect list = GuideList();
			list.enabled = true;
			EngineHost.Frame(0f);
			HomeGuideSelectItem[] shown = list.GetComponentsInChildren<HomeGuideSelectItem>();
			Assert.Equal(new[] { "Battle", "Map" }, System.Array.ConvertAll(shown, r => r.objTitle.Text));
			Assert.True(shown[0].objNew.gameObject.activeSelf);
			Assert.False(shown[1].objNew.gameObject.activeSelf);
			Assert.False(list.objTabs[1].enable);
			Assert.True(list.objTabs[2].enable);

			server.Reply(E_PROTOCOL.E_PROTOCOL_UPDATE_GUIDE_FLAG, "{'errorCode':0,'gd':{'gdf':{'fg':'PAE=','fl':2}}}");
			HomeGuideDetail detail = TestUI.Screen<HomeGuideDetail>(d => {
				d.cGuideDetail = ConstData.Instance.guideDetail[2];
				d.objGuideText = Font<KTUIDrawFont>(d.gameObject, "Text");
			});
			detail.enabled = true;
			TestGame.RunUntil(() => GameData.Instance.guideFlags.IsSeen(2));
			Assert.Equal(new[] { 22 }, JsonMapper.ToObject<int[]>(server.Requests(E_PROTOCOL.E_PROTOCOL_UPDATE_GUIDE_FLAG)[0]["gdf"].ToJson()));
			Assert.Equal("Move your units acros\ns the grid and attack\n the enemy.\nGood luck", detail.objGuideText.Text);
			TestUI.Screen<HomeGuideDetail>(d => d.cGuideDetail = ConstData.Instance.guideDetail[2]).enabled = true;
			EngineHost.Frame(0f);
			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_UPDATE_GUIDE_FLAG));
			Assert.Equal(1, GameData.Instance.guideFlags.GetNewCount());

			// Home, as it starts, opens the guides whose conditions are met (3 has none: P100 id * 10 + 1) and shows
			// the unread count beside the guide button.
			HomeMain home = Asleep<HomeMain>();
			home.objGuideNewNum = Label(home.gameObject, "GuideNewNum");
			home.objGuideNewNum.SetActive(false);
			server.Reply(E_PROTOCOL.E_PROTOCOL_UPDATE_GUIDE_FLAG, "{'errorCode':0,'gd':{'gdf':{'fg':'fAE=','fl':2}}}");
			GameController.Instance.StartCoroutine((System.Collections.IEnumerator)Hook(home, "UpdateOpenedGuideFlags"));
			TestGame.RunUntil(() => home.objGuideNewNum.activeSelf);
			Assert.Equal(new[] { 31 }, JsonMapper.ToObject<int[]>(server.Requests(E_PROTOCOL.E_PROTOCOL_UPDATE_GUIDE_FLAG)[1]["gdf"].ToJson()));
			Assert.Equal("2", Shown(home.objGuideNewNum));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// Support asks before leaving the game, then opens the inquiry form with the device and the player, each value
	// escaped so that none splits the query.
	[Fact]
	public void SupportOpensTheInquiryFormWithThePlayersDetails()
	{
		Replies.Start("{" + Replies.Self("'nm':'Oda & Co'") + "}").Dispose();
		MenuSupportMain support = TestUI.Screen<MenuSupportMain>();
		support.OnPushButton("Button_MenuSupportInquiry");
		Assert.Equal("アプリケーションを中断し、\n外部サイトに接続します。\nよろしいですか？", TestUI.Press("Cancel"));
		Assert.Empty(EngineHost.OpenedUrls);
		support.OnPushButton("Button_MenuSupportInquiry");
		TestUI.Press();
		string url = Assert.Single(EngineHost.OpenedUrls);
		Assert.StartsWith("https://support.example/inquiry/android/olg/ja/Form?class=8&d_=uni1&d_model=", url);
		Assert.EndsWith("&d_userid=" + NetConf.InquiryUserID + "&d_username=Oda+%26+Co", url);
	}

	// The library lists the generals in their order (not those without an order, those of another platform, or the
	// ones shown only once owned, until collected) and counts the ones collected; the menu opens it.
	[Fact]
	public void TheLibraryCountsTheGeneralsCollected()
	{
		ConstBaseData[] generals = {
			Replies.Row(new ConstPlayerData { id = 1, name = "A", nSortID = 2 }),
			Replies.Row(new ConstPlayerData { id = 2, name = "B", nSortID = 1 }),
			Replies.Row(new ConstPlayerData { id = 3, name = "C", nSortID = 0 }),
			Replies.Row(new ConstPlayerData { id = 4, name = "D", nSortID = 3, isShowOnlyHave = true }),
			Replies.Row(new ConstPlayerData { id = 5, name = "E", nSortID = 4, nShowPlatform = 1 }) };
		// Collected: 1 and 3 (bits 1 and 3).
		using (ReplyServer server = Replies.Start("{'cpf':{'fg':'Cg==','fl':1}}", new Dictionary<string, ConstBaseData[]> { { "PlayerData", generals } }))
		{
			MenuLibraryBushouMain library = null;
			EngineHost.RegisterScene("MenuLibraryBushou", () => (library = TestUI.Screen<MenuLibraryBushouMain>(s => s.objectBushouSelect = EngineHost.Prefab("BushouSelect", go => {
				LibraryBushouSelectMain list = go.AddComponent<LibraryBushouSelectMain>();
				list.UI_List = ListBox(go);
				list.objDebugButton = Child(go, "Button_Debug");
				list.objText_GetNum = Label(go, "GetNum");
				list.objUIListButton = EngineHost.Prefab("Frame", frame => frame.AddComponent<KTUIButton>());
				Pager(go);
			}))).enabled = true);
			Menu().OnPushButton("Btn_LibraryBushou");
			TestGame.RunUntil(() => library != null && Object.FindObjectOfType<LibraryBushouSelectMain>() != null);
			EngineHost.Frame(0f);
			LibraryBushouSelectMain shown = Object.FindObjectOfType<LibraryBushouSelectMain>();
			Assert.Equal("登録数 1/2", shown.objText_GetNum.GetComponent<KTUIDrawFontSetting>().Text);
			Assert.Equal(new[] { "A" }, shown.DummyPlayerList.ConvertAll(p => p.name).ToArray());
			Assert.Equal(2, shown.UI_List.GetComponentsInChildren<KTUIListButton>().Length);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
