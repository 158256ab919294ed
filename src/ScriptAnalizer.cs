/*
 * Reads a tag-based script text file line by line, strips line and block comments, splits each
 * line into a tag name and parameters, and builds a tree of Tag_Base nodes under a Tag_Root by
 * recursive descent. Convert opens the file from one of two folders and runs ReadTagData over it.
 * It then walks each top-level SCRIPT node: the node's PROGRESS child is written into a .bytes
 * file, while the script ID, file name, start offset, CONDITION data and byte size go into the
 * caller's condition writer. Read and Error share m_szPath, m_nLine and m_isBlockComment, which
 * Convert resets first, so one instance handles one conversion at a time.
 */
using UnityEngine;
using System.IO;
using System.Collections;		//Coroutine使うのに必要

using ScriptData;				//スクリプトのデーターのルールを書いた場所

//スクリプト解析クラス
//引数で指定された名前のスクリプトファイルを解析して、生バイナリーを作成
public class ScriptAnalizer
{
	//スクリプトファイルのパス格納
	private string m_szPath;

	//解析の時に行番号を出力するのに使用する現在行
	private int m_nLine;
	//コメント文の途中
	private bool m_isBlockComment;

	//コンストラクタ
	public ScriptAnalizer ()
	{
	}
	//エラーメッセージを出して、このクラスは終了
	private void Error ( string message )
	{
		// Reports the path and the count of lines Read has consumed so far; it only logs, so each
		// caller must return or skip on its own.
		Debug.LogError ( "Error:'" + m_szPath + "'(" + m_nLine.ToString () + "):" + message );
	}

	//タグの解析クラス
	public class Tag
	{
		//パラメータクラス
		public struct Param
		{
			public string name;		//名前
			public string value;	//値
		}
		//情報
		public string name;			//名前
		/// <summary>
		/// Null when nothing follows the name; a COMMAND tag holds a single nameless entry with its
		/// raw text.
		/// </summary>
		public Param[]	param;		//パラメータ群
		/// <summary>
		/// True for lines starting with '&lt;', meaning child tags follow until a matching end tag;
		/// a bare line without '&lt;' opens no child level.
		/// </summary>
		public bool isTag;			//開始閉じタグでの開始かどうか
		public bool isEnd;			//終了タグかどうか

		//コンストラクタ
		public Tag ()
		{
			name = string.Empty;
			param = null;
			isTag = false;
			isEnd = false;
		}
	}

