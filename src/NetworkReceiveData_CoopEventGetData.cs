/// <summary>
/// Reply to the cooperative event data request, carrying the event's wire data in ced.
/// </summary>
public class NetworkReceiveData_CoopEventGetData : NetworkRecieveData
{
	public	CoopEventData.NetworkData		ced;

	public	NetworkReceiveData_CoopEventGetData()
	{
		this.ced = null;
	}

	public	NetworkReceiveData_CoopEventGetData( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
	}
}
