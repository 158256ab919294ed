/*
 * Swaps the SpriteRenderer's sprite in step with the AnimationCos loop messages. Init sets the
 * AnimationCos sync count to the sprite count. A non-empty list activates the object, shows sprite
 * 0 and asks AnimationCos to resend the current index. A null or empty list deactivates the
 * object.
 */
using UnityEngine;

public class AnimationCosSpriteSwitcher : MonoBehaviour 
{
	//----- params -----
	
	//----- field -----
	
	private Sprite[]	asObjList	= null;
	private int			currIndex	= 0;

	//----- method -----

	public void SetObjectList(Sprite[] objList)
	{
		this.asObjList	= objList;
		
		Init();
	}

	/// <summary>
	/// Does nothing when the object is null or has no switcher component.
	/// </summary>
	public static void SetObjectListGameObject( GameObject game_object, Sprite[] objList )
	{
		if( game_object==null ){ return; }

		AnimationCosSpriteSwitcher	switcher	= game_object.GetComponent<AnimationCosSpriteSwitcher>();
		if( switcher==null ){ return; }

		switcher.SetObjectList( objList );
	}

	private void SwitchObjectIndex( int index )
	{
		SpriteRenderer spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		if( spriteRenderer != null )
		{
			if( asObjList == null || asObjList.Length==0 )
			{
				return;
			}

			// An out-of-range index falls back to sprite 0.
			if( index >= asObjList.Length )
			{
				index	= 0;
			}
			spriteRenderer.sprite = asObjList[index];
		}
	}

	private void Init()
	{
		AnimationCos	aniCos	= this.gameObject.GetComponent<AnimationCos>();
		if( aniCos != null )
		{
			aniCos.enabled	= true;
			aniCos.m_nSyncCount	= asObjList != null ? asObjList.Length : 0;

			if( asObjList != null && 
				asObjList.Length > 0  )
			{
				currIndex	= 0;
				this.gameObject.SetActive( true );
				SwitchObjectIndex( this.currIndex );

				// 描画切り替えをリセット
				aniCos.ResetFirstUpdateFlag();
			}
			else
			{
				this.gameObject.SetActive( false );
			}
		}
		else
		{
			if( asObjList != null && 
				asObjList.Length > 0  )
			{
				this.gameObject.SetActive( true );
				SwitchObjectIndex( 0 );
			}
			else
			{
				this.gameObject.SetActive( false );
			}
		}
	}

	//
	// このイベントが　AnimationCos から返ってくる
	//
	// ポリモーフィズム的に現在のカウントを拾って
	// 何か描画とかするなら、使えるかもしれんよ
	public void OnAnimationCosLoop( int index )
	{
		currIndex	= index;
		
		// 指定のIndexが見える
		if( asObjList!=null && 
			asObjList.Length > 1 )
		{
			currIndex	= currIndex % asObjList.Length;

			// 描画方法を切り替え
			SwitchObjectIndex( this.currIndex );
		}
	}
}
