/// <summary>
/// Returns false only if a non-null, valid skill fails isClientOK; nulls and invalid entries are
/// skipped.
/// </summary>
internal static class ConstPassiveSkillExtension
{
	public static bool isClientOK( this ConstPassiveSkill[] list )
	{
		for(int i = 0;i < list.Length;i++)
		{
			if( (ConstBaseData)list[i] != (ConstBaseData)null && list[i].isValid() && !list[i].isClientOK() ){
				return false;
			}
		}
		return true;
	}
}
