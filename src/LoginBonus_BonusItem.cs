/*
 * One day slot in the login bonus row. Set calls Init, which labels slot 0 as today and marks it
 * enabled, labels slot 1 as next, and hides the label on later slots; an arrow shows on the first
 * four. SetBonus must follow Set, because Init resets the icon to 92 and SetBonus then picks the
 * icon and number for the reward. Slots after 0 stay disabled, so LoginBonusNew activates only
 * today's slot.
 */
using UnityEngine;

public class LoginBonus_BonusItem : LoginBonus_BonusItemBase
{
	public KTUIDrawFont			objDay			= null;

	public GameObject			objArrow		= null;

	//================================================================================
	// メソッド
	//================================================================================
	public void SetBonus( LoginBonusOne bonus )
	{
		// Slots after today show the amount divided by 100 with integer truncation, except credit
		// and friend points, which show the full sum. Example: a stone reward of 500 shows 5 in
		// slot 2 and 500 in slot 0.
		int nParam								= bonus.nParam1 + bonus.nParam1Add;
		if( nIndex > 0 ) {
			nParam								/= 100;
		}

		switch( bonus.type )
		{
			case ConstSponsorData.RewardType.EmployTicket:
				{
					itemIcon.iconID			= 93;
				}
				break;
			case ConstSponsorData.RewardType.Credit:
				{
					itemIcon.iconID			= 91;
					nParam					= bonus.nParam1 + bonus.nParam1Add;
				}
				break;
			case ConstSponsorData.RewardType.FriendPoint:
				{
					itemIcon.iconID			= 96;
					nParam					= bonus.nParam1 + bonus.nParam1Add;
				}
				break;
			case ConstSponsorData.RewardType.Stone:
				{
					itemIcon.iconID			= 92;
				}
				break;
			case ConstSponsorData.RewardType.Item:
				{
					// For an item reward the icon is the kind of the consumable indexed by
					// nParam2.
					itemIcon.iconID			= ConstData.Instance.consumablesData[ bonus.nParam2 ].nKind;
				}
				break;
		}

		objNum.Text								= nParam.ToString();
    }

	protected override void Init()
	{
		base.Init();

		objArrow.SetActive( nIndex < 4 );
		
		switch( nIndex )
		{
			case 0:
				{
					objDay.Text				= "本日".Localize();
	
					isEnable				= true;
				}
				break;
			case 1:
				{
					objDay.Text				= "次回".Localize();
				}
				break;
			default:
				{
					objDay.gameObject.SetActive( false );
				}
				break;
		}
		
		itemIcon.iconID							= 92;
    }
}
