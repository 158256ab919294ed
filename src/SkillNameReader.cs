/*
 * Reads skill name images named by a zero-padded four-digit ID, for example 7 gives
 * skillname/ui_battle_skill_name_0007. The original width is fixed at 512 and the pivot is
 * centered.
 */
using UnityEngine;

public class SkillNameReader : PackImageReader
{
    public SkillNameReader()
    {
        assetBandleType = AssetBandleType.Single;
    }

    public static SkillNameReader Instance { get; private set; }

    protected override void OnAwake()
    {
        base.OnAwake();
        Instance = this;
    }

    protected override string GetResourceName(int nID)
    {
        return string.Format("skillname/ui_battle_skill_name_{0:D4}", nID);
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
