
/// <summary>
/// Chooses one enemy action from a list of action patterns. Get marks each pattern whose skill is
/// valid, off cooldown and whose condition holds, keeps only those tied at the highest priority,
/// then picks one by a weighted draw on rate. The chosen pattern's cooldown is set and it is
/// returned with its targets; candidates are also recorded in selfData.useActionFlag, indexed like
/// algo.
/// </summary>
public class EnemyAlgo {

	public EnemyAlgo() {
		algo = new ConstStructArray<EnemyAlgoOne>();;
	}

	public const int ALGO_MAX = 16;	// 行動パターン最大数(クールタイム等の配列と同数)

	public ConstStructArray<EnemyAlgoOne>	algo;

	/**
	 * 条件を整えて、行動パターンを返す
	 */
	public EnemyAlgoOne Get(
							BattlePlayerData[]	playerData,
							BattleEnemyData[]	enemyData,
							BattleEnemyData		selfData,
							BattleEnemyData		parentData,
							bool isSkill,
							out BattleActorData[] targetActor)
	{
		targetActor = null;
		int sum = 0;
		bool[] bSetRate = new bool[16];
		BattleActorData[][] targets = new BattleActorData[16][];
		bSetRate.Fill(false);
		selfData.useActionFlag.Fill(false);
		// A single roll is taken once and passed to every condition check in this call.
		int rat = GameMath.btlRandNoLog(100);
		for ( int i = 0; i < algo.Length; ++i ) {
			if ( algo[i].skill == null ) {
				continue;
			}
			if(algo[i].skill.isValid()
			&& selfData.nCoolTurn[i] <= 0
			&& algo[i].isConditionTrue( playerData, enemyData, selfData, parentData, out targets[i], rat
								 )
			){
				// Without isSkill, display-position skills (StrongAttack, SpecialSkill) never
				// become candidates.
				if (!isSkill &&  algo[i].skill.isDispPos()) {
				}
				else {
					selfData.useActionFlag[i] = bSetRate[i] = true;
				}
			}
		}

		// Only candidates tied at the top priority stay in the draw.
		int priority = -99999;
		//優先順位が一番高い行動だけ抽出
		for ( int i = 0; i < algo.Length; ++i ) {
			if(bSetRate[i]) {
				if(priority < algo[i].priority) {
					priority = algo[i].priority;
				}
			}
		}
		for ( int i = 0; i < algo.Length; ++i ) {
			if(bSetRate[i]
			&& algo[i].priority < priority)
			{
				selfData.useActionFlag[i] = bSetRate[i] = false;
			}

		}

		//抽選結果でいずれかの行動を返す
		for ( int i = 0; i < algo.Length; ++i ) {
			if ( bSetRate[i] ) {
				sum += algo[i].rate;
			}
		}
		if(sum > 0) {
			int rand = GameMath.btlRand((uint)sum);
			for ( int i = 0; i < algo.Length; ++i ) {
				if ( bSetRate[i] ) {
					rand -= algo[i].rate;
					if(rand < 0) {
						// With isSkill, a drawn pattern without a display-position skill returns
						// INVALID, and no cooldown starts.
						if(!algo[i].skill.isDispPos()) {
							if(isSkill) {
								return EnemyAlgoOne.INVALID;
							}
						}
						selfData.nCoolTurn[i] = algo[i].skill.coolTurn + 1;	//coolturn(-1=>1, 0=> 1,1=>2)
						targetActor = targets[i];
						return algo[i];
					}
				}
			}
		}
		return EnemyAlgoOne.INVALID;
	}

}
