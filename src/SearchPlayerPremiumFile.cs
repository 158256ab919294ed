/*
 * Fills one player card with name, cost, level, stats, face, rarity decoration, job, skill and
 * passive, built from a new PlayerData and the ConstData tables. SetPlayer creates the data for an
 * ID and calls UpdateParam, which writes the texts and turns on the rank decoration matching the
 * player's rarity. StartAnime, End, IsEndAnime and ChengeAlpha make up a timed display: OnUpdate
 * adds frame time to fTime, ChengeAlpha sets the alpha of the card's elements, and IsEndAnime
 * hides the card and drops its data once 4.2 seconds have passed.
 */
using UnityEngine;

public class SearchPlayerPremiumFile : KTUIWindowBase
{
    public PlayerData playerData
    {
        get;
        set;
    }

    public GameObject objParent;

    public GameObject objRubi;

    public GameObject objName;

    public GameObject objFamily;

    public GameObject objTitleCost;

    public GameObject objParamCost;

    public GameObject objTitleLevel;

    public GameObject objParamLevel;

    public GameObject objExpLevel;

    public GameObject objIconHp;

    public GameObject objParamHp;

    public GameObject objIconAttack;

    public GameObject objParamAttack;

    public GameObject objIconSpeed;

    public GameObject objParamSpeed;

    public GameObject objIconJob;

    public GameObject objParamJob;

    public GameObject objIconSkill;

    public GameObject objParamSkill;

    public GameObject objIconPassive;

    public GameObject objParamPassive;

    public GameObject objFaceParent;

    public GameObject objFace;

    public FaceIcon scriptFace;

    public GameObject objFrame;

    public GameObject objPlayerParam;

    public GameObject objFlashFrame4;

    public GameObject objFlashBase4;

    public GameObject objFlashFrame3;

    public GameObject objFlashBase3;

    public GameObject[] objDecRank;

    public GameObject[] objDecRankFrame;

    public GameObject[] objDecRankBase;

    public GameObject[] objDecRankStar1;

    public GameObject[] objDecRankStar2;

    public GameObject[] objDecRankStar3;

    public GameObject[] objDecRankStar4;

    /// <summary>
    /// Seconds since StartAnime or End reset it; IsEndAnime compares it against 4.2.
    /// </summary>
    private float fTime;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    private void SetParam(string name, int nValue)
    {
        // Looks up the child by name on every call and writes the value as its text.
        GameObject obj = this.gameObject.FindFromNameInChild(name);
        obj.ChangeText(nValue.ToString());
    }

    private void SetParam(string name, string value)
    {
        GameObject obj = this.gameObject.FindFromNameInChild(name);
        obj.ChangeText(value);
    }

    public void SetPlayer(int nID)
    {
        PlayerData _playerData = new PlayerData();

        _playerData.id = nID;
        // The level shown is whatever nMaxLevel returns after id has been assigned.
        _playerData.nLevel = _playerData.nMaxLevel;
        this.playerData = _playerData;
        this.UpdateParam();
    }

    public GameObject[] GetRareStarObject(int nRare)
    {
        // Rarity 1, and any value other than 2, 3 or 4, falls back to the rank 1 star set.
        GameObject[] objRareStar = this.objDecRankStar1;
        switch (nRare)
        {
            case 2:
                {
                    objRareStar = this.objDecRankStar2;
                    break;
                }

            case 3:
                {
                    objRareStar = this.objDecRankStar3;
                    break;
                }

            case 4:
                {
                    objRareStar = this.objDecRankStar4;
                    break;
                }
        }

        return objRareStar;
    }

