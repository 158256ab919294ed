/*
 * Applies a PostEffect_Bokashi effect to the image of one camera. Every camera of this type shares
 * a single static effect instance, counted by reference, so it is created by the first camera that
 * needs it and released by the last. Only the active camera renders it: among cameras whose alpha
 * is on, the one with the greater Camera depth claims that role. SetAlpha switches the effect on
 * or off, and LateUpdate re-runs the selection every frame.
 */
using UnityEngine;

public class KTUIEffectedCamera : CameraBase {
	/// <summary>
	/// Shared across all instances; m_cPS_Effect_Refference counts the cameras that currently hold
	/// the instance.
	/// </summary>
	protected static PostEffect_Bokashi	m_cPS_Effect_Instance;
	protected static int				m_cPS_Effect_Refference;

	/// <summary>
	/// The single camera allowed to render the effect in PrePostEffect; it is cleared on destroy so
	/// no stale reference remains.
	/// </summary>
	protected static KTUIEffectedCamera	m_cActiveScript;

	//============================================================
	//  変数
	//============================================================
	public Vector2 m_cUV = new Vector2( 0.0075f, 0.005f );
	
	//============================================================
	//  関数
	//============================================================
	protected override void OnAwake( ) {
		base.OnAwake( );
	}
	protected override void OnUpdate( ) {
		base.OnUpdate( );
	}
	private void LateUpdate( ) {
		UpdateRenderScript( );
	}
	protected override void OnDestroyCalled( ) {
		if( m_cActiveScript == this ) {
			m_cActiveScript = null;
		}

		ReleasePostEffect( );
		base.OnDestroyCalled( );
	}

	private float m_fAlpha;
	/// <summary>
	/// Ensures each camera adds to the shared count at most once and removes itself at most once.
	/// </summary>
	private bool  m_isAllocPE;

	/// <summary>
	/// The first camera to allocate creates the instance, initialises it, and sets its alpha to 0
	/// with a count of 1. Later cameras only increment the count.
	/// </summary>
	private void AllocPostEffect( ) {
		if( !m_isAllocPE ) {
			if( m_cPS_Effect_Instance == null ) {
				m_cPS_Effect_Instance          = new PostEffect_Bokashi( );
				m_cPS_Effect_Instance.Init( );
				m_cPS_Effect_Instance.m_fAlpha = 0.0f;
				m_cPS_Effect_Refference        = 1;
			} else {
				++m_cPS_Effect_Refference;
			}
			m_isAllocPE = true;
		}
	}
	/// <summary>
	/// The instance is released only when the count reaches zero, and the count is clamped so it
	/// never goes negative.
	/// </summary>
	private void ReleasePostEffect( ) {
		if( m_isAllocPE ) {
			--m_cPS_Effect_Refference;
			if( m_cPS_Effect_Refference <= 0 ) {
				m_cPS_Effect_Refference = 0;

				if( m_cPS_Effect_Instance != null ) {
					m_cPS_Effect_Instance.Release( );
					m_cPS_Effect_Instance = null;
				}
			}
			m_isAllocPE = false;
		}
	}

	public void SetAlpha( float fAlpha ) {
		m_fAlpha = fAlpha;
		// Alpha is effectively on or off. SetAlpha(0.3) stores 1.0 and allocates the effect, while
		// SetAlpha(0.00005) releases it.
		if( m_fAlpha >= 0.0001f ) {
			m_fAlpha = 1.0f;
			AllocPostEffect( );
		} else {
			ReleasePostEffect( );
		}

		UpdateRenderScript( );
	}

	/// <summary>
	/// The active camera gives up the role once its alpha drops below the threshold. Any other
	/// camera with alpha on claims the role when it is empty, or when its Camera depth exceeds the
	/// current holder's. So the deepest camera wins once it updates.
	/// </summary>
	private void UpdateRenderScript( ) {
		if( m_cActiveScript == this ) {
			if( m_fAlpha < 0.0001f ) {
				m_cActiveScript = null;
			}
		} else {
			if( m_fAlpha >= 0.0001f ) {
				if( m_cActiveScript == null ) {
					m_cActiveScript = this;
				} else {
					if( m_cActiveScript.GetComponent<Camera>( ).depth < GetComponent<Camera>( ).depth ) {
						m_cActiveScript = this;
					}
				}
			}
		}
	}

	protected override RenderTexture PrePostEffect( RenderTexture srcTexture ) {
		// Both conditions are required. Any camera that fails either one passes the source texture
		// through unchanged.
		if( ( m_cActiveScript == this ) && m_isAllocPE ) {
			m_cPS_Effect_Instance.m_fAlpha = m_fAlpha;
			m_cPS_Effect_Instance.m_cUV    = this.m_cUV;

			return m_cPS_Effect_Instance.Render( srcTexture );
		}

		return srcTexture;
	}
}
