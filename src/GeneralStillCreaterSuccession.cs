/*
 * Renders one character's info card off-screen and copies it into a readable 640x540 texture.
 * OnAwake creates a dedicated orthographic camera that draws only layerID into a RenderTexture,
 * and it records where the name and attention effect sprites sit relative to their text.
 * UpdateSprite fills the card's name, stats, job icon, up to three passive blocks and the
 * attention note from ConstData player data. It then starts a coroutine that waits for playerFace
 * to finish and for a few frames to pass before ReadPixels copies the image. The flags isCreating,
 * isCreatingInside and isBreakCreate link these steps: GetTexture and SaveTexture give nothing
 * while either creating flag is set, and a new UpdateSprite interrupts a capture still in
 * progress.
 */
using UnityEngine;
using System.Collections;

public class GeneralStillCreaterSuccession : ExMonoBehaviour
{
    /// <summary>
    /// Layer the capture camera renders; only objects on this layer appear in the captured image.
    /// </summary>
    public LayerID layerID = LayerID.User01;
    /// <summary>
    /// Read once in OnAwake as the camera's clear colour, so a later change does not reach the
    /// camera.
    /// </summary>
    public Color colorBack = new Color32(1,108,137, 255);
    public PlayerFace playerFace;
    public GameObject objName;
    public GameObject objNameShadow;
    public GameObject objNameEffectL;
    public GameObject objNameEffectR;
    /// <summary>
    /// Horizontal offsets of the two name-effect sprites from the name's left and right edges,
    /// measured in OnAwake and reused so the effects follow the name's width.
    /// </summary>
    float fNameEffectLX;
    float fNameEffectRX;
    public GameObject objFamily;
    public GameObject objParamLv;
    public GameObject objParamCost;
    public GameObject objParamHP;
    public GameObject objParamAttack;
    public GameObject objParamSpeed;
    public GameObject objParamJob;
    public SpriteRenderer spriteJob;
    public GameObject objParamSkillName;
    public GameObject objParamSkillExplain;
    public GameObject objParentPassive;
    public GameObject objParamPassiveName;
    public GameObject objParamPassiveExplain;
    public GameObject objParentPassive2;
    public GameObject objParamPassive2Name;
    public GameObject objParamPassive2Explain;
    public GameObject objParentPassive3;
    public GameObject objParamPassive3Name;
    public GameObject objParamPassive3Explain;
    public GameObject objAttentionParent;
    public GameObject objAttention;
    public GameObject objAttentionEffect;
    /// <summary>
    /// Attention-effect x with half the last attention line's scaled width removed, so a new line
    /// width can be added back in UpdateSprite.
    /// </summary>
    float fAttentionEffectX;
    RenderTexture renderTexture;
    Texture2D texture;
    [HideInInspector]
    public int id;
    [HideInInspector]
    public int levelOverride;
    [HideInInspector]
    public string attention = string.Empty;
    [HideInInspector]
    public string skillOverride = string.Empty;
    [HideInInspector]
    public string passiveOverride = string.Empty;
    [HideInInspector]
    public int passiveIndex;
    [HideInInspector]
    public string passive2Override = string.Empty;
    [HideInInspector]
    public int passive2Index;
    [HideInInspector]
    public string passive3Override = string.Empty;
    [HideInInspector]
    public int passive3Index;
    /// <summary>
    /// Set at the start of UpdateSprite and cleared only when the most recently started capture
    /// completes; while set, GetTexture returns null.
    /// </summary>
    [HideInInspector]
    public volatile bool isCreating;

