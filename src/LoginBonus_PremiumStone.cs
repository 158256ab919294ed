/*
 * One of three premium stone slots. Init enables slot N when the matching nPremiumStoneN count is
 * positive, shows the number 5 whatever the count, and picks the slot's sprite.
 */
using UnityEngine;

public class LoginBonus_PremiumStone : LoginBonus_BonusItemBase
{
	public SpriteRenderer			spriteIcon			= null;
	public Sprite[]					spritePremium		= null;

	//================================================================================
	// メソッド
	//================================================================================
	protected override void Init()
	{
		base.Init();

		itemIcon.iconID	= 92;
		int nCount		= 5;

		switch( nIndex )
		{
			case 0:
				isEnable	= GameWorkData.Instance.loginBonus.nPremiumStone1 > 0;
				break;
			case 1:
				isEnable	= GameWorkData.Instance.loginBonus.nPremiumStone2 > 0;
				break;
			case 2:
				isEnable	= GameWorkData.Instance.loginBonus.nPremiumStone3 > 0;
				break;
		}

		objNum.Text		= nCount.ToString();
		// The sprites come in pairs per slot, disabled first and enabled second. For example, an
		// enabled slot 1 uses index 3, so six sprites are required.
		spriteIcon.sprite	= spritePremium[ nIndex * 2 + (isEnable ? 1 : 0) ];
    }
}
