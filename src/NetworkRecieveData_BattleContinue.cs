
/// <summary>
/// Holds the game data returned for a battle continue request. Both constructors start it null, and
/// the second passes a received base on.
/// </summary>
public class NetworkRecieveData_BattleContinue : NetworkRecieveData
{
    public GameData.NetworkData		gd;

    public NetworkRecieveData_BattleContinue() : base()
    {
        gd = null;
    }
    public NetworkRecieveData_BattleContinue( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd = null;
	}
}
