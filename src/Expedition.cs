/// <summary>
/// 遠征
/// </summary>
public static class Expedition
{
	/// <summary>
	/// 遠征の評価。ExpeditionData.GetEvaluation は BattleRank で返す。
	/// </summary>
	public static class Evaluation
	{
		// B 以上で評価スタンプの演出が出る（BattleReport_Main の Expedition モード）
		public const BattleRank Great = BattleRank.B;
	}
}
