/*
 * Holds a label taken from a tag's unnamed parameter; any named parameter makes RW return false,
 * so the converter rejects it.
 */
using System;					//EnumのGetValues使うのに必要
using System.Collections;		//Hashtable使うのに必要(LoadTextureFromFileで使用)
using System.IO;				//ファイル処理に必要
using ScriptData;				//スクリプトのデータのルールを書いた場所

//ラベルタグ
namespace ScriptData
{
	public class Tag_Label : Tag_Base
	{
		//パラメータと格納する変数
		public string m_szLabel;					//ラベル

		//コンストラクタ
		public Tag_Label ()
		{
			m_szLabel = string.Empty;
		}
		//パラメータ解析(パラメータ処理)
		public override bool RW ( DataRW data, ParamType type )
		{
			switch ( type ) {
			case ParamType.NoName:
				m_szLabel = data.RW ( m_szLabel );			//文字
				return true;
			}
			return false;
		}
	}
}
