/*
 * Tutorial input tag. The Type and Size parameters are read into fields. When a type is given,
 * InitProcess fetches the tutorial input box and starts it with an empty string. Process returns
 * true once the box's strInputName becomes non-empty, and FinishProcess destroys the box.
 */
namespace ScriptData
{
	// 入力をさせる(チュートリアル用)
	public class Tag_Input : Tag_Base
	{
		public string	m_szInputType;
		public int		m_inputMax;
		
		public Tag_Input()
		{
			m_szInputType = string.Empty;
			m_inputMax = 0;
		}
		
		public override bool RW(DataRW data, ParamType type)
		{
			switch(type)
			{
			case ParamType.Type:
				m_szInputType = data.RW(m_szInputType);
				return true;
			case ParamType.Size:
				m_inputMax = data.RW(m_inputMax);
				return true;
			}
			
			return false;
		}
		
		public override ProcessData InitProcess()
		{
			// With no type given, no input box is shown and no process data is returned.
			if(m_szInputType != string.Empty)
			{
				ProcessData_InputBox process = new ProcessData_InputBox();
				
				process.scriptInputBox = ScriptObjectMain.Instance.GetTutorialInputBox();
				if(process.scriptInputBox != null)
				{
					string	szTemp = string.Empty;
					process.scriptInputBox.DispStart(szTemp);
				}

				return process;
			}
			
			return null;
		}
		
		public override bool Process(ProcessData data)
		{
			ProcessData_InputBox process = data as ProcessData_InputBox;
			
			// Without matching process data, this returns false on every call.
			if(process != null && process.scriptInputBox.strInputName != string.Empty)
			{
				return true;
			}
			
			return false;
		}
		
		public override void FinishProcess(ProcessData data)
		{
			ProcessData_InputBox process = data as ProcessData_InputBox;
			if(process != null)
			{
				ScriptObjectMain.Instance.DestroyTutorialInputBox();
			}
		}
		
		public class ProcessData_InputBox : ProcessData
		{
			public ScriptInputBox scriptInputBox;
		}
	}
}
