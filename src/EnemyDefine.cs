/// <summary>
/// Defines condition kinds, enemy image states and enemy sizes; each Num member equals the count of
/// zero-based members before it.
/// </summary>
public enum HellConditionType
{
  None,
  Power,
  PowerNot,
  Cost,
  RareGE,
  RareLE,
  Male,
  Female,
  MemberNum,
  SubMemberNum,
  SameJob,
  Job,
  NoConsumable,
  NoWarGod,
  OtherJob,
}
public enum EnemyImageType
{
  None = -1,
  Normal,
  Attack,
  Damaged,
  Skill,
  Num,
}
public enum EnemySize
{
  Small,
  Middle,
  Large,
  Huge,
  Num,
}
