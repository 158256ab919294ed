/*
 * Plays a looping sprite-frame animation on this object's SpriteRenderer and cross-fades between
 * frames. A child object with its own SpriteRenderer shows the next frame, and its alpha rises
 * through each frame's slot. Start caches the renderer and calls the overridable OnStart, which
 * builds the child and starts playback by default. Update hands off to OnUpdate. Each cycle shows
 * frame 0 for _delayTime, then spreads _animeTime evenly over all _sprites. Subclasses must set
 * _sprites, the timings and _color before BuildAnimeObject runs, because it reads _sprites[0].
 */
using UnityEngine;

public class KTUISpriteAnimeBase : MonoBehaviour
{
	//================================================================================
	// インスペクタ
	//================================================================================
	public bool					isSynchroTime			= false;

	//================================================================================
	// メンバ変数
	//================================================================================
	protected Color				_color					= Color.white;
	protected Sprite[]			_sprites				= null;
	protected float				_delayTime				= 0.0f;
	protected float				_animeTime				= 1.0f;
	
	/// <summary>
	/// isAnime gates all work in OnUpdate. isBuild ensures the child renderer is created only once
	/// until DestroyAnimeObject clears it.
	/// </summary>
	protected bool				isAnime					= false;
	protected bool				isBuild					= false;
	protected float				fTime					= 0.0f;

	protected SpriteRenderer	srThis					= null;

	protected GameObject		objChild				= null;
	protected SpriteRenderer	srChild					= null;

	/// <summary>
	/// When false, OnUpdate holds frame 0 and hides the blend layer while the cycle time keeps
	/// running.
	/// </summary>
	[HideInInspector]
	public bool					isEnableAnime			= true;

	//----------------------------------------------------------------------------------------------------------
	void Start()
	{
		srThis				= GetComponent<Renderer>() as SpriteRenderer;

		OnStart();
	}

	protected virtual void OnStart()
	{
		BuildAnimeObject();
	}

	/// <summary>
	/// Adds a SpriteRenderer if the object has none, shows frame 0, and creates the blend child
	/// offset slightly on z. The child copies the sorting layer, order and material so both layers
	/// draw alike. isAnime is set even when the child already exists, so a second call only
	/// restarts playback.
	/// </summary>
	protected void BuildAnimeObject()
	{
		if( isBuild == false ) {
			if( srThis == null ) {
				srThis						= gameObject.AddSpriteRenderer();
			}

			srThis.sprite					= _sprites[ 0 ];
			srThis.color					= _color;
	
			objChild						= gameObject.CreateChildObject( string.Empty );
			objChild.transform.localPosition	= new Vector3( 0.0f, 0.0f, -0.01f );
			srChild							= objChild.AddSpriteRenderer();
			srChild.sprite					= null;
			srChild.color					= _color;
			srChild.sortingLayerID			= srThis.sortingLayerID;
			srChild.sortingOrder			= srThis.sortingOrder;
			srChild.enabled					= false;
			srChild.sharedMaterial			= srThis.sharedMaterial;
	
			isBuild							= true;
		}

		isAnime							= true;
	}

	/// <summary>
	/// Only the child is destroyed and srThis is kept, so a later BuildAnimeObject reuses the same
	/// base renderer.
	/// </summary>
	protected void DestroyAnimeObject()
	{
		if( isBuild ) {
			if( objChild != null ) {
				Destroy( objChild );
				objChild						= null;
				srChild							= null;
			}

			isBuild							= false;
		}

		isAnime							= false;
	}

	//----------------------------------------------------------------------------------------------------------
	void Update()
	{
		OnUpdate();
	}

	protected virtual void OnUpdate()
	{
		if( isAnime ) {
			if( _animeTime + _delayTime > 0.001f ) {
				if( isSynchroTime ) {
					fTime			= KTUIGlobalSynchroTime.Instance.buttonAnime.Get( _animeTime + _delayTime ).GetTime();
				} else {
					// The modulo wraps the local clock. With a 0.9 s cycle and a 2 s delay the
					// period is 2.9, so 2.85 + 0.1 becomes 0.05.
					fTime			= (fTime + Time.deltaTime) % (_animeTime + _delayTime);
				}

				if( fTime <= _delayTime || isEnableAnime == false ) {
					srThis.sprite	= _sprites[ 0 ];
					srChild.sprite	= null;
					srChild.enabled	= false;
				} else if( _animeTime > 0.001f ) {
					// Because fTime stays below the period, fIndex stays below _sprites.Length.
					// With 3 sprites, fTime 2.45 gives (0.45 / 0.9) * 3 = 1.5: frame 1 underneath
					// and frame 2 at half alpha. The last frame blends back into frame 0 through
					// the modulo.
					float fIndex			= (fTime - _delayTime) / _animeTime * _sprites.Length;
					int nIndex				= (int)fIndex;
					float fRate				= fIndex % 1.0f;
					srThis.sprite			= _sprites[ nIndex ];
					srChild.sprite			= _sprites[ (nIndex + 1) % _sprites.Length ];
					srChild.color			= new Color( _color.r, _color.g, _color.b, _color.a * fRate );
					srChild.enabled			= true;
				}
			}
		}
	}
}
