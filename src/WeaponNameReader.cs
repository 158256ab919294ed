/*
 * Supplies weapon name images by ID, padding the ID to four digits, so ID 7 maps to
 * weaponname/ui_battle_weapon_name_0007. The texture width is reported as 512 and the pivot is
 * centered.
 */
using UnityEngine;

/// <summary>
/// 武器エフェクト名文字読み込み
/// </summary>
public class WeaponNameReader : PackImageReader
{
    public WeaponNameReader() : base()
    {
        this.assetBandleType = AssetBandleType.Single;
    }

    public static WeaponNameReader Instance { get; private set; }

    protected override void OnAwake()
    {
        base.OnAwake();
        // Instance points to whichever reader ran OnAwake last.
        Instance = this;
    }

    // 0001からの連番
    protected override string GetResourceName(int nID)
    {
        return string.Format("weaponname/ui_battle_weapon_name_{0:D4}", nID);
    }

    protected override int GetOriginalTextureWX(Texture2D tex, int nID)
    {
        return 512;
    }

    protected override Vector2 GetPivot(int nID)
    {
        return new Vector2(0.5f, 0.5f);
    }
}
