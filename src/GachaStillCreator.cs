/*
 * Renders a banner with a date range and end time into a texture off-screen. OnAwake builds an
 * orthographic camera, limited to one layer, that draws into a RenderTexture, and it allocates a
 * matching Texture2D; isSmall picks the size of both. UpdateSprite pushes the hidden n* fields
 * into the banner and digit renderers and lays out the date pieces. It then starts a coroutine
 * chain that waits for the banner to finish and copies the RenderTexture into the Texture2D. The
 * busy flags and createSerial coordinate overlapping requests, and GetTexture returns null until
 * both flags are clear.
 */
using System;
using UnityEngine;
using System.Collections;

/**
 * ガチャ画像生成クラス
 */
public class GachaStillCreator : ExMonoBehaviour
{
	public LayerID		layerID=LayerID.User01;

	public Color		colorBack=new Color(1.00f/255,108.0f/255,137.0f/255,1.0f);

	public bool			isSmall;

	public EventBannerIcon	objBanner;

	public TwoDigitRenderer	objStartDay;

	public GameObject 		objStartSlash;

	public TwoDigitRenderer	objStartMonth;

	public GameObject		objHyphen;

	public TwoDigitRenderer	objEndDay;

	public GameObject		objEndSlash;

	public TwoDigitRenderer	objEndMonth;

	public GameObject		objLabel;

	public TwoDigitRenderer	objEndHour;

	public TwoDigitRenderer	objEndMinute;

	public SpriteRenderer objEndWeekday;

	// チラシ表示中はバナーのalpha値を0にして非表示にする
	[HideInInspector]
	public bool bDateOnly = false;

	[HideInInspector]
	public int			nBannerID;

	[HideInInspector]
	public int			nStartDay;

	[HideInInspector]
	public int			nStartMonth;

	[HideInInspector]
	public int			nEndDay;

	[HideInInspector]
	public int			nEndMonth;

	[HideInInspector]
	public int			nEndHour;

	[HideInInspector]
	public int			nEndMinute;

	[HideInInspector]
	public int			nWeekday;

	[HideInInspector]
	public volatile bool isCreating = false;

	private volatile bool isCreatingInside = false;

	/// <summary>
	/// A newer request raises this to make the running copy abort; the copy clears it when it
	/// stops, and the newer request waits for that.
	/// </summary>
	private volatile bool isBreakCreate = false;

	/// <summary>
	/// Incremented for each request; a coroutine clears isCreating only if its own number is still
	/// the latest.
	/// </summary>
	private int			createSerial = 0;

	private Camera		cam;

	private RenderTexture		renderTexture;

	private Texture2D			texture;

	private const int			TEXTURE_WIDTH		=640;
	private const int			TEXTURE_HEIGHT		=300;
	private const int			TEXTURE_SMALL_WIDTH	=512;
	private const int			TEXTURE_SMALL_HEIGHT	=112;

	// 取得
	public Texture2D GetTexture()
	{
		if( !isCreating && !isCreatingInside )
		{
			return texture;
		}

		return null;
	}

	// Awake
	protected override void OnAwake()
	{
		base.OnAwake();

		GameObjectExtension.SetLayerChildAll( gameObject,gameObject,0 );

		if( !isSmall )
		{
			renderTexture	=new RenderTexture( TEXTURE_WIDTH,TEXTURE_HEIGHT,32, RenderTextureFormat.ARGB32 );
		}
		else
		{
			renderTexture	=new RenderTexture( TEXTURE_SMALL_WIDTH,TEXTURE_SMALL_HEIGHT,32, RenderTextureFormat.ARGB32 );
		}
		
		renderTexture.anisoLevel	=9;
		renderTexture.filterMode	=FilterMode.Point;
		renderTexture.Create();

		GameObject	obj=new GameObject("TexCreater");
		obj.layer	=(int)layerID;
		obj.transform.localPosition=Vector3.zero;
		cam	=obj.AddComponent<Camera>();
		cam.orthographic=true;
		cam.aspect=(float)renderTexture.width/renderTexture.height;
		// Half the texture height in world units at 100 texels per unit: a height of 300 gives
		// 1.5, so the view spans 3 units.
		cam.orthographicSize	=renderTexture.height*0.5f*0.01f;
		cam.nearClipPlane	=0.3f;
		cam.farClipPlane	=1000;
		cam.clearFlags		=CameraClearFlags.SolidColor;
		cam.backgroundColor	=colorBack;
		cam.depth			=50;
		cam.cullingMask		=1 << (int)layerID;
		cam.targetTexture	=renderTexture;
		cam.allowHDR		=true;

		if( !isSmall )
		{
			texture		=new Texture2D( TEXTURE_WIDTH, TEXTURE_HEIGHT, TextureFormat.ARGB32 , false );
		}
		else
		{
			texture		=new Texture2D( TEXTURE_SMALL_WIDTH, TEXTURE_SMALL_HEIGHT, TextureFormat.ARGB32 , false );
		}
		
		texture.anisoLevel	=9;
		texture.wrapMode	=TextureWrapMode.Clamp;
		texture.filterMode	=FilterMode.Point;
	}

