/*
 * Implements a dialog listing the characters obtainable from one search, together with a panel of
 * rarity rates taken from that search's outline data. Callers hand in the player list and outline
 * through SetPlayerList and SetSearchInfoOutlineData. The list feeds the base dialog's item count
 * and item data. The outline is read once in OnStart to fill either the rate-up panel Rate_E or
 * the normal panel Rate_N. Asking for details on an entry opens the status view of the matching
 * constant player data.
 */
using UnityEngine;
using UnityEngine.UI;

public class SearchAblePlayer : SelectDlgBase<SearchAblePlayerItem, CSearchInfoPlayerData>
{
    /// <summary>
    /// Settings object shared by every instance of this dialog and created on first need.
    /// </summary>
    static SelectDlgSettings __Settings = null;

    /// <summary>
    /// Null until SetPlayerList is called; until then the list reports no items.
    /// </summary>
    private CSearchInfoPlayerData[] playerList;
    private SearchInfoOutlineData outlineData;
    public UnityEngine.GameObject objRateE;
    public UnityEngine.GameObject objRateRare4;
    public UnityEngine.GameObject objRateRare3;
    public UnityEngine.GameObject objRateRare2;
    public UnityEngine.GameObject objParamRate4;
    public UnityEngine.GameObject objParamRate3;
    public UnityEngine.GameObject objParamRate2;
    public UnityEngine.GameObject objParamRateE4;
    public UnityEngine.GameObject objParamRateE3;
    public UnityEngine.GameObject objParamRateE2;
    public UnityEngine.GameObject objRateN;
    public UnityEngine.GameObject objRateNRare4;
    public UnityEngine.GameObject objRateNRare3;
    public UnityEngine.GameObject objRateNRare2;
    public UnityEngine.GameObject objParamRateN4;
    public UnityEngine.GameObject objParamRateN3;
    public UnityEngine.GameObject objParamRateN2;
    public UnityEngine.GameObject objParamProb;

    public SearchAblePlayer()
    {
        this.methodCanceled = "OnSearchAblePlayerCancel";
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        ResetSettings();
    }

    protected override void OnStart()
    {
        base.OnStart();

        OpenRateParam();
    }

    public override SelectDlgSettings GetSettings()
    {
        if (__Settings == null) ResetSettings();
        return __Settings;
    }

    /// <summary>
    /// Creates the shared settings only when none exist; an existing object is kept, not replaced.
    /// </summary>
    public static void ResetSettings()
    {
        if (__Settings == null)
        {
            __Settings = new SelectDlgSettings();
        }
    }

    public void SetPlayerList(CSearchInfoPlayerData[] PlayerList)
    {
        playerList = PlayerList;
        // Only the first entry is checked: if its nProb is zero or less, the probability header is
        // hidden for the whole list. An empty list leaves the header as it is.
        if (playerList.Length > 0 && playerList[0].nProb <= 0)
        {
            objParamProb.SetActive(false);
        }
    }

    public void SetSearchInfoOutlineData(SearchInfoOutlineData OutlineData)
    {
        outlineData = OutlineData;
    }

    protected override int GetItemNum()
    {
        if (playerList != null)
        {
            return playerList.Length;
        }

        return 0;
    }

    protected override CSearchInfoPlayerData GetItemData(int nID)
    {
        if (playerList != null)
        {
            // Indexes straight into the array, so nID must lie between 0 and playerList.Length -
            // 1.
            return playerList[nID];
        }

        return null;
    }

