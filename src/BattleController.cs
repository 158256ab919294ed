/*
 * Sets up a battle scene when the object wakes. It picks the state the battle starts in from
 * replay mode, debug mode or the saved interruption status, starts the battle BGM and requests the
 * battle resources. Update polls that request: on success it activates the objects held inactive,
 * on error it sends the game back to the title, and then it finishes the progress handle. PlayBGM
 * and GetBGM choose the track from the stage's boss count, assault event flag and world type, and
 * from any BGM override in BattleData. The static Instance refers to this controller between Awake
 * and OnDestroy.
 */
using UnityEngine;
using System.Linq;		//LINQで用

//バトル中の操作、UI等の管理を行う
public class BattleController : MonoBehaviour
{
	/// <summary>
	/// Kept inactive until the resource request finishes without error, when Update activates every
	/// entry.
	/// </summary>
	public GameObject[] parentList;		//非アクティブにしている親オブジェクト
	/// <summary>
	/// Init overwrites the inspector value except when GameController is absent and debug mode is
	/// off.
	/// </summary>
	public BattleMain.State startState;

	public static BattleController Instance { get; private set; }

	/// <summary>
	/// Set at the end of Init and cleared by Update once done, so a non-null value means the load
	/// is still running.
	/// </summary>
	[HideInInspector] public GameWorkData.ReadyBattleResourceRequest readRequest = null;
	private KTUIRoot.ShowProcessingDelay_Handle readProgressHandle = null;

	/// <summary>
	/// Written by PlayBGM: true only when it started a boss track, false after a non-boss track.
	/// </summary>
	public bool isPlaingBossBGM = false;

	/// <summary>
	/// Init sets this false for debug starts and for battles resumed mid-way, and true when the
	/// battle is set up fresh.
	/// </summary>
	public bool isDispAppearAnimation = true;

	void Awake()
	{
		Instance = this;
		Init();
	}

	void OnDestroy()
	{
		Instance = null;
	}

	void Update () 
	{
		// The request is nulled after handling, so this block runs only on the frame the load is
		// first seen as done.
		if (this.readRequest != null && this.readRequest.isDone)
        {
			if (readRequest.IsError())
			{
				GameController.Instance.SceneReply_Error_GotoTitle( E_ERROR.DOWNLOAD_FAILED, true );
			}
			else
			{
				foreach (var obj in this.parentList)
					obj.SetActive(true);
			}

			this.readRequest = null;
		}

		// The request is nulled just above, so the progress handle is finished in the same frame
		// the load completes.
		if (this.readProgressHandle != null && this.readRequest == null)
		{
			this.readProgressHandle.Finish();
		}
	}

