/*
 * Drives a custom movement for a spawned effect: at start it takes the status of the effect script
 * and removes itself when the effect data has no custom part. Each update it removes itself once
 * that status reports finished; otherwise it asks the custom data for a time rate and a period
 * and, for the FlyTo and FlyFrom types, moves between posFrom and posTo. UpdateFly sets position
 * and unit scale for each period and stops a particle effect once past landing.
 */
using UnityEngine;

public class EffectAnimation : AnimationBase
{
    public AnimationBase effectScript;  // イフェクトの再生に使われているスクリプト
    /// <summary>
    /// Null when no effectScript was set at start; OnUpdate then skips the finish check.
    /// </summary>
    private AnimationStatus effectStatus;

    public Vector3 posFrom;
    public Vector3 posTo;

    public ConstEffectData      effectData;

    public EffectShuriken effectP
    {
        get { return effectScript as EffectShuriken; }
    }
    public EffectSpriteStudio effectS
    {
        get { return effectScript as EffectSpriteStudio; }
    }
    public ConstEffectCustom customData
    {
        get { return effectData == null ? null : effectData.customEffect; }
    }

    override protected void OnStart()
    {
        base.OnStart();
        if (effectScript != null)
        {
            effectStatus = effectScript.GetStatus();
        }
        // Without custom data there is nothing to animate, so the object removes itself at start.
        if (customData == null)
        {
            DestroyThis(false);
        }
    }

    override protected void OnUpdate()
    {
        base.OnUpdate();

        if (effectStatus != null && effectStatus.isFinish)
        {
            DestroyThis(false);
            return;
        }
        
        int     nPeriod;
        float   fRate; 
        // nPeriod picks the phase in UpdateFly and fRate is the progress within it.
        fRate = customData.GetTimeRate(UpdateBase(), out nPeriod);

        switch (customData.type)
        {
            case ConstEffectCustom.CustomType.FlyTo :
                {
                    UpdateFly(posFrom, posTo, nPeriod, fRate);
                }
                break;
            // Same flight with the ends swapped, from posTo back to posFrom; other custom types
            // leave the transform unchanged.
            case ConstEffectCustom.CustomType.FlyFrom:
                {
                    UpdateFly(posTo, posFrom, nPeriod, fRate);
                }
                break;
        }
    }

    /// <summary>
    /// 飛んでいく用のエフェクト
    /// </summary>
    void UpdateFly(Vector3 from, Vector3 to, int nPeriod, float fRate)
    {
        // Periods: 0 holds at the start, 1 flies, 2 sits at the end, and any other value sits at
        // the end and stops the particle effect.
        switch (nPeriod)
        {
            case 0: // デフォ処理
                {
                    transform.position = from;
                    transform.localScale = Vector3.one;
                }
                break;
            case 1: // 移動中
                {
                    // 補正かかったレート
                    int nMove = customData.nParam[2];
                    // nParam[2] picks the easing: 2 applies a cosine ease before the power curve,
                    // 1 after it, other values none. Example: fRate 0.25 eased gives (1 -
                    // cos(0.25π)) * 0.5 ≈ 0.146.
                    if (nMove == 2)
                    {
                        fRate = (1.0f - Mathf.Cos(fRate * Mathf.PI)) * 0.5f;
                    }

                    // The exponent is 1 + nParam[1]/100, floored at 0.01; nParam[1] = 100 gives
                    // exponent 2, turning 0.5 into 0.25, and -150 would give -0.5 and is raised to
                    // 0.01.
                    fRate = Mathf.Pow(fRate, Mathf.Max(1.0f + (float)customData.nParam[1] * 0.01f, 0.01f));

                    if (nMove == 1)
                    {
                        fRate = (1.0f - Mathf.Cos(fRate * Mathf.PI)) * 0.5f;
                    }
                    
                    Vector3 pos = Vector3.Lerp(from, to, fRate);
                    // Maps progress 0..1 to -1..1, so the arc term 1 - fRate2² is 0 at both ends
                    // and 1 at the midpoint.
                    float   fRate2 = (fRate - 0.5f) * 2.0f;

                    // Lift in world units is nParam[0]/100 times that term; nParam[0] = 200 gives
                    // 2 at the midpoint and 1.5 at fRate 0.25.
                    float   fLand = (float)customData.nParam[0] * 0.01f * (1.0f - fRate2 * fRate2);
                    pos += new Vector3(0.0f, fLand, 0.0f);

                    transform.position = pos;
                    transform.localScale = Vector3.one;
                }
                break;
            case 2: // 着地
                {
                    transform.position = to;
                    transform.localScale = Vector3.one;
                }
                break;
            default:// 消滅
                {
                    transform.position = to;
                    transform.localScale = Vector3.one;
                    // Only a Shuriken-backed effect is stopped here; a SpriteStudio effect gets no
                    // stop call.
                    if (effectP != null)
                    {
                        effectP.Stop();
                    }
                }
                break;
        }
    }
}
