using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// J3: the login bonuses on the way to Home as the login's flag and the tutorial allow them: the new-user bonus
// (P96), the daily one with the premium services and the sponsors' rewards and salary (P41), then the spending-limit
// check (P109).
public class LoginBonusTests
{
	static void InOrder(string run, params string[] lines)
	{
		int at = 0;
		foreach (string line in lines)
		{
			int found = run.IndexOf(line, at, StringComparison.Ordinal);
			Assert.True(found >= 0, "missing after " + at + ": " + line);
			at = found + line.Length;
		}
	}

	// The start as a new player (the login flags a bonus, but it waits for the tutorial's end), then the next day
	// after the tutorial: the bonus requests, the bonus screen and its decide, Home.
	[Fact]
	public void AReturningPlayerGetsTheDailyBonusOnTheWayHome()
	{
		string device = TestGame.Reset(), state = device + ".json", cert = device + ".pem";
		using (GameServer.HttpServer server = GameServer.Program.Start(0, state, cert))
			Assert.DoesNotContain("LoginBonus", StartTests.StartGame(server, device, cert));
		JsonNode saved = JsonNode.Parse(File.ReadAllText(state));
		saved["users"][0]["last_login_day"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
		saved["users"][0]["script_flags"] = new JsonArray(8, 12);
		File.WriteAllText(state, saved.ToJsonString());
		using (GameServer.HttpServer server = GameServer.Program.Start(0, state, cert))
		{
			string run = StartTests.StartGame(server, device, cert);
			InOrder(run, "[start] scene change -> GameDataLoad", "[start] scene change -> LoginBonus",
				"[start] tap LoginBonus / Decide_LoginBonus (\"本部から2日目の 支援物資が届いています。  クレジット 2,000\")",
				"[start] load scene Home", "[start] the game rests in Home as user 100001");
		}
	}

	// P96 shows the new-user bonus while its days last (cday up to lday); past them the daily bonus follows (P41,
	// P109) and its screen opens; the bonus's game data is taken on leaving it for Home. A refused P96 goes back to
	// the title.
	[Fact]
	public void NewUserBonusWhileItsDaysLastThenTheDailyOne()
	{
		// Flags 8 and 12: the tutorial is over.
		using (ReplyServer server = Replies.Start("{" + Replies.Self("'nm':'Aki'") + ",'scf':{'fg':'ABE='}}"))
		{
			List<string> loaded = SceneFlowTests.Scenes("NewUserLoginBonus", "LoginBonus", "Home", "Title");
			GameController gc = GameController.Instance;
			GameWorkData.Instance.isLoginBonus = true;
			server.Reply(E_PROTOCOL.E_PROTOCOL_NEW_USER_LOGIN_BONUS, "{'errorCode':0,'login':true,'cday':3,'lday':7,'rlist':[{'da':1,'gft':1,'gfn':500},{'da':3,'gft':2,'gfd':7,'gfn':2}],'gd':{}}");
			gc.StartCoroutine(gc.CheckNewUserLoginBonus(GameController.GameScene.Home, false));
			TestGame.RunUntil(() => loaded.Count == 1 && !gc.isChangingScene);
			Assert.Equal("NewUserLoginBonus", loaded[0]);
			Assert.Equal(3, GameWorkData.Instance.newUserLoginBonusDay);
			Assert.Equal(new[] { 1, 3 }, Array.ConvertAll(GameWorkData.Instance.newUserLoginBonus, b => b.nDay));
			Assert.Equal(2, GameWorkData.Instance.newUserLoginBonus[1].nGiftNum);
			Assert.False((bool)server.Requests(E_PROTOCOL.E_PROTOCOL_NEW_USER_LOGIN_BONUS)[0]["first"]);

			// Day 8 of 7: the daily bonus, premium service 1 active (its credit bonus on the salary) and 3 expired.
			server.Reply(E_PROTOCOL.E_PROTOCOL_NEW_USER_LOGIN_BONUS, "{'errorCode':0,'login':true,'cday':8,'lday':7,'gd':{}}");
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_LOGIN_BONUS, "{'errorCode':0,'login':true,'lb':{'dy':8,'sc':1200,'sca':240,'p1':8,'pe3':1," +
				"'lb':{'tp':1,'n1':3000},'lbn':[{'tp':1,'n1':4000},{'tp':1,'n1':5000},{'tp':1,'n1':1000},{'tp':2,'n1':1,'n2':7}],'sp':[{'tp':1,'n1':100,'na':20}],'si':[0]}," +
				"'gd':{" + Replies.Self("'crt':3000,'pa1':true,'pe1':'" + DateTime.Now.AddDays(20).ToString("yyyy/MM/dd HH:mm:ss") + "','plc1':8") + "}}");
			server.Reply(E_PROTOCOL.E_PROTOCOL_COST_LIMIT_CHECK, "{'errorCode':0,'ce':{}}");
			gc.StartCoroutine(gc.CheckNewUserLoginBonus(GameController.GameScene.Home, false));
			TestGame.RunUntil(() => loaded.Count == 2 && !gc.isChangingScene);
			Assert.Equal("LoginBonus", loaded[1]);
			LoginBonus bonus = GameWorkData.Instance.loginBonus;
			Assert.Equal(8, bonus.nDays);
			Assert.Equal(3000, bonus.loginBonus.nParam1);
			Assert.Equal(ConstSponsorData.RewardType.Item, bonus.loginBonusNext[3].type);
			Assert.True(bonus.HasExpiredService() && bonus.IsServiceExpired(2) && !bonus.IsServiceExpired(0));
			Assert.Equal(8, GameData.Instance.selfData.premiumLoginCount[0]);
			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_COST_LIMIT_CHECK));
			Assert.Equal(20, GameData.Instance.selfData.nPremiumCreditBonus);