    public void UpdateParam()
    {
        if (this.playerData == null)
        {
            return;
        }

        this.objPlayerParam.SetActive(true);
        this.objName.ChangeText(this.playerData.name);
        this.objParamCost.ChangeText(this.playerData.nCost.ToString());
        this.objParamLevel.ChangeText(this.playerData.nLevel.ToString());
        this.objParamHp.ChangeText(this.playerData.nMaxHP.ToString());
        this.objParamAttack.ChangeText(this.playerData.nAttack.ToString());
        this.objParamSpeed.ChangeText(this.playerData.nSpeed.ToString());
        this.scriptFace.faceID = this.playerData.nFaceID;
        this.scriptFace.isLarge = true;
        this.objFace.SetObjectColor(Color.white);

        // Hides all four rank decorations first so a card reused for a different player keeps none
        // of the previous rarity.
        for (int i = 0; i < 4; i++)
        {
            this.objDecRank[i].SetActive(false);
        }

        int nRare = ConstData.Instance.playerData[this.playerData.id].nRare;
        GameObject[] objRareStar = null;

        // Rarity 1 to 4 picks objDecRank[nRare - 1]; for example, rarity 3 shows objDecRank[2] and
        // the first three stars of objDecRankStar3. Rarity 0 leaves every decoration hidden.
        if (nRare > 0)
        {
            this.objDecRank[nRare - 1].SetActive(true);

            objRareStar = this.GetRareStarObject(nRare);
            for (int i = 0; i < nRare; i++)
            {
                objRareStar[i].SetActive(i < nRare);
            }
        }

        int nIconID = ConstData.Instance.jobData[ConstData.Instance.playerData[this.playerData.id].nJobID].nIconID;
        SpriteRenderer iconSprite = this.objIconJob.GetComponent<SpriteRenderer>();
        // An icon ID of 0 or less clears the sprite instead of loading one.
        if (nIconID > 0)
        {
            iconSprite.sprite = SpriteCorrecter.GetJobIcon(nIconID, false);
        }
        else
        {
            iconSprite.sprite = null;
        }
        this.objParamJob.ChangeText(ConstData.Instance.jobData[ConstData.Instance.playerData[this.playerData.id].nJobID].name);

        ConstPlayerSkill sk = ConstData.Instance.playerSkill[ConstData.Instance.playerData[this.playerData.id].nSkillID];
        // If the skill entry is null the label is left as it was, so it can still show the
        // previous player's skill.
        if (sk != null)
        {
            this.objParamSkill.ChangeText(sk.name);
        }

        // Only the second entry of nPassive is shown as the passive.
        ConstPassiveSkill us = ConstData.Instance.passiveSkill[ConstData.Instance.playerData[this.playerData.id].nPassive[1]];
        if (us != null)
        {
            this.objParamPassive.ChangeText(us.name);
        }
    }

    public void StartAnime()
    {
        this.fTime = 0f;
        this.objParent.SetActive(true);
        this.ChengeAlpha(0f);
        this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void End()
    {
        this.ChengeAlpha(0f);
        this.fTime = 0f;
    }

    public bool IsEndAnime()
    {
        // Besides answering, this hides the card and clears playerData once time is up, so later
        // calls return true through the null check.
        if (this.fTime >= 4.2f)
        {
            this.objParent.SetActive(false);
            this.playerData = null;
        }

        return this.fTime >= 4.2f || this.playerData == null;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        this.fTime += Time.deltaTime;
    }

    public void ChengeAlpha(float fAlpha)
    {
        // Text and icons become white at the given alpha, while the titles and exp bar keep their
        // current colour and change only alpha.
        Color colA = new Color(1f, 1f, 1f, fAlpha);

        this.objName.SetObjectColor(colA);

        Color colSp = this.objTitleCost.GetObjectColor();
        colSp.a = fAlpha;
        this.objTitleCost.SetObjectColor(colSp);
        this.objParamCost.SetObjectColor(colA);
        // Reuses the cost title's colour for the level title, so both end up with the same RGB.
        this.objTitleLevel.SetObjectColor(colSp);
        this.objParamLevel.SetObjectColor(colA);

        Color colE = this.objExpLevel.GetObjectColor();
        colE.a = fAlpha;
        this.objExpLevel.SetObjectColor(colE);

        this.objIconHp.SetObjectColor(colA);
        this.objParamHp.SetObjectColor(colA);
        this.objIconAttack.SetObjectColor(colA);
        this.objParamAttack.SetObjectColor(colA);
        this.objIconSpeed.SetObjectColor(colA);
        this.objParamSpeed.SetObjectColor(colA);

        this.objFace.SetObjectColor(colA);
        // Rank parts are skipped without player data, since rarity comes from the player's ID.
        if (this.playerData != null)
        {
            int nRare = ConstData.Instance.playerData[this.playerData.id].nRare;

            if (nRare > 0)
            {
                this.objDecRankBase[nRare - 1].SetObjectColor(colA);
                this.objDecRankFrame[nRare - 1].SetObjectColor(colA);

                GameObject[] objRareStar = this.GetRareStarObject(nRare);
                for (int i = 0; i < nRare; ++i)
                {
                    objRareStar[i].SetObjectColor(colA);
                }
            }
        }

        this.objIconJob.SetObjectColor(colA);
        this.objParamJob.SetObjectColor(colA);
        this.objIconSkill.SetObjectColor(colA);
        this.objParamSkill.SetObjectColor(colA);
        this.objIconPassive.SetObjectColor(colA);
        this.objParamPassive.SetObjectColor(colA);

        this.objFrame.SetObjectColor(colA);
    }
}
