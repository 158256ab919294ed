/// <summary>
///	コラボミッション課題ペアのデータ
/// </summary>
public class CollaboMissionSubjectPairDataOne : SavedBaseData
{
	//======================================================================
	//======================================================================
	// 変数
	public int nID;													// コラボミッション課題ペアID
	public string szName;											// ペア名称
	public int nSortID;												// ソート順
	public string szTriggerID;										// トリガーID
	public string szExplanation;									// 説明文
	/// <summary>
	/// Reward type, ID and count are only stored here; nothing in this class checks them.
	/// </summary>
	public int nRewardType;											// 報酬種別
	public int nRewardID;											// 報酬固有ID
	public int nRewardNum;											// 報酬数

	//======================================================================
	//======================================================================
	// 関数
	// コンストラクタ
	public CollaboMissionSubjectPairDataOne()
	{
		// A fresh entry has nID 0, which isValid treats as empty, so a slot stays invalid until
		// RecieveData supplies a nonzero ID.
		nID = 0;
		szName = string.Empty;
		nSortID = 0;
		szTriggerID = string.Empty;
		szExplanation = string.Empty;
		nRewardType = 0;
		nRewardID = 0;
		nRewardNum = 0;
	}

	public override bool isValid()
	{
		return this != null && nID != 0;
	}
	
	public override SavedBaseData RecieveData( SavedBaseData.NetworkData_Base _data )
	{
		// The argument must be this class's NetworkData; another type makes the cast null and the
		// next line throw. Every field is overwritten, strings included, so a null Name or
		// TriggerID from the server replaces the empty default.
		NetworkData data = (_data as NetworkData);

		this.nID				= data.ID;
		this.szName				= data.Name;
		this.nSortID			= data.SortID;
		this.szTriggerID		= data.TriggerID;
		this.szExplanation		= data.Explanation;
		this.nRewardType		= data.RewardType;
		this.nRewardID			= data.RewardID;
		this.nRewardNum			= data.RewardNum;

		return this;
	}

	public new class	NetworkData	: SavedBaseData.NetworkData_Base
	{
		public	int			ID;
		public	string		Name;
		public	int			SortID;
		public	string		TriggerID;
		public	string		Explanation;
		public	int			RewardType;
		public	int			RewardID;
		public	int			RewardNum;
	}
}
