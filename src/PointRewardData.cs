/*
 * Describes one point-reward threshold for a ranking, filled only from the server. The item type,
 * item ID and count go into fields inherited from RankingRewardData_Base.
 */
using UnityEngine;

public class PointRewardData : RankingRewardData_Base
{
	public enum E_REWARD_KIND
	{
		NONE = 0,
		PERSONAL = 1,
		GROUP = 2,
	}

	public int nID;								// 報酬ID
	public E_REWARD_KIND nRewardKind;			// 報酬種別
	public int nNeedPoint;						// 必要ポイント
	public int nBetweenPoint;					// 必要ポイント間
	public int nEndPoint;						// 最終必要ポイント
	public int nSortID;							// ソートID
	public int nRankingID;						// グループランキングID

	protected override SavedBaseData RWInside(DataRW data,  System.Object param)
	{
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData data = _data as NetworkData;
		nID = data.ID;
		// Enum.ToObject accepts any int, so an unknown reward kind becomes an unnamed
		// E_REWARD_KIND value instead of failing.
		nRewardKind = (E_REWARD_KIND)System.Enum.ToObject( typeof(E_REWARD_KIND), data.RewardKind);
		nNeedPoint = data.NeedPoint;
		nBetweenPoint = data.BetweenPoint;
		nEndPoint = data.EndPoint;
		nTypeID = data.TypeID;
		nItemID = data.ItemID;
		nNum = data.Num;
		// The server does not send a sort ID, so it is reset to 0 on every receive.
		nSortID = 0;
		nRankingID = data.RankingID;

		return this;
	}

	public new class NetworkData : NetworkData_Base
	{
		public int ID;
		public int RewardKind;
		public int NeedPoint;
		public int BetweenPoint;
		public int EndPoint;
		public int TypeID;
		public int ItemID;
		public int Num;
		public int RankingID;
	}
}
