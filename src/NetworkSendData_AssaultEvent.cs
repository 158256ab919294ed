
/// <summary>
/// Request for the assault event protocol, built three ways. One is a start with event, level,
/// difficulty and formation ids, one is a reset request carrying only r, and one is a check request
/// setting g to 1 or 0. Every field a constructor does not take is 0.
/// </summary>
public class NetworkSendData_AssaultEvent : NetworkSendData
{
	public int eid;		// イベントＩＤ
	public int lid;		// レベルＩＤ
	public int did;		// 難易度ＩＤ
	public int fr;		// フォーメーションモード
	public int r;			// データ消去
    public int g;       // データ消去チェック

	public NetworkSendData_AssaultEvent( int eventID, int levelID , int diffID , int formation) : base( )
	{
		eid = eventID;
		lid = levelID;
		did = diffID;
		fr = formation;
		r = 0;
        g = 0;
	}
	public NetworkSendData_AssaultEvent( int reset ) : base( )
	{
		eid = 0;
		lid = 0;
		did = 0;
		fr = 0;
		r = reset;
        g = 0;
	}
    public NetworkSendData_AssaultEvent(bool check) : base()
    {
        eid = 0;
        lid = 0;
        did = 0;
        fr = 0;
        r = 0;
        g = check ? 1 : 0;
    }
    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_ASSAULT_EVENT_USER;
    }

}
