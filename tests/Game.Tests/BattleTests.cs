using System.Linq;
using LitJson;
using Xunit;

// J5: sortie and battle. A battle is its seeds and moves (BattleControlRecord): BattleData.CheckData replays them as
// the server checks a result, and the turn loop BattleMain runs (StartBattle, StartTurn, CreateTurnData) records the
// same battle as it goes, with the progress a broken battle resumes from (its replay bytes: ReplayTests).
public class BattleTests
{
	// A live turn that fells the enemy (40 HP) leaves the control record the server re-checks (P20's cr) and the
	// progress a broken battle resumes from (BattleProgress100, read back as GameController.BreakedBattleContinue does).
	[Fact]
	public void LiveTurnLeavesTheRecordTheServerChecksAndTheProgressToResume()
	{
		TestBattle.Start(TestBattle.Tables(40));
		BattleReplayData.InitTempReplay(null);
		TestBattle.Sortie(77);
		TestBattle.LiveTurn();
		BattleData battle = BattleData.Instance;
		Assert.True(battle.enemyDataResult[0].isDead);
		int damage = TestBattle.Damage(battle.turnResult);
		PlayerData player = battle.playerData[0].playerData;
		string record = GameWorkData.Instance.battleControlRecord.GetSaveString();

		Assert.Equal(77u, GameController.Instance.GetBreakedBattleID());
		BattleData.ReleaseInstance();
		BattleData.Instance.LoadProgressData(GameController.Instance.ReadLocalData(GameController.keyBattleProgressData), 100);
		Assert.Equal(SaveDataRWStatus.Mode.BattleProgressAfterTurnData, GameWorkData.Instance.battleBreakedStatus);
		Assert.Equal(PlayerPosID.MiddleMiddle, BattleData.Instance.playerData[0].posID);
		Assert.Equal(damage, TestBattle.Damage(BattleData.Instance.turnResult));

		BattleData.BattleCheckData check = TestBattle.CheckData(record, 0, PlayerPosID.MiddleMiddle);
		check.pl[0] = player.CreateSendData_Mini();
		BattleData.ReleaseInstance();
		Assert.Null(BattleData.Instance.CheckData(check));
		Assert.Equal(damage, TestBattle.Damage(BattleData.Instance.turnResult));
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
}
