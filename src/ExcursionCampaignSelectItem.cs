/*
 * When a campaign row's data changes, points the row's child banner icon at the campaign's medium
 * banner.
 */
using UnityEngine;

public class ExcursionCampaignSelectItem : SelectDlgItemBase<ExcursionCampaignData>
{
	protected override void	OnChangeItemData()
	{
		if( itemData==null )
		{
			return;
		}

		var banner=gameObject.GetComponentInChildren<ExcursionBannerIcon>();

		banner.SetBanner_M((int)itemData.BannerID);
	}
}
