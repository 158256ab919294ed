/*
 * Holds a message string tagged with a personality id. RW exchanges the record id, the personality
 * id and then the string, in that order.
 */
using System;

public class ConstCeremonyGeneralMessage : ConstBaseData
{
	public ConstCeremonyGeneralMessage() 
	{
		this.nPersonalityID = 0;
		this.strMessage = "";
	}

	public int nPersonalityID { get; set; }
	public string strMessage { get; set; }

	protected override bool RW( DataRW data )
	{
		this.id = (int)data.RW_MS((UInt32)this.id);
		this.nPersonalityID = data.RW_MSU(this.nPersonalityID);
		this.strMessage = data.RW(this.strMessage);
		return true;
	}

}
