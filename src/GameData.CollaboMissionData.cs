/// <summary>
/// Holds the collaboration mission state: up to 16 mission entries, up to 100 subject pairs, one
/// user progress record and a current mission ID. The same four parts move three ways. RWInside
/// saves and loads them in a fixed order, RecieveData overwrites them from a server NetworkData,
/// and CreateSendData packs them back into one. GetData looks up an entry in the mission list by
/// its ID.
/// </summary>
public class CollaboMissionData : SavedBaseData
{
	//======================================================================
	// 定数
	public const int MAX_COLLABO_MISSION = 16;							// 課題一覧の最大数
	public const int MAX_COLLABO_MISSION_SUBJECT_PAIR = 100;			// 課題ペアの最大数

	//======================================================================
	// 変数
	public int collaboMissionID;

	public CollaboMissionData()
	{
		// Both arrays start with every slot null. Entries appear only once RecieveData or RWInside
		// fills them, so readers such as GetData must skip null slots.
		this.collaboMissionList = new CollaboMissionDataOne[MAX_COLLABO_MISSION];
		this.collaboMissionSubjectPair = new CollaboMissionSubjectPairDataOne[MAX_COLLABO_MISSION_SUBJECT_PAIR];
		this.collaboMissionUser = new CollaboMissionUserData();

		this.collaboMissionID = 0;
	}

	///// 開催中のコラボミッションデータの配列 /////
	public CollaboMissionDataOne[] collaboMissionList { get; set; }

	// 指定したidからデータを検索し返す
	public CollaboMissionDataOne GetData( int nID )
	{
		// ID 0 never matches, since a default entry also has nID 0. Otherwise the first non-null
		// slot whose nID equals the argument wins, and no match returns null.
		if ( nID == 0 )
		{
			return null;
		}
		if ( collaboMissionList == null )
		{
			return null;
		}

		for ( int i = 0; i < this.collaboMissionList.Length; ++ i )
		{
			if ( this.collaboMissionList[i] != null &&
				this.collaboMissionList[i].nID == nID )
			{
				return this.collaboMissionList[i];
			}
		}
		return null;
	}
	///////////////////////////
	///// ミッション課題ペアの配列 /////
	public CollaboMissionSubjectPairDataOne[] collaboMissionSubjectPair { get; set; }
	///////////////////////////

	///// コラボミッションのユーザデータ /////
	public CollaboMissionUserData collaboMissionUser { get; set; }
	///////////////////////////
	///////////////////////////

	// 読み書き共通処理
	protected override SavedBaseData RWInside( DataRW data, object param )
	{
		// Reading and writing share this order (list, pairs, user, ID). Changing it makes saved
		// data load into the wrong fields.
		this.collaboMissionList = this.collaboMissionList.RW( data, param, -1, true, true );
		this.collaboMissionSubjectPair = this.collaboMissionSubjectPair.RW( data, param, -1, true, true );
		this.collaboMissionUser = this.collaboMissionUser.RW( data, param ) as CollaboMissionUserData;
		this.collaboMissionID	= (int)data.RW_MS( (uint)this.collaboMissionID );

		return this;
	}

	public override SavedBaseData RecieveData( SavedBaseData.NetworkData_Base _data )
	{
		NetworkData data = (_data as NetworkData);

		if ( data.cml != null )
		{
			collaboMissionList = collaboMissionList.RecieveData<CollaboMissionDataOne, CollaboMissionDataOne.NetworkData>( data.cml );
		}
		if ( data.cmsp != null )
		{
			collaboMissionSubjectPair = collaboMissionSubjectPair.RecieveData<CollaboMissionSubjectPairDataOne, CollaboMissionSubjectPairDataOne.NetworkData>( data.cmsp );
		}
		if ( data.cmu != null )
		{
			collaboMissionUser = collaboMissionUser.RecieveData( data.cmu ) as CollaboMissionUserData;
		}
		// Each part is replaced only when the server sent it. A null array, null user data or an
		// ID of 0 leaves the current value as it is.
		if ( data.cmid != 0 )
		{
			collaboMissionID = data.cmid;
		}
		return this;
	}

	public override SavedBaseData.NetworkData_Base CreateSendData()
	{
		NetworkData pSendData = new NetworkData();

		pSendData.cml = collaboMissionList.CreateSendData<CollaboMissionDataOne, CollaboMissionDataOne.NetworkData>();
		pSendData.cmsp = collaboMissionSubjectPair.CreateSendData<CollaboMissionSubjectPairDataOne, CollaboMissionSubjectPairDataOne.NetworkData>();
		pSendData.cmu = collaboMissionUser.CreateSendData() as CollaboMissionUserData.NetworkData;
		pSendData.cmid = collaboMissionID;

		return pSendData;
	}

	public new class	NetworkData	: SavedBaseData.NetworkData_Base
	{
		public	CollaboMissionDataOne.NetworkData[]				cml;
		public	CollaboMissionSubjectPairDataOne.NetworkData[]	cmsp;
		public	CollaboMissionUserData.NetworkData				cmu;
		public	int													cmid;
	}
}
