/*
 * A detail window for one sponsor. OnStart fills in the name, level, minimum contract days, daily
 * salary and reward from the sponsor data, and places icons to the left of their right-aligned
 * numbers. For percent rewards it also grows the window to show a line with two possible outcomes
 * and their chances. With no sponsor data the window exits at once. A button press either opens
 * the reward item's status or closes the window.
 */
using System;
using UnityEngine;

public class SponsorDetail : KTUIWindowBase
{
    /// <summary>
    /// Static, so it affects every SponsorDetail opened after it is set. When it is false, each
    /// window gets a KTUIMostTopWindow on awake.
    /// </summary>
    public static bool isCreateChild = false;
    
    new public SponsorLogoIcon sponsorLogo;
    public GameObject objName;
    public GameObject objLevel;
    public GameObject objContactDays;
    public KTUIDrawFont textDailyCredit;
    public GameObject objDailyCreditIcon;
    public KTUIDrawFont textReward;
    public GameObject objReward2;
    public GameObject objExplain;
    public GameObject objRewardHelp;

    public SpriteRenderer iconReward;
    new public KTUIDrawWindow window;
    public SponsorDataOne sponsor
    {
        get;
        set;
    }

    /// <summary>
    /// Set true by the constructor; false skips the probability line even for percent rewards.
    /// </summary>
    public bool isPercentDisp
    {
        get;
        set;
    }

    public SponsorDetail()
    {
        isPercentDisp = true;
    }

	//------------------------------------------------------------------------
	/** 初期化 */
	protected override void OnAwake()
	{
        base.OnAwake();

        if (!isCreateChild)
        {
            gameObject.AddComponent<KTUIMostTopWindow>();
        }
    }

	//------------------------------------------------------------------------
	/** 開始 */
	protected override void OnStart()
	{
        base.OnStart();
        if (sponsor != null && sponsor.sponsor != null)
        {
            sponsorLogo.resourceID = sponsor.sponsor.nIconID;

            objName.ChangeText(sponsor.sponsor.name);
            objLevel.ChangeText(string.Format("Lv{0}", sponsor.nLevel));
            // A minimum of 0 or less shows the localized wording for none.
            if (sponsor.sponsor.nMinContractDays > 0)
            {
                objContactDays.ChangeText(string.Format("{0}日".Localize(), sponsor.sponsor.nMinContractDays));
            }
            else
            {
                objContactDays.ChangeText("なし".Localize());
            }

            // 1日の給料の表示
            textDailyCredit.Text = sponsor.nSalary.ToString("N0");
            // The mesh is rebuilt first so that m_fStringWidth measures the new text.
            textDailyCredit.UpdateMesh();
            // Places the icon 0.25 left of the text's left edge: a text at x 3 with width 2 and
            // scale 0.5 gives 3 - 1 - 0.25 = 1.75.
            objDailyCreditIcon.transform.localPosition = new Vector3(textDailyCredit.transform.localPosition.x - (textDailyCredit.m_fStringWidth * textDailyCredit.transform.localScale.x) - 0.25f,
                objDailyCreditIcon.transform.localPosition.y,
                objDailyCreditIcon.transform.localPosition.z);

            // 報酬
            {
                string strValue = ConstSponsorData.GetRewardString(sponsor.sponsor.partnerRewardType, sponsor.nBonusValue, sponsor.sponsor.partnerRewardParam2);
                // strValue is passed by ref, so the text shown is whatever ConvSprite leaves in
                // it, trimmed.
                iconReward.sprite = ConstSponsorData.ConvSprite(ref strValue);

                textReward.Text = strValue.Trim();
                // Without a sprite, the icon is left where it was.
                if(iconReward.sprite != null)
                {
                    textReward.UpdateMesh();
                    iconReward.transform.localPosition = new Vector3(textReward.transform.localPosition.x - (textReward.m_fStringWidth * textReward.transform.localScale.x) - 0.25f,
                        iconReward.transform.localPosition.y,
                        iconReward.transform.localPosition.z);
                }

                // The help button is shown only for item rewards, which matches the item lookup in
                // OnPushButton.
                if (sponsor.sponsor.partnerRewardType == ConstSponsorData.RewardType.Item)
                {
                    objRewardHelp.SetActive(true);
                }

                // 説明文
                {
                    string strExplain = sponsor.sponsor.explain;
                    objExplain.ChangeText(strExplain);

                    if (isPercentDisp)
                    {
                        // パーセント系の場合は確率の文言を表示
                        if (ConstSponsorData.IsPercentValue(sponsor.sponsor.partnerRewardType))
                        {
                            // Moves the window to y -0.4, adds 0.8 to its height and lowers the
                            // explanation by the same 0.8 to make room for objReward2.
                            window.transform.localPosition = new Vector3(window.transform.localPosition.x, -0.4f, window.transform.localPosition.z);
                            window.size = new Vector2(window.size.x, window.size.y + 0.8f);
                            objExplain.transform.localPosition = objExplain.transform.localPosition + new Vector3(0, -0.8f, 0);
                            objReward2.SetActive(true);

                            string  strProbability = string.Empty;
                            // nBonusValue holds a count times 100 plus a percentage. An exact
                            // multiple such as 300 gives a count of 3 at 100%.
                            if (sponsor.nBonusValue % 100 == 0)
                            {
                                strProbability = string.Format("確率 {0}個:100%".Localize(), sponsor.nBonusValue / 100);
                                // Reward type 14 uses the 人 counter instead of 個.
                                if (sponsor.nRewardType == 14)
                                {
                                    strProbability = string.Format("確率 {0}人:100%".Localize(), sponsor.nBonusValue / 100);
                                }
                            }
                            else
                            {
                                // For 230 this gives 2 at 70% and 3 at 30%. D2 pads a single
                                // digit, so 205 shows 2 at 95% and 3 at 05%.
                                strProbability = string.Format("確率 {0}個:{1:D2}%\n{2}個:{3:D2}%".Localize(), sponsor.nBonusValue / 100, 100 - (sponsor.nBonusValue % 100), sponsor.nBonusValue / 100 + 1, sponsor.nBonusValue % 100);

                            }
                            objReward2.ChangeText(strProbability);
                        }
                    }
                }
            }
        }
        else
        {
            // 戻って自分自身のアップデートで消えてもらう
            Exit();
        }
    }

	//------------------------------------------------------------------------
	/** ボタンが押されて通知が来る */
	public void OnPushButton(string name)
	{
        // Buttons are matched by object name, so the help button's name must differ from every
        // other button's name.
        if(name == objRewardHelp.name)
        {
            if (sponsor.sponsor.partnerRewardType == ConstSponsorData.RewardType.Item)
            {
                // partnerRewardParam2 is the key into the consumables table for the item shown.
                KTUIRoot.ItemStatusConstData(ConstData.Instance.consumablesData[sponsor.sponsor.partnerRewardParam2]);
            }
        }
        else
        {
            // Any other button closes the window.
            Exit();
        }
    }
}
