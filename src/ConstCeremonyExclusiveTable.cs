/*
 * Links a consumable id and a player id to one first message id and three repeat message ids. RW
 * exchanges all six after the record id, in declaration order.
 */
using System;

public class ConstCeremonyExclusiveTable : ConstBaseData
{ 
	public ConstCeremonyExclusiveTable() 
	{
		this.nConsumablesID = 0;
		this.nPlayerID = 0;

		this.nFirstMessageID = 0;
		this.nRepeatMessageID1 = 0;
		this.nRepeatMessageID2 = 0;
		this.nRepeatMessageID3 = 0;
	}

	public int nConsumablesID { get; set; }
	public int nPlayerID { get; set; }

	public int nFirstMessageID { get; set; }
	public int nRepeatMessageID1 { get; set; }
	public int nRepeatMessageID2 { get; set; }
	public int nRepeatMessageID3 { get; set; }

	protected override bool RW( DataRW data )
	{
		// Each call passes the current value in and keeps what DataRW returns, so the order of
		// these lines fixes the record layout.
		this.id = (int)data.RW_MS((UInt32)this.id);
		this.nConsumablesID = data.RW_MSU(this.nConsumablesID);
		this.nPlayerID = data.RW_MSU(this.nPlayerID);
		this.nFirstMessageID = data.RW_MSU(this.nFirstMessageID);
		this.nRepeatMessageID1 = data.RW_MSU(this.nRepeatMessageID1);
		this.nRepeatMessageID2 = data.RW_MSU(this.nRepeatMessageID2);
		this.nRepeatMessageID3 = data.RW_MSU(this.nRepeatMessageID3);

		return true;
	}
}
