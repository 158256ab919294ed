//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetFriendList.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2014/05/06
//----------------------------------------------------------------------------------

public class NetworkSendData_GetFriendList : NetworkSendData
{
	public int	nDungeon;	// フレンド検索対象のダンジョンID
	public int	nWorld;
	public int	nCategory;
	
	/// <summary>
	/// nCategory is not assigned here, but int fields default to 0, so all three values are sent as
	/// 0.
	/// </summary>
	public NetworkSendData_GetFriendList() : base()
	{
		nDungeon	= 0;
		nWorld		= 0;
		// 送信情報を構築
	}
	
	/// <summary>
	/// Copies the three IDs unchanged, with no range checks.
	/// </summary>
	public NetworkSendData_GetFriendList( int nDungeonID, int nWorldType, int nCategoryType ) : base()
	{
		nDungeon	= nDungeonID;
		nWorld		= nWorldType;
		nCategory	= nCategoryType;
		// 送信情報を構築
	}

	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_FRIEND_LIST;
	}
};

public class NetworkReceiveData_GetFriendList : NetworkRecieveData
{
	public GameData.NetworkData		gd	= null;		// ゲームデータ
	public FriendData.NetworkData[]	fl	= null;		// フレンド検索されたデータ
	public FriendData.NetworkData[]	ol	= null;		// オンラインフレンドデータ
	/// <summary>
	/// Uses the same FriendData.NetworkData type as fl and ol.
	/// </summary>
	public FriendData.NetworkData[]	nl	= null;		// フレンド検索されたＮＰＣデータ
	public EquipItemData.NetworkData[] feq = null;	// フレンドが装備している装備のデータ
	/// <summary>
	/// Each element is an NPCEquipData.NetworkData, which NPCEquipData.RecieveData can copy into an
	/// NPCEquipData object.
	/// </summary>
	public NPCEquipData.NetworkData[] neq = null; 	// NPCの装備データ
	
	/// <summary>
	/// Both constructors reset all six arrays to null after the base constructor runs. Any list the
	/// response leaves out therefore stays null rather than empty.
	/// </summary>
	public NetworkReceiveData_GetFriendList() : base()
	{
		gd	= null;
		fl	= null;
		ol	= null;
		nl	= null;
		feq = null;
		neq = null;
	}
	
	// 受信基底情報からコンストラクト
	public NetworkReceiveData_GetFriendList( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd	= null;
		fl	= null;
		ol	= null;
		nl	= null;
		feq = null;
		neq = null;
	}
};