	//1つのタグを読込み、解析
	//解析できなかった時や、終了の時はnullを返す
	private Tag Read ( StreamReader sr )
	{
		// Returns at the first line that yields a tag; lines left empty after comment removal, and
		// tag lines missing '>', are skipped and reading goes on.
		while ( sr.Peek () != -1 ) {
			string line = sr.ReadLine ();
			m_nLine ++;
			// A block comment opened on an earlier line swallows whole lines until one contains
			// the closing marker; only text after that marker is parsed.
			if ( m_isBlockComment ) {
				int index = line.IndexOf ( "*/" );
				if ( index < 0 ) {
					//まだ、コメントは続いている
					continue;
				}
				//コメント終わり
				line = line.Substring ( index + 2 );
				m_isBlockComment = false;
			}
			//タブは空白に変換
			line = line.Replace ( '\t', ' ' );
			//前後の空白削除
			line = line.Trim ();

			//コメント削除
			int indexComment = line.IndexOf ( "//" );
			if ( indexComment >= 0 ) {
				// A '//' anywhere cuts the rest of the line, even inside a parameter value; e.g.
				// 'MSG text//note' becomes 'MSG text'.
				if ( indexComment == 0 ) {
					//行の先頭がコメントだった時は、次の行を見る
					continue;
				}
				//前が空白でないコメントは、そこまでをワークにする
				line = line.Substring ( 0, indexComment );
			}

			//ブロックコメントの判定
			//複数、ブロックコメントがある可能性があるので、
			//残りを都度作成してチェック
			int indexStart;
			while ( true ) {
				indexStart = line.IndexOf ( "/*" );
				if ( indexStart < 0 ) {
					//もうブロックコメントはない
					break;
				}
				//ブロックコメントの終了判定
				//※コメントの開始をちゃんと見たほうがいいのだけど、
				//　とりあえず処理が重くなるので、簡易処理
				int indexEnd = line.IndexOf ( "*/", indexStart + 2 );
				if ( indexEnd < 0 ) {
					//続きのコメントが行をまたぐ場合はここを通る
					break;
				}
				//ブロックコメント削除
				if ( indexStart > 0 ) {
					//先頭位置でない場合はタグの有り無しは関係ないので、
					//全部つなげちゃう
					line = line.Substring ( 0, indexStart ) + line.Substring ( indexEnd + 2 );
				} else {
					//先頭の場合は"*/"以降が有効
					line = line.Substring ( indexEnd + 2 );
				}
			}

			//行の最後まで終わらないブロックコメントがあったか判定
			m_isBlockComment = indexStart >= 0;

			//カットしてなにもなくなっていたら、次の行を読む
			if ( indexStart == 0 ) {
				// indexStart 0 means the whole remaining text is inside an unclosed comment, so
				// there is nothing to parse on this line.
				continue;
			}

			//後方にブロックコメントが残っていたら切っちゃう
			if ( indexStart > 0 ) {
				// Keeps only the text before an unclosed comment; the following lines are then
				// skipped by the m_isBlockComment check at the top.
				line = line.Substring ( 0, indexStart );
			}

			//文字がなくなっていたら、次の行を確認
			if ( line != string.Empty ) {
				Tag analizer = new Tag ();
				if ( line [ 0 ] == '<' ) {
					//タグの解析
					//タグの中身だけ解析
					line = line.Substring ( 1 );
					//空白削除 (たまに見るので）
					line = line.Trim ();
					//初タグ
					analizer.isTag = true;
					// '</NAME>' sets both isTag and isEnd; ReadTagData checks isEnd first, so an
					// end tag never opens a child level.
					if ( line [ 0 ] == '/' ) {
						//終了タグ
						line = line.Substring ( 1 );
						//空白削除 (たまに見るので）
						line = line.Trim ();
						analizer.isEnd = true;
					}
					//後方は">"なので削除
					if ( line [ line.Length - 1 ] != '>' ) {
						Error ( "Tag NotFound '>'" );
						// The malformed line is logged and dropped, and reading continues with the
						// next line rather than failing the conversion.
						continue;
					}
					//">"を削除
					line = line.Substring ( 0, line.Length - 1 );
					//空白削除 (たまに見るので）
					line = line.Trim ();
				}
				//パラメータの解析
				//名前とパラメータに分割
				int indexSpace = line.IndexOf ( ' ' );
				// After Trim the index cannot be 0, so a line with no space falls through to the
				// bare-name case below.
				if ( indexSpace > 0 ) {
					//区切り文字数が0以上なら文字制御ありなので、解析
					analizer.name = line.Substring ( 0, indexSpace );
					line = line.Substring ( indexSpace + 1 );
					line = line.Trim ();
					//中身がもし空白だったら保留
					if ( line != string.Empty ) {
						//COMMANDタグは中にタグ文字列が入っているので、分割しちゃダメ
						if ( string.Compare ( analizer.name, "COMMAND", true ) == 0 ) {
							//中に書かれているのをそのまま
							analizer.param = new Tag.Param[ 1 ];
							analizer.param [ 0 ].name = string.Empty;
							analizer.param [ 0 ].value = line;
						} else {
							// Parameters are separated by ':' and each is 'name=value' or a bare
							// value; e.g. 'IMG a=1:b' gives (a,1) and ('',b). Text after a second
							// '=' is dropped.
							string[] split = line.Split ( new char[] { ':' } );
							analizer.param = new Tag.Param[ split.Length ];
							for ( int i = 0; i < split.Length; i++ ) {
								string[] set = split[ i ].Split ( new char[] { '=' } );
								if ( set.Length >= 2 ) {
									analizer.param[ i ].name = set[ 0 ];
									analizer.param[ i ].value = set[ 1 ];
								} else {
									analizer.param[ i ].name = string.Empty;
									analizer.param[ i ].value = set[ 0 ];
								}
							}
						}
					}

					return analizer;
				}

				//区切り文字がないので、終了タグを保存
				analizer.name = line;
				return analizer;
			}
		}
		//最後まで読んだので無し
		return null;
	}

