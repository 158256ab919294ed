/*
 * Defines tag nodes for the script tree: a root with no parameters, SCRIPT carrying an integer ID,
 * and PROGRESS carrying a scene and an ID. Each RW maps one parameter type to a field through
 * DataRW and returns false for types the tag does not accept, which ScriptAnalizer reports as an
 * error. PROGRESS also gates script progress: Process holds it until the named scene is current
 * and no scene change is underway.
 */
using System;					//EnumのGetValues使うのに必要
using System.Collections;		//Hashtable使うのに必要(LoadTextureFromFileで使用)

using System.IO;				//ファイル処理に必要

using ScriptData;				//スクリプトのデータのルールを書いた場所

//ルートと<SCRIPT>、<PROGRESS>タグのデータ
namespace ScriptData
{
	public class Tag_Root : Tag_Base
	{
		//自らインスタンス作れないように
		private Tag_Root ()
		{
		}
		//インスタンス生成
		public static Tag_Root Create ()
		{
			Tag_Root root = new Tag_Root ();
			// NONE marks the root, so ReadTagData accepts end of file at this level and rejects
			// end tags here.
			root.m_eType = TagType.NONE;
			return root;
		}
		//パラメータ解析(このタグでのみ共通なパラメータ解析処理)
		public override bool RW ( DataRW data, ParamType type )
		{
			//パラメータ無し
			return true;
		}
	}
	//<SCRIPT>タグのデータ
	public class Tag_Script : Tag_Base
	{
		//パラメータと格納する変数
		public int m_nID;							//スクリプトのID

		//コンストラクタ
		public Tag_Script ()
		{
			m_nID = 0;
		}
		//パラメータ解析(このタグでのみ共通なパラメータ解析処理)
		public override bool RW ( DataRW data, ParamType type )
		{
			switch ( type ) {
			case ParamType.ID:
				m_nID = data.RW ( m_nID );					//ID整数で
				return true;
			}
			return false;
		}
	}
	//<PROGRESS>タグのデータ
	public class Tag_Progress : Tag_Base
	{
		//パラメータと格納する変数
		//ﾌﾟﾛｸﾞﾚｽを判定するシーン
		public GameController.GameScene m_eScene;
		public int m_nID;

		//コンストラクタ
		public Tag_Progress ()
		{
			m_eScene = GameController.GameScene.None;
			m_nID = 0;
			if ( ScriptController.Instance != null ) {
				ScriptController.Instance.SetCommonMenuMessage ( 0 );
			}
		}

		//パラメータ解析(パラメータ処理)
		public override bool RW ( DataRW data, ParamType type )
		{
			switch ( type ) {
			case ParamType.Scene:						//処理を進めるシーン
				// The scene value is converted through SceneConv both when read and when written.
				m_eScene = (GameController.GameScene)data.RW_MS ( (uint)m_eScene, new SceneConv() );
				return true;
			case ParamType.ID:
				m_nID = data.RW_MSU ( m_nID );							//ID(可変バイト型)
				return true;
			}
			return false;
		}
		//プログレスを処理するクラス
		//引数として、プログレスバー処理データを受け取る
		public override bool Process ( ProcessData data )
		{
			// Scene None means no gating, so progress continues in any scene.
			if ( m_eScene == GameController.GameScene.None ) {
				//Noneは止めない
				return true;
			}
			if ( !GameController.Instance.IsSceneNow ( m_eScene ) ) {		//指定のシーンでなければ
				return false;									//ﾌﾟﾛｸﾞﾚｽバーの進行を止める
			}
			//現在シーンのシーンチェンジ
			if ( GameController.Instance.isChangingScene ) {	//シーン切り替え中なら
				return false;									//ﾌﾟﾛｸﾞﾚｽバーの進行を止める
			}
			return true;	//ﾌﾟﾛｸﾞﾚｽﾊﾞｰを進行
		}
	}
}
