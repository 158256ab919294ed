using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// J7: replays. The battle scene records a battle's replay, which BattleMain.StageFinish writes to a temp slot (the
// data, then the slot headers); the list is read back as GameController.InitLocalReplay reads it at boot, and a listed
// replay plays back through GameController.PlayReplay in the battle scene; saved ones go up to the server and come
// down by id (P50-P53).
public class ReplayTests
{
	static byte[] Run(AsyncProcess process)
	{
		process.WaitEnd();
		TestGame.RunUntil(() => !process.isProgress);
		Assert.True(process.isSuccess);
		AsyncProcess_ResultData_ReadData read = process.GetResult(0) as AsyncProcess_ResultData_ReadData;
		return read == null ? null : read.data;
	}

	static AsyncProcess_BaseClass.DataType.Replay Temp(ulong index)
	{
		return new AsyncProcess_BaseClass.DataType.Replay(AsyncProcess_BaseClass.DataType.Replay.TempIndex2ID(index));
	}

	// A turn of the battle of the tables loaded, recorded; returns its replay and its slot.
	static byte[] RecordedTurn(out int slot)
	{
		GameData.Instance.battleResultData.nConsumable = 0;
		BattleReplayData.InitTempReplay(null);
		BattleReplayData.InitLocalReplay(null);
		BattleReplayData.InitServerReplay(null);
		TestBattle.Sortie(77);
		TestBattle.LiveTurn();
		return BattleData.Instance.StopRecordReplay(out slot);
	}