	/// <summary>
	/// Initialize this instance.
	/// 初期化
	/// </summary>
	private void Init()
	{
		// Branch order matters: replay is checked first, then debug mode, then the saved
		// interruption status.
		if (GameController.Instance != null
			&& BattleData.Instance.isPlayingReplay)
		{//リプレイ再生
			// リプレイの場合
			PlayBGM(true);

			this.startState = BattleMain.State.StartBattle;

			//Skipボタンを消しておく
			GameObject obj_skipNode = gameObject.FindFromNameInChild("Decide", 4);
			obj_skipNode.SetActive(false);
		}
		else if (BattleMain.isDebugMode)
		{
			//デバッグモードで起動の場合
			this.startState = BattleMain.State.DebugControl;//こっちでやる→デバッグモード

			if(SoundManager.Instance!=null)
				SoundManager.Instance.PlayBGM(BGM_PACK_ID.Battle);

			// Debug mode fills player data directly and gives the enemy list 30 cleared entries
			// instead of using saved or stage data.
			BattleData.Instance.InitPlayerData();

			//デバック用数値を設定
			BattleData.Instance.enemyData = new BattleEnemyData[30]; //バトル内の敵データの数量
			BattleData.Instance.enemyData.Clear();

			//バトルの処理から始める
			this.startState = BattleMain.State.StartBattle;
			isDispAppearAnimation = false;//エフェクトもどき表示なし
		}
		else if (GameController.Instance != null)
		{//バトル中に落ちている（中断データ）か

			// Each case resets battleBreakedInfo once it has read the interruption point, so the
			// same save is not resumed twice.
			switch (GameWorkData.Instance.battleBreakedStatus)
			{
				case SaveDataRWStatus.Mode.BattleProgressInitialData:
					{	//最初のデータ
						isDispAppearAnimation = false;
						this.startState = BattleMain.State.StartBattle;//こっちでやる→バトル開始

						GameWorkData.Instance.battleBreakedInfo.Init();

					}
					break;

				case SaveDataRWStatus.Mode.BattleProgressBeforeTurnData:
					{	//ターン開始前データ
						isDispAppearAnimation = false;
						this.startState = BattleMain.State.BeforeTurn_InitObject;//こっちでやる→バトルターン開始前
						GameWorkData.Instance.battleBreakedInfo.Init();
					}
					break;

				case SaveDataRWStatus.Mode.BattleProgressAfterTurnData:
					{	//ターン終了後
						//保存データから状態を再開させて、演出だけ行う				
						BattleData.Instance.RefrectPlayerMove();								//状態反映

						isDispAppearAnimation = false;
						// Player moves were already reapplied from the save, so the battle resumes
						// by replaying effects for the current situation.
						this.startState = BattleMain.State.StartBattleTurn_BreakedBattle_DispEffect;//こっちでやる　状況に合わせて冒頭から演出
						GameWorkData.Instance.battleBreakedInfo.Init();
					}
					break;

				case SaveDataRWStatus.Mode.BattleProgressBeforeStage:
					{	//ステージ開始前
						BattleData.Instance.StartBattle(true);							//バトル初期化

						isDispAppearAnimation = true;
						this.startState = BattleMain.State.StartBattle;					//こっちでやる→バトル開始
						GameWorkData.Instance.battleBreakedInfo.Init();
					}
					break;

				case SaveDataRWStatus.Mode.BattleProgressBeforeBattle:	//バトル開始前
				// An unknown status falls through with BeforeBattle: BattleData is rebuilt, the
				// record is reset and the report snapshot is taken before StartBattle.
				default:		//不明な場合、バトルを始める前に落ちてると判断する
					{
						BattleData.ReleaseInstance();										//現在保持しているバトル情報を削除
						BattleData.CreateInstance();
						GameWorkData.Instance.battleControlRecord.Init();					//レコード初期化

						SetBattleReportWork();												//終了画面用

						BattleData.Instance.StartBattle(false);								//バトル初期化

						isDispAppearAnimation = true;
						this.startState = BattleMain.State.StartBattle;						//バトル開始から始める

						GameWorkData.Instance.battleBreakedInfo.Init();
					}
					break;
			}
			//バトルBGMを再生させる
			PlayBGM(true);
		}

		// Requested on every path, including replay and debug, and the result drives the
		// activation in Update.
		this.readRequest = GameWorkData.Instance.ReadyBattleResource(
			GameWorkData.ReadyBattleResourceFlag.EnemyResource	// 敵とそのエフェクト(共通エフェクトは常に読む)
			| GameWorkData.ReadyBattleResourceFlag.Player
			| GameWorkData.ReadyBattleResourceFlag.BattleBG
			);	//バトル終了後に即抜けるとメモリが足りなくなるので、ロードしていく
		this.readProgressHandle = KTUIRoot.ShowProcessingDelay(5f, false, this.readRequest);
	}

