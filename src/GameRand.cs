using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 戦闘中の乱数計算用クラス.
/// 便利なように、マイナスに見える値はそのまま返すてす.
/// 値域に注意して使えば大丈夫.
/// </summary>
public class GameRand
{
	//-------------------------------------------
	//
	// プロパティ
	//
	//-------------------------------------------
	public ulong	randSeed { get; set; }


	//-------------------------------------------
	//
	// メソッド
	//
	//-------------------------------------------
	public GameRand()
	{
		// ULONGのMAXは、18,446,744,073,709,551,615.
		float rand = UnityEngine.Random.value;
		if ( rand > 0.5f ){
			rand -= 0.5f;
			randSeed = 9223372036854775808 + (ulong)(rand * 18446744073709551615.0f);
		}else{
			randSeed = (ulong)(rand * 18446744073709551615.0f);
		}
		
	}
	public GameRand( ulong uSeed )
    {
		randSeed = uSeed;
    }
    
    public ulong SetSeed()
    {
		float rand = UnityEngine.Random.value;
		if ( rand > 0.5f ){
			rand -= 0.5f;
			randSeed = 9223372036854775808 + (ulong)(rand * 18446744073709551615.0f);
		}else{
			randSeed = (ulong)(rand * 18446744073709551615.0f);
		}
		
		return randSeed;
    }
    public ulong SetSeed( ulong uSeed )
    {
    	randSeed = uSeed;
		return randSeed;
	}
	
	public ulong GetSeed()
	{
		return randSeed;
	}
	public float GetFloat()
    {
		Next();
		return (float)randSeed / 18446744073709551615.0f;
    }
    
    public double GetDouble()
    {
		Next();
		return randSeed / 18446744073709551615.0;
    }
    
    public int rand( int nMax )
    {
		if( nMax <= 0 ){
			return 0;
		}
		return rand( (uint)nMax );
	}
	public int rand( uint uMax )
	{
		return Get( uMax, false );
	}
	public int randNoLog( uint uMax )
	{
		return Get( uMax, true );
	}

	// 指定された範囲の値を返す.
	// 引数が反対でも、正しく算出.
	public int rand( uint uMin, uint uMax )
	{
		if ( uMax <= uMin ){
			uint temp = uMin;
			uMin = uMax;
			uMax = temp;
		}
		if ( uMin == uMax ){
			return (int)uMin;
		}
		return rand(uMax - uMin) + (int)uMin;
	}

	// ほぼ誰もが丁度いい値域になる、高速な割当て
	public int Get( uint uMax, bool noLog=false )
	{
		Next();

		ulong uMaxL = randSeed >> 32;
		ulong uMinL = randSeed & 0xFFFFFFFF;

		ulong uMid0 = uMaxL * uMax;
		ulong uMid1 = uMinL * uMax;

		uMid0 += (uMid1 >> 32);

		int ret = (int)(uMid0>>32);
		#if !NO_OUTPUT_BATTLE_LOG
		if ( BattleLog.IsOpen() && !noLog ){
			var skipMethods = new string[]{
					"Calc",
					"StartTurn",
					"CheckData_Inside",
					"RWReplay_InitialData"
				};
			var methods = new List<string>();
			var st = new System.Diagnostics.StackTrace();
			var frames = st.GetFrames();
			foreach ( var c in frames )
			{
				if ( Array.Exists(skipMethods,(x)=>(x == c.GetMethod ().Name)) ){
					break;
				}
				methods.Add( c.GetMethod ().Name );
			}
			if( methods.Contains( "btlRand" ) ){
				methods.Add( ret.ToString() );
			}
		}
		#endif
		return ret;
	}




	//----

	private void Next()
	{
		randSeed *= 60789967861;
		randSeed += 19187387;
	}
}
