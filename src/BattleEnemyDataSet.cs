/// <summary>
/// Pairs an enemy with its parent; the one-argument constructor makes the enemy its own parent.
/// </summary>
public class BattleEnemyDataSet
{
	public BattleEnemyData parent;

	public BattleEnemyData enemy;

	public BattleEnemyDataSet(BattleEnemyData p)
	{
		this.parent = p;
		this.enemy = p;
	}

	public BattleEnemyDataSet(BattleEnemyData p, BattleEnemyData c)
	{
		this.parent = p;
		this.enemy = c;
	}
}