			// The sponsor page: a reward only for a sponsor named (id 0 names none), the salary with its premium part.
			LoginBonus_Sponsor sponsors = SponsorPage();
			Assert.Empty(sponsors.GetComponentsInChildren<LoginBonus_SponsorBonusPlate>());
			LoginBonus_SponsorSalary salary = sponsors.GetComponentInChildren<LoginBonus_SponsorSalary>();
			Assert.Equal("1,440", salary.reward.Text);
			Assert.True(salary.objPremiumIcon.activeSelf);

			// Leaving the screen takes the bonus's game data and goes Home.
			gc.SceneReply_LoginBonus_GoNext();
			TestGame.RunUntil(() => loaded.Count == 3 && !gc.isChangingScene);
			Assert.Equal("Home", loaded[2]);
			Assert.Equal(3000, GameData.Instance.selfData.nCredit);

			// A refused P96 (no reply set: the server's temporarily-disabled error).
			gc.StartCoroutine(gc.CheckNewUserLoginBonus(GameController.GameScene.Home, false));
			Assert.Equal("エラーが発生しました。\nタイトル画面に戻ります。\nエラーコード:42", TestUI.Press("Window"));
			TestGame.RunUntil(() => loaded.Count == 4 && !gc.isChangingScene);
			Assert.Equal("Title", loaded[3]);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// A new-user bonus day without a gift (type 0): the bonus list still names the day, gives no present and tells
	// the next one.
	[Fact]
	public void NewUserBonusOnAnEmptyDay()
	{
		using (ReplyServer server = Replies.Start())
		{
			List<string> loaded = SceneFlowTests.Scenes("NewUserLoginBonus");
			GameController gc = GameController.Instance;
			server.Reply(E_PROTOCOL.E_PROTOCOL_NEW_USER_LOGIN_BONUS, "{'errorCode':0,'login':true,'cday':2,'lday':7,'rlist':[{'da':1,'gft':1,'gfd':1,'gfn':500},{'da':2,'gft':0},{'da':3,'gft':1,'gfd':1,'gfn':1000}],'gd':{}}");
			gc.StartCoroutine(gc.CheckNewUserLoginBonus(GameController.GameScene.Home, false));
			TestGame.RunUntil(() => loaded.Count == 1 && !gc.isChangingScene);

			GameObject go = new GameObject("BonusList");
			go.SetActive(false);
			var list = go.AddComponent<NewUserLoginBonusList>();
			list.bonusIcon = new NewUserLoginBonus_BonusItem[7];
			for (int i = 0; i < 7; i++)
			{
				GameObject day = TestParts.Child(go, "Day" + i);
				var icon = list.bonusIcon[i] = day.AddComponent<NewUserLoginBonus_BonusItem>();
				icon.itemIcon = TestParts.Child(day, "Icon").AddComponent<ItemIcon>();
				icon.itemIcon.enabled = false;
				icon.stoneAnime = day.AddComponent<KTUISpriteAnime_Stone>();
				icon.stoneAnime.enabled = false;
				icon.objNum = Font(day, "Num");
				icon.objStamp = TestParts.Child(day, "Stamp");
				icon.objDisable = TestParts.Child(day, "Disable");
			}
			// Drawn texts (a mesh), as the screen measures them.
			Func<string, GameObject[]> texts = name => Array.ConvertAll(new[] { 0, 1, 2 }, i => { GameObject t = Start.Host.Mesh(TestParts.Child(go, name + i)); t.AddComponent<KTUIDrawFont>(); return t; });
			list.objGiftText1 = texts("Text1");
			list.objGiftText2 = texts("Text2");
			list.objGiftText3 = texts("Text3");
			TestParts.Parts(list);
			go.SetActive(true);
			EngineHost.Frame(0f);
			Assert.Equal(new[] { "ログイン", "2日目", "！" }, Array.ConvertAll(list.objGiftText1, t => t.GetComponent<KTUIDrawFont>().Text));
			Assert.Equal("", list.objGiftText2[1].GetComponent<KTUIDrawFont>().Text);
			Assert.Equal(new[] { "次回は", "クレジット", "をプレゼント！" }, Array.ConvertAll(list.objGiftText3, t => t.GetComponent<KTUIDrawFont>().Text));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The sponsors' bonus list (flag 28: sponsors are open): a sponsor's reward is a plate with its name and reward
	// (the credit word drawn as its icon).
	[Fact]
	public void TheSponsorBonusListFillsAPlatePerReward()
	{
		ConstSponsorData acme = Replies.Row(new ConstSponsorData { id = 1, name = "Acme" });
		using (Replies.Start("{'scf':{'fg':'AAAAEA=='}}", new Dictionary<string, ConstBaseData[]> { { "Sponsor", new ConstBaseData[] { acme } } }))
		{
			TestParts.MainScene();
			GameWorkData.Instance.loginBonus = new LoginBonus();
			GameWorkData.Instance.loginBonus.RecieveData(LitJson.JsonMapper.ToObject<LoginBonus.NetworkData>("{'dy':2,'sp':[{'tp':1,'n1':100}],'si':[1]}"));
			GameObject go = new GameObject("BonusList");
			go.SetActive(false);
			go.AddComponent<Camera>();
			LoginBonusList list = go.AddComponent<LoginBonusList>();
			list.objListParent = TestParts.Child(go, "List");
			list.loginBonusCategoryPrefab = EngineHost.Prefab("Category", c => TestParts.Parts(c.AddComponent<LoginBonus_Category>()));
			list.sponsorBonusPlatePrefab = EngineHost.Prefab("Plate", p => TestParts.Parts(p.AddComponent<LoginBonus_SponsorBonusPlate>()));
			go.SetActive(true);
			list.CreateBonusList(LoginBonusList.BonusType.Sponsor);
			EngineHost.Frame(0f);
			LoginBonus_SponsorBonusPlate plate = go.GetComponentInChildren<LoginBonus_SponsorBonusPlate>();
			Assert.Equal(new[] { "Acme", " 100" }, new[] { plate.textName.Text, plate.textReward.Text });
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// A text left asleep (no font here): the test reads what the screen wrote.
	static KTUIDrawFont Font(GameObject parent, string name)
	{
		GameObject text = TestParts.Child(parent, name);
		text.SetActive(false);
		return text.AddComponent<KTUIDrawFont>();
	}

	// The sponsor page of the bonus screen, with the parts its rows and salary are drawn with.
	static LoginBonus_Sponsor SponsorPage()
	{
		GameObject go = new GameObject("Sponsor");
		go.SetActive(false);
		var page = go.AddComponent<LoginBonus_Sponsor>();
		GameObject box = TestParts.Child(go, "List");
		box.AddComponent<Camera>();
		page.rewardList = box.AddComponent<KTUIListBox>();
		page.rewardList.objectRange = TestParts.Child(box, "Range");
		page.rewardList.objectRange.AddComponent<MeshRenderer>();
		page.rewardList.isShowScroll = false;
		Sprite art = Sprite.Create(new Texture2D(48, 48), new Rect(0f, 0f, 48f, 48f), new Vector2(0.5f, 0.5f));
		page.prefabCategory = EngineHost.Prefab("Category", c => {
			var category = c.AddComponent<LoginBonus_CategoryNew>();
			category.objParent = TestParts.Child(c, "Parent");
			GameObject window = TestParts.Child(c, "Window");
			window.AddComponent<MeshFilter>();
			window.AddComponent<MeshRenderer>();
			category.window = window.AddComponent<KTUIDrawWindow>();
			category.window.sprite = art;
			category.boundObject = c.AddComponent<KTUIBoundObject>();
		});
		page.prefabCategoryTitle = EngineHost.Prefab("Title", t => t.AddComponent<LoginBonus_CategoryTitle>().title = Font(t, "Text"));
		page.prefabSponsorPlate = EngineHost.Prefab("Plate", p => p.AddComponent<LoginBonus_SponsorBonusPlate>());
		page.prefabSponsorSalary = EngineHost.Prefab("Salary", s => {
			var salary = s.AddComponent<LoginBonus_SponsorSalary>();
			salary.objParent = TestParts.Child(s, "Parent");
			salary.reward = Font(s, "Reward");
			salary.objPremiumIcon = TestParts.Child(s, "Premium");
			salary.objPremiumIcon.SetActive(false);
			salary.boundObject = s.AddComponent<KTUIBoundObject>();
		});
		page.buttonClose = TestParts.Child(go, "Close").AddComponent<KTUIButton>();
		go.SetActive(true);
		EngineHost.Frame(0f);
		return page;
	}

	// The premium services' bonus rows by service: a row without a type, reward or count is not one; the table is
	// read in its order (sorted by service) and the scan ends at the first row of a later service.
	[Fact]
	public void PremiumServiceBonusRowsAreReadBySortedService()
	{
		TestGame.Reset();
		TestGame.StartController();
		Func<int, int, int, int, ConstBaseData> row = (id, type, reward, num) => new ConstPremiumServiceLoginBonusData { id = id, nPremiumType = type, nLoginDay = id, nRewardType = reward, nNum = num };
		TestGame.LoadTables(new Dictionary<string, ConstBaseData[]> { { "PremiumServiceLoginBonus", new[] {
			row(1, 1, 1, 100), row(2, 1, 0, 100), row(3, 1, 1, 0), row(4, 1, 2, 5), row(5, 2, 1, 300), row(6, 1, 1, 9), row(7, 3, 1, 50) } } });
		Assert.Equal(new[] { 1, 4 }, ConstPremiumServiceLoginBonusData.GetListByType(1).ConvertAll(r => r.id).ToArray());
		Assert.Equal(new[] { 5 }, ConstPremiumServiceLoginBonusData.GetListByType(2).ConvertAll(r => r.id).ToArray());
		Assert.Equal(new[] { 7 }, ConstPremiumServiceLoginBonusData.GetListByType(3).ConvertAll(r => r.id).ToArray());
	}
}
