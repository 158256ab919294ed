/*
 * Fills one sponsor plate with its logo, name, reward icon and reward text. For a credit reward
 * with a positive addition, when the player has a premium credit bonus, the plate grows by 0.3 to
 * make room for the premium icon.
 */
using UnityEngine;

public class LoginBonus_SponsorBonusPlate : MonoBehaviour
{
		//================================================================================
		// インスペクタ
		//================================================================================
	public SponsorLogoIcon	sponsorLogo				= null;
	public KTUIDrawFont		textName				= null;
	public SpriteRenderer	spriteRendererRewardIcon = null;
	public KTUIDrawFont		textReward				= null;
	public GameObject		objPremiumIcon			= null;
	public GameObject		objParent				= null;
	public KTUIDrawWindow	window					= null;
	public KTUIBoundObject	boundObject				= null;

		//================================================================================
		// メソッド
		//================================================================================
	public void Set( ConstSponsorData sponsor, LoginBonusOne b ) {
		string rewardString		= ConstSponsorData.GetRewardString( b.type, b.nParam1 + b.nParam1Add, b.nParam2, true );

		sponsorLogo.resourceID	= sponsor.nIconID;
		textName.Text			= sponsor.name;
		// ConvSprite receives the text by ref and may rewrite it, so the text is assigned only
		// after the call.
		Sprite sprite			= ConstSponsorData.ConvSprite( ref rewardString );
		spriteRendererRewardIcon.sprite		= sprite;
		textReward.Text			= rewardString;

		if( b.type == ConstSponsorData.RewardType.Credit && b.nParam1Add > 0 && GameData.Instance.selfData.nPremiumCreditBonus > 0 ) {
			// The window gains 0.3 in height and the contents move up 0.19. The bound drops its
			// lower edge by 0.15 and gains 0.3 in height, so it grows 0.15 on each side around the
			// same centre, and LoginBonus_CategoryNew stacks by the taller height.
			window.size			= window.size + new Vector2( 0.0f, 0.3f );
			objParent.transform.localPosition		= objParent.transform.localPosition + new Vector3( 0.0f, 0.19f, 0.0f );
			objPremiumIcon.SetActive( true );
			boundObject.bound	= new Rect( boundObject.bound.xMin, boundObject.bound.yMin - 0.15f, boundObject.bound.width, boundObject.bound.height + 0.3f );
		}
	}
}
