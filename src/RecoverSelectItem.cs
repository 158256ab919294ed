/*
 * Fills one row of the recovery selection list for one of three kinds of entry. A null entry shows
 * the stone icon, the player's current stone count and a recovery text. The video-ad pseudo item,
 * ID 99999, shows the ad icon, the energy it grants and how many views remain today. Any other
 * consumable shows its icon, its count against its stack limit, and its recovery effect. The
 * explain text's designed position is saved in Awake, so that rows which the ad entry has shifted
 * sideways can be put back when they later show another entry.
 */
using UnityEngine;

public class RecoverSelectItem : SelectDlgItemBase<ConsumableData>
{
	public GameObject objectIcon;

	private ConsumableFrame_SS consumableFrameSS;

	public GameObject objectItemName;

	public GameObject objectItemNum;

	public GameObject objectItemExplain;

	public GameObject objectItemExplainSub;

	public GameObject objStoneIcon;

	public GameObject objVideoAdsIcon;

	/// <summary>
	/// Designed position of the explain text. The stone and consumable entries restore it because
	/// the ad entry moves the text sideways.
	/// </summary>
	private Vector3 objectItemExplainLocalPos = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Saves the position before AwakeBase runs and before any entry has moved the text.
	/// </summary>
	private void Awake()
	{
		if (null != objectItemExplain)
		{
			objectItemExplainLocalPos = objectItemExplain.transform.localPosition;
		}
		AwakeBase();
	}

	private void Update()
	{
	}

	protected override void OnChangeItemData()
	{
		// A null entry uses the stone icon and shows the current stone count. The name line shows
		// emptyString, or is hidden when it is null.
		if (itemData == null)
		{
			objectIcon.SetActive(false);
			objStoneIcon.SetActive(true);
			objVideoAdsIcon.SetActive(false);
			if (emptyString != null)
			{
				objectItemName.ChangeText(emptyString);
				objectItemName.SetActive(true);
			}
			else
			{
				objectItemName.SetActive(false);
			}
			objectItemNum.ChangeText(GameData.Instance.selfData.nStone.ToString());
			objectItemNum.SetActive(true);
			objectItemExplain.ChangeText(StringExtension.Localize("霊力100％回復"));
			objectItemExplain.SetActive(true);
			objectItemExplain.transform.localPosition = objectItemExplainLocalPos;
			objectItemExplainSub.SetActive(false);
		}
		else if (itemData.nID == 99999)
		{
			objectIcon.SetActive(false);
			objStoneIcon.SetActive(false);
			objVideoAdsIcon.SetActive(true);
			if (emptyString != null)
			{
				objectItemName.ChangeText(emptyString);
				objectItemName.SetActive(true);
			}
			else
			{
				objectItemName.SetActive(false);
			}
			objectItemNum.SetActive(false);
			int nRemain = GameData.Instance.serverDefineData.video_ads_max_day_count - GameData.Instance.selfData.nVideoAdsWatchCount;
			objectItemExplain.ChangeText(string.Format(StringExtension.Localize("霊力{0}回復"), GameData.Instance.serverDefineData.video_ads_get_energy));
			objectItemExplain.SetActive(true);
			objectItemExplainSub.ChangeText(string.Format(StringExtension.Localize("(本日 あと{0}回)"), nRemain));
			objectItemExplainSub.SetActive(true);
			// Remaining views are coloured as a plus value when above zero; for example, a daily
			// max of 3 with 3 watched gives 0, which shows in the minus colour.
			if (0 < nRemain)
			{
				GameObjectExtension.SetObjectColor(objectItemExplainSub, GameColor.PlusValue);
			}
			else
			{
				GameObjectExtension.SetObjectColor(objectItemExplainSub, GameColor.MinusValue);
			}
			// The main and sub texts sit side by side and are centred as a pair. Both meshes are
			// updated after the text change and before their widths are read. With widths 100 and
			// 60 and scale 1, the total is 160, so the main text moves to -30 and the sub text to
			// +50.
			KTUIDrawFont fontExplain = objectItemExplain.GetComponent<KTUIDrawFont>();
			KTUIDrawFont fontExplainSub = objectItemExplainSub.GetComponent<KTUIDrawFont>();
			fontExplain.UpdateMesh(false);
			fontExplainSub.UpdateMesh(false);
			float fWidth = fontExplain.m_fStringWidth + fontExplainSub.m_fStringWidth;
			float fOffset = (fontExplain.m_fStringWidth - fWidth) * fontExplain.transform.lossyScale.x * 0.5f;
			float fOffsetSub = (fontExplainSub.m_fStringWidth - fWidth) * fontExplain.transform.lossyScale.x * 0.5f * -1f;
			objectItemExplain.transform.localPosition = new Vector3(fOffset, objectItemExplain.transform.localPosition.y, objectItemExplain.transform.localPosition.z);
			objectItemExplainSub.transform.localPosition = new Vector3(fOffsetSub, objectItemExplainSub.transform.localPosition.y, objectItemExplainSub.transform.localPosition.z);
		}
		else
		{
			// An ordinary consumable, whose count is shown against the stack limit from ConstData,
			// for example "3/99".
			objectIcon.SetActive(true);
			objStoneIcon.SetActive(false);
			objVideoAdsIcon.SetActive(false);
			// The frame's own count and new badge are cleared because objectItemNum shows the
			// count.
			consumableFrameSS = objectIcon.GetComponent<ConsumableFrame_SS>();
			consumableFrameSS.consumableData = itemData;
			consumableFrameSS.SetNum(0);
			consumableFrameSS.SetNew(false);
			objectItemName.ChangeText(itemData.name);
			objectItemName.SetActive(true);
			objectItemNum.ChangeText($"{itemData.nNum}/{ConstData.Instance.consumablesData[itemData.nID].nEnableStackNum}");
			// Only a count of zero is recoloured here.
			if (itemData.nNum == 0)
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindTextObject(objectItemNum), GameColor.MinusValue);
			}
			objectItemNum.SetActive(true);
			string text = string.Empty;
			// Other effects leave the explain text empty. RecoverSelectMain.isAdd already drops
			// items whose ConstData effect is not fixed or percent recovery.
			switch (itemData.consumable.eUseEffect)
			{
			case ConstConsumablesUseData.UseEffect.RecoverFix:
				text = string.Format(StringExtension.Localize("霊力{0}回復"), itemData.consumable.nUseParam);
				break;
			case ConstConsumablesUseData.UseEffect.RecoverPercent:
				text = string.Format(StringExtension.Localize("霊力{0}％回復"), itemData.consumable.nUseParam);
				break;
			}
			objectItemExplain.ChangeText(text);
			objectItemExplain.SetActive(true);
			objectItemExplain.transform.localPosition = objectItemExplainLocalPos;
			objectItemExplainSub.SetActive(false);
		}
	}
}
