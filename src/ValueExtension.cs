/*
 * Small array extension helpers. Each treats a null array as empty, doing nothing or returning 0,
 * false or -1.
 */
using System;

public static class ValueExtension
{
	public static void Fill<Type>( this Type[] array, Type value, int nOffset = 0 )
	 	where Type : IConvertible
	{
		if( array != null )
		{
			for( int i = nOffset; i < array.Length; i++ )
			{
				array[i] = value;
			}
		}
	}
	
	public static int CountHit<Type>( this Type[] array, Type value )
		where Type : IComparable
	{
		int i;
		int nResult = 0;
		
		if( array != null )
		{
			for( i = 0; i < array.Length; i++ )
			{
				if( array[i].CompareTo( value ) == 0 )
				{
					nResult++;
				}
			}
		}
		
		return nResult;
	}

	public static bool IsContains<Type>( this Type[] array, Type value )
		where Type : IComparable
	{
		if( array != null )
		{
			for( int i = 0; i < array.Length; i++ )
			{
				if( array[i].CompareTo( value ) == 0 )
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Sets every element to its default (null). A null array is ignored.
	/// </summary>
	public static void Clear<T>( this T[] array )
	{
		if( array != null )
		{
			for( int i = 0; i < array.Length; i++ )
			{
				array[i] = default(T);
			}
		}
	}

	public static int Find( this object[] array, object check )
	{
		if( array != null )
		{
			for( int i = 0; i < array.Length; i++ )
			{
				// Uses reference comparison on object, so two separately boxed equal values do not
				// match.
				if( array[i] == check )
				{
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// CRCを計算する
	/// </summary>
	public static uint CalcCRC( this byte[] data, uint crc = 0, int nOffset = 0 )
	{
		if( data != null )
		{
			for( int i = nOffset; i < data.Length; i++ )
			{
				// Multiply-and-add rolling hash over the bytes from nOffset, wrapping in 32 bits.
				// Starting from 0, bytes 1 and 2 give 1 and then 25314741 + 2 = 25314743. Passing
				// an earlier result as crc continues the same hash.
				crc *= 25314741;
				crc += data[i];
			}
		}
		return crc;
	}
}