	// スプライトを更新する
	public void UpdateSprite()
	{
		isCreating	=true;

		objBanner.resourceID	=nBannerID;
		SpriteRenderer	objBannerSprite=objBanner.gameObject.GetComponent<SpriteRenderer>();
		if( objBannerSprite )
		{
			objBannerSprite.color=objBannerSprite.color.SetAlpha((!bDateOnly ? 1 : 0));
		}

		objEndHour.nValue		=nEndHour;
		objEndMinute.nValue		=nEndMinute;
		// nWeekday % 7 maps onto DayOfWeek, where 0 is Sunday, so 8 gives Monday.
		objEndWeekday.sprite	=(!this.isSmall ? SpriteCorrecter.GetMBannerWeek(( DayOfWeek )(nWeekday % 7)) : SpriteCorrecter.GetSBannerWeek(( DayOfWeek )(nWeekday % 7)));
		// Negative kerning puts each piece left of the previous one, so the text is laid out right
		// to left starting from objEndDay, whose own position is the anchor.
		float	kerning			=(!isSmall ? -0.18f : -0.15f);

		// バナーの日付系
		objEndDay.nValue		=nEndDay;
		// A two-digit day moves the slash two steps left and a one-digit day one step; at large
		// size, day 12 at x 1.0 puts the slash at 0.64 and the month at 0.46.
		float posx				=objEndDay.transform.position.x + (objEndDay.bDoubleDigit ? 2 * kerning : kerning);
		objEndSlash.transform.position=new Vector3( posx,objEndSlash.transform.position.y,objEndSlash.transform.position.z );
		posx					=objEndSlash.transform.position.x+kerning;
		objEndMonth.transform.position=new Vector3( posx,objEndMonth.transform.position.y,objEndMonth.transform.position.z );
		objEndMonth.nValue		=nEndMonth;

		if( !this.isSmall )
		{
			posx				=objEndMonth.transform.position.x + (objEndMonth.bDoubleDigit ? 2 * kerning : kerning) - 0.05f;
			// スペースが空きすぎているので（フォントのせいで）、気持ち左に寄せる
			objHyphen.transform.position=new Vector3( posx,objHyphen.transform.position.y,objHyphen.transform.position.z );
			posx				=objHyphen.transform.position.x+kerning-0.05f;
				objStartDay.transform.position=new Vector3( posx,objStartDay.transform.position.y,objStartDay.transform.position.z );
			objStartDay.nValue	=nStartDay;
			posx				=objStartDay.transform.position.x + (objStartDay.bDoubleDigit ? 2 * kerning : kerning);

			objStartSlash.transform.position=new Vector3( posx,objStartSlash.transform.position.y,objStartSlash.transform.position.z );
			posx				=objStartSlash.transform.position.x+kerning;
			objStartMonth.transform.position=new Vector3( posx,objStartMonth.transform.position.y,objStartMonth.transform.position.z );
			objStartMonth.nValue=nStartMonth;
			// The label sits a further 1.05 times half its rect width to the left, leaving a small
			// gap after the start month.
			posx			=objStartMonth.transform.position.x + (objStartMonth.bDoubleDigit ? 2 * kerning : kerning) - objLabel.GetRect().width * 1.05f/2;
			objLabel.transform.position=new Vector3( posx,objLabel.transform.position.y,objLabel.transform.position.z );
		}
		else
		{
			// The small layout shows only the end date and weekday, so the start date, the label
			// and the end time are hidden.
			objHyphen.SetActive( false );
			objStartDay.gameObject.SetActive( false );
			objStartSlash.SetActive( false );
			objStartMonth.gameObject.SetActive( false );
			objLabel.SetActive( false );
			objEndHour.gameObject.SetActive( false );
			objEndMinute.gameObject.SetActive( false );
		}

		StartCoroutine( UpdateSpriteInside() );
	}

	// スプライトを更新する
	private IEnumerator UpdateSpriteInside()
	{
		// The pre-increment numbers this request before any waiting, so a later request always
		// gets a larger number.
		int serial	=++createSerial;
		// ここで入ってフレーム待ちしている間に別のところから入ってくると
		// 2回目がおかしな結果になる可能性があるので中断する
		if( isCreatingInside )
		{
			Debug.Log( "Break Create " + nBannerID );
			isBreakCreate	=true;
			while( isBreakCreate )
			{
				yield return null;
			}
		}

		isCreatingInside	=true;
		yield return StartCoroutine( RenderTexture2Texture2D() );

		// An older request that finishes while a newer one is queued leaves isCreating set.
		if( serial == createSerial )
		{
			isCreating			=false;
		}
	}

	// レンダーテクスチャをテクスチャ2Dに転写する
	private IEnumerator RenderTexture2Texture2D()
	{
		// スプライト輝度調整が終わってから描く
		yield return new WaitForEndOfFrame();

		yield return null;
		yield return null;

		// Waits until the banner reports it is finished, or leaves early if a newer request asked
		// to abort.
		while( !objBanner.isFinish && !isBreakCreate )
		{
			yield return null;
		}

		if( isBreakCreate )
		{
			isBreakCreate			=false;
			isCreatingInside		=false;
			yield break;
		}

		yield return new WaitForEndOfFrame();

		yield return null;
		yield return null;

		if( isBreakCreate )
		{
			isBreakCreate			=false;
			isCreatingInside		=false;
			yield break;
		}

		// ReadPixels reads from the active render target, so the camera's texture is bound here
		// and unbound after the copy.
		RenderTexture.active	=renderTexture;

		if( !isSmall )
		{
			texture.ReadPixels(new Rect(0,0,TEXTURE_WIDTH,TEXTURE_HEIGHT),0,0);
		}
		else
		{
			texture.ReadPixels(new Rect(0,0,TEXTURE_SMALL_WIDTH,TEXTURE_SMALL_HEIGHT),0,0);
		}
		
		// Apply uploads the read pixels; without it the Texture2D keeps its previous GPU contents.
		texture.Apply();

		RenderTexture.active	=null;

		// Clearing isBreakCreate here also releases a newer request that set it after the last
		// check and is waiting in UpdateSpriteInside.
		isBreakCreate			=false;
		isCreatingInside		=false;
	}
}
