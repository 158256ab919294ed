/*
 * Plays sound effect m_nID once its clip is loaded. Process looks the id up in
 * ConstData.seResource, gets an async handle from SEReader, and returns false on each call until
 * the handle finishes. On the first unfinished call it opens a delayed processing indicator. Once
 * loading finishes, it closes the indicator and plays the clip if one exists. FinishProcess also
 * closes an indicator that is still open.
 */
namespace ScriptData
{
	// ＳＥ再生
	public class Tag_SE : Tag_Base
	{
        public int		m_nID;
	
		public Tag_SE()
		{
			m_nID = -1;
		}
	
		public override bool RW(DataRW data, ParamType type)
		{
			switch(type)
			{
			case ParamType.ID:
				m_nID = (int)data.RW_MS((uint)m_nID);
				return true;
			}
			return false;
		}

		public override ProcessData InitProcess()
		{
			return new ProcessData_SE();
		}

        public override bool Process(ProcessData data)
        {
            ProcessData_SE process = (data as ProcessData_SE);

            ResourceManager<UnityEngine.AudioClip, UnityEngine.AudioClip>.ResourceReadAsync handle = null;
            // Ids of 0 or below play nothing and finish at once.
            if (m_nID > 0)
            {
                // ファイル名の取得
                ConstSEResource constCharaResource = ConstData.Instance.seResource[m_nID];
                if (constCharaResource != null)
                {
                    // ReadAsync
                    handle = SEReader.Instance.Get(constCharaResource.filename);
                    if (!handle.isFinish)
                    {
                        // Only one indicator per process. It is kept in the process data so a
                        // later call, or FinishProcess, can close it.
                        if (process.readProgressHandle == null)
                        {
                            process.readProgressHandle = KTUIRoot.ShowProcessingDelay(5.0F, false, handle);
                        }
                        return false;
                    }
                    else
                    {
                        if (process.readProgressHandle != null)
                        {
                            process.readProgressHandle.Finish();
                            process.readProgressHandle = null;
                        }

                        // リソースを使用する
                        if (handle.resource != null)
                        {
                            SoundManager.Instance.PlaySE(handle.resource);
                        }
                    }
                }
            }
            return true;
        }

        public override void FinishProcess(ProcessData data)
        {
            ProcessData_SE process = (data as ProcessData_SE);
            if (process == null)
            {
                return;
            }
            // Covers processing that ends before the load completed.
            if (process.readProgressHandle != null)
            {
                process.readProgressHandle.Finish();
                process.readProgressHandle = null;
            }
        }

		public class ProcessData_SE : ProcessData
		{
			public KTUIRoot.ShowProcessingDelay_Handle readProgressHandle;
		}
	}
}
