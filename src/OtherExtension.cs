/*
 * Gathers general extension helpers: counting and enumerating non-null, valid entries of data
 * arrays, copying into fixed-size arrays with padding, mapping between data objects and their ids,
 * shuffling, enum and rate conversion, and DateTime formatting. The methods share no state beyond
 * the letter table used by ToIDChar, and the copy helpers never resize dst.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// その他共通クラス
/// </summary>
public static class OtherExtension
{
	private const string int2idchar = "abcdefghijklmnopqrstuvwxyz";

	public static int ValidCount( this ConstBaseData[] obj )
	{
		if( obj == null )
		{
			return 0;
		}

		int i;
		int nCount = 0;
		for( i = 0; i < obj.Length; i++ )
		{
			// An entry counts only if it is non-null and its own isValid check passes.
			if( obj[i] != null && obj[i].isValid() )
			{
				nCount++;
			}
		}
		return nCount;
	}
	/// <summary>
	/// This is lazy: entries are checked as the caller enumerates, and a null array yields nothing.
	/// </summary>
	public static IEnumerable ValidList( this ConstBaseData[] obj )
	{
		if( obj != null )
		{
			for( int i = 0; i < obj.Length; i++ )
			{
				if( obj[i] != null && obj[i].isValid() )
				{
					yield return obj[i];
				}
			}
		}
		yield break;
	}

	public static int ValidCountS<Type>( this Type[] obj ) where Type : ConstStructInterface
	{
		if( obj == null )
		{
			return 0;
		}

		int i;
		int nCount = 0;
		for( i = 0; i < obj.Length; i++ )
		{
			if( obj[i] != null && obj[i].isValid() )
			{
				nCount++;
			}
		}
		return nCount;
	}
	public static IEnumerable ValidListS<Type>( this Type[] obj ) where Type : ConstStructInterface
	{
		if( obj != null )
		{
			for( int i = 0; i < obj.Length; i++ )
			{
				if( obj[i] != null && obj[i].isValid() )
				{
					yield return obj[i];
				}
			}
		}
		yield break;
	}

	public static int ValidCount( this SavedBaseData[] obj )
	{
		if( obj == null )
		{
			return 0;
		}

		int i;
		int nCount = 0;
		for( i = 0; i < obj.Length; i++ )
		{
			if( obj[i] != null && obj[i].isValid() )
			{
				nCount++;
			}
		}
		return nCount;
	}
	public static IEnumerable ValidList( this SavedBaseData[] obj )
	{
		if( obj != null )
		{
			for( int i = 0; i < obj.Length; i++ )
			{
				if( obj[i] != null && obj[i].isValid() )
				{
					yield return obj[i];
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Unlike the other counters, this has no validity check, only a null test.
	/// </summary>
	public static int ValidCountC<Type>( this Type[] obj ) where Type : class
	{
		if( obj == null )
		{
			return 0;
		}
		
		int i;
		int nCount = 0;
		for( i = 0; i < obj.Length; i++ )
		{
			if( obj[i] != null )
			{
				nCount++;
			}
		}
		return nCount;
	}
	public static IEnumerable ValidListC<Type>( this Type[] obj ) where Type : class
	{
		if( obj != null )
		{
			for( int i = 0; i < obj.Length; i++ )
			{
				if( obj[i] != null )
				{
					yield return obj[i];
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Each src value is used as an index into dataList, and dst keeps its length; for example, a
	/// dst of 4 and a src of 2 fills two slots and nulls the other two.
	/// </summary>
	public static void CopyArray_Index<Type>( this Type[] dst, ConstBaseDataArray<Type> dataList, int[] src ) where Type : ConstBaseData, new()
	{
		if( dst == null ){ return; }
		int i;
		int dl = dst.Length;

		if( src == null )
		{
			// 空なので全てNULLにする
			for( i = 0; i < dl; i++ )
			{
				dst[i] = null;
			}
			return;
		}

		int sl = src.Length;
		int tl = sl;
		if( tl > dl )
		{
			tl = dl;
		}
		else if( tl < dl )
		{
			for( i = tl; i < dl; i++ )
			{
				dst[i] = null;
			}
		}
		for( i = 0; i < tl; i++ )
		{
			dst[i] = dataList[src[i]];
		}
	}

	/// <summary>
	/// This is the reverse of CopyArray_Index: it stores each element's id, writing 0 for null
	/// elements and for slots past the end of src.
	/// </summary>
	public static void CopyArray_RIndex<Type>( this int[] dst, Type[] src ) where Type : ConstBaseData, new()
	{
		if( dst == null ){ return; }
		int i;
		int dl = dst.Length;

		if( src == null )
		{
			// 空なので全て0にする
			for( i = 0; i < dl; i++ )
			{
				dst[i] = 0;
			}
			return;
		}

		int sl = src.Length;
		int tl = sl;
		if( tl > dl )
		{
			tl = dl;
		}
		else if( tl < dl )
		{
			for( i = tl; i < dl; i++ )
			{
				dst[i] = 0;
			}
		}
		for( i = 0; i < tl; i++ )
		{
			if( src[i] != null )
			{
				dst[i] = src[i].id;
			}
			else
			{
				dst[i] = 0;
			}
		}
	}


	public static string DumpArray<Type>( this Type[] array )
	{
		// The output is the array's type name, the count and the comma-joined elements; for
		// example, an int array of 1,2 gives System.Int32[](2):1,2.
		if( array == null ){ return "(null)"; }
		if( array.Length <= 0 ){ return "(null array)"; }

		int i;
		string text = array.ToString() + "(" + array.Length.ToString () + "):";
		for( i = 0; i < array.Length; i++ ) 
		{
			if( i > 0 ){ text += ","; }
			text += array[i].ToString ();
		}
		return text;
	}

	/// <summary>
	/// This uses the same truncate-or-pad rule as CopyArray_Index, with emptyValue (default null or
	/// zero) as the pad and as the fill when src is null.
	/// </summary>
	public static void CopyArray<Type>( this Type[] dst, Type[] src, Type emptyValue = default(Type) )
	{
		if( dst == null ){ return; }
		int i;
		int dl = dst.Length;

		if( src == null )
		{
			// 空なので全てemptyValueにする
			for( i = 0; i < dl; i++ )
			{
				dst[i] = emptyValue;
			}
			return;
		}

		int sl = src.Length;
		int tl = sl;
		if( tl > dl )
		{
			tl = dl;
		}
		else if( tl < dl )
		{
			for( i = tl; i < dl; i++ )
			{
				dst[i] = emptyValue;
			}
		}
		for( i = 0; i < tl; i++ )
		{
			dst[i] = src[i];
		}
	}

	public static void Shuffle<Type>( this Type[] array )
	{
		int nLength = array.Length;
		System.Random rand = new System.Random();
		for( int nSource = 0; nSource < nLength; nSource++ )
		{
			// This is a forward Fisher-Yates shuffle: NextDouble is below 1, so nDst falls in
			// nSource..nLength-1; for example, length 4 at nSource 1 picks 1, 2 or 3.
			int nDst = nSource + (int)(rand.NextDouble() * (nLength - nSource));
			Type tmp = array[nDst];
			array[nDst] = array[nSource];
			array[nSource] = tmp;
		}
	}
	public static string ToIDChar( this int n )
	{
		// Only 0 to 25 map to a letter, so 2 gives "c"; anything else, including negatives, gives
		// an empty string.
		if( n >= 0 && n < int2idchar.Length )
		{
			return int2idchar.Substring( n,1 );
		}
		return string.Empty;
	}

	/// <summary>
	/// スプライトから新規にゲームオブジェクトを作成
	/// </summary>
	public static GameObject CreateGameObject( this Sprite sprite, string name = "" )
	{
		// An empty name falls back to the sprite's own name.
		GameObject gameObj = new GameObject( name == string.Empty ? sprite.name : name );
		SpriteRenderer sr = gameObj.AddSpriteRenderer();
		sr.sprite = sprite;
		return gameObj;
	}

	public static Type[] ToArray1<Type>( this Type data ) where Type : class
	{
		 Type[] result = new Type[1];
		result[0] = data;
		return result;
	}


	public static Type ToEnumValue<Type>( this string text, Type defaultValue, bool isIgnoreCase = false )
	{
		Type result;
		try 
		{
			// Any Enum.Parse failure, such as an unknown name or null text, returns defaultValue
			// instead of throwing.
			result = (Type)Enum.Parse(typeof(Type), text, isIgnoreCase );
		}
		catch( Exception )
		{
			return defaultValue;
		}
		return result;
	}

	public static int ToEnumValueInt<Type>( this string text, bool isIgnoreCase = false )
	{
		int result;
		try 
		{
			result = (int)Enum.Parse(typeof(Type), text, isIgnoreCase );
		}
		catch( Exception )
		{
			// If the text is not an enum name, it is parsed as a plain integer; that parse is
			// outside the try, so its exception reaches the caller.
			return int.Parse(text);
		}
		return result;
	}


	/// <summary>
	/// 割合の調整
	/// </summary>
	public static float SubRate( this float src, float fStart=0f, float fEnd=1f )
	{
		// Maps src linearly onto 0..1 and clamps it; for example, start 0.2, end 0.6 and src 0.4
		// give 0.5. The clamps run first, so equal bounds never divide by zero.
		if( src <= fStart )
		{
			return 0f;
		}
		else if( src >= fEnd )
		{
			return 1f;
		}
		return (src - fStart) / (fEnd - fStart);
	}

	/// <summary>
	/// 日付を日本語表記に変換する拡張メソッド
	/// </summary>
	public static string ToJPString( this DateTime date )
	{
		// The Localize result must keep the {0} {1} {2} placeholders for year, month and day.
		return string.Format( "{0}年{1}月{2}日".Localize(), date.Year, date.Month, date.Day );
	}

	/// <summary>
	/// 日付を日本語表記で時刻も表示する拡張メソッド
	/// </summary>
	public static string ToJPTimeString( this DateTime date )
	{
		// The localized text is used as a custom DateTime format pattern.
		return date.ToString( "yyyy年M月d日 H時m分".Localize() );
	}

	/// <summary>
	/// 日付を表示する拡張メソッド
	/// </summary>
	public static string ToDateString( this DateTime date )
	{
		// Month and day are zero-padded to two digits; the year is not padded.
		string text = date.Year + "/" + date.Month.ToString("00") + "/" + date.Day.ToString("00");
		return text;
	}

	/// <summary>
	/// 時刻を表示する拡張メソッド
	/// </summary>
	public static string ToTimeString( this DateTime date )
	{
		string text;
		int h = date.Hour;
		text = h.ToString("00") + ":" + date.Minute.ToString("00");
		return text;
	}

	/// <summary>
	/// 日付を表示する拡張メソッド(年なし)
	/// </summary>
	public static string ToYearlessShortString( this DateTime date )
	{
		string text = date.Month.ToString("00") + "/" + date.Day.ToString("00") + " " + date.Hour.ToString("00") + ":" + date.Minute.ToString("00");
		return text;
	}

	/// <summary>
	/// UnixTimeStempに変換
	/// </summary>
	public static long ToUnixTimeStamp( this DateTime date )
	{
		// The epoch is built with unspecified kind and Subtract ignores Kind, so the result counts
		// from the date's own clock; the cast truncates fractional seconds.
		return (long)date.Subtract (new DateTime (1970, 1, 1)).TotalSeconds;
	}


	/// <summary>
	/// JavaTimeStampに変換
	/// </summary>
	public static long ToJavaTimeStamp( this DateTime date )
	{
		return (long)date.Subtract (new DateTime (1970, 1, 1)).TotalMilliseconds;
	}


	public static string ToJPString( this System.DayOfWeek day )
	{
		return string.Empty;
	}


	// 指定要素がリスト内にいるか判定する
	public static bool isContains<Type>( this Type[] list, Type check ) where Type : class
	{
		if( list != null )
		{
			for( int i = 0; i< list.Length; i++ )
			{
				// With the class constraint, == here compares references, not an overridden
				// Equals.
				if( list[i] == check )
				{
					return true;
				}
			}
		}
		return false;
	}


	/// <summary>
	/// 配列の一部抜き出し
	/// SubArray<Type>( this Type[] data, int index, int length );
	/// </summary>
	public static Type[] SubArray<Type>( this Type[] data, int index, int length)
	{
		Type[] result = new Type[length];
		System.Array.Copy (data, index, result, 0, length);
		return result;
	}	
}
