/*
 * Icon component that gets its sprite from ItemIconReader, using resourceID (also exposed as
 * iconID) and the isLarge flag to pick the size variant.
 */
using UnityEngine;

public class ItemIcon : ResourceIcon
{
    public bool isLarge;

    public int iconID
    {
        get { return resourceID; }
        set { resourceID = value; }
    }

    protected override SpriteImageReader GetReader()
    {
        return ItemIconReader.Instance;
    }

    protected override Sprite GetData()
    {
        return ItemIconReader.Instance.Get(this.resourceID, isLarge).resource;
    }

    /// <summary>
    /// Fixed icon IDs for special resources, meant to be assigned to iconID.
    /// </summary>
    public const int CREDIT_ICON = 91;
    public const int STONE_ICON = 92;
    public const int EMPLOY_TICKET_ICON = 93;
    public const int FP_ICON = 96;
    public const int SCROLL_ICON = 95;
    public const int PRESENTBOX_ICON = 99;
    public const int PLAYER_EXPAND_ICON = 100;
    public const int ITEM_EXPAND_ICON = 101;
    public const int PREMIUM_SERVICE_ICON = 102;
    public const int COST_EXPAND_ICON = 126;
    public const int SPONSOR_EXPAND_ICON = 180;
    public const int COOP_POINT_ICON = 224;
    public const int FORCE_POINT_ICON = 312;
    public const int VIDEO_ADS_ICON = 378;
}
