/// <summary>
/// Promotion record holding a name, a description, the promoted player IDs and a rate. It also has
/// three material slots, each pairing a player ID with an experience value. The slots are reached
/// by a 1-based index, and lookups by player ID scan slots 1 to MATERIAL_MAX.
/// </summary>
public class ConstPlayerPromote : ConstBaseData
{
	public static int MATERIAL_MAX = 3;
	public ConstPlayerPromote()
	{
		name = string.Empty;
		promotePlayerID = 0;
		promoteBigPlayerID = 0;
		explain = string.Empty;
		materialPlayerID1 = 0;
		materialPlayerID2 = 0;
		materialPlayerID3 = 0;
		materialExp1 = 0;
		materialExp2 = 0;
		materialExp3 = 0;
		promoteBigRate = 0;
	}
	
	public string name{get;set;}
	public int promotePlayerID{get;set;}
	public int promoteBigPlayerID{get;set;}
	public string explain{get;set;}
	
	public int materialPlayerID1{get;set;}
	public int materialExp1{get;set;}
	public int materialPlayerID2{get;set;}
	public int materialExp2{get;set;}
	public int materialPlayerID3{get;set;}
	public int materialExp3{get;set;}
	public int promoteBigRate{get;set;}

	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		name = data.RW(name);
		promotePlayerID = data.RW_MSU(promotePlayerID);
		promoteBigPlayerID = data.RW_MSU(promoteBigPlayerID);
		explain = data.RW(explain);
		materialPlayerID1 = data.RW_MSU(materialPlayerID1);
		materialExp1 = data.RW_MSU(materialExp1);
		materialPlayerID2 = data.RW_MSU(materialPlayerID2);
		materialExp2 = data.RW_MSU(materialExp2);
		materialPlayerID3 = data.RW_MSU(materialPlayerID3);
		materialExp3 = data.RW_MSU(materialExp3);
		promoteBigRate = data.RW_MSU(promoteBigRate);
		
		return true;
	}
	
	/// <summary>
	/// Indexes are 1-based; 0, or anything above 3, returns 0.
	/// </summary>
	public int GetMaterialPlayerID(int index)
	{
		switch(index){
		case 1:
			return materialPlayerID1;
		case 2:
			return materialPlayerID2;
		case 3:
			return materialPlayerID3;
		}
		return 0;
	}

	/// <summary>
	/// Passing 0 returns true whenever any slot holds 0.
	/// </summary>
	public bool IsExistsMaterialPlayerID(int player_id)
	{
		for(int i = 1;i <= ConstPlayerPromote.MATERIAL_MAX;i++){
			if(player_id == GetMaterialPlayerID(i)){
				return true;
			}
		}
		return false;
	}
	
	public int GetMaterialPlayerExp(int index)
	{
		switch(index){
		case 1:
			return materialExp1;
		case 2:
			return materialExp2;
		case 3:
			return materialExp3;
		}
		return 0;
	}
	
	/// <summary>
	/// Returns the experience of the first slot whose player ID matches, or 0 when none does; e.g.
	/// a match in slot 2 returns materialExp2.
	/// </summary>
	public int GetMaterialPlayerExp_FromPlayerID(int player_id)
	{
		for(int i = 1;i <= ConstPlayerPromote.MATERIAL_MAX;i++){
			if(player_id != GetMaterialPlayerID(i)){
				continue;
			}
			return GetMaterialPlayerExp(i);
		}
		return 0;
	}

}
