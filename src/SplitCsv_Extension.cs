/// <summary>
/// SplitCsv
/// </summary>
using System.Text;
using System.Collections;

public static class SplitCsv_Extension {
	
	/// <summary>
	/// Strips one pair of enclosing double quotes, so a lone quote character is returned unchanged.
	/// </summary>
	public static string RemoveQuotation( this string text )
	{
		if( text.Length >= 2 && text[0] == '"' && text[text.Length-1] == '"' )
		{
			return text.Substring (1, text.Length - 2);
		}
		return text;
	}


	/// <summary>
	/// Splits on separater only outside quotes; for example, x,"y,z" gives x and y,z, and a
	/// trailing separator yields a final empty field.
	/// </summary>
	public static string[] SplitCsv( this string text, char separater = ','  )
	{
		if( text == null )
		{
			return null;
		}
		
		// 対象の文字列取得
		int nLength = text.Length;
		if( nLength <= 0 )
		{
			// Empty input still returns one empty field, not an empty array.
			return new string[] { string.Empty };
		}

		// 解析用変数宣言
		int   nTextIndex;
		char  ch;
		bool  isString = false;
		bool  isEscape = false;
		StringBuilder  buffer = new StringBuilder();
		ArrayList dataList = new ArrayList();
		for( nTextIndex = 0; nTextIndex < nLength; nTextIndex++ )
		{
			ch = text[nTextIndex];
			if( isString )
			{
				if( ch == '"' )
				{
					isString = false;
					// isEscape marks a quote that just closed a string; if the next char reopens
					// it, that quote is not appended, so "" inside quotes becomes one ". For
					// example, "a""b" ends as a"b.
					isEscape = true;
				}
				// エスケープは残す
				buffer.Append( ch );
			}
			else
			{
				if( ch == '"' )
				{
					isString = true;
					// 前にエスケープしているならそのまま入れているのでそのまま
					if( isEscape == false )
					{
						// エスケープは残す
						buffer.Append( ch );
					}
				}
				else if( ch == separater )
				{
					dataList.Add( buffer.ToString().RemoveQuotation() );
					buffer.Length = 0;
				}
				else
				{
					buffer.Append( ch );
				}
				isEscape = false;
			}
		}
		dataList.Add( (buffer.ToString()).RemoveQuotation() );

		// dataList を配列に入れ替えて返す
		int nCount = dataList.Count;
		string[] result = new string[ nCount ];
		for( nTextIndex = 0; nTextIndex < nCount; nTextIndex++ )
		{
			result[nTextIndex] = (dataList[nTextIndex] as string);
		}
		return result;
	}
}
