
/// <summary>
/// Holds the reply to a broken battle continue request: a success flag, the battle id and user
/// data. Both constructors clear them.
/// </summary>
public class NetworkRecieveData_BreakedBattleContinue : NetworkRecieveData
{
    public bool ok;
    public uint bi;     // 中止戦闘のID
    public AssaultUserData.NetworkData	    ase;   // ユーザー情報

    public NetworkRecieveData_BreakedBattleContinue() : base()
    {
        ok = false;
        bi = 0;
        ase = null;
    }
    public NetworkRecieveData_BreakedBattleContinue( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
        ok = false;
        bi = 0;
        ase = null;
	}
}
