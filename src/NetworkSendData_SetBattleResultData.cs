/*
 * Battle result request for one dungeon. The parameterless constructor sets every field to an
 * empty, zero or null default; the full one converts the report, evaluation, result and friend
 * player through their CreateSendData methods and copies the rest. The report goes inside a fresh
 * GameData.NetworkData as gd.bre rather than in a field of its own.
 */
using UnityEngine;

/*
 * 戦闘結果 送信データ
 */
public class NetworkSendData_SetBattleResultData : NetworkSendData
{
	public int						nDungeon;			// 結果を適用するダンジョンID
	
	public GameData.NetworkData		gd;									// 戦闘結果内部記録要求データ
	public BattleEvaluationData.NetworkData be;							// 戦略評価
	public int dmg;														// 戦闘中に蓄積したダメージ量
	public BattleResultData.NetworkData_Mini br;						// 戦闘結果
	public string cr;													// 戦闘アクション結果
	public PlayerData.NetworkData_Mini fd;								// フレンドプレイヤーのデータ
	public int fdp;
	public string lg;													// ログ情報
	public string dds;													// 端末データ使用開始パス
	public string dde;													// 端末データ使用終了パス
	public ulong[] dm;													// 強制撃墜指定ユニット
	public bool fs;														// 強制回収
	public int wgp;														// パッシブID
	public bool asu;
	public int asr;
	public int aso1;
	public bool aso2;

	//--------------------//
	public					NetworkSendData_SetBattleResultData()
	{
		nDungeon = 0;
		
		gd = null;
		be = null;	
		dmg = 0;
		br = null;
		cr = string.Empty;
		fd = null;
		fdp = 0;
		lg = null;
		dds = string.Empty;
		dde = string.Empty;
		dm = null;
		fs = false;
		wgp = 0;
		asu = false;
		asr = 0;
		aso1 = 0;
		aso2 = false;
	}
	public					NetworkSendData_SetBattleResultData(int nDungeonID, BattleResultData battleResultData, BattleReportData battleReportData, BattleEvaluationData battleEvaluation, PlayerData friendPlayer, PlayerPosID friendPlayerPos, string szControlResult, string szLog, string szDataUseStart, int nDamage, ulong[] auForceEventDead, bool bForceSalvage, bool bAssaultUpdate, int nAssaultRemain, int nAssaultOrder)
	{
		nDungeon = nDungeonID;
		gd = new GameData.NetworkData();
		// The as casts yield null if CreateSendData returns some other type.
		gd.bre	= battleReportData.CreateSendData() as BattleReportData.NetworkData;
		be = battleEvaluation.CreateSendData() as BattleEvaluationData.NetworkData;
		dmg = nDamage;
		br = battleResultData.CreateSendData_Mini();
		// Without a friend, fd is null and fdp is 0; with one, fdp holds the PlayerPosID as an
		// int.
		if (friendPlayer != null) {
			fd = friendPlayer.CreateSendData_Mini();
			fdp = (int)friendPlayerPos;
		}
		else {
			fd = null;
			fdp = 0;
		}
		cr = szControlResult;
		lg = szLog;
		dds = szDataUseStart;
		// The end path comes from NetConf.UsingDataPath at construction, not from a parameter,
		// while the start path is passed in.
		dde = NetConf.UsingDataPath;
		dm = auForceEventDead;
		fs = bForceSalvage;
		// Read from GameWorkData.Instance at the moment the request is built.
		wgp = GameWorkData.Instance.nWarGodPassiveID;
		asu = bAssaultUpdate;
		asr = nAssaultRemain;
		aso1 = nAssaultOrder;
		// Both constructors set aso2 to false.
		aso2 = false;
	}
	
	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SETBATTLERESULTDATA;
	}
}
