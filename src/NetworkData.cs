/// <summary>
/// Outline search request and reply. The request presets type 1 and id 0 on the base search
/// request, and the reply starts with null game data and a null result array.
/// </summary>
public class NetworkReceiveData_SearchInfo_Outline : NetworkRecieveData
{
	public GameData.NetworkData gd;
	public SearchInfoOutlineData [] result;
	
	public NetworkReceiveData_SearchInfo_Outline() : base()
	{
		gd = null;
		result = null;
	}
	
	public NetworkReceiveData_SearchInfo_Outline(NetworkRecieveData recieveBase) : base(recieveBase)
	{
		gd = null;
		result = null;
	}
}

public class NetworkSendData_SearchInfo_Outline : NetworkSendData_SearchInfo
{
    public NetworkSendData_SearchInfo_Outline()
        : base()
    {
		type = 1;
		id = 0;
	}
}
