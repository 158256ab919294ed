using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

// J9-J13: formation and leader, training and succession, class change / enlighten / reset, reiso and
// promote, roster and inventory. Each job runs through its screens' own decide methods: the request goes through
// AsyncProcess_Network to the test's server, the screen applies the answer and shows its dialog or changes scene.
// Selection pages and list rows are art: a test sets what they would hand the screen. Then the rules the jobs rest on.
public class CorpsTests
{
	// Units (uid = id of the row): A rare 3, B rare 2, C rare 1 of A's family, D a second copy of A.
	const string A = "{'uid':1,'id':1,'lv':1,'job_id':1,'job_rank':1}";
	const string B = "{'uid':2,'id':2,'lv':10,'job_id':1,'job_rank':1,'pv':[5,0,0,0,0],'fpv':[true,false,false,false,false]}";
	const string C = "{'uid':3,'id':3,'lv':20,'job_id':2,'job_rank':1,'pv':[5,0,0,0,0],'fpv':[true,false,false,false,false]}";
	const string D = "{'uid':4,'id':1,'lv':1,'job_id':1,'job_rank':1}";
	const string Self = "'slf':{'crt':50000,'st':30,'pl':4,'ld':1,'cl':20,'pfs':[false,false,false,false],'afs':[0,0,0,0]}";

	static string J(string json)
	{
		return json.Replace('\'', '"');
	}

	static T Reply<T>(string json) where T : NetworkRecieveData
	{
		T reply = JsonMapper.ToObject<T>(J(json));
		Assert.Equal(0, reply.errorCode);
		return reply;
	}

	static JsonData Sent(NetworkSendData send)
	{
		return JsonMapper.ToObject(JsonMapper.ToJson(send));
	}

	static PlayerData Unit(ulong uid)
	{
		return GameData.Instance.playerData.GetPlayerFromUniqueID(uid);
	}

	// A fresh game with its main scene and the test's server, the master rows these jobs read, and the user's data as
	// login's reply gives it (extra game-data fields in gd; players, formations, campaigns and items start as A-D and none).
	static ReplyServer Start(string gd = "")
	{
		var levels = new List<ConstBaseData>();
		for (int i = 1; i <= 60; i++) levels.Add(new ConstPlayerLevel { id = i, unExp = 1000 });
		var rarity = new List<ConstBaseData>();
		for (int i = 1; i <= 4; i++) rarity.Add(new ConstPlayerRarity { id = i, enlightenGainSame = 100 * i, enlightenGainDiff = 50 * i });
		var effects = new List<ConstBaseData>();
		for (int i = 1; i <= 18; i++) effects.Add(new ConstEffectConversionTable { id = i });
		var costDown = new ConstPassiveSkill { id = 6 };
		costDown.effect[0] = new ConstPassiveSkill.Effect((int)PassiveSkillEffectID.DecreaseCost, 2);
		var assistUp = new ConstPassiveSkill { id = 7 };
		assistUp.effect[0] = new ConstPassiveSkill.Effect((int)PassiveSkillEffectID.IncreaseSucceedPassiveRate, 3);
		foreach (string part in new[] { "'pl':[" + A + "," + B + "," + C + "," + D + "]", "'fm':[]", "'ded':[]", "'ci':[]" })
			if (!gd.Contains(part.Substring(0, 5))) gd += "," + part;
		return Replies.Start(J("{" + Self + gd + "}"), new Dictionary<string, ConstBaseData[]> {
			{ "PlayerData", new ConstBaseData[] {
				Replies.Row(new ConstPlayerData { id = 1, name = "A", nRare = 3, nSameID = 1, nJobID = 1, nCost = 5, nBaseHP = 100, nBaseAttack = 50, nBaseSpeed = 10, nMaxPassive = 4 }),
				Replies.Row(new ConstPlayerData { id = 2, name = "B", nRare = 2, nSameID = 2, nJobID = 1, nCost = 3, nMaxPassive = 4 }),
				Replies.Row(new ConstPlayerData { id = 3, name = "C", nRare = 1, nSameID = 1, nJobID = 2, nCost = 2, nMaxPassive = 4 }),
				Replies.Row(new ConstPlayerData { id = 4, name = "E", nRare = 2, nSameID = 4, nJobID = 1, nCost = 3, nMaxPassive = 2 }) } },
			{ "PlayerLevel", levels.ToArray() },
			{ "PlayerRarity", rarity.ToArray() },
			{ "JobData", new ConstBaseData[] {
				new ConstJobData { id = 1, name = "Foot", explain = "", nType = 1, nEnableJobID1 = new[] { 2, 0, 0 } },
				new ConstJobData { id = 2, name = "Lancer", explain = "", nType = 2, nPassive2 = new[] { 6, 0 } } } },
			{ "PassiveSkill", new ConstBaseData[] { new ConstPassiveSkill { id = 0 }, new ConstPassiveSkill { id = 5, rarity = 3 }, costDown, assistUp } },
			{ "PlayerPromote", new ConstBaseData[] { new ConstPlayerPromote { id = 1, promotePlayerID = 3, materialPlayerID1 = 2, materialExp1 = 3000, materialPlayerID2 = 3, materialExp2 = 500 } } },
			{ "Consumables", new ConstBaseData[] { Replies.Row(new ConstConsumablesData { id = 0 }), Replies.Row(new ConstConsumablesData { id = 41, name = "Elixir", nEnableStackNum = 99 }) } },
			{ "Weapon", new ConstBaseData[] { Replies.Row(new ConstWeaponData { id = 7, name = "Blade", nSkillID = 1, uEnableJob = 1, nChangeSpeed = 2 }),
				Replies.Row(new ConstWeaponData { id = 8, name = "Spear", nSkillID = 1, uEnableJob = 1, nChangeSpeed = 5 }) } },
			{ "WeaponSkill", new ConstBaseData[] { Replies.Row(new ConstPlayerSkill { id = 1 }) } },
			{ "ShopItem", new ConstBaseData[] { Replies.Row(new ConstShopItemData { id = 7, name = "Unit slots", nKind = (int)ConstShopItemData.E_KIND.PLAYER_LIMIT_LEVEL_UP, nValue = 5, nPrice = 10 }) } },
			{ "DungeonList", new ConstBaseData[] { new ConstDungeonCategory { id = 2, name = "" } } },
			{ "EffectConversionTable", effects.ToArray() },
			{ "BGMResource", new ConstBaseData[] { new ConstBGMResource { id = (int)BGM_PACK_ID.Training, filename = "bgm07" } } },
		});
	}

	// The main scene's readers and the art bundles they fetch here (blank): these effects and the unit face.
	static void Art(ReplyServer server, params string[] effects)
	{
		TestParts.MainScene();
		foreach (string effect in effects) server.Bundle("effect/pt/" + effect, effect + ".prefab");
		server.Bundle("face/stl_general_s_0000", "stl_general_s_0000.png");
	}

