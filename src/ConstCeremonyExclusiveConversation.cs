/*
 * Holds an id and a conversation string, which RW moves through DataRW in id-then-string order.
 */
using System;

public class ConstCeremonyExclusiveConversation : ConstBaseData
{
	public ConstCeremonyExclusiveConversation()
	{
		this.strMessage = "";
	}

	public string strMessage { get; set; }

	protected override bool RW( DataRW data )
	{
		this.id = (int)data.RW_MS((UInt32)this.id);
		this.strMessage = data.RW(this.strMessage);
		return true;
	}

}
