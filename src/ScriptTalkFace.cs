/*
 * Shows a speaking character's face with its name and background. OnStart hides it at zero scale
 * and raises the sorting order of the face, name back and name. Each OnUpdate applies the
 * background sprite and tints everything gray or white by status. It also advances a show/hide
 * progress that slides the face in from fAnimeMove, and pushes faceID and faceName to the
 * children. Erase starts hiding, and the object destroys itself when the progress reaches zero.
 * Show reverses that, and FinishAnime jumps to the end.
 */
using UnityEngine;

public class ScriptTalkFace : AnimationCombineChild
{
		//================================================================================
		// 定数
		//================================================================================
	const float				fAnimeTime				= 0.5f;

	public enum Back
	{
		Normal			= 0,
		Red				= 1,
	}

	public enum Status
	{
		Normal			= 0,
		Active			= 1,
		NotActive		= 2,
	}
	
		//================================================================================
		// インスペクタ
		//================================================================================
	public FaceIcon			faceIcon				= null;
	public GameObject		objectName				= null;
	public GameObject		objectNameBack			= null;

	public Status			status					= Status.Normal;

	public Back				back					= Back.Normal;
	public SpriteRenderer	renderBack				= null;
	public KTUIDrawWindow	winFrame				= null;

	public Sprite[]			backSprite				= null;

	public float			fAnimeMove				= 0.0f;

		//================================================================================
		// メンバー変数
		//================================================================================
	public int				faceID					= 0;
	public string			faceName				= string.Empty;
	
	private bool			isShow					= true;
	/// <summary>
	/// Show progress from 0 (hidden) to 1 (fully shown). It starts at 0 with isShow true, so a new
	/// face animates in.
	/// </summary>
	private float			fShowFrame				= 0.0f;

		//================================================================================
		// メソッド
		//================================================================================
	protected override void OnStart()
	{
		base.OnStart();

		// Scale stays zero until the first OnUpdate sets it to one, so the face is never drawn
		// before it is positioned.
		scale								= Vector3.zero;

		if( faceIcon != null ) {
			// The +1, +2 and +3 offsets layer the face, name back and name above their previous
			// orders, in that order.
			faceIcon.GetComponent<Renderer>().sortingOrder						+= 1;
		}

		if( objectNameBack != null ) {
			objectNameBack.GetComponent<Renderer>().sortingOrder					+= 2;
		}

		if( objectName != null ) {
			objectName.GetComponent<Renderer>().sortingOrder						+= 3;
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Only a back value that indexes backSprite changes the background sprite.
		if( back >= 0 && (int)back < backSprite.Length ) {
			renderBack.sprite				= backSprite[ (int)back ];
		}

		if( status == Status.NotActive ) {
			(faceIcon.GetComponent<Renderer>() as SpriteRenderer).color			= Color.gray;
			renderBack.color													= Color.gray;
			if( winFrame != null ) {
				winFrame.color													= Color.gray;
			}
			if( objectName != null ) {
				objectName.GetComponent<KTUIDrawFont>().cTextColor		= Color.gray;
			}
		} else {
			(faceIcon.GetComponent<Renderer>() as SpriteRenderer).color			= Color.white;
			renderBack.color													= Color.white;
			if( winFrame != null ) {
				winFrame.color													= Color.white;
			}
			if( objectName != null ) {
				objectName.GetComponent<KTUIDrawFont>().cTextColor		= Color.white;
			}
		}

		if( isShow ) {
			// With fAnimeTime 0.5, a full show or hide takes 0.5 s, and the progress is clamped at
			// 1.
			fShowFrame					+= GameMath.DeltaTime() / fAnimeTime;
			if( fShowFrame > 1.0f ) {
				fShowFrame					= 1.0f;
			}
		} else {
			fShowFrame					-= GameMath.DeltaTime() / fAnimeTime;
			if( fShowFrame <= 0.0f ) {
				// The return skips the position and child updates on the frame the object is
				// destroyed.
				Destroy( gameObject );
				return;
			}
		}

		scale							= Vector3.one;
		// The offset eases out: with fAnimeMove 2 and progress 0.5 it is 2 * 0.25 = 0.5, reaching
		// 0 when fully shown.
		position						= new Vector3( fAnimeMove * (1.0f - fShowFrame) * (1.0f - fShowFrame), 0.0f, 0.0f );
		
		// Applied every frame, so faceID and faceName written by other code, as in
		// LoginBonusNew.OnAwake, take effect on the next update.
		faceIcon.faceID					= faceID;
		objectName.ChangeText( faceName );
	}
	
	public void Erase()
	{
		isShow					= false;
	}

	public void Show()
	{
		isShow					= true;
	}

	/// <summary>
	/// A shown face snaps to fully visible, and a hiding face is destroyed at once.
	/// </summary>
	public void FinishAnime()
	{
		if( isShow ) {
			fShowFrame				= 1.0f;
		} else {
			Destroy( gameObject );
		}
	}

	public bool isAnime()
	{
		// True while the progress is still moving toward its target. The small thresholds stand in
		// for exact float comparison with 0 and 1.
		return ( isShow == false && fShowFrame > 0.00001f ) || ( isShow == true && fShowFrame < 0.999999f );
	}

	public void SetFaceBack( Back eBack )
	{
		back				= eBack;
	}
}
