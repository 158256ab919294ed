/*
 * Sets skipping from an on/off parameter, which is off by default. InitProcess enables the message
 * feature, then turns skip on or off, and returns no process data.
 */
namespace ScriptData
{
	// スキップ設定
	public class Tag_Skip : Tag_Base
	{
		public bool	m_isOn;
		
		public Tag_Skip()
		{
			m_isOn = false;
		}
		
		public override bool RW(DataRW data, ParamType type)
		{
			switch(type)
			{
			case ParamType.NoName:
				m_isOn = data.RW(m_isOn, new OnOffConv());
				return true;
			}
			return false;
		}

		public override ProcessData InitProcess()
		{
			ScriptObjectMain.Instance.EnableMessageFeature(true);
			ScriptObjectMain.Instance.EnableSkip(m_isOn);

			return null;
		}
	}
}
