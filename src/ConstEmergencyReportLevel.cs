/*
 * Holds two emergency-report data records: a level with a required clear count, and a reward entry
 * with a level, several item amounts, a player count and a sort key. Each RW override passes every
 * field through DataRW.RW_MS in a fixed sequence, casting to uint and back, so the call order is
 * the record layout and reordering lines changes which value lands in which field.
 */
using UnityEngine;

public class ConstEmergencyReportLevel : ConstBaseData
{
	public ConstEmergencyReportLevel()
	{
		this.nNeedClearCount = 0;
	}

	public int	nNeedClearCount	{ get; set; }

	/// <summary>
	/// The id comes first, then the clear count; the unchecked int-to-uint round trip keeps the bit
	/// pattern, so a negative value comes back unchanged.
	/// </summary>
	protected override bool RW( DataRW data )
	{
		base.id = (int)data.RW_MS( (uint)( base.id ) );

		this.nNeedClearCount = (int)data.RW_MS( (uint)nNeedClearCount );
		return true;
	}
}

public class ConstEmergencyReportReward : ConstBaseData
{
	public int	nSort;

	public ConstEmergencyReportReward()
	{
		this.nLevel			= 0;
		this.nDiscoverFlag	= 0;
		this.nEmployTicket	= 0;
		this.nCredit		= 0;
		this.nPreciosStones = 0;
		this.nSearchTicket	= 0;
		this.nConsumables	= 0;
		this.nConsumablesNum = 0;
		this.nPlayerNum		= 0;
		this.nSort			= 0;
	}

	public int	nLevel				{ get; set; }
	public int	nDiscoverFlag		{ get; set; }
	public int	nEmployTicket		{ get; set; }
	public int	nCredit				{ get; set; }
	public int	nPreciosStones		{ get; set; }
	public int	nSearchTicket		{ get; set; }
	public int	nConsumables		{ get; set; }
	public int	nConsumablesNum		{ get; set; }
	public int	nPlayerNum			{ get; set; }

	/// <summary>
	/// Same pattern as the level record: id first, then ten values in exactly this order.
	/// </summary>
	protected override bool RW( DataRW data )
	{
		base.id = (int)data.RW_MS( (uint)( base.id ) );

		this.nLevel			=  (int)data.RW_MS( (uint)nLevel		);
		this.nDiscoverFlag	=  (int)data.RW_MS( (uint)nDiscoverFlag	);
		this.nEmployTicket	=  (int)data.RW_MS( (uint)nEmployTicket	);
		this.nCredit		=  (int)data.RW_MS( (uint)nCredit		);
		this.nPreciosStones	=  (int)data.RW_MS( (uint)nPreciosStones );
		this.nSearchTicket	=  (int)data.RW_MS( (uint)nSearchTicket	);
		this.nConsumables	=  (int)data.RW_MS( (uint)nConsumables	);
		this.nConsumablesNum =  (int)data.RW_MS( (uint)nConsumablesNum );
		this.nPlayerNum		=  (int)data.RW_MS( (uint)nPlayerNum	);
		// nSort is a plain field rather than a property, but it still goes last in the sequence,
		// after nPlayerNum.
		this.nSort			=  (int)data.RW_MS( (uint)nSort	);
		return true;
	}
}
