/*
 * Script tag for the back or front screen fade, chosen by the tag type FADE or F_FADE. Parameters
 * set on/off, colour and time, and InitProcess fetches the fade object, applies only the options
 * that were given and starts the fade. Process then polls the fade each frame until it ends. With
 * no on/off parameter the tag does a key fade and finishes at once. After a fade-off,
 * FinishProcess destroys the matching fade object.
 */
using UnityEngine;

namespace ScriptData
{
	public class Tag_Fade : Tag_Base
	{
		public bool			m_isOn;					// フェードオン/オフ.
		public bool			m_isKeyFade;			// キーフェードか.
		public Color		m_Color;				// フェード色.
		public bool			m_isColorSet;			// フェード色指定有効.
		public int			m_nTime;				// フェード時間.
		public bool			m_isTimeSet;			// フェード時間指定有効.

		public Tag_Fade()
		{
			m_isOn					= true;
			m_isKeyFade				= true;
			m_Color					= new Color( 0.0f, 17.0f/255.0f, 34.0f/255.0f, 0.65f );
			m_isColorSet			= false;
			m_nTime					= 30;
			m_isTimeSet				= false;
		}

		override public bool RW( DataRW data, ParamType type )
		{
			switch( type ) {
				case ParamType.NoName:
					m_isOn			= data.RW( m_isOn, new OnOffConv() );
					// Giving an explicit on/off turns the key fade off, so Process waits for the
					// fade to finish.
					m_isKeyFade		= false;
					return true;
				case ParamType.Color:
					m_Color			= RWColor( data, m_Color );
					m_isColorSet	= true;
					return true;
				case ParamType.Time:
					m_nTime			= (int)data.RW_MS( (uint)m_nTime );
					m_isTimeSet		= true;
					return true;
			}
			return false;
		}

		public override ProcessData InitProcess()
		{
			KTUIFade kfade	= null;
			if( m_eType == TagType.FADE ) {
				kfade		= ScriptObjectMain.Instance.GetFade( true );
			} else if( m_eType == TagType.F_FADE ) {
				kfade		= ScriptObjectMain.Instance.GetFrontFade( true );
			}
			if( kfade == null ) {
				return null;
			}

			// 色指定.
			if( m_isColorSet ) {
				kfade.color         = m_Color;
			}

			// 速度指定.
			if( m_isTimeSet ) {
				// Time is scaled by 0.01, so the default 30 becomes a fadeSpeed of 0.3.
				kfade.fadeSpeed     = m_nTime*0.01f;
			}
			
			if( m_isKeyFade ) {
				kfade.KeyFade();
			} else {
				if( m_isOn ) {
					kfade.FadeStart( false );
				} else {
					kfade.FadeEnd( false );
				}
			}

			// No process data is kept, and Process and FinishProcess look the fade up again from
			// the tag type.
			return null;
		}
		
		public override bool Process( ProcessData data )
		{
			// フェードはキーフェードならすぐにreturnで次へ.
			if( m_isKeyFade ) {
				return true;
			}
			
			KTUIFade kfade	= null;
			if( m_eType == TagType.FADE ) {
				kfade		= ScriptObjectMain.Instance.GetFade( true );
			} else if( m_eType == TagType.F_FADE ) {
				kfade		= ScriptObjectMain.Instance.GetFrontFade( true );
				if( kfade != null ) {
					kfade.GetComponent<Renderer>().sortingOrder = 200;	// フェードより上の200にする.
				}
			}
			if( kfade == null ) {
				return true;
			}
				
			// 通常はフェード終了待ち.
			if( kfade.IsEnd() ) {
				return true;
			}

			return false;
		}

		public override void FinishProcess( ProcessData data )
		{
			// フェードアウト指定の削除処理.
			if( ( m_eType == TagType.FADE || m_eType == TagType.F_FADE )  &&  !m_isKeyFade  &&  !m_isOn ) {
				if( m_eType == TagType.FADE ) {
					ScriptObjectMain.Instance.DestroyFade();
				} else if( m_eType == TagType.F_FADE ) {
					ScriptObjectMain.Instance.DestroyFrontFade();
				}
			}
		}
	}
}
