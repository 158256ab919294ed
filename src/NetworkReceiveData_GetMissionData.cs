/// <summary>
/// Response for the get-mission-data protocol, carrying three MissionData.NetworkData payloads, md,
/// wmd and emd, each null until filled.
/// </summary>
public class NetworkReceiveData_GetMissionData : NetworkRecieveData
{
	public NetworkReceiveData_GetMissionData () :
		base ()
	{
		md = null;
		wmd = null;
		emd = null;
	}
	
	public NetworkReceiveData_GetMissionData (NetworkRecieveData recieveBase) :
		base (recieveBase)
	{
		md = null;
		wmd = null;
		emd = null;
	}

	public MissionData.NetworkData md;
	public MissionData.NetworkData wmd;
	public MissionData.NetworkData emd;
}
