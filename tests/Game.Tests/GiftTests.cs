using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;
using static TestParts;

// J19: the gift box's claims (P16) within the holding limits, serial codes checked by the server (P34), and the
// serials issued for collaborations (P76) with the menu rows that lead to both screens.
public class GiftTests
{
	static string Gift(int id, int type, int detail, int num)
	{
		return "{'id':" + id + ",'st':1,'gt':" + type + ",'gd':" + detail + ",'gn':" + num + ",'msg':'','sd':'2026/01/01 0:00:00','ed':'2026/02/01 0:00:00'}";
	}


	// The gift box with its list: a row shows one gift (or "no data") and is wired as the screen's prefab holds it.
	static MenuGiftBoxMain GiftBox()
	{
		return TestUI.Screen<MenuGiftBoxMain>(s => {
			GameObject list = Child(s.gameObject, "GiftList");
			list.SetActive(false);
			s.giftSelect = list.AddComponent<GiftListSelectMulti>();
			s.giftSelect.enabled = false;
			s.giftSelect.objectDecide = Child(list, "Decide");
			s.giftSelect.listUI = ListBox(list);
			s.giftSelect.objectItem = EngineHost.Prefab("GiftRow", row => {
				GiftButtonMulti button = row.AddComponent<GiftButtonMulti>();
				button.objMainParts = Child(row, "Main");
				button.objNoData = Child(row, "NoData");
				button.objPlayerIcon = Child(row, "Player");
				button.objRewardNum = Child(row, "Num");
				button.itemIcon = Child(row, "Icon").AddComponent<ItemIcon>();
				button.itemIcon.enabled = false;
				Child(row, "New");
			});
			list.SetActive(true);
			foreach (string name in new[] { "Button_ClaimAll", "Count_Param", "Count_Max", "ItemCount_Param", "ItemCount_Max", "PlayerCount_Param", "PlayerCount_Max" }) Child(s.gameObject, name);
			s.objButtonClaimAll = s.gameObject.FindFromNameInChild("Button_ClaimAll");
			s.objButtonClaimAll.AddComponent<KTUIButton>();
		});
	}

