/*
 * Maps a player id to five ceremony message ids, which are exchanged in DataRW after the record
 * id.
 */
using System;

public class ConstCeremonyExclusiveMessageTable : ConstBaseData
{
	public const int MAX_CEREMONY_MSG = 5;

	public ConstCeremonyExclusiveMessageTable() 
	{
		this.nPlayerID = 0;
		this.nCeremonyMsgID = new int[MAX_CEREMONY_MSG];
	}

	public int nPlayerID { get; set; }
	public int[] nCeremonyMsgID { get; set; }

	protected override bool RW( DataRW data )
	{
		this.id = (int)data.RW_MS((UInt32)this.id);
		this.nPlayerID = data.RW_MSU(this.nPlayerID);

		// The constructor sizes the array with MAX_CEREMONY_MSG and this loop runs over it, so
		// changing that constant changes the record layout.
		for (int i = 0; i < MAX_CEREMONY_MSG; i++ )
		{
			this.nCeremonyMsgID[i] = (int)data.RW_MS((UInt32)this.nCeremonyMsgID[i]);
		}
		
		return true;
	}
}
