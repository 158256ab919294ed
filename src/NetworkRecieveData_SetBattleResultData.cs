/*
 * Reply data for a battle result submission, bundling updated game data with trophy, gacha, power
 * buff, rank match, check, joint training, formation and assault data. Both constructors null
 * every field, so any part the reply lacks stays null; trp, sch, pb and fef are arrays, the rest
 * single objects.
 */
using UnityEngine;

/*
 * 戦闘結果 受信データ
 */
public class NetworkRecieveData_SetBattleResultData : NetworkRecieveData
{
	public GameData.NetworkData				gd;						// SetData実行後における機能ゲームデータ
	public TorophyData.NetworkData[]		trp;					// トロフィー追加データ
	public SearchOpenData[]					sch;					// 入手したガチャ情報
	public PowerBuffOpenData[]				pb;						// パワーアップに関するデータ
	public RankMatchData.NetworkData		rmd;					// ランクマッチ情報
	public BattleData.BattleCheckData		ck;						// 戦闘結果の内部データ
	public CoopEventData.NetworkData		ced;					// 共同訓練情報
	public FormationData.NetworkData[]		fef;					// 部隊情報（ユニットの状態のみ更新される。クライアントは任意のインデックスを更新する）
	public AssaultUserData.NetworkData		ase;					// 強襲情報
	
	//--------------------//
	public					NetworkRecieveData_SetBattleResultData()
	{
		gd = null;
		trp = null;
		sch = null;
		pb = null;
		rmd = null;
		ck = null;
		ced = null;
		fef = null;
		ase = null;
	}
	public					NetworkRecieveData_SetBattleResultData(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
		trp = null;
		sch = null;
		pb = null;
		rmd = null;
		ck = null;
		ced = null;
		fef = null;
		ase = null;
	}
}
