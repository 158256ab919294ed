/*
 * Script tag that places or removes a tutorial focus marker. RW fills position, size, direction,
 * arrow, marker shape, follow and front-most options. InitProcess either destroys the focus with
 * the given ID or asks ScriptObjectMain to create one from these values. The position can be taken
 * relative to a named scene object, and the marker keeps following that object only when follow is
 * on. Nothing is left to wait on, so InitProcess returns no process data.
 */
using UnityEngine;

namespace ScriptData
{
	public class Tag_Focus : Tag_Base
	{
		public enum CircleType
		{
			Off,
			On,
			Square,
		}
		public bool					m_isHide;		// 非表示指定.
		public string				m_szID;			// ID
		public string				m_szObjPos;		// 指定するオブジェクトの座標.
		public Vector2				m_cPos;			// 座標
		public Vector2				m_cSize;		// サイズ
		public int					m_nDir;			// 角度
		public bool					m_isArrow;		// 矢印のON/OFF
		public CircleType			m_eCircle;		// フォーカスの種類
		public bool					m_isFollow;		// 追従のON/OFF
		public bool					m_isTop;		// 最前面に表示

		public Tag_Focus()
		{
			m_isHide			= false;
			m_szObjPos			= string.Empty;
			m_cPos				= new Vector2( 0.0f, 0.0f );
			m_cSize				= new Vector2( 1.0f, 1.0f );
			m_nDir				= 0;
			m_szID				= "Focus";
			m_isArrow			= true;
			m_eCircle			= CircleType.On;
			m_isFollow			= false;
			m_isTop				= false;
		}

		/** R/W */
		override public bool RW( DataRW data, ParamType type )
		{
			switch( type ) {
				case ParamType.ID:
				case ParamType.Name:
					{
						m_szID		= data.RW( m_szID );
					}
					return true;
				case ParamType.Hide:
					{
						// Hide reads the ID of the focus to remove, so one tag either creates a
						// focus or removes one, never both.
						m_szID		= data.RW( m_szID );
						m_isHide	= true;
					}
					return true;
				case ParamType.ObjPos:
					m_szObjPos	= data.RW( m_szObjPos );
					return true;
				case ParamType.Pos:
					m_cPos		= RWVector2( data, m_cPos );
					return true;

				case ParamType.Size:
					m_cSize		= RWVector2( data, m_cSize );
					return true;
				case ParamType.Dir:
					m_nDir		= data.RW( m_nDir );
					return true;
				case ParamType.Arrow:
					m_isArrow	= data.RW( m_isArrow, new OnOffConv() );
					return true;
				case ParamType.Circle:
					m_eCircle	= (CircleType)data.RW_MS( (uint)m_eCircle, new FocusCursorSettingConv() );
					return true;
				case ParamType.Follow:
					m_isFollow	= data.RW( m_isFollow, new OnOffConv() );
					return true;
				case ParamType.Top:
					m_isTop		= data.RW( m_isTop, new OnOffConv() );
					return true;
			}
			return false;
		}

		// 初期化.
		public override ProcessData InitProcess()
		{
			if( m_isHide ) {
				// 指定のFocusだけを削除.
				ScriptObjectMain.Instance.DestroyFromName<ScriptTutorialFocus>( m_szID );
			} else {
				GameObject	objPos		= null;
				// Pos acts as an offset when an object is named: with Pos (10,0) and the object at
				// (50,20), the marker is created at (60,20).
				Vector2		posBase		= m_cPos.Duplicate();
				if( m_szObjPos != string.Empty ) {
					// 座標取得が指定されているので取得してずらす.
					string szObjPos = ScriptController.Instance.GetScriptSelectPlayerString( m_szObjPos );
					posBase		   += ScriptObjectMain.Instance.GetObjectPos( szObjPos, out objPos );
					// 追従判定.
					if( !m_isFollow ) {
						// 追従指定がないと固定.
						objPos		= null;
					}
				}
				ScriptObjectMain.Instance.CreateFocus( m_szID, posBase, m_cSize, m_nDir, objPos, m_isArrow, m_eCircle, m_isTop );
			}
			return null;
		}

        /** コンバータ（フォーカスカーソル設定用） */
        public class FocusCursorSettingConv : DataRW.DataConv
        {
            /** int型に変換 */
            public override int ConvNumber( string t )
            {
				CircleType el;
				try {
					el = (CircleType)System.Enum.Parse( typeof( CircleType ), t );
				} catch( System.Exception ex ) {
					UnityEngine.Debug.LogError( string.Format( "FocusCursorSettingConv ({0})\n{1} Exception caught.", t, ex.ToString() ) );
					// A name that is not exactly a CircleType member is logged and falls back to
					// 1, which is CircleType.On.
					return 1;
				}
				return (int)el;
            }
        }
    }
}
