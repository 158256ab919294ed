using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using static TestParts;

// J21-J24: map events, co-op raid, rank match and assault: each job from its entry (Home's buttons and windows)
// against a test server, then the rules its screens rest on, with replies read by the game's own reply classes.
public class EventTests
{
	static T Reply<T>(string json) where T : NetworkRecieveData
	{
		T reply = JsonMapper.ToObject<T>(json);
		Assert.Equal(0, reply.errorCode);
		return reply;
	}

	// J21: Home's event button fetches the events (P35) and opens the event list in the overlay, a row a dungeon,
	// the higher sort number first; the event rankings of the reply are kept for the dungeons' ranking buttons.
	[Fact]
	public void EventButtonOpensTheEventList()
	{
		using (ReplyServer server = Replies.Start())
		{
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_EVENT_DUNGEON, "{'errorCode':0,'dd':{'ds':[" +
				"{'nm':'Long','rt':3600,'st':2,'ev':11,'tp':1,'dg':[5,6]},{'nm':'Short','rt':15,'st':1,'ev':12,'tp':2}," +
				"{'nm':'New client','rt':3600,'st':3,'ev':13,'cv':99999999}]},'der':{},'rkil':[{'rid':8,'rk':2,'ed':[5,6]}]}");
			ClientUserData.CreateInstance();
			ClientUserData.Instance.Init();
			GameWorkData.Instance.rankMatchEvent = new RankMatchData();
			GameWorkData.Instance.dataCoopEvent = new CoopEventData();
			GameWorkData.Instance.dataAssaultEvent = new AssaultEventData();
			GameWorkData.Instance.dataLotteryGacha = new LotteryGachaParentData();
			HomeMain home = Asleep<HomeMain>();
			home.overlayUIRoot = Asleep<HomeOverlayUIRoot>();
			home.overlayUIRoot.objParent = new GameObject("Overlay");
			home.overlayUIRoot.objUITitlePrefab = EngineHost.Prefab("Title", title => { });
			home.objectEventDungeonSelect = EngineHost.Prefab("EventDungeonSelect", window => {
				HomeEventDungeonSelect list = window.AddComponent<HomeEventDungeonSelect>();
				list.listUI = ListBox(window);
				list.objectItem = EngineHost.Prefab("EventRow", row => {
					HomeEventDungeonSelectItem item = row.AddComponent<HomeEventDungeonSelectItem>();
					foreach (var field in typeof(HomeEventDungeonSelectItem).GetFields())
						if (field.FieldType == typeof(GameObject) && field.DeclaringType == typeof(HomeEventDungeonSelectItem))
							field.SetValue(item, Child(row, field.Name));
					item.boundObject = row.AddComponent<KTUIBoundObject>();
					item.eventBannerIcon = Child(row, "Banner").AddComponent<EventBannerIcon>();
					item.eventBannerIcon.enabled = false;
				});
			});
			GameController.Instance.StartCoroutine(home.OnEventDungeonButton());
			GameObject overlay = home.overlayUIRoot.objParent;
			TestGame.RunUntil(() => overlay.GetComponentInChildren<HomeEventDungeonSelectItem>() != null);
			HomeEventDungeonSelect list = overlay.GetComponentInChildren<HomeEventDungeonSelect>();
			var shown = (EventDungeonDataOne[])typeof(SelectDlgBase<HomeEventDungeonSelectItem, EventDungeonDataOne>)
				.GetField("sortedItemList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(list);
			Assert.Equal(new[] { "New client", "Long", "Short" }, Array.ConvertAll(shown, e => e.name));
			Assert.Equal(3, list.GetComponentsInChildren<HomeEventDungeonSelectItem>().Length);
			Assert.Equal(8, Hook(home, "GetDungeonGroupRankingID", 6));
		}
	}

