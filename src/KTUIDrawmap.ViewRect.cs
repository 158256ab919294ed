/*
 * Turns the zoom into UV sizes for the map view: GetViewSize shrinks the panel size as the zoom
 * grows, GetScrollRect keeps the view centre far enough inside scrollRect, and GetUVRect places a
 * view around a given centre.
 */
using UnityEngine;

public partial class KTUIDrawmap
{
	//--------------------------------------------------
	// 表示範囲の大きさ(UV).拡大率1で長い辺がUV 1.0,短い辺はパネルの縦横比.
	private Vector2 GetViewSize( float fScale )
	{
		// A larger fScale gives a smaller view: with base 1, fScale 2 and localScale (4, 3), the
		// size is (2, 1.5).
		float	fBase	= GetScaleBase() / fScale;
		return new Vector2( transform.localScale.x * fBase, transform.localScale.y * fBase );
	}
	
	//--------------------------------------------------
	// scroll(表示中心)が取れる範囲.表示範囲がscrollRectからはみ出さないようにする.
	private void GetScrollRect( out Rect rect )
	{
		Vector2	size	= GetViewSize( scale );
		// With scrollRect x from 0 to 1 and a view 0.4 wide, the centre may range from 0.2 to 0.8.
		float	xMin	= scrollRect.xMin + size.x * 0.5f;
		float	xMax	= scrollRect.xMax - size.x * 0.5f;
		float	yMin	= scrollRect.yMin + size.y * 0.5f;
		float	yMax	= scrollRect.yMax - size.y * 0.5f;
		
		// 表示範囲の方が広い軸は中央に固定.
		if( xMin > xMax )
		{
			xMin = xMax = scrollRect.center.x;
		}
		if( yMin > yMax )
		{
			yMin = yMax = scrollRect.center.y;
		}
		rect = new Rect( xMin, yMin, xMax - xMin, yMax - yMin );
	}
	
	//--------------------------------------------------
	// 中心posの表示範囲(UV).はみ出し分の拡大率も含める.
	private void GetUVRect( out Rect rect, Vector2 pos )
	{
		// The clamp in GetScrollRect uses scale alone, while this rectangle also applies
		// m_fScaleAdd.
		Vector2	size	= GetViewSize( scale * m_fScaleAdd );
		rect = new Rect( pos.x - size.x * 0.5f, pos.y - size.y * 0.5f, size.x, size.y );
	}
}
