/*
 * Fills one row of the job selection list from a ListData entry. OnChangeItemData sets the name
 * and job icon, then shows one of three cost panels. A job entry gets credits and its required
 * level, a reset entry without the reset item gets a fixed premium cost, and a reset entry with
 * the item held gets the item panel. Costs and levels the player cannot meet appear in their
 * disabled objects, in the MinusValue colour.
 */
using UnityEngine;

public class JobSelectItem : SelectDlgItemBase<JobSelectItem.ListData>
{
	/// <summary>
	/// Built by JobSelect.GetItemData; the constructor looks up jobData from id, so id must index
	/// ConstData.Instance.jobData.
	/// </summary>
	public class ListData
	{
		public int nID;

		public int nRank;

		public ConstJobData jobData;

		public bool bReset;

		public bool bItem;

		public PlayerData playerData;

		public ListData(int id, int rank, bool reset, bool item, PlayerData player)
		{
			this.nID = id;
			this.nRank = rank;
			this.bReset = reset;
			this.bItem = item;
			this.playerData = player;
			this.jobData = ConstData.Instance.jobData[this.nID];
		}
	}

	public GameObject objName;

	public GameObject objJobIcon;

	public GameObject objPremium;

	public GameObject objPremiumParam;

	public GameObject objCredit;

	public GameObject objParamCredit;

	public GameObject objParamCreditDisable;

	public GameObject objNeedLv;

	public GameObject objParamNeedLv;

	public GameObject objParamNeedLvDisable;

	public GameObject objItem;

	public GameObject objParamItem;

	public string nameEmpty = string.Empty.Localize();

	private void Start()
	{
	}

	private void Update()
	{
	}

	protected override void OnChangeItemData()
	{
		if (this.itemData != null)
		{
			// Reset entries use the fixed reset label, while job entries take the job's name for
			// the entry's rank.
			string name = "初期に戻す".Localize();
			if (!this.itemData.bReset)
			{
				name = this.itemData.jobData.GetRankName(this.itemData.nRank);
			}
			this.SetParam("Name", name);
			// An icon ID of zero or below leaves the icon empty.
			int nIconID = ConstData.Instance.jobData[this.itemData.jobData.id].nIconID;
			SpriteRenderer iconRenderer = this.objJobIcon.GetComponent<SpriteRenderer>();
			if (nIconID > 0)
			{
				iconRenderer.sprite = SpriteCorrecter.GetJobIcon(nIconID, false);
			}
			else
			{
				iconRenderer.sprite = null;
			}
			if (!this.itemData.bReset)
			{
				// Uses the same price formula as JobSelect.isEnabled, so rank 2 gives 10 * 10^2 =
				// 1000, which the N0 format shows with the current culture's group separators.
				int nCost = (int)(10f * Mathf.Pow(10f, (float)this.itemData.nRank));
				this.objItem.SetActive(false);
				this.objCredit.SetActive(true);
				this.objPremium.SetActive(false);
				// Only one of the normal and disabled credit objects is active at a time, so the
				// price appears once, in the matching style.
				if (GameData.Instance.selfData.nCredit < nCost)
				{
					this.objParamCredit.SetActive(false);
					this.objParamCreditDisable.SetActive(true);
					this.objParamCreditDisable.ChangeText(nCost.ToString("N0"));
					this.objParamCreditDisable.SetObjectColor(GameColor.MinusValue);
				}
				else
				{
					this.objParamCredit.SetActive(true);
					this.objParamCredit.ChangeText(nCost.ToString("N0"));
					this.objParamCreditDisable.SetActive(false);
				}
				this.objNeedLv.SetActive(false);
				// The required-level panel stays hidden when there is no player. When there is
				// one, the level comes from the grade for this rank, so that grade entry must
				// exist.
				if (this.itemData.playerData != null)
				{
					this.objNeedLv.SetActive(true);
					if (this.itemData.playerData.nLevel < ConstData.Instance.jobGrade[this.itemData.nRank].nEnableLevel)
					{
						this.objParamNeedLvDisable.SetActive(true);
						this.objParamNeedLv.SetActive(false);
						this.objParamNeedLvDisable.ChangeText(string.Empty + ConstData.Instance.jobGrade[this.itemData.nRank].nEnableLevel);
						this.objParamNeedLvDisable.SetObjectColor(GameColor.MinusValue);
					}
					else
					{
						this.objParamNeedLvDisable.SetActive(false);
						this.objParamNeedLv.SetActive(true);
						this.objParamNeedLv.ChangeText(string.Empty + ConstData.Instance.jobGrade[this.itemData.nRank].nEnableLevel);
					}
				}
			}
			else if (!this.itemData.bItem)
			{
				this.objItem.SetActive(false);
				this.objCredit.SetActive(false);
				this.objPremium.SetActive(true);
				// A reset without the reset item shows a fixed premium cost of 25.
				this.objPremiumParam.ChangeText(string.Empty + 25);
				this.objNeedLv.SetActive(false);
			}
			else
			{
				this.objItem.SetActive(true);
				this.objCredit.SetActive(false);
				this.objPremium.SetActive(false);
				this.objNeedLv.SetActive(false);
			}
		}
		else
		{
			this.SetParam("Name", string.Empty);
		}
	}

	/// <summary>
	/// Both overloads write to the text of the first child found under the given name.
	/// </summary>
	private void SetParam(string name, int nValue)
	{
		base.gameObject.FindFromNameInChild(name, int.MaxValue).ChangeText(string.Empty + nValue);
	}

	private void SetParam(string name, string value)
	{
		base.gameObject.FindFromNameInChild(name, int.MaxValue).ChangeText(value);
	}
}
