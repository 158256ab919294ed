using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

// J16: scout draws and lottery draws; what is drawn is the server's.
public class GachaTests
{
	[Fact]
	public void AScoutDrawTakesItsResultsFromTheServer()
	{
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"fp\":150") + "}"))
		{
			List<string> loaded = new List<string>();
			EngineHost.RegisterScene("Search", () => loaded.Add("Search"));
			EngineHost.RegisterScene("SearchEffect", () => loaded.Add("SearchEffect"));

			// The draws on offer come first; the scout scene opens for one of them.
			string outline = "{\"errorCode\":0,\"result\":[{\"nID\":3,\"nKind\":" + (int)E_SEARCH_TYPE.SEARCH_TYPE_FREE + "}]}";
			server.Reply(E_PROTOCOL.E_PROTOCOL_SEARCH_INFO, outline);
			GameController.Instance.StartCoroutine(GameWorkData.Instance.MoveSearchScene(3));
			TestGame.RunUntil(() => loaded.Contains("Search"));
			Assert.Equal(3, GameWorkData.Instance.SearchInfoOutline[0].nID);
			Assert.Equal(3, GameWorkData.Instance.SearchResult.nSerachID);

			// A draw with support points: the units and their reveal come from the reply.
			server.Reply(E_PROTOCOL.E_PROTOCOL_SEARCH, "{\"errorCode\":0,\"gd\":{" + Replies.Self("\"fp\":50") + "},\"player\":[{\"uid\":71,\"nID\":12,\"bNew\":true}],\"effect\":[{\"nID\":12,\"nRare\":4,\"bRankUp\":true}]}");
			// The scout screen itself is art (it never wakes here); its draw runs on GameController.
			GameObject screen = new GameObject("Search");
			screen.SetActive(false);
			SearchMain search = screen.AddComponent<SearchMain>();
			GameController.Instance.StartCoroutine(search.SendFree(1));
			TestGame.RunUntil(() => loaded.Contains("SearchEffect"));
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_SEARCH)[0];
			Assert.Equal(new[] { 1, 0, 1 }, new[] { (int)sent["type"], (int)sent["search_id"], (int)sent["num"] });
			GameWorkData.SearchResultData drawn = GameWorkData.Instance.SearchResult;
			Assert.Equal(new ulong[] { 71 }, System.Array.ConvertAll(drawn.ReceivePlayer, p => p.uid));
			Assert.True(drawn.ReceivePlayer[0].bNew && drawn.ReceiveEffect[0].bRankUp);
			Assert.Equal(4, drawn.ReceiveEffect[0].nRare);
			Assert.Equal(50, GameData.Instance.selfData.nFriendPoint);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADrawThatHasEndedReturnsToTheTitle()
	{
		using (ReplyServer server = Replies.Start())
		{
			server.Reply(E_PROTOCOL.E_PROTOCOL_SEARCH_INFO, "{\"errorCode\":0,\"result\":[{\"nID\":3}]}");
			GameController.Instance.StartCoroutine(GameWorkData.Instance.MoveSearchScene(4));
			Assert.Equal("イベント期間が\n終了しました\n\nタイトル画面に戻ります。\nエラーコード:31", TestUI.Press());
			TestGame.RunUntil(() => GameController.Instance.sceneWithNext == GameController.GameScene.Title);
		}
	}

	[Fact]
	public void LotteryDrawsArePaidForAndTheirRewardsComeFromTheServer()
	{
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"il\":50,\"et\":12") + "}"))
		{
			List<string> loaded = new List<string>();
			EngineHost.RegisterScene("LotteryGachaResult", () => loaded.Add("LotteryGachaResult"));
			// As Home hands it over: the lotteries of the event, the one picked.
			GameWorkData.Instance.dataLotteryGacha.RecieveData(JsonMapper.ToObject<LotteryGachaParentData.NetworkData>(
				"{\"gda\":[{\"id\":6,\"gn\":\"Fair\",\"kid\":" + (int)GiftData.E_GIFT_TYPE.RESOURCE + ",\"rid\":" + (int)GiftData.E_RESOURCE_TYPE.EMPLOY_TICKET + ",\"nin\":5,\"hin\":0,\"sd\":" + Replies.Time(-60) + ",\"ed\":" + Replies.Time(86400) + "}]}"));
			GameWorkData.Instance.dataLotteryGacha.nSelectID = 6;
			LotteryGachaMain lottery = TestUI.Screen<LotteryGachaMain>();
			// What the screen's start does first: the resource and its holding (jewels, from self data).
			typeof(LotteryGachaMain).GetMethod("SetResourceType", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(lottery, null);

			// 12 held pay for two draws at 5, not for three: three draws ask nothing and send nothing.
			GameController.Instance.StartCoroutine(lottery.CheckCaution(6, 3));
			EngineHost.Frame(0.1f);
			Assert.Null(TestUI.Dialog());
			GameController.Instance.StartCoroutine(lottery.CheckCaution(6, 2));
			Assert.Equal("報酬の抽選を行います。\n\n勾玉10\nで2回、抽選を行いますか？\n(現在の所持数：12)", TestUI.Press());
			server.Reply(E_PROTOCOL.E_PROTOCOL_LOTTERYGACHA, "{\"errorCode\":0,\"cp\":2,\"gd\":{},\"rw\":[{\"type\":1,\"dtl\":1,\"num\":500},{\"type\":3,\"dtl\":31,\"num\":1,\"arid\":[88]}]}");
			TestGame.RunUntil(() => loaded.Count > 0);
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_LOTTERYGACHA)[0];
			Assert.Equal(new[] { 6, 2 }, new[] { (int)sent["id"], (int)sent["num"] });
			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_LOTTERYGACHA));
			CReceiveData_LotteryGachaData[] rewards = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.ReceiveLotteryGachaData;
			Assert.Equal(new[] { 500, 1 }, new[] { rewards[0].num, rewards[1].num });
			Assert.Equal(88UL, rewards[1].arid[0]);
			Assert.Equal(2, GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nHaveItemNum);
		}
		Assert.Empty(EngineHost.Exceptions);
	}
}
