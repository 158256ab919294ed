using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

// The battle that the battle, replay, result and debug tests share: its tables (one dungeon, one enemy, two players),
// a battle log as the server holds it, the sortie's answer and one live turn as BattleMain runs it.
public static class TestBattle
{
	// Dungeons 1 to 9 are the tutorial's, evaluated apart.
	public const int Dungeon = 10;

	// One dungeon of one round: one enemy that strikes the centre cell. Player 1's job strikes the front line, player
	// 2's job charges; passive 1 raises the party's speed. Rows as the data holds them, with the "none" rows 0 the
	// battle reads (job, consumable).
	public static Dictionary<string, ConstBaseData[]> Tables(int enemyHP, int enemySpeed = 1, EnemyLine enemyLine = EnemyLine.Front)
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

	// The clear's evaluation as the tables rank it: a limit of 10 turns, the points for the turns taken (the only points
	// the tables give, by the rate of turns left; 10000 ranks S, none E).
	public static Dictionary<string, ConstBaseData[]> Evaluated(Dictionary<string, ConstBaseData[]> rows, int[] turnPoints)
	{
		((ConstDungeonDetail)rows["DungeonDetail"][0]).limitTurn = 10;
		ConstBaseData[] points = new ConstBaseData[(int)BattleEvaluationData.Kind.Num - 1];
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = new ConstBattleEvaluationData { id = i + 1 };
		}
		((ConstBattleEvaluationData)points[(int)BattleEvaluationData.Kind.TotalTurn - 1]).point = turnPoints;
		rows["BattleEvaluationData"] = points;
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

	// A fresh game with these tables and a script runner, as a battle starts (no consumable brought).
	public static void Start(Dictionary<string, ConstBaseData[]> rows)
	{
		TestGame.Reset();
		TestGame.StartController();
		new GameObject("ScriptController").AddComponent<ScriptController>();
		TestGame.LoadTables(rows);
		GameData.Instance.battleResultData.nConsumable = 0;
	}

	// The player of the tables as the server sends it in a battle log (PlayerData.NetworkData_Mini).
	public static BattleData.BattleCheckData CheckData(string record, int continues, PlayerPosID pos)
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
	public static string Record(bool dodge, bool continueAfterWipe, bool clearEvent)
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

	// The server's answer to the sortie (P19) for the tables' player in the centre of formation 0: the battle's result
	// to come, the battle id.
	public static string SortieReply(uint battleID)
	{
		return "{'errorCode':0,'bid':" + battleID + ",'gd':{'pl':[" + Player(11, 1) + "],"
			+ "'fm':[{'f_index':0,'fm':[{'pid':11,'pos':" + (int)PlayerPosID.MiddleMiddle + "}]}]," + Result(Dungeon) + "}}";
	}

	// An owned player (unique id, player id of the tables) as the server sends it.
	public static string Player(int uid, int id)
	{
		return "{'uid':" + uid + ",'id':" + id + ",'lv':1,'job_id':" + id + ",'pv':[0,0,0,0,0],'fpv':[false,false,false,false,false],'swp':[0,0],'tm':''}";
	}

	// The sortie's answer applied as GameController.GoBattle_ReadData applies it.
	public static void Sortie(uint battleID)
	{
		GameWorkData.Instance.Init(Dungeon, WorldType.Normal);
		NetworkRecieveData_GetBattleResultData reply = JsonMapper.ToObject<NetworkRecieveData_GetBattleResultData>(SortieReply(battleID));
		GameData.Instance.RecieveData(reply.gd);
		GameWorkData.Instance.battleBreakedInfo.uBattleID = reply.bid;
	}

	// A battle's result as the server sends it (gd.br): no drops in its 8 rounds, no treasure enemy.
	public static string Result(int dungeon)
	{
		string none = "{'pid':[0,0,0,0,0,0,0,0],'wid':[0,0,0,0,0,0,0,0],'eid':[0,0,0,0,0,0,0,0],'cid':[0,0,0,0,0,0,0,0]}";
		return "'br':{'du':" + dungeon + ",'br':[" + string.Join(",", Enumerable.Repeat(none, 8)) + "],'te':" + none + "}";
	}

	// The server's answer to a clear of the first round (P20): this game data, and the report with these units dropped
	// (unique ids, none new) and 300 credits.
	public static string Cleared(string gd, params int[] drops)
	{
		string none = string.Join(",", Enumerable.Repeat("false", drops.Length));
		return "{'errorCode':0,'gd':{" + gd + "'bre':{'cl':[true,false,false,false,false,false,false,false],'pu':[" + string.Join(",", drops) + "],'pn':[" + none
			+ "],'pdt':[" + string.Join(",", Enumerable.Repeat(1, drops.Length)) + "],'iu':[],'it':[],'inum':[],'inew':[],'idt':[],'il':[],'wgad':[],'wgamt':[],'acre':300}}}";
	}

	// One turn as BattleMain runs it (BattleController starts the battle; BeforeTurn, then StartBattleTurn).
	public static void LiveTurn()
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

	public static int Damage(BattleTurnResult result)
	{
		BattleTurnResultAction.ActionRoot root = (BattleTurnResultAction.ActionRoot)result.actions[0];
		Assert.True(root.actor.isPlayer);
		return ((BattleTurnResultAction.ActionAttack)root.actions[0]).damage[0].nDamage;
	}
}