	// J7: a sortie through GameController (P19) plays the battle scene (its Auto button) to the clear, where
	// BattleMain.StageFinish writes the battle's replay to its temp slot, then the slot headers, before the result
	// (P20); the next start lists it, and played from the temp list it shows the same strike, then returns to the list.
	[Fact]
	public void ATurnsReplayIsSavedListedAndPlayedBack()
	{
		using (ReplyServer server = BattleScenes.Start())
		{
			server.Reply(E_PROTOCOL.E_PROTOCOL_GETBATTLERESULTDATA, TestBattle.SortieReply(77));
			server.Reply(E_PROTOCOL.E_PROTOCOL_SETBATTLERESULTDATA, TestBattle.Cleared(""));
			GameController gc = GameController.Instance;
			DebugData.Instance.isDebugBattleMenu = true;
			gc.SceneReply_DungeonSelect_SelectDungeon(TestBattle.Dungeon, WorldType.Normal);
			TestGame.RunUntil(() => BattleMain.Instance != null && BattleMain.Instance.GetState() == BattleMain.State.WaitFormationChange);
			BattleMain.Instance.gameObject.SendMessage("OnPushButton", "Auto");
			TestGame.RunUntil(() => GameWorkData.Instance.battleEvaluation.nTotalTurn == 1);
			int damage = TestBattle.Damage(BattleData.Instance.turnResult);
			TestGame.RunUntil(() => gc.scene == GameController.GameScene.BattleResult1);

			// The next start reads the slot headers back: the newest battle heads the list, under its slot.
			ulong slot = BattleReplayData.tempReplay.m_cDatas[0].uID;
			BattleReplayData.tempReplay.m_cDatas[0].Clear();
			Assert.True(BattleReplayData.InitTempReplay(Run(new AsyncProcess(new AsyncProcess_ReadData(Temp(0))))));
			BattleReplayManager.Header header = BattleReplayData.tempReplay.m_cDatas[0];
			Assert.True(header.isValid());
			Assert.Equal(slot, header.uID);
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "TmpRep", string.Format("TmpRp{0:D3}.dat", slot))));

			// Played from the temp list (the replay menu's button opens it), the battle scene replays the turn (the same
			// strike) to the end, then goes back to the list.
			List<string> scenes = SceneFlowTests.Scenes("ReplayList");
			gc.SceneReply_Replay_TempList();
			TestGame.RunUntil(() => gc.scene == GameController.GameScene.ReplayList_Temp && !gc.isChangingScene);
			byte[] loaded = Run(new AsyncProcess(new AsyncProcess_ReadData(Temp(header.uID))));
			string message;
			Assert.True(ReplayListMain.IsEnableReplay(loaded, out message));
			gc.PlayReplay(loaded);
			TestGame.RunUntil(() => BattleMain.Instance != null && BattleMain.Instance.GetState() == BattleMain.State.BeforeEndTurn);
			Assert.True(BattleData.Instance.isPlayingReplay);
			Assert.Equal(damage, TestBattle.Damage(BattleData.Instance.turnResult));
			Assert.True(BattleData.Instance.enemyData[0].isValid() && BattleData.Instance.enemyData[0].isDead);
			TestGame.RunUntil(() => BattleMain.Instance == null && gc.scene == GameController.GameScene.ReplayList_Temp);
			Assert.Equal(new[] { "ReplayList", "ReplayList" }, scenes);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// A saved replay goes up into a free server slot (after the list, P50; P51 carries it in base64), comes down by
	// that id (P52) and is deleted (P53), each answer replacing the server list.
	[Fact]
	public void ASavedReplayGoesUpComesDownAndIsDeleted()
	{
		using (ReplyServer server = Replies.Start("{}", TestBattle.Tables(40)))
		{
			int slot;
			byte[] replay = RecordedTurn(out slot);
			BattleReplayManager.Header header = BattleReplayData.tempReplay.m_cDatas[0];
			int local;
			Assert.True(BattleReplayData.localReplay.Add(header, out local));
			Run(new AsyncProcess(new AsyncProcess_WriteData(new AsyncProcess_BaseClass.DataType.Replay(AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID((ulong)local)), replay)));
			BattleReplayManager.Header saved = BattleReplayData.localReplay.m_cDatas[0];
			ReplayListMain list = TestUI.Screen<ReplayListMain>();

			string listed = "{'errorCode':0,'rp':{'hd':[{'uid':1,'id':" + header.dataID + ",'dt':'" + header.dateString + "','nm':'d','ver':10500}]}}";
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_REPLAY_LIST, "{'errorCode':0,'rp':{'hd':[]}}");
			server.Reply(E_PROTOCOL.E_PROTOCOL_UPLOAD_REPLAY, listed);
			list.StartCoroutine(list.Upload(saved));
			TestGame.RunUntil(() => BattleReplayData.serverReplay.m_cDatas[0].isValid());
			Assert.Equal("データのアップロードに成功しました。", TestUI.Press());
			LitJson.JsonData upload = server.Requests(E_PROTOCOL.E_PROTOCOL_UPLOAD_REPLAY)[0];
			Assert.InRange((int)upload["hd"]["uid"], 1, BattleReplayData.maxServerReplay);
			Assert.Equal(replay, ((string)upload["rp"]).Base64Decode());

			server.Reply(E_PROTOCOL.E_PROTOCOL_DOWNLOAD_REPLAY, "{'errorCode':0,'hd':{'uid':1,'dt':'" + header.dateString + "','ver':10500},'rp':'" + replay.Base64Encode() + "'}");
			ReplayListMain.DownloadResult down = new ReplayListMain.DownloadResult();
			list.StartCoroutine(list.Download(1, down));
			TestGame.RunUntil(() => down.data != null);
			Assert.Equal(replay, down.data);
			Assert.Equal(header.dateString, down.header.dateString);
			Assert.Equal(1, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_DOWNLOAD_REPLAY)[0]["id"]);

			server.Reply(E_PROTOCOL.E_PROTOCOL_DELETE_REPLAY, "{'errorCode':0,'rp':{'hd':[]}}");
			list.StartCoroutine(list.DeleteServerData(BattleReplayData.serverReplay.m_cDatas[0]));
			TestGame.RunUntil(() => !BattleReplayData.serverReplay.m_cDatas[0].isValid());
			Assert.Equal(1, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_DELETE_REPLAY)[0]["id"]);
		}
	}

	// J7: a replay save that fails (a file stands where the local replays' folder goes) asks whether to retry; "no"
	// ends the write as failed.
	[Fact]
	public void AFailedReplaySaveAsksToRetry()
	{
		using (Replies.Start())
		{
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "LcRep"), "");
			AsyncProcess process = new AsyncProcess(new AsyncProcess_WriteData(new AsyncProcess_BaseClass.DataType.Replay(AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID(0)), new byte[] { 1 }));
			process.WaitEnd();
			TestGame.RunUntil(() => !process.isProgress || TestUI.Dialog() != null);
			Assert.False(process.isSuccess, "the failed save counted as saved");
			Assert.Equal("リプレイデータのセーブに失敗しました。リトライしますか？", TestUI.Press("Cancel"));
			TestGame.RunUntil(() => !process.isProgress);
			Assert.Equal(AsyncProcess_Result.Failer, process.m_eResult);
		}
	}

	// J7: a recorded move (a whole permutation of the 3x3 cells, as the replay's move record keeps it) reads back
	// moving every cell where it moved before.
	[Fact]
	public void ARecordedMoveReadsBackWhole()
	{
		PlayerMoveData moves = new PlayerMoveData();
		moves.Add(PlayerMoveDataOne.Create(0, 0, 1));
		moves.Add(PlayerMoveDataOne.Create(2, 0, 0));
		BattleControlRecord record = new BattleControlRecord();
		record.Add(moves);
		PlayerMoveDataOne move = PlayerMoveDataOne.CreateRecordLog(record.GetMoveData(0));
		DataRW writer = DataRW.CreateWriter();
		move.RW(writer);
		PlayerMoveDataOne read = (PlayerMoveDataOne)new PlayerMoveDataOne().RW(DataRW.CreateReader(writer.GetBinary()));
		for (int i = 0; i < 9; i++)
			Assert.Equal(move.GetPos(new PlayerPosID(i)), read.GetPos(new PlayerPosID(i)));
	}

	// Only replays of versions 9000 to 10500 play: older ones are refused, newer ones ask for an update.
	[Theory]
	[InlineData(8999, false)]
	[InlineData(9000, true)]
	[InlineData(10500, true)]
	[InlineData(10501, false)]
	public void OnlyReplaysOfKnownVersionsPlay(int version, bool plays)
	{
		DataRW writer = DataRW.CreateWriter();
		new BattleReplayManager.Header { version = version, date = new DateTime(2026, 1, 1) }.RW(writer);
		string message;
		Assert.Equal(plays, ReplayListMain.IsEnableReplay(writer.GetBinary(), out message));
		Assert.Equal(plays, message == string.Empty);
	}
}
