/*
 * Packs numbered boolean flags into a byte array, eight per byte, and reads runs of flags as small
 * integers. The flag count given at construction fixes the array size. RWInside saves and loads
 * the bytes with a length prefix. RecieveData and CreateSendData move the bytes as a Base64
 * string, and a receive resets the count to the byte length times eight.
 */
using System;

public class GameFlags : SavedBaseData
{
	protected byte[] m_abyFlags		= null;															// フラグ郡
	protected int m_nLength			= 0;															// フラグ数
	protected int m_nBitLength		= 0;															// 値のビット長

	// コンストラクタ
	public GameFlags( int nMax = 0 )
	{
		this.m_nLength = nMax;													// フラグ数指定
		
		// A count of 0 or less leaves no array; then every query returns false or 0 and every set
		// does nothing.
		int length = GetBytesLength();
		if ( length > 0 )									// バイト長計算
		{
			this.m_abyFlags = new byte[length];								// 確保
			m_abyFlags.Fill<byte>( 0 );
		}
		else
		{
			this.m_abyFlags = null;
		}
	}
	
	
	// フラグ数取得
	public virtual int GetLength()
	{
		return this.m_nLength;
	}

	private int GetBytesLength()
	{
		// Rounds up to whole bytes: 10 flags need (10 + 7) / 8 = 2 bytes.
		return ( this.m_nLength + 7 ) / 8;
	}

	// 値の取得
	public int GetValue( int nIndex, int nBitLength )
	{
		// nIndexはnBitLengthの位置
		nIndex *= nBitLength;

		// Example: index 2 with bit length 3 covers flags 6 to 8, and flag 6 gives value bit 0.
		// With flags 6 and 8 set, the result is 1 + 4 = 5. A field reaching past the flag count
		// gives 0.
		if ( nIndex < 0 || nIndex + nBitLength > m_nLength )		// 範囲チェック
			return 0;												// はみ出したら0を返す

		int nRet = 0;
		for ( int i = 0; i < nBitLength; ++ i )						// 値を個別に得る
		{
			if ( isSet( nIndex + i ) )								// フラグが立ってれば？
				nRet |= ( ( 1 ) << i );								// 値の当該位置(X^i)に1を立てる
		}

		return nRet;
	}

	// フラグが立っているか取得
	public bool isSet( int nIndex )
	{
		// Flag 10 lives in byte 10 / 8 = 1, at bit 10 % 8 = 2.
		return ( m_abyFlags != null && 0 <= nIndex && nIndex < m_nLength ) ? ( m_abyFlags[( nIndex )/8] & ( byte )( 1 << ( nIndex % 8 ) ) ) != 0 : false;
	}

	// フラグを立てる
	public void Set( int nIndex, bool isSet = true )
	{
		if ( m_abyFlags != null && 0 <= nIndex && nIndex < m_nLength )
		{
			if ( isSet ) {
				m_abyFlags[( nIndex )/8] |= ( byte )( 1 << ( nIndex % 8 ) );
			}
			else {
				m_abyFlags[( nIndex )/8] &= ( byte )~( byte )( 1 << ( nIndex % 8 ) );
			}
		}
	}

	// フラグを消す
	public void Clear( int nIndex )
	{
		Set( nIndex, false );
	}

	// フラグを全部消す
	public void ClearAll()
	{
		if ( m_abyFlags != null )
		{
			m_abyFlags.Fill<byte>( 0 );
		}
	}

	// フラグを全部立てる
	public void SetAll()
	{
		if ( m_abyFlags != null )
		{
			m_abyFlags.Fill<byte>( 0xff );
		}
	}

	// 読み書き共通処理
	protected override SavedBaseData RWInside( DataRW data, object param )
	{
		// The stored byte count can differ from the current array. Surplus stored bytes are
		// consumed and dropped, and missing ones leave the zeros from the clear below.
		int nLength = ( int )data.RW_MS( ( uint )GetBytesLength() );
		if ( data.isRead )
		{
			// 一端初期化
			if ( m_abyFlags != null )
			{
				m_abyFlags.Fill<byte>( 0 );
			}
		}

		for ( int i = 0; i < nLength; ++i )
		{
			if ( m_abyFlags != null && i < m_abyFlags.Length )
			{
				m_abyFlags[i] = data.RW( m_abyFlags[i] );
			}
			else
			{
				data.RW( (byte)0 );
			}
		}

		return this;
	}

	public override SavedBaseData RecieveData( SavedBaseData.NetworkData_Base _data )
	{
		NetworkData data = (_data as NetworkData);

		// Replaces the array with the decoded bytes, so a 2-byte string yields 16 flags whatever
		// count the constructor got.
		this.m_abyFlags	= System.Convert.FromBase64String( data.fg );						// Base64String => byte[]
		this.m_nBitLength = data.fl;

		this.m_nLength = this.m_abyFlags.Length * 8;

		return this;
	}

	public override SavedBaseData.NetworkData_Base CreateSendData() {
		NetworkData pSendData = new NetworkData();

		if ( m_abyFlags != null )
		{
			pSendData.fg = System.Convert.ToBase64String( this.m_abyFlags );	// byte[] => Base64String
		}
		else
		{
			pSendData.fg = string.Empty;
		}
		return pSendData;
	}

	public class	NetworkData	: SavedBaseData.NetworkData_Base
	{
		public	string		fg;
		public	int			fl;
	}
}
