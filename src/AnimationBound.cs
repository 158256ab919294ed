/*
 * Bounces the position and scale, and optionally the color, of an AnimationCombineChild. Each
 * cycle of m_fCycle is split into one arch per entry of m_fBoundHeight, and each arch uses its own
 * height.
 */
using UnityEngine;

public class AnimationBound : AnimationCombineChild
{
	//----- params -----

	//----- field -----

	public bool isColorAnime = false;

	private float					m_fTime = 0;
	public float					m_fCycle = 1.0f;
	public float					m_pow = 2f;
	public float[]					m_fBoundHeight = new float[1]{ 0.1f };
	public Vector2					posAnime = new Vector2 (0, 1);
	public Vector2					scaleAnime = new Vector2 (0, 0);
	public Color					colorAnime = Color.white;

	//----- method -----
	
	protected override void OnUpdate() 
	{
		base.OnUpdate ();

		m_fTime += GameMath.DeltaTime ();
		if( m_fTime >= m_fCycle ) { m_fTime -= m_fCycle; }

		// Example: with m_fCycle 1, two heights and m_fTime 0.75, fAlpha is 1.5. That gives index
		// 1 with fraction 0.5, the peak of the second arch.
		float fAlpha = m_fTime / m_fCycle * m_fBoundHeight.Length;
		int iIndex = (int)fAlpha;
		fAlpha -= iIndex;
		// Clamps against the index reaching the array length at the very end of the cycle.
		if( iIndex >= m_fBoundHeight.Length ) { iIndex = m_fBoundHeight.Length - 1; }

		float fAlpha2 = ( fAlpha - 0.50f ) * 2.00f;
		// The fraction maps to -1..1 and then to 1 - |x|^m_pow, which is 0 at both ends and 1 in
		// the middle. With m_pow 2 the arch is a parabola.
		fAlpha2 = 1.00f - Mathf.Pow( Mathf.Abs( fAlpha2 ), m_pow );

		position	= new Vector3 (fAlpha2 * m_fBoundHeight[iIndex] * posAnime.x, fAlpha2 * m_fBoundHeight[iIndex] * posAnime.y, 0 );
		scale		= new Vector3 (1f + fAlpha2 * m_fBoundHeight[iIndex] * scaleAnime.x, 1.0f + fAlpha2 * m_fBoundHeight[iIndex] * scaleAnime.y, 1);

		if( isColorAnime == true ) { color = Color.Lerp( Color.white, colorAnime, fAlpha2 ); }
	}
}
