/*
 * Combines two GeneralStillCreaterSuccession captures of the same character into one sprite whose
 * alpha comes from the second capture, and can produce one PNG per row of a CSV file. Property
 * setters copy each changed value to both creaters and raise isUpdateRequest. OnUpdate starts a
 * pending batch, triggers UpdateSprite on both creaters, and composes once neither GetTexture
 * returns null, which happens only after each creater's latest capture has finished. It then saves
 * the result under a hashed file name when a save is requested. AutoCreate sets the properties per
 * row and waits on isSaveRequest, so rows are processed strictly one after another.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class GeneralStillSettingSuccession : ExMonoBehaviour
{
    /// <summary>
    /// Raised by any setter whose value changed and cleared by OnUpdate after both creaters are
    /// told to render.
    /// </summary>
    volatile bool isUpdateRequest;
    /// <summary>
    /// Save handshake with AutoCreate: set to request a PNG, cleared by OnUpdate after writing or
    /// when the id is rejected.
    /// </summary>
    public volatile bool isSaveRequest;
    public volatile bool isAutoCreate;
    public volatile bool isAutoCreating;
    /// <summary>
    /// Stays true until both creaters have finished capturing and their images are composed.
    /// </summary>
    public volatile bool isNeedUpdateTexture;
    public GeneralStillCreaterSuccession creater;
    public GeneralStillCreaterSuccession createrA;
    public SpriteRenderer spriteDisp;
    Texture2D texture;
    /// <summary>
    /// Each property keeps both creaters in step: reads come from creater, and writes go to both
    /// but flag an update only on a real change.
    /// </summary>
    public int id
    {
        get { return creater.id; }
        set
        {
            if (creater.id != value)
            {
                creater.id = value;
                createrA.id = value;
                isUpdateRequest = true;
            }
        }
    }
    public string attention
    {
        get { return creater.attention; }
        set
        {
            if (creater.attention != value)
            {
                creater.attention = value;
                createrA.attention = value;
                isUpdateRequest = true;
            }
        }
    }
    public int passiveIndex
    {
        get { return creater.passiveIndex; }
        set
        {
            if (creater.passiveIndex != value)
            {
                creater.passiveIndex = value;
                createrA.passiveIndex = value;
                isUpdateRequest = true;
            }
        }
    }
    public string skillOverride
    {
        get { return creater.skillOverride; }
        set
        {
            if (creater.skillOverride != value)
            {
                creater.skillOverride = value;
                createrA.skillOverride = value;
                isUpdateRequest = true;
            }
        }
    }
    public string passiveOverride
    {
        get { return creater.passiveOverride; }
        set
        {
            if (creater.passiveOverride != value)
            {
                creater.passiveOverride = value;
                createrA.passiveOverride = value;
                isUpdateRequest = true;
            }
        }
    }
    public int levelOverride
    {
        get { return creater.levelOverride; }
        set
        {
            if (creater.levelOverride != value)
            {
                creater.levelOverride = value;
                createrA.levelOverride = value;
                isUpdateRequest = true;
            }
        }
    }
    /// <summary>
    /// Second and third passive selections use the creater's 1-based rule, where 0 hides the block.
    /// </summary>
    public int passive2Index
    {
        get { return creater.passive2Index; }
        set
        {
            if (creater.passive2Index != value)
            {
                creater.passive2Index = value;
                createrA.passive2Index = value;
                isUpdateRequest = true;
            }
        }
    }
    public int passive3Index
    {
        get { return creater.passive3Index; }
        set
        {
            if (creater.passive3Index != value)
            {
                creater.passive3Index = value;
                createrA.passive3Index = value;
                isUpdateRequest = true;
            }
        }
    }
    public string passive2Override
    {
        get { return creater.passive2Override; }
        set
        {
            if (creater.passive2Override != value)
            {
                creater.passive2Override = value;
                createrA.passive2Override = value;
                isUpdateRequest = true;
            }
        }
    }
    public string passive3Override
    {
        get { return creater.passive3Override; }
        set
        {
            if (creater.passive3Override != value)
            {
                creater.passive3Override = value;
                createrA.passive3Override = value;
                isUpdateRequest = true;
            }
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        // Both creater objects are activated here so their own OnAwake setup and capture
        // coroutines can run.
        this.creater.gameObject.SetActive(true);
        this.createrA.gameObject.SetActive(true);
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (isAutoCreate == true && isAutoCreating == false)
        {
            StopCoroutine("AutoCreate");
            isAutoCreating = true;
            StartCoroutine(AutoCreate());
            isAutoCreate = false;
        }

        if (isUpdateRequest == true)
        {
            // Each UpdateSprite sets the creater's isCreating, so GetTexture returns null below
            // until that creater's newest capture finishes.
            creater.UpdateSprite();
            createrA.UpdateSprite();
            isNeedUpdateTexture = true;
            isUpdateRequest = false;
        }

        if (isNeedUpdateTexture == true)
        {
            // Composition waits for both captures; if either creater rejects the id, this stays
            // pending.
            if (creater.GetTexture() != null && createrA.GetTexture() != null)
            {
                CreateTexture(creater.GetTexture(), createrA.GetTexture());
                // A new sprite with a centred pivot replaces the displayed one after each
                // composition.
                spriteDisp.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                isNeedUpdateTexture = false;
            }
        }

        if (isSaveRequest == true)
        {
            // An id outside 1 to Length - 1, or an empty entry, cancels the save instead of
            // leaving AutoCreate waiting.
            if (this.id > 0 && this.id < ConstData.Instance.playerData.Length && ConstData.Instance.playerData[this.id] != null)
            {
                // Saving is held back while a render is pending, so the written image matches the
                // current settings.
                if (isNeedUpdateTexture == false)
                {
                    // For nImageID 12, D4 gives "0012"; the key is the 10 characters from index 3
                    // of the hash of "stl0012" keyed with "skey_0012".
                    string imageKey = ("stl" + string.Format("{0:D4}", ConstData.Instance.playerData[this.id].nImageID)).ToHashHMACSHA256(("skey_" + string.Format("{0:D4}", ConstData.Instance.playerData[this.id].nImageID)), false).Substring(3, 10);
                    // The file name joins the padded image id and the key, e.g. stl_poster_0012_
                    // followed by the key and .png.
                    string path = Application.dataPath + "/../../Html/gacha_stl/stl_poster_" + string.Format("{0:D4}", ConstData.Instance.playerData[this.id].nImageID) + "_" + imageKey + ".png";
                    SaveTexture(path);
                    isSaveRequest = false;
                }
            }
            else
            {
                isSaveRequest = false;
            }
        }
    }

    private void CreateTexture(Texture2D tex, Texture2D texA)
    {
        // A new RGBA32 texture is allocated only when none exists or the capture size changed,
        // which for these creaters stays 640x540.
        if (texture == null || texture.width != tex.width || texture.height != tex.height)
        {
            texture = new Texture2D(tex.width, tex.height, TextureFormat.RGBA32, false);
        }

        for (int h = 0; h < tex.height; h++)
        {
            for (int w = 0; w < tex.width; w++)
            {
                Color col = tex.GetPixel(w, h);
                Color colA = texA.GetPixel(w, h);
                // The second capture's red channel becomes alpha, so a pure black pixel there
                // makes the pixel fully transparent and pure red makes it opaque.
                texture.SetPixel(w, h, new Color(col.r, col.g, col.b, colA.r));
            }
        }
        texture.Apply();
    }

    private void SaveTexture(string path)
    {
        // No file is created when encoding returns null; otherwise any existing file is
        // overwritten.
        byte[] bytes = texture.EncodeToPNG();
        if (bytes != null)
        {
            var fs = System.IO.File.Create(path);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();
        }
    }

    private IEnumerator AutoCreate()
    {
        // Waits until no render or save is pending so the batch does not mix with a manual
        // request.
        while (isUpdateRequest == true || isSaveRequest == true)
        {
            yield return null;
        }

        StreamReader sr = null;
        // Opening failures of any kind are logged and end the batch with isAutoCreating cleared.
        try
        {
            sr = new StreamReader(Application.dataPath + "/../WorkData/GeneralStill.csv");      // 引数に , で繋がれた数値が書かれたCSVファイルを指定
        }
        catch (FileNotFoundException e)
        {
            Debug.Log(string.Format("{0} FileNotFoundException.", e.ToString()));
            isAutoCreating = false;
            yield break;
        }
        catch (DirectoryNotFoundException e)
        {
            Debug.Log(string.Format("{0} DirectoryNotFoundException.", e.ToString()));
            isAutoCreating = false;
            yield break;
        }
        catch (System.Exception e)
        {
            Debug.Log(string.Format("{0} Exception caught.", e.ToString()));
            isAutoCreating = false;
            yield break;
        }

        for (; ; )
        {
            // Holds the next row until OnUpdate has finished saving the previous one.
            while (this.isSaveRequest == true)
            {
                yield return null;
            }
            string line = sr.ReadLine();                    // CSVファイルから1行読み込む
            // End of file ends the batch.
            if (line == null)
            {
                break;
            }
            string[] lineArray = SplitCsv_Extension.SplitCsv(line, ',');         // ,で分割しつつ一行をstring配列に格納
            for (int i = 0; i < lineArray.Length; i++)                          // Trim()で前後にある半角全角空白を消す
            {
                lineArray[i] = lineArray[i].Trim();
            }
            int parsedId;
            // Only id, level, attention, skill override, passive override and passiveIndex come
            // from the row; passive2Index, passive3Index and their overrides keep whatever values
            // they already had.
            if (lineArray.Length > 0 && int.TryParse(lineArray[0], out parsedId))
            {
                // A line whose first field is not a number is skipped.
                id = parsedId;
                levelOverride = 0;
                int parsedLevel;
                if (lineArray.Length > 1 && int.TryParse(lineArray[1], out parsedLevel))
                {
                    levelOverride = parsedLevel;
                }
                attention = string.Empty;
                if (lineArray.Length > 2)
                {
                    // A literal backslash-n in the CSV text becomes a newline in the card text.
                    attention = lineArray[2].Replace("\\n", "\n");
                }
                skillOverride = string.Empty;
                if (lineArray.Length > 3)
                {
                    skillOverride = lineArray[3].Replace("\\n", "\n");
                }
                passiveOverride = string.Empty;
                if (lineArray.Length > 4)
                {
                    passiveOverride = lineArray[4].Replace("\\n", "\n");
                }
                passiveIndex = 0;
                int parsedPassive;
                if (lineArray.Length > 5 && int.TryParse(lineArray[5], out parsedPassive))
                {
                    passiveIndex = parsedPassive;
                }

                // Waits for OnUpdate to pass the row to both creaters; if the row equals the
                // previous one, no update was flagged and this passes at once.
                while (isUpdateRequest == true)
                {
                    yield return null;
                }
                
                // The save itself waits in OnUpdate for the new composition, so each numeric row
                // produces one image or is dropped for an invalid id.
                isSaveRequest = true;
                while (isSaveRequest == true)
                {
                    yield return null;
                }
            }
        }

        // Cleared at the end so a later isAutoCreate can start a new batch.
        isAutoCreating = false;

    }
}
