/*
 * Drives an enemy mesh's look through a shared material plus a per-renderer MaterialPropertyBlock.
 * InitMaterial, run from Start and OnValidate, makes sure the renderer has a material and gives it
 * a pair of colour-space matrices. UpdateMaterialProperty, run before each render and on inspector
 * edits, swaps in the chosen mesh and pushes texture, tint, brightness and chroma only when they
 * differ from the cached m_ fields. OverrideColor turns a passive skill's packed integer into
 * those public values, and CreateCopyObject builds a second object with the same settings.
 */
using UnityEngine;

public class EnemySpriteRenderer : MonoBehaviour
{
    public Texture2D enemyTexture = null;
    public Mesh enemyMesh = null;
    public Color color = new Color(1, 1, 1, 1);
    public float briteness = 1.0f;
    public float chroma = 1.0f;

    private Texture2D m_enemyTexture = null;
    private Mesh m_enemyMesh = null;
    private MaterialPropertyBlock mpb;
    private float m_fBriteness = 1.0f;
    private float m_fChroma = 1.0f;
    private Color m_cColor = new Color(1, 1, 1, 1);

    //パッシブによる明度補正
    public float fPassiveBrightness { get; private set; }
    //パッシブによる色相補正
    public float fPassiveChroma { get; private set; }

    /// <summary>
    /// Passive corrections start at 1 and stay there until OverrideColor finds a colour-changing
    /// passive.
    /// </summary>
    public EnemySpriteRenderer()
    {
        fPassiveBrightness = 1f;
        fPassiveChroma = 1f;
    }
    void Start()
    {
        InitMaterial();
    }
    void OnValidate()
    {
        InitMaterial();
        UpdateMaterialProperty();
    }
    /// <summary>
    /// Runs for each camera about to render this object, so edited public values take effect the
    /// next time it is drawn without an explicit call.
    /// </summary>
    void OnWillRenderObject()
    {
        UpdateMaterialProperty();
    }

