/// <summary>
/// Holds one equipment level entry: two base counts, a rare type, two rare counts and a credit
/// value. RW moves them in that fixed order after the id. The constructor sizes both arrays to two
/// and zeroes every field.
/// </summary>
public class ConstEquipLevelTable : ConstBaseData
{
	private const int numTypes = 2;

	public int[] baseNum { get; set; }
	public int rareType { get; set; }
	public int[] rareNum { get; set; }
	public int credit { get; set; }

	public ConstEquipLevelTable()
	{
		this.baseNum = new int[numTypes];
		this.rareType = 0;
		this.rareNum = new int[numTypes];
		this.credit = 0;
		for( int i = 0; i < numTypes; i++ ){
			this.baseNum[i] = 0;
			this.rareNum[i] = 0;
		}
	}

	protected override bool RW( DataRW data )
	{
		this.id				= (int)data.RW_MS( (uint)this.id );
		this.baseNum[0]		= data.RW_MS( this.baseNum[0] );
		this.baseNum[1]		= data.RW_MS( this.baseNum[1] );
		this.rareType		= data.RW_MS( this.rareType );
		this.rareNum[0]		= data.RW_MS( this.rareNum[0] );
		this.rareNum[1]		= data.RW_MS( this.rareNum[1] );
		this.credit			= data.RW_MS( this.credit );
		return true;
	}
}
