/*
 * Full-screen overlay that fades a tinted renderer in and out and blocks input while it is up.
 * Each update moves fAlpha toward 1 while isFade is set and toward 0 otherwise. It then switches
 * the collider on when needed and tints the renderer with color, whose alpha is scaled by fAlpha.
 * Callers choose the target with FadeStart, FadeEnd or KeyFade and poll IsEnd for completion.
 * Clicks and the back button both send OnClickFade to messageReciever.
 */
using UnityEngine;
using System.Collections;

public class KTUIFade : ExMonoBehaviour
{
    /// <summary>
    /// 遷移メッセージを受け取るオブジェクト
    /// </summary>
    public GameObject messageReciever;

    /// <summary>
    /// 常時コライダーを有効にする
    /// </summary>
    public bool isAlwaysEnableCollider = false;

    /// <summary>
    /// ポーズの影響を受けないように、タイムではなく絶対時間を使用
    /// </summary>
    public bool isAbsoluteTime = false;

    /// <summary>
    /// 色であります
    /// </summary>
    public Color color = new Color(0.0f, 0.0f, 0.0f, 0.75f);

    /// <summary>
    /// フェードの速度。１ならば１秒で暗転
    /// </summary>
    public float fadeSpeed = 0.3f;

    // コライダー
    private MouseCollider boxCollider;

    // 透明度
    private float fAlpha = 0.0f;

    // フェードをしていれば true
    private bool isFade = false;
    // ボタン押下でフェードしていれば true
    private bool isKeyFade = false;

    /// <summary>
    /// Created on first use and cleared on later frames, then refilled with the current tint.
    /// </summary>
    private MaterialPropertyBlock m_mpb;

    override protected void OnAwake()
    {
        base.OnAwake();
        Hook_BackButton();

        GetComponent<Renderer>().enabled = false;
        // An existing collider is used if one is found; otherwise a full-screen MouseCollider is
        // added.
        boxCollider = gameObject.GetCollider();

        if (boxCollider == null)
        {
            boxCollider = gameObject.AddComponent<MouseCollider>();
            boxCollider.hitPlane = MouseCollider.HitPlane.FullScreen;
        }
    }

    override protected void OnStart()
    {
        base.OnStart();
        GetComponent<Renderer>().enabled = false;
        // The overlay starts hidden, and the collider starts on only when it is meant to stay on.
        boxCollider.enabled = isAlwaysEnableCollider;
        if (isAlwaysEnableCollider)
        {
            MouseManager.Instance.ResetMouseDown();
        }
    }

    override protected void OnUpdate()
    {
        base.OnUpdate();

        float fTime;

        // Absolute mode reads Unity's Time.deltaTime directly; otherwise GameMath.DeltaTime
        // supplies the step.
        if (isAbsoluteTime)
        {
            fTime = Time.deltaTime;
        }
        else
        {
            fTime = GameMath.DeltaTime();
        }

        // フェード中
        if (isFade)
        {
            // フェードアニメ
            if (fadeSpeed > 0.0001f)
            {
                // Alpha changes by 1/fadeSpeed per second, so the default 0.3 reaches full in 0.3
                // s, and a 0.1 s frame adds about 0.33. A speed at or below 0.0001 jumps straight
                // to the end value.
                fAlpha += 1.0f / fadeSpeed * fTime;
                if (fAlpha > 1.0f)
                {
                    fAlpha = 1.0f;
                }
            }
            else
            {
                fAlpha = 1.0f;
            }
        }
        else
        {
            // フェード戻りアニメ
            if (fadeSpeed > 0.0001f)
            {
                fAlpha -= 1.0f / fadeSpeed * fTime;
                if (fAlpha < 0.0f)
                {
                    fAlpha = 0.0f;
                }
            }
            else
            {
                fAlpha = 0.0f;
            }
        }

        // The previous state is kept so that ResetMouseDown runs only on the frame the collider
        // turns on.
        bool b = boxCollider.enabled;

        if (isAlwaysEnableCollider)
        {
            boxCollider.enabled = true;
        }
        else
        {
            // The collider stays on while any tint is visible, and for the whole of a key fade
            // even at zero alpha.
            if (fAlpha > 0.0f || isKeyFade)
            {
                boxCollider.enabled = true;
            }
            else
            {
                boxCollider.enabled = false;
            }
        }
        if (!b && boxCollider.enabled)
        {
            MouseManager.Instance.ResetMouseDown();
        }

        // フェードイン中
        if (fAlpha > 0.0f)
        {
            GetComponent<Renderer>().enabled = true;

            if (m_mpb == null)
            {
                m_mpb = new MaterialPropertyBlock();
            }
            else
            {
                m_mpb.Clear();
            }

            // The drawn alpha is color.a times fAlpha, so the default color tops out at 0.75
            // opacity.
            m_mpb.SetColor("_Color", new Color(color.r, color.g, color.b, color.a * fAlpha));
            GetComponent<Renderer>().SetPropertyBlock(m_mpb);
        }
        else
        {
            GetComponent<Renderer>().enabled = false;
        }
    }

    /// <summary>
    /// フェードの終了処理も完了したなら true
    /// </summary>
    /// <returns></returns>
    public bool IsEnd()
    {
        // A key fade never reports an end. A fade to dark ends at alpha 1, and a fade back ends at
        // alpha 0.
        if (isKeyFade)
        {
            return false;
        }

        if (isFade)
        {
            if (fAlpha >= 1.0f)
            {
                return true;
            }
        }
        else
        {
            if (fAlpha <= 0.0f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 暗転する
    /// </summary>
    public void FadeStart(bool isImmidiate = false)
    {
        isKeyFade = false;
        isFade = true;
        if (isImmidiate)
        {
            fAlpha = 1.0f;
        }
    }

    /// <summary>
    /// 通常状態に戻る
    /// </summary>
    public void FadeEnd(bool isImmidiate = false)
    {
        isKeyFade = false;
        isFade = false;
        if (isImmidiate)
        {
            fAlpha = 0.0f;
        }
    }

    /// <summary>
    /// ボタンを押して開始する
    /// </summary>
    public void KeyFade()
    {
        // The overlay stays invisible, but its collider blocks input until FadeStart or FadeEnd
        // clears the flag.
        isKeyFade = true;
        isFade = false;
        fAlpha = 0.0f;
    }

    public bool isEnable()
    {
        return isKeyFade || isFade;
    }

    /// <summary>
    /// The back button is handled only while a fade or a key fade is active.
    /// </summary>
    override public bool isEnableBackButton()
    {
        return isEnable();
    }
    override public void OnMouseEvent_MouseDown(MouseManager_EventParam p)
    {
        if (messageReciever)
        {
            messageReciever.SendMessage("OnClickFade", SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// A back press is treated the same as a click on the overlay.
    /// </summary>
    override public IEnumerator OnPushBackButton()
    {
        // 推した扱い
        if (messageReciever)
        {
            messageReciever.SendMessage("OnClickFade", SendMessageOptions.DontRequireReceiver);
        }
        yield break;
    }
}
