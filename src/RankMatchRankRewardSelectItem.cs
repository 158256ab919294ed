/*
 * Draws one rank match rank reward row. The first entry of a rank gets a rank plate sprite; other
 * entries hide the plate and move the row's layout. It then shows an icon, text lines and an
 * amount chosen by reward type. Rows whose rank is not the user's top rank are greyed out.
 */
using UnityEngine;

public class RankMatchRankRewardSelectItem : SelectDlgItemBase<RankMatchRankRewardSelect.Item> {
	public GameObject objPlateParent;
	public GameObject objRank;
	public GameObject objTopText;
	public GameObject objMidText;
	public GameObject objBotText;
	public GameObject objNum;
	public GameObject objItemIcon;
	public GameObject objResourceIcon;

	private void EraseRankPlate() {
		objRank.SetActive(false);

		// Hiding the plate also moves the plate parent and sets the row's bound to 6 by 0.9.
		objPlateParent.transform.localPosition = new Vector3(0.0f, 0.36f, 1.0f);
		this.GetComponent<KTUIBoundObject>().bound = new Rect(0,0,6, 0.9f);
	}

	protected override void OnChangeItemData() {
		SpriteRenderer iconSprite = null;

		if( itemData.isFirst ) {
			iconSprite = objRank.GetComponent< Renderer >() as SpriteRenderer;
            iconSprite.sprite = SpriteCorrecter.GetRankMatchRankSprite(itemData.data.nRank);
        } else {
			EraseRankPlate();
        }

		// All optional parts are hidden first, so each case below enables only what it uses. A
		// LoginBonus whose consumable is missing shows only the amount.
		objItemIcon.SetActive(false);
		objResourceIcon.SetActive(false);
		objTopText.SetActive(false);
		objMidText.SetActive(false);
		objBotText.SetActive(false);

		switch( itemData.data.eRewardType ) {
		case ConstRankMatchRankReward.RewardType.LoginBonus:
			ConstConsumablesData cd = ConstData.Instance.consumablesData[itemData.data.nRewardID];
			if( cd != null ) {
				objItemIcon.SetActive(true);
				objItemIcon.GetComponentInChildren< ItemIcon >().iconID = cd.nKind;

				objTopText.SetActive(true);
				objBotText.SetActive(true);

				objTopText.ChangeText(StringExtension.Localize("毎日ログインボーナス："));
				objBotText.ChangeText(cd.name);
			}

			// N0 adds group separators, e.g. 12000 shows as 12,000 in a culture that uses commas.
			objNum.ChangeText(itemData.data.nRewardNum.ToString("N0"));
			break;
		case ConstRankMatchRankReward.RewardType.CreditBonus:
			objResourceIcon.SetActive(true);
			objResourceIcon.GetComponentInChildren<ItemIcon>().iconID = 91;

			objTopText.SetActive(true);
			objBotText.SetActive(true);

			objTopText.ChangeText(StringExtension.Localize("戦闘、スポンサーからの"));
			objBotText.ChangeText(StringExtension.Localize("取得クレジット上昇"));

			// The credit bonus amount is shown as a percentage, e.g. 5 gives "5%".
			objNum.ChangeText(string.Format("{0}%", itemData.data.nRewardNum));
			break;
		case ConstRankMatchRankReward.RewardType.SponsorSlot:
			objItemIcon.SetActive(true);
    		objItemIcon.GetComponentInChildren<ItemIcon>().iconID = 180;
			objMidText.SetActive(true);
			objMidText.ChangeText(StringExtension.Localize("追加スポンサー枠"));
			objNum.ChangeText(itemData.data.nRewardNum.ToString("N0"));
			break;
		}

        // iconSprite is set only for isFirst rows, so only plates that are shown get tinted. The
        // disabler is on and the tint grey when this rank differs from nUserTopRank.
        if (itemData.data.nRank != GameWorkData.Instance.rankMatchEvent.nUserTopRank)
        {
            objDisabler.SetActive(true);

            if (iconSprite != null) {
                iconSprite.color = Color.grey;
            }
        } else {
            objDisabler.SetActive(false);

            if (iconSprite != null) {
                iconSprite.color = Color.white;
            }
        }
	}
}