	// J21: the event list's rules: a dungeon is open while more than 10 s remain, for a client as new as it
	// asks, and within its rank limit.
	[Fact]
	public void EventListClosesTenSecondsBeforeTheEnd()
	{
		TestGame.Reset();
		TestGame.StartController();
		var reply = Reply<NetworkReceiveData_GetEventDungeon>("{'errorCode':0,'dd':{'ds':[" +
			"{'nm':'Long','rt':3600,'st':2,'ev':11,'tp':1,'dg':[5,6]},{'nm':'Short','rt':15,'st':1,'ev':12,'tp':2}," +
			"{'nm':'New client','rt':3600,'ev':13,'cv':99999999}]}}");
		GameWorkData.Instance.eventDungeon = new EventDungeonData();
		GameWorkData.Instance.eventDungeon.RecieveData(reply.dd);

		EventDungeonDataOne longOne = GameWorkData.Instance.eventDungeon.GetData(11);
		EventDungeonDataOne shortOne = GameWorkData.Instance.eventDungeon.GetData(12);
		Assert.Equal(EventDungeonDataOne.DungeonType.Normal, longOne.dungeonType);
		Assert.Equal(new[] { 5, 6, 0, 0, 0, 0, 0, 0 }, longOne.dungeonList);
		Assert.True(longOne.isEnable && shortOne.isEnable && longOne.isVersionOK);
		Assert.False(GameWorkData.Instance.eventDungeon.GetData(13).isVersionOK);
		Assert.Null(GameWorkData.Instance.eventDungeon.GetData(14));

		// The list's own check: ended, then client version, then the rank limit (kind 1: at most, 2: at least).
		HomeEventDungeonSelect list = Asleep<HomeEventDungeonSelect>();
		Func<EventDungeonDataOne, string> shown = item => {
			object[] args = { item, null };
			return (bool)Hook(list, "isEnabled", args) ? "open" : (string)args[1];
		};
		GameData.Instance.selfData.nLevel = 20;
		Assert.Equal("open", shown(longOne));
		Assert.Equal("アプリの更新が必要です", shown(GameWorkData.Instance.eventDungeon.GetData(13)));
		longOne.nLimitKind = 1;
		longOne.nLimitValue = 10;
		Assert.Equal("ランク10以下出撃可", shown(longOne));
		longOne.nLimitKind = 2;
		Assert.Equal("open", shown(longOne));

		EngineHost.RunUntil(() => false, 6f);
		Assert.Equal("終了", shown(shortOne));
		Assert.True(longOne.isEnable);
	}

	// J21 raid (P71 reset reply): locks hold formation index + 1; the cleared stages are the leading locks.
	[Fact]
	public void RaidLocksCountTheClearedStages()
	{
		TestGame.Reset();
		var reply = Reply<NetworkRecieveData_EventWorkCommand>("{'errorCode':0,'gd':{'evw':{'mtds':3,'mtl':[2,5,0,1,0,0,0]}}}");
		GameData.Instance.RecieveData(reply.gd);
		EventWorkData raid = GameData.Instance.eventWorkData;
		Assert.Equal(3, raid.nMulti_DungeonSub);
		Assert.Equal(2, raid.GetClearedStageNum());
		Assert.True(raid.IsLockedFormation(1) && raid.IsLockedFormation(4) && raid.IsLockedFormation(0));
		Assert.False(raid.IsLockedFormation(2));

		GameData.Instance.RecieveData(Reply<NetworkRecieveData_EventWorkCommand>("{'errorCode':0,'gd':{'evw':{'mtds':3}}}").gd);
		Assert.Equal(0, raid.GetClearedStageNum());
		Assert.False(raid.IsLockedFormation(1));
	}

	// J21 force event (P92 entry, P93 retreat replies): free entries come back once a week (from Monday),
	// capped at the maximum.
	[Fact]
	public void ForceEventEntriesRefillOnceAWeek()
	{
		TestGame.Reset();
		GameData.Instance.InitSaveData();
		ForceEventData force = GameData.Instance.forceEventData;
		GameData.Instance.RecieveData(Reply<NetworkReceiveData_ForceEventEntry>("{'errorCode':0,'gd':{'fed':{'re':2,'wfe':2,'mfe':3,'pt':40,'cd':6}}}").gd);
		Assert.Equal(2, force.GetEntries());

		GameData.Instance.RecieveData(Reply<NetworkReceiveData_ForceEventRetreatAll>("{'errorCode':0,'gd':{'fed':{'re':2,'wfe':2,'mfe':3,'egd':" + Replies.Time(-8 * 86400) + "}}}").gd);
		Assert.Equal(3, force.GetEntries());

		GameData.Instance.RecieveData(Reply<NetworkReceiveData_ForceEventEntry>("{'errorCode':0,'gd':{'fed':{'re':0,'wfe':2,'mfe':3,'egd':" + Replies.Time(0) + "}}}").gd);
		Assert.Equal(0, force.GetEntries());
	}

