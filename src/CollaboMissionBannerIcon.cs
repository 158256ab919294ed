/*
 * Points a ResourceIcon at collaboration-mission images. Each setter puts its kind of image in its
 * own resourceID range. GetData then looks up the final ID in CollaboMissionReader.
 */
using UnityEngine;

public class CollaboMissionBannerIcon : ResourceIcon
{
	public int bannerID{
		get { return resourceID; }
		set { resourceID = value; }
	}

	//-----------------------------
	//		. リーダーの取得
	//-----------------------------
	protected override SpriteImageReader GetReader()
	{
		return CollaboMissionReader.Instance;
	}

	//-----------------------------
	//		 データの取得
	//-----------------------------
	protected override Sprite GetData()
	{
		return CollaboMissionReader.Instance.Get( resourceID ).resource;
	}
		
	//-----------------------------
	//		 バナー大（ID=1スタート）
	//-----------------------------
	public void SetBanner_M(int nBannerID)
	{
		resourceID = nBannerID;
	}

	//-----------------------------
	//		 バナー小（ID=0スタート）
	//-----------------------------
	public void SetBanner_S( int nBannerID )
	{
		// Small banners sit 10000 above the raw ID, so SetBanner_S(3) stores 10003.
		resourceID = nBannerID + 10000;
	}

	//-----------------------------
	//		 STL大（ID=0スタート）
	//-----------------------------
	public void SetSTL_M( int nSTLID )
	{
		// STL images sit 20000 above the raw ID, so SetSTL_M(2) stores 20002.
		resourceID = nSTLID + 20000;
	}
}
