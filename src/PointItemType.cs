/// <summary>
/// プレミアムサービスのログインボーナスの報酬種別（ConstPremiumServiceLoginBonusData.nRewardType）。
/// 資源の5種は資源ID（1:クレジット 2:貴石 3:支援ポイント 4:名将紹介状 5:勾玉）と同じ値。
/// PLAYER_CHR and SPECIAL_ITEM follow in order; nothing in the code fixes their numbers.
/// </summary>
public enum PointItemType
{
	CREDIT			= 1,	// クレジット
	GEM				= 2,	// 貴石
	EX_TICKET		= 3,	// 支援ポイント
	PARTY_SEAT		= 4,	// 名将紹介状
	MAGATAMA		= 5,	// 勾玉
	PLAYER_CHR		= 6,	// 武将
	SPECIAL_ITEM	= 7,	// アイテム
}
