using LitJson;
using Xunit;

// J6: results. The server's answer to a battle's result (P20) fills the report the result scenes show; the battle's
// own evaluation (BattleEvaluationData.CalcResult, at BattleMain.StageFinish) ranks the clear.
public class BattleResultTests
{
	// Drops by type: players Drop, Drop, FirstSClear; items Drop, Treasure; war gods 5 and 7; droplets from the
	// four sources (drop, reward, two orders).
	[Fact]
	public void TheResultReplyFillsTheReport()
	{
		TestGame.Reset();
		NetworkRecieveData_SetBattleResultData reply = JsonMapper.ToObject<NetworkRecieveData_SetBattleResultData>(
			"{'errorCode':0,'gd':{'bre':{'cl':[true,false,false,false,false,false,false,false],"
			+ "'pu':[21,22,23],'pn':[true,false,false],'pdt':[1,1,5],"
			+ "'iu':[31,32],'it':[1,2],'inum':[1,1],'inew':[false,false],'idt':[1,3],'il':[false,false],"
			+ "'wgad':[5,0,7],'wgamt':[1,0,2],'asexp':40,'acre':300,'szkd':3,'szkr':4,'szko1':5,'szko2':6}}}");
		GameData.Instance.battleReportData.Clear();
		GameData.Instance.RecieveData(reply.gd);

		BattleReportData report = GameData.Instance.battleReportData;
		Assert.True(report.aisClear[0]);
		Assert.Equal(3, report.GetTotalCount(BattleReportData.DropType.Drop));
		Assert.Equal(1, report.GetTotalCount(BattleReportData.DropType.FirstSClear));
		Assert.Equal(2, report.GetTotalCount(BattleReportData.DropType.WarGod));
		// The result screen lists each type after the types before it: Drop, FirstSClear, ..., Treasure.
		Assert.Equal(2, report.GetPlayerIndex(BattleReportData.DropType.FirstSClear, 0));
		Assert.Equal(1, report.GetItemIndex(BattleReportData.DropType.Treasure, 0));
		Assert.Equal(18, report.nShizuku);
		Assert.Equal(300, report.nAddedCredit);
	}

	// A one-round dungeon with a 10-turn limit: the fewer turns, the more turn points (the only points the tables
	// give), which rank the clear S (10000) to E; an S on a dungeon never cleared is a first S.
	[Theory]
	[InlineData(1, BattleRank.S)]
	[InlineData(3, BattleRank.A)]
	[InlineData(5, BattleRank.C)]
	[InlineData(8, BattleRank.E)]
	public void TheEvaluationRanksTheClear(int turns, BattleRank rank)
	{
		TestBattle.Start(TestBattle.Evaluated(TestBattle.Tables(40), new[] { 1000, 2000, 4000, 6000, 8000, 10000, 0, 0 }));
		ClientUserData.CreateInstance();
		GameData.Instance.dungeonClearFlags_Normal = new DungeonClearFlag(64);
		TestBattle.Sortie(77);
		TestBattle.LiveTurn();

		BattleEvaluationData evaluation = GameWorkData.Instance.battleEvaluation;
		evaluation.nTotalTurn = turns;
		evaluation.CalcResult();
		Assert.Equal(rank, (BattleRank)evaluation.nResult);
		Assert.Equal(rank == BattleRank.S, evaluation.isFirstResultS);
	}
}
