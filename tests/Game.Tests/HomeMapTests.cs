using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// J4: the home map's rules: which stage may be entered, what it costs (the first clear's own cost), the stamina
// check before a sortie with its recovery by stones (P32) and over time, the new-content notices and the gates of
// the game's progress.
public class HomeMapTests
{
	static void Take(string gd) { GameData.Instance.RecieveData(JsonMapper.ToObject<GameData.NetworkData>(gd)); }

	// Stage 5 costs 10 (20 in the dark world), 3 until it is cleared in the world played. The sortie's check
	// (HomeMain.ConfirmEnergy, as OnSelectStage runs it): a cost over the stamina limit is refused; short stamina
	// is refilled for 5 stones through the server, then the sortie may go. Stamina grows by one every ese seconds.
	[Fact]
	public void AStageCostsItsStaminaAndShortStaminaIsRefilled()
	{
		ConstDungeonDetail row = Replies.Row(new ConstDungeonDetail { id = 5, name = "Gate", nFirstNeedEnergy = 3 });
		// The two costs are the row's own (private) fields, as the table holds them.
		foreach (var cost in new[] { ("nNeedEnergyNormal", 10), ("nNeedEnergyHell", 20) })
			typeof(ConstDungeonDetail).GetField(cost.Item1, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(row, cost.Item2);
		using (ReplyServer server = Replies.Start("{" + Replies.Self("'st':9,'en':2,'el':30,'est':0,'ese':300") + "}",
			new Dictionary<string, ConstBaseData[]> { { "DungeonDetail", new ConstBaseData[] { row } } }))
		{
			ClientUserData.CreateInstance();
			ClientUserData.Instance.eWorldType = WorldType.Normal;
			ConstDungeonDetail stage = ConstData.Instance.dungeonDetail[5];
			Assert.Equal(3, stage.nNeedEnergy);
			// Cleared in the normal world: the clear flags hold a rank in 4 bits a stage, stage 5's rank 1.
			Take("{'dgcf':{'fg':'AAAQ','fl':4}}");
			Assert.Equal(10, stage.nNeedEnergy);
			ClientUserData.Instance.eWorldType = WorldType.Hell;
			Assert.Equal(3, stage.nNeedEnergy);
			Take("{'hdgcf':{'fg':'AAAQ','fl':4}}");
			Assert.Equal(20, stage.nNeedEnergy);
			ClientUserData.Instance.eWorldType = WorldType.Normal;

			KTUIRoot.Instance.paymentYesNoObject = TestUI.Dialog<ShopBillingYesNo>("PaymentYesNo");
			new GameObject("ShopEventListener").AddComponent<ShopEventListener>();
			HomeMain home = TestUI.Screen<HomeMain>();
			var refused = new HomeMain.ConfirmResult();
			GameController.Instance.StartCoroutine(home.ConfirmEnergy(31, refused));
			Assert.Equal("消費する霊力が上限を超えています。出撃できません。\n消費霊力 31 ／ 現在の霊力上限 30", TestUI.Press("Window"));
			Assert.False(refused.isOK);

			server.Reply(E_PROTOCOL.E_PROTOCOL_RECOVER_ENERGY, "{'errorCode':0,'gd':{" + Replies.Self("'st':4,'en':32,'el':30,'est':0,'ese':300") + "}}");
			var result = new HomeMain.ConfirmResult();
			GameController.Instance.StartCoroutine(home.ConfirmEnergy(stage.nNeedEnergy, result));
			Assert.Equal("霊力が不足しています。\n貴石5個で霊力を回復できます。\n\n\n必要霊力 10\n霊力 2⇒32", ((ShopBillingYesNo)TestUI.Open()).strTop);
			TestUI.Press("Decide");
			Assert.Equal("霊力を回復しました。", TestUI.Press("Window"));
			TestGame.RunUntil(() => result.isOK);
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_RECOVER_ENERGY)[0];
			Assert.Equal(new[] { 0, 1 }, new[] { (int)sent["nItemID"], (int)sent["nUseNum"] });
			Assert.Equal(32, GameData.Instance.selfData.nEnergy);

			// 2 of 30, 250 s into the recovery, one per 300 s: 350 s later it is 4.
			Take("{" + Replies.Self("'en':2,'el':30,'est':250,'ese':300") + "}");
			EngineHost.Frame(350f);
			Assert.Equal(4, GameData.Instance.selfData.nEnergy);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// A stage opens as its rule joins the stages it needs (an empty slot passing as the rule says); one for a newer
	// client stays shut, and a special rule's list alone decides.
	[Fact]
	public void AStageOpensAsItsRuleJoinsTheStagesItNeeds()
	{
		Func<int, ConstDungeonDetail.NeedClearType, int, int, int, ConstBaseData> row = (id, rule, a, b, c) =>
			Replies.Row(new ConstDungeonDetail { id = id, name = "", needClearType = rule, nNeedClear1 = a, nNeedClear2 = b, nNeedClear3 = c });
		using (ReplyServer server = Replies.Start("{'dgcf':{'fg':'EAE=','fl':4}}", new Dictionary<string, ConstBaseData[]> { { "DungeonDetail", new[] {
			row(10, ConstDungeonDetail.NeedClearType.And, 1, 2, 0), row(11, ConstDungeonDetail.NeedClearType.And, 1, 3, 0),
			row(12, ConstDungeonDetail.NeedClearType.Or, 3, 4, 1), row(13, ConstDungeonDetail.NeedClearType.Or, 3, 0, 4),
			row(14, ConstDungeonDetail.NeedClearType.Any2, 1, 0, 3), row(15, ConstDungeonDetail.NeedClearType.Any2, 3, 4, 0),
			row(16, ConstDungeonDetail.NeedClearType.OneAndAny1, 1, 3, 2), row(17, ConstDungeonDetail.NeedClearType.OneAndAny1, 1, 3, 0),
			row(18, ConstDungeonDetail.NeedClearType.OneOrOther2, 3, 1, 2), row(19, ConstDungeonDetail.NeedClearType.OneOrOther2, 3, 1, 4),
			Replies.Row(new ConstDungeonDetail { id = 20, name = "", nClientVersion = 1000001 }) } } }))
		{
			// Stages 1 and 2 cleared (rank 1 in their 4 bits).
			ClientUserData.CreateInstance();
			ClientUserData.Instance.eWorldType = WorldType.Normal;
			GameWorkData.Instance.specialRule.nSpecialDungeon = null;
			NetConf.Instance.SetVersion("1.0.0");
			Func<int, bool> open = id => ConstData.Instance.dungeonDetail[id].isPlayable();
			Assert.Equal(new[] { true, false, true, false, true, false, true, false, true, false, false },
				Array.ConvertAll(new[] { 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 }, id => open(id)));
			GameWorkData.Instance.specialRule.nSpecialDungeon = new[] { 11 };
			Assert.True(open(11));
			Assert.False(open(10));
			GameWorkData.Instance.specialRule.nSpecialDungeon = null;
		}
	}

	// The notices Home shows on coming back: the emergency report once per report, the premium service's end and
	// the interrupted battle (ordered by kind); a newer data download replaces the last two. The ceremony after a
	// battle waits for the tutorial's flag and never comes on stages 1 to 9.
	[Fact]
	public void HomeNoticesComeOnceAndProgressGatesTheCeremony()
	{
		// Flags 8 and 12: the tutorial is over.
		using (ReplyServer server = Replies.Start("{'scf':{'fg':'ABE='}}"))
		{
			GameController gc = GameController.Instance;
			GameWorkData.Instance.nEmergencyReportID = 4;
			GameWorkData.Instance.loginBonus = new LoginBonus { nPremiumExpire2 = 2 };
			DataRW progress = DataRW.CreateWriter();
			new GameWorkData.BattleBreakedInfo { uBattleID = 9 }.RW(progress);
			gc.WriteLocalData("BattleProgress100", progress.GetBinary());
			var notices = new GameCompareFlag();
			Func<string> shown = () => string.Join(",", notices.result.ToArray().Select(r => ((GameCompareFlag.Result)r).type.ToString()));
			notices.Update();
			Assert.Equal("EmergencyReport,BattleContinue,PremiumService", shown());
			notices.Update();
			Assert.Equal("BattleContinue,PremiumService", shown());
			NetConf.Instance.SaveDownloadPath("old");
			NetConf.Instance.SaveDownloadPath("new");
			notices.Update();
			Assert.Equal("UpdateData", shown());
			NetConf.Instance.ResetUpdateDownloadPathFlag();
			gc.DeleteBattleProgressData();

			Assert.False(ProgressManager.IsBattleCeremonyEnable(10));
			Take("{'scf':{'fg':'AJE='}}");
			Assert.Equal(new[] { false, false, true, true }, Array.ConvertAll(new[] { 1, 9, 10, 0 }, ProgressManager.IsBattleCeremonyEnable));
			Assert.True(ProgressManager.IsEnabled(ProgressManager.Condition.None));
			Assert.True(ProgressManager.IsEnabled(ProgressManager.Condition.LoginBonusEnabled));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
