// ====================遠征系==================== //
public class ConstExpeditionDifficulty : ConstBaseData
{
	public string name;							// 名前
	public int nExpeditionDungeonID;				// ExpeditionDungeon管理テーブルID
	public int nDifficulty;						// 難易度
	public int nTimeLimit;						// 最大派遣日数
	public int nRecommendLevel;					// 推奨パーティレベル

	public ConstExpeditionDifficulty() { }

	// 仮想メソッド //
	protected override bool RW(DataRW data)
	{
		// Each field is passed through data and assigned back, so this one method serves both
		// directions, and the sequence of calls fixes the record layout.
		id = data.RW_MSU(id);
		name = data.RW(name);
		nExpeditionDungeonID = data.RW_MSU(nExpeditionDungeonID);
		nDifficulty = data.RW_MSU(nDifficulty);
		nTimeLimit = data.RW_MSU(nTimeLimit);
		nRecommendLevel = data.RW_MSU(nRecommendLevel);

		return true;
	}
}

public class ConstExpeditionDungeon : ConstBaseData
{
	public const int MAX_INSTRUCTION = 2;		// 遠征で過得可能な成功回数
	public string name;							// 名前
	public int nDungeonID;						// Dungeon管理テーブルID
	public int nCategory;						// 成功回数カテゴリ

	public ConstExpeditionDungeon() { }

	// 仮想メソッド //
	protected override bool RW(DataRW data)
	{
		// Same pattern: id, name, then the two IDs. The order must match the stored record.
		id = data.RW_MSU(id);
		name = data.RW(name);
		nDungeonID = data.RW_MSU(nDungeonID);
		nCategory = data.RW_MSU(nCategory);
		return true;
	}
}

public class ConstExpeditionInstruction : ConstBaseData
{
	public string name;							// 名前
	public int nPower;							// 戦力
	// 成功回数増加対象範囲
	public int nRareGE;							// レア改造回数(以上)
	public int nRareLE;							// レア改造回数(以下)
	public int nCostGE;							// コスト(以上)
	public int nCostLE;							// コスト(以下)
	public int nLevelGE;						// レベル(以上)
	public int nLevelLE;						// レベル(以下)

	public int nSex;							// 性別
	public const int nSEX_MALE = 1;				// 1:男 2:女 (BattleTurnResult と同じ)
	public const int nSEX_FEMALE = 2;
	public int nJobType;						// 戦士種類
	public int nEvaluationBonus;				// 勝利貢献度ボーナス
	public int nRewardBonus;					// 勝利報酬ボーナス
	public int nSpecialDungeonDiscoveryRateUp;  // 特地発見率アップ

	public ConstExpeditionInstruction() { }

	// 仮想メソッド //
	protected override bool RW(DataRW data)
	{
		id = data.RW_MSU(id);
		name = data.RW(name);
		nPower = data.RW_MSU(nPower);
		// The stream order is not the declaration order. nRareGE comes right after nPower, while
		// nRareLE and the cost and level bounds come after the bonus fields. Keep this sequence
		// when adding fields, or every later value lands in the wrong member.
		nRareGE = data.RW_MSU(nRareGE);
		nSex = data.RW_MSU(nSex);
		nJobType = data.RW_MSU(nJobType);
		nEvaluationBonus = data.RW_MSU(nEvaluationBonus);
		nRewardBonus = data.RW_MSU(nRewardBonus);
		nSpecialDungeonDiscoveryRateUp = data.RW_MSU(nSpecialDungeonDiscoveryRateUp);
		nRareLE = data.RW_MSU(nRareLE);
		nCostGE = data.RW_MSU(nCostGE);
		nCostLE = data.RW_MSU(nCostLE);
		nLevelGE = data.RW_MSU(nLevelGE);
		nLevelLE = data.RW_MSU(nLevelLE);

		return true;
	}
}

public class ConstExpeditionSpecialDungeon : ConstBaseData
{
	public string name;							// 名前
	public int nCategory;						// カテゴリ
	public int nDifficulty;						// 難易度
	public int nDiscoveryRate;					// 発見率
	public int nDungeonID;						// ダンジョンID
	public string missionName;					// ミッション表記
	public int nRule;							// クリア条件ルール
	public int nTimeLimit;						// 時間制限(日数)
	public int nClearMinimum;					// クリア条件値

	public ConstExpeditionSpecialDungeon() { }

	protected override bool RW(DataRW data)
	{
		id = data.RW_MSU(id);
		name = data.RW(name);
		nCategory = data.RW_MSU(nCategory);
		nDifficulty = data.RW_MSU(nDifficulty);
		nDiscoveryRate = data.RW_MSU(nDiscoveryRate);
		nDungeonID = data.RW_MSU(nDungeonID);
		missionName = data.RW(missionName);
		nRule = data.RW_MSU(nRule);
		nTimeLimit = data.RW_MSU(nTimeLimit);
		nClearMinimum = data.RW_MSU(nClearMinimum);

		return true;
	}

	//indexはRuleによって随時追加（パラメータ設定の関係上、リストでの追加はしない）
	public bool IsRuleCleared(bool bIsMemberLess, bool bIsEnemyDestroy)
	{
		// Chooses the clear check by nRule and compares nClearMinimum with the current battle and
		// stage values on GameWorkData.Instance, not with anything stored on this row.
		switch(nRule)
		{
		case 1://特定の敵を全滅させる
			// Rule 1 clears once the destroyed-enemy count reaches nClearMinimum. For example, 10
			// destroyed against a minimum of 10 clears.
			return GameWorkData.Instance.battleEvaluation.nEnemyDestroyNum >= nClearMinimum;
		case 2://いくつかのターンを凌ぎきれ。人数が少なければ、ターン経過で達成に近づく。
			// Rule 2 with bIsMemberLess needs the turn to exceed the minimum; otherwise reaching
			// it is enough. With nClearMinimum 5, turn 5 clears only when bIsMemberLess is false,
			// and turn 6 clears in both cases.
			if(bIsMemberLess)
				return (GameWorkData.Instance.stage.nowTurn) > (nClearMinimum);
			else
				return (GameWorkData.Instance.stage.nowTurn) >= (nClearMinimum);
		case 3://ステージX攻略後、いくつかのステージを攻略
			// Rule 3 compares stage + 1. With nClearMinimum 3 and stage 2 the value is 3, which
			// clears when bIsEnemyDestroy is true and fails otherwise until stage reaches 3.
			if(bIsEnemyDestroy)
				return ((GameWorkData.Instance.stage.stage + 1) >= (nClearMinimum));
			else
				return ((GameWorkData.Instance.stage.stage + 1) > (nClearMinimum));
		}
		// Any nRule other than 1, 2 or 3, including 0, falls through and never counts as cleared.
		return false;
	}
}

public class ConstExpeditionSpecialDungeonRule : ConstBaseData
{
	public string name;							// 名前
	public string Explanation;					// 説明

	public ConstExpeditionSpecialDungeonRule()
	{}

	// 仮想メソッド //
	protected override bool RW(DataRW data)
	{
		id = data.RW_MSU(id);
		name = data.RW(name);
		Explanation = data.RW(Explanation);
		return true;
	}
}
