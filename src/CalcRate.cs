/*
 * Builds a multiplier block by block: Add collects gains and losses for the open block, BlockEnd
 * multiplies that block into fRate, Calc applies the total, and Reset restores 1.
 */
using UnityEngine;

public class CalcRate
{
	//---------------------------------------------------
	//
	// メンバ変数
	//
	//---------------------------------------------------
	private float			fRateBlockPlus;
	private float			fRateBlockMinus;
	private float			fRate = 1.0f;
	

	//---------------------------------------------------
	//
	// プロパティ
	//
	//---------------------------------------------------
	private float rateBlock
	{
		get
		{
			// Gains and losses are summed apart and then multiplied: Add(20) and Add(-10) give 1.2
			// × 0.9 = 1.08, so Calc(100) returns 108. Losses of 1.0 or more clamp the block to 0.
			return Mathf.Max( 0.0f, (1.0f + fRateBlockPlus) * (1.0f - fRateBlockMinus) );
		}
	}

	public float rate
	{
		get
		{
			return fRate * rateBlock;
		}
	}
	
	
	//---------------------------------------------------
	//
	// メソッド
	//
	//---------------------------------------------------
	/// <summary>
	/// 現在のブロックに対して倍率を加算する(正の値で増える)
	/// </summary>
	public void Add( float fPower )
	{
		if ( fPower > 0 ){
			fRateBlockPlus += fPower;
		}else{
			fRateBlockMinus -= fPower;
		}
	}
	
	public void Add( int nPower )
	{
		Add( nPower * 0.01f );
	}
	
	public int Calc( int nValue )
	{
		return (int)(nValue * rate + 0.5f);
	}
	
	public void BlockEnd()
	{
		fRate *= rateBlock;
		fRateBlockPlus = 0f;
		fRateBlockMinus = 0f;
	}
	
	public void Reset()
	{
		fRate = 1.0f;
		fRateBlockPlus = 0f;
		fRateBlockMinus = 0f;
	}
	


}
