/*
 * Supplies general face images in three sizes and encodes the size in the ID: small IDs as they
 * are, large IDs plus 1000000, battle-sized IDs plus 2000000. GetResourceName and GetSpriteRect
 * decode the same ranges to pick the file prefix and crop rectangle. CreatePackedTexture supplies
 * a 512 by 512 texture.
 */
using UnityEngine;

public class FaceReader : PackImageReader
{
    public FaceReader()
    {
        assetBandleType = AssetBandleType.Single;
    }

    const int nOffsetLargeImage = 1000000;
    const int nOffsetWarGodBattleImage = 2000000;

    public static FaceReader Instance { get; private set; }

    protected override void OnAwake()
    {
        base.OnAwake();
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

    public ResourceReadAsync GetWarGod(int nID)
    {
        return Get(nID + nOffsetWarGodBattleImage);
    }

    protected override string GetResourceName(int nID)
    {
        // The larger offset has to be tested first, since battle-sized IDs also exceed the large
        // offset. Example: 2000012 gives face/stl_general_b_0012, and 1000012 gives
        // face/stl_general_m_0012.
        if (nID >= nOffsetWarGodBattleImage)
        {
            nID -= nOffsetWarGodBattleImage;
            return "face/stl_general_b_" + nID.ToString().PadLeft(4, '0');
        }
        else if (nID >= nOffsetLargeImage)
        {
            nID -= nOffsetLargeImage;
            return "face/stl_general_m_" + nID.ToString().PadLeft(4, '0');
        }
        return "face/stl_general_s_" + nID.ToString().PadLeft(4, '0');
    }

    protected override Rect GetSpriteRect(Texture2D tex, int nID)
    {
        if (nID >= nOffsetWarGodBattleImage)
        {
            return new Rect(0f, 0f, 512f, 1024f);
        }
        else if (nID >= nOffsetLargeImage)
        {
            return new Rect(8f, 8f, 240f, 240f);
        }
        return new Rect(0f, 0f, 204f, 140f);
    }

    protected override Vector2 GetPivot(int nID)
    {
        return new Vector2(0.5f, 0.5f);
    }

    protected override Texture2D CreatePackedTexture()
    {
        return new Texture2D(512, 512);
    }
}
