/*
 * Shows one row of the skill-upgrade list: banner, character name, face and the unmet unlock
 * conditions. OnChangeItemData fills these from the bound event and collects condition texts.
 * Update then steps through those texts whenever the AnimationCos counter on the condition object
 * changes.
 */
using UnityEngine;

public class HomeSkillUpgradeSelectItem : SelectDlgItemBase<ConstSkillUpgradeEvent>
{
	private void Update()
	{
		if (this.nConditions > 0)
		{
			AnimationCos animCos = this.objCondition.GetComponent<AnimationCos>();
			int nowCount = animCos.GetNowCount();
			// Each change in the animation counter advances to the next text and wraps to the
			// first after the last, so two texts alternate 0,1,0.
			if (this.nChecker != nowCount)
			{
				this.nChecker = nowCount;
				this.nShowing++;
				if (this.nShowing >= this.nConditions)
				{
					this.nShowing = 0;
				}
				this.objCondition.ChangeText(this.szConditions[this.nShowing]);
			}
			// The sorting order is reapplied every frame so the text keeps drawing at order 11.
			this.objCondition.GetComponent<MeshRenderer>().sortingOrder = 11;
		}
		if (this.objDisableText.activeSelf)
		{
			this.objDisableText.GetComponent<MeshRenderer>().sortingOrder = 11;
		}
	}

	protected override void OnChangeItemData()
	{
		this.eventBannerIcon.resourceID = this.itemData.nBannerID;
		this.boundObject.bound = new Rect(0f, 0f, 5.4f, 1.2f);
		ConstPlayerData constPlayerData = ConstData.Instance.playerData[this.itemData.nPlayerID];
		this.objName.ChangeText(constPlayerData.name);
		this.objFace.faceID = constPlayerData.nImageID;
		bool isCleared = true;
		for (int i = 0; i < this.itemData.nDungeonID.Length; i++)
		{
			if (this.itemData.nDungeonID[i] > 0 && !GameData.Instance.dungeonClearFlags_Normal.IsDungeonClear(this.itemData.nDungeonID[i]))
			{
				isCleared = false;
				break;
			}
		}
		this.nConditions = 0;
		// Condition texts are built only for events not yet cleared; cleared rows show none.
		if (!isCleared)
		{
			for (int j = 0; j < this.itemData.nCondition.Length; j++)
			{
				if (this.itemData.nCondition[j] > 0)
				{
					if (!ConstSkillUpgradeEvent.CheckConditionOk(this.itemData.nPlayerID, this.itemData.nCondition[j], this.itemData.nParam[j]))
					{
						switch (this.itemData.nCondition[j])
						{
						case 1:
							// Condition type 1 shows its parameter minus one; type 2 shows the
							// named dungeon category's name.
							this.szConditions[this.nConditions] = string.Format(StringExtension.Localize("クラスチェンジ{0}段階目で解放"), this.itemData.nParam[j] - 1);
							break;
						case 2:
						{
							ConstDungeonCategory constDungeonCategory = ConstData.Instance.dungeonCategory[this.itemData.nParam[j]];
							this.szConditions[this.nConditions] = string.Format(StringExtension.Localize("{0}魔境クリアで解放"), constDungeonCategory.name);
							break;
						}
						}
						this.nConditions++;
					}
				}
			}
		}
		if (this.nConditions > 0)
		{
			this.objCondition.ChangeText(this.szConditions[0]);
			this.objCondition.SetActive(true);
		}
		else
		{
			this.objCondition.SetActive(false);
		}
	}

	public KTUIBoundObject boundObject;

	public GameObject stillBannerParent;

	public EventBannerIcon eventBannerIcon;

	public FaceIcon objFace;

	public GameObject objName;

	public GameObject objCondition;

	/// <summary>
	/// Number of valid entries in szConditions; 0 hides the condition object.
	/// </summary>
	private int nConditions;

	private int nShowing;

	/// <summary>
	/// Holds up to five condition texts.
	/// </summary>
	private string[] szConditions = new string[5];

	/// <summary>
	/// Starts at -1 so the first counter value read counts as a change.
	/// </summary>
	private int nChecker = -1;
}