    /// <summary>
    /// True while a capture coroutine is running, from before its first wait until it copies pixels
    /// or aborts.
    /// </summary>
    volatile bool isCreatingInside;
    /// <summary>
    /// Request for the running capture to abort; the capture resets it to false, which is what a
    /// waiting UpdateSpriteInside polls for.
    /// </summary>
    volatile bool isBreakCreate;
    /// <summary>
    /// Incremented per started capture so that only the newest one may clear isCreating.
    /// </summary>
    int createSerial;
    protected override void OnAwake()
    {
        base.OnAwake();

        gameObject.SetLayerChildAll(gameObject, 0);

        // Initialize RenderTexture.
        renderTexture = new RenderTexture(640, 540, 32);
        renderTexture.Create();

        // Camera.
        GameObject objCamera = new GameObject("TexCreater");
        objCamera.layer = (int)layerID;
        objCamera.transform.localPosition = Vector3.zero;
        Camera cam = objCamera.AddComponent<Camera>();
        cam.orthographic = true;
        cam.aspect = (float)renderTexture.width / (float)renderTexture.height;
        // orthographicSize is half the view height in world units: 540 * 0.5 * 0.01 = 2.7, so one
        // world unit covers 100 pixels of the texture.
        cam.orthographicSize = renderTexture.height * 0.5f * 0.01f;
        cam.nearClipPlane = 0.3f;
        cam.farClipPlane = 1000.0f;
        cam.clearFlags = CameraClearFlags.SolidColor;
        cam.backgroundColor = colorBack;
        cam.depth = 50.0f;
        // Only the layerID bit is set, e.g. a layer value of 8 gives a mask of 1 << 8 = 256, so
        // nothing on other layers is drawn.
        cam.cullingMask = 1 << (int)layerID;
        cam.targetTexture = renderTexture;

        // Initialize Texture2D.
        texture = new Texture2D(640, 540, TextureFormat.RGB24, false);
        texture.anisoLevel = 9;
        texture.wrapMode = TextureWrapMode.Clamp;
        texture.filterMode = FilterMode.Bilinear;

        KTUIDrawFont obj = objName.GetComponent<KTUIDrawFont>();
        float nameWidth = obj.m_fStringWidth * objName.transform.lossyScale.x;
        // Example with the name at x 0, half width 1.0 and the left effect at -1.5: fNameEffectLX
        // = -1.5 - 0 + 1.0 = -0.5, a gap of 0.5 from the left edge.
        fNameEffectLX = objNameEffectL.transform.position.x - objName.transform.position.x + nameWidth * 0.5f;
        fNameEffectRX = objNameEffectR.transform.position.x - objName.transform.position.x - nameWidth * 0.5f;

        KTUIDrawFont attentionDraw = objAttention.GetComponent<KTUIDrawFont>();
        float[] lineWidthArray = attentionDraw.GetLineWidth();
        if (lineWidthArray != null)
        {
            // Example: effect local x 3.0, last line width 4 and scale 0.5 give 3.0 - 4 * 0.5 *
            // 0.5 = 2.0. Without line widths the baseline is 0.
            fAttentionEffectX = objAttentionEffect.transform.localPosition.x - lineWidthArray[lineWidthArray.Length - 1] * 0.5f * objAttention.transform.lossyScale.x;
        }
        else
        {
            fAttentionEffectX = 0;
        }
    }

    public Texture2D GetTexture()
    {
        // Callers must poll; null is returned until both creating flags are clear.
        return (!isCreating && !isCreatingInside) ? texture : null;
    }


