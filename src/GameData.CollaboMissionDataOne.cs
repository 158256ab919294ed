/// <summary>
/// Describes one collaboration mission as received from the server. It carries an ID and sort
/// order, campaign and partner texts, banner and logo IDs, four NetworkDateTime bounds for the
/// subject and reward periods, and a close-join kind. RecieveData copies each wire field into the
/// matching member, and an entry counts as valid only once it has a nonzero ID.
/// </summary>
public class CollaboMissionDataOne : SavedBaseData
{
	///// 定数 /////
	public static int CLOSE_JOIN_KIND_NULL = -1;		// クローズ参加判定なし
	/// <summary>
	/// nCloseJoin takes one of these kinds. Both -1 and 0 mean no close-join check: -1 is the
	/// constructor default and 0 is the open kind.
	/// </summary>
	public static int CLOSE_JOIN_KIND_CLOSE = 1;		// クローズ参加判定あり
	public static int CLOSE_JOIN_KIND_LIMITED = 2;		// 制限付き説がクローズ参加判定あり
	public static int CLOSE_JOIN_KIND_OPEN = 0;			// クローズ参加判定なし

	//======================================================================
	//======================================================================
	// 変数
	public int nID;													// コラボミッションのID
	public int nSortID;												// ソート順
	public string szCampaignCode;									// キャンペーンコード
	public string szCollaboPartnerName;								// コラボ相手名
	public string szCroProUrl;										// クロスプロモーションURL
	public int nBannerMID;											// バナー用MID
	public int nBannerSID;											// バナー用SID
	public int nSTLMID;												// サブタイトルロゴMID
	public string szExplanation;									// 説明文
	public string szNewsUrl;										// ニュースURL
	public NetworkDateTime dtSubjectStartDate;						// 課題開始日時
	public NetworkDateTime dtSubjectEndDate;						// 課題終了日時
	public NetworkDateTime dtRewardStartDate;						// 報酬受け取り開始日時
	public NetworkDateTime dtRewardEndDate;							// 報酬受け取り終了日時
	public int nCloseJoin;											// クローズ参加判定フラグ

	// コンストラクタ
	public CollaboMissionDataOne()
	{
		nID = 0;
		nSortID = 0;
		szCampaignCode = string.Empty;
		szCollaboPartnerName = string.Empty;
		szCroProUrl = string.Empty;
		nBannerMID = 0;
		nBannerSID = 0;
		nSTLMID = 0;
		szExplanation = string.Empty;
		szNewsUrl = string.Empty;
		// The date objects are created here and later filled in place by RecieveData, so they must
		// exist before any receive.
		dtSubjectStartDate = new NetworkDateTime();
		dtSubjectEndDate = new NetworkDateTime();
		dtRewardStartDate = new NetworkDateTime();
		dtRewardEndDate = new NetworkDateTime();
		nCloseJoin = CLOSE_JOIN_KIND_NULL;		// とりあえずなし
	}

	public override bool isValid()
	{
		return this != null && nID != 0;
	}

	public override SavedBaseData RecieveData( SavedBaseData.NetworkData_Base _data )
	{
		// The argument must be this class's NetworkData. Any other type makes the as-cast yield
		// null, and the first field access then throws. String fields take the server values as
		// they are, so a missing string becomes null rather than empty.
		NetworkData data = (_data as NetworkData);

		this.nID						= data.ID;
		this.nSortID					= data.SortID;
		this.szCampaignCode				= data.CampaignCode;
		this.szCollaboPartnerName		= data.CollaboPartnerName;
		this.szCroProUrl				= data.CroProUrl;
		this.nBannerMID					= data.BannerMID;
		this.nBannerSID					= data.BannerSID;
		this.nSTLMID					= data.STLMID;
		this.szExplanation				= data.Explanation;
		this.szNewsUrl					= data.NewsUrl;
		this.dtSubjectStartDate.RecieveData( data.SubjectStartDate );
		this.dtSubjectEndDate.RecieveData( data.SubjectEndDate );
		this.dtRewardStartDate.RecieveData( data.RewardStartDate );
		this.dtRewardEndDate.RecieveData( data.RewardEndDate );
		this.nCloseJoin					= data.CloseJoin;

		return this;
	}

	public new class	NetworkData	: SavedBaseData.NetworkData_Base
	{
		public	int							ID;
		public	int							SortID;
		public	string						CampaignCode;
		public	string						CollaboPartnerName;
		public	string						CroProUrl;
		public	int							BannerMID;
		public	int							BannerSID;
		public	int							STLMID;
		public	string						Explanation;
		public	string						NewsUrl;
		public	NetworkDateTime.NetworkData	SubjectStartDate;
		public	NetworkDateTime.NetworkData	SubjectEndDate;
		public	NetworkDateTime.NetworkData	RewardStartDate;
		public	NetworkDateTime.NetworkData	RewardEndDate;
		public	int							CloseJoin;
	}
}
