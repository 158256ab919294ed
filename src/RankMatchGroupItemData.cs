/*
 * List row for the rank-match group view. The first constructor wraps a ranking entry with its
 * session result. The data-less constructor marks the row as a divider that carries only a result
 * type.
 */
using UnityEngine;

public class RankMatchGroupItemData : RankingListData {

	public bool isDivisor;
	public RankMatchOpponentData.eSessionResult resultType;
	
	public RankMatchGroupItemData(RankingDataOne _data, RankMatchOpponentData.eSessionResult __resultType)
		: base(_data,5000,false,true)
	{
		isDivisor = false;
		resultType = __resultType;
	}
	
	public RankMatchGroupItemData(RankMatchOpponentData.eSessionResult __resultType)
		: base(null,5000,false,true)
	{
		isDivisor = true;
		resultType = __resultType;
	}
}
