
/// <summary>
/// Request for the broken battle continue protocol: whether to continue or stop, and the id of the
/// stopped battle.
/// </summary>
public class NetworkSendData_BreakedBattleContinue : NetworkSendData
{
    public bool		ck;		// 継続Or中止
    public uint     bi;     // 中止戦闘のID

	public NetworkSendData_BreakedBattleContinue( bool isCheck , uint battle_id ) : base( )
	{
        ck = isCheck;
        bi = battle_id;
	}
    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_BREAKED_BATTLE_CONTINUE;
    }
}
