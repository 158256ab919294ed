
/// <summary>
/// Request for the battle continue protocol, carrying the id of the battle to continue.
/// </summary>
public class NetworkSendData_BattleContinue : NetworkSendData
{
    public uint	bc;		// 継続する戦闘ＩＤ

	public NetworkSendData_BattleContinue( uint continue_id ) : base( )
	{
		bc = continue_id;		// 継続する戦闘ＩＤ
	}

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_BATTLE_CONTINUE;
    }
}