    /// <summary>
    /// Returns true whenever no capture is running, even if EncodeToPNG yields null and nothing is
    /// written; false only means busy. File.Create replaces an existing file.
    /// </summary>
    public bool SaveTexture(string path)
    {
        bool result = false;
        if (!isCreating && !isCreatingInside)
        {
            byte[] bytes = texture.EncodeToPNG();
            if (bytes != null)
            {
                var fs = System.IO.File.Create(path);
                fs.Write(bytes, 0, bytes.Length);
                fs.Close();
            }
            result = true;
        }
        return result;
    }
    public void UpdateSprite()
    {
        // The flag is raised before the id check, so it is set even when no capture is started.
        isCreating = true;

        // Valid ids run from 1 to Length - 1; entry 0 is never used.
        if (0 < this.id && this.id < ConstData.Instance.playerData.Length)
        {
            // Get player data and override-info.
            ConstPlayerData pData = ConstData.Instance.playerData[this.id];
            if (pData != null)
            {
                PlayerData playerData = new PlayerData();
                playerData.playerData = pData;
                // A level override of 0 or below shows the character at nMaxLevel.
                if (levelOverride <= 0)
                {
                    playerData.nLevel = playerData.nMaxLevel;
                }
                else
                {
                    playerData.nLevel = levelOverride;
                }

                // Make object appear.
                playerFace.playerData = playerData;

                // Field.
                objName.ChangeText(playerData.name);
                objNameShadow.ChangeText(playerData.name);

                KTUIDrawFont obj = objName.GetComponent<KTUIDrawFont>();
                obj.UpdateMesh(false, false);
                float nameWidth = obj.m_fStringWidth * objName.transform.lossyScale.x;
                // Continuing the example, a new half width of 2.0 puts the left effect at -0.5 -
                // 2.0 = -2.5, keeping the 0.5 gap from the longer name's left edge.
                objNameEffectL.transform.position = new Vector3(fNameEffectLX - nameWidth * 0.5f, objNameEffectL.transform.position.y, objNameEffectL.transform.position.z);
                objNameEffectR.transform.position = new Vector3(fNameEffectRX + nameWidth * 0.5f, objNameEffectR.transform.position.y, objNameEffectR.transform.position.z);

                objFamily.ChangeText(playerData.szPower);
                objParamLv.ChangeText(playerData.nLevel.ToString());
                objParamCost.ChangeText(playerData.nCostBase.ToString());
                objParamHP.ChangeText(playerData.nMaxHP.ToString());
                objParamAttack.ChangeText(playerData.nAttack.ToString());
                objParamSpeed.ChangeText(playerData.nSpeed.ToString());
                objParamJob.ChangeText(playerData.job.name);
                spriteJob.sprite = SpriteCorrecter.GetJobIcon(playerData.job.nIconID, false);
                // passive-setting.
                int passiveIdx = -1;
                // Passive indices are 1-based: passiveIndex 2 selects passive[1], while 0 or a
                // value past Length leaves passiveIdx at -1 and hides the block.
                if (this.passiveIndex > 0 && this.passiveIndex <= playerData.passive.Length)
                {
                    passiveIdx = this.passiveIndex - 1;
                }
                if (passiveIdx >= 0 && playerData.passive != null && playerData.passive.Length > 1 && playerData.passive[passiveIdx] != null)
                {
                    if (objParentPassive.activeSelf == false)
                    {
                        objParentPassive.SetActive(true);
                    }
                    objParamPassiveName.ChangeText(playerData.passive[passiveIdx].name);

                    string passiveExplain = playerData.passive[passiveIdx].explain;
                    // A non-empty override replaces only the explanation; the passive's own name
                    // is still shown.
                    if (passiveOverride != null && passiveOverride != string.Empty)
                    {
                        passiveExplain = passiveOverride;
                    }
                    objParamPassiveExplain.ChangeText(passiveExplain);
                }
                else
                {
                    // A hidden block also has its texts cleared, so old text does not reappear
                    // when the block is shown again.
                    if (objParentPassive.activeSelf == true)
                    {
                        objParentPassive.SetActive(false);
                    }
                    objParamPassiveName.ChangeText(string.Empty);
                    objParamPassiveExplain.ChangeText(string.Empty);
                }
                // The second and third blocks follow the same rules, each with its own index and
                // override.
                passiveIdx = -1;
                if (this.passive2Index > 0 && this.passive2Index <= playerData.passive.Length)
                {
                    passiveIdx = this.passive2Index - 1;
                }
                if (passiveIdx >= 0 && playerData.passive != null && playerData.passive.Length > 1 && playerData.passive[passiveIdx] != null)
                {
                    if (objParentPassive2.activeSelf == false)
                    {
                        objParentPassive2.SetActive(true);
                    }
                    objParamPassive2Name.ChangeText(playerData.passive[passiveIdx].name);

                    string passiveExplain = playerData.passive[passiveIdx].explain;
                    if (passive2Override != null && passive2Override != string.Empty)
                    {
                        passiveExplain = passive2Override;
                    }
                    objParamPassive2Explain.ChangeText(passiveExplain);
                }
                else
                {
                    if (objParentPassive2.activeSelf == true)
                    {
                        objParentPassive2.SetActive(false);
                    }
                    objParamPassive2Name.ChangeText(string.Empty);
                    objParamPassive2Explain.ChangeText(string.Empty);
                }

                passiveIdx = -1;
                if (this.passive3Index > 0 && this.passive3Index <= playerData.passive.Length)
                {
                    passiveIdx = this.passive3Index - 1;
                }
                if (passiveIdx >= 0 && playerData.passive != null && playerData.passive.Length > 1 && playerData.passive[passiveIdx] != null)
                {
                    if (objParentPassive3.activeSelf == false)
                    {
                        objParentPassive3.SetActive(true);
                    }
                    objParamPassive3Name.ChangeText(playerData.passive[passiveIdx].name);

                    string passiveExplain = playerData.passive[passiveIdx].explain;
                    if (passive3Override != null && passive3Override != string.Empty)
                    {
                        passiveExplain = passive3Override;
                    }
                    objParamPassive3Explain.ChangeText(passiveExplain);
                }
                else
                {
                    if (objParentPassive3.activeSelf == true)
                    {
                        objParentPassive3.SetActive(false);
                    }
                    objParamPassive3Name.ChangeText(string.Empty);
                    objParamPassive3Explain.ChangeText(string.Empty);
                }



                // attention
                if (attention != null && attention != string.Empty)
                {
                    objAttention.ChangeText(attention);
                    KTUIDrawFont attentionDraw = objAttention.GetComponent<KTUIDrawFont>();
                    float[] lineWidthArray = attentionDraw.GetLineWidth();
                    if (lineWidthArray != null)
                    {
                        // Continuing the example, a new last line width of 6 gives 2.0 + 6 * 0.5 *
                        // 0.5 = 3.5, keeping the effect at the same place relative to the line's
                        // end.
                        objAttentionEffect.transform.localPosition = new Vector3(fAttentionEffectX + lineWidthArray[lineWidthArray.Length - 1] * 0.5f * objAttention.transform.lossyScale.x, objAttentionEffect.transform.localPosition.y, objAttentionEffect.transform.localPosition.z);
                    }
                    objAttentionParent.SetActive(true);
                }
                else
                {
                    objAttention.ChangeText(string.Empty);
                    objAttentionParent.SetActive(false);
                }

                // The capture runs after the changes above have had frames to render; UpdateSprite
                // itself returns at once.
                this.StartCoroutine(UpdateSpriteInside());
            }
        }
    }

