using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;
using static TestParts;

// J16: scout draws and lottery draws; what is drawn is the server's, revealed by the result screens.
public class GachaTests
{
	// The scout reveal scene: its effects are animations, each candidate shows in a player file for 0.3 s.
	static void RevealScene()
	{
		TestUI.Screen<SearchEffect>(w => {
			w.PrefabPlayerFile = EngineHost.Prefab("PlayerFile", p => {
				SearchPlayerFile file = p.AddComponent<SearchPlayerFile>();
				file.objName = Label(p, "Name");
				Parts(file);
			});
			w.PrefabDummyFace = EngineHost.Prefab("Face", p => { p.AddComponent<SpriteRenderer>(); p.AddComponent<FaceIcon>(); });
			w.fTimePlayer = w.fTimePlayer10 = new[] { 0.3f, 0.3f };
			Parts(w);
		}).enabled = true;
	}

	// The scout result scene: ten unit frames with their rarity stars, the sell switch and parts (the sell reward
	// readable), and the sell warning with its list.
	static void ResultScene()
	{
		TestUI.Screen<SearchResult>(w => {
			for (int i = 0; i < 10; i++)
			{
				w.ResultPlayer[i] = Parts(Part(w.gameObject, "PlayerFrame_0" + i).AddComponent<PlayerFrameSN>()).gameObject;
				w.ResultRare[i] = Child(w.gameObject, "Rare" + i);
				for (int n = 1; n <= 4; n++)
				{
					Part(w.ResultRare[i], "Star" + n);
					Part(w.ResultRare[i], "Parent" + n);
				}
			}
			w.objSellParts = Child(w.gameObject, "SellParts");
			Part(w.objSellParts, "Param_PlayerHaveNum");
			Part(w.objSellParts, "Param_PlayerHaveMax");
			w.objSellPlayerParts = Child(w.gameObject, "SellPlayerParts");
			Label(w.objSellPlayerParts, "Param_Credit");
			Part(w.objSellPlayerParts, "Param_EmployTicket");
			w.switchSell = Parts(Child(w.gameObject, "SellSwitch").AddComponent<KTUISwitchButton>());
			w.switchSell.messageReciever = w.gameObject;
			w.prefabPlayerSelectSYesNo = EngineHost.Prefab("SellWarning", p => {
				PlayerSelectSYesNo warning = p.AddComponent<PlayerSelectSYesNo>();
				warning.UI_List = ListBox(p);
				warning.objText = Label(p, "Text");
				warning.objUIListButton = EngineHost.Prefab("Row", r => Parts(r.AddComponent<PlayerFrameSN>()));
				Parts(warning);
			});
			Parts(w);
			// What shows once the results are open.
			foreach (GameObject later in new[] { w.objBackButton, w.objSellParts, w.objSellPlayerParts, w.objSelectAllButton })
				later.SetActive(false);
			foreach (GameObject frame in w.ResultPlayer) frame.SetActive(false);
		}).enabled = true;
	}

