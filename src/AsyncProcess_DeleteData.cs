/*
 * Deletes or checks for a saved replay by ID. It uses a real file when local file access is
 * enabled and a LocalSave key otherwise. A null path from GetReplayPath makes delete do nothing
 * and the existence check return false.
 */
using UnityEngine;
using System.Collections;

public class AsyncProcess_DeleteData : AsyncProcess_BaseClass
{
	public AsyncProcess_DeleteData()
	{
	}
	
	public override IEnumerator ProcessMethod()
	{
		yield break;
	}
	
	public static void DeleteReplay(ulong replayID)
	{
		string cFilePath = GetReplayPath(replayID);
		if (cFilePath != null) {
			if (ThreadedIO.isEnableLocalFile()) {
				System.IO.File.Delete(cFilePath);
			} else {
				LocalSave.DeleteKey(cFilePath);
				LocalSave.Save();
			}
		}
	}
	
	public static bool IsReplayExist(ulong replayID)
	{
		string cFilePath = GetReplayPath(replayID);
		if (cFilePath != null) {
			if (ThreadedIO.isEnableLocalFile()) {
				return System.IO.File.Exists(cFilePath);
			} else {
				return LocalSave.HasKey(cFilePath);
			}
		}
		
		return false;
	}
}