	// Claiming all sends every gift the list shows (not messages); what the server leaves was over a holding
	// limit and is told so.
	[Fact]
	public void ClaimAllTakesEveryListedGift()
	{
		string message = "{'id':13,'st':1,'gt':0,'msg':'','sd':'2026/01/01 0:00:00','ed':'2026/02/01 0:00:00'}";
		using (ReplyServer server = Replies.Start("{" + Replies.Self("'st':9999,'crt':10") + ",'gf':[" + Gift(11, 1, 2, 5) + "," + Gift(12, 1, 1, 100) + "," + message + "]}"))
		{
			MenuGiftBoxMain box = GiftBox();
			Assert.Equal(1, GameData.Instance.giftData.GetCollectableGiftNum());
			server.Reply(E_PROTOCOL.E_PROTOCOL_CLAIM_GIFT, "{'errorCode':0,'gd':{" + Replies.Self("'st':9999,'crt':110") + ",'gf':[" + Gift(11, 1, 2, 5) + "," + message + "]}}");
			box.OnPushButton("Button_ClaimAll");
			Assert.Equal("表示されているギフトを\n全て受け取ります。\nよろしいですか？", TestUI.Press());
			Assert.Equal("一部のギフトが、所持最大数を\n超えており、受け取れません。", TestUI.Press());
			Assert.Equal(new[] { 11, 12 }, JsonMapper.ToObject<int[]>(server.Requests(E_PROTOCOL.E_PROTOCOL_CLAIM_GIFT)[0]["gis"].ToJson()));
			Assert.Equal(110, GameData.Instance.selfData.nCredit);
			Assert.Equal(0, GameData.Instance.giftData.GetCollectableGiftNum());

			server.Reply(E_PROTOCOL.E_PROTOCOL_CLAIM_GIFT, "{'errorCode':0,'gd':{" + Replies.Self("'st':9990,'crt':110") + ",'gf':[" + message + "]}}");
			box.OnSelectGift(new GiftListSelectMulti.Result(GameData.Instance.giftData[0]));
			TestUI.Press();
			Assert.Equal("ギフトを受け取りました。", TestUI.Press());
			Assert.Equal(0, GameData.Instance.giftData.GetGiftNum());
			Assert.Equal(1, GameData.Instance.giftData.GetMsgNum());
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// A gift is collectable while its kind is under its limit: the resource caps, the character slots, the item
	// slots (a consumable already held only needs room in its stack), counting the gifts chosen with it. The
	// filter's categories are bits, letters of introduction going with the items.
	[Fact]
	public void HoldingLimitsAndFilters()
	{
		Replies.Start("{" + Replies.Self("'st':9990,'crt':99999999,'il':3,'pl':1") + ",'pl':[],'eq':[],'ci':[{'id':5,'nm':2}]}", new Dictionary<string, ConstBaseData[]> {
			{ "Consumables", new ConstBaseData[] { Replies.Row(new ConstConsumablesData { id = 5, nEnableStackNum = 5 }), Replies.Row(new ConstConsumablesData { id = 6, nEnableStackNum = 5 }) } } }).Dispose();
		Assert.Equal(9, GiftData.CanGetNum(GiftData.E_GIFT_TYPE.RESOURCE, (int)GiftData.E_RESOURCE_TYPE.STONE));
		Assert.True(new GiftData(GiftData.E_GIFT_TYPE.RESOURCE, (int)GiftData.E_RESOURCE_TYPE.STONE, 50).isCollectable());
		Assert.False(new GiftData(GiftData.E_GIFT_TYPE.RESOURCE, (int)GiftData.E_RESOURCE_TYPE.CREDIT, 1).isCollectable());
		Assert.Equal(0, GiftData.CanGetNum(GiftData.E_GIFT_TYPE.RESOURCE, (int)GiftData.E_RESOURCE_TYPE.CREDIT));
		Assert.True(new GiftData(GiftData.E_GIFT_TYPE.PLAYER, 1, 1).isCollectable());
		Assert.False(new GiftData(GiftData.E_GIFT_TYPE.PLAYER, 1, 1).isCollectable(1));
		Assert.Equal(1, GiftData.CanGetNum(GiftData.E_GIFT_TYPE.PLAYER, 1));
		Assert.True(new GiftData(GiftData.E_GIFT_TYPE.WEAPON, 1, 1).isCollectable(1));
		Assert.False(new GiftData(GiftData.E_GIFT_TYPE.WEAPON, 1, 1).isCollectable(2));
		Assert.Equal(3, GiftData.CanGetNum(GiftData.E_GIFT_TYPE.CONSUMABLE, 5));
		Assert.True(new GiftData(GiftData.E_GIFT_TYPE.CONSUMABLE, 5, 1).isCollectable(2));
		Assert.False(new GiftData(GiftData.E_GIFT_TYPE.CONSUMABLE, 6, 1).isCollectable(2));
		Assert.Equal(int.MaxValue, GiftData.CanGetNum(GiftData.E_GIFT_TYPE.WARGOD, 1));

		var weapons = new SelectDlgBase<GiftButtonMulti, GiftData>.SelectDlgSettings { nSortType = 1 << 5 };
		var items = new SelectDlgBase<GiftButtonMulti, GiftData>.SelectDlgSettings { nSortType = 1 << 7 };
		GiftData weapon = new GiftData(GiftData.E_GIFT_TYPE.WEAPON, 1, 1);
		GiftData letters = new GiftData(GiftData.E_GIFT_TYPE.RESOURCE, (int)GiftData.E_RESOURCE_TYPE.SEARCH_TICKET, 1);
		Assert.True(GiftListSelectMulti.FilterCheck(weapon, weapons));
		Assert.False(GiftListSelectMulti.FilterCheck(letters, weapons));
		Assert.True(GiftListSelectMulti.FilterCheck(letters, items));
		Assert.False(GiftListSelectMulti.FilterCheck(new GiftData(GiftData.E_GIFT_TYPE.RESOURCE, (int)GiftData.E_RESOURCE_TYPE.STONE, 1), items));
	}

	// Codes of 11 to 14 characters are refused before sending; the server's check decides the rest, and the
	// screen only tells its answer (early with the start date, expired, used) or, on success, returns to the menu.
	[Fact]
	public void SerialCodesAreCheckedByTheServer()
	{
		using (ReplyServer server = Replies.Start())
		{
			KTUIEditBox input = null;
			MenuSerialInputMain screen = TestUI.Screen<MenuSerialInputMain>(s => {
				input = Child(s.gameObject, "Input").AddComponent<KTUIEditBox>();
				s.inputBox = input.gameObject;
				s.objButtonDecide = Child(s.gameObject, "Button_Decide");
			});
			foreach (string code in new[] { "ABCDEFGHIJK", "ABCDEFGHIJKLMN" })
			{
				input.text = code;
				screen.OnPushButton("Button_Decide");
				Assert.Equal("入力が正しくありません。", TestUI.Press());
			}
			Assert.Empty(server.Requests(E_PROTOCOL.E_PROTOCOL_SERIAL_INPUT));

			var answers = new Dictionary<E_ERROR, string> {
				{ E_ERROR.SERIAL_EARLY, "まだ使用できません。\n開始日時は以下の通りです。\n2026/04/01 10:00" },
				{ E_ERROR.SERIAL_EXPIRED, "このシリアルは期限切れです。" },
				{ E_ERROR.SERIAL_USE, "既に使用されたシリアルです。" } };
			input.text = "ABCDEFGHIJKLMNO";
			foreach (var answer in answers)
			{
				server.Reply(E_PROTOCOL.E_PROTOCOL_SERIAL_INPUT, "{'errorCode':0,'result':" + (int)answer.Key + ",'strStartDate':'2026/04/01 10:00','gd':{}}");
				screen.OnPushButton("Button_Decide");
				Assert.Equal(answer.Value, TestUI.Press());
			}
			input.text = "INCENTIVE1";
			server.Reply(E_PROTOCOL.E_PROTOCOL_SERIAL_INPUT, "{'errorCode':0,'result':0,'gd':{'gf':[" + Gift(3, 1, 2, 10).Replace("'st':1", "'st':3,'re':5") + "]}}");
			screen.OnPushButton("Button_Decide");
			Assert.Equal("取得しました。\nギフトを確認してください。", TestUI.Press());
			Assert.Equal(new[] { "ABCDEFGHIJKLMNO", "ABCDEFGHIJKLMNO", "ABCDEFGHIJKLMNO", "INCENTIVE1" },
				server.Requests(E_PROTOCOL.E_PROTOCOL_SERIAL_INPUT).ConvertAll(r => (string)r["strSerialCode"]).ToArray());
			Assert.Equal(GiftData.E_SENDER_TYPE.SERIAL_CODE, GameData.Instance.giftData[0].eSenderType);
			Assert.Equal(GameController.GameScene.Menu, GameController.Instance.sceneWithNext);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The menu shows the serial rows when the login opened them; the issued serials (P76) open their screen,
	// which lists a category's serials and lets only the ones earned be copied.
	[Fact]
	public void IssuedSerialsFromTheMenu()
	{
		using (ReplyServer server = Replies.Start())
		{
			NetConf.Instance.SaveSerialCodeFlag(false);
			NetConf.Instance.SaveIssueSerialCodeFlag(true);
			MenuMain menu = TestUI.Screen<MenuMain>(s => {
				s.sceneButtons = new SceneMain_MenuItem[40];
				for (int i = 0; i < s.sceneButtons.Length; i++) s.sceneButtons[i] = new SceneMain_MenuItem();
			});
			List<string> rows = new List<string>();
			foreach (SceneMain_MenuItem item in menu.sceneButtons) rows.Add(item.buttonName);
			Assert.Contains("Btn_IssueSerial", rows);
			Assert.DoesNotContain("Btn_Serial", rows);

			string dates = "'start_date':'2026/01/01 00:00:00','end_date':'2026/12/01 00:00:00'";
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_ISSUE_SERIALS, "{'errorCode':0,'categoryData':[{'id':2,'name':'Collab'," + dates + "}]," +
				"'serialData':[{'category':2,'condition':'Clear 1','serial':'XYZ'," + dates + "},{'category':2,'condition':'Clear 2','serial':''," + dates + "},{'category':3,'serial':'Q'," + dates + "}]}");
			menu.OnPushButton("Btn_IssueSerial");
			TestGame.RunUntil(() => GameController.Instance.sceneWithNext == GameController.GameScene.MenuIssueSerial);
			Assert.Equal("Collab", GameWorkData.Instance.issueSerialCategoryData[0].name);
			IssueSerialData[] collab = GameWorkData.Instance.issueSerialData.FilterByCategoryID(2);
			Assert.Equal(new[] { "XYZ", "" }, System.Array.ConvertAll(collab, d => d.serial));
			Assert.Equal(new System.DateTime(2026, 12, 1), collab[1].end_date);

			// The list's answer: a serial picked is copied and told; a cancel (no row) copies nothing and tells nothing.
			MenuIssueSerialMain screen = TestUI.Screen<MenuIssueSerialMain>();
			UniClipboard.value = null;
			screen.OnSelectSerial(new MenuIssueSerialSelect.Result((MenuIssueSerialSelect.Item)null));
			EngineHost.Frame(0f);
			Assert.Null(TestUI.Dialog());
			Assert.Null(UniClipboard.value);
			screen.OnSelectSerial(new MenuIssueSerialSelect.Result(new MenuIssueSerialSelect.Item { serialData = collab[0] }));
			Assert.Equal("クリップボードにコピーしました。", TestUI.Press());
			Assert.Equal("XYZ", UniClipboard.value);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
