/// <summary>
/// Reward condition record: a condition kind plus two parameters whose meaning depends on the kind.
/// </summary>
public class ConstRewardCondition : ConstBaseData{
	//条件と必要とされる状況のデータ
	public enum Condition{
		None,
		ConditionAnd,
		ConditionOr,
		PlayerLevel,
		DungeonClearNum,
		DungeonClearNumDaily,
		DungeonClear,
	}
	
	public ConstRewardCondition()
	{
		condition = Condition.None;
		nParam1 = 0;
		nParam2 = 0;
	}
	
	public Condition condition {get;set;}
	public int nParam1 {get;set;}
	public int nParam2 {get;set;}
	
	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id );
		condition = (Condition)(int)data.RW_MS((uint)(int)condition );
		// String-format input carries four parameter columns, and the kind picks which become
		// nParam1 and nParam2; e.g. DungeonClear takes the fourth column. For None the columns are
		// read and discarded.
		if( data.isRead && data.isString ) {
			int p1 = data.RW_MSU(0);
			int p2 = data.RW_MSU(0);
			int p3 = data.RW_MSU(0);
			int p4 = data.RW_MSU(0);
			
			switch(condition){
			case Condition.ConditionAnd:
			case Condition.ConditionOr:
				this.nParam1 = p2;
				this.nParam2 = p3;
				break;
			case Condition.PlayerLevel:
			case Condition.DungeonClearNum:
			case Condition.DungeonClearNumDaily:
				this.nParam1 = p1;
				this.nParam2 = 0;
				break;
			case Condition.DungeonClear:
				this.nParam1 = p4;
				this.nParam2 = 0;
				break;
			}
		} else {
			// All other reads, and all writes, use the two stored parameters directly.
			this.nParam1 = data.RW_MSU(this.nParam1);
			this.nParam2 = data.RW_MSU(this.nParam2);
		}
		return true;
	}
}
