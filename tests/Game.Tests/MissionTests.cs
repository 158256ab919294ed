/*
 * Drives the mission screens and collaboration missions against a scripted reply server. Each test
 * starts the server with the tables from Rows, queues replies per protocol with server.Reply, and
 * reads back the requests the client sent with server.Requests. Mission lists are fed either
 * through that server or straight through RecieveData, and the assertions trace completion,
 * visibility, expiry and order from those numbers. Screens are built with TestUI.Screen, whose
 * callback wires child objects into the screen's public fields before the test pushes buttons or
 * starts coroutines, and TestUI.Press returns the message of the dialog that follows.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;
using static TestParts;

// J20: missions (P61 refresh, P62 claims) with their progress, prerequisites, expiry and order, and collaboration
// missions (P101: list, join with the player ID, tasks and their rewards).
public class MissionTests
{
	/// <summary>
	/// Mission 1 needs 3 and pays 5 stones. Mission 2 needs 10 and is shown only after mission 1 is
	/// claimed. Mission 3 needs 5 counted from a start of 2, so it completes at 7. The weekly
	/// mission needs 2, and war god 3 gives the name asserted for a type 8 reward.
	/// </summary>
	static Dictionary<string, ConstBaseData[]> Rows()
	{
		return new Dictionary<string, ConstBaseData[]> {
			{ "SelfData", new ConstBaseData[] { new ConstSelfLevelData { id = 1, uExp = 100 } } },
			{ "RewardOneShotMission", new ConstBaseData[] {
				Replies.Row(new ConstRewardOneShotMission { id = 1, conditionParam = 3, rewardType = RewardOneShotType.Stone, rewardNum = 5 }),
				Replies.Row(new ConstRewardOneShotMission { id = 2, conditionParam = 10, dispCondition_MissionID = 1 }),
				Replies.Row(new ConstRewardOneShotMission { id = 3, conditionParam = 5, conditionParamStart = 2 }) } },
			{ "RewardOneShotWeekly", new ConstBaseData[] { Replies.Row(new ConstRewardOneShotWeekly { id = 1, conditionParam = 2 }) } },
			{ "WarGod", new ConstBaseData[] { new ConstWarGodData { id = 3, name = "Ares", rubi = "", effect = "", lore = "" } } } };
	}

	/// <summary>
	/// Builds a list component with listUI set before Awake. The object is inactive while the
	/// component is added and disabled, so activating it again runs Awake with the list box already
	/// assigned. The disabled component gets no OnEnable or Start. GetField needs a public instance
	/// field named listUI on T.
	/// </summary>
	static T List<T>(GameObject parent, string name) where T : MonoBehaviour
	{
		GameObject go = Child(parent, name);
		go.SetActive(false);
		T list = go.AddComponent<T>();
		list.enabled = false;
		KTUIListBox listBox = ListBox(go);
		typeof(T).GetField("listUI").SetValue(list, listBox);
		go.SetActive(true);
		return list;
	}

	/// <summary>
	/// Adds a button whose textObject is a child named Text, as the tab and claim buttons here
	/// need.
	/// </summary>
	static KTUIButton Tab(GameObject parent, string name)
	{
		KTUIButton button = Child(parent, name).AddComponent<KTUIButton>();
		button.textObject = Child(button.gameObject, "Text");
		return button;
	}

	// Setting an exec flag the first time refreshes the missions (P61, carrying the flags). A mission is complete
	// from its start value plus its goal, shown once its prerequisite was claimed; weekly ones end with their list,
	// limited ones show from their start.
	[Fact]
	public void MissionsRefreshWithTheExecFlags()
	{
		// Only the first limited mission has already started, so the limited list counts one; the
		// second one's start lies in the future.
		string limited = "'emd':{'lms':[{'id':1,'prm2':3,'sdt':'2020/01/01 00:00:00','edt':'2099/01/01 00:00:00'},{'id':2,'prm2':3,'sdt':'2099/01/01 00:00:00','edt':'2099/02/01 00:00:00'}]}";
		using (ReplyServer server = Replies.Start("{" + limited + "}", Rows()))
		{
			ClientUserData.CreateInstance();
			ClientUserData.Instance.Init();
			// The reply is queued before the flag is set, because the first SetExecFlag is what
			// sends the mission request. Mission 3 at 6 is still one short of its 2 + 5 = 7.
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_MISSION_DATA, "{'errorCode':0,'md':{'ms':[{'id':1,'nm':3},{'id':2,'nm':10},{'id':3,'nm':6}]}," +
				"'wmd':{'ms':[{'id':1,'nm':2}],'et':" + Replies.Time(3600) + "},'emd':{'ms':[{'id':1,'nm':4},{'id':2,'nm':9}]}}");
			ClientUserData.Instance.SetExecFlag(ClientUserData.ExecFlag.OpenHistory);
			// Setting the same flag again sends nothing more, as Assert.Single below checks.
			ClientUserData.Instance.SetExecFlag(ClientUserData.ExecFlag.OpenHistory);
			// Mission 3 reaching 6 shows that the reply has been applied.
			TestGame.RunUntil(() => GameWorkData.Instance.missionData[2] != null && GameWorkData.Instance.missionData[2].num == 6);
			List<JsonData> requests = server.Requests(E_PROTOCOL.E_PROTOCOL_GET_MISSION_DATA);
			Assert.Single(requests);
			Assert.True(ClientUserData.Instance.execFlag.isSet((int)ClientUserData.ExecFlag.OpenHistory));
			// The request carries the flag set under ef, as CreateSendData serializes it.
			Assert.Equal(JsonMapper.ToJson(ClientUserData.Instance.execFlag.CreateSendData()), requests[0]["ef"].ToJson());

			MissionData normal = GameWorkData.Instance.missionData;
			// Mission 1 has 3 of 3. Mission 2 has 10 of 10 but counts as incomplete and hidden
			// while mission 1 is unclaimed. Mission 3 has 6 of 7.
			Assert.Equal(new[] { true, false, false }, new[] { normal[0].isComplete(), normal[1].isComplete(), normal[2].isComplete() });
			Assert.False(normal[1].isShow());
			Assert.Equal(1, GameWorkData.Instance.weeklyMissionData.GetCompleteNum());
			// The limited mission whose start lies in the future is left out of the total.
			Assert.Equal(1, GameWorkData.Instance.limitedMissionData.GetTotalMissionNumber());
			Assert.Equal(1, GameWorkData.Instance.limitedMissionData.GetCompleteNum());
			Assert.Equal(12, GameWorkData.Instance.limitedMissionData[0].condition);

			// Once mission 1 is marked claimed (gr), mission 2 shows and its 10 completes it, and
			// mission 3 reaches 7. Claimed mission 1 is not counted, which gives 2.
			normal.RecieveData(JsonMapper.ToObject<MissionData.NetworkData>("{'ms':[{'id':1,'nm':3,'gr':true},{'id':2,'nm':10},{'id':3,'nm':7}]}"));
			Assert.Equal(2, normal.GetCompleteNum());
			// An end time already past empties the weekly list.
			GameWorkData.Instance.weeklyMissionData.RecieveData(JsonMapper.ToObject<MissionData.NetworkData>("{'et':" + Replies.Time(-60) + "}"));
			Assert.Equal(0, GameWorkData.Instance.weeklyMissionData.GetTotalMissionNumber());
		}
	}

	// Claiming all sends the tab's completed missions in one request (P62); the reply says whether everything
	// came. A reward over a holding limit is refused with its own message and the screen stays.
	[Fact]
	public void ClaimsOnTheMissionScreen()
	{
		// The player starts at level 1 with 10 stones.
		using (ReplyServer server = Replies.Start("{" + Replies.Self("'st':10,'lv':1") + "}", Rows()))
		{
			GameWorkData.Instance.missionData.RecieveData(JsonMapper.ToObject<MissionData.NetworkData>("{'ms':[{'id':1,'nm':3},{'id':3,'nm':9}]}"));
			GameWorkData.Instance.weeklyMissionData.RecieveData(JsonMapper.ToObject<MissionData.NetworkData>("{'ms':[{'id':1,'nm':2}]}"));
			TopBar();
			MissionRoot root = TestUI.Screen<MissionRoot>(r => {
				// Both tab groups get the same four tabs, since the screen holds one group under
				// objTab3 and one under objTab4.
				foreach (string tabs in new[] { "Tab3", "Tab4" })
				{
					GameObject group = Child(r.gameObject, tabs);
					foreach (string tab in new[] { "Tab_Mission", "Tab_Weekly", "Tab_Clear", "Tab_Limited" }) Tab(group, tab);
				}
				r.objTab3 = r.gameObject.FindFromNameInChild("Tab3");
				r.objTab4 = r.gameObject.FindFromNameInChild("Tab4");
				r.buttonAllGet = Tab(r.gameObject, "Button_ClaimAll");
				r.missionSelect = List<MissionSelect>(r.gameObject, "Mission");
				r.clearSelect = List<MissionSelect>(r.gameObject, "Clear");
				r.weeklySelect = List<MissionSelect>(r.gameObject, "Weekly");
				r.limitedSelect = List<MissionSelect>(r.gameObject, "Limited");
			});
			// The selected tab decides which mission type claim-all sends.
			root.missionSelect.eTab = MissionRoot.Tab.Mission;
			// ag true reports that every reward came. The reply's player data raises the stones to
			// 15 (mission 1's 5 on top of 10) and marks both missions claimed.
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_MISSION_REWARD, "{'errorCode':0,'ag':true,'gd':{" + Replies.Self("'st':15,'lv':1") + ",'ms':{'ms':[{'id':1,'nm':3,'gr':true},{'id':3,'nm':9,'gr':true}]}}}");
			root.OnPushButton("Button_ClaimAll");
			Assert.Equal("すべての報酬を受け取りました。", TestUI.Press());
			JsonData claim = server.Requests(E_PROTOCOL.E_PROTOCOL_GET_MISSION_REWARD)[0];
			Assert.Equal((int)MissionData.Type.Normal, (int)claim["type"]);
			// Missions 1 (3 of 3) and 3 (9, past its 7) are both complete, so both ids go in one
			// request.
			Assert.Equal(new[] { 1, 3 }, JsonMapper.ToObject<int[]>(claim["id"].ToJson()));
			// Claimed missions no longer count as complete.
			Assert.Equal(0, GameWorkData.Instance.missionData.GetCompleteNum());
			Assert.Equal(15, GameData.Instance.selfData.nStone);

			// The reward is refused for the holding limit: the dialog shows its own message, and
			// no scene change is queued.
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_MISSION_REWARD, "{'errorCode':" + (int)E_ERROR.REWARD_FULL + "}");
			// A single claim sends that mission's own type, weekly here.
			root.StartCoroutine(root.OnGetReward(GameWorkData.Instance.weeklyMissionData[0]));
			Assert.Equal("所持数がオーバーしてしまうため、受け取ることができません。", TestUI.Press());
			Assert.Equal((int)MissionData.Type.Weekly, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_GET_MISSION_REWARD)[1]["type"]);
			Assert.Equal(GameController.GameScene.None, GameController.Instance.sceneWithNext);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The list order: incomplete before complete, then normal, weekly, limited, then the one ending later, then
	// the higher sort ID.
	[Fact]
	public void MissionOrder()
	{
		// Starting and disposing the server at once only loads the tables; no replies are used.
		Replies.Start("{}", Rows()).Dispose();
		MissionData normal = GameWorkData.Instance.missionData;
		// Mission 1 is complete at 3 of 3, while missions 2 and 3 are incomplete at 0.
		normal.RecieveData(JsonMapper.ToObject<MissionData.NetworkData>("{'ms':[{'id':1,'nm':3},{'id':2,'nm':0},{'id':3,'nm':0}]}"));
		GameWorkData.Instance.weeklyMissionData.RecieveData(JsonMapper.ToObject<MissionData.NetworkData>("{'ms':[{'id':1,'nm':0}],'et':" + Replies.Time(3600) + "}"));
		MissionSelect list = Asleep<MissionSelect>();
		// A negative result puts the first argument ahead of the second.
		System.Func<MissionDataOne, MissionDataOne, int> order = (a, b) => (int)Hook(list, "GetItemSortResult", a, b);
		// Incomplete mission 2 comes before complete mission 1.
		Assert.True(order(normal[1], normal[0]) < 0);
		// Both are incomplete, so the normal mission comes before the weekly one.
		Assert.True(order(normal[1], GameWorkData.Instance.weeklyMissionData[0]) < 0);
		// Raising mission 3's sort ID to 9 puts it ahead of mission 2, since both are incomplete
		// normal missions.
		ConstData.Instance.rewardOneShotMission[3].sortID = 9;
		Assert.True(order(normal[2], normal[1]) < 0);
	}

	// Joining a collaboration sends the player's inquiry ID (P101 "cmj") and the page then waits for the partner; a
	// task's reward ("cmgr") is shown only when the server marks it sent, trigger IDs matching whole. The menu's list
	// ("cml") opens the top unless the server asks for a newer client.
	[Fact]
	public void CollaborationMissions()
	{
		// One shared timestamp serves every start and end date of campaign 7.
		string when = Replies.Time(86400);
		string mission = "{'ID':7,'SortID':1,'CampaignCode':'C7','Explanation':'','SubjectStartDate':" + when + ",'SubjectEndDate':" + when + ",'RewardStartDate':" + when + ",'RewardEndDate':" + when + ",'CloseJoin':0}";
		using (ReplyServer server = Replies.Start("{" + Replies.Self("'st':10,'lv':1") + "}", Rows()))
		{
			// The saved inquiry ID becomes sp1 of the join command.
			NetConf.Instance.SaveInquiryUserID("IQ123");
			GameWorkData.Instance.collaboMission = new CollaboMissionData();
			// Loads the list holding campaign 7 and selects that campaign for the title page.
			GameWorkData.Instance.collaboMission.RecieveData(JsonMapper.ToObject<NetworkReceiveData_CollaboMissionCommand>("{'cmd':{'cml':[" + mission + "]}}").cmd);
			GameWorkData.Instance.nCollaboMissionTopSelectID = 7;

			// Reused for the second title page below, which needs the same five state objects.
			System.Action<CollaboMissionTitlePage> wire = p => {
				p.objJoinBefore = Child(p.gameObject, "JoinBefore");
				p.objJoinClose = Child(p.gameObject, "JoinClose");
				p.objJoinLimited = Child(p.gameObject, "JoinLimited");
				p.objJoining = Child(p.gameObject, "Joining");
				p.objJoinAfter = Child(p.gameObject, "JoinAfter");
			};
			CollaboMissionTitlePage page = TestUI.Screen(wire);
			// The join reply has no PairPlayerID, so the page shows the joining state rather than
			// the joined one.
			server.Reply(E_PROTOCOL.E_PROTOCOL_COLLABO_MISSION_COMMAND, "{'errorCode':0,'cmd':{'cmu':{'CollaboMissionID':7,'PlayerID':'IQ123','PairPlayerID':'','SubjectPairClearInfo':'','RewardSendInfo':''}}}");
			page.gameObject.SendMessage("OnPushButton", "JoinButton");
			Assert.Equal("コラボに参加しました。\n「コラボ概要・注意事項」を\nご確認ください。", TestUI.Press());
			TestGame.RunUntil(() => !page.objJoinBefore.activeSelf);
			Assert.True(page.objJoining.activeSelf);
			Assert.False(page.objJoinAfter.activeSelf);

			TopBar();
			CollaboMissionSubjectMain subjects = TestUI.Screen<CollaboMissionSubjectMain>(s => {
				s.subjectSelect = List<CollaboMissionSubjectSelect>(s.gameObject, "Open");
				s.clearSelect = List<CollaboMissionSubjectSelect>(s.gameObject, "Claimed");
				s.buttonSubject = Tab(s.gameObject, "Tab_Subject");
				s.buttonClear = Tab(s.gameObject, "Tab_Clear");
				s.prefabSubjectDetail = EngineHost.Prefab("SubjectDetail", p => {
					CollaboMissionSubjectDetail detail = p.AddComponent<CollaboMissionSubjectDetail>();
					detail.objRewardName = Label(p, "RewardName");
					detail.itemIcon = Part(Child(p, "Reward"), "RewardIcon").AddComponent<ItemIcon>();
					Parts(detail);
				});
			});
			// This task has ID 1 and trigger ID 1.
			CollaboMissionSubjectPairDataOne task = new CollaboMissionSubjectPairDataOne();
			task.RecieveData(JsonMapper.ToObject<CollaboMissionSubjectPairDataOne.NetworkData>("{'ID':1,'TriggerID':'1','RewardType':1,'RewardID':2,'RewardNum':5}"));
			// Trigger 1 is cleared, but only 12 is in RewardSendInfo. Entries match whole, so 12
			// does not count as 1 and the claim reports failure.
			server.Reply(E_PROTOCOL.E_PROTOCOL_COLLABO_MISSION_COMMAND, "{'errorCode':0,'gd':{},'cmd':{'cmu':{'CollaboMissionID':7,'PlayerID':'IQ123','PairPlayerID':'P9','SubjectPairClearInfo':'1,12','RewardSendInfo':'12'}}}");
			subjects.StartCoroutine(subjects.OnGetReward(task));
			Assert.Equal("報酬を受け取れませんでした。", TestUI.Press());
			List<JsonData> commands = server.Requests(E_PROTOCOL.E_PROTOCOL_COLLABO_MISSION_COMMAND);
			// Each command is read as cmd, campaign id and sp1: the join carries the inquiry ID
			// and the claim carries 1.
			Assert.Equal(new[] { "cmj 7 IQ123", "cmgr 7 1" }, commands.ConvertAll(c => (string)c["cmd"] + " " + (int)c["id"] + " " + (string)c["sp1"]).ToArray());

			CollaboMissionUserData user = GameWorkData.Instance.collaboMission.collaboMissionUser;
			// 1 is in the clear list 1,12, and 12 is in the sent list; 1 is not among the sent
			// ones.
			Assert.True(user.isComplete("1"));
			Assert.True(user.isRewardSend("12"));
			Assert.False(user.isRewardSend("1"));
			// A task picked from the list opens its detail: a war god reward shows the war god's name and no item icon.
			CollaboMissionSubjectPairDataOne godTask = new CollaboMissionSubjectPairDataOne();
			// Reward type 8 with ID 3 refers to war god 3 from the tables, whose name is Ares.
			godTask.RecieveData(JsonMapper.ToObject<CollaboMissionSubjectPairDataOne.NetworkData>("{'ID':2,'TriggerID':'2','RewardType':8,'RewardID':3,'RewardNum':1}"));
			subjects.OnSelectCollaboMissionSubject(new CollaboMissionSubjectSelect.Result(godTask));
			// Runs one frame before looking up the detail object.
			EngineHost.Frame(0f);
			CollaboMissionSubjectDetail shown = Object.FindObjectOfType<CollaboMissionSubjectDetail>();
			Assert.Equal("Ares", Shown(shown.objRewardName));
			// The icon's parent object is hidden, rather than the icon itself.
			Assert.False(shown.itemIcon.transform.parent.gameObject.activeSelf);

			// A client number above the app's own VERSION brings up the update message.
			server.Reply(E_PROTOCOL.E_PROTOCOL_COLLABO_MISSION_COMMAND, "{'errorCode':0,'client':" + (NetConf.Instance.VERSION + 1) + "}");
			MenuMain.GoToCollaboMission();
			Assert.Equal("コラボミッションを行うには\nアプリケーションの更新が\n必要です。", TestUI.Press());
			// Client 0 passes the version check. The list now holds campaign 8, with code C7, in
			// place of campaign 7.
			server.Reply(E_PROTOCOL.E_PROTOCOL_COLLABO_MISSION_COMMAND, "{'errorCode':0,'client':0,'cmd':{'cml':[" + mission.Replace("'ID':7", "'ID':8") + "]}}");
			MenuMain.GoToCollaboMission();
			TestGame.RunUntil(() => GameController.Instance.sceneWithNext == GameController.GameScene.CollaboMissionTop);
			Assert.Equal("C7", GameWorkData.Instance.collaboMission.GetData(8).szCampaignCode);
			// The list no longer holds campaign 7: its page shows no join state, and its notice button opens nothing.
			GameWorkData.Instance.collaboMission.RecieveData(JsonMapper.ToObject<NetworkReceiveData_CollaboMissionCommand>("{'cmd':{'cmu':{'CollaboMissionID':7,'PlayerID':'','PairPlayerID':''}}}").cmd);
			CollaboMissionTitlePage gone = TestUI.Screen(wire);
			// Refresh runs on a campaign absent from the list, and pushing NoticeButton afterwards
			// must neither show a join state nor throw.
			gone.Refresh();
			gone.gameObject.SendMessage("OnPushButton", "NoticeButton");
			Assert.False(gone.objJoinBefore.activeSelf || gone.objJoining.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
