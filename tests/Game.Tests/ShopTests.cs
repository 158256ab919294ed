using System;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;
using static TestParts;

// J14: the item shop (buy and sell for credit, strengthening and customizing with their result animation, the war god,
// jewel and force-ticket exchanges) and J17: sponsors.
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
		using (Replies.Start(Helm(credit, ore), HelmRows()))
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

	// The strengthening tables: the helm gains 3 attack a level up to 5, each level costing 100 credits and one ore.
	static Dictionary<string, ConstBaseData[]> HelmRows()
	{
		List<ConstBaseData> levels = new List<ConstBaseData>();
		for (int lv = 1; lv <= 5; lv++)
		{
			ConstEquipLevelTable level = new ConstEquipLevelTable { id = lv, credit = 100 };
			level.baseNum[0] = 1;
			levels.Add(level);
		}
		return new Dictionary<string, ConstBaseData[]> {
			{ "SengokuEquip", new ConstBaseData[] { Replies.Row(new ConstSengokuEquipData { id = 40, name = "Helm", nMaxLevel = 5, nMaterialType = 1, nChangeAttack = 10, nAttackGrowth = 3 }) } },
			{ "EquipMaterialTable", new ConstBaseData[] { new ConstEquipMaterialTable { id = 1, materialCountID = 1, baseMaterial = 60 } } },
			{ "EquipLevelTable", levels.ToArray() },
			{ "Consumables", new ConstBaseData[] { Replies.Row(new ConstConsumablesData { id = 60, name = "Ore" }) } } };
	}

	// The player's data with the helm (uid 5) at this level, credit and ore.
	static string Helm(int credit, int ore, int level = 0)
	{
		return "{" + Replies.Self("\"crt\":" + credit) + ",\"ci\":[{\"id\":60,\"nm\":" + ore + "}],\"eq\":[{\"tp\":2,\"uid\":5,\"id\":40,\"lv\":" + level + "}]}";
	}

	// What the result animation reads besides the item: the player's level (the top bar) and its music.
	static Dictionary<string, ConstBaseData[]> WithResult(Dictionary<string, ConstBaseData[]> rows)
	{
		rows["SelfData"] = new ConstBaseData[] { new ConstSelfLevelData { id = 0, uExp = 100 } };
		rows["BGMResource"] = new ConstBaseData[] { new ConstBGMResource { id = (int)BGM_PACK_ID.Reinforce, filename = "bgm10" } };
		return rows;
	}

	// A strengthening or customizing screen as its scene holds it, awake and started: the title menu (resting: its
	// buttons are art), the top bar and the bottom menu (resting: its messages are art) with their parts, and what
	// wire adds. The server serves the result's music and effects; the effects are in the cache as the game's earlier
	// reads leave them.
	static T ResultScreen<T>(ReplyServer server, Action<T> wire) where T : SceneMainBase
	{
		MainScene();
		server.Bundle("sound/bgm/bgm10", "bgm10_intro.ogg", "bgm10_loop.ogg");
		server.Bundle("effect/pt/pt_common");
		foreach (string effect in new[] { "eff_p_0061", "eff_ui_halo2" })
		{
			server.Bundle("effect/pt/" + effect, effect + ".prefab");
			ResourceManager<GameObject, GameObject>.ResourceReadAsync read = SpriteEffectReader.Instance.Get(effect);
			TestGame.RunUntil(() => read.isFinish);
		}
		T screen = TestUI.Screen<T>(w => {
			GameObject menu = Child(w.gameObject, "SceneMenuRoot");
			SceneMenuRoot root = menu.AddComponent<SceneMenuRoot>();
			root.enabled = false;
			root.objTitleText = Label(menu, "Title");
			typeof(SceneMainBase).GetField("objSceneMenuRoot", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(w, menu);
			TopBar();
			CommonMenu bottom = Parts(Asleep<CommonMenu>());
			bottom.enabled = false;
			CommonMenu.Instance = bottom;
			wire(w);
			Parts(w);
		});
		screen.enabled = true;
		EngineHost.Frame(0f);
		return screen;
	}

	// The result page of strengthening and customizing: its effects are animations, the item shows as a frame with its
	// icon, the stats as texts revealed one after another.
	static GameObject ResultPage(GameObject screen)
	{
		ShopStrentheningResultAnimation page = Child(screen, "EffectPage").AddComponent<ShopStrentheningResultAnimation>();
		page.objAnimation = page.objAnimation_top = page.objAnimation_top2 = page.objAnimationBG = page.prefabTapHere = Animation("Effect");
		page.objWeaponFrame = EngineHost.Prefab("WeaponFrame", f => { f.AddComponent<SetSortingLayer>(); Part(f, "Icon").AddComponent<ItemIcon>(); });
		page.icon = Child(page.gameObject, "Icon");
		Part(page.icon, "Item").AddComponent<ItemIcon>();
		page.objParam = Child(page.gameObject, "Param");
		foreach (string name in new[] { "InfoWindow", "BaseParam", "Arrows", "Improve", "Param_Atk", "Param_HP", "Param_Spd", "Param_After_HP", "Param_After_Spd" })
			Part(page.objParam, name);
		Label(page.objParam, "Param_After_Atk");
		page.objWeaponParam = new[] { StatRow(page.gameObject), StatRow(page.gameObject) };
		return Parts(page).gameObject;
	}

	// Runs the result animation to its end (the stats revealed one by one) and taps it away.
	static void TapAwayResult(GameObject page)
	{
		TestGame.RunUntil(() => page.FindFromNameInChild("Improve").activeSelf);
		EngineHost.Frame(0.1f);
		page.GetComponent<ShopStrentheningResultAnimation>().OnMouseEvent_MouseDown(null);
	}

	// A weapon's stat row, before and after.
	static ShopTargetWeaponParam StatRow(GameObject parent)
	{
		ShopTargetWeaponParam row = Child(parent, "Stat").AddComponent<ShopTargetWeaponParam>();
		row.objParamText = Label(row.gameObject, "Now");
		row.objParamAfText = Label(row.gameObject, "After");
		return Parts(row);
	}

	// An equipment frame with its icon.
	static EquipItemFrame_SS Frame(GameObject parent, string name)
	{
		return Parts(Child(parent, name).AddComponent<EquipItemFrame_SS>());
	}

	// A weapon frame (the list's rows, the weapon customized) with its parts.
	static WeaponFrame Weapon(GameObject go)
	{
		Child(go, "Frame");
		return Parts(go.AddComponent<WeaponFrame>());
	}

	// A target panel's cost: the material template (its icon and count) and the box its copies go in.
	static GameObject Material(GameObject panel)
	{
		GameObject material = Child(panel, "Material");
		Part(material, "Icon").AddComponent<ItemIcon>();
		Part(material, "Param_Num");
		Child(panel, "CostBox");
		return material;
	}

	// A list the screen picks from, awake with its box; its rows are made from the item prefab.
	static T Picker<T>(GameObject screen, GameObject item) where T : MonoBehaviour
	{
		T list = Child(screen, typeof(T).Name).AddComponent<T>();
		typeof(T).GetField("listUI").SetValue(list, ListBox(list.gameObject));
		typeof(T).GetField("objectItem").SetValue(list, item);
		return list;
	}

	// P17: the strengthening screen sends the level chosen; the menus hide while the result animation shows the stats
	// before and after, the reply's data is taken, and the tap that ends it brings the menus back with the item at its
	// new level.
	[Fact]
	public void AStrengtheningIsSentAndShownByItsResultAnimation()
	{
		using (ReplyServer server = Replies.Start(Helm(1000, 9), WithResult(HelmRows())))
		{
			ShopStrengtheningMain main = ResultScreen<ShopStrengtheningMain>(server, w => {
				// The target panel with the parts it fills, its level buttons and level.
				ShopTargetItem target = Child(w.gameObject, "Target").AddComponent<ShopTargetItem>();
				target.txtIcon = Frame(target.gameObject, "TargetItem").gameObject;
				target.objImprovedItem = Frame(target.gameObject, "ImprovedItem").gameObject;
				target.objMaterial = Material(target.gameObject);
				foreach (string name in new[] { "Button_Min", "Button_Minus", "Button_Max", "Button_Plus", "Decide" })
					Child(target.gameObject, name).AddComponent<KTUIButton>();
				target.objButtonDecide = target.gameObject.FindFromNameInChild("Decide");
				target.objParamLv = Label(target.gameObject, "Param_Lv");
				w.objTarget = Parts(target);
				w.objSelection = Picker<WeaponSelectMain>(w.gameObject, EngineHost.Prefab("WeaponFrame", f => Weapon(f)));
				w.effectPage = ResultPage(w.gameObject);
			});
			main.SendMessage("OnSelectTarget", new SelectDlgBase<WeaponFrame, EquipItemData>.Result(GameData.Instance.equipItemData.GetItemFromUniqueID(5)));
			main.objTarget.SendMessage("OnPushButton", "Button_Plus");
			server.Reply(E_PROTOCOL.E_PROTOCOL_STRENGTHENING, "{\"errorCode\":0,\"gd\":" + Helm(800, 7, 2) + "}");
			main.SendMessage("OnPushButton", "Button_Confirm");
			TestGame.RunUntil(() => main.effectPage.activeSelf);
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_STRENGTHENING)[0];
			Assert.Equal(new[] { 5, 2 }, new[] { (int)sent["unTargetUID"], (int)sent["nLevel"] });
			Assert.False(CommonTopBar.Instance.gameObject.activeSelf);
			// Attack 10 with 3 a level: 16 after two levels.
			Assert.Equal("+16", Shown(main.effectPage.FindFromNameInChild("Param_After_Atk")));
			TapAwayResult(main.effectPage);
			Assert.False(main.effectPage.activeSelf);
			Assert.True(CommonTopBar.Instance.gameObject.activeSelf);
			Assert.Equal("+2", Shown(main.objTarget.objParamLv));
			Assert.Equal(new[] { 800, 7 }, new[] { GameData.Instance.selfData.nCredit, GameData.Instance.consumableData.GetConsumableCount(60) });
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	// P77: a customization is sent for the weapon and the one picked; its result shows the attack before and after
	// (50 and 70 with +20), and the weapon with nothing more to customize goes back to the weapon list.
	[Fact]
	public void ACustomizationIsSentAndShownByItsResultAnimation()
	{
		ConstWeaponCustomizeData bore = Replies.Row(new ConstWeaponCustomizeData { id = 3, name = "Bore" });
		bore.anItemID[0] = 61;
		bore.anItemCount[0] = 1;
		bore.anUpgradeID[0] = (int)ConstWeaponCustomizeData.UpgradeType.AttackFlat;
		bore.anUpgradeValue[0] = 20;
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"crt\":5000") + ",\"ci\":[{\"id\":61,\"nm\":1}],\"eq\":[{\"tp\":1,\"uid\":8,\"id\":7}]}", WithResult(new Dictionary<string, ConstBaseData[]> {
			{ "Weapon", new ConstBaseData[] { Replies.Row(new ConstWeaponData { id = 7, name = "Rifle", nIcon = 5, nAttack = 50, nCustomizeLimit = 3 }) } },
			{ "ItemIconKind", new ConstBaseData[] { new ConstItemIconKind { id = 5, nItemIconCategory = (int)ConstItemIconKind.eCategory.eCategory_Weapon, nItemIconKindID = 5 } } },
			{ "WeaponCustomize", new ConstBaseData[] { bore } },
			{ "Consumables", new ConstBaseData[] { Replies.Row(new ConstConsumablesData { id = 61, name = "Barrel" }) } } })))
		{
			ShopCustomizeMain main = ResultScreen<ShopCustomizeMain>(server, w => {
				ShopTargetWeapon target = Child(w.gameObject, "Target").AddComponent<ShopTargetWeapon>();
				target.objWeaponFrameNow = Frame(target.gameObject, "WeaponFrameNow");
				target.objWeaponFrameAf = Frame(target.gameObject, "WeaponFrameAf");
				target.objWeaponParam = new[] { StatRow(target.gameObject), StatRow(target.gameObject) };
				target.objMaterial = Material(target.gameObject);
				w.objTarget = Parts(target);
				w.objSelection = Picker<WeaponSelectMain>(w.gameObject, EngineHost.Prefab("WeaponFrame", f => Weapon(f)));
				w.objCustomization = Picker<ShopCustomizeSelect>(w.gameObject, EngineHost.Prefab("Customize", f => Parts(f.AddComponent<ShopCustomizeItem>())));
				w.objCustomizeWeapon = Weapon(Child(w.gameObject, "Weapon"));
				w.effectPage = ResultPage(w.gameObject);
			});
			main.SendMessage("OnSelectTarget", new SelectDlgBase<WeaponFrame, EquipItemData>.Result(GameData.Instance.equipItemData.GetItemFromUniqueID(8)));
			main.SendMessage("OnSelectCustomize", new SelectDlgBase<ShopCustomizeItem, ShopCustomizeSelect.Item>.Result(new ShopCustomizeSelect.Item { nCustomizeID = 3 }));
			Assert.True(main.objButtonConfirm.enable);
			server.Reply(E_PROTOCOL.E_PROTOCOL_CUSTOMIZE, "{\"errorCode\":0,\"gd\":{" + Replies.Self("\"crt\":2300") + ",\"ci\":[],\"eq\":[{\"tp\":1,\"uid\":8,\"id\":7,\"wc\":[3]}]}}");
			main.SendMessage("OnPushButton", "Button_Confirm");
			TestGame.RunUntil(() => main.effectPage.activeSelf);
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_CUSTOMIZE)[0];
			Assert.Equal(new[] { 8, 3 }, new[] { (int)sent["unTargetUID"], (int)sent["nCustomizeID"] });
			ShopTargetWeaponParam attack = main.effectPage.GetComponent<ShopStrentheningResultAnimation>().objWeaponParam[0];
			Assert.Equal(new[] { "50", "70" }, new[] { Shown(attack.objParamText), Shown(attack.objParamAfText) });
			TapAwayResult(main.effectPage);
			Assert.True(CommonTopBar.Instance.gameObject.activeSelf);
			Assert.Equal(70, ((EquipItemData.Weapon)GameData.Instance.equipItemData.GetItemFromUniqueID(8)).GetAttack());
			Assert.Equal((int)ShopCustomizeMain.E_PAGES.SELECTION, typeof(ShopCustomizeMain).GetField("nCurrentPage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main));
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	// P99: the war god screen opens its list; the one picked and confirmed is kept as the one chosen, which the list
	// then shows in use, and is sent.
	[Fact]
	public void AWarGodPickedFromTheListIsSent()
	{
		using (ReplyServer server = Replies.Start("{\"wg\":[{\"id\":1,\"lv\":3}]}", new Dictionary<string, ConstBaseData[]> { { "WarGod", new ConstBaseData[] {
			new ConstWarGodData { id = 1, name = "Ares", rubi = "", effect = "", lore = "", nSortID = 1 }, new ConstWarGodData { id = 2, name = "Zeus", rubi = "", effect = "", lore = "", nSortID = 2 } } } }))
		{
			MainScene();
			ShopWarGod main = TestUI.Screen<ShopWarGod>(w => w.prefabPlayerSelectSObject = EngineHost.Prefab("WarGodSelect", p => {
				WarGodSelectMain list = p.AddComponent<WarGodSelectMain>();
				list.mode = WarGodSelectMain.Mode.ShowAll;
				list.listUI = ListBox(p);
				list.objectItem = EngineHost.Prefab("WarGodFrame", f => {
					WarGodFrame frame = f.AddComponent<WarGodFrame>();
					frame.objDisableText = Label(f, "DisableText");
					Parts(frame);
				});
				Parts(list);
			}));
			main.enabled = true;
			EngineHost.Frame(0f);
			WarGodSelectMain select = UnityEngine.Object.FindObjectOfType<WarGodSelectMain>();
			select.SendMessage("OnPushButton", "Item_1");
			server.Reply(E_PROTOCOL.E_PROTOCOL_SET_WARGOD, "{\"errorCode\":0,\"gd\":{}}");
			select.SendMessage("OnPushButton", "Button_Confirm");
			TestGame.RunUntil(() => server.Requests(E_PROTOCOL.E_PROTOCOL_SET_WARGOD).Count > 0 && !KTUIRoot.isProcessingActive());
			Assert.Equal(1, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_SET_WARGOD)[0]["wg"]);
			Assert.Equal(1, GameWorkData.Instance.nSelectedWarGod);
			Assert.Equal("選択中", Shown(select.listUI.gameObject.FindFromNameInChild("Item_1").FindFromNameInChild("DisableText")));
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
