/*
 * Holds one constant record with a name, a sort order and an eight-slot point array, and moves it
 * through a DataRW in a fixed field order.
 */
using System;

public class ConstBattleEvaluationData : ConstBaseData
{
	public ConstBattleEvaluationData()
	{
		this.name = "";
		this.sortOrder = 0;
		this.point = new int[8];
		
		for (int i = 0; i < 8; i++)
		{
			this.point[i] = 0;
		}

	}

	public string name { get; set; }
	public int sortOrder { get; set; }
	public int[] point{get;set;}

	protected override bool RW( DataRW data )
	{		
		this.id = (int)data.RW_MS( (UInt32)this.id );
		this.name = data.RW( this.name );		
		this.sortOrder = data.RW_MSU(this.sortOrder);
		// Slots are exchanged from index 5 down to 0, and this method leaves slots 6 and 7 at the
		// constructor's zero.
		this.point[5] = data.RW_MSU( this.point[5] );
		this.point[4] = data.RW_MSU( this.point[4] );
		this.point[3] = data.RW_MSU( this.point[3] );
		this.point[2] = data.RW_MSU( this.point[2] );
		this.point[1] = data.RW_MSU( this.point[1] );
		this.point[0] = data.RW_MSU( this.point[0] );

		return true;
	}
}
