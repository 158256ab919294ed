/// <summary>
/// Holds one modifier entry: a sort key, a category, three rates, a rule value, a drop rate and an
/// int array. RWInside moves these through the saved stream, RecieveData fills them from a
/// NetworkData, and CreateSendData builds a new NetworkData from them.
/// </summary>
public class ExpeditionModifierOne : SavedBaseData
{
	public ExpeditionModifierOne()
	{
		nSortID				= 0;
		nCategory			= 0;
		nSpecialDungeonRate	= 0;
		nWargodRate			= 0;
		nGreatSuccessRate	= 0;
		nFixRule			= 0;
		nDropRate			= 0;
		// The array starts as null rather than empty, so calling CreateSendData before any read
		// sends a null bonus_instructions.
		aBonusInstructions	= null;
	}
	
	public int nSortID;
	public int nCategory;
	
	public int nSpecialDungeonRate;
	public int nWargodRate;
	public int nGreatSuccessRate;
	
	public int nFixRule;
	public int nDropRate;
	
	public int[] aBonusInstructions;
	
	/// <summary>
	/// Being const, the value 100 is compiled into each piece of code that references it.
	/// </summary>
	public const int BASE_DIVISOR = 100;
	
	protected override SavedBaseData RWInside(DataRW data , object param)
	{
		nSortID				= data.RW_MSU(nSortID);
		nCategory			= data.RW_MSU(nCategory);
		nSpecialDungeonRate	= data.RW_MSU(nSpecialDungeonRate);
		nWargodRate			= data.RW_MSU(nWargodRate);
		nGreatSuccessRate	= data.RW_MSU(nGreatSuccessRate);
		nFixRule			= data.RW_MSU(nFixRule);
		nDropRate			= data.RW_MSU(nDropRate);
		// The array is read or written last, through RWArray_MS2 instead of RW_MSU; reordering
		// these calls would change which stored value each field takes.
		aBonusInstructions	= data.RWArray_MS2(aBonusInstructions);
		
		return this;
	}
	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		NetworkData data    = _data as NetworkData;
		
		nSortID				= data.sort_id;
		nCategory			= data.category;
		nSpecialDungeonRate	= data.special_dungeon_rate;
		nWargodRate			= data.wargod_rate;
		nGreatSuccessRate	= data.great_success_rate;
		nFixRule			= data.fix_rule;
		nDropRate			= data.drop_rate;
		// Only the array reference is assigned, so this object and the NetworkData share one
		// array, and a change made through either one shows in both; CreateSendData shares it the
		// same way.
		aBonusInstructions	= data.bonus_instructions;
		
		return this;
	}
	public override SavedBaseData.NetworkData_Base CreateSendData()
	{
		NetworkData data                 	= new NetworkData();
		
		data.sort_id            			= nSortID;
		data.category              			= nCategory;
		data.special_dungeon_rate				= nSpecialDungeonRate;
		data.wargod_rate         				= nWargodRate;
		data.great_success_rate         		= nGreatSuccessRate;
		data.fix_rule							= nFixRule;
		data.drop_rate							= nDropRate;
		data.bonus_instructions				= aBonusInstructions;
		
		return data;
	}
	
	#region NetworkData
	
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public int   		sort_id;
		public int   		category;
		public int   		special_dungeon_rate;
		public int   		wargod_rate;
		public int   		great_success_rate;
		public int   		fix_rule;
		public int   		drop_rate;
		public int[]  		bonus_instructions;
	}
	
	#endregion
}
