/// <summary>
/// Personality record with an ID and ten ceremony message IDs, serialized in slot order after the
/// ID.
/// </summary>
public class ConstPlayerPersonality : ConstBaseData
{
	public const int MAX_CEREMONY_MSG = 10;
	
	public ConstPlayerPersonality()
	{
		nCeremonyMsgID = new int[MAX_CEREMONY_MSG];
	}
	
	public int[] nCeremonyMsgID { get; set; }
	
	protected override bool RW( DataRW data )
	{
		id = (int)data.RW_MS( ( uint )id );

		for( int i=0; i<MAX_CEREMONY_MSG; ++i ) {
			nCeremonyMsgID[i] = ( int )data.RW_MS( ( uint )nCeremonyMsgID[i] );
		}
		return true;
	}
}
