/*
 * Shows the small banner for its mission entry through the first child banner icon; a null entry
 * leaves it unchanged.
 */
using UnityEngine;

//コラボミッション選択　アイテム側
public class CollaboMissionTopSelectItem : SelectDlgItemBase<CollaboMissionDataOne>
{

	protected override void	OnChangeItemData()
	{
		if( itemData == null ) return ;

		CollaboMissionBannerIcon	banner = gameObject.GetComponentInChildren<CollaboMissionBannerIcon>();

		banner.SetBanner_S( itemData.nBannerSID ) ;
	}
}
