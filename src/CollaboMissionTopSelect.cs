/*
 * Feeds the selection dialog from the shared collaboration mission list, treating a missing list
 * as empty and out-of-range indexes as null.
 */
using UnityEngine;

public class CollaboMissionTopSelect : SelectDlgBase< CollaboMissionTopSelectItem , CollaboMissionDataOne >
{
	protected override int GetItemNum()
	{
		if(	GameWorkData.Instance == null ||
			GameWorkData.Instance.collaboMission == null	||
			GameWorkData.Instance.collaboMission.collaboMissionList == null	)
		{
			return 0;
		}

		return GameWorkData.Instance.collaboMission.collaboMissionList.Length ;
	}

	protected override CollaboMissionDataOne GetItemData( int nID )
	{
		if(	GameWorkData.Instance == null ||
			GameWorkData.Instance.collaboMission == null	||
			GameWorkData.Instance.collaboMission.collaboMissionList == null	)
		{
			return	null;
		}

		if(	0 <= nID && nID < GameWorkData.Instance.collaboMission.collaboMissionList.Length	)
		{
			return	 GameWorkData.Instance.collaboMission.collaboMissionList[nID] ;
		}
		return null ;
	}


	//比較はソートIDで(降順)
	protected override int GetItemSortResult( CollaboMissionDataOne data1, CollaboMissionDataOne data2)
	{	
		// Sorts by nSortID, highest first: with data1 at 5 and data2 at 8 the result is 3, so
		// data2 comes first.
		return data2.nSortID - data1.nSortID;
	}
}
