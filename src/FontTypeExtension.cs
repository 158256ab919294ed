/*
 * Maps a FontType to its font setting and texture names; Normal and Number share one pair, and any
 * other value yields empty strings and false.
 */
using UnityEngine;

public static class FontTypeExtension
{
    public static bool GetInfo(this FontType font, out string settingName, out string textureName)
    {
        switch(font)
        {
            case FontType.Normal:
            case FontType.Number:
                settingName = "201X_normal_font";
                textureName = "201X_normal_font_0";
                return true;
            default:
                settingName = string.Empty;
                textureName = string.Empty;
                return false;
        }
    }
}
