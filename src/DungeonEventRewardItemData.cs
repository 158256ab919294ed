/// <summary>
/// Holds one reward entry's counts; the constructor clamps nCurNum to nDstNum, so a current count
/// of 7 against 5 stores 5.
/// </summary>
public class DungeonEventRewardItemData
{
	public int ID;
	public int nCurNum;
	public int nDstNum;
	public RewardOneShotType nType;
	public int nIndex;

	public DungeonEventRewardItemData(int id, int curNum, int dstNum, RewardOneShotType type, int index)
	{
		ID		= id;
		nCurNum	= curNum;
		nDstNum	= dstNum;
		nType	= type;
		nIndex	= index;

		if (nCurNum > nDstNum) { nCurNum = nDstNum; }
	}
}
