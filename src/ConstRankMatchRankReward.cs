/// <summary>
/// Rank-match rank reward record: rank, reward type, reward ID and count. eRewardType casts the raw
/// type to RewardType; values outside 1 to 3 have no named member.
/// </summary>
public class ConstRankMatchRankReward : ConstBaseData
{
	// 報酬カテゴリタイプ
	public enum RewardType
	{
		LoginBonus			= 1,
		CreditBonus			= 2,
		SponsorSlot			= 3,
	}
	
	public ConstRankMatchRankReward()
	{
	}

	public int nRank{get;set;}
	public int nRewardType{get;set;}

	public int nRewardID{get;set;}
	public int nRewardNum{get;set;}
	
	public ConstRankMatchRankReward.RewardType eRewardType
	{
		get { return (ConstRankMatchRankReward.RewardType)nRewardType; }
	}
	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		nRank		= (int)data.RW_MS((uint)nRank);
		nRewardType	= (int)data.RW_MS((uint)nRewardType);
		nRewardID	= (int)data.RW_MS((uint)nRewardID);
		nRewardNum	= (int)data.RW_MS((uint)nRewardNum);
		return true;
	}
}
