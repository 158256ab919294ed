/*
 * Script tag that switches the script's temporary background music. A parameter sets either an
 * on/off flag or a track ID, and Process then plays that track or stops the music under the
 * "Script" key, finishing in the same frame.
 */
namespace ScriptData
{
	public class Tag_BGM : Tag_Base
	{
		public BGM_PACK_ID	m_eID		    = BGM_PACK_ID.None;
		public bool			m_isOn			= true;

		override public bool RW( DataRW data, ParamType type )
		{
			switch( type ) {
				case ParamType.NoName:	// BGMオフ指定のため.
					m_isOn = data.RW( m_isOn, new OnOffConv() );
					return true;
				case ParamType.ID:
					// Reading an ID forces the tag on, so an ID parameter always means play.
					m_eID	    = (BGM_PACK_ID)data.RW_MS( (uint)m_eID, new BGMIDConv() );
					m_isOn		= true;
					return true;
			}
			return false;
		}

		/** BGMの指定 */
		public class BGMIDConv : DataRW.DataConv
		{
			/** int型に変換 */
			public override int ConvNumber( string t )
			{
				return (int)t.ToEnumValue<BGM_PACK_ID>( BGM_PACK_ID.None, false );
			}
		}

		public override bool Process( ProcessData data )
		{
			if( m_isOn ) {
				SoundManager.Instance.PlayTempBGM( "Script", m_eID );
			} else {
				SoundManager.Instance.StopTempBGM( "Script", true );
			}
			return true;
		}
	}
}
