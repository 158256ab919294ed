/*
 * Links a consumable id and a personality id to two message ids.
 */
using System;

public class ConstCeremonyGeneralTable : ConstBaseData
{ 
	public ConstCeremonyGeneralTable() 
	{
		this.nConsumablesID = 0;
		this.nPersonalityID = 0;
		this.nMessageID1 = 0;
		this.nMessageID2 = 0;
	}

	public int nConsumablesID { get; set; }
	public int nPersonalityID { get; set; }
	public int nMessageID1 { get; set; }
	public int nMessageID2 { get; set; }

	protected override bool RW( DataRW data )
	{
		// Each call passes the current value in and stores what DataRW returns, so the line order
		// here fixes the record layout.
		this.id = (int)data.RW_MS((UInt32)this.id);
		this.nConsumablesID = data.RW_MSU(this.nConsumablesID);
		this.nPersonalityID = data.RW_MSU(this.nPersonalityID);
		this.nMessageID1 = data.RW_MSU(this.nMessageID1);
		this.nMessageID2 = data.RW_MSU(this.nMessageID2);

		return true;
	}
}
