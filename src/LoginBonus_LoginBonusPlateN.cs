/*
 * Fills the daily login plate: title, reward text with an optional icon, the stones still to come,
 * and the days left. UpdateMesh measures the reward text so the icon can be placed left of it.
 */
using UnityEngine;

public class LoginBonus_LoginBonusPlateN : MonoBehaviour {
	public SpriteRenderer	spriteIcon;
	
	public KTUIDrawFont		textTitle;
	public KTUIDrawFont		textParam;
	public KTUIDrawFont		textNext;
	public KTUIDrawFont		textNextDay;
	
	public void Set( string szTitle, string szParam, int nNextStone, int nNextDay ) {
		//『アイコン』で始まる場合、アイコンから差し換える
		textTitle.Text = szTitle;

        Sprite sprite = ConstSponsorData.ConvSprite( ref szParam );
        textParam.Text = szParam;
        textParam.UpdateMesh( false, false );

        if ( sprite != null ) {
            // The offset is added to the current position, moving the icon left by the measured
            // string width plus half the sprite width. The icon is switched on only when a sprite
            // exists.
            spriteIcon.transform.localPosition += new Vector3( -textParam.m_fStringWidth - sprite.rect.width * 0.01f * 0.5f, 0.0f, 0.0f );
            spriteIcon.gameObject.SetActive(true);
            spriteIcon.sprite = sprite;
        }
		
		textNext.Text = string.Format( "貴石{0}個 獲得まであと", nNextStone );
		textNextDay.Text = string.Format( "{0}日".Localize( ), nNextDay );
	}
}
