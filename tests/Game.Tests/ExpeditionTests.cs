using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;
using static TestParts;

// J25: expeditions: Home's expedition button and the destination list (P98), then the rules the select, wait
// and special dungeon screens take from the reply as HomeMain stores it (a new ExpeditionData, RecieveData).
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
	// running, opens the destination list: a row a destination, the empty ones of the 13 slots left out.
	[Fact]
	public void ExpeditionButtonOpensTheDestinations()
	{
		var rows = new Dictionary<string, ConstBaseData[]> { { "ExpeditionDungeon", new ConstBaseData[] {
			new ConstExpeditionDungeon { id = 70, name = "North" }, new ConstExpeditionDungeon { id = 71, name = "South" } } } };
		using (ReplyServer server = Replies.Start("{}", rows))
		{
			string slots = "{'sort_id':2,'category':1,'dungeon_id':71,'start_time':" + Replies.Time(0) + "},{'sort_id':1,'category':1,'dungeon_id':70,'start_time':" + Replies.Time(0) + "}";
			for (int i = 2; i < ExpeditionData.MAX_EXPEDITION; i++)
				slots += ",{'start_time':" + Replies.Time(0) + "}";
			server.Reply(E_PROTOCOL.E_PROTOCOL_EXPEDITION_COMMAND, "{'errorCode':0,'client':0,'ed':{'es':[" + slots + "],'selectedFormation':30,'formationNum':1}}");
			ClientUserData.CreateInstance();
			ClientUserData.Instance.Init();
			GameWorkData.Instance.expedition = null;
			HomeMain home = Asleep<HomeMain>();
			home.overlayUIRoot = Asleep<HomeOverlayUIRoot>();
			home.overlayUIRoot.objParent = new GameObject("Overlay");
			home.overlayUIRoot.objUITitlePrefab = EngineHost.Prefab("Title", title => { });
			home.objExpeditionRestTime = new GameObject("RestTime");
			home.objExpeditionMarkParent = new GameObject("Mark");
			home.objectExpeditionSelect = EngineHost.Prefab("ExpeditionSelect", window => {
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
		}
	}

	// The running expedition is the slot with a difficulty: its formation, stone cost, grade and start time.
	[Fact]
	public void RunningExpeditionFromTheReply()
	{
		TestGame.Reset();
		TestGame.StartController();
		ExpeditionData expedition = Receive("{'es':[" +
			"{'sort_id':1,'category':2,'dungeon_id':70,'start_time':" + Replies.Time(0) + "}," +
			"{'sort_id':2,'category':3,'dungeon_id':71,'difficulty_id':3,'start_time':" + Replies.Time(-600) + ",'formation':31,'stone_cost':12,'evaluation':5,'block':'North'}]," +
			"'em':[{'category':3,'special_dungeon_rate':25}],'selectedFormation':31,'formationNum':2}");
		Assert.True(expedition.onExpedition());
		Assert.False(expedition.onBattle());
		Assert.Equal(0, expedition.GetSpecialDungeonID());
		Assert.Equal(3, expedition.GetDifficultyID());
		Assert.Equal(31, expedition.GetFormation());
		Assert.Equal(12, expedition.GetStoneCost());
		Assert.Equal(BattleRank.A, expedition.GetEvaluation());
		Assert.Equal("North", expedition.GetBlockLabel());
		Assert.Equal(70, expedition.GetData(70).nDungeonID);
		Assert.Equal(25, expedition.GetModifierByCategory(3).nSpecialDungeonRate);
		Assert.Null(expedition.GetModifierByCategory(2));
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
