/*
 * Turn labels sit further left, and in the standard table only bit 0 (charge) has an icon, taken
 * from spriteSpecialEffect[0].
 */
using UnityEngine;

public class BattleSpecialEffectDisp_Weapon : BattleSpecialEffectDisp_Root
{
	protected override void Awake()
	{
		base.Awake();

		SetLocalPosition(new Vector3(-0.15f, 0f, 0f));
	}

	protected override Object GetIconObject(int nIconID)
	{
		switch (nIconID)
		{
		case 0:	// 溜め(ビット0)
			return BattleMain.Instance.spriteSpecialEffect[nIconID];

		default:
			return null;
		}
	}
}