	// J21 emergency report (GETDATA er): the reward level is the last level whose clear count all
	// players reached; a follow-up reward (discover flag) counts only for the player who found the report.
	[Fact]
	public void EmergencyReportRewardsFollowTheClearCountLevel()
	{
		TestGame.Reset();
		TestGame.LoadTables(new Dictionary<string, ConstBaseData[]> {
			{ "EmergencyReportLevel", new ConstBaseData[] {
				new ConstEmergencyReportLevel { id = 0 }, new ConstEmergencyReportLevel { id = 1, nNeedClearCount = 10 },
				new ConstEmergencyReportLevel { id = 2, nNeedClearCount = 30 }, new ConstEmergencyReportLevel { id = 3 } } },
			{ "EmergencyReportReward", new ConstBaseData[] {
				new ConstEmergencyReportReward { id = 1, nLevel = 1, nDiscoverFlag = 1, nPlayerNum = 1 },
				new ConstEmergencyReportReward { id = 2, nLevel = 2, nConsumables = 7, nConsumablesNum = 3 } } },
		});
		EmergencyReportEnd end = new GameObject("EmergencyReportEnd").AddComponent<EmergencyReportEnd>();
		Func<string, string> rewards = er => {
			GameData.Instance.RecieveData(Reply<NetworkRecieveData_GetData>("{'errorCode':0,'gd':{'er':" + er + "}}").gd);
			bool player = false, item = false;
			end.IsRewardPlayerAndItem(ref player, ref item);
			return (player ? "player" : "-") + "," + (item ? "item" : "-");
		};
		Assert.Equal("-,-", rewards("{'id':7,'tc':12,'df':0,'sd':'2024/05/01 12:00:00'}"));
		Assert.Equal("player,-", rewards("{'id':7,'tc':12,'df':1,'sd':'2024/05/01 12:00:00'}"));
		Assert.Equal("-,item", rewards("{'id':7,'tc':45,'df':0,'sd':'2024/05/01 12:00:00'}"));
	}

	// J21 point rewards (P66): a ranged repeat reward is complete only at its end point; a row that repeats
	// the thresholds of the row before it drops its plate.
	[Fact]
	public void PointRewardRowsCompleteAtTheirThreshold()
	{
		TestGame.Reset();
		var reply = Reply<NetworkReceiveData_GetPointRewardData>("{'errorCode':0,'nNowTotalPoint':4000,'gd':{'prd':[" +
			"{'ID':1,'RewardKind':1,'NeedPoint':1000,'EndPoint':5000,'BetweenPoint':500,'Num':3,'RankingID':4}," +
			"{'ID':2,'RewardKind':1,'NeedPoint':1000,'EndPoint':5000,'BetweenPoint':500,'Num':100,'RankingID':4}," +
			"{'ID':3,'RewardKind':2,'NeedPoint':3000,'Num':5,'RankingID':4}]}}");
		GameData.Instance.RecieveData(reply.gd);
		Assert.Equal(new[] { 0, 1, 2 }, Array.ConvertAll(GameData.Instance.pointRewardData, x => x == null ? -1 : x.nSortID)[0..3]);
		Assert.Equal(PointRewardData.E_REWARD_KIND.GROUP, GameData.Instance.pointRewardData[2].nRewardKind);

		Func<int, string> row = i => {
			var obj = new GameObject("Item");
			obj.AddComponent<KTUIBoundObject>();
			new GameObject("PlayerIcon").transform.parent = obj.transform;
			var item = obj.AddComponent<PointRewardSelectItem>();
			item.objPlateParent = new GameObject("Plate");
			item.objPoint = new GameObject("Point");
			item.objComplete = new GameObject("Complete");
			item.objComplete.SetActive(false);
			item.playerFace = new GameObject("Face");
			item.itemData = new PointRewardListData(GameData.Instance.pointRewardData[i], reply.nNowTotalPoint);
			return (item.objPoint.activeSelf ? "plate" : "-") + "," + (item.objComplete.activeSelf ? "done" : "open");
		};
		Assert.Equal("plate,open", row(0));
		Assert.Equal("-,open", row(1));
		Assert.Equal("plate,done", row(2));
	}

