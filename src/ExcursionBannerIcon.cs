/*
 * Banner icon backed by ExcursionReader. Each Set method maps a title or campaign ID into its own
 * resourceID range, so one reader serves four banner kinds.
 */
using UnityEngine;

public class ExcursionBannerIcon:ResourceIcon
{
	protected override SpriteImageReader GetReader()
	{
		return ExcursionReader.Instance;
	}
	protected override Sprite GetData()
	{
		return ExcursionReader.Instance.Get( resourceID ).resource;
	}

    public int bannerID { get { return resourceID; } set { resourceID = value; } }
    // 中ステージバナー => STL_M
	public void SetSTL_M(int nTitleID)
	{
		resourceID=20000+nTitleID;
	}
	// 小ステージバナー => STL_S
	public void SetSTL_S(int nTitleID,int nNo)
	{
		// Title 5 on page 2 gives 30000+50+2=30052. Only the last digit of nNo is used, so page 12
		// gives the same ID as page 2.
		resourceID=30000+nTitleID*10+(nNo%10);
	}

	// 中キャンペーンバナー => Banner_M
	public void SetBanner_M(int nCampaignID)
	{
		resourceID=nCampaignID;
	}

	// 小キャンペーンバナー => Banner_S
	public void SetBanner_S( int nTitleID )
	{
		resourceID=10000+nTitleID;
	}
}