	// What a selection page hands its screen (a private field of the screen).
	static void Set(object screen, string field, object value)
	{
		screen.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, value);
	}

	// Records the scenes the flow loads by these names (Loaded waits for the next one and the change's end).
	static List<string> Scenes(params string[] names)
	{
		List<string> loaded = new List<string>();
		foreach (string name in names)
		{
			string scene = name;
			EngineHost.RegisterScene(scene, () => loaded.Add(scene));
		}
		return loaded;
	}

	static void Loaded(List<string> loaded, int count)
	{
		TestGame.RunUntil(() => loaded.Count >= count && !GameController.Instance.isChangingScene);
	}

	// A unit list page (PlayerSelectSMain) with its list box and a row per unit (a row's frame is made when seen); it
	// wakes but does not start.
	static PlayerSelectSMain UnitList()
	{
		GameObject page = new GameObject("PlayerSelect");
		page.SetActive(false);
		PlayerSelectSMain list = page.AddComponent<PlayerSelectSMain>();
		list.enabled = false;
		list.listUI = TestParts.ListBox(page);
		list.objHaveParamNum = TestParts.Child(page, "HaveNum");
		list.objHaveParamMax = TestParts.Child(page, "HaveMax");
		list.objectItem = EngineHost.Prefab("PlayerItem", row => row.AddComponent<PlayerFrameSN_ListItem>());
		page.SetActive(true);
		return list;
	}

	// A unit's face (PlayerFace) with its icon.
	static PlayerFace Face(GameObject parent, string name)
	{
		PlayerFace face = TestParts.Child(parent, name).AddComponent<PlayerFace>();
		face.faceIcon = TestParts.Part(face.gameObject, "Face").AddComponent<FaceIcon>();
		face.frames = new PlayerFace.Frame[0];
		return face;
	}

	static TrainingAnimationMain s_Animation;

	// The TrainingAnimation scene: its main with the cut-in (target, mentors with their colliders), the background and
	// the result frame; the other prefabs are SpriteStudio clips, which end at once.
	static void TrainingAnimation()
	{
		s_Animation = TestUI.Screen<TrainingAnimationMain>(w => {
			GameObject cutIn = TestParts.Child(w.gameObject, "TrainingAnimation");
			cutIn.SetActive(false);
			TestParts.Child(cutIn, "Target").AddComponent<TrainingTarget>();
			Face(cutIn, "TargetFace");
			foreach (string food in new[] { "BigFood", "Food" })
				Face(TestParts.Child(cutIn, food), "Face").transform.parent.gameObject.AddComponent<BoxCollider2D>();
			cutIn.AddComponent<TrainingAnimation>();
			cutIn.SetActive(true);
			w.objTrainingAnimation = cutIn;
			w.objBG = TestParts.Child(w.gameObject, "BG");
			w.objBG.AddComponent<SetSortingLayer>();
			w.prefabTrainingPlayerFrame = EngineHost.Prefab("TrainingPlayerFrame", f => {
				TrainingPlayerFrame frame = TestParts.Parts(f.AddComponent<TrainingPlayerFrame>());
				frame.objExpBar.AddComponent<KTUIBar>();
				frame.objAddExpBar.AddComponent<KTUIBar>();
			});
			TestParts.Parts(w);
		});
		s_Animation.enabled = true;
	}

	// ---- J9 formation and leader ---------------------------------------------------------------------------

	[Fact]
	public void DecksAndTheLeaderAreSavedThroughTheServer()
	{
		string decks = "'fm':[{'f_index':0,'fm':[{'pid':1,'pos':4},{'pid':9,'pos':5}],'sid':[2,99,0]},{'f_index':1,'fm':[{'pid':3,'pos':0}]}," +
			"{'f_index':2,'fm':[{'pid':4,'pos':0}]},{'f_index':3,'fm':[{'pid':2,'pos':0}]},{'f_index':4,'fm':[{'pid':1,'pos':0}]}]";
		using (ReplyServer server = Start("," + decks))
		{
			Art(server, "pt_common", "eff_ui_high_levelmode", "eff_ui_demonicon", "eff_p_0069", "eff_p_0106", "eff_ui_formationline", "eff_ui_formationback");
			List<string> loaded = Scenes("SetupCorps");
			// The five decks as the scene holds deck 0 (the others are its copies), with their title marks.
			SetupCorpsFormationMain formation = TestUI.Screen<SetupCorpsFormationMain>(w => {
				w.Deck[0] = TestParts.Child(w.gameObject, "Deck_0");
				PlayerSet_Formation deck = w.formationScript_all[0] = w.Deck[0].AddComponent<PlayerSet_Formation>();
				deck.enabled = false;
				deck.objectCostNow = TestParts.Child(w.Deck[0], "CostNow");
				deck.objectCostNow.AddComponent<KTUILimitedNumber>();
				deck.objectCostMax = TestParts.Part(w.Deck[0], "CostMax");
				TestParts.Child(w.Deck[0], "Button_CostLimitBreak");
				w.objDeckTitlePoint[0] = TestParts.Child(w.gameObject, "DeckTitle_Point_0");
				w.objDeckTitlePointOn[0] = TestParts.Child(w.gameObject, "DeckTitle_Point_On_0");
				w.objRemoveAllButton = TestParts.Child(w.gameObject, "Button_RemoveAll");
				w.objRemoveAllButton.AddComponent<KTUIButton>();
			});
			// On to deck 2 and decide: every deck is sent, the unit no longer owned and the stale sub left out.
			GameController.Instance.StartCoroutine(formation.OnPushButton("RightArrowButton"));
			server.Reply(E_PROTOCOL.E_PROTOCOL_SETDATA, J("{'errorCode':0,'gd':{" + decks.Replace(",{'pid':9,'pos':5}],'sid':[2,99,0]", "],'sid':[2]") + "}}"));
			GameController.Instance.StartCoroutine(formation.OnPushButton("Decide"));
			Loaded(loaded, 1);
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_SETDATA)[0];
			Assert.Equal(1, (int)sent["nSelectedFormation"]);
			Assert.Equal("{\"pid\":1,\"pos\":4}", sent["gd"]["fm"][0]["fm"][0].ToJson());
			Assert.Null(sent["gd"]["fm"][0]["fm"][1]);
			Assert.Equal(new[] { 2, 0, 0 }, JsonMapper.ToObject<int[]>(sent["gd"]["fm"][0]["sid"].ToJson()));
			Assert.Equal(2, GameData.Instance.formationData[0].allMemberValidCount());

			// The leader: a unit picked in the list is sent; the screen shows the leader the reply names.
			SetupCorpsLeaderMain leader = TestUI.Screen<SetupCorpsLeaderMain>(w => {
				PlayerFrameSN face = TestParts.Child(w.gameObject, "PlayerFace").AddComponent<PlayerFrameSN>();
				face.scriptFace = TestParts.Part(face.gameObject, "Face").AddComponent<FaceIcon>();
				face.objJobIcon = TestParts.Part(face.gameObject, "JobIcon");
				face.objRock = TestParts.Child(face.gameObject, "Rock");
				for (int rank = 1; rank <= 4; rank++) TestParts.Child(face.gameObject, "DecRank" + rank);
				foreach (string param in new[] { "Param_HP_New", "Param_Attack_New", "Param_Speed_New" }) TestParts.Child(w.gameObject, param);
				w.playerSelect = UnitList();
			});
			leader.OnSelectPlayerGrid(Unit(2));
			server.Reply(E_PROTOCOL.E_PROTOCOL_SET_LEADER, J("{'errorCode':0,'gd':{'slf':{'ld':2,'pfs':[false,false,false,false],'afs':[0,0,0,0]}}}"));
			leader.gameObject.SendMessage("OnPushButton", "Button_Confirm");
			Assert.Equal("Bをリーダーにしました", TestUI.Press());
			Assert.Equal(2, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_SET_LEADER)[0]["uid"]);
			Assert.True(GameData.Instance.selfData.IsLeader(Unit(2)));
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FormationModesOwnTheirBlocksAndAnExpeditionDeckCannotBeCleared()
	{
		using (Start())
		{
			int[] starts = new int[5];
			GameWorkData.Instance.isForceEventFormation = true;
			starts[1] = GameData.Instance.FormationStartIndex;
			GameWorkData.Instance.isEventFormation = true;
			starts[2] = GameData.Instance.FormationStartIndex;
			GameWorkData.Instance.resetFormationFlag();
			GameWorkData.Instance.isAssaultFormation = true;
			starts[4] = GameData.Instance.FormationStartIndex;
			Assert.Equal(0, GameWorkData.Instance.GetFormationIndex(12));
			GameWorkData.Instance.resetFormationFlag();
			Assert.Equal(new[] { 0, 10, 20, 0, 40 }, starts);
			// Five normal decks, plus one bought slot.
			Assert.False(GameData.Instance.FormationIndexUsable(5));
			GameData.Instance.RecieveData(Reply<NetworkRecieveData_GetData>("{'errorCode':0,'gd':{'slf':{'pfs':[false,false,false,false],'afs':[1,0,0,0]}}}").gd);
			Assert.True(GameData.Instance.FormationIndexUsable(5));

			// The deck an expedition is out with (formation 30) is locked in the formation screen.
			GameWorkData.Instance.expedition = new ExpeditionData();
			GameWorkData.Instance.expedition.RecieveData(JsonMapper.ToObject<ExpeditionData.NetworkData>(
				J("{'es':[{'difficulty_id':2,'formation':30,'start_time':" + Replies.Time(-60) + "}],'em':[],'formationNum':1}")));
			GameWorkData.Instance.isExpeditionFormation = true;
			Assert.Equal(30, GameWorkData.Instance.GetFormationIndex(0));
			SetupCorpsFormationMain main = TestParts.Asleep<SetupCorpsFormationMain>();
			main.objRemoveAllButton = new GameObject("Button_RemoveAll");
			KTUIButton removeAll = main.objRemoveAllButton.AddComponent<KTUIButton>();
			main.EnableRemoveAllButton();
			GameWorkData.Instance.resetFormationFlag();
			Assert.True(removeAll.isDisable);
		}
	}

	// ---- J10 training and succession -----------------------------------------------------------------------

	[Fact]
	public void TrainingAndSuccessionRunThroughTheServer()
	{
		using (ReplyServer server = Start())
		{
			Art(server, "pt_common", "eff_p_0067", "eff_p_0058", "eff_ui_halo", "eff_p_0060");
			server.Bundle("sound/bgm/bgm07", "bgm07_intro.ogg", "bgm07_loop.ogg");
			List<string> loaded = Scenes("SetupCorpsLevelup", "SuccessionAnimation");
			s_Animation = null;
			EngineHost.RegisterScene("TrainingAnimation", TrainingAnimation);
			// Training A with B: the confirm page hands over the exp it worked out ((3*10)^2*2 + 2^2*350) * 1.5 = 4800.
			SetupCorpsLevelupMain training = TestUI.Screen<SetupCorpsLevelupMain>();
			training.PlayerPowerUp = Unit(1);
			training.Playerfood[0] = Unit(2);
			PlayerDataExtension.PlayerDataLevelUp param = Unit(1).GetTrainingLevelupParam(new[] { Unit(2) });
			server.Reply(E_PROTOCOL.E_PROTOCOL_TRAINING, J("{'errorCode':0,'bSccess':true,'gd':{'pl':[{'uid':1,'id':1,'lv':5,'ex':800,'job_id':1,'job_rank':1}," + C + "," + D + "]}}"));
			GameController.Instance.StartCoroutine(training.OnSelectDecide(new SetupCorpsLevelupMain.ResultTraining { nAddExpAll = param.nAddExpAll, bOver = param.bMaxLevelUpRateOver }));
			Assert.Equal("選択した師範武将1人を失い\n訓練を行います。\n\n☆2の武将が含まれています。\n\n本当によろしいですか？", TestUI.Press());
			// The result animation, tapped through: the frame counts the level up to the reply's.
			TestGame.RunUntil(() => s_Animation != null);
			int shown = 0;
			MouseManager_EventParam tap = new MouseManager_EventParam(null);
			TestGame.RunUntil(() => {
				TrainingPlayerFrame frame = Object.FindObjectOfType<TrainingPlayerFrame>();
				if (frame != null) shown = frame.nLevel;
				s_Animation.OnMouseEvent_MouseDown(tap);
				return loaded.Count > 0;
			});
			Assert.Equal("SetupCorpsLevelup", loaded[0]);
			Assert.Equal(5, shown);
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_TRAINING)[0];
			Assert.Equal(new[] { 1, 2, 4800 }, new[] { (int)sent["target"], (int)sent["materials"][0], (int)sent["exp"] });
			Assert.Equal(GameWorkData.TrainingWorkData.Result.GreatSuccess, GameWorkData.Instance.trainingWorkData.result);
			Assert.Null(Unit(2));

			// Succession of C's trait onto A's second slot fails: the mentor is gone and the refund is shown.
			SetupCorpsSuccessionMain succession = TestUI.Screen<SetupCorpsSuccessionMain>();
			Set(succession, "basePlayer", Unit(1));
			Set(succession, "materialPlayer", Unit(3));
			Set(succession, "nBasePassiveIndex", 1);
			Set(succession, "nMaterialPassiveIndex", 0);
			server.Reply(E_PROTOCOL.E_PROTOCOL_SUCCESSION, J("{'errorCode':0,'sc':false,'gd':{'pl':[" + A + "],'slf':{'crt':51000,'et':1,'pfs':[false,false,false,false],'afs':[0,0,0,0]}}}"));
			succession.OnPushButton("Decide");
			Assert.Equal("選択した師範武将1人を失い\n継承を行います。\n継承に失敗した場合、「離別」で得られる勾玉、クレジットと同額を返還します。\n\n本当によろしいですか？", TestUI.Press());
			Loaded(loaded, 2);
			sent = server.Requests(E_PROTOCOL.E_PROTOCOL_SUCCESSION)[0];
			Assert.Equal(new[] { 1, 3, 1, 0 }, new[] { (int)sent["ba"], (int)sent["ma"], (int)sent["bp"], (int)sent["mp"] });
			GameWorkData.TrainingWorkData work = GameWorkData.Instance.trainingWorkData;
			Assert.Equal(new[] { 50000, 51000 }, new[] { work.nBeforeCredit, work.nAfterCredit });
			Assert.Equal(GameWorkData.TrainingWorkData.Result.Failer, work.result);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MentorsThatCannotTrainTheTargetAreDropped()
	{
		using (Start())
		{
			SetupCorpsLevelupMain main = TestParts.Asleep<SetupCorpsLevelupMain>();
			// The target picked as its own mentor is dropped and the mentors are packed to the front.
			main.PlayerPowerUp = Unit(1);
			main.Playerfood[0] = Unit(1);
			main.Playerfood[2] = Unit(2);
			main.RefreshFoodPlayer();
			Assert.Same(Unit(2), main.Playerfood[0]);
			Assert.Null(main.Playerfood[2]);

			// At its level cap the target keeps only mentors that still raise the cap: B goes, a copy of itself stays.
			GameData.Instance.RecieveData(Reply<NetworkRecieveData_GetData>("{'errorCode':0,'gd':{'pl':[{'uid':1,'id':1,'lv':40,'job_id':1,'job_rank':1}," + B + "," + D + "]}}").gd);
			main.PlayerPowerUp = Unit(1);
			main.Playerfood[0] = Unit(2);
			main.Playerfood[1] = Unit(4);
			main.RefreshFoodPlayer();
			Assert.Same(Unit(4), main.Playerfood[0]);
			Assert.Null(main.Playerfood[1]);
		}
	}

	[Fact]
	public void TrainingExpAndLevelCapRules()
	{
		using (Start())
		{
			PlayerData a = Unit(1);
			// Another job type gives no bonus: ((2*20)^2*2 + 350) = 3550; a family member adds 50/10 = 5 to the cap rate.
			PlayerDataExtension.PlayerDataLevelUp param = a.GetTrainingLevelupParam(new[] { Unit(3) });
			Assert.Equal(3550, param.nAddExpAll);
			Assert.Equal(5, param.nMaxLevelUpRate);
			// A copy of the same unit (rare 3) raises the cap by two levels.
			Assert.Equal(200, a.GetTrainingLevelupParam(new[] { Unit(4) }).nMaxLevelUpRate);
			// Levels stop at the cap (40) while the whole exp is still sent.
			var many = new PlayerData[10];
			for (int i = 0; i < many.Length; i++) many[i] = Unit(2);
			param = a.GetTrainingLevelupParam(many);
			Assert.Equal(48000, param.nAddExpAll);
			Assert.Equal(39, param.nUpLevel);
			Assert.Equal(1 * 100 * 10, a.GetPlayerDataLevelUpCost(10));

			// The cap may be raised by 20 levels in all: at 19 only one more level counts, and the warning is set.
			GameData.Instance.RecieveData(Reply<NetworkRecieveData_GetData>("{'errorCode':0,'gd':{'pl':[{'uid':1,'id':1,'lv':1,'add_maxlv':19,'job_id':1,'job_rank':1}," + D + "]}}").gd);
			param = Unit(1).GetTrainingLevelupParam(new[] { Unit(4) });
			Assert.Equal(100, param.nMaxLevelUpRate);
			Assert.True(param.bMaxLevelUpRateOver);
		}
		// A training campaign of 130% adds 30 points: 4800 gives 6240.
		using (Start(",'ded':[{'ded':{'ID':1,'UpKind':4,'Percent':130},'sd':" + Replies.Time(-3600) + ",'ed':" + Replies.Time(86400) + "}]"))
		{
			Assert.Equal(6240, Unit(1).GetTrainingLevelupParam(new[] { Unit(2) }).nAddExpAll);
			Assert.NotNull(DungeonEventData.GetLimitCampaign_Levelup());
		}
	}

	[Fact]
	public void SuccessionChanceCostAndAssists()
	{
		using (Start())
		{
			PlayerData a = Unit(1), b = Unit(2), c = Unit(3);
			// Rarity 3 trait: 50 plus the mentor's levels past its open level (10 - 10 = 0); each assist adds its
			// rarity rate, doubled when it holds the same trait.
			Assert.Equal(50, ConstPassiveSkill.CalculateSuccessionChance(a, b, 0));
			Assert.Equal(2, new[] { c }.GetSuccessionAssistChanceRate(b.passive[0]));
			Assert.Equal(9000, b.passive[0].GetSuccessionCost());
			b.nLevel = 80;
			Assert.Equal(100, ConstPassiveSkill.CalculateSuccessionChance(a, b, 0));
			// No assists send none; assists go by unique ID.
			Assert.Null(Sent(new NetworkSendData_Succession(a, b, null, 1, 0, 0))["ast"]);
			Assert.Equal(3, (int)Sent(new NetworkSendData_Succession(a, b, new[] { c }, 1, 0, 0))["ast"][0]);

			// E (rare 2) has 2 trait slots: B's trait and a +3 assist trait (its data holds a third trait past them).
			// Assisting with B's trait it adds 2, doubled for holding it, plus 3 once, not once per slot.
			GameData.Instance.RecieveData(Reply<NetworkRecieveData_GetData>("{'errorCode':0,'gd':{'pl':[" + A + "," + B + ",{'uid':5,'id':4,'lv':10,'job_id':1,'job_rank':1,'pv':[5,7,5,0,0],'fpv':[true,true,true,false,false]}]}}").gd);
			PlayerData e = Unit(5);
			Assert.Equal(7, new[] { e }.GetSuccessionAssistChanceRate(b.passive[0]));
			// The trait pages show its 2 slots and hide the third button, as base and as mentor.
			foreach (bool isBase in new[] { true, false })
			{
				GameObject page = new GameObject("SelectPassive");
				SelectPassive select = page.AddComponent<SelectPassive>();
				select.passiveButton = new SelectPassiveButton[3];
				for (int i = 0; i < 3; i++)
				{
					select.passiveButton[i] = TestParts.Parts(TestParts.Child(page, "Passive_" + i).AddComponent<SelectPassiveButton>());
					select.passiveButton[i].passiveButton.AddComponent<KTUIButton>();
				}
				select.SetData(isBase ? e : Unit(1), isBase ? Unit(1) : e, -1, -1, isBase);
				Assert.Equal(new[] { true, true, false }, System.Array.ConvertAll(select.passiveButton, button => button.gameObject.activeSelf));
			}
			// So does the confirm page.
			TestParts.MainScene();
			GameObject confirmPage = new GameObject("SuccessionConfirm");
			confirmPage.SetActive(false);
			SuccessionConfirm confirm = confirmPage.AddComponent<SuccessionConfirm>();
			confirm.objBasePlayerAvatar = TestParts.Parts(TestParts.Part(confirmPage, "BasePlayerAvatar").AddComponent<PlayerFrameSN>()).gameObject;
			confirm.objMaterialPlayerAvatar = TestParts.Parts(TestParts.Part(confirmPage, "MaterialPlayerAvatar").AddComponent<PlayerFrameSN>()).gameObject;
			TestParts.Parts(confirm);
			confirmPage.SetActive(true);
			confirm.SetPlayers(e, Unit(1), null, -1, -1);
			Assert.Equal(new[] { true, true, false }, System.Array.ConvertAll(confirm.objParamPassive[0..3], slot => slot.activeSelf));
		}
	}

	// ---- J11 class change, enlighten and unit reset --------------------------------------------------------

	[Fact]
	public void ClassChangeEnlightenAndResetRunThroughTheServer()
	{
		using (ReplyServer server = Start(",'ci':[{'id':41,'nm':1}]"))
		{
			List<string> loaded = Scenes("ClassChangeAnimation", "SetupCorpsEnlighten");
			// A to Lancer rank 2 (the job and rank the job page picked); holding the reset item, the request says so.
			SetupCorpsClassChangeMain classChange = TestUI.Screen<SetupCorpsClassChangeMain>();
			classChange.TargetPlayer = Unit(1);
			classChange.classChangeParam.nJob = 2;
			classChange.classChangeParam.nRank = 2;
			server.Reply(E_PROTOCOL.E_PROTOCOL_CLASS_CHANGE, J("{'errorCode':0,'gd':{'pl':[{'uid':1,'id':1,'lv':1,'job_id':2,'job_rank':2}," + B + "," + C + "," + D + "]}}"));
			GameController.Instance.StartCoroutine(classChange.OnSelectCheck());
			Assert.Equal("LancerⅡに、\nクラスチェンジを行います。\n\n本当によろしいですか？", TestUI.Press());
			Loaded(loaded, 1);
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_CLASS_CHANGE)[0];
			Assert.Equal(new[] { 1, 2, 2 }, new[] { (int)sent["target"], (int)sent["job"], (int)sent["rank"] });
			Assert.True((bool)sent["item"]);
			GameWorkData.TrainingWorkData work = GameWorkData.Instance.trainingWorkData;
			Assert.Equal(new[] { 1, 1, 2, 2 }, new[] { work.nBeforeJob, work.nBeforeJobRank, work.nAfterJob, work.nAfterJobRank });
			// Lancer rank 2 carries a cost-down passive of 2.
			Assert.Equal(3, Unit(1).nCost);

			// Enlighten A with its copy D; the result goes to the same animation scene.
			GameController.Instance.SceneReply_SetupCorpsEnlighten(false);
			Loaded(loaded, 2);
			SetupCorpsEnlightenMain enlighten = TestUI.Screen<SetupCorpsEnlightenMain>();
			Set(enlighten, "basePlayer", Unit(1));
			Set(enlighten, "materialPlayer", new[] { Unit(4) });
			Set(enlighten, "aEnlightenPassiveIndex", new int[0]);
			// On the confirm page the status view opens the mentor page; Back returns to confirm with D still the mentor.
			Art(server);
			GameObject page = new GameObject("EnlightenConfirm");
			page.SetActive(false);
			EnlightenConfirm confirm = page.AddComponent<EnlightenConfirm>();
			TestParts.Parts(TestParts.Part(page, "BasePlayerAvatar").AddComponent<PlayerFrameSN>());
			TestParts.Child(TestParts.Child(page, "BasePlayer"), "Name");
			foreach (string part in new[] { "HPAfter", "AttackAfter", "SpeedAfter", "SkillAfter", "SkillAfter2", "EnlightenAfter", "CostAfter", "Credit" })
				TestParts.Part(page, "Param_" + part);
			TestParts.Child(page, "Sale");
			confirm.buttonDecide = TestParts.Child(page, "Decide").AddComponent<KTUIButton>();
			page.SetActive(true);
			GameObject menuRoot = new GameObject("SceneMenuRoot");
			menuRoot.SetActive(false);
			menuRoot.AddComponent<SceneMenuRoot>();
			Set(enlighten, "confirmPage", confirm);
			PlayerSelectSMain mentors = UnitList();
			mentors.objEnlighten = TestParts.Child(mentors.gameObject, "Enlighten");
			TestParts.Part(mentors.objEnlighten, "Param");
			Set(enlighten, "materialPlayerSelect", mentors);
			Set(enlighten, "objParent", new GameObject("Parent"));
			Set(enlighten, "objSceneMenuRoot", menuRoot);
			Set(enlighten, "strTitles", new string[5]);
			Set(enlighten, "nCurrentPage", 4);
			enlighten.OnPushButton("BeforeStatusButton");
			Set(enlighten, "isMoving", false); // the page's slide ends
			enlighten.OnPushButton("Back");
			Set(enlighten, "isMoving", false);
			Assert.Equal(new[] { Unit(4) }, confirm.materialPlayers);
			server.Reply(E_PROTOCOL.E_PROTOCOL_ENLIGHTEN, J("{'errorCode':0,'oe':0,'ne':300,'gd':{'pl':[{'uid':1,'id':1,'lv':1,'job_id':2,'job_rank':2,'enlighten':300}," + B + "]}}"));
			enlighten.OnPushButton("Decide");
			Assert.Equal("選択した師範武将を失い、\n開眼修行を行います。\nコストが上昇するため、\n編成にて問題が生じる可能性があります。\n\n本当によろしいですか？", TestUI.Press());
			Loaded(loaded, 3);
			Assert.Equal(new[] { "ClassChangeAnimation", "SetupCorpsEnlighten", "ClassChangeAnimation" }, loaded);
			sent = server.Requests(E_PROTOCOL.E_PROTOCOL_ENLIGHTEN)[0];
			Assert.Equal(new[] { 1, 4 }, new[] { (int)sent["ba"], (int)sent["ama"][0] });
			Assert.Equal(new[] { 0, 300 }, new[] { GameWorkData.Instance.trainingWorkData.nEnlightenBefore, GameWorkData.Instance.trainingWorkData.nEnlightenAfter });

			// Reset B's level: confirmed after the dialog's one-second wait, 25 of the 30 stones paid by the server.
			MenuPlayerResetMain reset = TestUI.Screen<MenuPlayerResetMain>();
			Set(reset, "basePlayer", Unit(2));
			Set(reset, "nPlayerResetType", 0);
			Set(reset, "basePlayerSelect", UnitList());
			Set(reset, "objParent", new GameObject("Parent"));
			GameObject menu = new GameObject("SceneMenuRoot");
			menu.SetActive(false);
			menu.AddComponent<SceneMenuRoot>();
			Set(reset, "objSceneMenuRoot", menu);
			server.Reply(E_PROTOCOL.E_PROTOCOL_PLAYER_RESET, J("{'errorCode':0,'gd':{'pl':[" + A + ",{'uid':2,'id':2,'lv':1,'job_id':1,'job_rank':1}],'slf':{'st':5,'pfs':[false,false,false,false],'afs':[0,0,0,0]}}}"));
			reset.OnPushButton("Decide");
			TestUI.Open();
			EngineHost.RunUntil(() => false, 1.1f);
			Assert.Equal("レベル初期化を行うと\n現在の状態には戻せなくなりますが\n本当によろしいですか？", TestUI.Press());
			Assert.Equal("初期化が完了しました", TestUI.Press());
			sent = server.Requests(E_PROTOCOL.E_PROTOCOL_PLAYER_RESET)[0];
			Assert.Equal(new[] { 2, 0 }, new[] { (int)sent["ba"], (int)sent["rt"] });
			Assert.Equal(new[] { 1, 5 }, new[] { Unit(2).nLevel, GameData.Instance.selfData.nStone });
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EnlightenGainCapAndCost()
	{
		using (Start())
		{
			PlayerData a = Unit(1), b = Unit(2), d = Unit(4);
			// Rarity 3 base: the same unit gives the same-gain, another unit the other-gain.
			Assert.Equal(300, EnlightenFunc.CalcEnlightenIncrease(a, d));
			Assert.Equal(150, EnlightenFunc.CalcEnlightenIncrease(a, b));
			Assert.Equal(string.Empty, EnlightenFunc.GetDisableEnlightenReason(a, b));
			// While the high tier is closed the rate stops at 3000, and the extra cost is capped at 4.
			a.nEnlighten = 2950;
			Assert.Equal(3000, EnlightenFunc.GetNewEnlighten(a, b));
			Assert.Equal(4, 2950.GetAdditionalCostByEnlighten());
			Assert.Equal(5 + 4, a.nCost);
			Assert.False(EnlightenFunc.IsPlayerHighEnlightened_ValueVer(3500));

			// Opened: past the border the high maximum applies, and every started 1000 costs 2 more.
			GameData.Instance.RecieveData(Reply<NetworkRecieveData_GetData>("{'errorCode':0,'gd':{'def':{'hel':1,'helmx':5000}}}").gd);
			Assert.Equal(3000, EnlightenFunc.GetMaxEnlighten(a));
			a.nEnlighten = 3000;
			Assert.Equal(5000, EnlightenFunc.GetMaxEnlighten(a));
			Assert.False(EnlightenFunc.IsPlayerHighEnlightened_ValueVer(3000));
			Assert.True(EnlightenFunc.IsPlayerHighEnlightened_ValueVer(3010));
			Assert.Equal(new[] { 0, 1, 4, 6, 8 }, new[] { 500.GetAdditionalCostByEnlighten(), 501.GetAdditionalCostByEnlighten(),
				3000.GetAdditionalCostByEnlighten(), 4000.GetAdditionalCostByEnlighten(), 4001.GetAdditionalCostByEnlighten() });
		}
	}

	// ---- J12 reiso and promote -----------------------------------------------------------------------------

	[Fact]
	public void ReisoAndPromoteRunThroughTheServer()
	{
		using (ReplyServer server = Start())
		{
			List<string> loaded = Scenes("ReisoAnimation", "SetupCorpsPromote");
			// Two HP and three speed points for A, as the confirm page counted them.
			SetupCorpsReiso reiso = TestUI.Screen<SetupCorpsReiso>();
			ReisoConfirm confirm = TestParts.Asleep<ReisoConfirm>();
			confirm.basePlayer = Unit(1);
			confirm.nHPAll = 2;
			confirm.nSpdJob = 3;
			Set(reiso, "confirmPage", confirm);
			Set(reiso, "basePlayer", Unit(1));
			server.Reply(E_PROTOCOL.E_PROTOCOL_REISO, J("{'errorCode':0,'exc':[],'gd':{'pl':[{'uid':1,'id':1,'lv':1,'job_id':1,'job_rank':1,'rshp':2,'rssp':3}," + B + "," + C + "," + D + "]}}"));
			reiso.OnPushButton("Decide");
			Assert.Equal("霊素を消費して武将を強化します。\nよろしいですか？", TestUI.Press());
			Loaded(loaded, 1);
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_REISO)[0];
			Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { (int)sent["exc"], (int)sent["uid"], (int)sent["hpa"], (int)sent["spdj"] });
			// Each HP or strength point adds 20 to the base, a speed point 1; the result shows them with the leader's 10%.
			Assert.Equal(new[] { 140, 50, 13 }, new[] { Unit(1).nMaxHP, Unit(1).nAttack, Unit(1).nSpeed });
			Assert.Equal(new[] { 110, 154 }, new[] { GameWorkData.Instance.trainingWorkData.nBeforeMaxHP, GameWorkData.Instance.trainingWorkData.nAfterMaxHP });

			// Promote 1: its progress (45%) is fetched once, then B (3000) is offered: 75%, and the screen reloads.
			SetupCorpsPromoteMain promote = TestUI.Screen<SetupCorpsPromoteMain>();
			server.Reply(E_PROTOCOL.E_PROTOCOL_PLAYER_PROMOTE_GET_PROGRESS, J("{'errorCode':0,'prg':4500}"));
			TestGame.Run(promote.SendRequestNWServer_GetProgress(1));
			TestGame.Run(promote.SendRequestNWServer_GetProgress(1));
			GameWorkData.Instance.nPlayerPromoteSelectID = 1;
			server.Reply(E_PROTOCOL.E_PROTOCOL_PLAYER_PROMOTE_EXEC, J("{'errorCode':0,'gd':{'pl':[" + A + "," + C + "," + D + "]}}"));
			promote.OnSelectFoodPlayerGrid(new[] { Unit(2) });
			Assert.Equal("選択した武将1人を失い\n昇任を行います。\n\n☆2の武将が含まれています。\n\n本当によろしいですか？", TestUI.Press());
			Assert.Equal("昇任進捗が上がりました。\n45%　⇒　75%", TestUI.Press());
			Loaded(loaded, 2);
			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_PLAYER_PROMOTE_GET_PROGRESS));
			sent = server.Requests(E_PROTOCOL.E_PROTOCOL_PLAYER_PROMOTE_EXEC)[0];
			Assert.Equal(new[] { 1, 2, 3000 }, new[] { (int)sent["id"], (int)sent["materials"][0], (int)sent["exp"] });
			Assert.Null(Unit(2));
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PromoteMaterialsAndProgress()
	{
		using (Start())
		{
			ConstPlayerPromote promote = PlayerPromoteFunc.GetValidDataList()[1];
			Assert.Equal(3000, promote.GetMaterialPlayerExp_FromPlayerID(2));
			Assert.Equal(0, promote.GetMaterialPlayerExp_FromPlayerID(1));
			Assert.Equal(new[] { 0, 2, 0 }, new[] { promote.GetMaterialPlayerID(0), promote.GetMaterialPlayerID(1), promote.GetMaterialPlayerID(4) });
			Assert.True(promote.IsExistsMaterialPlayerID(0));
		}
	}

	// ---- J13 roster and inventory ----------------------------------------------------------------------------

	[Fact]
	public void RosterAndInventoryRunThroughTheServer()
	{
		using (ReplyServer server = Start(",'eq':[{'tp':1,'uid':10,'id':7}],'ci':[{'id':41,'nm':1}],'sh':{'st':[7],'nipt':" + Replies.Now + "}," +
			"'pl':[{'uid':1,'id':1,'lv':1,'job_id':1,'job_rank':1,'wp':10}," + B + "," + C + "," + D + "]"))
		{
			// B's status window (equip mode): lock B and give it A's Blade; closing it sends the lock, then the change.
			PlayerStatus status = TestUI.Screen<PlayerStatus>(w => {
				GameObject rock = TestParts.Child(w.gameObject, "RockImage");
				TestParts.Child(rock, "Open");
				TestParts.Child(rock, "Rock");
				TestParts.Child(w.gameObject, "WindowParent");
				foreach (string param in new[] { "Param_Hp", "Param_HpMax", "Param_Attack", "Param_Speed", "Param_Cost", "Param_Skill" }) TestParts.Part(w.gameObject, param);
				foreach (string slot in new[] { "ItemIcon", "ItemIconS1", "ItemIconS2" })
				{
					GameObject icon = TestParts.Child(w.gameObject, slot);
					TestParts.Part(icon, "Icon").AddComponent<ItemIcon>();
					foreach (string part in new[] { "WeaponStr", "SengokuStr1", "SengokuStr2", "Image_EquipButton", "BackFrameItem" }) TestParts.Child(icon, part);
				}
			});
			status.playerData = new BattlePlayerData(Unit(2), new PlayerPosID(), false, false, BattleActorData.ActorType.Normal);
			status.mode = (int)PlayerStatus.Mode.Equip;
			GameController.Instance.StartCoroutine(status.OnPushButton("Button_Rock"));
			GameController.Instance.StartCoroutine(status.OnSelectWeapon(new SelectDlgBase<WeaponFrame, EquipItemData>.Result(GameData.Instance.equipItemData.GetItemFromUniqueID(10))));
			Assert.Equal("Blade は、\nAが装備しています。\nBにつけかえます。\nよろしいですか？", TestUI.Press());
			server.Reply(E_PROTOCOL.E_PROTOCOL_PROTECT, J("{'errorCode':0}"));
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_CHANGE_EQUIP, J("{'errorCode':0,'gd':{'pl':[" + A + ",{'uid':2,'id':2,'lv':10,'job_id':1,'job_rank':1,'wp':10,'pt':true}," + C + "," + D + "]}}"));
			TestGame.Run(status.OnPushButton("Back"));
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_PROTECT)[0];
			Assert.Equal(new[] { 2, 1 }, new[] { (int)sent["uid"], (int)sent["type"] });
			Assert.True((bool)sent["protect"]);
			// Only the two units the change touched are sent: A without the Blade, B with it.
			sent = server.Requests(E_PROTOCOL.E_PROTOCOL_GET_CHANGE_EQUIP)[0]["gd"]["pl"];
			Assert.Equal(new[] { 1, 0, 2, 10 }, new[] { (int)sent[0]["uid"], (int)sent[0]["wp"], (int)sent[1]["uid"], (int)sent[1]["wp"] });
			Assert.True(Unit(2).isProtect);

			// Dismissing B and C (B is two-star: asked first); the list is rebuilt from the reply.
			SetupCorpsSellPlayer sell = TestUI.Screen<SetupCorpsSellPlayer>();
			Set(sell, "objPlayerSelectSObject", UnitList().gameObject);
			server.Reply(E_PROTOCOL.E_PROTOCOL_SELL_PLAYER, J("{'errorCode':0,'gd':{'pl':[" + A + "," + D + "],'slf':{'crt':60000,'et':1,'st':30,'pfs':[false,false,false,false],'afs':[0,0,0,0]}}}"));
			GameController.Instance.StartCoroutine(sell.OnSelectSellPlayerGrid(new[] { Unit(2), Unit(3) }));
			Assert.Equal("☆2の武将が含まれています。\n\n本当によろしいですか？", TestUI.Press());
			TestGame.RunUntil(() => server.Requests(E_PROTOCOL.E_PROTOCOL_SELL_PLAYER).Count > 0 && Unit(2) == null);
			Assert.Equal(new[] { 2, 3 }, JsonMapper.ToObject<int[]>(server.Requests(E_PROTOCOL.E_PROTOCOL_SELL_PLAYER)[0]["aunUID"].ToJson()));
			Assert.Equal(60000, GameData.Instance.selfData.nCredit);

			// Using the last Elixir from the item list: the server's script asks, the answer goes back, it finishes.
			SellSelectMain items = new GameObject("SellList").AddComponent<SellSelectMain>();
			items.UI_List = TestUI.List("List");
			items.arListType = new[] { ShopSelectMain.E_LIST_TYPE.CONSUMABLE };
			ShopSellMain itemList = TestUI.Screen<ShopSellMain>(w => {
				w.shopList = items.gameObject;
				TestParts.Child(w.gameObject, "Count_Param");
				TestParts.Child(w.gameObject, "Count_Max");
			});
			server.Reply(E_PROTOCOL.E_PROTOCOL_INTERACTIVE, J("{'errorCode':0,'cmd':'YesNo,use,Use it?,0','ag':false,'wd':{'k':[],'v':[]},'gd':{}}"));
			server.Reply(E_PROTOCOL.E_PROTOCOL_INTERACTIVE, J("{'errorCode':0,'cmd':'Finish,Used,0','ag':true,'wd':{'k':['use'],'v':['1']},'gd':{'ci':[]}}"));
			GameController.Instance.StartCoroutine(itemList.ConsumableUse(ConstData.Instance.consumablesData[41]));
			Assert.Equal("Use it?", TestUI.Press());
			Assert.Equal("Used", TestUI.Press());
			TestGame.RunUntil(() => GameData.Instance.consumableData.GetConsumableCount(41) == 0);
			List<JsonData> uses = server.Requests(E_PROTOCOL.E_PROTOCOL_INTERACTIVE);
			Assert.Equal(new[] { "ItemUseC,41", "ItemUseC,41" }, new[] { (string)uses[0]["cmd"], (string)uses[1]["cmd"] });
			Assert.Equal(new[] { "use", "1" }, new[] { (string)uses[1]["wd"]["k"][0], (string)uses[1]["wd"]["v"][0] });

			// Two units over a limit of 1: the limit window offers the unit-slot item, bought with stones.
			new GameObject("ShopEventListener").AddComponent<ShopEventListener>();
			KTUIRoot.Instance.paymentYesNoObject = TestUI.Dialog<ShopBillingYesNo>("PaymentYesNo");
			KTUIRoot.Instance.LimitBraekObject = EngineHost.Prefab("LimitBreak", p => { TestParts.Child(p, "Parts"); TestParts.Parts(p.AddComponent<LimitBreakWindow>()); });
			GameData.Instance.selfData.nPlayerLimit = 1;
			Assert.False(GameController.Instance.GeneralExpandCheck());
			LimitBreakWindow window = null;
			TestGame.RunUntil(() => (window = Object.FindObjectOfType<LimitBreakWindow>()) != null);
			EngineHost.Frame(0f);
			window.OnPushButton("Decide");
			server.Reply(E_PROTOCOL.E_PROTOCOL_BUY_BILLING, J("{'errorCode':0,'result':0,'gd':{'slf':{'st':20,'pl':6,'pfs':[false,false,false,false],'afs':[0,0,0,0]}}}"));
			Assert.Equal("貴石10個で拡張を行いますか？\n(現在の貴石所持数：30)", ((ShopBillingYesNo)TestUI.Open()).strWarning);
			TestUI.Press();
			Assert.Equal("武将枠を拡張しました。\n（現在の武将枠上限：　6人）", TestUI.Press());
			Assert.Equal(7, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_BUY_BILLING)[0]["id"]);
			Assert.True(GameController.Instance.GeneralExpandCheck());
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	// B's weapon list (equip mode) sets the Blade that B wears beside the weapon picked: the right side shows the
	// Spear's own speed, as a gain.
	[Fact]
	public void TheEquipWeaponListShowsThePickedWeaponsSpeed()
	{
		using (Start(",'eq':[{'tp':1,'uid':10,'id':7},{'tp':1,'uid':11,'id':8}],'pl':[" + A + ",{'uid':2,'id':2,'lv':10,'job_id':1,'job_rank':1,'wp':10}," + C + "," + D + "]"))
		{
			TestParts.MainScene();
			GameObject page = new GameObject("WeaponSelect");
			page.SetActive(false);
			WeaponSelectMain list = page.AddComponent<WeaponSelectMain>();
			list.objDecide = TestParts.Child(page, "Decide");
			list.objDecide.AddComponent<KTUIButton>();
			list.listUI = TestParts.ListBox(page);
			list.objectItem = EngineHost.Prefab("WeaponFrame", row => { TestParts.Child(row, "Frame"); TestParts.Parts(row.AddComponent<WeaponFrame>()); });
			list.objWeaponAfSpeed = TestParts.Label(page, "AfSpeed");
			list.objPlayerFrame = TestParts.Parts(TestParts.Child(page, "PlayerFrame").AddComponent<PlayerFrameSN>()).gameObject;
			TestParts.Parts(list);
			page.SetActive(true);
			list.SetMode_SelectEquipWeapon(Unit(2), Unit(2).equipedWeapon);
			EngineHost.Frame(0f);
			list.SendMessage("OnPushButton", "Item_1");
			Assert.Equal("5", TestParts.Shown(list.objWeaponAfSpeed));
			Assert.Equal(GameColor.PlusValue, list.objWeaponAfSpeed.GetComponent<KTUIDrawFontSetting>().cTextColor);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SellingUnitsPaysByRarityAndLevel()
	{
		using (Start())
		{
			bool caution = false;
			// (2*2-1)^2*200 + 300 + 9*2*200 = 5700 for B; (1)^2*200 + 300 + 19*200 = 4300 for C.
			Assert.Equal(10000, new[] { Unit(2), Unit(3), null }.GetPlayerSellReward(ref caution));
			Assert.True(caution);
			caution = false;
			new[] { Unit(3) }.GetPlayerSellReward(ref caution);
			Assert.False(caution);
			Assert.Equal(new[] { 20, 1, 0 }, new[] { new[] { Unit(1) }.GetEmployTicketNum(), new[] { Unit(2) }.GetEmployTicketNum(), new[] { Unit(3) }.GetEmployTicketNum() });
			Assert.False(new[] { Unit(2) }.CheckSellingRarePlayers());
			Assert.True(new[] { Unit(1) }.CheckSellingRarePlayers());
			// With no equipment changed, the change request carries the whole roster.
			GameData.Instance.ClearChangeEquip();
			Assert.Equal(4, System.Array.FindAll(new NetworkSendData_ChangeEquip_EquipData().gd.pl, p => p != null).Length);
		}
	}

	[Fact]
	public void ItemUseScriptCommandsAndWorkData()
	{
		InteractiveCommand command = new InteractiveCommand("YesNo,use,Use it?,1");
		Assert.Equal("YesNo", command.Command());
		Assert.Equal("use", command.ParamS(0));
		Assert.Equal(1, command.ParamI(2));
		Assert.Equal(string.Empty, command.ParamS(5));
		// At most 16 keys; a known key is overwritten.
		InteractiveWorkData work = new InteractiveWorkData();
		for (int i = 0; i < 16; i++) Assert.True(work.SetValue("k" + i, i));
		Assert.True(work.SetValue("k3", "again"));
		Assert.False(work.SetValue("k16", 16));
		Assert.Equal("again", (string)Sent(new NetworkSendData_Interactive("ItemUseC,41", work))["wd"]["v"][3]);
	}
}
