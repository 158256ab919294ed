/// <summary>
/// Constデータのコレクションクラス
/// </summary>
using UnityEngine;
using System;

/// <summary>
/// The new() constraint lets RW build each element before reading into it.
/// </summary>
public class ConstSubClassArray<Type> where Type : ConstSubClass,new()
{
	// 配列クラスのプロパティ
	public Type[] arrayData   { get; set; }

	public ConstSubClassArray(){}

	/// <summary>
	/// 要素の読み書き
	/// </summary>
	public Type this[int nIndex]
	{
		get { return arrayData[nIndex]; }
		set { arrayData[nIndex] = value; }
	}
	
	/// <summary>
	/// 要素数
	/// </summary>
	public int Length
	{
		// A null array reports zero, so RW writes a count of 0, and reading that count back leaves
		// arrayData null.
		get { return arrayData != null ? arrayData.Length : 0; }
	}
	
	/// <summary>
	/// 配列のメモリ確保
	/// </summary>
	public void Alloc( int nLength )
	{
		// 配列のメモリ確保
		arrayData = new Type[ nLength ];
	}
	
	/// <summary>
	/// データの読み書き
	/// </summary>
	public bool RW( DataRW data )
	{
		DataRW subdata;
		// The mode comes from DataRW: read rebuilds arrayData from the stream, and write emits the
		// count and then one sub-block per element; only a DataRW in neither mode returns false.
		if( data.isRead )
		{
			// 要素数の読み込み
			int nLength = data.RW_MSU(0);
			
			// A count of zero or less leaves arrayData null rather than an empty array.
			if( nLength > 0 )
			{
				// 配列のメモリ確保
				Alloc( nLength );
				
				// 配列の要素読み込み
				for( int nIndex = 0; nIndex < nLength; nIndex++ )
				{
					// サブデータの読み込み
					subdata = data.CreateSub(false);
					// When no sub-block is available the slot stays null, keeping indices aligned
					// with the stored count.
					if( subdata != null )
					{
						// 要素生成
						arrayData[nIndex] = new Type();
						
						// 要素の読み込み
						arrayData[nIndex].RW( subdata );
					}
					else
					{
						// 要素生成
						arrayData[nIndex] = null;
					}
					// Each sub-block that was created is finished before the next element is read.
					if( subdata != null ) subdata.FinishSub();
				}
			}
			else
			{
				// 配列を破棄
				arrayData = null;
			}
			return true;
		}
		else if( data.isWrite )
		{
			// 要素数
			int nLength = Length;
			data.RW_MSU( nLength );
			
			if( nLength > 0 )
			{
				// 配列の要素数解析
				for( int nIndex = 0; nIndex < nLength; nIndex++ )
				{
					// サブデータの読み込み
					subdata = data.CreateSub(false);
					// A null element still gets its own sub-block with nothing written into it, so
					// one block is emitted per counted slot.
					if( arrayData[nIndex] != null )
					{
						// 要素の読み書き
						arrayData[nIndex].RW( subdata );
					}
					subdata.FinishSub();
				}
			}
			return true;
		}
		return false;
	}
}


/// <summary>
/// RW_C mirrors ConstSubClassArray.RW for plain arrays, returning the array instead of storing it.
/// </summary>
public static class ConstSubClass_Extension {

	/// <summary>
	/// 配列データの汎用バイナリ読み込み(拡張版)
	/// </summary>
	public static DataType[] RW_C<DataType>( this DataType[] array, DataRW data ) where DataType : ConstSubClass, new()
	{
		DataRW subdata;
		if( data.isRead )
		{
			// 要素数の読み込み
			int nLength = data.RW_MSU( 0 );

			if( nLength > 0 )
			{
				// 配列のメモリ確保
				DataType[] netArray = new DataType[ nLength ];

				// 配列の要素読み込み
				for( int nIndex = 0; nIndex < nLength; nIndex++ )
				{
					// サブデータの読み込み
					subdata = data.CreateSub( false );
					if( subdata != null )
					{
						// 要素生成
						netArray[nIndex] = new DataType();
						
						// 要素の読み込み
						netArray[nIndex].RW( subdata );
					}
					else
					{
						// 要素生成
						netArray[nIndex] = null;
					}
					if( subdata != null ) subdata.FinishSub();
				}
				return netArray;
			}
		}
		else if( data.isWrite )
		{
			if( array == null )
			{
				// 要素数
				data.RW_MSU( 0 );
			}
			else
			{
				// 要素数
				data.RW_MSU( array.Length );
	
				if( array.Length > 0 )
				{
					// 配列の要素数解析
					for( int nIndex = 0; nIndex < array.Length; nIndex++ )
					{
						// サブデータの読み込み
						subdata = data.CreateSub( false );
						if( array[nIndex] != null )
						{
							// 要素の読み書き
							array[nIndex].RW( subdata );
						}
						subdata.FinishSub();
					}
				}
			}
			return array;
		}
		// Reading a count of zero or less, or a DataRW in neither mode, yields null.
		return null;
	}
}
