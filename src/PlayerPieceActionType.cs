/*
 * Bounces an action sprite three times whenever it changes or is shown, then rests at its original
 * position.
 */
using UnityEngine;

public class PlayerPieceActionType : MonoBehaviour
{
	//---------------------------------------------

	//ピースのアクション：行動できる敵かどうか
	// とりあえず鳴動
	
	const float	fTimeMax = 0.75f;
	
	SpriteRenderer	renderSprite = null;
	
	float	m_fTime;
	Vector3	m_posOrg;
	bool	m_isShow;
	
	void Awake()
	{
		m_posOrg = transform.localPosition.Duplicate();
		
		if( GetComponent<Renderer>() ) renderSprite = GetComponent<Renderer>() as SpriteRenderer;
	}
	
	void Start()
	{
		// Starting at fTimeMax keeps the sprite still until SetActionSprite or Show resets the
		// timer.
		m_fTime = fTimeMax;
	}
	
	void Update()
	{
		// 時間
		m_fTime += GameMath.DeltaTime();
		if( m_fTime >= fTimeMax )
		{
			transform.localPosition = m_posOrg;
		}
		else
		{
			// 揺らす
			float	fMax;
			float	fTime;

			// Three arcs with heights 1, 0.4 and 0.15 over 60%, 25% and 15% of 0.75 s; fTime runs
			// 0 to 1 within each.
			if( m_fTime < fTimeMax * 0.6f )
			{
				fMax = 1f;
				fTime = m_fTime / (fTimeMax * 0.6f);
			}
			else
			if( m_fTime < fTimeMax * 0.85f )
			{
				fMax = 0.4f;
				fTime = ( m_fTime - (fTimeMax * 0.6f ))/ (fTimeMax * 0.25f);
			}
			else
			{
				fMax = 0.15f;
				fTime = ( m_fTime - (fTimeMax * 0.85f ))/ (fTimeMax * 0.15f);
			}
			
			// 1 - (2t - 1)^2 peaks at 1 at the arc's midpoint; the rise is fMax * 0.2 units, so
			// m_fTime 0.225 gives the full 0.2.
			float y = (fTime - 0.5f) * 2f;
			y *= y;
			y = 1f - y;
			transform.localPosition = new Vector3( m_posOrg.x , m_posOrg.y + fMax * 20f * 0.01f * y , m_posOrg.z );
		}
	}

	public void SetActionSprite( Sprite sprite )
	{
		if( renderSprite != null )
		{
			if( renderSprite.sprite != sprite )
			{
				renderSprite.sprite = sprite;
				
				m_fTime = 0f;
				
				UpdateShow();
			}
		}
	}


	public void Show( bool isShow )
	{
		m_isShow = isShow;
		m_fTime = 0f;
		UpdateShow();
	}
	
	void UpdateShow()
	{
		bool isShow = m_isShow;
		// A missing sprite forces the renderers off whatever state was requested.
		if( renderSprite == null || renderSprite.sprite == null ) isShow = false;
		
		gameObject.EnableRendererChildAll( isShow );
	}
}
