/*
 * Pairs a consumable id with a player id under a record id, and RW exchanges the three values in
 * that fixed order through DataRW.
 */
using System;

public class ConstCeremonyGeneralExceptList : ConstBaseData
{ 
	public ConstCeremonyGeneralExceptList() 
	{
		this.nConsumablesID = 0;
		this.nPlayerID = 0;
	}

	public int nConsumablesID{ get; set; }
	public int nPlayerID { get; set; }

	protected override bool RW( DataRW data )
	{
		this.id = (int)data.RW_MS((UInt32)this.id);
		this.nConsumablesID = data.RW_MSU(this.nConsumablesID);
		this.nPlayerID = data.RW_MSU(this.nPlayerID);
		return true;
	}

}
