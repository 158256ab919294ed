/*
 * Builds a vertically stacked, animated list of login bonus or sponsor rewards under objListParent
 * and lets the user drag-scroll it. CreateBonusList slides any previous list root away, creates a
 * new root at the top of the screen, and runs a coroutine that lays out plates, category headers
 * and text rows from the top down. Each Add method takes the current y, places its object below
 * it, and returns the next y, while a growing delay staggers the AnimationSlide added to every
 * item. OnUpdate adds a mouse collider once all animations have ended and, until the first drag,
 * eases the list up so its lowest item meets the bottom of the screen. OnSliding clamps drags
 * between the top and bottom limits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginBonusList : CameraBase
{
	//====================================================================================
	//  enumeration
	//====================================================================================
	//タイプが何を示すか
	public enum BonusType
	{
		None=0,
		LoginBonus=1,
		Sponsor,
		Finish,
	}
	protected enum PosX_ID
	{
		Left,
		Left2,
		Center,
		Right,
	}
	protected enum Scale_ID
	{
		TitleL,
		Title,
		Normal,
		Additional,
	}

	//====================================================================================
	//  Work
	//====================================================================================
	public ArrayList animationArray = new ArrayList();
	//====================================================================================
	//  Inspector
	//====================================================================================
	public GameObject loginBonusPlatePrefab;
	public GameObject loginBonusPlateNPrefab;
	public GameObject loginBonusCategoryPrefab;
	public GameObject sponsorBonusPlatePrefab;

	public GameObject objListParent;
	/// <summary>
	/// Root of the list currently shown; all plates and texts are children of it, so scrolling only
	/// moves this object.
	/// </summary>
	public GameObject parentObject{ get; set; }

	//====================================================================================
	//  function
	//====================================================================================
	protected override void OnAwake()
	{
		base.OnAwake( );
	}
	protected override void OnStart( )
	{
		base.OnStart( );
	}

	public void CreateBonusList( LoginBonusList.BonusType bonusType ) {

		if( parentObject != null )
		{
			//親がいたら隠す。
			HomeOverlayUI_Slide kSlide = parentObject.AddComponent<HomeOverlayUI_Slide>();
			if (kSlide != null)
			{
				kSlide.SetAnime(HomeOverlayUI_Slide.Anime.CloseNext);
			}
		}

		parentObject = objListParent.CreateChildObject("Parent");
		// Starting at screenRect.yMax puts the top of the list at the top edge of the screen,
		// which OnSliding also uses as the upper clamp.
		parentObject.transform.localPosition = new Vector3 (0.0f, screenRect.yMax, 1.0f);
		StartCoroutine( CreateBonusList_Inside( bonusType ) );
	}
	/// <summary>
	/// Returns false when there is no login bonus data. LoginBonus is then always available,
	/// Sponsor depends on ProgressManager, and any other type returns false.
	/// </summary>
	public bool IsBonusExist( LoginBonusList.BonusType bonusType ) {
		if (GameWorkData.Instance.loginBonus != null) {
			switch( bonusType ) {
			case LoginBonusList.BonusType.LoginBonus:
				return true;
			case LoginBonusList.BonusType.Sponsor:
                return ProgressManager.IsSponsorEnabled();
			}
		}
		return false;
	}

	IEnumerator CreateBonusList_Inside( LoginBonusList.BonusType bonusType ) {
		if (GameWorkData.Instance.loginBonus != null) {
			LoginBonus bon = GameWorkData.Instance.loginBonus;	//流石に長い！
			
			// Despite its name, fTime carries the running y position, starting 0.2 below the root.
			// fDelay is the animation delay, and it grows by 0.2 for each item so items slide in
			// one after another.
			float fTime = -0.2f;
			float fDelay = 0.00f;
			if( bonusType == LoginBonusList.BonusType.LoginBonus ) {
				fTime = AddLoginPlateN( string.Format( "ログイン {0}日目".Localize( ), bon.nDays ), ConstSponsorData.GetRewardString( bon.loginBonus.type, bon.loginBonus.nParam1 + bon.loginBonus.nParam1Add, bon.loginBonus.nParam2, true ), bon.nNextStoneNum, bon.nNextStone, LoginBonusList.PosX_ID.Left, fTime, fDelay );

				fDelay += 0.2f;
				//premiumserviceが付いている場合はそれ用のparamを追加する
				for (int i = 0; i < 3; ++i) {
					int nStone = 0;
					int iconID = 0;
					switch(i) {
					case 0:
						nStone = bon.nPremiumStone1;
						iconID = 102;
						break;
					case 1:
						nStone = bon.nPremiumStone2;
						iconID = 103;
						break;
					case 2:
						nStone = bon.nPremiumStone3;
						iconID = 104;
						break;
					}
					if (nStone > 0) {
						fTime = AddLoginPlate (GameFuncs.GetPremiumServiceName( i ), ConstSponsorData.GetRewardString (ConstSponsorData.RewardType.Stone, nStone, 0, true), LoginBonusList.PosX_ID.Left, fTime, fDelay, iconID);
						fDelay += 0.2f;
					}
				}
			}

            if (ProgressManager.IsSponsorEnabled() && bonusType == LoginBonusList.BonusType.Sponsor) {
				// AddCategory advances y by ref past its header. The matching Finish call below
				// stretches the header window over the rows added in between.
				LoginBonus_Category titleSponsor = AddCategory( "契約パートナー".Localize( ), LoginBonusList.PosX_ID.Left, ref fTime, fDelay );
				fDelay += 0.35f;
				
				bool isExist = false;
				// Sponsor entries are paired with the ID array by index. An entry is skipped when
				// its index is past the ID array, its ID is zero or less or outside sponsorData,
				// or the entry itself is null.
				if( bon.loginBonusSponsor != null && bon.loginBonusSponsorID != null ) 
				for( int i = 0; i < bon.loginBonusSponsor.Length; i++ ) {
					if( i < bon.loginBonusSponsorID.Length && bon.loginBonusSponsorID[i] > 0 && bon.loginBonusSponsorID[i] < ConstData.Instance.sponsorData.Length ) {
						ConstSponsorData spo = ConstData.Instance.sponsorData[bon.loginBonusSponsorID[i]];
						
						if( bon.loginBonusSponsor[i] != null ) {
							LoginBonusOne one = bon.loginBonusSponsor[i];
							fTime = AddSponsorPlate( spo, one, LoginBonusList.PosX_ID.Right, fTime, fDelay );
							fDelay += 0.2f;
							isExist = true;
						}
					}
				}
				// When every entry was skipped, a single placeholder row keeps the category from
				// being empty.
				if( !isExist ) {
					fTime = AddText( "提供物なし".Localize( ), LoginBonusList.PosX_ID.Right, fTime, LoginBonusList.Scale_ID.Normal, fDelay );
				}
				fTime = titleSponsor.Finish( fTime );
				fDelay += 0.15f;
				
				//まだ支援が何もない時は出さない
				if( bon.nNumSponsor > 0 ) {
					LoginBonus_Category titleTotalSponsor = AddCategory( "支援金合計".Localize( ), LoginBonusList.PosX_ID.Left, ref fTime, fDelay );
					fDelay += 0.35f;
					
					// Pulls the first row 0.08 up, closer to the header.
					fTime -= 0.08f;		//微調整
					if( bon.nDailyCredit > 0 ) {
						fTime = AddText( string.Format( "クレジット {0}".Localize( ), bon.nDailyCredit.ToString( "N0" ) ), LoginBonusList.PosX_ID.Right, fTime, LoginBonusList.Scale_ID.Normal, fDelay );
						fDelay += 0.2f;
						if( bon.nDailyCreditAdd > 0 ) {
							// Passing 0.1 as the limit makes AddText fit the text into a width of
							// |2.76 − 0.1| = 2.66 from the right column, divided by scale 1.0.
							fTime = AddText( string.Format( "+{0}", bon.nDailyCreditAdd.ToString( "N0" ) ), LoginBonusList.PosX_ID.Right, fTime, LoginBonusList.Scale_ID.Additional, fDelay, 0.1f );
							fDelay += 0.2f;
						}
					}else {
						fTime = AddText( "提供物なし".Localize( ), LoginBonusList.PosX_ID.Right, fTime, LoginBonusList.Scale_ID.Normal, fDelay );
					}
					
					fTime = titleTotalSponsor.Finish( fTime );
				}
			}
		}
		// All layout happens synchronously before this single yield, so the whole list exists
		// after the first frame of the coroutine.
		yield return null;
	}

	/// <summary>
	/// Centres the header half its height below fY. category.Set then moves fY to where the first
	/// row under it begins, and the new y is returned through the ref parameter.
	/// </summary>
	LoginBonus_Category AddCategory( string text, LoginBonusList.PosX_ID posX, ref float fY, float fTime ) {
		GameObject obj = GameObject.Instantiate( loginBonusCategoryPrefab ) as GameObject;
		obj.ToChildObject( parentObject );
		
		Rect rect = obj.GetBound( false );
		fY -= rect.height * 0.5f;
		obj.transform.localPosition = new Vector3( 0.0f, fY, 0.0f );
		
		LoginBonus_Category category = obj.GetComponent<LoginBonus_Category>( );
		fY = category.Set( text, fY );
		
		AddAnimation( obj, posX, fTime );
		
		return category;
	}
	
	/// <summary>
	/// The column chooses x, anchor and icon pivot, and Scale_ID chooses the text scale. The
	/// returned y drops by fScale × 0.3 + 0.04, so a Normal row at scale 1.2 moves down 0.4.
	/// </summary>
	float AddText( string text, LoginBonusList.PosX_ID posX, float fY, LoginBonusList.Scale_ID scaleID, float fTime, float fLimit = float.MaxValue ) {
		float  fX       = 0.0f;
		float  fScale   = 1.5f;
		TextAnchor eAnchor = TextAnchor.UpperCenter;
		float  fPivot      = 0.0f;
		
		//『アイコン』で始まる場合、アイコンから差し換える
		Sprite sprite = ConstSponsorData.ConvSprite( ref text );
		
		switch( posX ) {
		case LoginBonusList.PosX_ID.Left:
			fX       = -2.76f;
			eAnchor  = TextAnchor.UpperLeft;
			fPivot   = 0.0f;
			break;
		case LoginBonusList.PosX_ID.Left2:
			fX       = -2.36f;
			eAnchor  = TextAnchor.UpperLeft;
			fPivot   = 0.0f;
			break;
		case LoginBonusList.PosX_ID.Center:
			fX       = 0.0f;
			eAnchor  = TextAnchor.UpperCenter;
			fPivot   = 0.5f;
			break;
		case LoginBonusList.PosX_ID.Right:
			fX       = 2.76f;
			eAnchor  = TextAnchor.UpperRight;
			fPivot   = 1.0f;
			break;
		}
		bool isLimit = false;
		// The limit is given as an x position and is turned into a width from the column's x. Only
		// then is rect resizing turned on.
		if( fLimit != float.MaxValue ) {
			fLimit = Mathf.Abs( fX - fLimit );
			isLimit = true;
		}
		
		Color color = Color.white;
		
		switch( scaleID ) {
		case LoginBonusList.Scale_ID.TitleL:
			fScale = 2.0f;
			break;
		case LoginBonusList.Scale_ID.Title:
			fScale = 1.5f;
			break;
		case LoginBonusList.Scale_ID.Normal:
			fScale = 1.2f;
			break;
		case LoginBonusList.Scale_ID.Additional:
			fScale = 1.0f;
			color  = new Color( 1.0f, 0.7254902f, 0.0f, 1.0f );
			break;
		}
		
		GameObject obj = parentObject.CreateChildObject("Text");
		obj.transform.localPosition = new Vector3( fX, fY, 0.0f );
		obj.transform.localScale    = new Vector3( fScale, fScale, 1.0f );
		
		KTUIDrawFont font = obj.AddTextComponect( text );
		font.eAnchor      = eAnchor;
		font.eAlignment   = TextAlignment.Left;
		font.eFontType    = FontType.Number;
		font.cTextColor   = color;
		if( isLimit ) {
			font.IsUseRect    = true;
			font.eRectType    = KTUIDrawFontSetting.RectType.Resize;
			font.cTextRect    = new Vector3( fLimit / fScale, 1.0f, 0.0f );
		}
		font.UpdateMesh( );

		//『アイコン』が始まっているなら差し換える
		if( sprite != null ) {
			//アイコンの位置を調整し、前置する
			GameObject child = obj.CreateChildObject( "Text" );
			Bounds fontOnToMeshBounds = font.GetMesh().bounds;
			// Sprite pixel sizes are scaled by 0.01. The icon sits left of the text by the pivot
			// fraction of the mesh width plus a 0.1 gap, plus half the sprite width. For a
			// right-anchored row, pivot 1 puts it before the whole string.
			child.transform.localPosition = new Vector3( -fPivot * ( fontOnToMeshBounds.size.x + 0.1f ) - sprite.rect.width * 0.5f * 0.01f, fontOnToMeshBounds.center.y, 0.0f );
			child.transform.localScale    = new Vector3( 1.0f, 1.0f, 1.0f );
			SpriteRenderer render = child.AddSpriteRenderer( );
			render.sprite = sprite;
			//Textの位置を調整
			switch( posX ) {
			case LoginBonusList.PosX_ID.Left:
			case LoginBonusList.PosX_ID.Left2:
				obj.transform.localPosition = new Vector3( obj.transform.localPosition.x + sprite.rect.width * 0.01f, obj.transform.localPosition.y, obj.transform.localPosition.z );
				break;
			case LoginBonusList.PosX_ID.Center:
				obj.transform.localPosition = new Vector3( obj.transform.localPosition.x + sprite.rect.width * 0.01f * 0.5f, obj.transform.localPosition.y, obj.transform.localPosition.z );
				break;
			}
		}
		
		AddAnimation( obj, posX, fTime );
		
		fY -= fScale * 0.3f + 0.04f;
		
		return fY;
	}
	
	/// <summary>
	/// Places a sprite half its height below fY. The pivot shifts x by a fraction of the sprite
	/// width: +0.5 on the left columns, −0.5 on the right, and none in the centre. The returned y
	/// is lowered by the sprite height plus 0.04.
	/// </summary>
	float AddSprite( Sprite sprite, LoginBonusList.PosX_ID posX, float fY, float fTime ) {
		float fX = 0.0f;
		float fPivot = 0.5f;
		switch( posX ) {
		case LoginBonusList.PosX_ID.Left:
			fX = -2.76f;
			fPivot = 0.5f;
			break;
		case LoginBonusList.PosX_ID.Left2:
			fX = -2.36f;
			fPivot = 0.5f;
			break;
		case LoginBonusList.PosX_ID.Center:
			fX = 0.0f;
			fPivot = 0.0f;
			break;
		case LoginBonusList.PosX_ID.Right:
			fX = 2.76f;
			fPivot = -0.5f;
			break;
		}
		GameObject obj = parentObject.CreateChildObject("Sprite");
		SpriteRenderer render = obj.AddSpriteRenderer( );
		render.sprite = sprite;
		obj.transform.localPosition = new Vector3( fX + sprite.rect.width * 0.01f * fPivot, fY - sprite.rect.height * 0.01f * 0.5f, 0.0f );
		
		AddAnimation( obj, posX, fTime );
		
		fY -= sprite.rect.height * 0.01f + 0.04f;
		
		return fY;
	}
	
	/// <summary>
	/// Like the other plate builders, this centres the prefab half its bound height below fY and
	/// returns fY lowered by the full height plus a 0.04 gap.
	/// </summary>
	float AddLoginPlateN( string title, string param, int nextStoneNum, int nextStone,LoginBonusList.PosX_ID posX, float fY, float fTime ) {
		GameObject obj = GameObject.Instantiate( loginBonusPlateNPrefab ) as GameObject;
		obj.ToChildObject( parentObject );
		
		Rect rect = obj.GetBound( false );
		obj.transform.localPosition = new Vector3( 0.0f, fY - rect.height * 0.5f, 0.0f );
		
		LoginBonus_LoginBonusPlateN plate = obj.GetComponent<LoginBonus_LoginBonusPlateN>( );
		plate.Set ( title, param, nextStoneNum, nextStone );
		
		AddAnimation( obj, posX, fTime );
		
		fY -= rect.height + 0.04f;
		
		return fY;
	}
	float AddLoginPlate( string title, string param, LoginBonusList.PosX_ID posX, float fY, float fTime , int nIconID ) {
		GameObject obj = GameObject.Instantiate( loginBonusPlatePrefab ) as GameObject;
		obj.ToChildObject( parentObject );
		
		Rect rect = obj.GetBound( false );
		obj.transform.localPosition = new Vector3( 0.0f, fY - rect.height * 0.5f, 0.0f );
		
		LoginBonus_LoginBonusPlate plate = obj.GetComponent<LoginBonus_LoginBonusPlate>( );
		plate.Set ( title, param, nIconID );
		
		AddAnimation( obj, posX, fTime );
		
		fY -= rect.height + 0.04f;
		
		return fY;
	}
	/// <summary>
	/// Unlike the login plates, no 0.04 gap is subtracted, so consecutive sponsor plates touch.
	/// </summary>
	float AddSponsorPlate( ConstSponsorData sponsor, LoginBonusOne bonus, LoginBonusList.PosX_ID posX, float fY, float fTime ) {
		GameObject obj = GameObject.Instantiate( sponsorBonusPlatePrefab ) as GameObject;
		obj.ToChildObject( parentObject );
		
		Rect rect = obj.GetBound( false );
		obj.transform.localPosition = new Vector3( 0.0f, fY - rect.height * 0.5f, 0.0f );
		
		LoginBonus_SponsorBonusPlate plate = obj.GetComponent<LoginBonus_SponsorBonusPlate>( );
		plate.Set ( sponsor, bonus );
		
		AddAnimation( obj, posX, fTime );
		
		fY -= rect.height;
		
		return fY;
	}

	/// <summary>
	/// Items on the left and centre columns slide in from 6.4 units to the left, and right-column
	/// items from 6.4 units to the right. All of them fade in from transparent over 0.5 s after
	/// their delay.
	/// </summary>
	AnimationSlide AddAnimation( GameObject obj, LoginBonusList.PosX_ID posX, float fTime ) {
		AnimationSlide anime = obj.AddComponent<AnimationSlide>( );
		anime.animeDelay  = fTime;
		anime.animeLength = 0.50f;
		anime.se_Slide    = SE_ID.Global_Scroll;
		switch( posX ) {
		case LoginBonusList.PosX_ID.Left:
		case LoginBonusList.PosX_ID.Left2:
		case LoginBonusList.PosX_ID.Center:
			anime.posAnime = new Vector2( -6.40f, 0.0f );
			break;
		case LoginBonusList.PosX_ID.Right:
			anime.posAnime = new Vector2(  6.40f, 0.0f );
			break;
		}
		anime.isColorAnime = true;
		anime.colorAnime   = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
		anime.FinishAnime( );
		anime.UpdateProcess( );
		
		animationArray.Add( anime );
		return anime;
	}

	// Update is called once per frame
	protected override void OnUpdate( ) {
		base.OnUpdate( );
		// Nothing happens until CreateBonusList has made a root.
		if( parentObject == null ) {
			return;
		}
		float fMinY = fGetMinY( );
		// The collider is added only once, after every slide animation has ended, and only if the
		// list was found to overflow the screen. A list that fits never becomes draggable.
		if( isAnimeFinish( ) && !isCreateCollider ) {
			if( isEnableScroll ) {
				//アニメーションが終わってそのまま他のオブジェクトを動かしちゃうと、新規作成の時にコリジョンがぶつからない。
				MouseCollider col = gameObject.AddComponent<MouseCollider>( );
				col.size = new Vector2( screenRect.width, screenRect.height );
			}
			isCreateCollider = true;
		}
		if( !isMove ) {
			// Runs only until the first drag, because isMove is never reset. While the lowest item
			// is below the bottom edge, the root eases toward alignment.
			if( fMinY + parentObject.transform.localPosition.y < -screenRect.height * 0.5f ) {
				//画面外に出てたら、画面内の下端を揃える。
				isEnableScroll = true;
				
				float d = -screenRect.height * 0.5f - fMinY;
				// Moves a fraction 1 − 0.01^(dt/0.5) of the remaining distance each frame, so 99%
				// of the gap closes in 0.5 s whatever the frame rate; a dt of 0.25 closes 90%.
				d = parentObject.transform.localPosition.y + ( d - parentObject.transform.localPosition.y ) * ( 1.0f - Mathf.Pow( 0.01f, GameMath.DeltaTime( ) / 0.5f ) );
				parentObject.transform.localPosition = new Vector3( parentObject.transform.localPosition.x, d, parentObject.transform.localPosition.z );
			}
		}
	}
	private bool isCreateCollider = false;
	private bool isEnableScroll = false;
	
	/// <summary>
	/// Returns true for an empty list as well, and null entries are ignored.
	/// </summary>
	public bool isAnimeFinish( ) {
		int i, num = animationArray.Count;
		for( i = 0; i < num; i++ ) {
			AnimationSlide a = animationArray[i] as AnimationSlide;
			if( a != null ) {
				if( !a.isFinish ) {
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Returns the lowest bottom edge, in root-local y, of the items whose animation has started.
	/// Because it starts at 0, the result is never above the root.
	/// </summary>
	public float fGetMinY( ) {
		int i, num = animationArray.Count;
		float d = 0.0f;
		for( i = 0; i < num; i++ ) {
			AnimationSlide a = animationArray[i] as AnimationSlide;
			if( a != null && a.isStart ) {
				Rect r = a.gameObject.GetBound( true, false );
				float f = a.transform.localPosition.y + r.yMin;
				if( f < d ) {
					d = f;
				}
			}
		}
		return d;
	}
	
	bool isMove = false;
	//スライド検証
	public void OnSliding( MouseManager_EventParam p ) {
		
		float targetY = parentObject.transform.localPosition.y + p.vectDrag.y;
		float fMinY = fGetMinY( );
		if( targetY < screenRect.yMax ) {
			//戻し範囲に入っている
			targetY = screenRect.yMax;
		}else if( fMinY + targetY > -screenRect.height * 0.5f ) {
			//画面より下に付いた(上に戻す)
			targetY = -screenRect.height * 0.5f - fMinY;
		}
		
		parentObject.transform.localPosition = new Vector3( parentObject.transform.localPosition.x, targetY, parentObject.transform.localPosition.z );
		p.device.ResetMove( );
		// Setting isMove stops the automatic bottom alignment in OnUpdate from then on.
		isMove = true;
	}
}