	// A scout draw: the draws on offer (P21) open the scout scene; the draw (P10) brings the units drawn and their
	// reveal, which shows each candidate, ranks up and goes on to the results; they open one by one, and a unit picked
	// with the sell switch on is dismissed (P13) for its reward on leaving.
	[Fact]
	public void AScoutDrawIsRevealedAndADrawnUnitSold()
	{
		Dictionary<string, ConstBaseData[]> rows = new Dictionary<string, ConstBaseData[]> {
			{ "PlayerData", new ConstBaseData[] { Replies.Row(new ConstPlayerData { id = 11, name = "Kage", nRare = 2 }), Replies.Row(new ConstPlayerData { id = 12, name = "Nobu", nRare = 3 }) } },
			{ "JobData", new ConstBaseData[] { Replies.Row(new ConstJobData { id = 0 }) } },
			{ "Consumables", new ConstBaseData[] { Replies.Row(new ConstConsumablesData { id = 0 }) } },
			{ "BGMResource", new ConstBaseData[] { new ConstBGMResource { id = (int)BGM_PACK_ID.Gacha, filename = "bgm09" } } } };
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"fp\":150,\"crt\":100") + ",\"pl\":[]}", rows))
		{
			MainScene();
			server.Bundle("sound/bgm/bgm09", "bgm09_intro.ogg", "bgm09_loop.ogg");
			List<string> loaded = new List<string>();
			EngineHost.RegisterScene("Search", () => loaded.Add("Search"));
			EngineHost.RegisterScene("SearchEffect", () => { loaded.Add("SearchEffect"); RevealScene(); });
			EngineHost.RegisterScene("SearchResult", () => { loaded.Add("SearchResult"); ResultScene(); });

			// The draws on offer come first; the scout scene opens for one of them.
			string outline = "{\"errorCode\":0,\"result\":[{\"nID\":3,\"nKind\":" + (int)E_SEARCH_TYPE.SEARCH_TYPE_FREE + "}]}";
			server.Reply(E_PROTOCOL.E_PROTOCOL_SEARCH_INFO, outline);
			GameController.Instance.StartCoroutine(GameWorkData.Instance.MoveSearchScene(3));
			TestGame.RunUntil(() => loaded.Contains("Search"));
			Assert.Equal(3, GameWorkData.Instance.SearchInfoOutline[0].nID);
			Assert.Equal(3, GameWorkData.Instance.SearchResult.nSerachID);

			// A draw with support points: the unit and its reveal (a silver candidate, then a rank-up to gold) come from
			// the reply, the unit in the player's data.
			server.Reply(E_PROTOCOL.E_PROTOCOL_SEARCH, "{\"errorCode\":0,\"gd\":{" + Replies.Self("\"fp\":50,\"crt\":100") + ",\"pl\":[{\"uid\":71,\"id\":12,\"lv\":1}]}," +
				"\"player\":[{\"uid\":71,\"nID\":12,\"bNew\":false}],\"effect\":[{\"nID\":11,\"nRare\":2},{\"nID\":12,\"nRare\":3,\"bRankUp\":true}]}");
			// The scout screen itself is art (it never wakes here); its draw runs on GameController.
			GameObject screen = new GameObject("Search");
			screen.SetActive(false);
			SearchMain search = screen.AddComponent<SearchMain>();
			GameController.Instance.StartCoroutine(search.SendFree(1));
			TestGame.RunUntil(() => loaded.Contains("SearchEffect"));
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_SEARCH)[0];
			Assert.Equal(new[] { 1, 0, 1 }, new[] { (int)sent["type"], (int)sent["search_id"], (int)sent["num"] });
			GameWorkData.SearchResultData drawn = GameWorkData.Instance.SearchResult;
			Assert.Equal(new ulong[] { 71 }, System.Array.ConvertAll(drawn.ReceivePlayer, p => p.uid));
			Assert.Equal(new[] { false, true }, System.Array.ConvertAll(drawn.ReceiveEffect, e => e.bRankUp));
			Assert.Equal(50, GameData.Instance.selfData.nFriendPoint);

			// The reveal shows the candidates and then the unit drawn, then the results open; the unit's frame opens.
			TestGame.RunUntil(() => System.Array.Exists(UnityEngine.Object.FindObjectsOfType<SearchPlayerFile>(), f => Shown(f.objName) == "Nobu"));
			TestGame.RunUntil(() => loaded.Contains("SearchResult"));
			SearchResult result = UnityEngine.Object.FindObjectOfType<SearchResult>();
			TestGame.RunUntil(() => result.objBackButton.activeSelf);
			Assert.Equal(71UL, result.ResultPlayer[0].GetComponent<PlayerFrameSN>().playerData.uniqueID);

			// Sell mode on, the unit picked: its reward shows (rarity 3, level 1: 5^2 * 200 + 300); leaving asks first.
			result.switchSell.OnMouseEvent_MouseDown(null);
			result.SendMessage("OnPushButton", "PlayerFrame_00");
			Assert.Equal("5,300", Shown(result.objSellPlayerParts.FindFromNameInChild("Param_Credit")));
			result.SendMessage("OnPushButton", "Back");
			server.Reply(E_PROTOCOL.E_PROTOCOL_SELL_PLAYER, "{\"errorCode\":0,\"gd\":{" + Replies.Self("\"fp\":50,\"crt\":5400") + ",\"pl\":[]}}");
			PlayerSelectSYesNo warning = UnityEngine.Object.FindObjectOfType<PlayerSelectSYesNo>();
			Assert.Equal("以下の武将と離別しますが、\nよろしいですか？", Shown(warning.objText));
			warning.OnPushButton("Decide");
			TestGame.RunUntil(() => loaded.Count == 4);
			Assert.Equal("Search", loaded[3]);
			Assert.Equal(71, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_SELL_PLAYER)[0]["aunUID"][0]);
			Assert.Null(GameData.Instance.playerData.GetPlayerFromUniqueID(71));
			Assert.Equal(5400, GameData.Instance.selfData.nCredit);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADrawThatHasEndedReturnsToTheTitle()
	{
		using (ReplyServer server = Replies.Start())
		{
			server.Reply(E_PROTOCOL.E_PROTOCOL_SEARCH_INFO, "{\"errorCode\":0,\"result\":[{\"nID\":3}]}");
			GameController.Instance.StartCoroutine(GameWorkData.Instance.MoveSearchScene(4));
			Assert.Equal("イベント期間が\n終了しました\n\nタイトル画面に戻ります。\nエラーコード:31", TestUI.Press());
			TestGame.RunUntil(() => GameController.Instance.sceneWithNext == GameController.GameScene.Title);
		}
	}

	// The lottery result scene: a frame per reward (its count readable) with the frames its kinds show in.
	static void LotteryResultScene()
	{
		TestUI.Screen<LotteryGachaResult>(w => {
			w.PrefabLotteryGachaReward = EngineHost.Prefab("Reward", p => {
				LotteryGachaRewardDetail reward = p.AddComponent<LotteryGachaRewardDetail>();
				reward.objTextNum = Label(p, "Num");
				reward.objOther = Parts(Part(p, "Other").AddComponent<ConsumableFrame_SS>()).gameObject;
				reward.objPlayer = Parts(Part(p, "Player").AddComponent<PlayerFrameSN>()).gameObject;
				reward.objWarGod = Parts(Part(p, "WarGod").AddComponent<WarGodFrame>()).gameObject;
				Parts(reward);
			});
			Parts(w).objBackButton.SetActive(false);
		}).enabled = true;
	}

	// P87: lottery draws are paid for with the resource held; the rewards come from the server and the result screen
	// opens them one by one.
	[Fact]
	public void LotteryDrawsArePaidForAndTheirRewardsComeFromTheServer()
	{
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"il\":50,\"et\":12") + "}", new Dictionary<string, ConstBaseData[]> {
			{ "PlayerData", new ConstBaseData[] { Replies.Row(new ConstPlayerData { id = 31, name = "Nobu", nRare = 2 }) } },
			{ "WarGod", new ConstBaseData[] { new ConstWarGodData { id = 2, name = "Ares", rubi = "", effect = "", lore = "", nSortID = 1 } } },
			{ "JobData", new ConstBaseData[] { Replies.Row(new ConstJobData { id = 0 }) } },
			{ "Consumables", new ConstBaseData[] { Replies.Row(new ConstConsumablesData { id = 0 }) } },
			{ "ItemIconKind", new ConstBaseData[] { new ConstItemIconKind { id = ItemIcon.CREDIT_ICON, nItemIconCategory = (int)ConstItemIconKind.eCategory.eCategory_Consumables, nItemIconKindID = ItemIcon.CREDIT_ICON } } } }))
		{
			MainScene();
			List<string> loaded = new List<string>();
			EngineHost.RegisterScene("LotteryGachaResult", () => { loaded.Add("LotteryGachaResult"); LotteryResultScene(); });
			EngineHost.RegisterScene("LotteryGacha", () => loaded.Add("LotteryGacha"));
			// As Home hands it over: the lotteries of the event, the one picked.
			GameWorkData.Instance.dataLotteryGacha.RecieveData(JsonMapper.ToObject<LotteryGachaParentData.NetworkData>(
				"{\"gda\":[{\"id\":6,\"gn\":\"Fair\",\"kid\":" + (int)GiftData.E_GIFT_TYPE.RESOURCE + ",\"rid\":" + (int)GiftData.E_RESOURCE_TYPE.EMPLOY_TICKET + ",\"nin\":5,\"hin\":0,\"sd\":" + Replies.Time(-60) + ",\"ed\":" + Replies.Time(86400) + "}]}"));
			GameWorkData.Instance.dataLotteryGacha.nSelectID = 6;
			LotteryGachaMain lottery = TestUI.Screen<LotteryGachaMain>();
			// What the screen's start does first: the resource and its holding (jewels, from self data).
			typeof(LotteryGachaMain).GetMethod("SetResourceType", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(lottery, null);

			// 12 held pay for two draws at 5, not for three: three draws ask nothing and send nothing.
			GameController.Instance.StartCoroutine(lottery.CheckCaution(6, 3));
			EngineHost.Frame(0.1f);
			Assert.Null(TestUI.Dialog());
			GameController.Instance.StartCoroutine(lottery.CheckCaution(6, 2));
			Assert.Equal("報酬の抽選を行います。\n\n勾玉10\nで2回、抽選を行いますか？\n(現在の所持数：12)", TestUI.Press());
			server.Reply(E_PROTOCOL.E_PROTOCOL_LOTTERYGACHA, "{\"errorCode\":0,\"cp\":2,\"gd\":{\"pl\":[{\"uid\":88,\"id\":31,\"lv\":1}],\"wg\":[{\"id\":2,\"lv\":1}]}," +
				"\"rw\":[{\"type\":1,\"dtl\":1,\"num\":500},{\"type\":3,\"dtl\":31,\"num\":1,\"arid\":[88]},{\"type\":8,\"dtl\":2,\"num\":1}]}");
			TestGame.RunUntil(() => loaded.Count > 0);
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_LOTTERYGACHA)[0];
			Assert.Equal(new[] { 6, 2 }, new[] { (int)sent["id"], (int)sent["num"] });
			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_LOTTERYGACHA));
			CReceiveData_LotteryGachaData[] rewards = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.ReceiveLotteryGachaData;
			Assert.Equal(new[] { 500, 1, 1 }, new[] { rewards[0].num, rewards[1].num, rewards[2].num });
			Assert.Equal(88UL, rewards[1].arid[0]);
			Assert.Equal(2, GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nHaveItemNum);

			// The result opens the rewards one by one (their counts; the general and the war god in their frames), then
			// offers the way back.
			LotteryGachaResult result = UnityEngine.Object.FindObjectOfType<LotteryGachaResult>();
			TestGame.RunUntil(() => result.objBackButton.activeSelf);
			LotteryGachaRewardDetail[] shown = result.objReward.Take(3).Select(r => r.GetComponent<LotteryGachaRewardDetail>()).ToArray();
			Assert.Equal(new[] { "X500", "X1", "X1" }, shown.Select(r => Shown(r.objTextNum)));
			Assert.Equal(88UL, shown[1].objPlayer.GetComponent<PlayerFrameSN>().playerData.uniqueID);
			Assert.Equal("Ares", shown[2].objWarGod.GetComponent<WarGodFrame>().itemData.name);
			result.SendMessage("OnPushButton", "Back");
			TestGame.RunUntil(() => loaded.Count == 2);
			Assert.Equal("LotteryGacha", loaded[1]);
		}
		Assert.Empty(EngineHost.Exceptions);
	}
}
