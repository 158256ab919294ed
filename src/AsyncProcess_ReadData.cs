using UnityEngine;
using System.Collections;

// 読み込み結果
public class AsyncProcess_ResultData_ReadData : AsyncProcess_ResultData
{
	public byte[] data = null;
}

/// <summary>
/// Reads the bytes of the given data type from the store AsyncProcess_WriteData writes to: a
/// replay from its file (or from LocalSave without local files), a script from the loaded script
/// archive. With nothing read the manager gets Failer with no message, so callers show their own.
/// </summary>
public class AsyncProcess_ReadData : AsyncProcess_BaseClass
{
	/************************************************************/
	//初期化
	/************************************************************/
	protected AsyncProcess_BaseClass.DataType m_cType;

	public AsyncProcess_ReadData(AsyncProcess_BaseClass.DataType type)
	{
		m_cType = type;
	}

	public override AsyncProcess_ResultData CreateResultData()
	{
		return new AsyncProcess_ResultData_ReadData();
	}

	/************************************************************/
	//実行
	/************************************************************/
	public override IEnumerator ProcessMethod()
	{
		AsyncProcess_ResultData_ReadData result = m_cResultData as AsyncProcess_ResultData_ReadData;
		byte[] data = null;

		switch (m_cType.m_eType)
		{
		case DataType.Type.Replay:
			{
				string dataPath = GetReplayPath(m_cType.m_nIndex);
				if ( ThreadedIO.isEnableLocalFile() )
				{
					ThreadedIO.Reader io = ThreadedIO.Read(dataPath);
					while (!io.isDone)
					{
						yield return null;
					}
					data = io.bytes;
				}
				else
				{
					data = LocalSave.GetString(dataPath).DecordToBinary();
				}
			}
			break;

		case DataType.Type.Script:
			{
				// 読み込み済みのスクリプトアーカイブから取得
				string path = m_cType.m_cScript.m_szPath;
				if (ScriptController.zipData != null)
				{
					data = ScriptController.zipData.GetData(path);
				}
				else if (ScriptController.assetBundle != null)
				{
					TextAsset asset = ScriptController.assetBundle.LoadAsset(path) as TextAsset;
					if (asset != null)
					{
						data = asset.bytes;
						Resources.UnloadAsset(asset);
					}
				}
			}
			break;
		}

		if (data == null)
		{
			m_cManager.Error(AsyncProcess_Result.Failer);
			yield break;
		}
		result.data = data;
	}
}
