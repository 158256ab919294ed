/*
 * Holds one line's enemy placement and color settings and blends two of them.
 */
using UnityEngine;

[System.Serializable]
public class EnemySet_LineInfo
{
	//===================================================
	//定義
	//---------
	public float fLineY;	//Y設定
	public float fLineZ;	//Z設定
	public float fWidth;	//幅
	public float fOffsetX;	//個々のX幅
	public float fScale;	//サイズ
	public float fBriteness;//明るさ
	public float fChroma;	//鮮やかさ

	/// <summary>
	/// Returns a new instance with each field interpolated by Mathf.Lerp, leaving both inputs
	/// unchanged; f is clamped to 0..1, so f 0.25 between widths 4 and 12 gives 6.
	/// </summary>
	public static EnemySet_LineInfo Lerp( EnemySet_LineInfo from , EnemySet_LineInfo to , float f )
	{
		EnemySet_LineInfo e = new EnemySet_LineInfo();

		e.fLineY = Mathf.Lerp( from.fLineY , to.fLineY , f );
		e.fLineZ = Mathf.Lerp( from.fLineZ , to.fLineZ , f );
		e.fWidth = Mathf.Lerp( from.fWidth , to.fWidth , f );
		e.fOffsetX = Mathf.Lerp( from.fOffsetX , to.fOffsetX , f );
		e.fScale = Mathf.Lerp( from.fScale , to.fScale , f );
		e.fBriteness = Mathf.Lerp( from.fBriteness , to.fBriteness , f );
		e.fChroma = Mathf.Lerp( from.fChroma , to.fChroma , f );

		return e;
	}

};
