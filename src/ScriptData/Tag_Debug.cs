/*
 * Script tag that accepts no parameters and skips its children when execution moves on.
 */
namespace ScriptData
{
	// デバッグ
	public class Tag_Debug : Tag_Base
	{
		public Tag_Debug()
		{
		}
		
		public override bool RW(DataRW data, ParamType type)
		{
			return false;
		}

		public override Tag_Base Next(bool isChild = true)
		{
			//! 子は実行しない
			return base.Next(false);
		}
	}
}	
