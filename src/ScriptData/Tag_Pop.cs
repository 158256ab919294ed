/*
 * Script tag that shows a pop-up window with an image and, for the Message type, a title and text,
 * then waits until the player closes it. InitProcess creates process data only when an image ID
 * was given, and it sets up the window's text. Process loads the image asynchronously, puts it
 * into the window, adds a highlight circle for certain IDs, and returns true once the window
 * reports a click. FinishProcess removes the window whenever process data exists.
 */
using UnityEngine;

namespace ScriptData
{
	public class Tag_Pop : Tag_Base
	{
		public enum PopType {
			ImageOnly,										// イメージのみ.
			Message,										// メッセージ表示.
		}
		public PopType			m_ePopType;					// 配置画像イメージの種類.
		public int				m_nID;						// 配置画像（エンティティ）.
		public string			m_szName;					// タイトル名.
		public string			m_szMessage;				// 表示文言
		/// <summary>
		/// Added to the ID to form the image reader's key, so ID 404 is read as 3000404.
		/// </summary>
		private int				m_nIDOffset = 3000000;		// 画像IDのオフセット.

		public Tag_Pop()
		{
			m_ePopType				= PopType.ImageOnly;
			m_nID					= -1;
			m_szName				= string.Empty;
			m_szMessage				= string.Empty;
		}
		override public bool RW( DataRW data, ParamType type )
		{
			switch( type ) {
				case ParamType.Type:
					{
						m_ePopType = (PopType)data.RW_MS( (uint)m_ePopType, new PopTypeConv() );
					}
					return true;
				case ParamType.ID:
					// The ID is written in the script as a Tag_Image.ImageName name and converted
					// to its integer value.
					m_nID		= data.RW( m_nID, new ImageNameConv() );
					return true;
				case ParamType.Name:
					m_szName	= data.RW( m_szName );
					return true;
				case ParamType.Message:
					m_szMessage	= data.RW( m_szMessage );
					return true;
			}
			return false;
		}

		/** PopMessage配置 */
		public class PopTypeConv : DataRW.DataConv
		{
			/** int型に変換 */
			public override int ConvNumber( string t )
			{
				return (int)t.ToEnumValue<Tag_Pop.PopType>( Tag_Pop.PopType.ImageOnly, false );
			}
		}

        /** 画像名をIDに変換 */
        public class ImageNameConv : DataRW.DataConv
        {
            public override int ConvNumber( string t )
            {
                return t.ToEnumValueInt<Tag_Image.ImageName>();
            }
        }


		public override ProcessData InitProcess()
		{
			// The default ID of -1 means no image, and then no window is set up and the tag ends
			// at once.
			if( m_nID != -1 ) {
				ProcessData_PopMessage processData		= new ProcessData_PopMessage();
				processData.processImage				= new Tag_Image.ProcessData_Image();
				processData.scriptPopMessage			= ScriptObjectMain.Instance.GetPopMessage();
				if( processData.scriptPopMessage != null ) {
					processData.scriptPopMessage.InitPopMessage( m_ePopType, m_szName, m_szMessage );
				}

				return processData;
			}

			return null;
		}

		public override bool Process( ProcessData data )
		{
			ProcessData_PopMessage processData		= data as ProcessData_PopMessage;
			if( processData == null ) {
				return true;
			}

			// 配置.
			if( !processData.processImage.isCreate ) {
				Sprite sprite = null;
				ResourceManager<Texture2D, Sprite>.ResourceReadAsync reader = ScriptImageReader.Instance.Get( m_nIDOffset + m_nID );
				// Until the read finishes, Process returns false and is called again; the progress
				// display is requested only once and its handle is kept in the process data.
				if( reader.isFinish == false ) {
					if( processData.processImage.readProgressHandle == null ) {
						processData.processImage.readProgressHandle = KTUIRoot.ShowProcessingDelay( 5.0f, false, reader );
					}
					return false;
				}

				sprite = reader.resource;

				processData.scriptPopMessage.InitPopImage( m_ePopType, sprite );

				if( m_nID == 404 || m_nID == 406 || m_nID == 408 || m_nID == 409 ) {
					processData.scriptPopMessage.ShowCircleJob ();
				} else if ( m_nID == 501 ) {
					processData.scriptPopMessage.ShowCircleVictim ();
				} else if ( m_nID == 505 ) {
					processData.scriptPopMessage.ShowCircleTarget ();
				}
			}

			// プログレス表示を消す.
			if( processData.processImage.readProgressHandle != null ) {
				processData.processImage.readProgressHandle.Finish();
				processData.processImage.readProgressHandle = null;
			}

			// ボタンが押されたかチェック ( ここから先はムリ）.
			if(    data           != null
				&& processData.scriptPopMessage.isClick ) {
				return true;
			}
			return false;
		}

		public override void FinishProcess( ProcessData data )
		{
			ProcessData_PopMessage processData	= data as ProcessData_PopMessage;
			if( processData != null ) {
				ScriptObjectMain.Instance.DestroyPopMessage();
			}
		}

		// プロセスデータ.
		public class ProcessData_PopMessage : ProcessData {
			public ScriptPop					scriptPopMessage;
			public Tag_Image.ProcessData_Image	processImage;
		}
	}
}