	// J21 rankings: the personal one (P65) ranks from the top, ties sharing a place (past 20 is out of the
	// ranking); the group one (P103) finds the player's group and its daily bonus.
	[Fact]
	public void RankingsFromTheServer()
	{
		using (ReplyServer server = Replies.Start())
		{
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_RANKING, "{'errorCode':0,'rd':{'sr':2,'sc':80,'sa':true,'tr':1,'rl':[" +
				"{'nm':'A','sc':90},{'nm':'Me','sc':80,'sf':true},{'nm':'B','sc':80},{'nm':'C','sc':70}]}}");
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_GROUP_RANKING, "{'errorCode':0," +
				"'rd':{'rid':8,'psc':120,'pgid':3,'rl':[{'id':2,'nm':'East','sc':900},{'id':3,'nm':'West','sc':700}]}," +
				"'drd':{'rid':8,'pgid':3,'rl':[{'id':3,'nm':'West','rb':2}]}}");
			RankingData ranking = new RankingData();
			TestGame.Run(ranking.GetRanking(true, 0, false, false, 8));
			Assert.Equal(8, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_GET_RANKING)[0]["rid"]);
			Assert.Equal(new[] { "A:1", "Me:2", "B:2", "C:4" }, Array.ConvertAll(ranking.ranking, r => r == null ? null : r.name + ":" + r.rank).Where(r => r != null));
			Assert.Equal("圏外", RankingData.GetRankString(21, RankingData.MAX_RANKING_LIST, false));

			TestGame.Run(GameWorkData.Instance.UpdateGroupRankingData(8));
			GroupRankingManager groups = GameWorkData.Instance.groupRankingManager[8];
			Assert.True(groups.isValid());
			Assert.Equal("West", groups.GetGroupOwn().name);
			Assert.Equal(900, groups.GetGroup(2).score);
			Assert.Null(groups.GetGroup(0));
			Assert.Equal(2, GameWorkData.Instance.dailyGroupRankingManager[8].GetGroupOwn().ranking_bonus);
		}
	}

	// J22: claiming the group's reward (P90) on the group select window once the battle is over: the message
	// tells success and the reward (base plus group reward), and the window keeps only the reward button.
	[Fact]
	public void CoopRaidRewardIsClaimedFromTheGroupWindow()
	{
		using (ReplyServer server = Replies.Start())
		{
			string ended = "'sd':" + Replies.Time(-7200) + ",'ed':" + Replies.Time(-60) + ",'edr':" + Replies.Time(86400);
			GameWorkData.Instance.dataCoopEvent.RecieveData(Reply<NetworkReceiveData_CoopEventGetData>("{'errorCode':0,'ced':{'en':'Raid','gi':3,'rr':true," + ended + "}}").ced);
			CoopGroupSelectMain window = TestUI.Screen<CoopGroupSelectMain>(w => {
				w.objRewardButton = Child(w.gameObject, "Button_RewardGet");
				w.objRewardButton.AddComponent<KTUIButton>();
				w.objCreateButton = Child(w.gameObject, "Button_CreateGroup");
				w.objCreateButton.AddComponent<KTUIButton>();
				w.PrefabEffectCongrats = EngineHost.Prefab("Congrats", effect => { });
			});
			server.Reply(E_PROTOCOL.E_PROTOCOL_COOPEVENT_GET_REWARD, "{'errorCode':0,'btl':true,'sc':true,'pb':100,'crp':20,'ced':{'en':'Raid','gi':3,'cpt':120," + ended + "}}");
			GameController.Instance.StartCoroutine(window.OnPushButton("Button_RewardGet"));

			Assert.Equal("任務成功\n\n任務成功報酬\n永楽銭120\nを獲得しました！", TestUI.Press());
			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_COOPEVENT_GET_REWARD));
			Assert.Equal(120, GameWorkData.Instance.dataCoopEvent.nCoopPointTotal);
			Assert.False(GameWorkData.Instance.dataCoopEvent.bNeedRewardReceive);
			Assert.True(window.objRewardButton.activeSelf);
			Assert.False(window.objCreateButton.activeSelf);
		}
	}

	// J22: the raid's data (P91, as fetched on a resume): its periods (groups can be formed until 30 minutes
	// before the battle ends), the groups in battle the window lists, and the boss effect of the own group.
	[Fact]
	public void CoopRaidDataAndPeriods()
	{
		using (ReplyServer server = Replies.Start())
		{
			server.Reply(E_PROTOCOL.E_PROTOCOL_COOPEVENT_GET_DATA, "{'errorCode':0,'ced':{'en':'Raid','gi':1,'cp':5,'cpt':9," +
				"'sd':" + Replies.Time(-3600) + ",'ed':" + Replies.Time(1200) + ",'edr':" + Replies.Time(86400) + ",'de':900,'nd':55," +
				"'grp':[{'id':1,'btl':true,'mn':3},{'id':2,'btl':false}],'sdi':[101,102],'sdl':[2,5]}}");
			CoopEventData coop = GameWorkData.Instance.dataCoopEvent = new CoopEventData();
			TestGame.Run(coop.RequestCoopEventData(null));
			Assert.True(coop.isValid() && coop.isValidBattle());
			Assert.False(coop.isCreateGroup());
			Assert.Equal(5, coop.GetDungeonAddLevelByID(102));
			Assert.Equal(0, coop.GetDungeonAddLevelByID(0));
			CoopGroupSelectMain groups = Asleep<CoopGroupSelectMain>();
			Assert.True((bool)Hook(groups, "isAdd", coop.cGroupData[0]));
			Assert.False((bool)Hook(groups, "isAdd", coop.cGroupData[1]));

			EventDungeonDataOne entry = coop.CreateEventDungeonDataOne();
			Assert.Equal(EventDungeonDataOne.DungeonType.CoopEvent, entry.dungeonType);
			Assert.Equal(900, entry.nEventID);
			Assert.InRange(entry.remainTime, 1190f, 1200f);

			// On the raid's map, with no ranking for it, the reward button asks for the raid's point rewards (P66, rid
			// 0) and opens the reward window with the reply's total.
			HomeDungeonSubMapRoot map = TestUI.Screen<HomeDungeonSubMapRoot>(w =>
				w.prefabPointReward = EngineHost.Prefab("PointReward", p => Parts(p.AddComponent<PointRewardRoot>())));
			map.eventDungeon = entry;
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_POINT_REWARD, "{'errorCode':0,'nNowTotalPoint':4000,'gd':{}}");
			GameController.Instance.StartCoroutine(map.OnPushButton("PointRewardCoopEvent"));
			PointRewardRoot window = null;
			TestGame.RunUntil(() => (window = UnityEngine.Object.FindObjectOfType<PointRewardRoot>()) != null);
			Assert.Equal(0, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_GET_POINT_REWARD)[0]["rid"]);
			Assert.Equal(4000, window.nNowScore);
			Assert.True(window.isEventCoopRewardMode());
		}

		// Once the player's own group is the only one sent, its boss showing up plays the boss effect.
		CoopEventData raid = GameWorkData.Instance.dataCoopEvent;
		Assert.False(raid.cGroupData[0].bBossEffect);
		raid.RecieveData(Reply<NetworkReceiveData_CoopEventGetData>("{'errorCode':0,'ced':{'gi':1,'bde':77," +
			"'sd':" + Replies.Time(-3600) + ",'ed':" + Replies.Time(7200) + ",'edr':" + Replies.Time(86400) + ",'grp':[{'id':1,'btl':true}]}}").ced);
		Assert.True(raid.isCreateGroup());
		Assert.True(raid.cGroupData[0].bBossEffect);

		raid.RecieveData(Reply<NetworkReceiveData_CoopEventGetData>("{'errorCode':0,'ced':{'sd':" + Replies.Time(-7200) + ",'ed':" + Replies.Time(-3600) + ",'edr':" + Replies.Time(-60) + "}}").ced);
		Assert.False(raid.isValid());
		Assert.Null(raid.CreateEventDungeonDataOne());
	}

	// J23: the rank match window fetches the event (P35) when its data is not valid, and enters the next session
	// (P78) after the player confirms the entry dialog.
	[Fact]
	public void RankMatchWindowEntersTheNextSession()
	{
		using (ReplyServer server = Replies.Start())
		{
			string rmd = "'en':'Rank','re':3,'et':30,'mt':5,'bt':45,'sd':" + Replies.Time(-86400) + ",'ed':" + Replies.Time(86400) + ",'ssd':[{'id':100,'st':" + Replies.Time(-7200) + "},{'id':101,'st':" + Replies.Time(1200);
			GameWorkData.Instance.rankMatchEvent = new RankMatchData();
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_EVENT_DUNGEON, "{'errorCode':0,'dd':{'ds':[]},'rmd':{" + rmd + "}]}}");
			RankMatchEventDetail window = TestUI.Screen<RankMatchEventDetail>(w => {
				w.eventBannerParent = Child(w.gameObject, "Banner");
				w.btnEntry = Child(w.gameObject, "Entry").AddComponent<KTUIButton>();
				w.prefabEntryYesNo = TestUI.Dialog<RankMatchEntryYesNo>("EntryYesNo", d => d.btnNotifications = Child(d.gameObject, "Notify").AddComponent<KTUISwitchButton>());
			});
			TestGame.RunUntil(() => GameWorkData.Instance.rankMatchEvent.isValid());
			Assert.Equal("EntryPeriod", Hook(window, "get_CurrentStatus").ToString());

			server.Reply(E_PROTOCOL.E_PROTOCOL_RANKMATCH_ENTRY, "{'errorCode':0,'rmd':{" + rmd.Replace("'re':3", "'re':2") + ",'en':true}]}}");
			GameController.Instance.StartCoroutine((System.Collections.IEnumerator)Hook(window, "OnPushButton", "Entry"));
			Assert.StartsWith("第2戦に参加します。", TestUI.Press());
			TestGame.RunUntil(() => GameWorkData.Instance.rankMatchEvent.nUserEntries == 2);

			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_RANKMATCH_ENTRY)[0];
			Assert.Equal(101, (int)sent["nSessionID"]);
			Assert.False((bool)sent["bIsCancel"]);
			Assert.Equal("Entered", Hook(window, "get_CurrentStatus").ToString());
		}
	}

	// J23: sessions from the event reply; a session is in battle for nBattleTime minutes from its start,
	// entry opens nEntryTime and matching nMatchingTime minutes before it.
	[Fact]
	public void RankMatchSessionsFromTheReply()
	{
		TestGame.Reset();
		var reply = Reply<NetworkReceiveData_GetEventDungeon>("{'errorCode':0,'rmd':{'en':'Rank','rnk':3,'et':30,'mt':5,'bt':45," +
			"'sd':" + Replies.Time(-86400) + ",'ed':" + Replies.Time(86400) + ",'bid':1,'ebid':2,'ssd':[" +
			"{'id':100,'st':" + Replies.Time(-7200) + ",'en':true,'rp':true},{'id':101,'st':" + Replies.Time(-600) + ",'en':true}," +
			"{'id':102,'st':" + Replies.Time(600) + "},{'id':103,'st':" + Replies.Time(240) + "},{'id':104,'st':" + Replies.Time(3600) + "}]}}");
		RankMatchData rank = GameWorkData.Instance.rankMatchEvent;
		rank.RecieveData(reply.rmd);
		Assert.True(rank.isValid());
		Assert.Equal(101, rank.rCurrentSession.nSessionID);
		Assert.Equal(103, rank.rNextSession.nSessionID);
		Assert.Equal(100, rank.rPendingSession.nSessionID);
		Assert.Equal(104, rank.rFinalSession.nSessionID);
		Assert.Equal(1, rank.nBannerID);
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Array.ConvertAll(rank.arSessionData, s => s.nDisplayID));
		Assert.Equal(new[] { RankMatchSessionData.SessionStatus.Finish, RankMatchSessionData.SessionStatus.Battle,
			RankMatchSessionData.SessionStatus.Entry, RankMatchSessionData.SessionStatus.Matching, RankMatchSessionData.SessionStatus.Pending },
			Array.ConvertAll(rank.arSessionData, s => s.Status));
		Assert.Equal(EventDungeonDataOne.DungeonType.RankMatchEvent, rank.CreateEventDungeonDataOne().dungeonType);
		// The Pending tab lists the running sessions not yet entered.
		RankMatchSessionSelect sessions = Asleep<RankMatchSessionSelect>();
		sessions.tabState = RankMatchSessionSelectRoot.ETabState.Pending;
		Hook(sessions, "AddAllItem");
		var listed = (List<RankMatchSessionData>)typeof(RankMatchSessionSelect).GetField("currList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(sessions);
		Assert.Equal(new[] { 102, 103, 104 }, listed.ConvertAll(s => s.nSessionID));
		RankMatchEventDetail detail = Asleep<RankMatchEventDetail>();
		Assert.Equal("Battle", Hook(detail, "get_CurrentStatus").ToString());

		// The next session more than a day ahead: the countdown to its entry shows all the hours left.
		rank.RecieveData(Reply<NetworkReceiveData_GetEventDungeon>("{'errorCode':0,'rmd':{'et':30,'bt':45,'sd':" + Replies.Time(-86400) + ",'ed':" + Replies.Time(3 * 86400) +
			",'ssd':[{'id':105,'st':" + Replies.Time(26 * 3600) + "}]}}").rmd);
		detail.objSessionRemainingTime = Label(detail.gameObject, "RemainingTime");
		Parts(detail);
		Hook(detail, "UpdateSessionInfo");
		Assert.Equal("Pending", Hook(detail, "get_CurrentStatus").ToString());
		Assert.StartsWith("25:", Shown(detail.objSessionRemainingTime));

		// Past the last session the end banner is shown.
		rank.RecieveData(Reply<NetworkReceiveData_GetEventDungeon>("{'errorCode':0,'rmd':{'bt':45,'sd':" + Replies.Time(-86400) + ",'ed':" + Replies.Time(600) +
			",'bid':1,'ebid':2,'ssd':[{'id':100,'st':" + Replies.Time(-7200) + "}]}}").rmd);
		Assert.Null(rank.rCurrentSession);
		Assert.Null(rank.rPendingSession);
		Assert.Equal(2, rank.nBannerID);
		Assert.Equal("Finish", Hook(detail, "get_CurrentStatus").ToString());
	}

	// J24: picking the assault event in the event list asks for the player's run (P105, a check) and opens the
	// target list: the dungeon under way shows how much of its count is left, the other can't be picked meanwhile.
	[Fact]
	public void AssaultEventOpensTheTargetList()
	{
		var rows = new Dictionary<string, ConstBaseData[]> { { "AssaultDungeon", new ConstBaseData[] {
			new ConstAssaultDungeon { id = 3, name = "Tower", nRemain = 5, nSort = 2 }, new ConstAssaultDungeon { id = 4, name = "Keep", nRemain = 5, nSort = 1 } } } };
		using (ReplyServer server = Replies.Start("{}", rows))
		{
			ClientUserData.CreateInstance();
			ClientUserData.Instance.Init();
			GameWorkData.Instance.dataAssaultEvent = new AssaultEventData();
			GameWorkData.Instance.dataAssaultEvent.RecieveData(Reply<NetworkReceiveData_GetEventDungeon>("{'errorCode':0,'aed':{'ae':[" +
				"{'id':3,'start':" + Replies.Time(-60) + ",'end':" + Replies.Time(3600) + "},{'id':4,'start':" + Replies.Time(-60) + ",'end':" + Replies.Time(3600) + "}]}}").aed);
			server.Reply(E_PROTOCOL.E_PROTOCOL_ASSAULT_EVENT_USER, "{'errorCode':0,'dae':{'eid':3,'rem':2}}");
			HomeMain home = Asleep<HomeMain>();
			home.overlayUIRoot = Asleep<HomeOverlayUIRoot>();
			home.overlayUIRoot.objParent = new GameObject("Overlay");
			home.overlayUIRoot.objUITitlePrefab = EngineHost.Prefab("Title", title => { });
			home.objectAssaultEventSelect = EngineHost.Prefab("AssaultEventSelect", window => {
				HomeAssaultEventSelect list = window.AddComponent<HomeAssaultEventSelect>();
				foreach (string button in new[] { "AssaultShop", "AssaultStop", "AssaultFormation", "AssaultNews" })
					Child(window, button).AddComponent<KTUIButton>().gameObject.SetActive(false);
				list.listUI = ListBox(window);
				list.objectItem = EngineHost.Prefab("AssaultRow", row => {
					HomeAssaultEventSelectItem item = row.AddComponent<HomeAssaultEventSelectItem>();
					foreach (var field in typeof(HomeAssaultEventSelectItem).GetFields())
						if (field.FieldType == typeof(GameObject) && field.DeclaringType == typeof(HomeAssaultEventSelectItem))
						{
							field.SetValue(item, Child(row, field.Name));
							((GameObject)field.GetValue(item)).SetActive(false);
						}
					item.mapRenderer = Child(row, "Map").AddComponent<SpriteRenderer>();
					item.boundObject = row.AddComponent<KTUIBoundObject>();
				});
			});
			EventDungeonDataOne entry = GameWorkData.Instance.dataAssaultEvent.CreateEventDungeonDataOne();
			GameController.Instance.StartCoroutine(home.OnSelectEventDungeon(new SelectDlgBase<HomeEventDungeonSelectItem, EventDungeonDataOne>.Result(entry)));
			GameObject overlay = home.overlayUIRoot.objParent;
			TestGame.RunUntil(() => overlay.GetComponentsInChildren<HomeAssaultEventSelectItem>().Length == 2);

			Assert.Equal(1, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_ASSAULT_EVENT_USER)[0]["g"]);
			Assert.Equal(2, GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nRemain);
			HomeAssaultEventSelect list = overlay.GetComponentInChildren<HomeAssaultEventSelect>();
			Assert.True(list.gameObject.FindFromNameInChild("AssaultStop").activeSelf);
			HomeAssaultEventSelectItem tower = Array.Find(list.GetComponentsInChildren<HomeAssaultEventSelectItem>(), r => r.itemData.nEventID == 3);
			Assert.True(tower.objAttempt.activeSelf && tower.objRemain1.activeSelf && !tower.objRemain100.activeSelf);
			Assert.True((bool)Hook(list, "isEnabled", tower.itemData, null));
			Assert.False((bool)Hook(list, "isEnabled", GameWorkData.Instance.dataAssaultEvent.arAssaultData[1], null));
		}
	}

	// J24: the assault event from the event reply (P35/P105): one event list entry for all its dungeons, a
	// dungeon is open from its start to its end, and the run's orders, locked formations and bonus orders.
	[Fact]
	public void AssaultEventFromTheReply()
	{
		TestGame.Reset();
		var reply = Reply<NetworkReceiveData_GetEventDungeon>("{'errorCode':0,'aed':{'ae':[" +
			"{'id':3,'wid':44,'start':" + Replies.Time(-60) + ",'end':" + Replies.Time(3600) + "},{'id':4,'start':" + Replies.Time(-7200) + ",'end':" + Replies.Time(-60) + "}]}}");
		AssaultEventData assault = GameWorkData.Instance.dataAssaultEvent;
		assault.RecieveData(reply.aed);
		assault.dbAssaultData.RecieveData(Reply<NetworkReceiveData_AssaultEvent>("{'errorCode':0,'dae':{'eid':3,'rem':2,'oid1':11,'oid4':14,'df2':1}}").dae);

		EventDungeonDataOne entry = assault.CreateEventDungeonDataOne();
		Assert.Equal(EventDungeonDataOne.DungeonType.AssaultEvent, entry.dungeonType);
		Assert.True(entry.isEnable);
		Assert.Equal(44, assault.nWebID);
		Assert.True(assault.arAssaultData[0].isValid());
		Assert.False(assault.arAssaultData[1].isValid());
		Assert.Equal(40, assault.selectFormation);
		Assert.Equal(new[] { 11, 0, 0, 14, 0 }, new[] { 0, 1, 2, 3, 4 }.Select(assault.dbAssaultData.OrderID));
		Assert.True(assault.dbAssaultData.CheckDeckLocked(41) && assault.dbAssaultData.CheckDeckLocked(1));
		Assert.False(assault.dbAssaultData.CheckDeckLocked(40));

		// The target list: an ended dungeon can't be picked, nor any once the run has no count left; the stop
		// row (event 0) always can.
		HomeAssaultEventSelect list = Asleep<HomeAssaultEventSelect>();
		Func<AssaultDungeonData, bool> enabled = item => (bool)Hook(list, "isEnabled", item, null);
		Assert.False(enabled(assault.arAssaultData[1]));
		assault.dbAssaultData.nRemain = 0;
		Assert.False(enabled(assault.arAssaultData[0]));
		Assert.True(enabled(new AssaultDungeonData()));

		// Bonus orders: type 0 and unknown types are always met; "use skills N times" counts the battle's skills.
		GameWorkData.Instance.battleEvaluation.nSkillCount = 4;
		Assert.True(new ConstAssaultOrder { nCondition = 0 }.isClear() && new ConstAssaultOrder { nCondition = 99 }.isClear());
		Assert.True(new ConstAssaultOrder { nCondition = 4, nParamA = 4 }.isClear());
		Assert.False(new ConstAssaultOrder { nCondition = 4, nParamA = 5 }.isClear());
		Assert.Equal(0, new ConstAssaultOrder { nCondition = 4, nParamA = 5 }.getCurrent(false));
	}
}
