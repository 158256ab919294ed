/*
 * Holds the live state of one battle in a process-wide singleton and drives that battle from start
 * to finish. The state covers the front-line, reserve, dead and enemy actors, the moves, the
 * stratagem positions, the turn counter and the expected drop counts. StartBattle builds the
 * actors and counts drops, and CheckData_Inside shows the per-turn order: InitBeforeTurn,
 * StartTurn, the turn calculation, then InitFinishTurn. RWInside is one symmetric read/write
 * routine, chosen by a SaveDataRWStatus mode and the stream version, and it serves both the local
 * suspend save and the replay buffer. A single slot holds either a byte replay (BattleReplayData)
 * or a log replay (BattleReplayLog), and many steps branch on which one is present. CheckData
 * re-runs a logged battle from its recorded seeds and moves with saving switched off, and returns
 * an error code or null.
 */
using System;
using System.Collections;
using UnityEngine;

public class BattleData : SavedBaseData
{
	// 保存クラス
	public class BattleCheckData
	{
		/// <summary>
		/// The short public field names are the JSON keys: CheckDataFromStr fills this class
		/// through LitJson, which matches keys to field names, so renaming a field changes the JSON
		/// it accepts.
		/// </summary>
		public int dg;			// 迷宮ID
		public int wd;			// 迷宮種別（-1＝通常迷宮 0＝冒険イベント 1＝先陣訓 2＝夢幻の泉)
		/// <summary>
		/// CheckData_InitPlayer reads pl and ps side by side, with ps[i] giving the formation
		/// position of pl[i]. ps must therefore cover every non-null pl entry among the first nine.
		/// </summary>
		public PlayerData.NetworkData_Mini[] pl;// 出陣プレイヤー情報(null=使用しない)
		public int[] ps;		// 出陣プレイヤーの並び順
		public PlayerData.NetworkData_Mini[] sb;// 控えプレイヤー情報(null=使用しない)
		public string cr = string.Empty;	// ControlRecord
		public BattleResultData.NetworkData_Mini br;	// ドロップ情報
		/// <summary>
		/// CheckData_Inside counts the continues it has to perform and compares the total with this
		/// value; a mismatch gives the CntNm error.
		/// </summary>
		public int cn;			// 継続回数
		public string log = string.Empty;	// 戦闘ログ情報
		public string lid = string.Empty;	// 端末ID
		public int du;			// 戦闘ログ指定のu値
		public int cv;			// 戦闘ログ指定のc値
		public string dds = string.Empty;	// ダンジョンの開始日時
		public string dde = string.Empty;	// ダンジョンの終了日時
	};

	// 戦闘評価のプレイヤー枠数(ユニークIDで照合する)
	public const int PLAYER_MAX = 10;

	// 内部データ
	private static BattleData __instance = null;
	/// <summary>
	/// InitPlayerData and every RWInside pass set this, and ClearBattleData clears it. While it is
	/// false, SaveProgressData deletes the suspend data in every mode except
	/// BattleProgressBeforeBattle.
	/// </summary>
	private bool isValidData = false;
	/// <summary>
	/// Exposed read-only through playerData. InitPlayerData, CheckData_InitPlayer and RWInside
	/// replace the whole array, and StartBattle and InitPlayerData may assign the brought arrays
	/// from GameWorkData to it by reference.
	/// </summary>
	private BattlePlayerData[] __playerData = null;						// バトル用プレイヤーデータ
	/// <summary>
	/// Clones of the players with this turn's moves applied, built by CreateTurnData.
	/// CheckBattleResult compares them with playerData slot by slot.
	/// </summary>
	public BattlePlayerData[] playerDataResult = null;						// 対象プレイヤーデータ結果
	private BattlePlayerData[] __subPlayerData = null;					// バトル用プレイヤーデータ(控え)
	/// <summary>
	/// The front-line head count at battle start. It is the number of formation members plus one
	/// friend, or the special-rule members that have a position, or the living players among
	/// brought data.
	/// </summary>
	public int nStartingPlayerNum = 0;	// めちゃくちゃの直前の人数
	public int nWarGodID;
	/// <summary>
	/// Enemy clones that the turn result is calculated on. Each CreateTurnData call releases them
	/// and builds new ones.
	/// </summary>
	public BattleEnemyData[] enemyDataResult;					// 対象エネミーデータ結果
	/// <summary>
	/// One slot shared by both replay kinds. replayRW and replayLog cast it, so at most one of them
	/// is non-null. StartRecordReplay and both StartPlayReplay overloads throw if the slot is
	/// already filled, and FinishBattle empties it.
	/// </summary>
	private BattleReplayInterface __replayRW = null;		// リプレイデータ
	/// <summary>
	/// Sized to four in the constructor. Turn data serializes it only while nFormationComboKind is
	/// non-zero.
	/// </summary>
	public PlayerPosID[] sFormationComboPosID;				// 陣形コンボが発動した時のキャラのID

	// ドロップ情報(抱影)
	public int nItemDropBefore = 0;
	/// <summary>
	/// Each Before counter covers rounds already cleared, and each After counter adds the current
	/// round on top of that; StartBattle computes both. The shizuku pair sums drop amounts rather
	/// than counting drops, and it stays 0 outside assault events.
	/// </summary>
	public int nGeneralDropBefore = 0;
	public int nWarGodDropBefore = 0;
	public int nShizukuDropBefore = 0;
	public int nItemDropAfter = 0;
	public int nGeneralDropAfter = 0;
	public int nWarGodDropAfter = 0;
	public int nShizukuDropAfter = 0;

	/// <summary>
	/// Saved with initial data and full progress data from stream version 9 on. ClearBattleData
	/// resets it to None.
	/// </summary>
	public BGM_PACK_ID changeBGM = BGM_PACK_ID.None;

	// 戦闘ログチェック中か
	private bool isCheckMode = false;

	// 撃破した際の敵データの優先順位
	private class EnemyRankOrder : IComparable
	{
		/// <summary>
		/// StartTurn fills in the score: 0 for a dead enemy, otherwise rank times 100 plus a
		/// btlRand term.
		/// </summary>
		public BattleEnemyData enemyData;
		public int score;

		/// <summary>
		/// Sorts by descending score, and by ascending enemy id when scores tie. For example,
		/// scores 320 and 150 put 320 first, and two scores of 200 put the lower id first. obj must
		/// be another EnemyRankOrder.
		/// </summary>
		public int CompareTo(object obj)
		{
			if ((obj as EnemyRankOrder).score == score)
			{
				return (enemyData.id - (obj as EnemyRankOrder).enemyData.id);
			}
			return ((obj as EnemyRankOrder).score - score);
		}
	};

	// 戦闘データ用死亡プレイヤーデータ
	private BattlePlayerData[] __deadPlayerData = new BattlePlayerData[12];

	// コンストラクタ
	public BattleData()
	{
		// Each instance starts with its move, stratagem and turn-result objects already created,
		// so the per-turn methods call into them with no null checks.
		playerMoveData = new PlayerMoveData();
		playerMoveDataRead = new PlayerMoveData();
		battleSkillPos = new BattleSkillPos();
		turnResult = new BattleTurnResult();
		thisBattleTurn = 0;
		nFormationComboKind = 0;
		nFormationComboEffect = 0;
		sFormationComboPosID = new PlayerPosID[4];
		isValidData = false;

		nItemDropBefore = 0;
		nGeneralDropBefore = 0;
		nItemDropAfter = 0;
		nGeneralDropAfter = 0;

		changeBGM = BGM_PACK_ID.None;

		nVersion = 0;
		nWarGodDropBefore = 0;
		nWarGodDropAfter = 0;
		nShizukuDropBefore = 0;
		nShizukuDropAfter = 0;
	}

	// インスタンス生成
	public static void CreateInstance()
	{
		// Instance calls this on every access, so after ReleaseInstance the next access builds a
		// fresh, empty BattleData.
		if (__instance == null)
		{
			__instance = new BattleData();
		}
	}

	// インスタンス破棄
	public static void ReleaseInstance()
	{
		__instance = null;
	}

	// 参照用インスタンスプロパティ
	public static BattleData Instance
	{
		get
		{
			BattleData.CreateInstance();
			return __instance;
		}
	}

	// バトル用プレイヤーデータ(読み取り専用)
	public BattlePlayerData[] playerData
	{
		get
		{
			return __playerData;
		}
	}

	// バトル用プレイヤーデータ(控え)(読み取り専用)
	public BattlePlayerData[] subPlayerData
	{
		get
		{
			return __subPlayerData;
		}
	}

	// 今ターン死亡したプレイヤー(演出用)(読み取り専用)
	public BattlePlayerData[] deadPlayerData
	{
		get
		{
			return __deadPlayerData;
		}
	}

	// プレイヤーデータプロパティ
	public PlayerMoveData playerMoveData
	{
		get;
		set;
	}

	// プレイヤーデータプロパティ(読み込みデータ)
	public PlayerMoveData playerMoveDataRead
	{
		get;
		set;
	}

	// 計略プロパティ
	public BattleSkillPos battleSkillPos
	{
		get;
		set;
	}

	// 対象エネミーデータプロパティ
	public BattleEnemyData[] enemyData
	{
		get;
		set;
	}

	// 今バトル何ターン目プロパティ
	public int thisBattleTurn
	{
		get;
		set;
	}

	// ターン陣形リザルトプロパティ
	public BattleTurnResult turnResult
	{
		get;
		set;
	}

	// リプレイデータ
	public BattleReplayData replayRW
	{
		get
		{
			// The as cast gives null when the slot holds a BattleReplayLog, so null here means no
			// byte replay, not no replay at all.
			return ((__replayRW != null) ? (__replayRW as BattleReplayData) : null);
		}
	}

	// リプレイログ用リプレイデータ
	public BattleReplayLog replayLog
	{
		get
		{
			return ((__replayRW != null) ? (__replayRW as BattleReplayLog) : null);
		}
		set
		{
			// The setter writes the shared slot directly, so it replaces any held replay without
			// the exception the StartPlayReplay overloads raise. StartBattle uses it to attach a
			// brought log.
			__replayRW = value;
		}
	}

