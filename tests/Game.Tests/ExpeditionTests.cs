using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;
using static TestParts;

// J25: expeditions: Home's expedition button, the destination and difficulty lists and the formation window's start
// (P98), then the rules the select, wait and special dungeon screens take from the reply as HomeMain stores it (a new
// ExpeditionData, RecieveData).
public class ExpeditionTests
{
	static ExpeditionData Receive(string ed)
	{
		var reply = JsonMapper.ToObject<NetworkReceiveData_ExpeditionCommand>("{'errorCode':0,'client':0,'ed':" + ed + "}");
		Assert.False(NetConf.Instance.VERSION < reply.client);
		GameWorkData.Instance.expedition = new ExpeditionData();
		GameWorkData.Instance.expedition.RecieveData(reply.ed);
		return GameWorkData.Instance.expedition;
	}

	// Home's expedition button fetches the expeditions (P98, with the selected formation) and, with nothing
	// running, opens the destination list: a row a destination, the empty ones of the 13 slots left out. A tapped
	// destination opens its difficulties; a tapped difficulty is kept and opens the formation window, whose start
	// sends the start (P98 "es") with that difficulty and the expedition formation.
	[Fact]
	public void ExpeditionButtonToTheStart()
	{
		var rows = new Dictionary<string, ConstBaseData[]> {
			{ "ExpeditionDungeon", new ConstBaseData[] { new ConstExpeditionDungeon { id = 70, name = "North" }, new ConstExpeditionDungeon { id = 71, name = "South" } } },
			{ "ExpeditionDifficulty", new ConstBaseData[] { new ConstExpeditionDifficulty { id = 700, name = "Easy", nExpeditionDungeonID = 70, nDifficulty = 1 },
				new ConstExpeditionDifficulty { id = 701, name = "Hard", nExpeditionDungeonID = 70, nDifficulty = 2 }, new ConstExpeditionDifficulty { id = 710, name = "Easy", nExpeditionDungeonID = 71, nDifficulty = 1 } } },
			{ "PlayerData", new ConstBaseData[] { Replies.Row(new ConstPlayerData { id = 1, name = "A" }) } },
			{ "JobData", new ConstBaseData[] { new ConstJobData { id = 1, name = "", explain = "" } } },
			// The formation window reads the stage Home has selected, none yet: stage 0.
			{ "DungeonDetail", new ConstBaseData[] { new ConstDungeonDetail { id = 0, name = "" } } } };
		using (ReplyServer server = Replies.Start("{" + Replies.Self("'pl':10,'cl':10") + ",'pl':[{'uid':1,'id':1,'lv':1,'job_id':1,'job_rank':1}],'fm':[{'f_index':30,'fm':[{'pid':1,'pos':4}]}]}", rows))
		{
			string slots = "{'sort_id':2,'category':1,'dungeon_id':71,'start_time':" + Replies.Time(0) + "},{'sort_id':1,'category':1,'dungeon_id':70,'start_time':" + Replies.Time(0) + "}";
			for (int i = 2; i < ExpeditionData.MAX_EXPEDITION; i++)
				slots += ",{'start_time':" + Replies.Time(0) + "}";
			server.Reply(E_PROTOCOL.E_PROTOCOL_EXPEDITION_COMMAND, "{'errorCode':0,'client':0,'ed':{'es':[" + slots + "],'em':[{'category':1,'bonus_instructions':[]}],'selectedFormation':30,'formationNum':1}}");
			ClientUserData.CreateInstance();
			ClientUserData.Instance.Init();
			GameWorkData.Instance.expedition = null;
			MainScene();
			HomeMain home = TestUI.Screen<HomeMain>(w => {
				w.overlayUIRoot = Asleep<HomeOverlayUIRoot>();
				w.overlayUIRoot.objParent = new GameObject("Overlay");
				w.overlayUIRoot.objUITitlePrefab = EngineHost.Prefab("Title");
				w.objExpeditionRestTime = new GameObject("RestTime");
				w.objExpeditionMarkParent = new GameObject("Mark");
				w.objectExpeditionSelect = EngineHost.Prefab("ExpeditionSelect", window => {
					HomeExpeditionSelect list = window.AddComponent<HomeExpeditionSelect>();
					Child(window, "ShowExpeditionNewsButton").AddComponent<KTUIButton>();
					list.listUI = ListBox(window);
					list.objectItem = EngineHost.Prefab("DestinationRow", row => {
						HomeExpeditionSelectItem item = row.AddComponent<HomeExpeditionSelectItem>();
						item.mapRenderer = Child(row, "Map").AddComponent<SpriteRenderer>();
						foreach (string name in new[] { "objTextName", "objTextBonus1", "objTextBonus2Group", "objTextDiscoverRate", "objTextBlock", "objTextRule" })
							typeof(HomeExpeditionSelectItem).GetField(name).SetValue(item, Child(row, name));
					});
				});
				w.objectExpeditionDifficultySelect = EngineHost.Prefab("DifficultySelect", window => {
					HomeExpeditionDifficultySelect list = window.AddComponent<HomeExpeditionDifficultySelect>();
					Child(window, "ShowExpeditionDetailButton");
					list.listUI = ListBox(window);
					list.objectItem = EngineHost.Prefab("DifficultyRow", row => Parts(row.AddComponent<HomeExpeditionDifficultySelectItem>()));
				});
				// The formation window: a ring of one deck (the panel it shows when drawn is art, left asleep), its info.
				w.objectBattleGroupSelect = EngineHost.Prefab("BattleGroupSelect", window => {
					BattleGroupSelect select = window.AddComponent<BattleGroupSelect>();
					select.aObjGroupWindow = new[] { Child(window, "GroupWindow0") };
					Child(select.aObjGroupWindow[0], "GroupWindow");
					select.aObjGroupWindow[0].AddComponent<GroupWindowParent>().prefabGroupWindow = EngineHost.Prefab("Deck", deck => { deck.SetActive(false); deck.AddComponent<GroupWindow>(); });
					foreach (string name in new[] { "AreaInfo", "AssaultInfo", "LeftArrowButton", "RightArrowButton", "GroupIndex" })
						Child(window, name);
					GameObject info = Child(window, "ExpeditionInfo");
					Child(info, "BonusPlayers");
					Child(info, "SpecialDungeon_Param");
					Parts(select);
				});
			});
			GameController.Instance.StartCoroutine(home.OnExpeditionButton());
			GameObject overlay = home.overlayUIRoot.objParent;
			TestGame.RunUntil(() => overlay.GetComponentInChildren<HomeExpeditionSelectItem>() != null);

			Assert.Equal("el", (string)server.Requests(E_PROTOCOL.E_PROTOCOL_EXPEDITION_COMMAND)[0]["cmd"]);
			Assert.Equal(0, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_EXPEDITION_COMMAND)[0]["sf"]);
			HomeExpeditionSelect list = overlay.GetComponentInChildren<HomeExpeditionSelect>();
			var shown = (ExpeditionDataOne[])typeof(SelectDlgBase<HomeExpeditionSelectItem, ExpeditionDataOne>)
				.GetField("sortedItemList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(list);
			Assert.Equal(new[] { 70, 71 }, Array.ConvertAll(shown, e => e.nDungeonID));
			Assert.False(home.objExpeditionMarkParent.activeSelf);

			// North, then its second difficulty, tapped as their rows' buttons send it.
			Tap(home, Array.Find(overlay.GetComponentsInChildren<HomeExpeditionSelectItem>(), r => r.itemData.nDungeonID == 70));
			TestGame.RunUntil(() => overlay.GetComponentInChildren<HomeExpeditionDifficultySelectItem>() != null);
			HomeExpeditionDifficultySelectItem[] difficulties = overlay.GetComponentsInChildren<HomeExpeditionDifficultySelectItem>();
			int[] ids = Array.ConvertAll(difficulties, r => r.itemData.id);
			Array.Sort(ids);
			Assert.Equal(new[] { 700, 701 }, ids);
			Tap(home, Array.Find(difficulties, r => r.itemData.id == 701));
			BattleGroupSelect formation = null;
			TestGame.RunUntil(() => (formation = overlay.GetComponentInChildren<BattleGroupSelect>()) != null);
			Assert.Equal(701, GameWorkData.Instance.nHome_SelectExpeditionDifficultyID);
			Assert.Equal(70, GameWorkData.Instance.nHome_SelectExpeditionDungeonID);

			// The engine shows the deck as it draws it; the start sends the chosen difficulty with formation 30.
			TestGame.RunUntil(() => !home.overlayUIRoot.isAnime());
			formation.aObjGroupWindow[0].SendMessage("OnBecameVisibleRenderCheckItem");
			GameController.Instance.StartCoroutine(formation.OnPushButton("StartButton"));
			TestGame.RunUntil(() => server.Requests(E_PROTOCOL.E_PROTOCOL_EXPEDITION_COMMAND).Count == 2);
			JsonData start = server.Requests(E_PROTOCOL.E_PROTOCOL_EXPEDITION_COMMAND)[1];
			Assert.Equal("es", (string)start["cmd"]);
			Assert.Equal(701, (int)start["id"]);
			Assert.Equal(30, (int)start["sf"]);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// Taps a list row as its button does (OnPushButton with the row's name to the list), once the window has slid in.
	static void Tap(HomeMain home, Component row)
	{
		TestGame.RunUntil(() => !home.overlayUIRoot.isAnime());
		row.GetComponent<KTUIListButton>().messageReciever.SendMessage("OnPushButton", row.name);
	}

	// The running expedition is the slot with a difficulty, not the first slot: its grade as the reply numbers
	// it (5 is A) and its start time on the server's clock.
	[Fact]
	public void RunningExpeditionFromTheReply()
	{
		TestGame.Reset();
		TestGame.StartController();
		ExpeditionData expedition = Receive("{'es':[{'dungeon_id':70,'start_time':" + Replies.Time(0) + "}," +
			"{'dungeon_id':71,'difficulty_id':3,'start_time':" + Replies.Time(-600) + ",'evaluation':5}]}");
		Assert.True(expedition.onExpedition());
		Assert.Equal(BattleRank.A, expedition.GetEvaluation());
		Assert.InRange((DateTime.Now - expedition.GetStartTime()).TotalSeconds, 599, 660);
	}

	// Rules the select, wait and special dungeon screens rest on.
	[Fact]
	public void ExpeditionRules()
	{
		TestGame.Reset();
		TestGame.StartController();
		// Nothing running: the select screen; a found special dungeon comes first.
		ExpeditionData idle = Receive("{'es':[{'dungeon_id':70,'start_time':" + Replies.Time(0) + "}," +
			"{'dungeon_id':71,'special_dungeon_id':500,'on_battle':1,'discovery_time':'2024/01/02 03:04:05','start_time':" + Replies.Time(0) + "}]," +
			"'bc':[{'dungeon_id':0,'player_id':9},{'dungeon_id':71,'player_id':8}],'selectedFormation':47}");
		Assert.False(idle.onExpedition());
		Assert.True(idle.onBattle());
		Assert.Equal(500, idle.GetSpecialDungeonID());
		Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), idle.GetDiscoveryTime());
		Assert.Equal(BattleRank.C, idle.GetEvaluation());
		Assert.Equal(DateTime.MinValue, idle.GetStartTime());

		// Expedition formations are 30-39, from the last digit of the selected one.
		Assert.Equal(37, idle.nSelectedFormation);
		Assert.Equal(30, new ExpeditionData().nSelectedFormation);

		// A bonus character with dungeon 0 counts for every dungeon.
		Assert.Equal(new[] { 9 }, idle.GetBonusCharacterForDungeon(70).ConvertAll(c => c.nPlayerID));
		Assert.Equal(new[] { 9, 8 }, idle.GetBonusCharacterForDungeon(71).ConvertAll(c => c.nPlayerID));

		// A reply without bonus characters keeps the ones held.
		idle.RecieveData(JsonMapper.ToObject<ExpeditionData.NetworkData>("{'es':[],'selectedFormation':1}"));
		Assert.Equal(2, idle.GetBonusCharacterForDungeon(71).Count);
		Assert.Equal(31, idle.nSelectedFormation);
	}
}
