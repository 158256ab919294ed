/// <summary>
/// ダンジョンカテゴリⅡの出現・開始条件ID. Stored as a ushort; 0 marks an empty slot.
/// </summary>
public enum DungeonConditionID : ushort
{
}