	// リプレイログ用陣形名
	public string replayStageName
	{
		get;
		set;
	}

	// リプレイ中か
	public bool isPlayingReplay
	{
		get
		{
			// Delegates to whichever replay kind is in the slot, and is false when the slot is
			// empty.
			return ((__replayRW != null) ? __replayRW.isPlaying : false);
		}
	}

	// バトル記録中か
	public bool isRecordingReplay
	{
		get
		{
			return ((__replayRW != null) ? __replayRW.isRecording : false);
		}
	}

	/// <summary>
	/// Returns the version of the held replay, or 10500 when no replay is attached.
	/// </summary>
	public int battleRecordVersion
	{
		get
		{
			if (__replayRW == null)
			{
				return 10500;
			}
			return __replayRW.version;
		}
	}

	public int nFormationComboKind
	{
		get;
		set;
	}

	public int nFormationComboEffect
	{
		get;
		set;
	}

	/// <summary>
	/// Holds the stream version seen by the most recent RWInside pass, which is the only place that
	/// sets it.
	/// </summary>
	public int nVersion
	{
		get;
		private set;
	}

	// ===============================================================================
	//	[戦闘記録] 記録開始
	// ===============================================================================
	private void StartRecordReplay()
	{
		// Refuses to replace a replay or log that is already attached. The slot has to be emptied,
		// as FinishBattle does, before a new one can start.
		if (__replayRW != null)
		{
			throw new NotSupportedException();
		}
		__replayRW = new BattleReplayData();
		replayRW.StartRecord();
	}

	// ===============================================================================
	//	[戦闘記録] 記録終了
	// ===============================================================================
	public byte[] StopRecordReplay(out int nDataIndex)
	{
		// Returns the recorded bytes and their index only while a byte replay is recording.
		// Otherwise the index is -1 and the result is null.
		if ((isRecordingReplay == true) && (replayRW != null))
		{
			return (replayRW.StopRecord(out nDataIndex));
		}
		nDataIndex = -1;
		return null;
	}

	// ===============================================================================
	//	[戦闘記録] 再生開始
	// ===============================================================================
	public void StartPlayReplay(byte[] buffer)
	{
		// Like the log overload, this refuses to start while any replay or log is attached.
		if (__replayRW != null)
		{
			throw new NotSupportedException();
		}

		__replayRW = new BattleReplayData();
		replayRW.StartPlay(buffer);
	}

	// ===============================================================================
	//	[戦闘ログ] 再生開始
	// ===============================================================================
	public void StartPlayReplay(BattleCheckData data)
	{
		if (__replayRW != null)
		{
			throw new NotSupportedException();
		}

		__replayRW = new BattleReplayLog();
		replayLog.StartPlay(data);

		// The stage is initialised from the log's dungeon ID and world type here because
		// RWReplay_InitialData later reads stage.stage and builds enemies from it.
		GameWorkData.Instance.stage.Init(replayLog.checkData.dg, (WorldType)(replayLog.checkData.wd), 0);

	}

	//==========================================================================================
	// バトル終了
	//==========================================================================================
	public void FinishBattle(bool isNextStage = false)
	{
		// The slot is emptied first so that isPlayingReplay is false during the save below; that
		// lets the suspend data actually be written.
		__replayRW = null;
		// Moving to the next stage keeps a BeforeStage suspend point. Ending the battle instead
		// marks BattleMain as ended and deletes the suspend data.
		if (isNextStage == true)
		{
			// 次ステージに向けて中断処理を実行
			SaveProgressData(SaveDataRWStatus.Mode.BattleProgressBeforeStage);
		}
		else
		{
			BattleMain.Instance.isEndBattle = true;
			GameController.Instance.DeleteBattleProgressData();
		}
	}

	//==========================================================================================
	// 戦闘データを破棄
	//==========================================================================================
	public void ClearBattleData()
	{
		isValidData = false;
		// Players and enemies become one-slot arrays rather than null, while the result and
		// reserve arrays become null. Enemy arrays are released before they are dropped.
		__playerData = new BattlePlayerData[1];
		if (enemyData != null)
		{
			enemyData.Release();
		}
		enemyData = new BattleEnemyData[1];

		playerDataResult = null;
		if (enemyDataResult != null)
		{
			enemyDataResult.Release();
		}
		enemyDataResult = null;
		__subPlayerData = null;
		__deadPlayerData.Clear();

		GameWorkData.Instance.battleBreakedInfo.Init();

		changeBGM = BGM_PACK_ID.None;
	}

	//==========================================================================================
	// 中断したデータを保存する
	//==========================================================================================
	public bool SaveProgressData(SaveDataRWStatus.Mode mode)
	{
		// バトルログ読み込み中は保存しない
		if (isCheckMode == true)
		{
			// During CheckData the re-run calls StartTurn and CreateTurnData, which both save.
			// Returning success here keeps the check from writing or deleting local data.
			return true;
		}

		// Any of these cases deletes the suspend file instead of writing one: a tutorial, a
		// running script, invalid data (except for the BeforeBattle save), an ended battle, or
		// debug mode.
		if (GameWorkData.Instance.specialRule.isTutorial == true
			|| ScriptController.Instance.isExecuting == true
			|| (isValidData == false && mode != SaveDataRWStatus.Mode.BattleProgressBeforeBattle)
			|| (BattleMain.Instance != null && BattleMain.Instance.isEndBattle == true)
			|| BattleMain.isDebugMode == true
			)
		{
			// 中断データを保存しない
			GameController.Instance.DeleteBattleProgressData();
		}
		else if (GameController.Instance != null && isPlayingReplay == false)
		{
			// battleBreakedInfo is written first and the battle body after it, which is the order
			// LoadProgressData reads them in.
			DataRW dw = DataRW.CreateWriter();

			// Each save stamps a new random ID. LoadProgressData compares it with the server's
			// copy to decide whether the interrupted battle may be continued.
			GameWorkData.Instance.battleBreakedStatus = mode;
			GameWorkData.Instance.battleBreakedID = (uint)((GameMath.rand(0x70000000)) + 1);
			GameWorkData.Instance.battleBreakedInfo.RW(dw);

			RW(dw, new SaveDataRWStatus(mode));
			byte[] buffer = dw.GetBinary();

			if (isPlayingReplay == false)
			{
				// A failed local write is the only case that returns false.
				if (GameController.Instance.WriteLocalData("BattleProgress100", buffer) == false)
				{
					return false;
				}
			}
		}
		return true;
	}

	//==========================================================================================
	// 中断したデータを読む
	//==========================================================================================
	public void LoadProgressData(byte[] buffer, int nVersion)
	{
		DataRW dr = DataRW.CreateReader(buffer);
		// Streams from version 100 on keep the status and ID inside battleBreakedInfo, while older
		// streams store them as two loose values.
		if (nVersion >= 100)
		{
			GameWorkData.Instance.battleBreakedInfo.RW(dr);
		}
		else
		{
			GameWorkData.Instance.battleBreakedStatus = (SaveDataRWStatus.Mode)(int)dr.RW_MS(0u);
			GameWorkData.Instance.battleBreakedID = dr.RW(0u);
		}
		GameWorkData.Instance.isBattleBreakedContinue = (GameWorkData.Instance.battleBreakedID_Server == GameWorkData.Instance.battleBreakedID);

		// The body is read with the mode recorded at save time, and that mode decides which
		// sections RWInside expects.
		RW(dr, new SaveDataRWStatus(GameWorkData.Instance.battleBreakedStatus));
	}

	//==========================================================================================
	// リプレイデータ読み書き
	//==========================================================================================
	private void RWReplay_TurnData()
	{
		// Only byte replays carry turn data. Whether RWInside writes or reads here follows the
		// isRead state of replayRW.dataRW.
		if (__replayRW != null && __replayRW.isValid() == true && replayRW != null)
		{
			RW(replayRW.dataRW, new SaveDataRWStatus(SaveDataRWStatus.Mode.BattleTurnData));
		}
	}

	//==========================================================================================
	// リプレイ読み書き（開始時／継続時）
	//==========================================================================================
	private void RWReplay_InitialData(bool isInit)
	{
		// A byte replay stores or restores the initial data as a stream, while a log replay
		// rebuilds the state from its check data.
		if (__replayRW != null && __replayRW.isValid() == true)
		{
			if (replayRW != null)
			{
				// 最初はそのままデータ保存
				RW(replayRW.dataRW, new SaveDataRWStatus(SaveDataRWStatus.Mode.BattleInitialData));
			}
			if (replayLog != null)
			{
				// ダンジョン最初からの場合に初期化
				if (GameWorkData.Instance.stage.stage == 0)
				{
					// ゲーム開始直後で再生データがない場合
					if (isInit == true)
					{
						// 戦闘評価用 プレイヤはじめからの場合
						if (GameWorkData.Instance.battleEvaluation != null)
						{
							GameWorkData.Instance.battleEvaluation.nDestroyNum_NoContinue = 0;
						}
						// This runs only at the dungeon's first stage on a fresh start. Drops are
						// taken from the log and the battle random stream is reseeded with the
						// recorded seed, so later btlRand calls repeat the logged sequence.
						GameData.Instance.battleResultData.RecieveData_Mini(replayLog.checkData.br);
						GameMath.btlRandInit(replayLog.controlRecord.battleRandSeed);
					}
				}
				// 各ステージ最初からの場合に初期化
				if (isInit == true)
				{
					// Every stage start reseeds enemy generation with the seed recorded for that
					// stage index, then builds the enemies with NoInitRand so no second reseed
					// happens.
					GameWorkData.Instance.stage.SetBattleEnemyGenerateRand(replayLog.controlRecord.battleStageEnemyRandSeed[GameWorkData.Instance.stage.stage]);
					enemyData = GameWorkData.Instance.stage.GetBattleEnemy(GameWorkData.ReadyBattleResourceFlag.NoInitRand);
				}

				// プレイヤデータ初期化
				if ((GameWorkData.Instance.stage.stage == 0) || isInit == false)
				{
					// Players are rebuilt from the log at the first stage and on every continue,
					// and carry over unchanged between later stages.
					CheckData_InitPlayer(replayLog.checkData);
				}
			}
		}
	}