	//1つのタグから次までを解析
	private bool ReadTagData ( StreamReader sr, Tag_Base parent )
	{
		// Each call consumes sibling tags until the end tag matching parent, or until end of file
		// for the root, whose type is NONE.
		while ( true ) {
			Tag analizer = Read ( sr );	//次を読む!
			if ( analizer == null ) {
				//読む物が無くなったで終わり
				if ( parent.m_eType != Tag_Base.TagType.NONE ) {
					Error ( "Not Found EndTag '</" + parent.m_eType.ToString () + ">'" );
					return false;
				}
				return true;
			}
			Tag_Base.TagType type = Tag_Base.Name2TagType ( analizer.name );
			if ( type == Tag_Base.TagType.NONE ) {//生成できないタグ
				Error ( "Unknown Tag '" + analizer.name + "'" );
				return false;
			}
			// An end tag returns to the caller's loop, which then reads the parent's next sibling.
			if ( analizer.isEnd ) {//終了
				if ( parent.m_eType == Tag_Base.TagType.NONE ) {
					Error ( "End Tag Without Begin Tag '</" + analizer.name + ">" );
					return false;
				}
				if ( parent.m_eType != type ) {
					Error ( "End Tag different from Begin Tag. BeginTag='<" + parent.m_eType.ToString () + "> EndTag='</" + analizer.name + ">" );
					return false;
				}
				return true;
			}
			//データを解析して格納
			Tag_Base data = Tag_Base.Create ( type );
			if ( data == null ) {//生成
				Error ( "Can't Create TagData '" + analizer.name + "'" );
				return false;
			}
			//パラメータを解析して、データにコンバート
			if ( analizer.param != null ) {
				for ( int i = 0; i < analizer.param.Length; i++ ) {
					Tag_Base.ParamType ptype;
					// A parameter without a name is passed as NoName, leaving each tag's RW to
					// decide what an unnamed value means.
					if ( analizer.param[ i ].name == string.Empty ) {
						ptype = Tag_Base.ParamType.NoName;
					} else {
						ptype = Tag_Base.Name2ParamType ( analizer.param[i].name );
						if ( ptype == Tag_Base.ParamType.None ) {
							Error ( "Unknown Param '" + analizer.param[ i ].name + "'" );
							return false;
						}
					}
					// The value is split on ',' so one parameter can carry several values; e.g.
					// '1,2' hands the tag two strings.
					DataRW rw = new DataRW ( analizer.param[ i ].value.Split ( new char[] { ',' } ) );
					if ( !data.RW ( rw, ptype ) ) {
						Error ( "Error Analize Param '" + analizer.param[ i ].name + "=" + analizer.param[ i ].value + "'" );
						return false;
					}
					//解析で取れたデータをバイナリーに変換するために保存
					data.WriteParamData ( ptype );
				}
			}
			//データを接続
			parent.AddChild ( data );

			if ( analizer.isTag ) {//タグの終了文字をカットして次を取得できるように
				//タグの場合は下に孫タグがあるので、取得
				if ( !ReadTagData ( sr, data ) ) {
					return false;				//孫タグの解析で失敗しているのでエラーとして終了
				}
			}
		}
		//ここにはこない
	}