    private void InitMaterial()
    {
        if (GetComponent<Renderer>() != null)
        {
            // sharedMaterial is the asset used by every renderer that references it, so the
            // matrices set below reach all of them, not only this enemy.
            var mat = GetComponent<Renderer>().sharedMaterial;
            if (mat == null)
            {
                // A renderer without any material gets a new one built on the Sprites/Enemy
                // shader.
                GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Sprites/Enemy"));
                mat = GetComponent<Renderer>().sharedMaterial;
            }
            if (mat != null)
            {
                // RGB to YCbCr conversion and, below, its inverse; the fourth row (0,0,0,1) passes
                // the w component through unchanged when a colour is multiplied as a Vector4.
                Matrix4x4 mtxRGB2YCbCr = new Matrix4x4();
                mtxRGB2YCbCr.SetRow(0, new Vector4(0.299f, 0.587f, 0.114f, 0));
                mtxRGB2YCbCr.SetRow(1, new Vector4(-0.168736f, -0.331264f, 0.5f, 0));
                mtxRGB2YCbCr.SetRow(2, new Vector4(0.5f, -0.418688f, -0.081312f, 0));
                mtxRGB2YCbCr.SetRow(3, new Vector4(0f, 0, 0, 1));

                Matrix4x4 mtxYCbCr2RGB = new Matrix4x4();
                mtxYCbCr2RGB.SetRow(0, new Vector4(1, 0.0f, 1.402f, 0));
                mtxYCbCr2RGB.SetRow(1, new Vector4(1, -0.344136f, -0.714136f, 0));
                mtxYCbCr2RGB.SetRow(2, new Vector4(1, 1.772f, 0.0f, 0));
                mtxYCbCr2RGB.SetRow(3, new Vector4(0f, 0, 0, 1));

                mat.SetMatrix("_mtxRGB2YCbCr", mtxRGB2YCbCr);
                mat.SetMatrix("_mtxYCbCr2RGB", mtxYCbCr2RGB);
            }
        }
    }
    private void UpdateMaterialProperty()
    {
        // The mesh is reassigned only when the chosen one differs from m_enemyMesh, the last one
        // applied; a null enemyMesh leaves the current mesh in place.
        if (enemyMesh != null && enemyMesh != m_enemyMesh)
        {
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                meshFilter.sharedMesh = enemyMesh;
            }
            m_enemyMesh = enemyMesh;
        }
        // Without a texture nothing is pushed, and the renderer keeps whatever property block it
        // already had.
        if (enemyTexture != null)
        {
            // Comparing with the cached values avoids rebuilding the block on every render; a
            // change in any one field rewrites all four properties.
            if (enemyTexture != m_enemyTexture || briteness != m_fBriteness || chroma != m_fChroma || color != m_cColor)
            {
                if (mpb == null)
                {
                    mpb = new MaterialPropertyBlock();
                }
                else
                {
                    // Clearing drops the previous call's properties before the full set is written
                    // again.
                    mpb.Clear();
                }
                mpb.SetTexture("_MainTex", enemyTexture);
                mpb.SetColor("_Color", color);
                // Brightness goes in x and chroma in y of _CShift; w is fixed at 1.
                mpb.SetVector("_CShift", new Vector4(briteness, chroma, 0, 1));
                this.GetComponent<Renderer>().SetPropertyBlock(mpb);
                m_enemyTexture = enemyTexture;
                m_fBriteness = briteness;
                m_fChroma = chroma;
                m_cColor = color.Duplicate();
            }
        }
    }

    //エネミー表示オブジェクトを複写したゲームオブジェクトを生成
    public GameObject CreateCopyObject()
    {
        // The copy gets its own MeshFilter and MeshRenderer but shares this renderer's material.
        // Mesh and texture are applied by the copy's own UpdateMaterialProperty when it renders,
        // because its cached fields start empty; its passive corrections stay at 1.
        GameObject gobj = new GameObject("EnemyMesh(Copy)");
        gobj.AddComponent<MeshFilter>();
        MeshRenderer renederer = gobj.AddComponent<MeshRenderer>();
        renederer.sharedMaterial = this.GetComponent<Renderer>().sharedMaterial;
        EnemySpriteRenderer sprite = gobj.AddComponent<EnemySpriteRenderer>();
        sprite.enemyTexture = enemyTexture;
        sprite.enemyMesh = enemyMesh;
        sprite.color = color;
        sprite.briteness = briteness;
        sprite.chroma = chroma;
        return gobj;
    }

    //バトルエネミーデータより色補正値を反映
    public void OverrideColor(BattleEnemyData enemy)
    {
        // Only the first ChangeSpriteColor effect is used; the loop breaks after it.
        foreach(ConstPassiveSkill.Effect pass in enemy.GetPassiveEffectList(PassiveSkillEffectID.ChangeSpriteColor, enemy, true))
        {
            // nParam is read as decimal digits from the right: one for alpha, two each for blue,
            // green and red, then one for chroma and one for brightness. For 329950009: alpha 9
            // gives 1, blue 00 gives 0, green 50 gives about 0.505, red 99 gives 1, chroma 2,
            // brightness 3.
            int param = pass.nParam;
            int add = param % 10;
            param /= 10;
            int blue = param % 100;
            param /= 100;
            int green = param % 100;
            param /= 100;
            int red = param % 100;
            // Colour parts are divided by 99 and alpha by 9, so the largest digit value maps to 1;
            // Min only caps the top.
            color = new Color(Mathf.Min(red / 99f, 1f), Mathf.Min(green / 99f, 1f),
                Mathf.Min(blue / 99f, 1f), Mathf.Min(add / 9f, 1f));
            param /= 100;
            int cro = param % 10;
            // Chroma and brightness are whole digits 0 to 9, written both to the inspector values
            // and to the read-only passive properties.
            fPassiveChroma = chroma = cro;
            param /= 10;
            int bri = param % 10;
            fPassiveBrightness = briteness = bri;

            // Applies the new values at once instead of waiting for the next render.
            UpdateMaterialProperty();
            // Override指令のため
            AnimationCombine anim = gameObject.GetComponent<AnimationCombine>();
            if (anim)
            {
                anim.Reset(AnimationCombine.ResetFlag.Color);
            }
            break;
        }
    }
}