	//==========================================================================================
	// 読み書き
	//==========================================================================================
	override protected SavedBaseData RWInside(DataRW data, object param)
	{
		// Reads when data.isRead is set and writes otherwise. Every section below must appear in
		// the same order, under the same mode and version tests, on both sides, or every later
		// field shifts. param must be a SaveDataRWStatus and is passed on to the nested RW calls.
		SaveDataRWStatus save = param as SaveDataRWStatus;

		// バージョンを取得
		int nVersion = data.RW_MSU(save.m_nVersion);
		// When writing, the caller's version is written out; when reading, the stream's version
		// replaces it. Either way, the version tests below follow the stream.
		save.m_nVersion = nVersion;
		this.nVersion = nVersion;

		// 開始時データ or 中途データ
		if (save.isBattleProgressBeforeBattle() || save.isBattleProgressData())
		{
			// 任意ダンジョン場合のイベント名
			GameWorkData.Instance.selectedEventDungeonName = data.RW(GameWorkData.Instance.selectedEventDungeonName);

			// 助っ人読み書き
			{
				// A bool flag comes before the friend block, and a reader creates a PlayerData
				// only when the flag is true. The friend's position follows, and then, from
				// version 18, the friend's weapon data.
				if (data.isRead)
				{
					bool hasFriendPlayer = data.RW(false);
					if (hasFriendPlayer)
					{
						GameWorkData.Instance.friendPlayerData = new PlayerData();
						GameWorkData.Instance.friendPlayerData.RW(data, param);

						GameWorkData.Instance.friendPlayerPos = (PlayerPosID)(int)data.RW_MSU((int)GameWorkData.Instance.friendPlayerPos);
						if (save.m_nVersion >= 18)
						{
							GameWorkData.Instance.friendPlayerData.RWSWeapon(data, param);
						}
					}
				}
				else
				{
					if (GameWorkData.Instance.friendPlayerData != null)
					{
						data.RW(true);

						GameWorkData.Instance.friendPlayerData.RW(data, param);

						GameWorkData.Instance.friendPlayerPos = (PlayerPosID)(int)data.RW_MSU((int)GameWorkData.Instance.friendPlayerPos);
						if (save.m_nVersion >= 18)
						{
							GameWorkData.Instance.friendPlayerData.RWSWeapon(data, param);
						}

					}
					else
					{
						// Writing false tells the reader that no friend block follows.
						data.RW(false);
					}
				}
			}
		}

		// Initial data records the four drop counters plus, by version, the starting head count
		// (15 on) and the war god ID (16 on). Progress data repeats the four counters from version
		// 3.
		if (save.isBattleInitialData() == true)
		{
			nItemDropBefore = data.RW_MSU(nItemDropBefore);
			nGeneralDropBefore = data.RW_MSU(nGeneralDropBefore);
			nItemDropAfter = data.RW_MSU(nItemDropAfter);
			nGeneralDropAfter = data.RW_MSU(nGeneralDropAfter);
			if (save.m_nVersion >= 15)
			{
				nStartingPlayerNum = data.RW_MSU(nStartingPlayerNum);
			}
			if (save.m_nVersion >= 16)
			{
				nWarGodID = data.RW_MSU(nWarGodID);
			}
			else
			{
				nWarGodID = 0;
			}
		}
		else if (save.isBattleProgressData() == true)
		{
			if (save.m_nVersion >= 3)
			{
				nItemDropBefore = data.RW_MSU(nItemDropBefore);
				nGeneralDropBefore = data.RW_MSU(nGeneralDropBefore);
				nItemDropAfter = data.RW_MSU(nItemDropAfter);
				nGeneralDropAfter = data.RW_MSU(nGeneralDropAfter);
			}
		}

		// ステージ用データ読み書き
		if (save.isBattleInitialData() == true || save.isBattleProgressDataAll() == true)
		{
			// Stage data belongs to initial data and to every progress mode.
			GameWorkData.Instance.stage.RW(data, param);
		}

		// ターン用データ読み書き
		if (save.isBattleTurnData() == true || save.isBattleProgressData() == true)
		{
			// The turn counter, the stage's turn offset and the formation combo state travel in
			// turn data and in progress data.
			thisBattleTurn = (int)data.RW_MS((uint)thisBattleTurn);
			GameWorkData.Instance.stage.offsetTurn = (int)data.RW_MS((uint)GameWorkData.Instance.stage.offsetTurn);
			nFormationComboKind = (int)data.RW_MS((uint)nFormationComboKind);
			nFormationComboEffect = data.RW_MSU(nFormationComboEffect);
			// The reader branches on the kind it has just read, so the position array stays in
			// step with what the writer emitted.
			if (nFormationComboKind != 0)
			{
				sFormationComboPosID = data.RWArray(sFormationComboPosID);
			}
		}

		// バトル用エネミー・プレイヤーデータ読み書き
		if (save.isBattleProgressBeforeBattle() == false)
		{
			// Turn data holds only what a turn changes (actions, gauges, positions), so it is read into
			// the actors as they stand rather than into new ones.
			bool isClearArray = (save.isBattleTurnData() == false);
			enemyData = enemyData.RW(data, param, -1, isClearArray);
			__playerData = __playerData.RW(data, param, -1, isClearArray);
			__subPlayerData = __subPlayerData.RW(data, param, -1, isClearArray);
			if (save.m_nVersion >= 15)
			{
				// Dead players are part of the stream only from version 15 on.
				__deadPlayerData = __deadPlayerData.RW(data, param, -1, isClearArray);
			}

		}

		// データ読み書き（中途データ(次ターン開始直後の単位)）
		if ((save.isBattleTurnData() == true) || (save.isBattleProgressAfterTurnData() == true) || (save.isBattleProgressBeforeTurnData() == true) || (save.isBattleProgressBeforeStage() == true))
		{
			// Stratagem positions are saved in turn data and in the after-turn, before-turn and
			// before-stage progress modes. Initial progress data includes them only from version
			// 6.
			battleSkillPos.RW(data, param);
		}
		else if (save.isBattleProgressInitialData() == true)
		{
			if (save.m_nVersion >= 6)
			{
				battleSkillPos.RW(data, param);
			}
		}

		if (save.isBattleTurnData() == true || save.isBattleProgressAfterTurnData() == true)
		{
			// Moves and turn results exist only after a turn has been computed, so only turn data
			// and after-turn progress data carry them.
			playerMoveData.RW(data, param);
			turnResult.RW(data, param);
		}

		// 中断データのみ
		if (save.isBattleProgressData() == true)
		{
			// Progress data alone carries the evaluation, the eight per-stage clear flags that
			// StartBattle's drop counting reads, and the report work.
			GameWorkData.Instance.battleEvaluation.RW(data, param);
			{
				for (int i = 0; i < 8; i++)
				{
					GameData.Instance.battleReportData.aisClear[i] = data.RW_MS(GameData.Instance.battleReportData.aisClear[i]);
				}
			}
			GameWorkData.Instance.battleReportWork.RW(data, param);

			if (save.m_nVersion < 10)
			{
				// Streams before version 10 hold one extra value here, which is read and thrown
				// away.
				data.RW_MSU(0);
			}

			// Only version 4 stored the event-formation flag here; from version 5 it sits in the
			// block below.
			if (save.m_nVersion == 4)
			{
				GameWorkData.Instance.isEventFormation = data.RW_MS(GameWorkData.Instance.isEventFormation);
			}
		}

		if (save.m_nVersion >= 5)
		{
			// The formation flags were added step by step: event formation from version 5, forced
			// event formation from 12, expedition formation from 15.
			if (save.isBattleProgressBeforeBattle() == true || save.isBattleProgressData() == true)
			{
				GameWorkData.Instance.isEventFormation = data.RW_MS(GameWorkData.Instance.isEventFormation);

				if (save.m_nVersion >= 12)
				{
					GameWorkData.Instance.isForceEventFormation = data.RW_MS(GameWorkData.Instance.isForceEventFormation);
				}

				if (save.m_nVersion >= 15)
				{
					GameWorkData.Instance.isExpeditionFormation = data.RW_MS(GameWorkData.Instance.isExpeditionFormation);
				}
			}
		}

		if (save.m_nVersion >= 9)
		{
			// The BGM override joins initial data and full progress data from version 9.
			if (save.isBattleInitialData() == true || save.isBattleProgressDataAll() == true)
			{
				changeBGM = (BGM_PACK_ID)data.RW_MS((uint)(int)changeBGM);
			}
		}

		if (save.m_nVersion >= 10)
		{
			if (save.isBattleProgressDataAll() == true)
			{
				// From version 10, full progress data also holds the control record, the in-memory
				// battle log and two debug settings.
				GameWorkData.Instance.battleControlRecord.RW(data, param);
				BattleLog.RW(data);

				GameWorkData.Instance.isBattleDebugUse = data.RW(GameWorkData.Instance.isBattleDebugUse);
				GameWorkData.Instance.szUsingDataPath = data.RW(GameWorkData.Instance.szUsingDataPath);
			}
		}

		if (save.m_nVersion >= 11)
		{
			// Co-op event battle state joins the before-battle and progress data from version 11.
			if (save.isBattleProgressBeforeBattle() == true || save.isBattleProgressData() == true)
			{
				GameWorkData.Instance.dataCoopEventBattle.bCoopEventBattle = data.RW_MS(GameWorkData.Instance.dataCoopEventBattle.bCoopEventBattle);
				GameWorkData.Instance.dataCoopEventBattle.nAddLV = data.RW_MS(GameWorkData.Instance.dataCoopEventBattle.nAddLV);
				GameWorkData.Instance.dataCoopEventBattle.bSuperBoss = data.RW_MS(GameWorkData.Instance.dataCoopEventBattle.bSuperBoss);
				GameWorkData.Instance.dataCoopEventBattle.nDamage = data.RW_MS(GameWorkData.Instance.dataCoopEventBattle.nDamage);
				GameWorkData.Instance.dataCoopEventBattle.nBossHp = data.RW_MS(GameWorkData.Instance.dataCoopEventBattle.nBossHp);
				GameWorkData.Instance.dataCoopEventBattle.bBossKill = data.RW_MS(GameWorkData.Instance.dataCoopEventBattle.bBossKill);
			}
		}

		// From version 15, the war god passive state and war god drop counters travel in every
		// mode.
		if (save.m_nVersion >= 15)
		{
			GameWorkData.Instance.nWarGodPassiveID = data.RW_MSU(GameWorkData.Instance.nWarGodPassiveID);
			GameWorkData.Instance.nWarGodUseCount = data.RW_MSU(GameWorkData.Instance.nWarGodUseCount);
			nWarGodDropBefore = data.RW_MSU(nWarGodDropBefore);
			nWarGodDropAfter = data.RW_MSU(nWarGodDropAfter);
		}
		// Every mode passes through here, so nWarGodID always ends up as the streamed value
		// (version 17 on) or 0 (older streams), replacing anything set earlier in this pass.
		if (save.m_nVersion >= 17)
		{
			nWarGodID = data.RW_MSU(nWarGodID);
		}
		else
		{
			nWarGodID = 0;
		}
		if (save.m_nVersion >= 19)
		{
			// Version 19 carries a selected war god that a reader discards. From version 20 the
			// value is applied, except during replay playback, where it is read but the current
			// selection is kept.
			if (save.m_nVersion < 20)
			{
				data.RW_MSU(GameWorkData.Instance.nSelectedWarGod);
			}
			else
			{
				if (isPlayingReplay == false)
				{
					GameWorkData.Instance.nSelectedWarGod = data.RW_MSU(GameWorkData.Instance.nSelectedWarGod);
				}
				else
				{
					data.RW_MSU(GameWorkData.Instance.nSelectedWarGod);
				}
			}
		}
		// The shizuku counters close every stream, whatever the mode or version.
		nShizukuDropBefore = data.RW_MSU(nShizukuDropBefore);
		nShizukuDropAfter = data.RW_MSU(nShizukuDropAfter);

		// Any completed pass, read or write, marks the data as valid.
		isValidData = true;
		return this;
	}

