/*
 * Tracks each guide's status in GameFlags as a value where 1 means Open and 2 means Seen.
 * UpdateOpenFlagStatus walks the guide table from index 1. For each guide that is not open and
 * whose conditions ProgressManager accepts, it adds an encoded ID*10+status value. GetNewCount
 * counts guides that are open but not seen.
 */
using System.Collections.Generic;
/// <summary>
/// ガイド機能のフラグ管理クラス
/// </summary>
public class GuideFlag : GameFlags{

	public enum Status
	{
		None			=	0,
		Open			=	1,
		Seen			=	2,
	}

	/// <summary>
	/// Width passed to GetValue for each guide's value; Open and Seen together make 3.
	/// </summary>
	const int FLAG_LENGTH = 2;//フラグの長さ設定

	public GuideFlag(int nMax = 0) : base( nMax ) {
	}

	/// <summary>
	/// オープンフラグを更新する
	/// </summary>
	public int[] UpdateOpenFlagStatus() {
		// Local flags are not changed here; the returned values only describe the opens, and the
		// caller must apply them.
		List<int> updater = new List<int>();

		// ガイド情報は 1 から連番で格納されている
		for ( int i = 1 ; i < ConstData.Instance.guideData.Length ; ++ i )
		{
			ConstGuideData subject = ConstData.Instance.guideData[ i ];
			if ( subject == null )
				continue;
			if ( IsOpen( i ) )
				continue;

			// ガイド生成条件を満たしているか
			if ( ! HasFulfilledCondition( subject.condition, subject.conditionParam ) )
				continue;

			// オープンフラグを立てる
			updater.Add( CreateNetworkUpdateValue( i, Status.Open ) );
		}

		return updater.ToArray();
	}

	/// <summary>
	/// 指定の生成条件を満たしているか
	/// </summary>
	private bool HasFulfilledCondition( int[] nConditionID, int[] nConditionParam ) {
		// ガイド生成開放条件
		for ( int j = 0 ; j < 3 ; ++ j )
		{
			// Only three condition slots are read, so both arrays need at least three entries. A 0
			// marks an empty slot. IDs outside 1 to 35 are never checked and count as met.
			if ( nConditionID[ j ] == 0 )
				continue;
			// 各コンディション項目が有効かどうか
			if ( nConditionID[ j ] > 0 && nConditionID[ j ] < 36 &&
			     ! ProgressManager.IsEnabled(
			     	(ProgressManager.Condition)nConditionID[ j ],
				 	nConditionParam[ j ] ) )
				return false;	// 1つでも有効でないと
		}
		// A guide whose condition slots are all empty or out of range passes on its first check.
		return true;
	}

	/// <summary>
	/// ガイドの新着数
	/// </summary>
	public int GetNewCount() {
		int count = 0;
		for ( int i = 1 ; i < ConstData.Instance.guideData.Length ; ++ i )
		{
			if ( ConstData.Instance.guideData[ i ] == null )
				continue;
			if ( ! IsOpen( i ) )
				continue;
			if ( IsSeen( i ) )
				continue;

			count ++;
		}

		return count;
	}
	
	/// <summary>
	/// ガイドフラグ取得
	/// </summary>
	/// <param name="nGuideID">ガイドID</param>
	/// <returns>フラグ値</returns>
	public int GetGuideFlag(int nGuideID) {
		int nFlag = GetValue(nGuideID, FLAG_LENGTH);
		return nFlag;
	}

	/// <summary>
	/// ガイドフラグオープン判定
	/// </summary>
	/// <param name="nGuideID">ガイドID</param>
	/// <returns>True:Open</returns>
	public bool IsOpen(int nGuideID) {
		int nFlag = GetValue(nGuideID, FLAG_LENGTH);
		// Tests only the Open bit, so a value of 3 (Open and Seen) still counts as open.
		return ( nFlag & (int)Status.Open ) == (int)Status.Open;
	}

	/// <summary>
	/// ガイドフラグシーン判定
	/// </summary>
	/// <param name="nGuideID">ガイドID</param>
	/// <returns>True:Seen</returns>
	public bool IsSeen(int nGuideID) {
		int nFlag = GetValue(nGuideID, FLAG_LENGTH);
		return ( nFlag & (int)Status.Seen ) == (int)Status.Seen;
	}

	/// <summary>
	/// アップデート用の数値を作成する
	/// ガイドＩＤが小さい数字から順に昇るように
	/// ガイドＩＤ*10 + ステータス で綴る
	/// </summary>
	public static int CreateNetworkUpdateValue( int nID, Status eStatus ){
		if ( nID <= 0 )
			return 0;
		// Example: guide 12 gives 121 for Open and 122 for Seen. Any ID at or below 0 gives 0.
		return nID * 10 + (int)eStatus;
	}
}
