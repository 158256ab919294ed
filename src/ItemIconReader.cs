/*
 * Maps item icon requests to asset names and sprite rectangles, using the ID value to carry the
 * size. A plain ID selects the normal icon, the ID plus 10000 the large one, and the ID plus
 * 100000 the small one. Get and GetSIcon add these offsets before calling the inherited Get.
 * GetResourceName and GetSpriteRect take the offset off again to pick the file and its crop.
 */
using UnityEngine;

/// <summary>
/// アイコン読み込み
/// </summary>
public class ItemIconReader : PackImageReader
{
    private const int nOffsetLargeImage = 10000;    // 装備品の大きいアイコン
    private const int nOffsetSmallImage = 100000;   // 装備品の小さいアイコン

    public ItemIconReader() : base()
    {
        this.assetBandleType = AssetBandleType.Single;
    }

    public static ItemIconReader Instance { get; private set; }

    protected override void OnAwake()
    {
        base.OnAwake();
        // Instance points to whichever reader ran OnAwake last.
        Instance = this;
    }

    public ResourceReadAsync Get(int nID, bool isLarge)
    {
        if (isLarge)
        {
            return Get(nID + nOffsetLargeImage);
        }
        return Get(nID);
    }

    public ResourceReadAsync GetSIcon(int nID)
    {
        return Get(nID + nOffsetSmallImage);
    }

    // 0001からの連番
    protected override string GetResourceName(int nID)
    {
        // The large range is 10000..99999, so a base ID must stay under 90000 for a large request
        // and under 10000 for a normal one, or it is read as another size. The name joins a
        // category prefix, a size tag (m, ss or s) and the kind ID padded to four digits. For
        // example, a large weapon icon of kind 12 becomes itemicon/stl_weapon_m_0012.
        if (nID >= nOffsetLargeImage && nID < nOffsetSmallImage)
        {
            nID -= nOffsetLargeImage;
            var _constItemIcon = ConstData.Instance.itemIconKind[nID];
            var _category = (ConstItemIconKind.eCategory)_constItemIcon.nItemIconCategory;

            switch (_category)
            {
                case ConstItemIconKind.eCategory.eCategory_Consumables:
                    // アイテムアイコン
                    return "itemicon/stl_item_m_" + _constItemIcon.nItemIconKindID.ToString().PadLeft(4, '0');

                case ConstItemIconKind.eCategory.eCategory_Weapon:
                    // 武器アイコン
                    return "itemicon/stl_weapon_m_" + _constItemIcon.nItemIconKindID.ToString().PadLeft(4, '0');

                case ConstItemIconKind.eCategory.eCategory_Sengoku:
                    // 戦国アイコン
                    return "itemicon/stl_equipment_m_" + _constItemIcon.nItemIconKindID.ToString().PadLeft(4, '0');
            }
        }
        else if (nID >= nOffsetSmallImage)
        {
            nID -= nOffsetSmallImage;
            var _constItemIcon = ConstData.Instance.itemIconKind[nID];
            var _category = (ConstItemIconKind.eCategory)_constItemIcon.nItemIconCategory;

            switch (_category)
            {
                case ConstItemIconKind.eCategory.eCategory_Consumables:
                    // アイテムアイコン
                    return "itemicon/stl_item_ss_" + _constItemIcon.nItemIconKindID.ToString().PadLeft(4, '0');

                case ConstItemIconKind.eCategory.eCategory_Weapon:
                    // 武器アイコン
                    return "itemicon/stl_weapon_ss_" + _constItemIcon.nItemIconKindID.ToString().PadLeft(4, '0');

                case ConstItemIconKind.eCategory.eCategory_Sengoku:
                    // 戦国アイコン
                    return "itemicon/stl_equipment_ss_" + _constItemIcon.nItemIconKindID.ToString().PadLeft(4, '0');
            }
        }
        else
        {
            var _constItemIcon = ConstData.Instance.itemIconKind[nID];
            switch ((ConstItemIconKind.eCategory)_constItemIcon.nItemIconCategory)
            {
                case ConstItemIconKind.eCategory.eCategory_Consumables:
                    // アイテムアイコン
                    return "itemicon/stl_item_s_" + _constItemIcon.nItemIconKindID.ToString().PadLeft(4, '0');

                case ConstItemIconKind.eCategory.eCategory_Weapon:
                    // 武器アイコン
                    return "itemicon/stl_weapon_s_" + _constItemIcon.nItemIconKindID.ToString().PadLeft(4, '0');

                case ConstItemIconKind.eCategory.eCategory_Sengoku:
                    // 戦国アイコン
                    return "itemicon/stl_equipment_s_" + _constItemIcon.nItemIconKindID.ToString().PadLeft(4, '0');
            }
        }
        // Categories other than the three handled give an empty name.
        return string.Empty;
    }

    protected override Rect GetSpriteRect(Texture2D tex, int nID)
    {
        // Large icons crop a 240×240 area inset 8 pixels; small icons use 32×32 and normal icons
        // 96×96, both from the texture origin.
        if (nID >= nOffsetLargeImage && nID < nOffsetSmallImage)
        {
            return new Rect(8, 8, 240, 240);
        }
        else if (nID >= nOffsetSmallImage)
        {
            return new Rect(0, 0, 32, 32);
        }
        return new Rect(0, 0, 96, 96);
    }

    protected override Vector2 GetPivot(int nID)
    {
        return new Vector2(0.5f, 0.5f);
    }
}
