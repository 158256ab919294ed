/*
 * A window for raising a sponsor's level with credits. OpenUI activates it, stores the sponsor and
 * calls UpdateUI. UpdateUI fills the current-level column and proposes a target one level above
 * the current level, capped at the maximum. The up and down buttons move that target within the
 * range isLevelOK accepts, and each move calls UpdateInfo to refresh the cost, the button states,
 * the message and the target column. Decide sends a Result holding the sponsor and target level to
 * objReciever, but only while no error is flagged and the target still passes isLevelOK.
 */
using UnityEngine;

public class SponsorLevelup : KTUIWindowBase
{
	/// <summary>結果を返すオブジェクト.</summary>
	public GameObject objReciever;

	/// <summary>スポンサー名オブジェクト.</summary>
	public GameObject objName;

	/// <summary>メッセージオブジェクト.</summary>
	public GameObject objMessage;

	/// <summary>クレジット値オブジェクト.</summary>
	public KTUIDrawFont textCredit;

	/// <summary>ボタン-クレジット下降.</summary>
	public KTUIButton buttonCreditDown;

	/// <summary>ボタン-クレジット上昇.</summary>
	public KTUIButton buttonCreditUp;

	/// <summary>ボタン-決定.</summary>
	public KTUIButton buttonDecide;

	/// <summary>能力設定用オブジェクト.</summary>
	[System.Serializable]
	public class ParamObject
	{
		public GameObject objFrom;
		public GameObject objArrow;
		public GameObject objTo;
	}
	/// <summary>
	/// Each row holds a from column, an arrow and a to column: one row each for level, salary and
	/// reward.
	/// </summary>
	public ParamObject paramLevel;
	public ParamObject paramSalary;
	public ParamObject paramReward;

	public GameObject objReward;
	public SpriteRenderer iconReward;
	public SponsorLogoIcon logo;

	public GameObject objCreditIcon;

	/// <summary>スポンサー.</summary>
	public SponsorDataOne sponsor {get; set; }

	/// <summary>Lvアップ先.</summary>
	private int nLevel;

	/// <summary>不正問い合わせフラグ.</summary>
	private bool m_isError;

