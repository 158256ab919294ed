/*
 * Shows the confirmation panel for a training level-up: a target player, a row of food slots with
 * placeholder dummies, the predicted level, max level and max-level chance, experience bars, the
 * credit cost and a decide button. ParamUpdate fills the slots from the caller's arrays and calls
 * RefreshExp. RefreshExp gathers the filled slots, gets the level-up prediction and cost from
 * PlayerDataExtension, then redraws the parameters, the icons and the button state. The prediction
 * in m_levelupParam is shared by the redraw and by the Decide button, which forwards its totals to
 * objReceiver through SendMessage. OnUpdate redraws when the premium bonus turns on or off.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetupCorpsLevelupCheckState : ExMonoBehaviour
{
    ///-----------------------------------------------------
    /// コンポーネント
    ///-----------------------------------------------------
    public PlayerFrameSN playerScript;
    /// <summary>
    /// Matched by index with foodPlayersDummy: a slot shows either its frame or its dummy. Arrays
    /// passed to ParamUpdate must be no longer than either array.
    /// </summary>
    public PlayerFrameSN[] foodPlayers;
    public GameObject objTargetPlayerName;
    public GameObject objExpBar;
    public GameObject objExpAddBar;
    public GameObject objIconPremium;
    public GameObject objIconSponsor;
    public GameObject objParamPlayerNum;
    public GameObject objParamCredit;
    public GameObject[] foodPlayersDummy;
    public GameObject objDecide;
    public GameObject objReceiver;
    /// <summary>
    /// The level-up target. RefreshExp copies it into playerScript, whose playerData is what the
    /// other checks read.
    /// </summary>
    public PlayerData PlayerPowerUp;
    /// <summary>
    /// Set in RefreshExp and read by RefreshDecideButtonEnable; m_nFoodNum counts the filled food
    /// slots.
    /// </summary>
    private int m_nCost;
    private int m_nFoodNum;
    /// <summary>
    /// The last premium state seen, so OnUpdate redraws only when it changes.
    /// </summary>
    private bool bPremium;
    public GameObject objParamLevelup;					/// レベルアップ後の予測
    public GameObject objParamMaxLevelup;				/// 限界レベルアップ後の予測
    public GameObject objMaxupLevelRate;				/// 限界値が解放される確率
    public GameObject objPowerUpPlayerParam;            /// 合成対象キャラパラメータ
    public GameObject objParamLevel;
    public GameObject objParamMaxLevel;
    public string methodSelect = "OnSelectCheck";

	/// <summary>
	/// The prediction for the current target and food. GetTrainingLevelupParam replaces it when
	/// food is present; otherwise it stays cleared.
	/// </summary>
	private PlayerDataExtension.PlayerDataLevelUp	m_levelupParam = new PlayerDataExtension.PlayerDataLevelUp();
    protected override void OnAwake()
    {
        base.OnAwake();
    }
    protected override void OnStart()
    {
        base.OnStart();
        this.bPremium = GameData.Instance.selfData.nPremiumExpBonus > 0;
    }
    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Relational operators bind tighter than equality, so this reads bPremium != (bonus > 0)
        // and redraws once per change.
        if (this.bPremium != GameData.Instance.selfData.nPremiumExpBonus > 0)
        {
            this.RefreshExp();
            this.bPremium = GameData.Instance.selfData.nPremiumExpBonus > 0;
        }
    }
    public void OnPushButton(string name)
    {
        // Decide sends the total predicted exp and the over flag to methodSelect on objReceiver.
        // DontRequireReceiver means nothing fails if no method handles it.
        if(name == "Decide")
        {
			/// 情報をまとめて渡す
			SetupCorpsLevelupMain.ResultTraining	param	= new SetupCorpsLevelupMain.ResultTraining();
			param.nAddExpAll	= this.m_levelupParam.nAddExpAll;
			param.bOver			= this.m_levelupParam.bMaxLevelUpRateOver;

            this.objReceiver.SendMessage(this.methodSelect, param, SendMessageOptions.DontRequireReceiver);
        }
        else if (name == "PowerUpPlayer")
        {
            this.objReceiver.SendMessage("OnCheckPowerUpPlayer", SendMessageOptions.DontRequireReceiver);
        }
        else if(name == "Food" || name.SplitName(0, '_') == "FoodPlayer" || name.SplitName(0, '_') == "FoodPlayerDummy")
        {
            if (this.playerScript.playerData != null)
            {
                this.objReceiver.SendMessage("OnCheckFood", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Food[i] goes into slot i. A filled entry turns off the selection and disable overlays, shows
    /// the frame and hides the dummy. A null entry hides the frame and shows the dummy. Slots past
    /// Food.Length keep their previous contents.
    /// </summary>
    public void ParamUpdate(PlayerData Target, PlayerData[] Food)
    {
        this.PlayerPowerUp = Target;

        int nCountFood = 0;
        for (nCountFood = 0; nCountFood < Food.Length; nCountFood++)
        {
            if (Food[nCountFood] != null)
            {
                this.foodPlayers[nCountFood].objSelected.SetActive(false);
                this.foodPlayers[nCountFood].objSelectedText.SetActive(false);
                this.foodPlayers[nCountFood].objDisabler.SetActive(false);
                this.foodPlayers[nCountFood].objDisableText.SetActive(false);
                this.foodPlayers[nCountFood].gameObject.SetActive(true);
                this.foodPlayers[nCountFood].SetBaseParts(true);
                this.foodPlayers[nCountFood].playerData = Food[nCountFood];
                this.foodPlayersDummy[nCountFood].SetActive(false);
            }
            else
            {
                this.foodPlayers[nCountFood].gameObject.SetActive(false);
                this.foodPlayers[nCountFood].SetBaseParts(false);
                this.foodPlayers[nCountFood].playerData = null;
                this.foodPlayersDummy[nCountFood].SetActive(true);
            }
        }
        this.RefreshExp();
    }
    public void RefreshExp()
    {
        this.playerScript.SetBaseParts(true);
        this.playerScript.playerData = this.PlayerPowerUp;
        this.playerScript.UpdateItem();  // リーダースキルが効くようにアップデート処理を行う
        // Filled slots are packed to the front. Slots A, empty, B give Food = [A, B, null] with
        // m_nFoodNum = 2, and trailing entries stay null.
        PlayerData[] Food = new PlayerData[this.foodPlayers.Length];
        int nCount = 0;
        this.m_nFoodNum = 0;
        for (nCount = 0; nCount < this.foodPlayers.Length; nCount++)
        {
            if (this.foodPlayers[nCount].playerData != null)
            {
                Food[this.m_nFoodNum] = this.foodPlayers[nCount].playerData;
                this.m_nFoodNum++;
            }
        }
        
		// Cleared first so a prediction from an earlier food set is not reused when every slot is
		// empty.
		this.m_levelupParam.Clear();

		// The prediction is computed only when at least one slot is filled. The preview drawn next
		// reads m_levelupParam, so it must run after this.
		if (this.m_nFoodNum > 0)
		{
			this.m_levelupParam	= PlayerDataExtension.GetTrainingLevelupParam(this.PlayerPowerUp, Food);
		}
		// 必要クレジット
		RefreshPowerUpPlayerParam();
		// The cost depends on the target and the food count. It is shown with thousands separators
		// (N0), in MinusValue colour when current credit is below it.
		this.m_nCost = PlayerDataExtension.GetPlayerDataLevelUpCost(this.PlayerPowerUp, this.m_nFoodNum);
		gameObject.FindFromNameInChildWithCache ("Param_Credit", ref objParamCredit).ChangeText(this.m_nCost.ToString("N0"));
		if (GameData.Instance.selfData.nCredit < this.m_nCost)
		{
			gameObject.FindFromNameInChildWithCache ("Param_Credit", ref objParamCredit).SetObjectColor(GameColor.MinusValue);
		}
		else
		{
			gameObject.FindFromNameInChildWithCache ("Param_Credit", ref objParamCredit).SetObjectColor(GameColor.NormalText);
		}
		// The food count is shown against a fixed 10, not against foodPlayers.Length.
		gameObject.FindFromNameInChildWithCache ("Param_PlayerNum", ref objParamPlayerNum).ChangeText(string.Format("{0}/{1}", this.m_nFoodNum, 10));

        // Runs last because it reads m_nCost and m_nFoodNum, which are set above.
        this.RefreshDecideButtonEnable();
        this.ShowPremium();
        this.ShowSponsor();
    }

    /// <summary>
    /// Hides the parameter panel when there is no target. Otherwise shows current and predicted
    /// level (nLevel + nUpLevel), current and predicted max level, the max-level chance and two
    /// experience bars.
    /// </summary>
    public void RefreshPowerUpPlayerParam()
    {
        if (this.playerScript.playerData == null)
        {
			gameObject.FindFromNameInChildWithCache ("PowerUpPlayerParam", ref objPowerUpPlayerParam).SetActive(false);
        }
        else
        {
			gameObject.FindFromNameInChildWithCache ("Name", ref objTargetPlayerName).ChangeText(this.playerScript.playerData.name);
			GameObject	objChild	= gameObject.FindFromNameInChildWithCache ("PowerUpPlayerParam", ref objPowerUpPlayerParam);
			objChild.SetActive(true);
			objChild.FindFromNameInChildWithCache ("Param_Level", ref objParamLevel).ChangeText(string.Format("{0}", this.playerScript.playerData.nLevel.ToString()));
			if(objParamLevelup == null) objParamLevelup = objChild.FindFromNameInChild ("Param_Levelup");
			objParamLevelup.ChangeText(string.Format("{0}", (this.playerScript.playerData.nLevel + this.m_levelupParam.nUpLevel).ToString()));
			if(this.m_levelupParam.nUpLevel > 0)	this.objParamLevelup.SetObjectColor(GameColor.PlusValue);
			else									this.objParamLevelup.SetObjectColor(GameColor.NormalText);
			objChild.FindFromNameInChildWithCache ("Param_MaxLevel", ref this.objParamMaxLevel).ChangeText(this.playerScript.playerData.nMaxLevel.ToString());
			if(objParamMaxLevelup == null) objParamMaxLevelup = objChild.FindFromNameInChild ("Param_MaxLevelup");
			// nMaxLevelUpRate is a percent, and integer division keeps whole levels, so 250 adds 2
			// to the shown max level; PlusValue colour needs at least 100.
			objParamMaxLevelup.ChangeText((this.playerScript.playerData.nMaxLevel + this.m_levelupParam.nMaxLevelUpRate / 100).ToString());
			if(this.m_levelupParam.nMaxLevelUpRate >= 100)	this.objParamMaxLevelup.SetObjectColor(GameColor.PlusValue);
			else											this.objParamMaxLevelup.SetObjectColor(GameColor.NormalText);
			if(objMaxupLevelRate == null) objMaxupLevelRate = objChild.FindFromNameInChild ("MaxupLevelRate");
			objMaxupLevelRate.ChangeText(string.Format("{0}%".Localize(), this.m_levelupParam.nMaxLevelUpRate));
			// The over flag takes priority and shows MinusValue; otherwise any positive chance
			// shows PlusValue.
			if (this.m_levelupParam.bMaxLevelUpRateOver)
			{
				objMaxupLevelRate.SetObjectColor(GameColor.MinusValue);
			}
			else if (this.m_levelupParam.nMaxLevelUpRate > 0)
			{
				objMaxupLevelRate.SetObjectColor(GameColor.PlusValue);
			}
			else
			{
				objMaxupLevelRate.SetObjectColor(GameColor.NormalText);
			}

			KTUIBar	goExpAddBar	= gameObject.FindFromNameInChildWithCache ("ExpAddBar", ref objExpAddBar).GetComponent<KTUIBar>();
			// The bar denominator is the exp entry for the level reached after the level-up.
			uint	unExpLevel	= ConstData.Instance.playerLevel[this.playerScript.playerData.nLevel + this.m_levelupParam.nUpLevel].unExp;
			int		nExpAdd		= this.m_levelupParam.nAddExp;

			// With no level gained, the add bar shows current exp plus the gain, over a base bar
			// of current exp. E.g. nExp 300, nAddExp 200 and unExp 1000 give an add bar of 0.5 and
			// a base bar of 0.3. With a level gained, the base bar is 0 and the add bar shows
			// nAddExp alone. Both are capped at 1.
			if (this.m_levelupParam.nUpLevel <= 0 && nExpAdd > 0)
			{
				nExpAdd	+= this.playerScript.playerData.nExp;
			}

			float	fRateAdd	= (float)nExpAdd / unExpLevel;

			if (fRateAdd > 1.0f)	fRateAdd	= 1.0f;

			goExpAddBar.rate	= fRateAdd;
			// The same variable now holds the ExpBar component.
			goExpAddBar	= gameObject.FindFromNameInChildWithCache ("ExpBar", ref objExpBar).GetComponent<KTUIBar>();

			float	fRate	= 0.0f;

			if (this.m_levelupParam.nUpLevel <= 0)
			{
				fRate	= (float)this.playerScript.playerData.nExp / unExpLevel;
			}

			if (fRate > 1.0f)	fRate	= 1.0f;

			goExpAddBar.rate	= fRate;
        }
    }

    /// <summary>
    /// A long press opens a status view: for the target alone, or for FoodPlayer_N the list of
    /// every filled food slot, opened on slot N. N is parsed from the name and must be a valid
    /// index into foodPlayers.
    /// </summary>
    public void OnPushButtonLong(string name)
    {
        if (name == "PowerUpPlayer")
        {
            if (this.playerScript.playerData == null)
            {
                return;
            }
            KTUIRoot.PlayerStatus(this.playerScript.playerData, false, true, 0, null, true, false);
        }
        else if (name.SplitName(0, '_') == "FoodPlayer")
        {
            int nNum = name.SplitNameInt(1, '_');
            if (this.foodPlayers[nNum].playerData == null)
            {
                return;
            }
            PlayerData CheckFoodPlayer = this.foodPlayers[nNum].playerData;

            List<PlayerData> list = new List<PlayerData>();
            for (int i = 0; i < this.foodPlayers.Length; i++)
            {
                if (this.foodPlayers[i].playerData == null)
                {
                    continue;
                }
                list.Add(this.foodPlayers[i].playerData);
            }
            KTUIRoot.PlayerStatusList(list.ToArray(), CheckFoodPlayer, false, true, 0, null, -1, false, false);
        }
    }

    /// <summary>
    /// The icon shows when any active sponsor entry with non-null data has a SaleLevelupCost or
    /// GetExpUp reward; the loop stops at the first match.
    /// </summary>
    private void ShowSponsor()
    {
        bool	bShow	= false;

        foreach (SponsorSettingOne item in GameData.Instance.sponsorData.GetActiveSponsorList())
        {
            if (item.sponsorData != null && item.sponsorData.sponsor != null)
            {
                if (item.sponsorData.sponsor.partnerRewardType == ConstSponsorData.RewardType.SaleLevelupCost ||
                    item.sponsorData.sponsor.partnerRewardType == ConstSponsorData.RewardType.GetExpUp)
                {
                    bShow = true;
                    break;
                }
            }
        }

        if (bShow)
        {
            gameObject.FindFromNameInChildWithCache ("Icon_Sponsor", ref objIconSponsor).SetActive(true);
        }
        else
        {
            gameObject.FindFromNameInChildWithCache ("Icon_Sponsor", ref objIconSponsor).SetActive(false);
        }
    }

    /// <summary>
    /// The icon follows whether the premium exp bonus is positive.
    /// </summary>
    private void ShowPremium()
    {
        if (GameData.Instance.selfData.nPremiumExpBonus > 0)
        {
            gameObject.FindFromNameInChildWithCache ("Icon_Premium", ref objIconPremium).SetActive(true);
        }
        else
        {
            gameObject.FindFromNameInChildWithCache ("Icon_Premium", ref objIconPremium).SetActive(false);
        }
    }

    /// <summary>
    /// Decide is disabled when credit is below the cost, no food is set or no target is set; any
    /// one of these is enough.
    /// </summary>
    private void RefreshDecideButtonEnable()
    {
        bool bEnable = true;
        // クレジット不足、エサ未設定、または対象未設定
        if (GameData.Instance.selfData.nCredit < this.m_nCost)
        {
            bEnable = false;
        }
        else if (this.m_nFoodNum <= 0)
        {
            bEnable = false;
        }
        else if (this.playerScript.playerData == null)
        {
            bEnable = false;
        }

        if (!bEnable)
        {
			gameObject.FindFromNameInChildWithCache ("Decide", ref objDecide).GetComponent<KTUIButton>().disable = true;
        }
        else
        {
			gameObject.FindFromNameInChildWithCache ("Decide", ref objDecide).GetComponent<KTUIButton>().disable = false;
        }
    }
}
