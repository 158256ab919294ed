/*
 * Lets any KTUIWindowBase create a fade overlay by passing its game object and a Z offset, default
 * -0.001, to KTUIRoot.CreateFade.
 */
using UnityEngine;

public static class KTUIWindowBaseExtension
{
    /// <summary>
    /// フェード作成
    /// </summary>
    public static KTUIFade CreateFade(this KTUIWindowBase parent, float fZOffset = -0.001f)
    {
        return KTUIRoot.CreateFade(parent.gameObject, fZOffset);
    }
}
