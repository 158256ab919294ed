using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

// J5: sortie and battle. A battle is its seeds and moves (BattleControlRecord): BattleData.CheckData replays them as
// the server checks a result, and the turn loop BattleMain runs (StartBattle, StartTurn, CreateTurnData) records the
// same battle as it goes, with the progress a broken battle resumes from (its replay bytes: ReplayTests).
public class BattleTests
{
	// Dungeons 1 to 9 are the tutorial's, evaluated apart.
	internal const int Dungeon = 10;

	// One dungeon of one round: one enemy that strikes the centre cell. Player 1's job strikes the front line, player
	// 2's job charges; passive 1 raises the party's speed. Rows as the data holds them, with the "none" rows 0 the
	// battle reads (job, consumable).
	internal static Dictionary<string, ConstBaseData[]> Tables(int enemyHP, int enemySpeed = 1, EnemyLine enemyLine = EnemyLine.Front)
	{
		ConstJobData job = new ConstJobData { id = 1 };
		job.actionID[0] = job.actionID[1] = job.actionID[2] = 1;
		ConstJobData charger = new ConstJobData { id = 2 };
		charger.actionID[0] = charger.actionID[1] = charger.actionID[2] = 2;
		ConstPlayerSkill charge = new ConstPlayerSkill { id = 2, frontType = PlayerSkillType.Charge };
		charge.skillAction[0].nActionID = 2;
		charge.skillAction[0].nRate = 100;
		ConstPassiveSkill speedAll = new ConstPassiveSkill { id = 1 };
		speedAll.effect[0] = new ConstPassiveSkill.Effect((int)PassiveSkillEffectID.IncreaseSpeedAll, 200);
		ConstPlayerSkill skill = new ConstPlayerSkill { id = 1, frontType = PlayerSkillType.Attack };
		skill.skillAction[0].nActionID = 1;
		skill.skillAction[0].nRate = 100;
		ConstPlayerAction action = new ConstPlayerAction { id = 1, actionID = ActorActionType.NormalAttack };
		action.targetEnemy.targetNum = PlayerActionTargetNum.Single;
		action.targetEnemy.__targetLine = PlayerActionTargetLine.Front;
		ConstEnemyData enemy = new ConstEnemyData { id = 1, nImageID = 1, nRank = 1, nBaseHP = enemyHP, nBaseAttack = 60, nBaseSpeed = enemySpeed };
		enemy.algo.algo.Alloc(1);
		enemy.algo.algo[0] = new EnemyAlgoOne(1);
		ConstEnemySkill strike = new ConstEnemySkill { id = 1, type = EnemySkillType.StrongAttack, actionType = ActorActionType.NormalAttack };
		Set(strike, "_power", 100);
		Set(strike, "targetNum", 1);
		ConstEnemySkillTarget centre = new ConstEnemySkillTarget { id = 1 };
		centre.target[0].type = EnemySkillTargetOne.Type.Fix;
		ConstEnemyStill still = new ConstEnemyStill { id = 1 };
		Set(still, "nRace", 1);
		ConstDungeonEnemyList list = new ConstDungeonEnemyList { id = 1 };
		list.lineMax[(int)enemyLine] = 1;
		for (int i = 0; i < list.detail.Length; i++)
		{
			list.detail[i].Alloc(1);
		}
		list.detail[(int)enemyLine][0] = new ConstDungeonEnemyDetail { enemyID = 1, level = 1, line = (short)enemyLine };
		ConstDungeonDetail dungeon = new ConstDungeonDetail { id = Dungeon, battleNum = 1, nSkillPosNum = 2 };
		dungeon.enemyList.Alloc(1);
		dungeon.enemyList[0] = new DungeonEnemyListID { listID = 1 };
		ConstBaseData[] effects = new ConstBaseData[18];
		for (int i = 0; i < effects.Length; i++)
		{
			effects[i] = new ConstEffectConversionTable { id = i + 1 };
		}
		Dictionary<string, ConstBaseData[]> rows = new Dictionary<string, ConstBaseData[]> {
			{ "PlayerData", new ConstBaseData[] {
				new ConstPlayerData { id = 1, nRare = 1, nJobID = 1, nBaseHP = 100, nBaseAttack = 50, nBaseSpeed = 10 },
				new ConstPlayerData { id = 2, nRare = 1, nJobID = 2, nBaseHP = 100, nBaseAttack = 50, nBaseSpeed = 1 } } },
			{ "PlayerRarity", new ConstBaseData[] { new ConstPlayerRarity { id = 1 } } },
			{ "JobData", new ConstBaseData[] { new ConstJobData { id = 0 }, job, charger } },
			{ "PlayerSkill", new ConstBaseData[] { skill, charge } },
			{ "PlayerAction", new ConstBaseData[] { action, new ConstPlayerAction { id = 2, actionID = ActorActionType.Charge } } },
			{ "ActionType", new ConstBaseData[] { new ConstActionType { id = 1 }, new ConstActionType { id = 2 } } },
			{ "PassiveSkill", new ConstBaseData[] { speedAll } },
			{ "EnemyData", new ConstBaseData[] { enemy } },
			{ "EnemySkill", new ConstBaseData[] { strike } },
			{ "EnemySkillTarget", new ConstBaseData[] { centre } },
			{ "EnemyStill", new ConstBaseData[] { still } },
			{ "EnemyRace", new ConstBaseData[] { new ConstEnemyRace { id = 1 } } },
			{ "DungeonEnemy", new ConstBaseData[] { list } },
			{ "DungeonDetail", new ConstBaseData[] { dungeon } },
			{ "Consumables", new ConstBaseData[] { new ConstConsumablesData { id = 0 } } },
			{ "EffectConversionTable", effects },
		};
		// Text columns are empty in the data, never missing.
		foreach (ConstBaseData[] table in rows.Values)
		{
			foreach (ConstBaseData row in table)
			{
				for (Type t = row.GetType(); t != typeof(ConstBaseData); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.FieldType == typeof(string) && f.GetValue(row) == null)
						{
							f.SetValue(row, string.Empty);
						}
					}
				}
			}
		}
		return rows;
	}

	static void Set(object row, string name, object value)
	{
		const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		FieldInfo field = row.GetType().GetField(name, any);
		if (field != null)
		{
			field.SetValue(row, value);
		}
		else
		{
			row.GetType().GetProperty(name, any).SetValue(row, value);
		}
	}

	internal static void Start(int enemyHP, int enemySpeed = 1, EnemyLine enemyLine = EnemyLine.Front)
	{
		TestGame.Reset();
		TestGame.StartController();
		new GameObject("ScriptController").AddComponent<ScriptController>();
		TestGame.LoadTables(Tables(enemyHP, enemySpeed, enemyLine));
		GameData.Instance.battleResultData.nConsumable = 0;
	}

	// The player of the tables as the server sends it in a battle log (PlayerData.NetworkData_Mini).
	static BattleData.BattleCheckData CheckData(string record, int continues, PlayerPosID pos)
	{
		return new BattleData.BattleCheckData {
			dg = Dungeon,
			wd = (int)WorldType.Normal,
			pl = new[] { new PlayerData.NetworkData_Mini { id = 1, lv = 1, jb = 1, pv = new int[0], swp = new EquipItemData.NetworkData_Sengoku_Mini[0] } },
			ps = new[] { (int)pos },
			br = new BattleResultData.NetworkData_Mini { te = new BattleTreasureEnemyData.NetworkData_Mini() },
			cr = record,
			cn = continues,
		};
	}

	// A record as BattleMain writes it: the round's seeds, then per turn the moves and the events of that turn.
	static string Record(bool dodge, bool continueAfterWipe, bool clearEvent)
	{
		BattleControlRecord record = new BattleControlRecord();
		record.Init();
		record.battleRandSeed = 20240601UL;
		record.AddStageRand(0, 7UL);
		record.Add(new PlayerMoveData());
		PlayerMoveData move = new PlayerMoveData();
		if (dodge)
		{
			move.Add(new PlayerMoveDataOne { type = PlayerMoveDataOne.MoveType.Vertical, nLine = 1, nDir = 1 });
		}
		record.Add(move);
		if (continueAfterWipe)
		{
			record.AddContinueEvent();
		}
		record.Add(new PlayerMoveData());
		if (clearEvent)
		{
			record.AddEnemyDestroyEvent();
		}
		return record.GetSaveString();
	}

	// The server's answer to the sortie (P19) for the tables' player in the centre of formation 0, as
	// GameController.GoBattle_ReadData applies it: the battle's result to come, the battle id.
	internal static void Sortie(uint battleID)
	{
		GameWorkData.Instance.Init(Dungeon, WorldType.Normal);
		NetworkRecieveData_GetBattleResultData reply = JsonMapper.ToObject<NetworkRecieveData_GetBattleResultData>(
			"{'errorCode':0,'bid':" + battleID + ",'gd':{"
			+ "'pl':[{'uid':11,'id':1,'lv':1,'job_id':1,'pv':[0,0,0,0,0],'fpv':[false,false,false,false,false],'swp':[0,0],'tm':''}],"
			+ "'fm':[{'f_index':0,'fm':[{'pid':11,'pos':" + (int)PlayerPosID.MiddleMiddle + "}]}]," + Result(Dungeon) + "}}");
		GameData.Instance.RecieveData(reply.gd);
		GameWorkData.Instance.battleBreakedInfo.uBattleID = reply.bid;
	}

	// A battle's result as the server sends it (gd.br): no drops in its 8 rounds, no treasure enemy.
	static string Result(int dungeon)
	{
		string none = "{'pid':[0,0,0,0,0,0,0,0],'wid':[0,0,0,0,0,0,0,0],'eid':[0,0,0,0,0,0,0,0],'cid':[0,0,0,0,0,0,0,0]}";
		return "'br':{'du':" + dungeon + ",'br':[" + string.Join(",", Enumerable.Repeat(none, 8)) + "],'te':" + none + "}";
	}

	// One turn as BattleMain runs it (BattleController starts the battle; BeforeTurn, then StartBattleTurn).
	internal static void LiveTurn()
	{
		BattleData.ReleaseInstance();
		BattleData.CreateInstance();
		GameWorkData.Instance.battleControlRecord.Init();
		BattleData.Instance.StartBattle(false);
		BattleData.Instance.InitBeforeTurn();
		BattleData.Instance.StartTurn();
		BattleEnemyDataExtension.UpdateHorizon(BattleData.Instance.enemyData);
		BattleData.Instance.CreateTurnData();
	}

	internal static int Damage(BattleTurnResult result)
	{
		BattleTurnResultAction.ActionRoot root = (BattleTurnResultAction.ActionRoot)result.actions[0];
		Assert.True(root.actor.isPlayer);
		return ((BattleTurnResultAction.ActionAttack)root.actions[0]).damage[0].nDamage;
	}

	// A live turn that fells the enemy (40 HP) leaves the control record the server re-checks (P20's cr) and the
	// progress a broken battle resumes from (BattleProgress100, read back as GameController.BreakedBattleContinue does).
	[Fact]
	public void LiveTurnLeavesTheRecordTheServerChecksAndTheProgressToResume()
	{
		Start(40);
		BattleReplayData.InitTempReplay(null);
		Sortie(77);
		LiveTurn();
		BattleData battle = BattleData.Instance;
		Assert.True(battle.enemyDataResult[0].isDead);
		int damage = Damage(battle.turnResult);
		PlayerData player = battle.playerData[0].playerData;
		string record = GameWorkData.Instance.battleControlRecord.GetSaveString();

		Assert.Equal(77u, GameController.Instance.GetBreakedBattleID());
		BattleData.ReleaseInstance();
		BattleData.Instance.LoadProgressData(GameController.Instance.ReadLocalData(GameController.keyBattleProgressData), 100);
		Assert.Equal(SaveDataRWStatus.Mode.BattleProgressAfterTurnData, GameWorkData.Instance.battleBreakedStatus);
		Assert.Equal(PlayerPosID.MiddleMiddle, BattleData.Instance.playerData[0].posID);
		Assert.Equal(damage, Damage(BattleData.Instance.turnResult));

		BattleData.BattleCheckData check = CheckData(record, 0, PlayerPosID.MiddleMiddle);
		check.pl[0] = player.CreateSendData_Mini();
		BattleData.ReleaseInstance();
		Assert.Null(BattleData.Instance.CheckData(check));
		Assert.Equal(damage, Damage(BattleData.Instance.turnResult));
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
			TestGame.LoadTables(Tables(40));
			Sortie(77);
			server.Reply(E_PROTOCOL.E_PROTOCOL_CLEAR_BATTLERESULTDATA, "{'errorCode':0,'gd':{" + Result(0) + "}}");
			bool done = false;
			GameController.Instance.StartCoroutine(Then(GameWorkData.Instance.SendClearBattleResultData(new ulong[] { 11 }, true), () => done = true));
			TestGame.RunUntil(() => done);
			JsonData request = server.Requests(E_PROTOCOL.E_PROTOCOL_CLEAR_BATTLERESULTDATA)[0];
			Assert.Equal(11, (int)request["auForceEventDead"][0]);
			Assert.True((bool)request["bForceEventSalvage"]);
			Assert.Equal(0, GameData.Instance.battleResultData.nDungeonID);
		}
	}

	static System.Collections.IEnumerator Then(System.Collections.IEnumerator inner, Action then)
	{
		yield return GameController.Instance.StartCoroutine(inner);
		then();
	}

	// The enemy (120 HP) needs three of the player's hits (50, spread 95% to 105%); its strikes (60) on the centre
	// cell kill the player (100 HP) in two turns unless the player leaves the centre.
	[Fact]
	public void RecordedBattleReplaysThroughCheckData()
	{
		Start(120);
		BattleData battle = BattleData.Instance;

		// The battle log as the server holds it (JSON), through CheckDataFromStr.
		Assert.Null(battle.CheckDataFromStr(JsonMapper.ToJson(CheckData(Record(true, false, true), 0, PlayerPosID.MiddleMiddle))));
		Assert.True(battle.enemyData[0].isDead);
		Assert.Equal(PlayerPosID.FrontMiddle, battle.playerData[0].posID);
		// Struck once, in the first turn only: the move took the player out of the strike.
		Assert.InRange(battle.playerData[0].GetHP(), 100 - 63, 100 - 57);

		// Staying in the centre the player falls in the second turn: a battle lost must record its continue.
		Assert.Equal("NoCntEv_1", battle.CheckData(CheckData(Record(false, false, true), 0, PlayerPosID.MiddleMiddle)));
		Assert.Null(battle.CheckData(CheckData(Record(false, true, true), 1, PlayerPosID.MiddleMiddle)));
		Assert.Equal(100, battle.playerData[0].GetHP());
		Assert.Equal("CntNm_0_1", battle.CheckData(CheckData(Record(false, true, true), 0, PlayerPosID.MiddleMiddle)));
		// The enemy's fall must be recorded in the turn it falls.
		Assert.Equal("NoStgClrEv_2", battle.CheckData(CheckData(Record(true, false, false), 0, PlayerPosID.MiddleMiddle)));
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
		Start(1000, enemySpeed, enemyLine);
		BattleControlRecord record = new BattleControlRecord();
		record.Init();
		record.AddStageRand(0, 7UL);
		record.Add(new PlayerMoveData());
		BattleData.BattleCheckData check = CheckData(record.GetSaveString(), 0, PlayerPosID.FrontLeft);
		check.pl = new[] { check.pl[0], new PlayerData.NetworkData_Mini { id = 2, lv = 1, jb = 2, pv = new[] { passive }, swp = new EquipItemData.NetworkData_Sengoku_Mini[0] } };
		check.ps = new[] { (int)PlayerPosID.FrontLeft, (int)PlayerPosID.BackRight };
		Assert.Equal("NoClr", BattleData.Instance.CheckData(check));

		BattleTurnResult result = BattleData.Instance.turnResult;
		Assert.Equal(order, string.Join(" ", result.actions.Take(result.nAction).OfType<BattleTurnResultAction.ActionRoot>()
			.Where(root => root.actor.isValid()).Select(root => (root.actor.isPlayer ? "P" : "E") + root.actor.nActorID)));
		BattleTurnResultAction.ActionRoot attack = result.actions.OfType<BattleTurnResultAction.ActionRoot>().First(root => root.actor.isPlayer && root.actor.nActorID == 0);
		Assert.False(((BattleTurnResultAction.ActionAttack)attack.actions[0]).damage[0].actor.isPlayer);
	}
}
