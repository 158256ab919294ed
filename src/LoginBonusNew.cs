/*
 * Runs the daily login bonus panel. OnAwake picks the speaker and message, either server-supplied
 * text or a stock line, and fills five day slots and three premium stone slots. OnUpdate then
 * plays a timeline driven by fTimeTotal. At 0.5 s it spawns the SpriteStudio animation and plays a
 * sound. From 2.5 s it types the message at 20 characters per second. After a 0.5 s gap it
 * activates each enabled slot 0.5 s apart, and 0.5 s after the last one it shows the close
 * buttons. A mouse press jumps the timeline to its end unless the server message disabled
 * skipping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginBonusNew : ExMonoBehaviour
{
		//================================================================================
		// 定数
		//================================================================================
	const float							fAnimeStart						= 0.5f;
	const float							fAnimeStart2					= 2.5f;
	const float							fGetStart						= 0.5f;
	const float							fGetInterval					= 0.5f;
	const float							fFinishWait						= 0.5f;
	
		//================================================================================
		// インスペクタ
		//================================================================================
	public AudioClip					seLoginBonus					= null;
	public AudioClip					seGetItem						= null;
	public GameObject					prefabEffectGet					= null;

	public ScriptTalkFace				talkFace						= null;
	public KTUIDrawFont					talkText						= null;

	public LoginBonus_BonusItem[]		bonusIcon						= null;
	public LoginBonus_PremiumStone[]	premiumStone					= null;

	public GameObject					objBuyButton					= null;

	public KTUIButton[]					buttonClose						= null;

	public GameObject					prefabLoginBonusAnimation		= null;
	public GameObject					objLoginBonusParent				= null;

	public GameObject					objExistPremium					= null;
	public GameObject					objNotExistPremium				= null;

		//================================================================================
		// メンバー変数
		//================================================================================
	private float						fTimeTotal						= 0.0f;
	private int							nTextLength						= 0;

	public static int					nDebugRand						= 0;// デバッグ用。値が入っている時はランダム値を置き換える

	/// <summary>
	/// isSSAnimeStart ensures the SpriteStudio animation object is spawned only once.
	/// </summary>
	private bool						isSSAnimeStart					= false;
	private EffectSpriteStudio			ssLoginAnimation				= null;

	/// <summary>
	/// Cleared when a server message is shown, so that message cannot be skipped with a mouse
	/// press.
	/// </summary>
	private bool						isSkipEnable					= true;

		//================================================================================
		// メソッド
		//================================================================================
	protected override void OnAwake()
	{
		base.OnAwake();

		LoginBonus bonusData		= GameWorkData.Instance.loginBonus;

		string szMessage			= string.Empty;
		// The server face, name and message are used only when all three are set. The literal
		// backslash-n sequence becomes a newline, and [NAME] becomes the player's name.
		if( bonusData.nUI_FaceID > 0 && bonusData.szUI_FaceName != null && bonusData.szUI_FaceName != string.Empty && bonusData.szUI_Message != null && bonusData.szUI_Message != string.Empty ) {
			talkFace.faceID			= bonusData.nUI_FaceID;
			talkFace.faceName		= bonusData.szUI_FaceName;
			szMessage				= bonusData.szUI_Message.Replace( "\\n" , "\n" );
			szMessage				= szMessage.Replace( "[NAME]" , GameData.Instance.selfData.name );
			
			isSkipEnable			= false;
		} else {
			string szDialog			= string.Empty;
			int nRand				= GameMath.rand( 10 );
			// Through day 10 the random choice is forced to 0, which selects the default speaker
			// with faceID 1. A positive nDebugRand overrides both cases.
			if( bonusData.nDays <= 10 ) {
				nRand				= 0;
			}
			if( nDebugRand > 0 ) {
				nRand				= nDebugRand;
			}
			switch( nRand ) {
				case 1:
					talkFace.faceID		= 9;
					talkFace.faceName	= "石動".Localize();
					szDialog			= "{0}日目の支援物資だ。\n受け取れ。".Localize();
					break;
				case 2:
					talkFace.faceID		= 10;
					talkFace.faceName	= "小夏".Localize();
					szDialog			= "本部から{0}日目の\n支援物資が届いてるよ！".Localize();
					break;
				case 3:
					talkFace.faceID		= 341;
					talkFace.faceName	= "秀吉".Localize();
					szDialog			= "{1}殿。\n{0}日目の贈り物じゃ。".Localize();
					break;
				case 4:
					talkFace.faceID		= 346;
					talkFace.faceName	= "ねね".Localize();
					szDialog			= "{1}さま。\n{0}日目の贈り物です。".Localize();
					break;
				default:
					// In the default branch values below 8 use faceID 1 and the rest use faceID 2.
					if( nRand < 8 ) {
						talkFace.faceID		= 1;
					} else {
						talkFace.faceID		= 2;
					}
					talkFace.faceName	= "まつり".Localize();
					szDialog			= "本部から{0}日目の\n支援物資が届いています。".Localize();
					break;
			}
			// In every stock line {0} is the day count and {1} is the player's name.
			szMessage				= string.Format( szDialog, bonusData.nDays, GameData.Instance.selfData.name );
			// The reward amount shown is nParam1 plus its nParam1Add bonus.
			szMessage				+= string.Format("\n\n{0}".Localize(), ConstSponsorData.GetRewardString( bonusData.loginBonus.type, bonusData.loginBonus.nParam1 + bonusData.loginBonus.nParam1Add, bonusData.loginBonus.nParam2, true ));
		}

		talkText.Text				= szMessage;
		nTextLength					= talkText.totalLength;
		// Starting at zero displayed characters lets OnUpdate type the message in.
		talkText.dispLength		= 0;

		// Slot 0 shows today's bonus and slots 1 to 4 show loginBonusNext[0] to [3], so five icons
		// and at least four next entries are required.
		for( int i = 0; i < 5; ++i )
		{
			bonusIcon[ i ].Set( i );
			if( i == 0 ) {
				bonusIcon[ i ].SetBonus( GameWorkData.Instance.loginBonus.loginBonus );
			} else {
				bonusIcon[ i ].SetBonus( GameWorkData.Instance.loginBonus.loginBonusNext[ i - 1 ] );
			}
		}

		bool bExistPremium			= false;
		for( int i = 0; i < 3; ++i ) {
			premiumStone[ i ].Set( i );

			bExistPremium			= bExistPremium || premiumStone[ i ].IsEnable();
		}

		objBuyButton.SetActive( false );

		objExistPremium.SetActive( false );
		objNotExistPremium.SetActive( true );

		// Makes the escape key act on every close button.
		foreach( var buttonTemp in buttonClose ) {
			buttonTemp.escapeShortcut		= true;
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if( fTimeTotal < fAnimeStart ) {
			fTimeTotal			+= GameMath.DeltaTime();
		} else if( isSSAnimeStart == false ) {
			// On the frame this runs, fTimeTotal does not advance. The animation is parented at
			// 1/100 scale and kept alive after it ends.
			GameObject objLoginBonusAnimation									= Instantiate( prefabLoginBonusAnimation ) as GameObject;
			objLoginBonusAnimation.transform.parent								= objLoginBonusParent.transform;
			objLoginBonusAnimation.transform.localPosition						= Vector3.zero;
			objLoginBonusAnimation.transform.localScale							= new Vector3( 0.01f, 0.01f, 1.0f );
			ssLoginAnimation													= objLoginBonusAnimation.AddComponent<EffectSpriteStudio>();
			ssLoginAnimation.isAutoDelete										= false;
			ssLoginAnimation.nSortingLayerOffset								= 10;

			isSSAnimeStart														= true;

			// A skip before this point found no animation to loop; the huge fTimeTotal reveals it
			// here, so looping starts as soon as the animation exists.
			if( fTimeTotal > 100.0f ) {
				ssLoginAnimation.Play( EffectSpriteStudio.AnimationType.Loop );
			}

			SoundManager.Instance.PlaySE( seLoginBonus );
		} else {
			fTimeTotal			+= GameMath.DeltaTime();

			// Example: a 40-character message types from 2.5 s to 4.5 s. After these subtractions
			// fAnimeTimeTotal equals fTimeTotal - 5.0. At 6.2 s nCount is (int)(1.2 / 0.5) = 2, so
			// the first three enabled slots are active.
			float fAnimeTimeTotal	= fTimeTotal - fAnimeStart2;

			int nDispLength		= GameMath.MinMax( (int)(fAnimeTimeTotal * 20.0f), 0, nTextLength );
			talkText.dispLength	= nDispLength;
			fAnimeTimeTotal		-= (float)nTextLength / 20.0f + fGetStart;

			if( fAnimeTimeTotal >= 0.0f ) {
				int nCount				= (int)(fAnimeTimeTotal / fGetInterval);

				int nIndex				= 0;
				// Only enabled slots advance nIndex, so after the loop it equals the number of
				// enabled slots. Activate ignores repeat calls, so calling it every frame is
				// harmless.
				foreach( LoginBonus_BonusItemBase bonusItem in GetBonusItemList() ) {
					if( bonusItem.IsEnable() ) {
						if( nIndex <= nCount ) {
							bonusItem.Activate( prefabEffectGet, seGetItem );
						}
						nIndex			= nIndex + 1;
					}
				}

				// Once every enabled slot is active, the time since the last activation is
				// measured. Slot 0 is always enabled, so nIndex is at least 1. With 4 enabled
				// slots the buttons appear 1.5 + 0.5 = 2.0 s after the gap ends.
				if( nIndex <= nCount ) {
					fAnimeTimeTotal		-= (float)(nIndex - 1) * fGetInterval;
					if( fAnimeTimeTotal >= fFinishWait ) {
						foreach( var tempButton in buttonClose ) {
							tempButton.gameObject.SetActive( true );
						}
					}
				}
			}
		}
	}
	
	public override void OnMouseEvent_MouseDown( MouseManager_EventParam p )
	{
		if( isSkipEnable ) {
			// The huge value puts every phase past its end on the next update: all text shown, all
			// slots active, and the buttons visible.
			fTimeTotal					= 100000.0f;
			
			if( ssLoginAnimation != null ) {
				ssLoginAnimation.Play( EffectSpriteStudio.AnimationType.Loop );
			}
		}
	}

	/// <summary>
	/// The yield order sets the activation order: the five day slots first, then the three premium
	/// stones.
	/// </summary>
	private IEnumerable GetBonusItemList()
	{
		for( int i = 0; i < 5; ++i ) {
			yield return bonusIcon[ i ];
		}
		
		for( int i = 0; i < 3; ++i ) {
			yield return premiumStone[ i ];
		}
	}
}
