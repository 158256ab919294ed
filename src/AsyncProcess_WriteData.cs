/*
 * Writes a byte buffer for one data kind as a step of an async process run by m_cManager. The data
 * type picks the storage path. The buffer then goes through ThreadedIO when local files are
 * enabled, or into LocalSave as an encoded string otherwise. On failure the user is asked whether
 * to retry: yes sets m_isRestart, and no reports AsyncProcess_Result.Failer to the manager. In
 * debug mode a delay and a random forced failure follow the write.
 */
using UnityEngine;
using System;
using System.Collections;

public class AsyncProcess_WriteData : AsyncProcess_BaseClass
{
	/************************************************************/
	//初期化
	/************************************************************/
	protected AsyncProcess_BaseClass.DataType m_cType;
	protected byte[] m_abyData;

	public AsyncProcess_WriteData(AsyncProcess_BaseClass.DataType type, byte[] data)
	{
		m_cType = type;
		m_abyData = data;
	}

	/************************************************************/
	//実行
	/************************************************************/
	public override IEnumerator ProcessMethod()
	{
		string dataName = null;
		string dataPath = null;

		// Only Replay is handled; any other type fails the process at once, before any write. A
		// Replay-typed value that fails the cast leaves dataPath null, so nothing is written.
		switch (m_cType.m_eType)
		{
		case DataType.Type.Replay:
			DataType.Replay replay = m_cType as DataType.Replay;
			if (replay != null)
			{
				dataPath = GetReplayPath(replay.m_nIndex);
				dataName = "リプレイデータ".Localize();
			}
			break;

		default:
			m_cManager.Error(AsyncProcess_Result.Failer);
				yield break;
		}

		bool isWriteFailer = false;
		// isConfirm is fixed at true here, so a failed write always leads to the retry prompt.
		bool isConfirm = true;

		// With no data or no path nothing is written, so isWriteFailer stays false and the step
		// counts as successful. A write that throws sets isWriteFailer.
		if (m_abyData != null && dataPath != null)
		{
			if ( ThreadedIO.isEnableLocalFile() )
			{
				ThreadedIO.Writer io = ThreadedIO.Write(dataPath, m_abyData);
				// Polls the threaded writer once per frame until it reports done, then takes its
				// failure flag.
				while (!io.isDone)
				{
					yield return null;
				}
				isWriteFailer = io.isFailer;
			}
			else
			{
				if (!LocalSave.SetString(dataPath, m_abyData.EncodeToString()))
				{
					isWriteFailer = true;
				}

				// Save runs even when SetString reported failure.
				LocalSave.Save();
			}
		}

		//テスト
		if (GameController.Instance.debugMode)
		{
			AsyncProcess_Coroutine yieldCoroutine = new AsyncProcess_Coroutine(GameFuncs.WaitForSeconds(GameController.Instance.debugWriteDataTime));
			while (yieldCoroutine.Process())
			{
				yield return null;
			}
		}

		//エラーテスト
		if (GameController.Instance.debugMode && GameMath.randF() < GameController.Instance.debugWriteFailerRate)
		{
			isWriteFailer = true;
		}

		if (isWriteFailer)
		{
			if(isConfirm)
			{
				string message;
				if (dataName != null)
				{
					message = string.Format("{0}のセーブに失敗しました。リトライしますか？".Localize(), dataName);
				}
				else
				{
					message = "セーブに失敗しました。リトライしますか？".Localize();
				}
				
				{
					AsyncProcess_Coroutine yieldCoroutine = m_cManager.YesNo(message, true);
					if (yieldCoroutine != null)
					{
						while(yieldCoroutine.Process())
						{
							yield return null;
						}
					}
				}

				if (m_cManager.yesnoResult)
				{
					m_isRestart = true;
				}
				else
				{
					m_cManager.Error(AsyncProcess_Result.Failer);
				}
			}
			else
			{
				m_cManager.Error(AsyncProcess_Result.Failer);
			}

			yield break;
		}
	}
}
