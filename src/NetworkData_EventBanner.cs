/// <summary>
/// An empty request for the event banner protocol, and a reply whose eb banner array starts null in
/// both constructors until filled.
/// </summary>
public class NetworkReceiveData_GetEventBanner : NetworkRecieveData
{
    public EventBannerEventData[] eb;

    public NetworkReceiveData_GetEventBanner() : base()
    {
        eb = null;
    }

    public NetworkReceiveData_GetEventBanner(NetworkRecieveData recieveBase) : base(recieveBase)
    {
        eb = null;
    }
}

public class NetworkSendData_GetEventBanner : NetworkSendData
{
     public NetworkSendData_GetEventBanner()
         : base()
    {
    }

    public override E_PROTOCOL GetProtocol()
    {
         return E_PROTOCOL.E_PROTOCOL_GET_EVENT_BANNER;
    }
}
