/*
 * Keeps three shared replay header lists (temp, local and server) as static BattleReplayManager
 * instances, and lets each instance either record or play back one battle through a DataRW stream.
 * Recording goes StartRecord, then battle data written to dataRW, then StopRecord, which closes
 * the sub block, registers the header in tempReplay and returns the bytes. Playback reads the
 * header from the buffer first and then exposes the body through dataRW. StopRecord depends on
 * InitTempReplay having run earlier, because it pushes into tempReplay.
 */
using System;
using UnityEngine;



/**
戦闘リプレイデータ
*/
public class BattleReplayData : BattleReplayInterface
{
	/// <summary>
	/// Numeric values are compared with &gt;= when reading, so any new version must be larger than
	/// every earlier one; MinVersion and ZipCompress_Version are aliases of existing values.
	/// </summary>
	public enum Version
	{
		// VER_001 : 前バージョンのリプレイ取得に成功した値（CS_ver001.0.0_Release ～ CS_ver001.0.3_Release - バージョン説明はここまで）
		// 敵がDropItemを持っているかどうかのゴリ押し判定
		Ver_001 = 9000,

		// VER_002 : 前バージョンのリプレイ取得に成功した値（CS_ver001.1.0_Release ～ CS_ver001.1.1_Release - バージョン説明はここまで）
		// 敵が強制キャンセル状態なら死亡時の演出をしない。
		// TGP_Replay がトゥルー設定の場合にバトル開始と同時にデモ再生を行う。
		Ver_002 = 10000,		// replay version.

		// VER_003 : CS_ver001.4.0_Release
		// リプレイに保存されている味方のレベルをもとにステータスを作成する。
		Ver_003 = 10101,		// replay version.

		// VER_004 : CS_ver001.5.0_Release
		// カメラがスクリーンをリフレクション（反射）した際にリプレイが再現できていなかった不具合を修正
		Ver_004 = 10200,

		// VER_005 : CS_ver001.5.1_Release
		// クリスマスイヴ１日目イベント対応
		Ver_005 = 10300,

		// VER_006 : CS_ver001.5.2_Release
		// Player のリバイバルバフ情報を保持
		Ver_006 = 10400,

		Newest = 10500,	// replay newest version.
		MinVersion = Ver_001,
		ZipCompress_Version = Ver_003,
	};
	/// <summary>
	/// Default version for new headers, and the value reported while no header exists.
	/// </summary>
	public const int versionNow = (int)Version.Newest;// 現在のバージョン

	/// <summary>
	/// Slot counts used to size each BattleReplayManager list.
	/// </summary>
	public const int maxTempReplay = 100;
	public const int maxLocalReplay = 100;
	public const int maxServerReplay = 5;
	/// <summary>
	/// Each stays null until its Init method runs, and is replaced with an empty list if loading
	/// throws.
	/// </summary>
	private static BattleReplayManager __tempReplay = null;
	private static BattleReplayManager __localReplay = null;
	private static BattleReplayManager __serverReplay = null;

	public static BattleReplayManager tempReplay {
		get {return __tempReplay;}
	}
	public static BattleReplayManager localReplay {
		get {return __localReplay;}
	}
	public static BattleReplayManager serverReplay {
		get {return __serverReplay;}
	}


	public BattleReplayManager.Header header {
		get; set;
	}

	/// <summary>
	/// Root stream holding the header followed by the body; dataRW is the part that battle code
	/// reads or writes.
	/// </summary>
	DataRW dataRW_root;
	public DataRW dataRW {
		get; private set;
	}

