/*
 * Script tag that plays its children as a block message. InitProcess creates a controller and
 * feeds it each Tag_Message child as converted text and every other child as a tag. Process keeps
 * reporting blocked while the controller executes. FinishProcess returns the controller to
 * ScriptObjectMain. Next passes false, so the children are not stepped through again.
 */
namespace ScriptData
{
	// ブロックメッセージ
	public class Tag_BlockMessage : Tag_Base
	{
		public Tag_BlockMessage()
		{
		}
		
		public override bool RW(DataRW data, ParamType type)
		{
			// Accepts no parameters.
			return false;
		}

		public override ProcessData InitProcess()
		{
			ProcessData_BlockMessage process = new ProcessData_BlockMessage();

			process.controller = ScriptObjectMain.Instance.CreateBlockMessageController();
			if (m_Child != null)
			{
				for(int i = 0, max = m_Child.Count; i < max; i++)
				{
					if (m_Child[i] is Tag_Message)
					{
						Tag_Message msgTag = m_Child[i] as Tag_Message;
						if (msgTag != null)
						{
							msgTag.ConvertMessage();
							process.controller.Add(msgTag.m_szMessage);
						}
					}
					else
					{
						process.controller.AddTag(m_Child[i]);
					}
				}
			}

			return process;
		}

		public override bool Process(ProcessData _data)
		{
			if(_data != null)
			{
				ProcessData_BlockMessage data = _data as ProcessData_BlockMessage;
				if(data != null && data.controller.IsExec())
				{
					return false;	// ブロック中
				}
			}
			// Reports done when there is no matching data or the controller has stopped.
			return true;	
		}
		
		public override void FinishProcess(ProcessData _data)
		{
			if(_data != null)
			{
				ProcessData_BlockMessage data = _data as ProcessData_BlockMessage;
				if(data != null &&
					data.controller != null)
				{
					ScriptObjectMain.Instance.DestroyBlockMessageController(data.controller);
				}
			}
		}

		public override Tag_Base Next(bool isChild = true)
		{
			//! 子は実行しない
			return base.Next(false);
		}
		
		public class ProcessData_BlockMessage : ProcessData
		{
			public ScriptBlockMessageContoller	controller;
		}
	}
}
