/*
 * Feeds either subject list from GameWorkData.excursionSubjectData. isClearList selects received
 * subjects; otherwise the list takes subjects not yet received.
 */
using UnityEngine;

// 探索お題一覧 - 挑戦中/受取済課題リスト
public class ExcursionSubjectSelect : SelectDlgBase<ExcursionSubjectSelectItem,ExcursionSubjectData>
{
	// 受取済リスト化
	public bool isClearList=false;

	protected override int GetItemNum()
	{
		if( null==GameWorkData.Instance|| null==GameWorkData.Instance.excursionSubjectData )
		{
			return 0;
		}

		return GameWorkData.Instance.excursionSubjectData.Length;
	}

	protected override ExcursionSubjectData GetItemData( int nID )
	{
		ExcursionSubjectData data=GameWorkData.Instance.excursionSubjectData[nID];
		// Each non-null subject passes exactly one of the two filters. For example, a subject with
		// isGetReward true is returned in the received list and is null in the other list.
		if(data!=null)
		{
			if(isClearList)
			{
				if( data.isGetReward )
				{
					return data;
				}
			}
			else
			{
				if(!data.isGetReward)
				{
					return data;
				}
			}
		}

		return null;
	}
}
