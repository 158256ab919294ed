/// <summary>
/// One enemy-list slot of a dungeon, serialized as five ushorts in declaration order; valid only
/// when listID is nonzero.
/// </summary>
public struct DungeonEnemyListID : ConstStructInterface
{
	public ushort listID;
	public ushort levelAddMin;
	public ushort levelAddMax;
	public ushort eventID;
	public ushort rewardID;
	
	public bool RW( DataRW data )
	{
		listID = data.RW( listID );
		levelAddMin = data.RW( levelAddMin );
		levelAddMax = data.RW( levelAddMax );
		eventID = data.RW( eventID );
		rewardID = data.RW( rewardID );
		
		return true;
	}
	
	public bool isValid( )
	{
		return ( listID == 0 ) ? false : true;
	}
}
