/*
 * One-shot reward condition: a kind, such as self level or daily dungeon clears, plus one
 * parameter. The condition counts as valid when its kind is above None.
 */
using System.Runtime.InteropServices;
using UnityEngine;


[StructLayout(LayoutKind.Sequential,Size=1)]
public struct ConstRewardOneShotCondition : ConstStructInterface
{
	//条件と必要とされる状況のデータ
	public enum Condition
	{
		None,
		SelfLevel,//レベルが指定
		DungeonClearTimes_Daily,//デイリー指定ダンジョンをクリアした回数が指定
	}

	public Condition condition{get;set;}
	public int param{get;set;}
	public bool RW (DataRW data)
	{
		condition = (Condition)(int)data.RW_MS((uint)(int)condition);
		param = data.RW_MS(param );
		return true;
	}
	public bool isValid()
	{
		return (condition > Condition.None);
	}
}