	//----------------------------------------------------
	public static bool InitTempReplay(byte[] data)
	{
		// The header blob here starts with the shared data ID counter, because isRecordDataID is
		// true. Afterwards, stored replays for empty slots are deleted. Null data leaves the list
		// as it is and returns true.
		bool ret = true;

		// Tempリプレイ初期化
		if(__tempReplay == null) {
			__tempReplay = new BattleReplayManager(BattleReplayData.maxTempReplay);
		}

		try {
			__tempReplay.SetReplayHeaderData(data, true);

			__tempReplay.DeleteUnusedData(true);
		}
		catch(Exception e) {Debug.LogError("InitTempReplay Exception : " + e);
			__tempReplay = new BattleReplayManager(BattleReplayData.maxTempReplay);
			ret = false;
		}

		return ret;
	}
	public static bool InitLocalReplay(byte[] data)
	{
		// Same flow as the temp list, except that there is no counter prefix and slot IDs use the
		// local ID mapping when unused replays are deleted.
		bool ret = true;

		// ローカルリプレイ初期化
		if(__localReplay == null) {
			__localReplay = new BattleReplayManager(BattleReplayData.maxTempReplay);
		}

		try {
			__localReplay.SetReplayHeaderData(data);

			__localReplay.DeleteUnusedData(false);
		}
		catch(Exception e) {Debug.LogError("InitLocalReplay Exception : " + e);
			__localReplay = new BattleReplayManager(BattleReplayData.maxTempReplay);
			ret = false;
		}

		return ret;
	}
	public static bool InitServerReplay(byte[] data)
	{
		// Server headers are only loaded; no stored replay files are deleted for empty slots.
		bool ret = true;

		// サーバーリプレイ初期化
		if(__serverReplay == null) {
			__serverReplay = new BattleReplayManager(BattleReplayData.maxServerReplay);
		}

		try {
			__serverReplay.SetReplayHeaderData(data);
		}
		catch(Exception e) {Debug.LogError("InitServerReplay Exception : " + e);
			__serverReplay = new BattleReplayManager(BattleReplayData.maxServerReplay);
			ret = false;
		}

		return ret;
	}

	//----------------------------------------------------
	public bool isValid()
	{
		return dataRW_root != null;
	}

	/// <summary>
	/// Playing and recording follow the mode of the root stream, so both are false once StopRecord
	/// clears it.
	/// </summary>
	public bool isPlaying {
		get {return dataRW_root != null && dataRW_root.isRead;}
	}

	public bool isRecording {
		get {return dataRW_root != null && dataRW_root.isWrite;}
	}

	public int version {
		get {return (header == null ? versionNow : header.version);}
	}

	public void StartRecord()
	{
		// An instance handles a single recording or playback; calling StartRecord or StartPlay a
		// second time throws.
		if(dataRW_root != null) {
			throw new System.NotSupportedException();
		}

		dataRW_root = DataRW.CreateWriter();

		header = new BattleReplayManager.Header();
		header.date = System.DateTime.Now;
		// The stage index is zero based, so stage 0 is shown as "Battle1".
		header.dungeonName = GameWorkData.Instance.GetDungeonStageName(false) + string.Format(StringExtension.Localize(" Battle{0}"), GameWorkData.Instance.stage.stage + 1);
		header.RW(dataRW_root);

		// Battle data goes into a sub block after the header; StopRecord must call FinishSub
		// before the binary is taken.
		dataRW = dataRW_root.CreateSub();
	}

	public static int GetVersion(byte[] buffer)
	{
		// Reads only the header, without keeping any stream, so the version can be checked before
		// StartPlay.
		DataRW data = DataRW.CreateReader(buffer);
		BattleReplayManager.Header header = new BattleReplayManager.Header();
		header.RW(data);

		return header.version;
	}

	public void StartPlay(byte[] buffer)
	{
		if(dataRW_root != null) {
			throw new System.NotSupportedException();
		}

		dataRW_root = DataRW.CreateReader(buffer);

		header = new BattleReplayManager.Header();
		header.RW(dataRW_root);

		// Replays at Ver_003 (10101) or later keep their body in a sub block. For example, a
		// Ver_002 replay (10000) is read straight from the root stream.
		if(header.version >= (int)Version.Ver_003) {
			dataRW = dataRW_root.CreateSub();
		} else {
			dataRW = dataRW_root;
		}
	}

	public byte[] StopRecord(out int nDataIndex)
	{
		// When not recording, returns null and sets nDataIndex to -1.
		nDataIndex = -1;

		if(isRecording) {
			if(dataRW != null) {
				dataRW.FinishSub();
			}

			// The result is the uID of the slot that was reused, which is the last slot after
			// sorting.
			nDataIndex = (int)tempReplay.AutoPushData(header);

			byte[] data = dataRW_root.GetBinary();
			// Clearing both streams ends the recording, so isRecording becomes false.
			dataRW_root = null;
			dataRW = null;

			return data;
		}

		return null;
	}
}
