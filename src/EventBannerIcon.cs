/*
 * Icon that loads its sprite from BannerImageReader by resourceID, passing isLarge to pick which
 * image variant is returned.
 */
using UnityEngine;

public class EventBannerIcon : ResourceIcon
{
	protected override SpriteImageReader GetReader()
	{
		return BannerImageReader.Instance;
	}

    public bool isLarge = false;	//イベント画像の設定タイプ

    protected override Sprite GetData()
	{
        return BannerImageReader.Instance.Get(resourceID, isLarge).resource;
    }
}
