using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

// J14: the item shop (buy and sell for credit, jewel and force-ticket exchanges) and J17: sponsors.
public class ShopTests
{
	static GameObject Counts(GameObject screen)
	{
		foreach (string name in new[] { "Count_Param", "Count_Max" })
			new GameObject(name).transform.parent = screen.transform;
		return screen;
	}

	[Fact]
	public void TheCreditShopBuysAndSellsThroughTheServer()
	{
		ConstConsumablesData potionRow = Replies.Row(new ConstConsumablesData { id = 5, name = "Potion", nPrice = 150, nEnableStackNum = 99 });
		ConstWeaponData bladeRow = Replies.Row(new ConstWeaponData { id = 7, name = "Blade", nPrice = 1234 });
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"crt\":1000,\"il\":50") + ",\"ci\":[],\"eq\":[],\"sh\":{\"co\":[],\"we\":[],\"se\":[],\"nipt\":" + Replies.Now + "}}",
			new Dictionary<string, ConstBaseData[]> { { "Consumables", new ConstBaseData[] { potionRow } }, { "Weapon", new ConstBaseData[] { bladeRow } } }))
		{
			ConstConsumablesData potion = ConstData.Instance.consumablesData[5];
			ConstWeaponData blade = ConstData.Instance.weaponData[7];
			ShopSelectMain buyList = new GameObject("ShopList").AddComponent<ShopSelectMain>();
			buyList.UI_List = TestUI.List("List");
			buyList.arListType = new[] { ShopSelectMain.E_LIST_TYPE.CONSUMABLE };
			ShopCreditMain buy = TestUI.Screen<ShopCreditMain>(w => { w.shopList = buyList.gameObject; Counts(w.gameObject); });

			server.Reply(E_PROTOCOL.E_PROTOCOL_BUY_CONSUMABLE, "{\"errorCode\":0,\"gd\":{" + Replies.Self("\"crt\":550,\"il\":50") + ",\"ci\":[{\"id\":5,\"nm\":3}]}}");
			GameController.Instance.StartCoroutine(buy.SendBuyConsumable(potion, 3));
			Assert.Equal("Potion\n3個を購入しました。", TestUI.Press());
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_BUY_CONSUMABLE)[0];
			Assert.Equal(new[] { 5, 3 }, new[] { (int)sent["id"], (int)sent["nm"] });
			Assert.Equal(new[] { 3, 550 }, new[] { GameData.Instance.consumableData.GetConsumableCount(5), GameData.Instance.selfData.nCredit });

			server.Reply(E_PROTOCOL.E_PROTOCOL_BUY_WEAPON, "{\"errorCode\":0,\"gd\":{" + Replies.Self("\"crt\":50,\"il\":50") + ",\"eq\":[{\"tp\":1,\"uid\":90,\"id\":7}]}}");
			GameController.Instance.StartCoroutine(buy.SendBuyEquip(blade));
			Assert.Equal("Blade\n1個を購入しました。", TestUI.Press());
			sent = server.Requests(E_PROTOCOL.E_PROTOCOL_BUY_WEAPON)[0];
			Assert.Equal(new[] { 7, (int)EquipItemData.ClassType.Weapon }, new[] { (int)sent["id"], (int)sent["tp"] });

			SellSelectMain sellList = new GameObject("SellList").AddComponent<SellSelectMain>();
			sellList.UI_List = TestUI.List("List");
			sellList.arListType = new[] { ShopSelectMain.E_LIST_TYPE.CONSUMABLE };
			ShopSellMain sell = TestUI.Screen<ShopSellMain>(w => { w.shopList = sellList.gameObject; Counts(w.gameObject); });
			server.Reply(E_PROTOCOL.E_PROTOCOL_SELL_CONSUMABLE, "{\"errorCode\":0,\"gd\":{" + Replies.Self("\"crt\":95,\"il\":50") + ",\"ci\":[]}}");
			GameController.Instance.StartCoroutine(sell.SendSellConsumable(potion, 3));
			Assert.Equal("Potion\n3個を売却しました。", TestUI.Press());
			sent = server.Requests(E_PROTOCOL.E_PROTOCOL_SELL_CONSUMABLE)[0];
			Assert.Equal(new[] { 5, 3 }, new[] { (int)sent["id"][0], (int)sent["nm"][0] });
			Assert.Equal(95, GameData.Instance.selfData.nCredit);

			// A sale pays a tenth of the price (1234 gives 123, which just reaches the credit cap: no question); one
			// that would pass the cap (150 * 0.1 * 3 = 45) asks first, and a "no" sends nothing.
			GameData.Instance.selfData.nCredit = 99999999 - 123;
			GameController.Instance.StartCoroutine(sell.SendSellEquip(GameData.Instance.equipItemData.GetItemFromUniqueID(90)));
			Assert.Equal("Bladeを売却しました。", Sell(server, "\"eq\":[]"));
			Assert.Equal(90, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_SELL_WEAPON)[0]["aunUID"][0]);
			GameData.Instance.selfData.nCredit = 99999999 - 44;
			GameController.Instance.StartCoroutine(sell.SendSellConsumable(potion, 3));
			Assert.Equal("所持クレジットが\n上限をオーバーします。\n\n上限を超えた分は\n消失します。\n本当によろしいですか？", TestUI.Press("Cancel"));
			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_SELL_CONSUMABLE));
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	// Strengthening offers as many levels as the credit and the materials, summed level by level, pay for; the
	// next level is shown but cannot be bought.
	[Theory]
	[InlineData(250, 3, 2, 3)]
	[InlineData(1000, 3, 3, 4)]
	[InlineData(1000, 9, 5, 5)]
	public void StrengtheningGoesAsFarAsCreditAndMaterialsAllow(int credit, int ore, int upgradable, int selectable)
	{
		List<ConstBaseData> levels = new List<ConstBaseData>();
		for (int lv = 1; lv <= 5; lv++)
		{
			ConstEquipLevelTable level = new ConstEquipLevelTable { id = lv, credit = 100 };
			level.baseNum[0] = 1;
			levels.Add(level);
		}
		using (Replies.Start("{" + Replies.Self("\"crt\":" + credit) + ",\"ci\":[{\"id\":60,\"nm\":" + ore + "}],\"eq\":[{\"tp\":2,\"uid\":5,\"id\":40}]}",
			new Dictionary<string, ConstBaseData[]> {
			{ "SengokuEquip", new ConstBaseData[] { Replies.Row(new ConstSengokuEquipData { id = 40, name = "Helm", nMaxLevel = 5, nMaterialType = 1 }) } },
			{ "EquipMaterialTable", new ConstBaseData[] { new ConstEquipMaterialTable { id = 1, materialCountID = 1, baseMaterial = 60 } } },
			{ "EquipLevelTable", levels.ToArray() },
			{ "Consumables", new ConstBaseData[] { Replies.Row(new ConstConsumablesData { id = 60, name = "Ore" }) } } }))
		{
			// The upgrade panel with its level buttons; the rest of it is art (it does not start).
			GameObject panel = new GameObject("Target");
			panel.SetActive(false);
			ShopTargetItem target = panel.AddComponent<ShopTargetItem>();
			target.enabled = false;
			Dictionary<string, KTUIButton> buttons = new Dictionary<string, KTUIButton>();
			foreach (string name in new[] { "Button_Min", "Button_Minus", "Button_Max", "Button_Plus" })
			{
				GameObject button = new GameObject(name);
				button.transform.parent = panel.transform;
				buttons[name] = button.AddComponent<KTUIButton>();
			}
			panel.SetActive(true);
			target.itemData = GameData.Instance.equipItemData.GetItemFromUniqueID(5);
			target.nLevel = upgradable - 1;
			Assert.False(buttons["Button_Max"].disable || buttons["Button_Plus"].disable);
			target.nLevel = upgradable;
			Assert.True(buttons["Button_Max"].disable);
			Assert.Equal(upgradable == selectable, buttons["Button_Plus"].disable);
			target.nLevel = selectable;
			Assert.True(buttons["Button_Plus"].disable);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	static string Sell(ReplyServer server, string gd)
	{
		server.Reply(E_PROTOCOL.E_PROTOCOL_SELL_WEAPON, "{\"errorCode\":0,\"gd\":{" + gd + "}}");
		return TestUI.Press();
	}

	[Fact]
	public void JewelsAndForceTicketsAreExchangedThroughTheServer()
	{
		ConstPlayerData nobu = Replies.Row(new ConstPlayerData { id = 31, name = "Nobu" });
		ConstJewelPlayerData offer = Replies.Row(new ConstJewelPlayerData { id = 4, playerID = 31, price = 100, exchangeMax = 5 });
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"et\":250,\"pl\":10") + ",\"pl\":[],\"sh\":{\"je\":[4],\"jeid\":[4],\"jec\":[4],\"nipt\":" + Replies.Now + "}}",
			new Dictionary<string, ConstBaseData[]> { { "PlayerData", new ConstBaseData[] { nobu } }, { "JewelPlayer", new ConstBaseData[] { offer } } }))
		{
			// 250 jewels buy two at 100, but only one of the five allowed is left: no count is asked.
			ShopJewelMain jewel = TestUI.Screen<ShopJewelMain>();
			jewel.gameObject.SendMessage("OnPurchase", new[] { 4, 100 });
			Assert.Equal("勾玉100で\nNobu\nと交換します\nよろしいですか？", TestUI.Press());
			server.Reply(E_PROTOCOL.E_PROTOCOL_JEWEL_EXCHANGE, "{\"errorCode\":0,\"gd\":{" + Replies.Self("\"et\":150,\"pl\":10") + "}}");
			Assert.Equal("Nobuを\n獲得しました。", TestUI.Press());
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_JEWEL_EXCHANGE)[0];
			Assert.Equal(new[] { 4, 1 }, new[] { (int)sent["id"], (int)sent["count"] });
			Assert.Equal(150, GameData.Instance.selfData.nEmployTicket);

			// The force-ticket exchange opens only with a list from the server.
			List<string> loaded = new List<string>();
			EngineHost.RegisterScene("ShopForceTicket", () => loaded.Add("ShopForceTicket"));
			ShopMain shop = TestUI.Screen<ShopMain>();
			server.Reply(E_PROTOCOL.E_PROTOCOL_FORCE_EVENT_TICKET_EXCHANGE, "{\"errorCode\":0,\"ed\":[]}");
			shop.gameObject.SendMessage("OnPushButton", "Button_ShopForceTicket");
			Assert.Equal("交換対象の取得に失敗しました。\nエラーコード：0", TestUI.Press());
			server.Reply(E_PROTOCOL.E_PROTOCOL_FORCE_EVENT_TICKET_EXCHANGE, "{\"errorCode\":0,\"ed\":[{\"eid\":8,\"num\":1,\"cost\":5,\"sd\":" + Replies.Now + ",\"ed\":" + Replies.Now + "}]}");
			shop.gameObject.SendMessage("OnPushButton", "Button_ShopForceTicket");
			TestGame.RunUntil(() => loaded.Count > 0);
			Assert.Equal(8, GameWorkData.Instance.forceTicketExchangeList[0].nExchangeID);
			sent = server.Requests(E_PROTOCOL.E_PROTOCOL_FORCE_EVENT_TICKET_EXCHANGE)[1];
			Assert.Equal(new[] { 0, 1 }, new[] { (int)sent["eid"], (int)sent["et"] });
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	// J17: the sponsor data is fetched before the sponsor screen opens; ending a contract early costs 3 stones and
	// sends the whole setting; an investment raises the level the server gives back.
	[Fact]
	public void SponsorsAreContractedAndInvestedInThroughTheServer()
	{
		ConstSponsorData acme = Replies.Row(new ConstSponsorData { id = 2, name = "Acme", nMaxLevel = 5 });
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"crt\":5000,\"st\":10") + "}", new Dictionary<string, ConstBaseData[]> { { "Sponsor", new ConstBaseData[] { acme } } }))
		{
			List<string> loaded = new List<string>();
			EngineHost.RegisterScene("SetupSponsor", () => loaded.Add("SetupSponsor"));
			string contacts = "[{\"id\":2,\"dy\":3},{},{},{},{},{}]";
			server.Reply(E_PROTOCOL.E_PROTOCOL_GETDATA, "{\"errorCode\":0,\"gd\":{\"sp\":{\"lt\":[{\"id\":2,\"lv\":1,\"sl\":100}],\"nm\":" + contacts + ",\"xn\":4}}}");
			TestUI.Screen<ShopMain>().gameObject.SendMessage("OnPushButton", "Button_ShopSponsorLevelup");
			TestGame.RunUntil(() => loaded.Count > 0);
			Assert.Equal(GameController.GameScene.SetupSponsorLevelup, GameController.Instance.sceneWithNext);
			Assert.Equal("sp", (string)server.Requests(E_PROTOCOL.E_PROTOCOL_GETDATA)[0]["getList"][0]);
			SponsorSettingOne contract = GameData.Instance.sponsorData.normalContacts[0];
			Assert.Equal("Acme", contract.sponsor.name);

			new GameObject("ShopEventListener").AddComponent<ShopEventListener>();
			KTUIRoot.Instance.paymentYesNoObject = TestUI.Dialog<ShopBillingYesNo>("PaymentYesNo");
			SetupSponsorMain main = TestUI.Screen<SetupSponsorMain>(w => {
				// The title menu and the lists are art: they rest.
				GameObject rest = new GameObject("Rest");
				rest.SetActive(false);
				typeof(SceneMainBase).GetField("sceneMenuRoot", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(w, rest.AddComponent<SceneMenuRoot>());
				w.sponsorSelect = rest.AddComponent<SponsorSelect>();
				w.sponsorLevelup = rest.AddComponent<SponsorLevelup>();
			});

			GameController.Instance.StartCoroutine(main.OnSelectSponsor(new SelectDlgBase<SponsorSelectItem, SponsorSelectItem.ListData>.Result(new SponsorSelectItem.ListData(true, 0))));
			Assert.Equal("貴石3個ですぐに契約解除しますか？\n(現在の貴石所持数：10)", ((ShopBillingYesNo)TestUI.Open()).strWarning);
			server.Reply(E_PROTOCOL.E_PROTOCOL_SET_SPONSOR_SETTING, "{\"errorCode\":0,\"st\":7,\"sp\":{\"nm\":[{},{},{},{},{},{}],\"xn\":4}}");
			TestUI.Press();
			Assert.Equal("貴石を 3個使用して【Acme】との契約を解除しました。", TestUI.Press());
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_SET_SPONSOR_SETTING)[0];
			Assert.Equal(new[] { 3, 0, 6 }, new[] { (int)sent["us"], (int)sent["sp"]["nm"][0]["id"], sent["sp"]["nm"].Count });
			Assert.Equal(7, GameData.Instance.selfData.nStone);
			Assert.Null(GameData.Instance.sponsorData.normalContacts[0].sponsor);

			SponsorDataOne sponsor = GameData.Instance.sponsorData.sponsorList[0];
			GameController.Instance.StartCoroutine(main.OnSponsorLevelup(new SponsorLevelup.Result(sponsor, 3)));
			Assert.Equal("【Acme】に\n投資を行います。\nよろしいですか？", TestUI.Press());
			server.Reply(E_PROTOCOL.E_PROTOCOL_SPONSOR_LEVELUP, "{\"errorCode\":0,\"cr\":4000,\"sp\":{\"id\":2,\"lv\":3,\"sl\":300}}");
			Assert.Equal("【Acme】のレベルが\n3に上がりました。", TestUI.Open().text);
			sent = server.Requests(E_PROTOCOL.E_PROTOCOL_SPONSOR_LEVELUP)[0];
			Assert.Equal(new[] { 2, 3 }, new[] { (int)sent["id"], (int)sent["lv"] });
			Assert.Equal(new[] { 3, 300, 4000 }, new[] { sponsor.nLevel, GameData.Instance.sponsorData.GetTotalSalary(), GameData.Instance.selfData.nCredit });
		}
		Assert.Empty(EngineHost.Exceptions);
	}
}
