/// <summary>
/// Reward set record that reads and writes only its ID and name. The nested structs each pair a
/// reward ID or drop count with a percentage, and RW here does not serialize them.
/// </summary>
public class ConstRewardData : ConstBaseData
{
	public const int NUM_REWARD = 8;
	public const int WARGOD_REWARD = 4;

	public ConstRewardData()
	{
		name = string.Empty;
	}
	
	public string name{get;set;}
	
	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		name = data.RW(name);
			
		return true;
	}
	
	public struct RewardConsumables
	{
		public int nConsumablesID;
		public int nPercentage;
	}
	
	public struct RewardWeapon
	{
		public int nWeaponID;
		public int nPercentage;
	}
	
	public struct RewardPlayer
	{
		public int nPlayerID;
		public int nPercentage;
	}
	public struct RewardSengokuEquip
	{
		public int nSengokuEquipID;
		public int nPercentage;
	}
	public struct RewardWarGod
	{
		public int nWarGodID;
		public int nPercentage;
	}
	public struct RewardShizuku
	{
		public int nDropNum;
		public int nPercentage;
	}
}