	//スクリプトを再構築
	//ここでは、読み込みと解析しかしない
	//filename: 親フォルダー付きのスクリプトＬ名
	//path: スクリプトがあるフォルダー
	//writeCondition: コンディションスクリプト内に記載した内容
	public bool Convert ( string filename, string path, DataRW writerCondition )
	{
		// Conversion only runs in the Windows editor with debug mode on; otherwise it returns
		// false without opening any file.
		if ( UnityEngine.Application.platform != RuntimePlatform.WindowsEditor ) {
			//エディター上でのみ実行
			return false;
		}
		if ( !GameController.isDebugMode ) {
			//デバッグでないと読み込まない
			return false;
		}

		const string SC_EXTENSION	= ".sc8";
		StreamReader sr = null;
		// The first folder is tried first; a missing file or folder leaves sr null so the second
		// folder, relative to the project data path, is tried.
		try {
			m_szPath = "c:/NobuRPG/Script/" + filename + SC_EXTENSION;	//ファイル名作成
			sr = new StreamReader ( m_szPath );		//ロード

		} catch ( System.IO.FileNotFoundException ) {
			sr = null;
		} catch ( System.IO.DirectoryNotFoundException ) {
			sr = null;
		} catch ( System.Exception e ) {
			Debug.LogError ( string.Format ( "{0} Exception caught.", e ) );
			return false;
		}
		try {
			if ( sr == null ) {
				m_szPath = UnityEngine.Application.dataPath + "/../../TutorialScript/" + filename + SC_EXTENSION;	//ファイル名作成
				sr = new StreamReader ( m_szPath );		//ロード
			}
		} catch ( System.IO.FileNotFoundException ) {
			// 失敗
			return false;
		} catch ( System.Exception e ) {
			Debug.LogError ( string.Format ( "{0} Exception caught.", e ) );
			return false;
		}
		//解析の開始
		//行番号初期化
		m_nLine = 0;
		// Reset here because Read and Error use these as state shared across the whole recursion.
		m_isBlockComment = false;
		//解析開始(再起を利用してやる
		Tag_Root root = Tag_Root.Create ();
		if ( !ReadTagData ( sr, root ) ) {
			sr.Close ();
			return false;
		}
		sr.Close ();

		//バイナリー化する
		FileStream fileStream = new FileStream ( ScriptController.GetFolder ( path, true ) + "/" + filename + ".bytes", FileMode.Create, FileAccess.Write );
		// The output is named after the script with a .bytes extension in the folder from
		// ScriptController.GetFolder; FileMode.Create replaces any earlier file.
		BinaryWriter file = new BinaryWriter ( fileStream );
		DataRW fileWriter = new DataRW ( file );
		// Every top-level tag must be SCRIPT, and each one's children must be at most one
		// CONDITION and exactly one PROGRESS; any breach stops the whole conversion.
		foreach ( Tag_Base tag in root.ChildList () ) {
			//頭のタグがTag_Script以外だったらエラー
			Tag_Script script = tag as Tag_Script;
			if ( script == null ) {
				Error ( "Error RootTag is <SCRIPT> Only '" + tag.m_eType.ToString () + "'" );
				root.Destroy ();
				fileStream.Close ();
				return false;
			}
			Tag_Condition condition = null;		//スクリプトの実行条件
			Tag_Progress progress = null;		//スクリプトの内容
			//<SCRIPT>の子供で条件フラグとプログレスタグを抜き出し
			foreach ( Tag_Base child in tag.ChildList() ) {
				if ( child is Tag_Condition ) {
					if ( condition != null ) {
						Error ( "Multi <CONDITION> Tag" );
						root.Destroy ();
						fileStream.Close ();
						return false;
					}
					condition = child as Tag_Condition;
				} else if ( child is Tag_Progress ) {
					if ( progress != null ) {
						Error ( "Multi <PROGRESS> Tag" );
						root.Destroy ();
						fileStream.Close ();
						return false;
					}
					progress = child as Tag_Progress;
				} else {
					Error ( "Can not First Location <" + child.m_eType.ToString () + ">\n<CONDITION>, <PROGRESS> Tag Only Allowed" );
					root.Destroy ();
					fileStream.Close ();
					return false;
				}
			}
			if ( progress == null ) {					//プログレスがなかったら失敗
				Error ( "Not Found <PROGRESS> Tag" );
				root.Destroy ();
				fileStream.Close ();
				return false;
			}

			{//コンディションバイナリ作成
				//管理ID保存
				writerCondition.RW_MS ( (uint)script.m_nID );
				//ファイルの名前保存
				writerCondition.RW ( filename );
				//スクリプトの開始位置格納
				uint startIndex = (uint)fileWriter.bw.BaseStream.Length;
				// startIndex is the .bytes length before this script's PROGRESS is appended, so it
				// is that script's byte offset; e.g. a second script after a 120-byte first one
				// starts at 120.
				writerCondition.RW_MS ( startIndex );
				//<CONDITION>を変換
				DataRW rw = writerCondition.CreateSub ();
				// A script without CONDITION still gets an empty sub-block, so every record has
				// the same layout.
				if ( condition != null ) {
					condition.Write ( rw );
				}
				rw.FinishSub ();
				//<PROGRESS>をバイナリー化
				rw = fileWriter.CreateSub ();
				progress.Write ( rw );
				rw.FinishSub ();
				//スクリプトサイズ格納
				writerCondition.RW_MS ( (uint)(fileWriter.bw.BaseStream.Length - startIndex) );
			}
		}
		// Only the .bytes stream is closed here; writerCondition is left to the caller.
		fileStream.Close ();
		return true;
	}
}