	/// <summary>
	/// Sets the battle report work.
	/// リザルト報酬用に情報を更新
	/// </summary>
	private void SetBattleReportWork()
	{
		//自分のデータを更新
		GameWorkData.Instance.battleReportWork.nSelfNextExp = (int)GameData.Instance.selfData.uNextExp;
		GameWorkData.Instance.battleReportWork.nSelfExp = (int)GameData.Instance.selfData.uExp;
		GameWorkData.Instance.battleReportWork.nSelfLevel = GameData.Instance.selfData.nLevel;

		//プレイヤー情報を更新
		int groupIndex = GameData.Instance.battleResultData.nGroupIndex;	//プレイヤー情報取得
		int nPlayerID = 0;
		int i;

		// Checks 5 main slots; slot i writes report entry i, and an empty, invalid or non-positive
		// ID slot leaves that entry unchanged.
		for (i = 0; i < 5; i++)
		{
			if (GameData.Instance.formationData[groupIndex].formation[i] != null
				&& GameData.Instance.formationData[groupIndex].formation[i].isValid())
			{
				nPlayerID = GameData.Instance.formationData[groupIndex].formation[i].player.id;
				if (nPlayerID > 0)
				{//取得できたら
					GameWorkData.Instance.battleReportWork.anPlayerExp[i] = GameData.Instance.formationData[groupIndex].formation[i].player.nExp;
					GameWorkData.Instance.battleReportWork.anPlayerLevel[i] = GameData.Instance.formationData[groupIndex].formation[i].player.nLevel;
				}
			}
		}
		// Same for 3 sub members, read by index 0 to 2.
		for (i = 0; i < 3; i++)
		{
			//helpMemberは 0, 1, 2 のインデックスにキャラIDが入ってるので直値で参照する
			if (GameData.Instance.formationData[groupIndex].getSubMember(i) != null)
			{
				nPlayerID = GameData.Instance.formationData[groupIndex].getSubMember(i).id;
				if (nPlayerID > 0)
				{//取得できたら
					GameWorkData.Instance.battleReportWork.anSubPlayerExp[i] = GameData.Instance.formationData[groupIndex].getSubMember(i).nExp;
					GameWorkData.Instance.battleReportWork.anSubPlayerLevel[i] = GameData.Instance.formationData[groupIndex].getSubMember(i).nLevel;
				}
			}
		}
		//クレジットの情報を更新
		GameWorkData.Instance.battleReportWork.nCredit = GameData.Instance.selfData.nCredit;

		//クリア情報
		GameWorkData.Instance.battleReportWork.isClear = (GameWorkData.Instance.stage.assaultEvent == false
			&& GameData.Instance.dungeonClearFlags.IsDungeonClear(GameWorkData.Instance.stage.dungeonDetail.id));

		//ダンジョンイベント
		GameWorkData.Instance.battleReportWork.nDungeonEventRewardID = GameData.Instance.battleResultData.nDungeonEventRewardID;
	}

	/// <summary>
	/// With bossNum above 0, nothing plays unless isPlayBossBGM is true, so PlayBGM() on a boss
	/// stage keeps the current track; non-boss stages always play.
	/// </summary>
	public void PlayBGM(bool isPlayBossBGM = false)
    {
		var isBossBattle = GameWorkData.Instance.stage.bossNum > 0;
		if (isBossBattle)
		{
			if (isPlayBossBGM)
			{
				this.isPlaingBossBGM = true;

				SoundManager.Instance.PlayBGM(this.GetBGM());
			}
		}
		else
        {
			this.isPlaingBossBGM = false;

			SoundManager.Instance.PlayBGM(this.GetBGM());
		}
	}



	/// <summary>
	/// A BattleData override other than None wins; boss stages then use the assault or dungeon boss
	/// track, and other stages use the assault normal track, the Hell track or the dungeon default.
	/// </summary>
	private BGM_PACK_ID GetBGM()
    {
		if (BattleData.Instance.changeBGM != BGM_PACK_ID.None )
			return BattleData.Instance.changeBGM;

		var isBossBattle = GameWorkData.Instance.stage.bossNum > 0;

		if (isBossBattle)
		{
			if (GameWorkData.Instance.stage.assaultEvent)
				return (BGM_PACK_ID)GameWorkData.Instance.stage.assaultDungeonDetail.nBossBGM;
			else
				return GameWorkData.Instance.stage.dungeonDetail.bgmBoss;
		}
		else
		{
			if (GameWorkData.Instance.stage.assaultEvent)
			{
				return (BGM_PACK_ID)GameWorkData.Instance.stage.assaultDungeonDetail.nNormalBGM;

			}
			else if (GameWorkData.Instance.stage.eWorldType == WorldType.Hell)
			{
				return GameWorkData.Instance.stage.dungeonDetail.bgmHell;
			}
			else
				return GameWorkData.Instance.stage.dungeonDetail.bgm;
		}
	}
}
