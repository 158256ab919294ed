/*
 * Drives a vertical scroll bar made of a base track and a draggable knob, mapping a scroll
 * position in the range 0 to total minus page onto the knob's local y and back. Start attaches
 * knob and base handler components that report back by name to OnDragging and OnScrollPage, and
 * those methods update pos. Update then calls UpdateBar every frame to size and place the knob
 * from page, total and pos, or to hide both parts when the page covers the total. A static
 * registry, shared by all instances, links scroll bar objects to the objects they scroll.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("KTUI/KTUIScrollBar")]
public class KTUIScrollBar : MonoBehaviour
{
    public GameObject objBar;
    public GameObject objBase;
    public KTUIDrawWindow scriptBar;
    public KTUIDrawWindow scriptBase;
    
    public float width
    {
        get
        {
            return scriptBase.size.x;
        }
    }
    public float length
    {
        get
        {
            return scriptBase.size.y;
        }
        set
        {
            // The length is floored at the base's sizeLT.y plus sizeRB.y, scaled by 0.01, so the
            // track never gets shorter than that. UpdateBar then re-sizes and re-places the knob
            // for the new length.
            float l = value;
            if (l < (scriptBase.sizeLT.y + scriptBase.sizeRB.y) * 0.01f)
            {
                l = (scriptBase.sizeLT.y + scriptBase.sizeRB.y) * 0.01f;
            }
            scriptBase.size.y = l;

            UpdateBar();
        }
    }

    /// <summary>
    /// Setting alpha applies it to both the knob and the base and keeps their colours. Reading
    /// returns only the knob's alpha.
    /// </summary>
    public float alpha
    {
        get
        {
            return scriptBar.color.a;
        }
        set
        {
            scriptBar.color = new Color(scriptBar.color.r, scriptBar.color.g, scriptBar.color.b, value);
            scriptBase.color = new Color(scriptBase.color.r, scriptBase.color.g, scriptBase.color.b, value);
        }
    }

    /// <summary>
    /// page is the visible amount and total is the whole amount, in the same units. pos runs from
    /// 0, with the knob at the top, to total minus page, with the knob at the bottom.
    /// </summary>
    public float page
    {
        get;
        set;
    }
    public float total
    {
        get;
        set;
    }
    /// <summary>
    /// The setter stores the value without clamping. OnScrollPage clamps on its own, and UpdateBar
    /// places the knob from this value each frame.
    /// </summary>
    public float _pos;
    public float pos
    {
        get
        {
            return _pos;
        }
        set
        {
            _pos = value;
        }
    }

    /// <summary>
    /// Maps each registered scroll bar object to the set of objects it scrolls. Entries stay until
    /// UnregisterScrollBar or UnregisterAllScrollBar removes them.
    /// </summary>
    private static Dictionary<GameObject, HashSet<GameObject>> registeredScrollBars = new Dictionary<GameObject, HashSet<GameObject>>();

    public static void RegisterScrollBar(GameObject objScrollBar)
    {
        if (objScrollBar != null && registeredScrollBars != null && !registeredScrollBars.ContainsKey(objScrollBar))
        {
            registeredScrollBars.Add(objScrollBar, new HashSet<GameObject>());
        }
    }
    /// <summary>
    /// Registers the scroll bar first when it is missing. Adding the same item twice leaves one
    /// entry, because the set ignores duplicates.
    /// </summary>
    public static void RegisterScrolledItem(GameObject objScrollBar, GameObject objScrolledItem)
    {
        if (objScrollBar != null && objScrolledItem != null && registeredScrollBars != null)
        {
            if (!registeredScrollBars.ContainsKey(objScrollBar))
            {
                RegisterScrollBar(objScrollBar);
            }
            HashSet<GameObject> scrolledItems = registeredScrollBars[objScrollBar];
            if (scrolledItems != null)
            {
                scrolledItems.Add(objScrolledItem);
            }
        }
    }
    public static void UnregisterScrollBar(GameObject objScrollBar)
    {
        if (objScrollBar != null && registeredScrollBars != null)
        {
            registeredScrollBars.Remove(objScrollBar);
        }
    }
    public static void UnregisterAllScrollBar()
    {
        registeredScrollBars.Clear();
    }
    /// <summary>
    /// True only when the bar is registered and the item is in its set. A null argument gives
    /// false.
    /// </summary>
    public static bool IsScrollBarConnectedTo(GameObject objScrollBar, GameObject objScrolledItem)
    {
        if (objScrollBar != null && objScrolledItem != null && registeredScrollBars != null)
        {
            if (!registeredScrollBars.ContainsKey(objScrollBar))
            {
                return false;
            }
            HashSet<GameObject> scrolledItems = registeredScrollBars[objScrollBar];
            if (!scrolledItems.Contains(objScrolledItem))
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public bool IsShowingScrollBar()
    {
        return m_isShowingScrollBar;
    }

    /// <summary>
    /// Adds the handler components at runtime and points them at this object, so their drag and
    /// push events come back as OnDragging and OnScrollPage. A missing knob or base window skips
    /// its part.
    /// </summary>
    void Start()
    {
        if (scriptBar != null)
        {
            scriptScrollBarKnob = scriptBar.gameObject.AddComponent<KTUIScrollBarKnob>();
            scriptScrollBarKnob.moveObject = scriptBar.gameObject;
            scriptScrollBarKnob.messageReciever = this.gameObject;
            scriptScrollBarKnob.normalSortingLayerName = string.Empty;
            scriptScrollBarKnob.draggingSortingLayerName = string.Empty;
        }
        if (scriptBase != null)
        {
            scriptScrollBarBase = scriptBase.gameObject.AddComponent<KTUIScrollBarBase>();
            scriptScrollBarBase.messageReciever = this.gameObject;
            scriptScrollBarBase.pushDelayMin = 0.1f;
        }
    }
    /// <summary>
    /// Runs when the knob is dragged and only acts on the knob's own name. The knob's local y is
    /// clamped to the track and turned into a rate from 0 at the bottom to 1 at the top, and that
    /// rate is inverted into pos. Example: base 10, knob 2 and scale 1 give a range of −4..4, so y
    /// 2 gives rate 0.75. With total 100 and page 20, pos becomes 0.25 × 80 = 20.
    /// </summary>
    protected void OnDragging( string name )
    {
        if (name == scriptBar.name)
        {
            if (objectMessageReceiver != null)
            {
                objectMessageReceiver.SendMessage("OnDragging", this.name, SendMessageOptions.DontRequireReceiver);
            }

            // スクロールバー座標取得
            float y = scriptBar.transform.localPosition.y;

            // スクロールバーの座標補正
            float fRate;
            y = ClampLocalPosY(y, out fRate);

            // スクロールバー座標から対応位置を求める
            pos = (1 - fRate) * (total - page);

            // スクロールバーを座標補正した位置に移動させる
            scriptBar.transform.localPosition = new Vector3(scriptBar.transform.localPosition.x, y, scriptBar.transform.localPosition.z);
        }
    }
    /// <summary>
    /// Runs when the track is pushed. A push above the knob scrolls back one step and a push below
    /// scrolls forward, with step = page / total × (total − page); pos is then clamped to 0..total
    /// − page. A push on the knob changes nothing. Example: total 100 and page 20 give step 16, so
    /// pos 70 pushed below becomes 86 and is clamped to 80. The knob moves on the next UpdateBar.
    /// </summary>
    protected void OnScrollPage(string name)
    {
        if (name == scriptBase.name)
        {
            if (objectMessageReceiver != null)
            {
                objectMessageReceiver.SendMessage("OnScrollPage", this.name, SendMessageOptions.DontRequireReceiver);
            }
            Vector3 posGlobal = scriptScrollBarBase.pushPosGlobal;
            // The push point is converted from global pixels to world space so it can be compared
            // with the knob's world position. This local, named pos, shadows the property, which
            // is why the scroll value is read and written as this.pos.
            Vector3 pos = gameObject.GetCamera().GlobalPixel2Pos(posGlobal);
            float fRate = page / total;
            float fRateTotal = fRate * (total - page);
            float scroll = this.pos;
            if (IsPushedAboveKnob(pos))
            {
                scroll -= fRateTotal;
            }
            else if (IsPushedBelowKnob(pos))
            {
                scroll += fRateTotal;
            }

            this.pos = ClampPos(scroll);
        }
    }

    /// <summary>
    /// Compares only y. A point is on the knob when it lies within the knob's world centre ± half
    /// its size times its lossy scale, edges included.
    /// </summary>
    public bool IsOnKnob(Vector3 pos)
    {
        return (!IsPushedAboveKnob(pos) && !IsPushedBelowKnob(pos));
    }
    private bool IsPushedAboveKnob(Vector3 pos)
    {
        if (pos.y > scriptBar.transform.position.y + scriptBar.size.y * scriptBar.transform.lossyScale.y * 0.5f)
        {
            return true;
        }
        return false;
    }
    private bool IsPushedBelowKnob(Vector3 pos)
    {
        if (pos.y < scriptBar.transform.position.y - scriptBar.size.y * scriptBar.transform.lossyScale.y * 0.5f)
        {
            return true;
        }
        return false;
    }


    private KTUIScrollBarKnob scriptScrollBarKnob;
    private GameObject objectMessageReceiver;
    private bool m_isShowingScrollBar;
    public void SetMouseMessageReceiver(GameObject receiver)
    {
        objectMessageReceiver = receiver;
    }
    /// <summary>
    /// Passes wheel events on to the receiver set by SetMouseMessageReceiver. It skips when that
    /// receiver is this object, because sending to itself would call this method again.
    /// </summary>
    public void OnMouseWheel(MouseManager_EventParamDirect p)
    {
        if (objectMessageReceiver != null)
        {
            if (objectMessageReceiver != this.gameObject)
            {
                objectMessageReceiver.SendMessage("OnMouseWheel", p, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private KTUIScrollBarBase scriptScrollBarBase;

    private float ClampPos(float p)
    {
        float max = total - page;
        float min = 0;

        return Mathf.Clamp(p, min, max);
    }

    /// <summary>
    /// Clamps the knob's local y so the knob stays inside the base, with both measured using their
    /// local scale. fRate returns where y sits, from 0 at the bottom to 1 at the top. When the knob
    /// fills the base the range is empty, and fRate is 0 rather than dividing by zero.
    /// </summary>
    private float ClampLocalPosY(float y, out float fRate)
    {
        float maxLocalPosY = scriptBase.size.y * 0.5f * scriptBase.transform.localScale.y;
        maxLocalPosY = maxLocalPosY - scriptBar.size.y * 0.5f * scriptBar.transform.localScale.y;
        float minLocalPosY = -maxLocalPosY;
        
        y = Mathf.Clamp(y, minLocalPosY, maxLocalPosY);
        if (Mathf.Abs(minLocalPosY - maxLocalPosY) > 0.0001f)
        {
            fRate = (y - minLocalPosY) / (maxLocalPosY - minLocalPosY);
        }
        else
        {
            fRate = 0;
        }
        return y;
    }
    /// <summary>
    /// Converts a scroll value into a knob local y without moving anything. The knob length is
    /// page/total of length, with the same minimum as UpdateBar. The offset from the top is
    /// barpos/total of length, held so the knob's end stays within length, then flipped so offset 0
    /// maps to the top. Example: length 10, total 100, page 20, barpos 40 and base and knob sizes
    /// 10 and 2 give offset 4 and y = −4 + 5 − 1 = 0. Returns 0 when total or length is 0.
    /// </summary>
    public float ScriptBarPosToLocalPosY(float barpos)
    {
        float y = 0;
        if (total * length != 0)
        {
            // スクロールバーの長さ
            float fSarlen = page / total * length;
            // スクロールバーの最小長さ
            if (fSarlen < (scriptBar.sizeLT.y + scriptBar.sizeRB.y) * 0.01f)
            {
                fSarlen = (scriptBar.sizeLT.y + scriptBar.sizeRB.y) * 0.01f;
            }

            // スクロールバーの先頭位置
            y = barpos / total * length;
            if (y + fSarlen > length)
            {
                y = length - fSarlen;
            }
            y = -y + scriptBase.size.y * 0.5f - scriptBar.size.y * 0.5f;
        }
        return y;
    }

    /// <summary>
    /// Re-places the knob every frame from pos, so changes made by OnScrollPage or by assigning pos
    /// show on the next frame.
    /// </summary>
    void Update()
    {
        UpdateBar();
    }

    /// <summary>
    /// When page ≥ total everything fits, so both renderers are hidden. Otherwise the knob length
    /// is page/total of length, floored at its own sizeLT.y plus sizeRB.y times 0.01. The knob is
    /// placed with pos 0 at the top of the track and total − page at the bottom. Since page &lt;
    /// total in that branch, the division by total − page never divides by zero.
    /// </summary>
    public void UpdateBar()
    {
        if (page >= total)
        {
            scriptBar.GetComponent<Renderer>().enabled = false;
            scriptBase.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            // スクロールバーの長さ
            float fSarlen = page / total * length;
            // スクロールバーの最小長さ
            if (fSarlen < (scriptBar.sizeLT.y + scriptBar.sizeRB.y) * 0.01f)
            {
                fSarlen = (scriptBar.sizeLT.y + scriptBar.sizeRB.y) * 0.01f;
            }
            scriptBar.size = new Vector2(scriptBar.size.x, fSarlen);

            // スクロールバーの長さの最大値と最小値
            float maxLocalPosY = scriptBase.size.y * 0.5f * scriptBase.transform.localScale.y;
            maxLocalPosY = maxLocalPosY - scriptBar.size.y * 0.5f * scriptBar.transform.localScale.y;
            // Example: base 10 and knob 2 at scale 1 give a range of −4..4. Total 100, page 20 and
            // pos 40 give rate 1 − 40/80 = 0.5, so the knob sits at y 0, while pos 0 puts it at 4.
            float minLocalPosY = -maxLocalPosY;

            // 座標をスクロールバー座標に変換
            float fRate = 1 - pos / (total - page);

            // スクロールバーの座標を求める
            float scrollBarY = minLocalPosY + (maxLocalPosY - minLocalPosY) * fRate;

            // スクロールバーの座標を更新
            scriptBar.transform.localPosition = new Vector3(0, scrollBarY, 0);

            scriptBar.GetComponent<Renderer>().enabled = true;
            scriptBase.GetComponent<Renderer>().enabled = true;
        }
        // The showing flag follows the knob renderer, which both branches above set.
        m_isShowingScrollBar = scriptBar.GetComponent<Renderer>().enabled;
        // Hit areas follow visibility. While shown they match the knob and the base widened by 0.3
        // in x, and while hidden they shrink to zero so the hidden bar takes no clicks.
        if (scriptScrollBarKnob != null)
        {
            MouseCollider mouse = scriptScrollBarKnob.gameObject.GetComponent<MouseCollider>();
            if (mouse != null)
            {
                if (m_isShowingScrollBar)
                {
                    mouse.size = scriptBar.size + new Vector2(0.3f, 0);
                }
                else
                {
                    mouse.size = Vector2.zero;
                }
            }
        }
        if (scriptScrollBarBase != null)
        {
            MouseCollider mouse = scriptScrollBarBase.gameObject.GetComponent<MouseCollider>();
            if (mouse != null)
            {
                if (m_isShowingScrollBar)
                {
                    mouse.size = scriptBase.size + new Vector2(0.3f, 0);
                }
                else
                {
                    mouse.size = Vector2.zero;
                }
            }
        }
    }

}