    private IEnumerator UpdateSpriteInside()
    {
        // Taken before any wait, so a later call always gets a higher serial than this one.
        int serial = ++createSerial;
        // A capture already running is told to abort, and this call waits until that capture has
        // reset isBreakCreate before starting its own.
        if (isCreatingInside == true)
        {
            Debug.Log("Break Create " + id);
            isBreakCreate = true;
            while (isBreakCreate == true)
            {
                yield return null;
            }
        }

        isCreatingInside = true;

        yield return StartCoroutine(RenderTexture2Texture2D());

        // Example: call 1 gets serial 1 and call 2 gets serial 2 and breaks call 1; call 1 then
        // sees 1 != 2 and leaves isCreating set until call 2 finishes.
        if (serial == createSerial)
        {
            isCreating = false;
        }
    }

    IEnumerator RenderTexture2Texture2D()
    {
        // End of frame plus two more frames gives the new text and face time to be drawn before
        // the readiness check.
        yield return new WaitForEndOfFrame();

        yield return null;
        yield return null;

        // Wait until finish to create. Or break to create.
        while (playerFace.isFinish() == false && isBreakCreate == false)
        {
            yield return null;
        }
        if(isBreakCreate == true)
        {
            isBreakCreate = false;
            isCreatingInside = false;
            yield break;
        }

        // A second wait after the face finishes, so the finished face has been rendered into the
        // RenderTexture before it is read.
        yield return new WaitForEndOfFrame();

        yield return null;
        yield return null;

        // A break request that arrives during the second wait also aborts before any pixels are
        // copied.
        if (isBreakCreate == true)
        {
            isBreakCreate = false;
            isCreatingInside = false;
            yield break;
        }

        // ReadPixels reads from RenderTexture.active, so the capture target is activated for the
        // copy and deactivated afterwards.
        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(0, 0, 640, 540), 0, 0);
        // Apply uploads the copied pixels, so later reads and PNG encoding see the new image.
        texture.Apply();
        RenderTexture.active = null;

        // Clearing both flags lets a waiting UpdateSpriteInside proceed and, with isCreating,
        // makes GetTexture return the texture.
        isBreakCreate = false;
        isCreatingInside = false;
    }
}
