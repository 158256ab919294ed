/*
 * Feeds the campaign selection list from GameWorkData.excursionCampaignData and reports zero items
 * when that data is not loaded.
 */
using UnityEngine;

public class ExcursionCampaignSelect : SelectDlgBase<ExcursionCampaignSelectItem,ExcursionCampaignData>
{
	protected override int GetItemNum()
	{
		if( null==GameWorkData.Instance|| null==GameWorkData.Instance.excursionCampaignData )
		{
			return 0;
		}

		return GameWorkData.Instance.excursionCampaignData.Length;
	}

	protected override ExcursionCampaignData GetItemData( int nID )
	{
		ExcursionCampaignData data=GameWorkData.Instance.excursionCampaignData[nID];
		// Empty slots and the entry whose ID is 1 both come back as null.
		if( data!=null && data.ID!=1 )
		{
			return data;
		}

		return null;
	}
}
