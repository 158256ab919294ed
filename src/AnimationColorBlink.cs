/*
 * While Show(true) is on, blends the object's color between the color captured in Awake and
 * colorBlink on a repeating cycle. Otherwise it forces the captured color back every frame.
 */
using UnityEngine;

public class AnimationColorBlink : MonoBehaviour
{
	//----- params -----

	//----- field -----

	private Color							m_colorOrg;
	private float							m_fTime;
	private bool							m_isBlink;

	public Color							colorBlink = Color.black;
	public float							m_fBlinkCycle = 1.00f;

	//----- method -----

	void Awake()
	{
		m_colorOrg = gameObject.GetObjectColor ();
		m_fTime = 0;
		m_isBlink = false;
	}

	void Update()
	{
		if( m_isBlink )
		{
			m_fTime += GameMath.DeltaTime ();
			// Strips whole cycles, so m_fTime stays in 0..m_fBlinkCycle even after a long frame.
			m_fTime -= (int)( m_fTime / m_fBlinkCycle ) * m_fBlinkCycle;

			// The weight is 0 at the start of a cycle and 1 at half a cycle. Squaring it keeps the
			// blink color brief.
			float fAlpha = ( 1.00f - Mathf.Cos( m_fTime / m_fBlinkCycle * 2.0f * Mathf.PI ) ) * 0.50f; fAlpha *= fAlpha;
			gameObject.SetObjectColor( colorBlink * fAlpha + m_colorOrg * ( 1.00f - fAlpha ) );
		}
		else
		{
			m_fTime = 0.00f;
			gameObject.SetObjectColor( m_colorOrg );
		}
	}

	public void Show( bool isShow )
	{
		m_isBlink = isShow;
	}
}