    /// <summary>
    /// Values in outlineData are hundredths of a percent; for example, nProbSR 350 becomes 3.5f and
    /// shows as "3.50". The middle and lower rarity rows are shown only when nProbHR or nProbR,
    /// respectively, is above zero. If outlineData is still null at this point, no panel is filled.
    /// </summary>
    protected void OpenRateParam()
    {
        if (outlineData != null)
        {
            float sRate = (float)outlineData.nProbSR / 100.0f;
            float rRate = (float)outlineData.nProbHR / 100.0f;
            float rareRate = (float)outlineData.nProbR / 100.0f;

            bool isOpenHr = true;
            if (outlineData.nProbHR <= 0)
            {
                isOpenHr = false;
            }
            bool isOpenR = true;
            if(outlineData.nProbR <= 0)
            {
                isOpenR = false;
            }
            // A positive nProbUpID selects the Rate_E panel, which shows base rates in
            // Param_Rate4/3/2 beside the raised rates in Param_Rate_E4/E3/E2.
            if (outlineData.nProbUpID > 0)
            {
                GameObject rateParamE = gameObject.FindFromNameInChildWithCache("Rate_E", ref objRateE);
                rateParamE.SetActive(true);
                var paramRate4 = rateParamE.FindFromNameInChildWithCache("Param_Rate4", ref objParamRate4);
                paramRate4.ChangeText(string.Format("{0}", sRate.ToString("f2")));
                var paramRate3 = rateParamE.FindFromNameInChildWithCache("Param_Rate3", ref objParamRate3);
                paramRate3.ChangeText(string.Format("{0}", rRate.ToString("f2")));
                var paramRate2 = rateParamE.FindFromNameInChildWithCache("Param_Rate2", ref objParamRate2);
                paramRate2.ChangeText(string.Format("{0}", rareRate.ToString("f2")));
                float sRateUp = (float)outlineData.nUpProbSR / 100.0f;
                float rRateUp = (float)outlineData.nUpProbHR / 100.0f;
                float rareRateUp = (float)outlineData.nUpProbR / 100.0f;
                var paramRate4E = rateParamE.FindFromNameInChildWithCache("Param_Rate_E4", ref objParamRateE4);
                paramRate4E.ChangeText(string.Format("{0}", sRateUp.ToString("f2")));
                var paramRate3E = rateParamE.FindFromNameInChildWithCache("Param_Rate_E3", ref objParamRateE3);
                paramRate3E.ChangeText(string.Format("{0}", rRateUp.ToString("f2")));
                var paramRate2E = rateParamE.FindFromNameInChildWithCache("Param_Rate_E2", ref objParamRateE2);
                paramRate2E.ChangeText(string.Format("{0}", rareRateUp.ToString("f2")));
                // Both sides are derived from integers by the same division, so equal inputs
                // compare equal. A rate that differs is drawn in the PlusValue color.
                // Param_Rate_E2 gets no such highlight.
                if (sRate != sRateUp)
                {
                    rateParamE.FindFromNameInChildWithCache("Param_Rate_E4", ref objParamRateE4).GetComponent<KTUIDrawFont>().cTextColor = GameColor.PlusValue;
                }
                if (rRate != rRateUp)
                {
                    rateParamE.FindFromNameInChildWithCache("Param_Rate_E3", ref objParamRateE3).GetComponent<KTUIDrawFont>().cTextColor = GameColor.PlusValue;
                }

                if (isOpenHr == true)
                {
                    objRateRare3.SetActive(true);
                }
                else
                {
                    objRateRare3.SetActive(false);
                }
                if (isOpenR == true)
                {
                    objRateRare2.SetActive(true);
                }
                else
                {
                    objRateRare2.SetActive(false);
                }
            }
            else
            {
                GameObject rateParamN = gameObject.FindFromNameInChildWithCache("Rate_N", ref objRateN);
                rateParamN.SetActive(true);
                // Without a rate-up ID, the Rate_N panel shows the raised rates instead of the
                // base ones whenever any of nUpProbSR, nUpProbHR or nUpProbR is positive. For
                // example, nUpProbSR 500 with nProbSR 300 shows "5.00".
                if (outlineData.nUpProbSR > 0 || outlineData.nUpProbHR > 0 || outlineData.nUpProbR > 0)
                {
                    float sRateUp = (float)outlineData.nUpProbSR / 100.0f;
                    float rRateUp = (float)outlineData.nUpProbHR / 100.0f;
                    float rareRateUp = (float)outlineData.nUpProbR / 100.0f;
                    var paramRate4 = rateParamN.FindFromNameInChildWithCache("Param_Rate4", ref objParamRateN4);
                    paramRate4.ChangeText(string.Format("{0}", sRateUp.ToString("f2")));
                    var paramRate3 = rateParamN.FindFromNameInChildWithCache("Param_Rate3", ref objParamRateN3);
                    paramRate3.ChangeText(string.Format("{0}", rRateUp.ToString("f2")));
                    var paramRate2 = rateParamN.FindFromNameInChildWithCache("Param_Rate2", ref objParamRateN2);
                    paramRate2.ChangeText(string.Format("{0}", rareRateUp.ToString("f2")));
                }
                else
                {
                    var paramRate4 = rateParamN.FindFromNameInChildWithCache("Param_Rate4", ref objParamRateN4);
                    paramRate4.ChangeText(string.Format("{0}", sRate.ToString("f2")));
                    var paramRate3 = rateParamN.FindFromNameInChildWithCache("Param_Rate3", ref objParamRateN3);
                    paramRate3.ChangeText(string.Format("{0}", rRate.ToString("f2")));
                    var paramRate2 = rateParamN.FindFromNameInChildWithCache("Param_Rate2", ref objParamRateN2);
                    paramRate2.ChangeText(string.Format("{0}", rareRate.ToString("f2")));
                }
                if (isOpenHr == true)
                {
                    objRateNRare3.SetActive(true);
                }
                else
                {
                    objRateNRare3.SetActive(false);
                }
                if (isOpenR == true)
                {
                    objRateNRare2.SetActive(true);
                }
                else
                {
                    objRateNRare2.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Looks up the constant player entry by nID and opens its status view at the search's start
    /// level. isCanEquip stays false, so the third argument is always true.
    /// </summary>
    protected override void OnDetail(CSearchInfoPlayerData searchInfoPlayerData)
    {
        ConstPlayerData c = ConstData.Instance.playerData[searchInfoPlayerData.nID];
        bool isCanEquip = false;
        KTUIRoot.PlayerStatus(c, true, !isCanEquip, 0, gameObject, true, false, searchInfoPlayerData.nStartLevel);
    }
}