	//==========================================================================================
	// エネミークリア
	//==========================================================================================
	private void ClearEnemy()
	{
		if (enemyData != null)
		{
			enemyData.Release();
		}
		enemyData = null;
	}

	//==========================================================================================
	// 戦闘初期化
	//==========================================================================================
	public void StartBattle(bool isBreakedBattle = false)
	{
		// The order matters. A brought log and brought actors are attached first. Drops are
		// counted and enemies built only outside replay playback. The initial save and the initial
		// replay pass then run in every case.
		thisBattleTurn = 0;

		// A log carried over from an earlier scene is attached together with its players,
		// reserves, dead players and stratagem positions. The dead list is cleared when no dead
		// players were brought.
		if (GameWorkData.Instance.battleReplayLogBring != null)
		{
			BattleData.Instance.replayLog = GameWorkData.Instance.battleReplayLogBring;// 再生用データ
			if (GameWorkData.Instance.playerDataBring != null)
			{
				__playerData = GameWorkData.Instance.playerDataBring;
			}
			if (GameWorkData.Instance.subPlayerDataBring != null)
			{
				__subPlayerData = GameWorkData.Instance.subPlayerDataBring;
			}
			if (GameWorkData.Instance.deadPlayerDataBring != null)
			{
				__deadPlayerData = GameWorkData.Instance.deadPlayerDataBring;
			}
			else
			{
				__deadPlayerData.Clear();
			}
			if (GameWorkData.Instance.skillPosBring != null)
			{
				battleSkillPos = GameWorkData.Instance.skillPosBring;
			}
		}

		if (isPlayingReplay == false)
		{
			// ゲームデータ工程を通らない戦闘場面があるので、この初期化が必要になる（GameControllerのほうでやると、なぜかタイミングがおかしい）
			if (ScriptController.Instance != null)
			{
				GameController.Instance.ResetChangingScene();
				ScriptController.Instance.Process();
			}

			// ドロップ情報
			nItemDropBefore = 0;
			nGeneralDropBefore = 0;
			nWarGodDropBefore = 0;
			nItemDropAfter = 0;
			nGeneralDropAfter = 0;
			nWarGodDropAfter = 0;
			nShizukuDropBefore = 0;
			nShizukuDropAfter = 0;
			// Assault events decide by boss group level across five groups; other battles use the
			// eight per-round clear flags.
			if (GameWorkData.Instance.stage.assaultEvent)
			{
				for (int i = 0; i < 5; i++)
				{
					// Groups whose level is below stage+1 count as before, and the group equal to
					// it counts as after. For example, at stage index 2 (stage+1 = 3) with group
					// levels 1, 3 and 5, group 0 counts as before, group 1 as after, and group 2
					// is skipped.
					if (GameWorkData.Instance.stage.stage + 1 > GameWorkData.Instance.stage.assaultDungeonDetail.nBossGroupLevel[i])
					{
						for (int j = 0; j < 8; j++)
						{
							int id = GameData.Instance.battleResultData.acRound[i].anPlayerID[j];
							if (id > 0)
							{
								this.nGeneralDropBefore++;
							}
						}
					}
					else if (GameWorkData.Instance.stage.stage + 1 == GameWorkData.Instance.stage.assaultDungeonDetail.nBossGroupLevel[i])
					{
						for (int j = 0; j < 8; j++)
						{
							int id =GameData.Instance.battleResultData.acRound[i].anPlayerID[j];
							if(id > 0)
							{
								this.nGeneralDropAfter++;
							}
						}
					}
				}
			}
			else
			{
				// A cleared round counts as before. The current stage index counts as after only
				// when its round is not marked cleared. Each round has eight player drop slots,
				// and each positive ID counts as one drop.
				for (int i = 0; i < 8; i++)
				{
					if (GameData.Instance.battleReportData.aisClear[i] == true)
					{
						for (int j = 0; j < 8; j++)
						{
							int id =GameData.Instance.battleResultData.acRound[i].anPlayerID[j];
							if(id > 0)
							{
								this.nGeneralDropBefore++;
							}
						}
					}
					else if (i == GameWorkData.Instance.stage.stage)
					{
						for (int j = 0; j < 8; j++)
						{
							int id =GameData.Instance.battleResultData.acRound[i].anPlayerID[j];
							if(id > 0)
							{
								this.nGeneralDropAfter++;
							}
						}
					}
				}
			}
			// After becomes a running total. For example, 4 drops in cleared rounds and 2 in the
			// current round give Before 4 and After 6.
			nGeneralDropAfter += nGeneralDropBefore;

			// Items are weapons, equipment and consumables, each with eight slots per round, so
			// one round can add up to 24 to a counter.
			if (GameWorkData.Instance.stage.assaultEvent)
			{
				for (int i = 0; i < 5; i++)
				{
					if (GameWorkData.Instance.stage.stage + 1 > GameWorkData.Instance.stage.assaultDungeonDetail.nBossGroupLevel[i])
					{
						for (int j = 0; j < 8; j++)
						{
							int id = GameData.Instance.battleResultData.acRound[i].anWeaponID[j];
							if (id > 0)
							{
								this.nItemDropBefore++;
							}
							id = GameData.Instance.battleResultData.acRound[i].anSengokuEquipID[j];
							if (id > 0)
							{
								this.nItemDropBefore++;
							}
							id = GameData.Instance.battleResultData.acRound[i].anConsumablesID[j];
							if (id > 0)
							{
								this.nItemDropBefore++;
							}
						}
					}
					else if (GameWorkData.Instance.stage.stage + 1 == GameWorkData.Instance.stage.assaultDungeonDetail.nBossGroupLevel[i])
					{
						for (int j = 0; j < 8; j++)
						{
							int id = GameData.Instance.battleResultData.acRound[i].anWeaponID[j];
							if (id > 0)
							{
								this.nItemDropAfter++;
							}
							id = GameData.Instance.battleResultData.acRound[i].anSengokuEquipID[j];
							if (id > 0)
							{
								this.nItemDropAfter++;
							}
							id = GameData.Instance.battleResultData.acRound[i].anConsumablesID[j];
							if (id > 0)
							{
								this.nItemDropAfter++;
							}
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < 8; i++)
				{
					if (GameData.Instance.battleReportData.aisClear[i] == true)
					{
						for (int j = 0; j < 8; j++)
						{
							int id = GameData.Instance.battleResultData.acRound[i].anWeaponID[j];
							if (id > 0)
							{
								this.nItemDropBefore++;
							}
							id = GameData.Instance.battleResultData.acRound[i].anSengokuEquipID[j];
							if (id > 0)
							{
								this.nItemDropBefore++;
							}
							id = GameData.Instance.battleResultData.acRound[i].anConsumablesID[j];
							if (id > 0)
							{
								this.nItemDropBefore++;
							}
						}
					}
					else if (i == GameWorkData.Instance.stage.stage)
					{
						for (int j = 0; j < 8; j++)
						{
							int id = GameData.Instance.battleResultData.acRound[i].anWeaponID[j];
							if (id > 0)
							{
								this.nItemDropAfter++;
							}
							id = GameData.Instance.battleResultData.acRound[i].anSengokuEquipID[j];
							if (id > 0)
							{
								this.nItemDropAfter++;
							}
							id = GameData.Instance.battleResultData.acRound[i].anConsumablesID[j];
							if (id > 0)
							{
								this.nItemDropAfter++;
							}
						}
					}
				}
			}
			nItemDropAfter += nItemDropBefore;

			if(GameWorkData.Instance.stage.assaultEvent)
			{
				// Each round holds at most one war god ID, so the war god counters rise by at most
				// one per qualifying round.
				for (int i = 0; i < 5; i++)
				{
					if (GameWorkData.Instance.stage.stage + 1 > GameWorkData.Instance.stage.assaultDungeonDetail.nBossGroupLevel[i])
					{
						int id = GameData.Instance.battleResultData.acRound[i].nWarGodID;
						if (id > 0)
						{
							this.nWarGodDropBefore++;
						}
					}
					else if (GameWorkData.Instance.stage.stage + 1 == GameWorkData.Instance.stage.assaultDungeonDetail.nBossGroupLevel[i])
					{

						int id = GameData.Instance.battleResultData.acRound[i].nWarGodID;
						if (id > 0)
						{
							this.nWarGodDropAfter++;
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < 8; i++)
				{
					if (GameData.Instance.battleReportData.aisClear[i] == true)
					{
						int id = GameData.Instance.battleResultData.acRound[i].nWarGodID;
						if (id > 0)
						{
							this.nWarGodDropBefore++;
						}
					}
					else if (i == GameWorkData.Instance.stage.stage)
					{
						int id = GameData.Instance.battleResultData.acRound[i].nWarGodID;
						if (id > 0)
						{
							this.nWarGodDropAfter++;
						}
					}
				}
			}
			nWarGodDropAfter += nWarGodDropBefore;

			// Shizuku sums the drop amounts instead of counting IDs, and only assault events fill
			// it. In other battles both counters stay at the 0 set above.
			if (GameWorkData.Instance.stage.assaultEvent)
			{
				for (int i = 0; i < 5; i++)
				{
					if (GameWorkData.Instance.stage.stage + 1 > GameWorkData.Instance.stage.assaultDungeonDetail.nBossGroupLevel[i])
					{
						int shizuku = GameData.Instance.battleResultData.acRound[i].nShizukuDrop;
						if (shizuku > 0)
						{
							this.nShizukuDropBefore += shizuku;
						}
					}
					else if (GameWorkData.Instance.stage.stage + 1 == GameWorkData.Instance.stage.assaultDungeonDetail.nBossGroupLevel[i])
					{
						int shizuku = GameData.Instance.battleResultData.acRound[i].nShizukuDrop;
						if (shizuku > 0)
						{
							this.nShizukuDropAfter += shizuku;
						}
					}
				}
				nShizukuDropAfter += nShizukuDropBefore;
			}

			// A treasure enemy adds its player drops and its weapon, equipment and consumable
			// drops as whole batches.
			if (GameData.Instance.battleResultData.treasureEnemy.nEnemyID > 0)
			{
				int itemDropCount = 0;
				int genDropCount = 0;
				for(int i = 0; i < GameData.Instance.battleResultData.treasureEnemy.anPlayerID.Length; ++i)
				{
					if (GameData.Instance.battleResultData.treasureEnemy.anPlayerID[i] > 0)
					{
						++genDropCount;
					}
				}
				for (int i = 0; i < GameData.Instance.battleResultData.treasureEnemy.anWeaponID.Length; ++i)
				{
					if (GameData.Instance.battleResultData.treasureEnemy.anWeaponID[i] > 0)
					{
						++itemDropCount;
					}
				}
				for (int i = 0; i < GameData.Instance.battleResultData.treasureEnemy.anEquipID.Length; ++i)
				{
					if (GameData.Instance.battleResultData.treasureEnemy.anEquipID[i] > 0)
					{
						++itemDropCount;
					}
				}
				for (int i = 0; i < GameData.Instance.battleResultData.treasureEnemy.anConsumablesID.Length; ++i)
				{
					if (GameData.Instance.battleResultData.treasureEnemy.anConsumablesID[i] > 0)
					{
						++itemDropCount;
					}
				}
				// Its drops count as after once its appear round is reached, and also as before
				// once that round lies behind. For example, appear round 3 at stage index 2 adds
				// only to After; at stage index 3 it adds to both.
				if (GameData.Instance.battleResultData.treasureEnemy.nAppearRound <= GameWorkData.Instance.stage.stage + 1)
				{
					nGeneralDropAfter += genDropCount;
					nItemDropAfter += itemDropCount;
				}
				if (GameData.Instance.battleResultData.treasureEnemy.nAppearRound < GameWorkData.Instance.stage.stage + 1)
				{
					nGeneralDropBefore += genDropCount;
					nItemDropBefore += itemDropCount;
				}
			}

			// チュートリアルや一部サンドラ戦以外は戦闘記録システムを使用
			if ((GameWorkData.Instance.specialRule.isTutorial == false) && (BattleData.Instance.isPlayingReplay == false) && GameWorkData.Instance.stage.assaultEvent == false)
			{
				// A byte replay can start recording only here, so tutorials, battles played back
				// from a replay and assault events never record one.
				StartRecordReplay();
			}

			// 対象エネミー用データ作成
			enemyData = GameWorkData.Instance.stage.GetBattleEnemy(GameWorkData.ReadyBattleResourceFlag.None);//ここではエネミー配置ランダムは呼ばれていません

			// 戦闘開始StageRand記録
			GameWorkData.Instance.battleControlRecord.AddStageRand(GameWorkData.Instance.stage.stage, GameWorkData.Instance.stage.uGetBattleEnemy_RandSeed);

			// 中断じゃない場合は、プレイヤ配列初期化
			if (isBreakedBattle == false)
			{
				// When isBreakedBattle is true, the players and stratagem positions already
				// present, such as those restored by LoadProgressData, are kept.
				InitPlayerData();
				InitSkillPos();
			}
		}

		// 戦闘開始時セーブ
		SaveProgressData(SaveDataRWStatus.Mode.BattleProgressInitialData);

		// リプレイセーブ・ロード
		RWReplay_InitialData(true);
	}

	//==========================================================================================
	// 戦闘継続処理などを初期化
	//==========================================================================================
	public void Continue()
	{
		// Outside playback, the players are rebuilt, stratagem cooldowns carry on and weapon waits
		// are reset. Under a log replay, the same two continue steps run only after
		// RWReplay_InitialData has rebuilt the players from the log.
		if (isPlayingReplay == false)
		{
			InitPlayerData();
			ContinueSkillPos();
			ContinuePlayerData();
		}

		RWReplay_InitialData(false);

		if (replayLog != null)
		{
			ContinueSkillPos();
			ContinuePlayerData();
		}
	}

	//==========================================================================================
	// バトルデータのプレイヤー初期化
	//==========================================================================================
	public void InitPlayerData()
	{
		// Everything is reset first, so this can run again on a continue. Three sources are tried
		// in order: special-rule members, then the selected formation plus a friend, then brought
		// arrays.
		__playerData = null;
		__subPlayerData = null;
		__deadPlayerData.Clear();
		nStartingPlayerNum = 0;
		nWarGodID = 0;
		if (GameWorkData.Instance.specialRule.memberList != null)
		{
			// Members with a position go to the front line and the rest to the reserve. If no
			// member has a position, __playerData stays null and the formation path below runs.
			int nValidMemberNum = GameWorkData.Instance.specialRule.memberList.ValidCountC();
			if (nValidMemberNum > 0)
			{
				int nValidPlayerNum = 0;
				int nValidSubPlayerNum = 0;
				foreach (GameWorkData.SpecialRule.SpecialRuleMember wk in GameWorkData.Instance.specialRule.memberList.ValidListC())
				{
					if (wk.sPos != PlayerPosID.InvalidPos)
					{
						++nValidPlayerNum;
					}
					else
					{
						++nValidSubPlayerNum;
					}
				}

				if (nValidPlayerNum > 0)
				{
					// The front line always gets nine slots, while the reserve array is sized
					// exactly to the reserve member count.
					__playerData = new BattlePlayerData[9];
					__playerData.Clear();
					if (nValidSubPlayerNum > 0)
					{
						__subPlayerData = new BattlePlayerData[nValidSubPlayerNum];
					}
					nValidPlayerNum = 0;
					nValidSubPlayerNum = 0;
					foreach (GameWorkData.SpecialRule.SpecialRuleMember wk in GameWorkData.Instance.specialRule.memberList.ValidListC())
					{
						{
							PlayerData a = new PlayerData();
							a.id = wk.nID;
							a.nLevel = wk.nLevel;
							if (wk.nWeapon > 0)
							{
								a.equipedWeapon = new EquipItemData.Weapon();
								a.equipedWeapon.uniqueID = ulong.MaxValue;
								a.equipedWeapon.nWeaponID = wk.nWeapon;
							}
							if (wk.sPos == PlayerPosID.InvalidPos)
							{
								__subPlayerData[nValidSubPlayerNum] = new BattlePlayerData(a, PlayerPosID.InvalidPos, false, false, BattleActorData.ActorType.Normal);
								__subPlayerData[nValidSubPlayerNum].actorID.isPlayer = true;
								__subPlayerData[nValidSubPlayerNum].actorID.nActorID = nValidSubPlayerNum;
								// A member's HP is a percentage of max HP with integer division;
								// for example, max 850 and nHP 40 give 340.
								__subPlayerData[nValidSubPlayerNum].SetHP(__subPlayerData[nValidSubPlayerNum].GetMaxHP() * wk.nHP / 100);
								++nValidSubPlayerNum;
							}
							else
							{
								__playerData[nValidPlayerNum] = new BattlePlayerData(a, wk.sPos, false, false, BattleActorData.ActorType.Normal);
								__playerData[nValidPlayerNum].actorID.isPlayer = true;
								__playerData[nValidPlayerNum].actorID.nActorID = nValidPlayerNum;
								__playerData[nValidPlayerNum].SetHP(__playerData[nValidPlayerNum].GetMaxHP() * wk.nHP / 100);
								++nValidPlayerNum;
							}
						}
					}
					nStartingPlayerNum = nValidPlayerNum;
				}
			}
		}
		if (__playerData == null)
		{
			if (GameWorkData.Instance.playerDataBring == null)
			{
				// nGroupIndex reads the selected formation from selfData, so the formation chosen
				// for the battle decides the members.
				int nFormationDataIndex = GameData.Instance.battleResultData.nGroupIndex;

				int nweponidnum = 0;
				PlayerData helpplayerdata = null;

				helpplayerdata = GameWorkData.Instance.friendPlayerData;

				__playerData = new BattlePlayerData[9];
				__playerData.Clear();

				int i = 0;
				// Formation members fill slots from 0 in list order. They also update
				// battleEvaluation: the regular count, the weapon count, whether everyone has
				// rarity 1, and their unique IDs.
				foreach (FormationDataPlayer w in GameData.Instance.formationData[nFormationDataIndex].formation.ValidList())
				{
					__playerData[i] = new BattlePlayerData(w.player, w.posID, false, true, BattleActorData.ActorType.Normal);
					__playerData[i].actorID.isPlayer = true;
					__playerData[i].actorID.nActorID = i;
					if (__playerData[i] != null)
					{
						GameWorkData.Instance.battleEvaluation.nRegularNum++;
						if (__playerData[i].weapon != null)
						{
							GameWorkData.Instance.battleEvaluation.nWeaponNum++;
						}
						if (__playerData[i].playerData.nRare != 1)
						{
							GameWorkData.Instance.battleEvaluation.isHeiheibonbon = false;
						}
						// nweponidnum is one cursor into auPlayerUniqueID shared by the formation
						// members, the friend and the reserves, so all their IDs land in a single
						// list.
						GameWorkData.Instance.battleEvaluation.auPlayerUniqueID[nweponidnum] = __playerData[i].playerData.uniqueID;
						++nweponidnum;
					}
					++i;
				}

				// The friend takes the next free slot after the formation. It is added to the
				// unique-ID list and the rarity check but not to nRegularNum or nWeaponNum.
				if (helpplayerdata != null)
				{
					if (helpplayerdata.id > 0)
					{
						PlayerPosID helpposid = GameFuncs.GetFriendPlayerPosID(helpplayerdata, GameData.Instance.formationData[nFormationDataIndex]);
						GameWorkData.Instance.friendPlayerPos = helpposid;
						__playerData[i] = new BattlePlayerData(helpplayerdata, helpposid, true, true, BattleActorData.ActorType.Normal);
						__playerData[i].actorID.isPlayer = true;
						__playerData[i].actorID.nActorID = i;
						if (__playerData[i].playerData.nRare != 1)
						{
							GameWorkData.Instance.battleEvaluation.isHeiheibonbon = false;
						}
						if (__playerData[i] != null)
						{
							GameWorkData.Instance.battleEvaluation.auPlayerUniqueID[nweponidnum] = __playerData[i].playerData.uniqueID;
							++nweponidnum;
						}
					}
				}

				// For example, five formation members plus a friend with a positive ID give 6.
				nStartingPlayerNum = i + ((helpplayerdata != null && helpplayerdata.id > 0) ? 1 : 0);

				int subPlayerNum = GameData.Instance.formationData[nFormationDataIndex].subMemberValidCount();
				if (subPlayerNum > 0)
				{
					__subPlayerData = new BattlePlayerData[subPlayerNum];
					i = 0;

					foreach (PlayerData w in GameData.Instance.formationData[nFormationDataIndex].subMemberValidList())
					{
						__subPlayerData[i] = new BattlePlayerData(w, PlayerPosID.InvalidPos, false, true, BattleActorData.ActorType.Normal);
						__subPlayerData[i].actorID.isPlayer = true;
						__subPlayerData[i].actorID.nActorID = i;
						if (__subPlayerData[i] != null)
						{
							GameWorkData.Instance.battleEvaluation.nSubPlayerNum++;
							if (__subPlayerData[i].weapon != null)
							{
								GameWorkData.Instance.battleEvaluation.nWeaponNum++;
							}
							if (__subPlayerData[i].playerData.nRare != 1)
							{
								GameWorkData.Instance.battleEvaluation.isHeiheibonbon = false;
							}
							GameWorkData.Instance.battleEvaluation.auPlayerUniqueID[nweponidnum] = __subPlayerData[i].playerData.uniqueID;
							++nweponidnum;
						}
						++i;
					}
				}
			}
			else
			{
				// Brought arrays are adopted as they are, and the starting head count is the
				// number of living front-line players.
				__playerData = GameWorkData.Instance.playerDataBring;
				__subPlayerData = GameWorkData.Instance.subPlayerDataBring;
				if (GameWorkData.Instance.deadPlayerDataBring != null)
				{
					__deadPlayerData = GameWorkData.Instance.deadPlayerDataBring;
				}
				nStartingPlayerNum = 0;
				foreach (BattlePlayerData w in __playerData)
				{
					if (w != null && w.isLiving == true)
					{
						++nStartingPlayerNum;
					}
				}
			}
			// Only the formation and brought paths set the selected war god; the special-rule path
			// keeps the 0 set at the top.
			nWarGodID = GameWorkData.Instance.nSelectedWarGod;
		}

		isValidData = true;
	}

	//==========================================================================================
	// 計略の初期化
	//==========================================================================================
	private void InitSkillPos()
	{
		// A brought stratagem object is reused as it is; otherwise a new, empty one is created.
		battleSkillPos = null;
		if(GameWorkData.Instance.skillPosBring == null)
		{
			battleSkillPos = new BattleSkillPos();
		}
		else
		{
			battleSkillPos = GameWorkData.Instance.skillPosBring;
		}
	}

	//==========================================================================================
	// プレイヤデータ初期化
	//==========================================================================================
	private void ContinuePlayerData()
	{
		// Resets each armed player's weapon wait to the wait of the equipped weapon. Players
		// without a weapon keep their current value.
		for (int i = 0; i < playerData.Length; i++)
		{
			if (playerData[i] != null)
			{
				if (playerData[i].playerData != null)
				{
					if (playerData[i].playerData.equipedWeapon != null)
					{
						if (playerData[i].playerData.equipedWeapon.weapon != null)
						{
							playerData[i].nWeaponWait = playerData[i].playerData.equipedWeapon.GetWait();
						}
					}
				}
			}
		}
	}

	//==========================================================================================
	// 計略の初期化(継続)
	//==========================================================================================
	private void ContinueSkillPos()
	{
		battleSkillPos.ContinueSkillPos();
	}

	//==========================================================================================
	// 戦闘ターン開始の処理
	//==========================================================================================
	public void StartTurn()
	{
		// リプレイ再生ならば
		if (isPlayingReplay == true && replayRW != null)
		{
			// リプレイ用にターン用データ読み書き
			RWReplay_TurnData();
			// During playback, the turn counter and the moves come from the replay buffer, so the
			// counter is not incremented here. The moves just read are kept in playerMoveDataRead
			// before playerMoveData is cleared. Turn flags still reset, but cooldowns, sorting and
			// saving do not run.
			playerMoveDataRead = playerMoveData.Duplicate();
			playerMoveData.Clear();
			foreach (BattlePlayerData w in playerData.ValidList())
			{
				w.ClearTurnFlag();
				w.Turn();
			}
			foreach (BattleEnemyDataSet w in enemyData.GetList(false))
			{
				w.enemy.ClearTurnFlag();
				w.enemy.Turn();
			}
		}
		else
		{
			// リプレイ記録再生できるように再生用データとして保持
			if (replayLog != null)
			{
				replayLog.SetTurnData();
			}

			// 計略のCTデクリメント
			foreach (BattlePlayerData w in playerData.ValidList())
			{
				w.ClearTurnFlag();
				w.Turn();
			}

			// エネミーのクールタイム
			foreach (BattleEnemyDataSet w in enemyData.GetList(false))
			{
				// Each enemy cooldown counts down by one per turn and stops at 0.
				for (int j = 0; j < w.enemy.nCoolTurn.Length; j++)
				{
					if (w.enemy.nCoolTurn[j] > 0)
					{
						w.enemy.nCoolTurn[j]--;
					}
				}
				w.enemy.ClearTurnFlag();
				w.enemy.Turn();
			}

			// スター値でソートをかける
			ArrayList arraySort = new ArrayList();
			for (int i = 0; i < enemyData.Length; i++)
			{
				if (enemyData[i] != null)
				{
					enemyData[i].ResetAction();
					EnemyRankOrder enemyRankOrder = new EnemyRankOrder();
					enemyRankOrder.enemyData = enemyData[i];
					// Higher ranks act first. btlRand is drawn once per living enemy in array
					// order, and CheckData can reproduce a battle only if that order and count
					// stay the same.
					enemyRankOrder.score = (enemyData[i].isLiving == false) ? 0 : (enemyData[i].enemyData.nRank * 100 + GameMath.btlRand(100));
					arraySort.Add(enemyRankOrder);
				}
			}
			arraySort.Sort();

			// Only live and log-replay turns advance the counter here; byte playback reads it from
			// the buffer instead.
			thisBattleTurn++;

			battleSkillPos.Create(BattleData.Instance.playerData);

			int nLoop = arraySort.Count;
			if (nLoop > 0)
			{
				// At most two enemies per turn get a skill action: the loop walks the sorted list
				// and stops once two UpdateSkillAction calls have succeeded.
				int nLeft = 2;
				for (int i = 0; i < nLoop && nLeft > 0; ++i)
				{
					EnemyRankOrder enemyRankOrder = arraySort[i] as EnemyRankOrder;
					if (enemyRankOrder.enemyData.UpdateSkillAction(BattleData.Instance.playerData, BattleData.Instance.enemyData) == true)
					{
						--nLeft;
					}
				}
			}

			nFormationComboKind = 0;
			nFormationComboEffect = 0;

			CopyWeaponEnable();

			// 中断データ保存
			SaveProgressData(SaveDataRWStatus.Mode.BattleProgressBeforeTurnData);
		}
	}

	//==========================================================================================
	// 戦闘ターン処理データの生成
	//==========================================================================================
	public void CreateTurnData()
	{
		// Byte replay playback returns early, because its actors come from the recorded turn data.
		// Live battles and log replays compute the turn here.
		if (isPlayingReplay == true && replayLog == null)
		{
			return;
		}

		// プレイヤの移動情報を保存したプレイヤのテストデータを作る
		playerDataResult = new BattlePlayerData[playerData.Length];
		// Players are cloned and the moves are applied to the clones, so playerData keeps its
		// pre-move positions until RefrectPlayerMove.
		for (int i = 0; i < playerData.Length; i++)
		{
			if (playerData[i] != null)
			{
				playerDataResult[i] = playerData[i].Clone() as BattlePlayerData;
				playerDataResult[i].UpdatePos(playerMoveData);
			}
		}
		// 敵データを作る
		if (enemyDataResult != null)
		{
			enemyDataResult.Release();
		}
		enemyDataResult = new BattleEnemyData[enemyData.Length];
		for (int i = 0; i < enemyData.Length; i++)
		{
			if (enemyData[i] != null)
			{
				enemyDataResult[i] = enemyData[i].Clone() as BattleEnemyData;
			}
		}

		// ターン結果を計算する
		turnResult.Clear();
		// Only the first living player using a weapon is recorded, so each turn has at most one
		// weapon event.
		for (int i = 0; i < playerDataResult.Length; i++)
		{
			if (playerDataResult[i] != null && playerDataResult[i].isLiving && playerDataResult[i].isUseWeapon)
			{
				GameWorkData.Instance.battleControlRecord.AddWeaponEvent(playerDataResult[i].posID);
				break;
			}
		}

		// The turn is calculated on the clones. The real actors receive only the death flags and
		// enemy cooldowns copied below.
		turnResult.Calc(playerDataResult, enemyDataResult, deadPlayerData);

		GameWorkData.Instance.battleControlRecord.Add(playerMoveData);

		// 敵が全滅した場合の処理
		if (enemyDataResult.UpdateLine() <= 0)
		{
			// An empty enemy line after the turn is recorded as an event, which CheckData_Inside
			// later requires whenever it finds the stage cleared.
			GameWorkData.Instance.battleControlRecord.AddEnemyDestroyEvent();
		}

		// 死亡フラグ
		for (int i = 0; i < playerData.Length; i++)
		{
			// The dead list is checked first, but a matching clone in playerDataResult overrides
			// it with that clone's isDead. Matching is by unique ID.
			if (playerData[i] != null)
			{
				foreach (BattlePlayerData w in deadPlayerData)
				{
					if (w != null && playerData[i].playerData.uniqueID == w.playerData.uniqueID)
					{
						playerData[i].willDieThisTurn = true;
						break;
					}
				}

				foreach (BattlePlayerData w in playerDataResult)
				{
					if (w != null && playerData[i].playerData.uniqueID == w.playerData.uniqueID)
					{
						playerData[i].willDieThisTurn = w.isDead;
						break;
					}
				}
			}
		}
		// Enemies are paired by index and take the clone's cooldowns and death state.
		for (int i = 0; i < enemyData.Length; i++)
		{
			if (enemyData[i] != null && enemyDataResult[i] != null)
			{
				enemyData[i].CopyCoolTime(enemyDataResult[i]);
				enemyData[i].willDieThisTurn = enemyDataResult[i].isDead;
			}
		}

		//　リプレイ記録
		if (isRecordingReplay == true)
		{
			RWReplay_TurnData();
		}

		// 中断データ保存
		SaveProgressData(SaveDataRWStatus.Mode.BattleProgressAfterTurnData);
	}

	//==========================================================================================
	// 戦闘結果整合性内部チェック（再起処理）
	//==========================================================================================
	private void CheckBattleResult_Inside(ref string result, BattleActorData actor, BattleActorData actorResult)
	{
		// Pairs with a null side, or where both actors are dead, are skipped. Otherwise HP and
		// special effects are compared, and each mismatch is appended as a comma-terminated entry,
		// such as actor:name:HP:120:80,.
		if (actor == null || actorResult == null)
		{
			return;
		}

		if (actor.isDead == true && actorResult.isDead == true)
		{
			return;
		}

		if (actor.GetHP() != actorResult.GetHP())
		{
			result += string.Format("{0}:{1}:HP:{2}:{3},",
				actor.ToString(), actor.GetName(), actor.GetHP(), actorResult.GetHP());
		}

		// Effects are looked up by effect and param2. An effect missing from the result is
		// reported as NO_RESULT, differing param1, param2 or remaining turns are reported with
		// both values, and the second loop reports effects present only in the result.
		foreach (BattleActorData.SpecialEffectData w in actor.GetSpecialEffectList(false))
		{
			BattleActorData.SpecialEffectData eff = actorResult.GetSpecialEffect(w.effect, w.param2);
			if (eff.isValid() == false)
			{
				result += string.Format("{0}:{1}:SP:{2}:NO_RESULT,",
					actor.ToString(), actor.GetName(), w.effect.ToString());
				continue;
			}

			if (eff.param1 != w.param1 || eff.param2 != w.param2 || eff.turnRemain != w.turnRemain)
			{
				result += string.Format("{0}:{1}:SP:{2}:SP1:{3}:{4}:SP2:{5}:{6}:SPT:{7}:{8},",
					actor.ToString(), actor.GetName(), w.effect.ToString(),
					w.param1, eff.param1, w.param2, eff.param2, w.turnRemain, eff.turnRemain);
				continue;
			}
		}
		foreach (BattleActorData.SpecialEffectData w in actorResult.GetSpecialEffectList(false))
		{
			if (actor.GetSpecialEffect(w.effect, w.param2).isValid() == false)
			{
				result += string.Format("{0}:{1}:SP:{2}:RESULT_ONLY,",
					actor.ToString(), actor.GetName(), w.effect.ToString());
			}
		}
	}

	//==========================================================================================
	// 戦闘結果整合性テスト
	//==========================================================================================
	public bool CheckBattleResult()
	{
		// Actors are paired by index, so both arrays must keep the same slot order. An empty
		// result string means no mismatch was found.
		string result = string.Empty;

		if (playerData != null && playerDataResult != null)
		{
			for (int i = 0; i < playerData.Length; ++i)
			{
				CheckBattleResult_Inside(ref result, playerData[i], playerDataResult[i]);
			}
		}
		if (enemyData != null && enemyDataResult != null)
		{
			for (int i = 0; i < enemyData.Length; ++i)
			{
				CheckBattleResult_Inside(ref result, enemyData[i], enemyDataResult[i]);
			}
		}

		if (result != string.Empty)
		{
			Debug.LogError("BattleResult Error : " + result);
			return false;
		}
		return true;
	}
	//==========================================================================================
	// バトルターン計算前に初期化する項目を
	//==========================================================================================
	public void InitBeforeTurn()
	{
		if (playerData != null)
		{
			for (int i = 0; i < playerData.Length; i++)
			{
				if (playerData[i] != null)
				{
					playerData[i].InitBeforeTurn();
				}
			}
		}
		if (enemyData != null)
		{
			for (int i = 0; i < enemyData.Length; i++)
			{
				if (enemyData[i] != null)
				{
					enemyData[i].InitBeforeTurn();
				}
			}
		}
	}

	//==========================================================================================
	// バトルターン終了後に初期化する項目を初期化
	//==========================================================================================
	public void InitFinishTurn()
	{
		if (playerData != null)
		{
			for (int i = 0; i < playerData.Length; i++)
			{
				if (playerData[i] != null)
				{
					playerData[i].InitFinishTurn();
				}
			}
		}
		if (enemyData != null)
		{
			for (int i = 0; i < enemyData.Length; i++)
			{
				if (enemyData[i] != null)
				{
					enemyData[i].InitFinishTurn();
				}
			}
		}
		// nowTurn is the value that the limitTurn test in CheckData_Inside compares against.
		GameWorkData.Instance.stage.nowTurn += 1;// ターン処理終了時にターン進行
	}

	//==========================================================================================
	// ステージクリア時のデータの初期化
	//==========================================================================================
	public void InitStageClear()
	{
		if (playerData != null)
		{
			for (int i = 0; i < playerData.Length; i++)
			{
				if (playerData[i] != null)
				{
					playerData[i].InitStageClear();
				}
			}
		}
		if (enemyData != null)
		{
			for (int i = 0; i < enemyData.Length; i++)
			{
				if (enemyData[i] != null)
				{
					enemyData[i].InitStageClear();
				}
			}
		}
		// Dropping the special-rule member list makes later InitPlayerData calls use the formation
		// path.
		GameWorkData.Instance.specialRule.memberList = null;
	}

	//==========================================================================================
	// プレイヤの配列を反映させる
	//==========================================================================================
	public void RefrectPlayerMove()
	{
		if (playerData != null)
		{
			for (int i = 0; i < playerData.Length; i++)
			{
				if (playerData[i] != null)
				{
					playerData[i].UpdatePos(playerMoveData);
				}
			}
			// The moves are cleared after they are applied, so the next turn starts with no
			// pending moves.
			playerMoveData.Clear();
		}
	}

	//==========================================================================================
	// 移動中にスキルが無効にならないように①
	//==========================================================================================
	public void CopyWeaponEnable()
	{
		// StartTurn takes this snapshot before any movement, so isWeaponEnabledCopy holds each
		// player's weapon availability as of the start of the turn.
		if (playerData != null)
		{
			for (int i = 0; i < playerData.Length; ++i)
			{
				if (playerData[i] != null)
				{
					playerData[i].isWeaponEnabledCopy = playerData[i].isWeaponEnabled;
				}
			}
		}
	}

	//==========================================================================================
	// 戦闘ログチェック用プレイヤ初期化
	//==========================================================================================
	private void CheckData_InitPlayer(BattleCheckData data)
	{
		// Rebuilds players from log data in nine slots. pl entries past the ninth are ignored,
		// null entries leave their slot empty, and reserves are rebuilt in order with no position.
		__playerData = new BattlePlayerData[9];
		__playerData.Clear();
		if (data.pl != null)
		{
			for (int i = 0; i < data.pl.Length; i++)
			{
				if (data.pl[i] != null && i < __playerData.Length)
				{
					PlayerData player = new PlayerData();
					player.RecieveData_Mini(data.pl[i]);
					// ps[i] gives the position of pl[i]. fd != 0 is passed in the same argument
					// that InitPlayerData uses to mark the friend player.
					__playerData[i] = new BattlePlayerData(player, new PlayerPosID(data.ps[i]), data.pl[i].fd != 0, true, BattleActorData.ActorType.Normal);
					__playerData[i].actorID.isPlayer = true;
					__playerData[i].actorID.nActorID = i;
				}
			}
		}

		__subPlayerData = null;
		if (data.sb != null && data.sb.Length > 0)
		{
			__subPlayerData = new BattlePlayerData[data.sb.Length];
			for (int i = 0; i < data.sb.Length; i++)
			{
				PlayerData player = new PlayerData();
				player.RecieveData_Mini(data.sb[i]);
				__subPlayerData[i] = new BattlePlayerData(player, PlayerPosID.InvalidPos, false, true, BattleActorData.ActorType.Normal);
				__subPlayerData[i].actorID.isPlayer = true;
				__subPlayerData[i].actorID.nActorID = i;
			}
		}
	}

	//==========================================================================================
	// メンバー入れ替え
	//==========================================================================================
	private void CheckData_MemberChange()
	{
		// For each dead normal actor on the front line, the first reserve with no position takes
		// over its slot and position, and the remaining reserves shift left. For example, reserves
		// A, B, C become B, C, null after A moves up.
		for (int i = 0; i < Instance.playerData.Length; ++i)
		{
			BattlePlayerData player = Instance.playerData[i];
			if (player != null && player.isDead == true && player.isNormalActor == true && Instance.subPlayerData != null)
			{
				for (int j = 0; j < Instance.subPlayerData.Length; ++j)
				{
					if (Instance.subPlayerData[j] != null && Instance.subPlayerData[j].posID == PlayerPosID.InvalidPos)
					{
						Instance.subPlayerData[j].posID = player.posID;
						Instance.playerData[i] = Instance.subPlayerData[j];
						Instance.playerData[i].actorID.nActorID = i;
						// j continues past the reserve just taken and is reused for the shift; the
						// break then ends the search for this slot.
						for (++j; j < Instance.subPlayerData.Length; ++j)
						{
							Instance.subPlayerData[j - 1] = Instance.subPlayerData[j];
							Instance.subPlayerData[j] = null;
						}
						break;
					}
				}
			}
		}
	}

	//==========================================================================================
	// 戦闘ログチェック文字列から
	//==========================================================================================
	public string CheckDataFromStr(string checkData)
	{
		// LitJson maps the JSON keys onto the field names of BattleCheckData.
		return CheckData(LitJson.JsonMapper.ToObject<BattleCheckData>(checkData));
	}

	//==========================================================================================
	// 戦闘ログチェック
	//==========================================================================================
	public string CheckData(BattleCheckData data)
	{
		// 本来のデータの退避
		BattleResultData saveBattleResultData = GameData.Instance.battleResultData;
		// The real result data, stage and debug-skip flag are swapped for fresh ones during the
		// check and put back afterwards, so the re-run leaves them as they were.
		GameData.Instance.battleResultData = new BattleResultData();

		BattleStageData saveStage = GameWorkData.Instance.stage;
		GameWorkData.Instance.stage = new BattleStageData();

		bool saveIsDebugSkip = GameWorkData.Instance.isDebugSkip;
		GameWorkData.Instance.isDebugSkip = false;

		thisBattleTurn = 0;
		if (GameWorkData.Instance.battleEvaluation != null)
		{
			GameWorkData.Instance.battleEvaluation.nDestroyNum_NoContinue = 0;
		}

		// isCheckMode makes SaveProgressData return at once, with no write and no delete, while
		// the turn methods run.
		isCheckMode = true;

		// Returns null when the log checks out, otherwise a short error code.
		string result = CheckData_Inside(data);

		isCheckMode = false;

		// データの戻し
		GameData.Instance.battleResultData = saveBattleResultData;
		GameWorkData.Instance.stage = saveStage;
		GameWorkData.Instance.isDebugSkip = saveIsDebugSkip;

		return result;
	}

	//==========================================================================================
	// 戦闘ログチェック
	//==========================================================================================
	private string CheckData_Inside(BattleCheckData data)
	{
		// Rebuilds the battle from scratch: the stage from the log's dungeon and world type, the
		// control record from its save string, the drops from its result data, then the enemies
		// and the battle random stream from the recorded seeds.
		GameWorkData.Instance.stage.Init(data.dg, (WorldType)data.wd, 0);

		BattleControlRecord cr = new BattleControlRecord();
		cr.SetSaveString(data.cr);

		GameData.Instance.battleResultData.RecieveData_Mini(data.br);

		GameWorkData.Instance.stage.SetBattleEnemyGenerateRand(cr.battleStageEnemyRandSeed[0]);
		enemyData = GameWorkData.Instance.stage.GetBattleEnemy(GameWorkData.ReadyBattleResourceFlag.NoInitRand);

		// The battle random stream is seeded only once, here, so every later btlRand call must
		// happen in the same order as in the recorded battle.
		GameMath.btlRandInit(cr.battleRandSeed);

		// プレイヤ初期化
		CheckData_InitPlayer(data);

		isValidData = true;

		// 計略用データ初期化
		GameWorkData.Instance.skillPosBring = null;
		InitSkillPos();


		// チェック処理
		int nCheckCount = 0;
		BattleControlRecord.EventData eventData;
		bool isClear = false;
		// One pass per recorded turn: InitBeforeTurn, StartTurn, recorded moves and weapon use,
		// the turn calculation, then InitFinishTurn and the clear and continue checks.
		for (int i = 0; i < cr.GetTotalTurn(); ++i)
		{
			// バトルターン計算前に初期化する項目を
			InitBeforeTurn();
			// 戦闘ターン開始の処理
			StartTurn();
			enemyData.UpdateHorizon();

			// イベントデータ取得
			eventData = cr.GetEvent(i, BattleControlRecord.EventData.Type.Weapon);

			// 移動データ取得
			cr.SetMoveData(i);
			// Weapon flags are cleared for everyone, then set for the player whose new position
			// matches the recorded weapon event.
			for (int posID = 0; posID < playerData.Length; posID++)
			{
				if (playerData[posID] != null)
				{
					playerData[posID].isUseWeapon = false;
				}
			}
			for (int posID = 0; posID < playerData.Length; ++posID)
			{
				if (playerData[posID] != null)
				{
					playerData[posID].posIDPrev = playerData[posID].posID;
					playerData[posID].posID = cr.GetMovePos(playerData[posID].posID);

					if (eventData != null && eventData.nParam == (int)playerData[posID].posID)
					{
						playerData[posID].isUseWeapon = true;
					}
				}
			}

			// ターン結果を計算する
			turnResult.Clear();
			// Here the turn is calculated on the real actors, not on clones, and the resulting
			// stratagem positions replace battleSkillPos.
			turnResult.Calc(playerData, enemyData, deadPlayerData);

			// 計略情報
			battleSkillPos = turnResult.skillPosResult;

			// 次のターン開始の処理
			InitFinishTurn();
			// Reserves replace the players who died this turn before the clear and continue checks
			// run.
			CheckData_MemberChange();

			GameWorkData.Instance.battleEvaluation.ClearEveryTurn();

			// 敵が居なくなったか？
			bool isEnemyDestory = (enemyData.UpdateLine() <= 0);
			// The recorded stage-clear event must match the recomputed outcome in both directions,
			// where i is the zero-based turn index. NoStgClrEv_i means the enemies are gone but no
			// event was recorded; InvStgClrEv_i means an event was recorded but enemies remain.
			if (isEnemyDestory == true)
			{
				if (cr.GetEvent(i, BattleControlRecord.EventData.Type.EnemyDestroy) == null)
				{
					return String.Format("NoStgClrEv_{0}", i);
				}
			}
			else
			{
				if (cr.GetEvent(i, BattleControlRecord.EventData.Type.EnemyDestroy) != null)
				{
					return String.Format("InvStgClrEv_{0}", i);
				}
			}

			// ダンジョン終了かのチェック
			if (isEnemyDestory == true && GameWorkData.Instance.stage.IsDungeonFinish())
			{
				isClear = true;
				break;
			}

			// 継続になるかのチェック
			bool doContinue = false;
			// A continue is expected when every player is down or the stage's turn limit is
			// reached. A missing Continue event gives NoCntEv_i; otherwise the players are rebuilt
			// from the log and counted.
			if (playerData.GetLivingMemberNum() <= 0)
			{// プレイヤ全滅
				doContinue = true;
			}
			else if (GameWorkData.Instance.stage.limitTurn > 0 && GameWorkData.Instance.stage.nowTurn >= GameWorkData.Instance.stage.limitTurn)
			{// 制限ターン終了
				doContinue = true;
			}
			if (doContinue == true)
			{
				if (cr.GetEvent(i, BattleControlRecord.EventData.Type.Continue) == null)
				{
					return String.Format("NoCntEv_{0}", i);
				}

				++nCheckCount;
				GameWorkData.Instance.Continue();
				CheckData_InitPlayer(data);
				ContinueSkillPos();
				ContinuePlayerData();
			}

			// ステージ終了かのチェック
			if (isEnemyDestory == true)
			{
				GameWorkData.Instance.battleEvaluation.ClearEveryBattle();
				InitStageClear();

				// NextStage returning true ends the dungeon. Otherwise enemies are regenerated
				// from the next stage's seed and the turn counter restarts at 0.
				if (GameWorkData.Instance.stage.NextStage())
				{
					isClear = true;
					break;
				}
				// エネミー再作成
				GameWorkData.Instance.stage.SetBattleEnemyGenerateRand(cr.battleStageEnemyRandSeed[GameWorkData.Instance.stage.stage]);
				enemyData = GameWorkData.Instance.stage.GetBattleEnemy(GameWorkData.ReadyBattleResourceFlag.NoInitRand);
				BattleData.Instance.thisBattleTurn = 0;
			}
		}

		// Running out of recorded turns without a clear gives NoClr.
		if (isClear == false)
		{
			return String.Format("NoClr");
		}

		// 継続回数による再生チェック
		if (data.cn != nCheckCount)
		{
			// For example, a log that claims one continue for a battle that needed two yields
			// CntNm_1_2.
			return String.Format("CntNm_{0}_{1}", data.cn, nCheckCount);
		}

		// ログデータのチェック
		string memLog = BattleLog.GetMemoryLog();
		// The battle logs are compared only when both the in-memory log and the logged one are
		// non-empty; the logged one is decompressed first.
		if (memLog != null && memLog != string.Empty && data.log != null && data.log != string.Empty)
		{
			string debugLog = FileLog.GetDecompressedLog(data.log);
			if (memLog != debugLog)
			{
				return String.Format("LogError");
			}
		}

		return null;
	}

}
