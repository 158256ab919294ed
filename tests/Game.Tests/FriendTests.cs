using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

// J18: friends and messages: the friend top's fetch and badge, messages, requests and their one server command,
// invite codes, and the counts, statuses and search codes the friend screens rest on.
public class FriendTests
{
	// A text as the screen shows it, left asleep (no font here): the test reads what the screen wrote.
	internal static GameObject Text(GameObject parent, string name)
	{
		GameObject text = TestParts.Child(parent, name);
		text.SetActive(false);
		text.AddComponent<KTUIDrawFontSetting>();
		return text;
	}

	internal static string Shown(GameObject text)
	{
		return text.GetComponent<KTUIDrawFontSetting>().Text;
	}

	static string Msg(int id, int sender, string text)
	{
		return "{'id':" + id + ",'st':" + sender + ",'si':5,'gt':0,'msg':'" + text + "','sd':'2026/01/01 0:00:00','ed':'2026/02/01 0:00:00','info':{'uid':5,'nm':'Mori','st':1,'ld':{}}}";
	}

	// The friend top fetches friends and messages together (P1) and badges the message button with the unread
	// messages and the received requests not seen yet.
	[Fact]
	public void FriendTopBadgesUnreadMessagesAndUnseenRequests()
	{
		using (ReplyServer server = Replies.Start())
		{
			LocalNewInfoData.Instance.arGiftIDList.Add(22);
			LocalNewInfoData.Instance.arFriendIDList.Add(6);
			server.Reply(E_PROTOCOL.E_PROTOCOL_GETDATA, "{'errorCode':0,'gd':{'fr':[{'uid':5,'st':3,'ld':{}},{'uid':6,'st':3,'ld':{}},{'uid':7,'st':1,'ld':{}},{'uid':8,'st':2,'ld':{}}]," +
				"'gf':[" + Msg(21, 1, "") + "," + Msg(22, 1, "") + ",{'id':23,'gt':1,'gd':2,'gn':5,'msg':'','sd':'2026/01/01 0:00:00','ed':'2026/02/01 0:00:00'}]}}");
			GameObject badge = null;
			TestUI.Screen<FriendMain>(s => {
				s.sceneButtons = new[] { new SceneMain_MenuItem { buttonName = "Button_FriendSummary" }, new SceneMain_MenuItem { buttonName = "Button_FriendReceiveMessage" }, new SceneMain_MenuItem { buttonName = "Button_FriendInvitation" } };
				TestParts.Child(s.gameObject, "Item_1");
				badge = TestParts.Child(s.gameObject, "NewMsg");
				badge.SetActive(false);
				Text(badge, "Text");
			});
			TestGame.RunUntil(() => badge.activeSelf);

			Assert.Equal(new[] { "fr", "gf" }, JsonMapper.ToObject<string[]>(server.Requests(E_PROTOCOL.E_PROTOCOL_GETDATA)[0]["getList"].ToJson()));
			Assert.Equal("2", Shown(badge.FindFromNameInChild("Text")));
			Assert.Equal("Item_1", badge.transform.parent.name);
			Assert.Equal(4, GameData.Instance.friendData.ValidCount());
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// A message goes out encoded (P31); unfriending, declining and withdrawing are one command (P15 "rm"), accepting
	// and applying others ("ac", "rq") that the friend limits can refuse; a message is deleted by its id (P59).
	[Fact]
	public void MessagesAndRequestsGoToTheServer()
	{
		using (ReplyServer server = Replies.Start("{'fr':[{'uid':5,'nm':'Mori','st':1,'ld':{}},{'uid':6,'nm':'Oda','st':2,'ld':{}},{'uid':7,'nm':'Date','st':3,'ld':{}}],'gf':[" + Msg(9, 2, "aGk=") + "]}"))
		{
			GiftData message = GameData.Instance.giftData[0];
			Assert.Equal("hi", message.strMsg);
			Assert.Equal("Mori", message.senderInfo.name);

			KTUIEditBox input = null;
			FriendInfo info = TestUI.Screen<FriendInfo>(w => { input = TestParts.Child(w.gameObject, "InputBox").AddComponent<KTUIEditBox>(); w.inputBox = input.gameObject; TestParts.Child(w.gameObject, "WindowParent"); });
			info.friendData = GameData.Instance.friendData[0];
			input.text = "Hello";
			server.Reply(E_PROTOCOL.E_PROTOCOL_SEND_MESSAGE, "{'errorCode':0,'gd':{}}");
			info.OnPushButton("Button_Accept");
			Assert.Equal("メッセージを送信しました。", TestUI.Press());
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_SEND_MESSAGE)[0];
			Assert.Equal(5, (int)sent["uid"]);
			Assert.Equal("SGVsbG8=", (string)sent["msg"]);

			FriendInfo request = TestUI.Screen<FriendInfo>(w => TestParts.Child(w.gameObject, "WindowParent"));
			request.friendData = GameData.Instance.friendData[1];
			request.parent = new GameObject("List");
			server.Reply(E_PROTOCOL.E_PROTOCOL_FRIEND_COMMAND, "{'errorCode':0,'gd':{'fr':[{'uid':5,'nm':'Mori','st':1,'ld':{}},{'uid':7,'nm':'Date','st':3,'ld':{}}]}}");
			request.OnPushButton("Button_Decline");
			Assert.Equal("友人申請を取り下げます。\n\n本当によろしいですか？", TestUI.Press());
			Assert.Equal("Odaへの友人申請を取り下げました。", TestUI.Press());
			Assert.Equal(1, GameData.Instance.friendData.GetFriendAndRequestNum());

			FriendInfo received = TestUI.Screen<FriendInfo>(w => TestParts.Child(w.gameObject, "WindowParent"));
			received.friendData = GameData.Instance.friendData[1];
			server.Reply(E_PROTOCOL.E_PROTOCOL_FRIEND_COMMAND, "{'errorCode':" + (int)E_ERROR.SELF_FRIEND_MAX_OUT + "}");
			received.OnPushButton("Button_Accept");
			TestUI.Press();
			Assert.Equal("友人枠が上限に達しています。", TestUI.Press());

			FriendInfo stranger = TestUI.Screen<FriendInfo>(w => TestParts.Child(w.gameObject, "WindowParent"));
			stranger.friendData = new FriendData();
			stranger.friendData.RecieveData(JsonMapper.ToObject<FriendData.NetworkData>("{'uid':40,'st':0,'ld':{}}"));
			server.Reply(E_PROTOCOL.E_PROTOCOL_FRIEND_COMMAND, "{'errorCode':" + (int)E_ERROR.TARGET_FRIEND_MAX_OUT + "}");
			stranger.OnPushButton("Button_Accept");
			Assert.Equal("友人申請をしますか？", TestUI.Press());
			Assert.Equal("相手の友人枠が上限に達しています。", TestUI.Press());
			List<JsonData> commands = server.Requests(E_PROTOCOL.E_PROTOCOL_FRIEND_COMMAND);
			Assert.Equal(new[] { "rm 6", "ac 7", "rq 40" }, commands.ConvertAll(c => (string)c["cm"] + " " + (int)c["uid"]).ToArray());
			Assert.Equal(1, GameData.Instance.friendData.GetPendingNum());

			MsgInfo read = TestUI.Screen<MsgInfo>(w => TestParts.Child(w.gameObject, "WindowParent"));
			read.giftData = message;
			read.parent = new GameObject("Messages");
			server.Reply(E_PROTOCOL.E_PROTOCOL_DELETE_MSG, "{'errorCode':0,'gd':{'gf':[]}}");
			read.OnPushButton("Button_Delete");
			TestUI.Press();
			TestGame.RunUntil(() => GameData.Instance.giftData.GetMsgNum() == 0);
			Assert.Equal(9, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_DELETE_MSG)[0]["mis"][0]);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The message screen counts messages against 100 and received requests against 50, each tab badged with its
	// unread ones.
	[Fact]
	public void MessageScreenCountsMessagesAndRequests()
	{
		Replies.Start("{'fr':[{'uid':5,'st':3,'ld':{}},{'uid':6,'st':3,'ld':{}},{'uid':7,'st':2,'ld':{}}],'gf':[" + Msg(21, 1, "") + "," + Msg(22, 2, "") + "]}").Dispose();
		LocalNewInfoData.Instance.arGiftIDList.Add(21);
		FriendMsgMain screen = TestUI.Screen<FriendMsgMain>(s => {
			s.objTab2 = TestParts.Child(s.gameObject, "Tab2");
			foreach (string[] tab in new[] { new[] { "Tab_Msg", "MsgParent" }, new[] { "Tab_FriendReq", "FriendReqParent" } })
			{
				GameObject button = TestParts.Child(s.objTab2, tab[0]);
				button.AddComponent<KTUIButton>();
				TestParts.Child(button, "Text");
				Text(TestParts.Child(button, tab[1]), "Text");
			}
			s.objMsgList = TestParts.Child(s.gameObject, "MsgList");
			s.objFriendReqList = TestParts.Child(s.gameObject, "FriendReqList");
			foreach (string name in new[] { "Count_Title", "Count_Param", "Count_Max" }) Text(s.gameObject, name);
		});
		GameObject tabs = screen.objTab2;
		screen.RefreshButton();
		Assert.Equal("2/100", Shown(screen.objCountParam) + "/" + Shown(screen.objCountMax));
		Assert.Equal("1", Shown(tabs.FindFromNameInChild("MsgParent").FindFromNameInChild("Text")));
		Assert.Equal("2", Shown(tabs.FindFromNameInChild("FriendReqParent").FindFromNameInChild("Text")));
		screen.OnPushButton("Tab_FriendReq");
		Assert.Equal("友人申請 2/50", Shown(screen.objCountTitle) + " " + Shown(screen.objCountParam) + "/" + Shown(screen.objCountMax));
		Assert.False(screen.objMsgList.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	// An invite code has 8 characters (others never reach the server, P18); once used, its input is hidden. Up to
	// 10 friends can be invited, never fewer than none.
	[Fact]
	public void InviteCodesHaveEightCharacters()
	{
		using (ReplyServer server = Replies.Start("{'iv':{'iv':'AB12CD34','bi':0,'ic':3}}"))
		{
			Assert.Equal(7, GameData.Instance.inviteData.nCanInvite);
			KTUIEditBox input = null;
			FriendInviteMain invite = TestUI.Screen<FriendInviteMain>(s => {
				foreach (string name in new[] { "CodeInput", "BaseWindow", "Explain" }) TestParts.Child(s.gameObject, name);
				input = TestParts.Child(s.gameObject, "InputBox").AddComponent<KTUIEditBox>();
			});
			input.text = "ZZ99YY8";
			invite.gameObject.SendMessage("OnPushButton", "Button_Input");
			Assert.Equal("コードは８桁です。\n確認の上、再度お試しください。", TestUI.Press());
			Assert.Empty(server.Requests(E_PROTOCOL.E_PROTOCOL_INVITE_CODE));

			input.text = "ZZ99YY88";
			server.Reply(E_PROTOCOL.E_PROTOCOL_INVITE_CODE, "{'errorCode':0,'gd':{'iv':{'iv':'AB12CD34','bi':1,'ic':12}}}");
			invite.gameObject.SendMessage("OnPushButton", "Button_Input");
			Assert.Equal("貴石10個を入手しました。\nギフトを確認してください。", TestUI.Press());
			Assert.Equal("ZZ99YY88", (string)server.Requests(E_PROTOCOL.E_PROTOCOL_INVITE_CODE)[0]["iv"]);
			Assert.True(GameData.Instance.inviteData.bInvited);
			Assert.False(invite.objCodeInput.activeSelf);
			Assert.True(invite.objBaseWindow.activeSelf);
			Assert.Equal(0, GameData.Instance.inviteData.nCanInvite);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// Friends and sent requests fill the friend slots; received requests are counted apart and are new till seen.
	// Players found by search or offered as support keep the relation the friend list holds, support NPCs get their
	// weapons, and a search code may be given in letters.
	[Fact]
	public void CountsStatusesAndSearchCodes()
	{
		Replies.Start("{'fr':[{'uid':5,'st':1,'ld':{}},{'uid':6,'st':2,'ld':{}},{'uid':7,'st':3,'ld':{}},{'uid':8,'st':3,'ld':{}},{'uid':9,'st':1,'ld':{}}]}").Dispose();
		LocalNewInfoData.Instance.arFriendIDList.Add(8);
		FriendData[] friends = GameData.Instance.friendData;
		Assert.Equal(2, friends.GetFriendNum());
		Assert.Equal(3, friends.GetFriendAndRequestNum());
		Assert.Equal(2, friends.GetPendingNum());
		Assert.Equal(1, friends.GetNewPendingNum());
		Assert.Equal(2, friends.GetNewNum());

		NetworkReceiveData_GetFriendList reply = JsonMapper.ToObject<NetworkReceiveData_GetFriendList>("{'errorCode':0," +
			"'fl':[{'uid':6,'st':0,'ld':{}},{'uid':40,'st':0,'ld':{}}],'nl':[{'uid':900,'st':4,'ld':{'wp':12,'swp':[0,34]}}]}");
		FriendData[] found = new FriendData[10].RecieveData(reply.fl);
		Assert.Equal(E_FRIEND_STATUS.REQUEST, found[0].eStatus);
		Assert.Equal(E_FRIEND_STATUS.INVALID, found[1].eStatus);
		PlayerData npc = new FriendData[10].RecieveData(reply.nl)[0].leader;
		Assert.Equal(12, npc.equipedWeapon.nWeaponID);
		Assert.Null(npc.equipedSWeapon1);
		Assert.Equal(34, npc.equipedSWeapon2.nSengokuEquipID);

		Assert.Equal("T04O17", YahooTweetSearch.EncryptSearchID("123456"));
		Assert.Equal("123456", YahooTweetSearch.DecryptSearchID("T04O17"));
		Assert.Equal("00745", YahooTweetSearch.DecryptSearchID(YahooTweetSearch.EncryptSearchID("00745")));
		Assert.Equal("Nobu", YahooTweetSearch.DecryptSearchID("Nobu"));
	}
}
