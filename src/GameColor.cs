/*
 * Holds a fixed palette of UI colors as static read-only properties; each getter builds a new
 * Color value, and every one is fully opaque.
 */
using UnityEngine;

/// <summary>
/// Several entries write channels as n / 255.0f, turning 0-255 values into the 0-1 floats Color
/// expects; others give the 0-1 floats directly.
/// </summary>
public static class GameColor
{
    /// <summary>
    /// Color is a struct built anew on each get, so a caller may change the returned value without
    /// affecting anyone else.
    /// </summary>
    public static Color PlusValue { get { return new Color(0.0f, 1.0f, 1.0f, 1.0f); } }

    public static Color MinusValue { get { return new Color(0.9960784f, 0.3529412f, 0.07450981f, 1.0f); } }

    /// <summary>
    /// ダークカラー
    /// </summary>
    public static Color Dark { get { return new Color(5.0f / 255.0f, 44.0f / 255.0f, 106.0f / 255.0f, 1.0f); } }


    //====================================================================
    // 文字色
    //--------------------------------------------------------------------
    /// <summary>
    /// 固定の文字の色.
    /// ステータス項目とか.
    /// </summary>
    public static Color FixText { get { return new Color(182.0f / 255.0f, 1.0f, 1.0f, 1.0f); } }

    /// <summary>
    /// PC向けの通常文字色.
    /// </summary>
    public static Color NormalText { get { return new Color(230.0f / 255.0f, 230.0f / 255.0f, 230.0f / 255.0f, 1.0f); } }

    /// <summary>
    /// 黄色の数値の色.
    /// </summary>
    public static Color YellowNum { get { return new Color(255.0f / 255.0f, 248.0f / 255.0f, 148.0f / 255.0f, 1.0f); } }

    /// <summary>
    /// 通常の枠の色.
    /// </summary>
    public static Color StoneTextFrame { get { return new Color(0.0f, 0.5333334f, 0.0f, 1.0f); } }

    /// <summary>
    /// 特別な枠の色.
    /// </summary>
    public static Color SpecialTextFrame { get { return new Color(0.3137255f, 0.3137255f, 0.0f, 1.0f); } }
}
