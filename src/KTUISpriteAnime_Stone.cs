/*
 * Specialises the base animation for stone icons with a 2 s delay and a 0.9 s cycle. CheckBuild
 * runs every frame and builds or tears down the animation from the current situation. With an
 * ItemIcon attached, the animation runs only for a small icon whose iconID is 92, using the
 * spriteStoneAnimeS set. Without one, it runs when the renderer shows the first spriteStoneAnimeSS
 * frame. spritePrev holds the sprite left after each update, so a sprite change made elsewhere is
 * noticed on the next frame.
 */
using UnityEngine;

public class KTUISpriteAnime_Stone : KTUISpriteAnimeBase
{
	private ItemIcon			itemIcon			= null;
	private Sprite				spritePrev			= null;
	
	//----------------------------------------------------------------------------------------------------------
	protected override void OnStart()
	{
		_delayTime			= 2.0f;
		_color				= Color.white;
		_animeTime			= 0.9f;

		itemIcon			= GetComponent<ItemIcon>();
		
		// OnStart overrides the base without calling it, so the animation is built here only when
		// CheckBuild's conditions already hold.
		CheckBuild();

		if( srThis != null ) {
			spritePrev		= srThis.sprite;
		}
	}

	protected override void OnUpdate()
	{
		CheckBuild();

		// spritePrev is taken after the base update, so the animation's own frame changes never
		// count as outside changes.
		base.OnUpdate();

		if( srThis != null ) {
			spritePrev		= srThis.sprite;
		}
	}

	private void CheckBuild()
	{
		if( isAnime ) {
			if( itemIcon != null ) {
				// The animation is dropped as soon as the icon turns large or changes id, and
				// itemIcon.isExec is set back to true; building sets it to false.
				if( itemIcon.isLarge || itemIcon.iconID != 92 ) {
					DestroyAnimeObject();
					itemIcon.isExec		= true;
				}
			} else if( srThis != null ) {
				// In the renderer-only case, any sprite assigned by other code stops the
				// animation.
				if( srThis.sprite != spritePrev ) {
					DestroyAnimeObject();
				}
			}
		} else {
			if( itemIcon != null ) {
				if( itemIcon.isLarge == false && itemIcon.iconID == 92 ) {
					_sprites	= SpriteCorrecter.Instance.spriteStoneAnimeS;
					itemIcon.isExec		= false;
					BuildAnimeObject();
					
					// With an ItemIcon the blend child is kept inactive, so only the base frames
					// show. In the renderer-only case the child is activated.
					objChild.SetActive( false );
				}
			} else if( srThis != null ) {
				if( srThis.sprite == SpriteCorrecter.Instance.spriteStoneAnimeSS[ 0 ] ) {
					_sprites	= SpriteCorrecter.Instance.spriteStoneAnimeSS;
					BuildAnimeObject();
					
					objChild.SetActive( true );
				}
			}
		}
	}
}
