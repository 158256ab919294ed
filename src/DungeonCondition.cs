/// <summary>
/// ダンジョンカテゴリⅡの出現・開始条件
/// </summary>
public struct DungeonCondition : ConstStructInterface
{
	/// <summary>条件</summary>
	public DungeonConditionID condition;
	/// <summary>条件設定値</summary>
	public ushort param;

	/// <summary>
	/// Reads or writes the condition and then its parameter as ushort values, so this order is the
	/// stored layout.
	/// </summary>
	public bool RW (DataRW data)
	{
		this.condition = (DungeonConditionID) data.RW ((ushort) condition);
		this.param = data.RW (param);

		return true;
	}

	/// <summary>
	/// 妥当性を確認
	/// </summary>
	public bool isValid ()
	{
		// A zero condition id marks an empty slot.
		return ((ushort) this.condition) != 0 ? true : false;
	}
}
