/*
 * Fills one login bonus plate with a title, a parameter text with an optional leading icon from
 * ConvSprite, and the resource ID for itemIcon. The sprite is assigned even when it is null, which
 * clears any previous icon.
 */
using UnityEngine;

public class LoginBonus_LoginBonusPlate : MonoBehaviour {
	public SpriteRenderer spriteServiceIcon;
	public ItemIcon			itemIcon;
	
	public SpriteRenderer	spriteIcon;
	public KTUIDrawFont		textTitle;
	public KTUIDrawFont		textParam;
	
	public void Set( string szTitle, string szParam, int nIconID ) {
		textTitle.Text = szTitle;

        Sprite sprite = ConstSponsorData.ConvSprite( ref szParam );
        spriteIcon.sprite = sprite;
        textParam.Text = szParam;

        //nIDがある場合はテーブルから
        itemIcon.resourceID = nIconID;
	}
}
