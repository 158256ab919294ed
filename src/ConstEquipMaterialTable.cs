/// <summary>
/// Holds one equipment material entry: a material count id, a base material and three rare material
/// values. RW moves them in that order after the id, and the constructor zeroes them all.
/// </summary>
public class ConstEquipMaterialTable : ConstBaseData
{
	private const int rareTypes = 3;

	public int materialCountID { get; set; }
	public int baseMaterial { get; set; }
	public int[] rareMaterial { get; set; }

	public ConstEquipMaterialTable()
	{
		this.materialCountID = 0;
		this.baseMaterial = 0;
		this.rareMaterial = new int[rareTypes];
		for( int i = 0; i < rareTypes; i++ ){
			this.rareMaterial[i] = 0;
		}
	}

	protected override bool RW( DataRW data )
	{
		this.id				= (int)data.RW_MS( (uint)this.id );
		this.materialCountID= data.RW_MS( this.materialCountID );
		this.baseMaterial	= data.RW_MS( this.baseMaterial );
		for( int i = 0; i < rareTypes; i++ ){
			this.rareMaterial[i]= data.RW_MS( this.rareMaterial[i] );
		}
		return true;
	}
}
