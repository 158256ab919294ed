using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// J5: sortie and battle. The battle scene (BattleScenes) runs a sortie from GameController to its result, and a lost
// battle on with a continue. A battle is its seeds and moves (BattleControlRecord), which the scene records as it goes
// and BattleData.CheckData replays as the server checks a result.
public class BattleTests
{
	// J5/J6: a sortie through GameController (P19) loads the battle scene, which plays itself (its Auto button, shown by
	// the debug battle menu), is broken off and resumed (P84), and sends the result (P20) with the battle's record, which the
	// server's check replays; the report shows the drop, which is sold (P110) before going Home.
	[Fact]
	public void ASortiePlaysTheBattleSceneToTheReportWhereADropIsSold()
	{
		using (ReplyServer server = BattleScenes.Start())
		{
			List<string> loaded = SceneFlowTests.Scenes("Home");
			server.Reply(E_PROTOCOL.E_PROTOCOL_GETBATTLERESULTDATA, TestBattle.SortieReply(77));
			server.Reply(E_PROTOCOL.E_PROTOCOL_SETBATTLERESULTDATA, TestBattle.Cleared("'pl':[" + TestBattle.Player(11, 1) + "," + TestBattle.Player(21, 2) + "],", 21));
			server.Reply(E_PROTOCOL.E_PROTOCOL_BREAKED_BATTLE_CONTINUE, "{'errorCode':0,'ok':true,'bi':88}");
			server.Reply(E_PROTOCOL.E_PROTOCOL_SELL_MULTI, "{'errorCode':0,'gd':{'pl':[" + TestBattle.Player(11, 1) + "]}}");
			server.Reply(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK, "{'errorCode':0,'block':0}");
			GameController gc = GameController.Instance;
			DebugData.Instance.isDebugBattleMenu = true;
			gc.SceneReply_DungeonSelect_SelectDungeon(TestBattle.Dungeon, WorldType.Normal);
			TestGame.RunUntil(() => BattleMain.Instance != null && BattleMain.Instance.GetState() == BattleMain.State.WaitFormationChange);
			Assert.True(BattleMain.Instance.btnAuto.activeSelf);
			BattleMain.Instance.gameObject.SendMessage("OnPushButton", "Auto");

			// The app stops as the turn plays; started again, it resumes the battle from the progress the turn saved
			// (BattleProgress100), as Home offers it, and shows the turn to the clear.
			TestGame.RunUntil(() => GameWorkData.Instance.battleEvaluation.nTotalTurn == 1);
			Object.DestroyImmediate(BattleMain.Instance.gameObject);
			BattleData.ReleaseInstance();
			Assert.Equal(77u, gc.GetBreakedBattleID());
			gc.StartCoroutine(gc.BreakedBattleContinue());
			TestGame.RunUntil(() => BattleController.Instance != null);
			Assert.Equal(BattleMain.State.StartBattleTurn_BreakedBattle_DispEffect, BattleController.Instance.startState);
			TestGame.RunUntil(() => gc.scene == GameController.GameScene.BattleResult1);
			JsonData resumed = server.Requests(E_PROTOCOL.E_PROTOCOL_BREAKED_BATTLE_CONTINUE)[0];
			Assert.Equal(77, (int)resumed["bi"]);
			Assert.False((bool)resumed["ck"]);

			BattleReport_Main report = Object.FindObjectOfType<BattleReport_Main>();
			TestGame.RunUntil(() => report.objStartButton != null && report.objStartButton.GetComponent<KTUIButton>().enable);
			Assert.Equal("+300", report.objRewardCreditParam.GetComponent<KTUIDrawFontSetting>().Text);
			Assert.Equal("1", report.objDropPlayerNum.GetComponent<KTUIDrawFontSetting>().Text);
			report.switchSell.OnMouseEvent_MouseDown(null);
			report.SendMessage("OnPushButton", "PlayerFrameSN1");
			report.SendMessage("OnPushButton", "Cancel");
			Object.FindObjectOfType<BattleRewardSelectYesNo>().OnPushButton("Decide");
			TestGame.RunUntil(() => gc.scene == GameController.GameScene.Home);
			Assert.Equal(21, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_SELL_MULTI)[0]["aunPUID"][0]);
			Assert.Null(GameData.Instance.playerData.GetPlayerFromUniqueID(21));
			Assert.Equal(new[] { "Home" }, loaded);
			Assert.Empty(EngineHost.Exceptions);

			JsonData result = server.Requests(E_PROTOCOL.E_PROTOCOL_SETBATTLERESULTDATA)[0];
			Assert.Equal(TestBattle.Dungeon, (int)result["nDungeon"]);
			Assert.True((bool)result["gd"]["bre"]["cl"][0]);
			BattleData.ReleaseInstance();
			Assert.Null(BattleData.Instance.CheckData(TestBattle.CheckData((string)result["cr"], 0, PlayerPosID.MiddleMiddle)));
		}
	}

	// A lost battle goes on for 5 stones (P47): the player stays in the centre (its Decide button), which the enemy (120
	// HP) strikes; the party falls in the second turn, the player pays, stands again and wins in the third; the record
	// the result sends (P20) holds the continue, as the server's check asks.
	[Fact]
	public void ALostBattleContinuesForStones()
	{
		using (ReplyServer server = BattleScenes.Start(120))
		{
			new GameObject("ShopEventListener").AddComponent<ShopEventListener>();
			KTUIRoot.Instance.paymentYesNoObject = TestUI.Dialog<ShopBillingYesNo>("PaymentYesNo");
			List<string> loaded = SceneFlowTests.Scenes("BattleResult1");
			server.Reply(E_PROTOCOL.E_PROTOCOL_GETBATTLERESULTDATA, TestBattle.SortieReply(78));
			server.Reply(E_PROTOCOL.E_PROTOCOL_BATTLE_CONTINUE, "{'errorCode':0,'gd':{" + Replies.Self("'lv':1,'st':0") + "}}");
			server.Reply(E_PROTOCOL.E_PROTOCOL_SETBATTLERESULTDATA, TestBattle.Cleared(""));
			GameController gc = GameController.Instance;
			gc.SceneReply_DungeonSelect_SelectDungeon(TestBattle.Dungeon, WorldType.Normal);
			for (int turn = 1; turn <= 3; turn++)
			{
				if (turn == 3)
				{
					Assert.Equal("コンティニューしますか？", ((ShopBillingYesNo)TestUI.Open()).strTop);
					TestUI.Press();
				}
				TestGame.RunUntil(() => BattleMain.Instance != null && BattleMain.Instance.GetState() == BattleMain.State.WaitFormationChange);
				PlayerSet.Instance.gameObject.SendMessage("OnPushButton", "Decide");
			}
			TestGame.RunUntil(() => gc.scene == GameController.GameScene.BattleResult1);
			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_BATTLE_CONTINUE));
			Assert.Equal(0, GameData.Instance.selfData.nStone);
			Assert.Equal(new[] { "BattleResult1" }, loaded);
			Assert.Empty(EngineHost.Exceptions);
			BattleData.ReleaseInstance();
			string record = (string)server.Requests(E_PROTOCOL.E_PROTOCOL_SETBATTLERESULTDATA)[0]["cr"];
			Assert.Null(BattleData.Instance.CheckData(TestBattle.CheckData(record, 1, PlayerPosID.MiddleMiddle)));
		}
	}

	// The counter telop as the first of three rounds starts shows the round over the rounds: 1/3.
	[Fact]
	public void TheRoundCounterShowsTheRoundOverTheRounds()
	{
		using (ReplyServer server = BattleScenes.Start())
		{
			server.Reply(E_PROTOCOL.E_PROTOCOL_GETBATTLERESULTDATA, TestBattle.SortieReply(77));
			ConstData.Instance.dungeonDetail[TestBattle.Dungeon].battleNum = 3;
			GameController.Instance.SceneReply_DungeonSelect_SelectDungeon(TestBattle.Dungeon, WorldType.Normal);
			Transform telop = null;
			TestGame.RunUntil(() => (telop = Object.FindObjectsOfType<EffectSpriteStudio>().Select(e => e.transform.Find("Root/dummy_figure_molecule/BattleNum"))
				.FirstOrDefault(t => t != null)) != null);
			Sprite[] figures = BattleMain.Instance.spriteBattleCounter;
			Assert.Same(figures[1], telop.GetComponent<SpriteRenderer>().sprite);
			Assert.Same(figures[3], telop.parent.parent.Find("dummy_figure_denominator/BattleNum").GetComponent<SpriteRenderer>().sprite);
		}
	}

	// A battle given up (lost without a continue, or dropped from Home) is cleared on the server (P56) with the
	// fallen members; the answer's game data replaces the battle's result.
	[Fact]
	public void ABattleGivenUpIsClearedOnTheServer()
	{
		TestGame.Reset();
		TestGame.StartController();
		using (ReplyServer server = new ReplyServer())
		{
			TestUI.Start();
			TestGame.LoadTables(TestBattle.Tables(40));
			TestBattle.Sortie(77);
			server.Reply(E_PROTOCOL.E_PROTOCOL_CLEAR_BATTLERESULTDATA, "{'errorCode':0,'gd':{" + TestBattle.Result(0) + "}}");
			TestGame.Run(GameWorkData.Instance.SendClearBattleResultData(new ulong[] { 11 }, true));
			JsonData request = server.Requests(E_PROTOCOL.E_PROTOCOL_CLEAR_BATTLERESULTDATA)[0];
			Assert.Equal(11, (int)request["auForceEventDead"][0]);
			Assert.True((bool)request["bForceEventSalvage"]);
			Assert.Equal(0, GameData.Instance.battleResultData.nDungeonID);
		}
	}

	// The enemy (120 HP) needs three of the player's hits (50, spread 95% to 105%); its strikes (60) on the centre
	// cell kill the player (100 HP) in two turns unless the player leaves the centre.
	[Fact]
	public void RecordedBattleReplaysThroughCheckData()
	{
		TestBattle.Start(TestBattle.Tables(120));
		BattleData battle = BattleData.Instance;

		// The battle log as the server holds it (JSON), through CheckDataFromStr.
		Assert.Null(battle.CheckDataFromStr(JsonMapper.ToJson(TestBattle.CheckData(TestBattle.Record(true, false, true), 0, PlayerPosID.MiddleMiddle))));
		Assert.True(battle.enemyData[0].isDead);
		Assert.Equal(PlayerPosID.FrontMiddle, battle.playerData[0].posID);
		// Struck once, in the first turn only: the move took the player out of the strike.
		Assert.InRange(battle.playerData[0].GetHP(), 100 - 63, 100 - 57);

		// Staying in the centre the player falls in the second turn: a battle lost must record its continue.
		Assert.Equal("NoCntEv_1", battle.CheckData(TestBattle.CheckData(TestBattle.Record(false, false, true), 0, PlayerPosID.MiddleMiddle)));
		Assert.Null(battle.CheckData(TestBattle.CheckData(TestBattle.Record(false, true, true), 1, PlayerPosID.MiddleMiddle)));
		Assert.Equal(100, battle.playerData[0].GetHP());
		Assert.Equal("CntNm_0_1", battle.CheckData(TestBattle.CheckData(TestBattle.Record(false, true, true), 0, PlayerPosID.MiddleMiddle)));
		// The enemy's fall must be recorded in the turn it falls.
		Assert.Equal("NoStgClrEv_2", battle.CheckData(TestBattle.CheckData(TestBattle.Record(true, false, false), 0, PlayerPosID.MiddleMiddle)));
	}

	// Who acts and in what order: charges (support) come before attacks, and enemies share the attack band, where the
	// faster goes first (speed x10 x rate, plus 0 to 9); a party-wide speed passive (200%) on the charger speeds up
	// the attacker too. Enemies close up to the front, so a lone middle-row enemy is struck by a front-line attack.
	[Theory]
	[InlineData(1, EnemyLine.Front, 0, "P1 P0 E0")]
	[InlineData(20, EnemyLine.Middle, 0, "P1 E0 P0")]
	[InlineData(20, EnemyLine.Front, 1, "P1 P0 E0")]
	public void WhoActsAndInWhatOrder(int enemySpeed, EnemyLine enemyLine, int passive, string order)
	{
		TestBattle.Start(TestBattle.Tables(1000, enemySpeed, enemyLine));
		BattleControlRecord record = new BattleControlRecord();
		record.Init();
		record.AddStageRand(0, 7UL);
		record.Add(new PlayerMoveData());
		BattleData.BattleCheckData check = TestBattle.CheckData(record.GetSaveString(), 0, PlayerPosID.FrontLeft);
		check.pl = new[] { check.pl[0], new PlayerData.NetworkData_Mini { id = 2, lv = 1, jb = 2, pv = new[] { passive }, swp = new EquipItemData.NetworkData_Sengoku_Mini[0] } };
		check.ps = new[] { (int)PlayerPosID.FrontLeft, (int)PlayerPosID.BackRight };
		Assert.Equal("NoClr", BattleData.Instance.CheckData(check));

		BattleTurnResult result = BattleData.Instance.turnResult;
		Assert.Equal(order, string.Join(" ", result.actions.Take(result.nAction).OfType<BattleTurnResultAction.ActionRoot>()
			.Where(root => root.actor.isValid()).Select(root => (root.actor.isPlayer ? "P" : "E") + root.actor.nActorID)));
		BattleTurnResultAction.ActionRoot attack = result.actions.OfType<BattleTurnResultAction.ActionRoot>().First(root => root.actor.isPlayer && root.actor.nActorID == 0);
		Assert.False(((BattleTurnResultAction.ActionAttack)attack.actions[0]).damage[0].actor.isPlayer);
	}

	// J5: an enemy special skill aimed by HP takes, of more players than its target count, the highest HP for a
	// Greater target and the lowest for a Less target.
	[Fact]
	public void AnEnemySpecialSkillAimedByHPTakesTheHighestOrLowest()
	{
		TestBattle.Start(TestBattle.Tables(120));
		BattlePlayerData[] players = new[] { 30, 90, 60 }.Select(hp => new BattlePlayerData(ConstData.Instance.playerData[1]) { nHP = hp }).ToArray();
		ConstEnemySpecialSkill greater = new ConstEnemySpecialSkill { target = ConstEnemySpecialSkill.Target.PlayerHPGreater, targetNum = 1 };
		ConstEnemySpecialSkill less = new ConstEnemySpecialSkill { target = ConstEnemySpecialSkill.Target.PlayerHPLess, targetNum = 1 };
		Assert.Equal(90, Assert.Single(greater.GetTarget(players, null, null, null, null, ConstEnemySpecialSkill.TargetSelect.LivingOnly)).GetHP());
		Assert.Equal(30, Assert.Single(less.GetTarget(players, null, null, null, null, ConstEnemySpecialSkill.TargetSelect.LivingOnly)).GetHP());
	}

	// J5: an enemy whose still has no race counts its own passives: the dungeon's HP passive (+50%) makes its 80 HP
	// 120, which the player's three hits of the replayed battle (50 each) take and two do not.
	[Fact]
	public void AnEnemyWithoutARaceCountsItsPassives()
	{
		Dictionary<string, ConstBaseData[]> rows = TestBattle.Tables(80);
		rows["EnemyStill"] = new ConstBaseData[] { new ConstEnemyStill { id = 1 } };
		ConstPassiveSkill hpUp = new ConstPassiveSkill { id = 3 };
		hpUp.effect[0] = new ConstPassiveSkill.Effect((int)PassiveSkillEffectID.IncreaseHP, 50);
		rows["PassiveSkill"] = rows["PassiveSkill"].Append(hpUp).ToArray();
		ConstDungeonDetail dungeon = (ConstDungeonDetail)rows["DungeonDetail"][0];
		dungeon.nPassiveID = 3;
		dungeon.nPassiveMin = 1;
		TestBattle.Start(rows);
		BattleData battle = BattleData.Instance;

		Assert.Null(battle.CheckData(TestBattle.CheckData(TestBattle.Record(true, false, true), 0, PlayerPosID.MiddleMiddle)));
		Assert.Null(battle.enemyData[0].race);
		Assert.Equal(120, battle.enemyData[0].GetMaxHP());
	}

	// J5: a weapon's combo damage effect carries the combo count on the action it adds to, and leaves the master
	// effect, which every holder of the weapon shares, as it was.
	[Fact]
	public void AWeaponComboCountLeavesTheMasterEffect()
	{
		Dictionary<string, ConstBaseData[]> rows = TestBattle.Tables(120);
		ConstWeaponCustomizeData customize = new ConstWeaponCustomizeData { id = 1, name = "", description = "" };
		customize.anUpgradeID[0] = (int)ConstWeaponCustomizeData.UpgradeType.SpecialEffect;
		customize.anUpgradeValue[0] = 1;
		rows["WeaponCustomize"] = new ConstBaseData[] { customize };
		rows["WeaponSpecialEffect"] = new ConstBaseData[] { new ConstWeaponSpecialEffect { id = 1, name = "", rubi = "", description = "", nSpecialEffectID = 1 } };
		rows["SpecialSkill"] = new ConstBaseData[] { new ConstSpecialEffect { id = 1, effect = SpecialEffectType.WeaponComboDamageUp } };
		TestBattle.Start(rows);
		EquipItemData.Weapon weapon = new EquipItemData.Weapon();
		weapon.anCustomizeID[0] = 1;

		ConstPlayerSkill.ActionAddInfo[] addInfo;
		ConstData.Instance.playerSkill[1].GetAction(out addInfo, null, null, null, weapon, 3);
		Assert.Equal(3, addInfo[0].specialEffect.Single(e => e.effect == SpecialEffectType.WeaponComboDamageUp).param2);
		Assert.Equal(0, ConstData.Instance.specialEffect[1].param2);
	}
}
