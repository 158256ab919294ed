
/// <summary>
/// Holds the reply to an assault event request: game data, assault user data and a client value.
/// Both constructors clear them, and the second passes a received base on.
/// </summary>
public class NetworkReceiveData_AssaultEvent : NetworkRecieveData
{
    public GameData.NetworkData		gd;
	public AssaultUserData.NetworkData	    dae;
    public int              client;     // 専用データ

    public NetworkReceiveData_AssaultEvent() : base()
    {
        gd = null;
        dae = null;
        client = 0;  
    }
    public NetworkReceiveData_AssaultEvent( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
        gd = null;
        dae = null;
        client = 0;
    }
}
