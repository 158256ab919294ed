/// <summary>
/// Carries four integers for one dungeon and player pair and moves them between two forms: the
/// saved stream through RWInside, and the NetworkData object through RecieveData and
/// CreateSendData, with fields matched one to one.
/// </summary>
public class ExpeditionBonusCharacter : SavedBaseData
{
	public ExpeditionBonusCharacter()
	{
		nDungeonID			= 0;
		nPlayerID			= 0;
		nGreatSuccessBonus	= 0;
		nDiscoveryBonus		= 0;
	}

	public int	nDungeonID;
	public int	nPlayerID;
	public int  nGreatSuccessBonus;
	public int  nDiscoveryBonus;
	
	protected override SavedBaseData RWInside(DataRW data , object param)
	{
		// Each value passes through RW_MSU and is assigned back from its result; reordering these
		// four calls would change which stored value each field takes.
		nDungeonID			= data.RW_MSU(nDungeonID);
		nPlayerID			= data.RW_MSU(nPlayerID);
		nGreatSuccessBonus	= data.RW_MSU(nGreatSuccessBonus);
		nDiscoveryBonus		= data.RW_MSU(nDiscoveryBonus);
		
		return this;
	}
	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		// If _data is not a NetworkData, the as cast yields null and the reads below throw a
		// NullReferenceException.
		NetworkData data    = _data as NetworkData;
		
		nDungeonID			= data.dungeon_id;
		nPlayerID			= data.player_id;
		nGreatSuccessBonus	= data.great_success_bonus;
		nDiscoveryBonus		= data.discovery_bonus;
		
		return this;
	}
	public override SavedBaseData.NetworkData_Base CreateSendData()
	{
		NetworkData data                 	= new NetworkData();
		
		data.dungeon_id						= nDungeonID;
		data.player_id            			= nPlayerID;
		data.great_success_bonus            = nGreatSuccessBonus;
		data.discovery_bonus            	= nDiscoveryBonus;
		
		return data;
	}
	
	#region NetworkData
	
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public int  dungeon_id;
		public int  player_id;
		public int  great_success_bonus;
		public int  discovery_bonus;
	}
	
	#endregion
}
