/// <summary>
/// Request and reply for clearing battle result data. Every request field takes null, false or 0
/// when its argument is left out. The reply holds game data and an assault user payload, and both
/// stay null until filled.
/// </summary>
public class NetworkRecieveData_ClearBattleResult : NetworkRecieveData
{
	public GameData.NetworkData gd;
	public AssaultUserData.NetworkData ase;	//Assault Massage

	public NetworkRecieveData_ClearBattleResult() : base()
	{
		gd = null;
		ase = null;
	}

	public NetworkRecieveData_ClearBattleResult(NetworkRecieveData recieveBase) : base(recieveBase)
	{
		gd = null;
		ase = null;
	}
}

public class NetworkSendData_ClearBattleResult : NetworkSendData
{
    public ulong[] auForceEventDead;
    public bool bForceEventSalvage;
    public bool bAssaultRemainUpdate;
    public int nAssaultRemain;
    public int nFormation;

    public NetworkSendData_ClearBattleResult(ulong[] forceEventDead = null, bool forceSalvage = false, bool assaultUpdate = false, int assaultRemain = 0 , int formation = 0)
        : base()
    {
        auForceEventDead = forceEventDead;
        bForceEventSalvage = forceSalvage;
        bAssaultRemainUpdate = assaultUpdate;
        // The remaining count is stored and sent whatever bAssaultRemainUpdate says; the two
        // fields are independent here.
        nAssaultRemain = assaultRemain;
        nFormation = formation;
    }

     public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_CLEAR_BATTLERESULTDATA;
    }
}
