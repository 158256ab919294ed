/// <summary>
/// Fills one row of the obtainable-character list from a CSearchInfoPlayerData. It sets the name,
/// rarity badge and job icon from the constant data tables, plus the appearance probability when
/// one is given. A null entry, or one with no constant data, only clears the name and icon.
/// </summary>
public class SearchAblePlayerItem : SelectDlgItemBase<CSearchInfoPlayerData>
{
    public string nameEmpty = "".Localize();

    public UnityEngine.GameObject objName;
    public UnityEngine.GameObject objIconJob;
    public UnityEngine.GameObject objProb;
    public UnityEngine.GameObject objPartsParent;
    public UnityEngine.GameObject[] objDeckRank;

    public CSearchInfoPlayerData playerData
    {
        get { return itemData; }
        set { itemData = value; }
    }

    void Awake()
    {
        AwakeBase();
        // Each row starts without data after the base setup.
        playerData = null;
    }

    // Use this for initialization
    void Start()
    {
        ;
    }

    // Update is called once per frame
    void Update()
    {
        ;
    }

    protected override void OnChangeItemData()
    {
        if (playerData != null && ConstData.Instance.playerData[playerData.nID] != null)
        {
            SetParam("Name", ConstData.Instance.playerData[playerData.nID].name, ref objName);
            var partsParent = gameObject.FindFromNameInChildWithCache("PartsParent", ref objPartsParent);
            var rank = playerData.nRare;
            string rankName = "DecRank" + rank.ToString();
            // All badges are hidden first, so that afterwards only the badge for this rarity is
            // visible.
            foreach (var badge in objDeckRank)
            {
                if (badge != null)
                {
                    badge.SetActive(false);
                }
            }
            // nRare picks both the child name and the cache slot. For example, nRare 3 looks up
            // "DecRank3" and caches it in objDeckRank[2], so nRare must lie between 1 and
            // objDeckRank.Length.
            var deckRank = partsParent.FindFromNameInChildWithCache(rankName, ref objDeckRank[rank - 1]);
            deckRank.SetActive(true);

            // The icon ID is reached through the character's nJobID in the job table; an ID of
            // zero or below clears the sprite.
            int nJobIconID = ConstData.Instance.jobData[ConstData.Instance.playerData[playerData.nID].nJobID].nIconID;
            UnityEngine.SpriteRenderer icon = objIconJob.GetComponent<UnityEngine.SpriteRenderer>();
            if (icon != null)
            {
                if(nJobIconID > 0)
                {
                    icon.sprite = SpriteCorrecter.GetJobIcon(nJobIconID);
                }
                else
                {
                    icon.sprite = null;
                }
            }

            if (playerData.nProb > 0)
            {
                objProb.SetActive(true);
                // nProb is in hundredths of a percent; for example, 1250 gives "12.50" and text
                // ending in "12.50%".
                string strProb = (playerData.nProb / 100F).ToString("F2");
                string text = "登場確率".Localize() + strProb + "%";
                objProb.ChangeText( text );
            }
            else
            {
                objProb.SetActive(false);
            }
        }
        else
        {
            SetParam("Name", string.Empty, ref objName);
            UnityEngine.SpriteRenderer icon = objIconJob.GetComponent<UnityEngine.SpriteRenderer>();

            if (icon != null)
            {
                icon.sprite = null;
            }
        }
    }

    void SetParam(string name, int nValue, ref UnityEngine.GameObject objRef)
    {
        var obj = gameObject.FindFromNameInChildWithCache(name, ref objRef);
        obj.ChangeText(nValue.ToString());
    }

    void SetParam(string name, string value, ref UnityEngine.GameObject objRef)
    {
        var obj = gameObject.FindFromNameInChildWithCache(name, ref objRef);
        obj.ChangeText(value);
    }
}