	// AWAKE処理
	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
	}

	// START処理
	protected override void OnStart()
	{
		base.OnStart();
	}

	public void OpenUI(SponsorDataOne s)
	{
		this.gameObject.SetActive(true);

		// The sponsor has to be set before UpdateUI. With a null sponsor or a null
		// sponsor.sponsor, UpdateUI changes nothing and the window keeps its earlier contents.
		this.sponsor = s;

		UpdateUI();
	}

	/// <summary>UI間の情報を転送.</summary>
	public void UpdateUI()
	{
		if (sponsor != null && sponsor.sponsor != null) {
			logo.resourceID = sponsor.sponsor.nIconID;
			objName.ChangeText(sponsor.sponsor.name);

			ConstSponsorData.RewardType reward = sponsor.sponsor.partnerRewardType;

			// 報酬
			string rewardValue = ConstSponsorData.GetRewardTitle (reward, sponsor.sponsor.partnerRewardParam2);
			
			string rewardString = rewardValue;
			
			// rewardString is a separate variable passed by ref, so any change ConvSprite makes to
			// it stays out of objReward, which gets the unmodified rewardValue.
			iconReward.sprite     = ConstSponsorData.ConvSprite(ref rewardString);
			objReward.ChangeText (rewardValue);
			
			
			// 設定変更表示状態
			UpdateInfo_Value(paramLevel.objFrom, paramSalary.objFrom, paramReward.objFrom, sponsor.nLevel, true);

			// 矢印位置調整
			if (!ConstSponsorData.IsPercentValue(reward)) {
				// Non-percent rewards put the arrow at y 0.74 and percent rewards at 0.55; x and z
				// are kept.
				paramReward.objArrow.transform.localPosition = new Vector3 (paramReward.objArrow.transform.localPosition.x, 
				                                                             0.74f, 
				                                                             paramReward.objArrow.transform.localPosition.z);
			} else {
				paramReward.objArrow.transform.localPosition = new Vector3 (paramReward.objArrow.transform.localPosition.x, 
				                                                             0.55f, 
				                                                             paramReward.objArrow.transform.localPosition.z);
			}

			// お金の計算
			nLevel = sponsor.nLevel + 1;
			// Example: a sponsor at level 3 with a maximum of 5 starts at target 4. A sponsor
			// already at 5 is capped at 5, which isLevelOK rejects because it is not above the
			// current level.
			if (nLevel > sponsor.sponsor.nMaxLevel) {
				// Lvが最大値
				nLevel = sponsor.sponsor.nMaxLevel;
			}
			
			UpdateInfo();
		}
	}

	/// <summary>ボタンが押された</summary>
	public void OnPushButton(string name) {
		// Button names are matched by string. A step is taken only when the new target passes
		// isLevelOK, so the target never falls to or below the current level or rises past the
		// maximum.
		if (name == "Credit_Down") {
			// -を押されたらレベルを下げる
			if (isLevelOK(nLevel - 1)) {
				nLevel--;
				UpdateInfo();
			}
			return;
		} else if (name == "Credit_Up") {
			// ＋を押されたらレベルを上げる
			if (isLevelOK(nLevel + 1)) {
				nLevel++;
				UpdateInfo();
			}
			return;
		} else if (name == "Decide") {
			// 決定を押されたら反映
			if (!m_isError) {
				// 多重問い合わせ防止
				if (isLevelOK(nLevel)) {
					// The choice is delivered by SendMessage. m_isError blocks the press while
					// UpdateInfo has flagged a shortage or an invalid target, and isLevelOK is
					// checked again.
					if (objReciever != null) {
						objReciever.SendMessage("OnSponsorLevelup", new Result(this.sponsor, nLevel), SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			return;
		}
	}

	/// <summary>Lvを上げる条件を満たしているか.</summary>
	/// <returns>The level ok.</returns>
	/// <param name="nLv">Lv</param>
	private bool isLevelOK(int nLv)
	{
		// A target is valid when it is above the current level, not above the maximum, and has a
		// non-negative cost.
		if (sponsor != null && sponsor.sponsor != null) {
			if (nLv <= sponsor.nLevel) {
				return false;
			}
			if (nLv > sponsor.sponsor.nMaxLevel) {
				return false;
			}
			
			int nCost = sponsor.sponsor.GetLevelupCost(sponsor.nLevel, nLv);
			if (nCost < 0) {
				return false;
			}
			// A level that costs more than the player's credit is still accepted if one level less
			// is affordable, so the up button can reach exactly one unaffordable level. With 100
			// credit and costs of 80 to level 4 and 120 to level 5, level 5 passes and level 6
			// fails.
			if (nCost > GameData.Instance.selfData.nCredit) {
				// クレジットが不足してる
				if (sponsor.sponsor.GetLevelupCost(sponsor.nLevel, nLv - 1) > GameData.Instance.selfData.nCredit) {
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>スポンサー情報に現在の値を入力.</summary>
	private void UpdateInfo()
	{
		if (sponsor != null && sponsor.sponsor != null) {
			// With a negative cost, the credit text, buttons, message and m_isError keep their
			// previous values; only the target column below is refreshed.
			int nCost = sponsor.sponsor.GetLevelupCost(sponsor.nLevel, nLevel);
			if (nCost >= 0) {
				string errMessage = string.Empty;

				textCredit.Text = nCost.ToString("N0");
				textCredit.UpdateMesh();
				// The credit icon sits 0.25 left of the text's left edge: the text x minus half
				// its width times its world x scale. An x of 1.0, a width of 2 and a scale of 0.5
				// give 1.0 - 0.5 - 0.25 = 0.25.
				objCreditIcon.transform.localPosition	= new Vector3(
                    textCredit.transform.localPosition.x - textCredit.m_fStringWidth * textCredit.transform.lossyScale.x * 0.5f - 0.25f,
					objCreditIcon.transform.localPosition.y,
					objCreditIcon.transform.localPosition.z);

				if (nCost > GameData.Instance.selfData.nCredit) {
					// クレジットが不足中
					textCredit.cTextColor = GameColor.MinusValue;
					errMessage = "クレジットが不足しています".Localize();
				} else {
					textCredit.cTextColor = Color.white;
				}

				buttonCreditUp.enable = isLevelOK(nLevel + 1);
				buttonCreditDown.enable = isLevelOK(nLevel - 1);

				// A shortage or an invalid target flags m_isError and disables Decide. This is how
				// the one unaffordable level that isLevelOK allows ends up showing the shortage
				// message.
				if (errMessage != string.Empty || !isLevelOK(nLevel)) {
					objMessage.ChangeText(errMessage);
					objMessage.SetObjectColor(GameColor.MinusValue);
					m_isError = true;
					buttonDecide.enable = false;
				} else {
					objMessage.ChangeText("いくら投資しますか？".Localize());
					objMessage.SetObjectColor(GameColor.FixText);
					m_isError = false;
					buttonDecide.enable = true;
				}
			}

			// 設定変更後を表示
			UpdateInfo_Value(paramLevel.objTo, paramSalary.objTo, paramReward.objTo, nLevel, nLevel > sponsor.nLevel);
		}
	}

	/// <summary>指定Lv時の値を反映.</summary>
	/// <param name="objLevel">Level表示オブジェクト.</param>
	/// <param name="objSalary">給与表示オブジェクト.</param>
	/// <param name="nLv">Lv.</param>
	/// <param name="isDisp">表示かどうか.</param>
	private void UpdateInfo_Value(GameObject objLevel, GameObject objSalary, GameObject objReward, int nLv, bool isDisp)
	{
		// When isDisp is false, all three texts are cleared; UpdateInfo passes false when the
		// target is not above the current level.
		if (isDisp) {
			objLevel.ChangeText (nLv.ToString ());
			
			objSalary.ChangeText (sponsor.sponsor.GetSaraly (nLv).ToString ("N0"));
			
			ConstSponsorData.RewardType reward = sponsor.sponsor.partnerRewardType;
			int bonusValue = sponsor.sponsor.GetRewardBonusValue(nLv);		
			// For percent rewards, bonusValue carries a value in its hundreds and a chance in its
			// last two digits. 230 shows value 2 at 70% and value 3 at 30%, 250 shows 2 and 3 at
			// 50% each, and 300 shows just 3.
			if (ConstSponsorData.IsPercentValue(reward)) {
				// パーセント単位
				if (bonusValue % 100 == 0) {
					objReward.ChangeText (
						string.Format("{0}", 
						              ConstSponsorData.GetRewardValueString(reward, bonusValue / 100)));
				} else {
					objReward.ChangeText (
						string.Format("{0}:{1}%\n{2}:{3}%", 
						              ConstSponsorData.GetRewardValueString(reward, bonusValue / 100), 
						              100 - bonusValue % 100,
						              ConstSponsorData.GetRewardValueString(reward, bonusValue / 100 + 1), 
						              bonusValue % 100));
				}
			} else {
				objReward.ChangeText (
					string.Format("{0}\n\n", 
					              ConstSponsorData.GetRewardValueString(reward, bonusValue)));
			}
		} else {
			objLevel.ChangeText (string.Empty);
			objSalary.ChangeText (string.Empty);
			objReward.ChangeText (string.Empty);
		}
	}

	/// <summary>ヘルプ表示内容.</summary>
	/// <returns>ヘルプ文章.</returns>
	public override string GetHelpMessage()
	{
		return "スポンサーへ投資する金額を選択してください。".Localize();
	}

	/// <summary>結果を返すためのクラス.</summary>
	public class Result
	{
		public SponsorDataOne sponsor;
		/// <summary>
		/// The constructor always overwrites the default of -1.
		/// </summary>
		public int nLevelTo = -1;

		public Result(SponsorDataOne s, int l)
		{
			this.sponsor = s;
			this.nLevelTo = l;
		}
	}
}
