/*
 * Holds a sprite array and a name-to-sprite dictionary behind a static Instance, which returns
 * __instance as stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class PCBrowserHighlightSpriteSet : MonoBehaviour
{
    static PCBrowserHighlightSpriteSet __instance = null;

    Dictionary<string, Sprite> sprite_dict = new Dictionary<string, Sprite>();

    public Sprite[] sprites;

    public static PCBrowserHighlightSpriteSet Instance
    {
        get
        {
            return __instance;
        }
    }

    /// <summary>
    /// Only reads __instance and sprite_dict inside empty ifs; it changes nothing.
    /// </summary>
    void KeepCompilerQuiet()
    {
        if (__instance != null)
        {
        }
        if (sprite_dict != null)
        {
        }
    }
}
