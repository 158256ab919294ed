/*
 * Static helpers with no shared state: battle-size and damage-timing lookups, a frame-counted
 * wait, recursive directory listing, string array merging and remaining-time text. Also friend
 * placement in a formation, cached prefab instantiation, mesh assignment with a callback, and URL
 * escaping wrappers. The lookups read the ConstData and GameWorkData singletons at call time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Security;
using System.Security.Policy;
using System.Security.Permissions;

public class GameFuncs
{
	/// <summary>
	/// バトル最大参加人数
	/// </summary>
	/// <returns></returns>
	public static int GetBattleMemberMax() {
		// Five members once dungeon category 2 is cleared on Normal, otherwise four, including
		// when ConstData is not loaded.
		if(ConstData.Instance != null && ConstData.Instance.dungeonCategory[2].IsCleard(WorldType.Normal)) {
			return 5;
		} else {
			return 4;
		}
	}
	
	/// <summary>
	/// Counts down by GameMath.DeltaTime once per frame, e.g. 0.1 with 0.033 per frame yields four
	/// times. A time of zero or less ends without yielding.
	/// </summary>
	public static IEnumerator WaitForSeconds(float fTime)
	{
		while(fTime > 0.0f) {
			fTime -= GameMath.DeltaTime();
			yield return null;
		}
	}
	
	/// <summary>
	/// 敵UI同時ダメージ表示タイミング取得
	/// 　第2打のタイミングが0の場合はダブルアタックしていないので、第2打のタイミングには第1打のタイミングを返す
	/// </summary>
	/// <param name="nIndex"></param>
	/// <returns></returns>
	public static float GetDamageDispTime(int nIndex) {
		// Stored values are in hundredths, e.g. 150 gives 1.5. Any index other than 0 reads the
		// second value.
		if(nIndex == 0) {
			return GameWorkData.Instance.stage.damageDisp1 * 0.01f;
		} else {
			return GameWorkData.Instance.stage.damageDisp2 * 0.01f;
		}
	}
	
	/// <summary>
	/// バトルのウエイト中か
	/// </summary>
	/// <param name="isBattleNoWait"></param>
	/// <returns></returns>
	public static bool isBattleNoWait() {
		// True exactly when the stage's thinkingTime is false.
		return ((GameWorkData.Instance.stage.thinkingTime ? 0 : 1) != 0);
	}
	
	/// <summary>
	/// Lists files matching searchFiles in path and in all subdirectories, subdirectory files
	/// first. With isDirectory, entries start with path; e.g. A holding B/x.txt and y.txt gives
	/// A/B/x.txt and A/y.txt. Returns null when nothing matches.
	/// </summary>
	public static string[] GetDirectoryFilesWithSubdirectory(string path, string searchFiles = "*", bool isDirectory = true,  bool isExt = true)
	{
		return GameFuncs.GetDirectoryFilesWithSubdirectoryInside(string.Empty, path, searchFiles, isDirectory,  isExt);
	}
	
	private static string[] GetDirectoryFilesWithSubdirectoryInside(string basePath, string path, string searchFiles = "*", bool isDirectory = true,  bool isExt = true)
	{
		int i;

		// 再帰的に下位ディレクトリを検索
		string[] strDirecotories = GameFuncs.GetDirectoryFiles(path, "*", false, true, true);
		// Holds at most 256 non-empty subdirectories per level; more would index past the end.
		string[][] strFiles = new string[256][];
		int n = 0;
		if (strDirecotories != null) {
			for(i = 0;i < strDirecotories.Length;i++) {
				string[] strSubFiles = GameFuncs.GetDirectoryFilesWithSubdirectoryInside(basePath + (basePath != string.Empty ? "/" : string.Empty) + strDirecotories[i], path + "/" + strDirecotories[i], searchFiles, false,  isExt);
				if (strSubFiles == null) {
					continue;
				}
				strFiles[n] = new string[strSubFiles.Length];
				
				for(int j = 0;j < strSubFiles.Length;j++) {
					strFiles[n][j] = strDirecotories[i] + "/" + strSubFiles[j];
				}
				n++;
			}
		}
		
		// 自分のディレクトリ直下のファイルを検索
		string[] strThis = GameFuncs.GetDirectoryFiles(path, searchFiles, false,  isExt);
		int nThisMax = 0;
		if (strThis != null) {
			nThisMax = strThis.Length;
		}
		
		// ファイルの最大数を算出
		int nMax = 0;
		for(i = 0;i < n;i++) {
			nMax += strFiles[i].Length;
		}
		nMax += nThisMax;
		if (nMax <= 0) {
			return null;
		}

		// コピー
		string[] strResult = new string[nMax];
		nMax = 0;
		for(i = 0;i < n;i++) {
			for(int j = 0;j < strFiles[i].Length;j++) {
				if (isDirectory) {
					strResult[nMax] = path + "/" + strFiles[i][j];
				}
				else {
					strResult[nMax] = strFiles[i][j];
				}
				nMax++;
			}
		}
		for(i = 0;i < nThisMax;i++) {
			if (isDirectory) {
				strResult[nMax] = path + "/" + strThis[i];
			}
			else {
				strResult[nMax] = strThis[i];
			}
			nMax++;
		}
		
		return strResult;
	}
	/// <summary>
	/// Returns file paths (or directory paths with isGetDirectory) matching searchFiles. A missing
	/// directory returns null silently; any other exception is logged and returns null. isDirectory
	/// false keeps only the text after the last '/' or '\'; isExt false drops everything from the
	/// last '.', e.g. "a/b\c.tar.gz" becomes "c.tar".
	/// </summary>
	public static string[] GetDirectoryFiles(string path, string searchFiles = "*", bool isDirectory = true, bool isExt = true, bool isGetDirectory = false) {
		string[] returnValue = null;
		try {
			if ( isGetDirectory == true ) {
				returnValue = System.IO.Directory.GetDirectories(path, searchFiles);
			}
			else {
				returnValue = System.IO.Directory.GetFiles(path, searchFiles);
			}
		} catch(System.IO.DirectoryNotFoundException) {
			return null;
		} catch(System.Exception e) {
			Debug.LogError(string.Format("{0} Exception caught.", e));
			return null;
		}

		if (returnValue != null) {
			for (int i = 0; i < returnValue.Length; i++) {
				if (!isDirectory) {
					for(;;) {
						int id = returnValue[i].IndexOf('/');
						if (id >= 0) {
							returnValue[i] = returnValue[i].Substring(id + 1);
						} else {
							break;
						}
					}
					for(;;) {
						int id = returnValue[i].IndexOf('\\');
						if (id >= 0) {
							returnValue[i] = returnValue[i].Substring(id + 1);
						} else {
							break;
						}
					}
				}
				if (!isExt) {
					int id = -1;
					for(;;) {
						int idPrev = returnValue[i].IndexOf('.', id + 1);
						if (idPrev < 0) {
							break;
						} else {
							id = idPrev;
						}
					}
					if (id >= 0) {
						returnValue[i] = returnValue[i].Substring(0, id);
					}
				}
			}
		}

		return returnValue;
	}

	/// <summary>
	/// Appends to str1 each entry of str2 not found in str1, optionally ignoring case; if either
	/// array is null, the other is returned as is. str2 is compacted in place and its own
	/// duplicates remain, e.g. {"a","b"} and {"B","c"} ignoring case give {"a","b","c"} and leave
	/// str2 as {"c","c"}.
	/// </summary>
	public static string[] MargeString(string[] str1, string[] str2, bool isIgnoreCase = false)
	{
		if (str1 == null) {
			return str2;
		}
		if (str2 == null) {
			return str1;
		}

		int nMax = 0;
		for (int i = 0; i < str2.Length; i++) {
			bool isSame = false;
			for (int j = 0; j < str1.Length; j++) {
				if (string.Compare(str2[i], str1[j], isIgnoreCase) == 0) {
					isSame = true;
				}
			}
			if (!isSame) {
				str2[nMax] = str2[i];
				nMax++;
			}
		}

		if (nMax == 0) {
			return str1;
		}
		else {
			string[] result = new string[str1.Length + nMax];

			for (int i = 0; i < str1.Length; i++) {
				result[i] = str1[i];
			}
			for (int i = 0; i < nMax; i++) {
				result[str1.Length + i] = str2[i];
			}
			return result;
		}
	}

	public static string GetPremiumServiceName(int nType)
	{
		switch(nType) {
			case 0:		return StringExtension.Localize("プレミアムサービス＜天＞");
			case 1:		return StringExtension.Localize("プレミアムサービス＜地＞");
			case 2:		return StringExtension.Localize("プレミアムサービス＜人＞");
		}
		
		return string.Empty;
	}

	// PlayerPosIDがInvalidなテンプレ配置になる場合はPlayerPosID.InvalidPosが返ってくる。
	public static PlayerPosID GetFriendPlayerPosID(PlayerData friendPlayer, FormationData formationData)
	{
		PlayerPosID posIDAssign = PlayerPosID.InvalidPos;
		// Rows are indexed by job nType minus 1, so only types 1 to 4 exist. Each row lists nine
		// positions in order of preference, and the rows for types 3 and 4 are identical.
		PlayerPosID[,] ID = new PlayerPosID[,]{
			// Type = 1 前列
			{ PlayerPosID.FrontLeft, PlayerPosID.FrontMiddle, PlayerPosID.FrontRight, 
			  PlayerPosID.MiddleLeft, PlayerPosID.MiddleMiddle, PlayerPosID.MiddleRight,
			  PlayerPosID.BackLeft, PlayerPosID.BackMiddle, PlayerPosID.BackRight },
			// Type = 2 中列
			{ PlayerPosID.MiddleLeft, PlayerPosID.MiddleMiddle, PlayerPosID.MiddleRight,
			  PlayerPosID.BackLeft, PlayerPosID.BackMiddle, PlayerPosID.BackRight,
			  PlayerPosID.FrontLeft, PlayerPosID.FrontMiddle, PlayerPosID.FrontRight},
			// Type = 3 後列
			{ PlayerPosID.BackLeft, PlayerPosID.BackMiddle, PlayerPosID.BackRight, 
			  PlayerPosID.MiddleLeft, PlayerPosID.MiddleMiddle, PlayerPosID.MiddleRight,
			  PlayerPosID.FrontLeft, PlayerPosID.FrontMiddle, PlayerPosID.FrontRight},
			// Type = 4
			{ PlayerPosID.BackLeft, PlayerPosID.BackMiddle, PlayerPosID.BackRight, 
			  PlayerPosID.MiddleLeft, PlayerPosID.MiddleMiddle, PlayerPosID.MiddleRight,
			  PlayerPosID.FrontLeft, PlayerPosID.FrontMiddle, PlayerPosID.FrontRight},
		};

		// Takes the first position in the row not held by any of the seven formation slots, e.g. a
		// type 2 job with MiddleLeft taken gets MiddleMiddle. If all nine are held, InvalidPos
		// remains.
		for(int j = 0;j < 9;j++) {
			int i = 0;
			for(i = 0;i < 7;i++) {
				if ((formationData.formation[i] != null) && (formationData.formation[i].posID == ID[ConstData.Instance.jobData[friendPlayer.nJob].nType - 1, j])) {
					break;
				}
			}
			if (i == 7) {
				posIDAssign = ID[ConstData.Instance.jobData[friendPlayer.nJob].nType - 1, j];
				break;
			}
		}

		return posIDAssign;
	}
	
	/// <summary>
	/// 日付文字列から日付クラスを取得
	/// </summary>
	/// <param name="tm">日付文字列</param>
	/// <returns>日付クラス</returns>
	public static DateTime DateTimeParse(string tm, DateTime? defaultValue = null)
	{
		DateTime result;
		// Unparsable text gives defaultValue, or DateTime.MinValue when none is given; parsing
		// uses the current culture.
		if (!DateTime.TryParse(tm, out result)) {
			//解析不可能の場合飛んでくる場合デフォルト値を返す
			result = (defaultValue == null) ? DateTime.MinValue : defaultValue.Value;
		}
		return result;
	}
	
	public static string GetDayOfWeekString(System.DateTime dt)
	{
		string str = string.Empty;
		switch (dt.DayOfWeek)
		{
		case DayOfWeek.Sunday:str = StringExtension.Localize("日");break;
		case DayOfWeek.Monday:str = StringExtension.Localize("月");break;
		case DayOfWeek.Tuesday:str = StringExtension.Localize("火");break;
		case DayOfWeek.Wednesday:str = StringExtension.Localize("水");break;
		case DayOfWeek.Thursday:str = StringExtension.Localize("木");break;
		case DayOfWeek.Friday:str = StringExtension.Localize("金");break;
		case DayOfWeek.Saturday:str = StringExtension.Localize("土");break;
		}
		
		return str;
	}
	
	public static string GetBoughtMessage(ConstBillingItemData billingItem, int nStonePrev, int nStoneAfter)
	{
		string strResult = string.Empty;
		
		// Empty for a null item. The stone line is added only for stone items with a previous
		// count above 0.
		if (billingItem != null) {
			strResult = string.Format(StringExtension.Localize("{0}\n購入しました。"), billingItem.strNameNew);
			if (billingItem.isStone && nStonePrev > 0) {
				strResult += string.Format(StringExtension.Localize("\n貴石：{0}個→{1}個"), nStonePrev, nStoneAfter);
			}
		}
		
		return strResult;
	}
	
	// fRemainTime	残り時間
	// isDispEnded	終了の場合、残り時間0でも "終了" と表示するか
	public static string FormatRemainTime(float fRemainTime, bool isDispEnded)
	{
		// Thresholds treat the value as seconds. Under 60 shows ending soon; under an hour,
		// minutes (90 gives 1); under ten hours, hours and minutes (5000 gives 1 and 23); under a
		// day, hours (40000 gives 11); under a week, days and hours (100000 gives 1 and 3); under
		// a year, days; otherwise empty.
		string strTime = null;
		int nRemainHour = int.MaxValue;
		// Values at or above int.MaxValue keep int.MaxValue and fall to the empty case.
		if (fRemainTime < (int)int.MaxValue) {
			nRemainHour = (int)fRemainTime;
		}

		if (fRemainTime < 0) {
			if (isDispEnded) {
				strTime = StringExtension.Localize("終了");
			}
			else {
				strTime = string.Empty;
			}
		}
		else if (nRemainHour < 60) {
			strTime = StringExtension.Localize("まもなく終了");
		}
		else if (nRemainHour < 3600) {
			nRemainHour /= 60;
			strTime = string.Format(StringExtension.Localize("あと{0}分"), nRemainHour);
		}
		else if (nRemainHour < 36000) {
			nRemainHour /= 60;
			strTime = string.Format(StringExtension.Localize("あと{0}時間{1}分"), nRemainHour / 60, nRemainHour % 60);
		}
		else if (nRemainHour < (1 * 24 * 60 * 60)) {
			nRemainHour /= 60 * 60;
			strTime = string.Format(StringExtension.Localize("あと{0}時間"), nRemainHour);
		}
		else if (nRemainHour < (7 * 24 * 60 * 60)) {
			nRemainHour /= 60 * 60;
			strTime = string.Format(StringExtension.Localize("あと{0}日{1}時間"), nRemainHour / 24, nRemainHour % 24);
		}
		else if (nRemainHour < (365 * 24 * 60 * 60)) {
			nRemainHour /= 24 * 60 * 60;
			strTime = string.Format(StringExtension.Localize("あと{0}日"), nRemainHour);
		}
		else {
			strTime = string.Empty;
		}
		return strTime;
	}

	#region Cache Utility
	/// <summary>
	/// ComponentをcacheからでなくてInstantiateしてCacheに残す
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="original_prefab"></param>
	/// <param name="cache"></param>
	/// <param name="parent_transform"></param>
	/// <returns></returns>
	public static T InstantiateComponentWithCache<T>(GameObject original_prefab, ref T cache, Transform parent_transform = null) {
		
		// Returns the cache untouched when it is already set, or default when the prefab is null.
		// Otherwise it instantiates the prefab, parents it under parent_transform and stores
		// GetComponent<T> in cache, which can be null if the component is missing.
		if (cache != null) {
			return cache;
		}
		if (original_prefab == null) {
			return default(T);
		}
		GameObject o = null;
		o = (GameObject) GameObject.Instantiate(original_prefab);
		if (o != null) {
			o.transform.SetParent(parent_transform);
			if (parent_transform != null) {
				o.ToChildObject(parent_transform.gameObject);
			}
			cache = o.GetComponent<T>();
		}
		return cache;
	}
	/// <summary>
	/// メッシュを代入する関数
	/// </summary>
	/// <param name="meshFilter"></param>
	/// <param name="mesh"></param>
	/// <param name="meshName"></param>
	static void SetSharedMeshCore(MeshFilter meshFilter, Mesh mesh, string meshName) {
		if (meshFilter != null) {
			meshFilter.sharedMesh = mesh;
			// Renaming changes the shared Mesh object itself, so every filter using it sees the
			// new name. A null or empty meshName keeps the old name.
			if (meshFilter.sharedMesh != null && meshName != null && meshName != string.Empty) {
				meshFilter.sharedMesh.name = meshName;
			}
		}
	}
	
	/// <summary>
	/// Performs the same two steps as the other branch of SetSharedMeshFunc, with no delay.
	/// </summary>
	static void EditorApplicationDelayCallSetSharedMesh(MeshFilter meshFilter, Mesh mesh, string meshName, Action callback_func = null) {

		SetSharedMeshCore(meshFilter, mesh, meshName);
		FuncInvoke(callback_func);
	}
	
	static void FuncInvoke(Action ack_func) {
		// Skips null delegates and those without a target, which includes static methods. A
		// destroyed UnityEngine.Object target compares equal to null and is skipped as well.
		if (ack_func != null && ack_func.Target != null && !ack_func.Target.Equals(null)) {
			ack_func.Invoke();
		}
	}
	/// <summary>
	/// ユーティリティ関数
	/// メッシュを代入してコールバックを呼ぶ
	/// </summary>
	/// <param name="meshFilter"></param>
	/// <param name="mesh"></param>
	/// <param name="isInOnValidate"></param>
	/// <param name="meshName"></param>
	public static void SetSharedMeshFunc(MeshFilter meshFilter, Mesh mesh, bool isInOnValidate = false, string meshName = "", Action callback_func = null) {
		if (isInOnValidate) {
			EditorApplicationDelayCallSetSharedMesh(meshFilter, mesh, meshName, callback_func);
		} else {
			SetSharedMeshCore(meshFilter, mesh, meshName);
			FuncInvoke(callback_func);
		}

	}
	#endregion
	public static string EscapeURL(string s, System.Text.Encoding e) {
		return UnityEngine.WWW.EscapeURL(s, e);
	}
	public static string EscapeURL(string s) {
		return UnityEngine.WWW.EscapeURL(s);
	}
	public static string UnEscapeURL(string s) {
		return UnityEngine.WWW.UnEscapeURL(s);
	}
}
