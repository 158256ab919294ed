/*
 * Relays Unity's visibility callbacks for this object to objectReciever as
 * OnBecameInvisibleRenderCheckItem and OnBecameVisibleRenderCheckItem messages, and does nothing
 * without a receiver. Unity calls these only for objects with a renderer, and scene view cameras
 * count too.
 */
using UnityEngine;

/// <summary>
/// アイテムが画面の外に出たときを取る
/// </summary>
public class RenderCheck : MonoBehaviour
{
    /// <summary>
    /// 指定したオブジェクトの指定した関数の呼び出し対象
    /// </summary>
    public GameObject objectReciever;

    /// <summary>
    /// アイテムが画面の外に出た時、外に出とる情報を送る
    /// </summary>
    void OnBecameInvisible()
    {
        if( objectReciever != null )
        {
            objectReciever.SendMessage( "OnBecameInvisibleRenderCheckItem", SendMessageOptions.DontRequireReceiver );
        }
    }

    /// <summary>
    /// アイテムが画面の外に出なくなった時、外に出とるをやめた情報を送る
    /// </summary>
    void OnBecameVisible()
    {
        if( objectReciever != null )
        {
            objectReciever.SendMessage( "OnBecameVisibleRenderCheckItem", SendMessageOptions.DontRequireReceiver );
        }
    }
}
