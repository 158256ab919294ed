/*
 * Manages a fixed table of replay headers in which each slot keeps a uID from 1 to nMax, and a
 * slot counts as used when its date is not DateTime.MinValue. After every change, Sort puts used
 * headers newest first and empty ones last, so the last slot is always the one AutoPushData
 * overwrites. The table is saved as binary through RW and sent or received as an array of
 * Header.NetworkData. The static m_uDataID counter gives each pushed header a running dataID;
 * every instance shares it, and it is saved only when the header blob is written with
 * isRecordDataID.
 */
using System;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;


public class BattleReplayManager : SavedBaseData
{
	public class NetworkData : NetworkData_Base
	{
		public BattleReplayManager.Header.NetworkData[]		hd;
	}

	/// <summary>
	/// Shared by every manager instance and advanced only by AutoPushData.
	/// </summary>
	public static uint m_uDataID = 0;

	public int m_nMax;
	public Header[] m_cDatas;
	public bool m_isRecieveData;

	//==============================
	public BattleReplayManager(int nMax)
	{
		// Slot uIDs start at 1, so nMax 5 gives 1 to 5. Headers carry their uID when sorted, and
		// Clear leaves it in place.
		m_nMax = nMax;
		m_cDatas = new Header[nMax];
		for(int i = 0; i < nMax; i++) {
			m_cDatas[i] = new Header();
			m_cDatas[i].uID = (ulong)(i + 1);
		}
	}

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// On write, the count is m_nMax. On read, any entries past m_nMax are parsed into a
		// discarded header so the stream stays aligned, and slots past the stored count keep their
		// earlier contents.
		int nLen = data.RW_MSU(m_nMax);
		for(int i = 0; i < nLen; i++) {
			if(i < m_nMax) {
				m_cDatas[i].RW(data, param);
			} else {
				Header header = new Header();
				header.RW(data, param);
			}
		}
		Sort();
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData data = _data as NetworkData;
		// Every slot is cleared first, then each incoming entry fills the slot whose uID matches
		// its uid; entries with no matching slot are dropped.
		for(int i = 0; i < m_nMax; i++) {
			m_cDatas[i].Clear();
		}
		if(data.hd != null) {
			for(int j = 0; j < data.hd.Length; j++) {
				if(data.hd[j] != null) {
					for(int i = 0; i < m_nMax; i++) {
						if(m_cDatas[i].uID == data.hd[j].uid) {
							m_cDatas[i].RecieveData(data.hd[j]);
							break;
						}
					}
				}
			}
		}
		Sort();

		m_isRecieveData = true;
		return this;
	}

	public override NetworkData_Base CreateSendData()
	{
		NetworkData data = new NetworkData();
		// Every slot is sent, empty ones included, so the receiver can match by uid.
		data.hd = new BattleReplayManager.Header.NetworkData[m_nMax];
		for(int i = 0; i < m_nMax; i++) {
			data.hd[i] = m_cDatas[i].CreateSendData() as BattleReplayManager.Header.NetworkData;
		}
		return data;
	}

	//==============================
	private void Sort()
	{
		// This is an exchange sort: Compare returns a negative value when slot i is empty or older
		// than slot j, which triggers a swap. Example: [empty, t1, t2], with t2 newer, becomes
		// [t2, empty, t1] and then [t2, t1, empty].
		for(int i = 0; i < m_nMax - 1; i++) {
			for(int j = i+1; j < m_nMax; j++) {
				if(m_cDatas[i].Compare(m_cDatas[j]) < 0) {
					BattleReplayManager.Header header = m_cDatas[i];
					m_cDatas[i] = m_cDatas[j];
					m_cDatas[j] = header;
				}
			}
		}
	}

	public void DeleteUnusedData(bool isTempData)
	{
		// For each empty slot, the uID is mapped to a storage ID through the temp or local
		// mapping, and the stored replay is deleted if it exists.
		for(int i = 0; i < m_nMax; i++) {
			if(!m_cDatas[i].isValid()) {
				ulong id = 0;
				if(isTempData) {
					id = AsyncProcess_BaseClass.DataType.Replay.TempIndex2ID(m_cDatas[i].uID);
				} else {
					id = AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID(m_cDatas[i].uID);
				}
				if(AsyncProcess_DeleteData.IsReplayExist(id)) {
					AsyncProcess_DeleteData.DeleteReplay(id);
				}
			}
		}
	}

	public byte[] GetReplayHeaderData(bool isRecordDataID = false)
	{
		DataRW data = DataRW.CreateWriter();
		// The blob is the optional counter followed by the table, so the reader must pass the same
		// flag that was used when writing.
		if(isRecordDataID) {
			m_uDataID = data.RW_MS(m_uDataID);
		}
		RW(data);
		return data.GetBinary();
	}
	public void SetReplayHeaderData(byte[] data, bool isRecordDataID = false)
	{
		if(data != null) {
			DataRW dataRW = DataRW.CreateReader(data);
			if(isRecordDataID) {
				m_uDataID = dataRW.RW_MS(m_uDataID);
			}
			RW(dataRW);
		}
	}

	public ulong AutoPushData(BattleReplayManager.Header header)
	{
		// The last slot is either empty or the oldest one, and the new header takes over its uID.
		// The caller's header object itself is stored, and its date is overwritten with the
		// current time.
		header.uID = m_cDatas[m_nMax - 1].uID;
		header.dataID = m_uDataID;
		m_uDataID++;

		header.date = DateTime.Now;
		m_cDatas[m_nMax - 1] = header;
		Sort();

		return header.uID;
	}

	public bool IsExist(uint dataID, DateTime date)
	{
		// A replay is identified by dataID together with date; empty slots never match.
		for(int i = 0; i < m_nMax; i++) {
			if(	m_cDatas[i].isValid() &&
				(m_cDatas[i].dataID == dataID) && m_cDatas[i].date == date) {
				return true;
			}
		}
		return false;
	}

	public bool Add(BattleReplayManager.Header header, out int nDataIndex, bool isCheckOnly = false)
	{
		// Duplicates are rejected. The header is copied into the first empty slot while that
		// slot's own uID is kept, and the uID is returned through nDataIndex; isCheckOnly reports
		// the slot without storing anything.
		if(IsExist(header.dataID, header.date)) {
			nDataIndex = -1;
			return false;
		}
		for(int i = 0; i < m_nMax; i++) {
			if(!m_cDatas[i].isValid()) {
				nDataIndex = (int)m_cDatas[i].uID;
				if(!isCheckOnly) {
					ulong uID = m_cDatas[i].uID;
					m_cDatas[i] = new Header();
					m_cDatas[i].Copy(header);
					m_cDatas[i].uID = uID;
				}
				return true;
			}
		}
		nDataIndex = -1;
		return false;
	}

	public bool Delete(Header header)
	{
		// The cleared header is moved to the end of the table by Sort, so its uID becomes the next
		// one reused.
		for(int i = 0; i < m_nMax; i++) {
			if(	m_cDatas[i].isValid() &&
				(m_cDatas[i].dataID == header.dataID) && m_cDatas[i].date == header.date) {
				m_cDatas[i].Clear();
				Sort();
				return true;
			}
		}
		return false;
	}
	public bool DeleteFromDataIndex(ulong nDataIndex)
	{
		for(int i = 0; i < m_nMax; i++) {
			if(m_cDatas[i].isValid() && m_cDatas[i].uID == nDataIndex) {
				m_cDatas[i].Clear();
				Sort();
				return true;
			}
		}
		return false;
	}

	
	//==================================================
	public class Header : SavedBaseData
	{
		public class NetworkData : NetworkData_Base
		{
			public ulong		uid;
			public uint			id;
			public string		dt;
			public string		nm;
			public string		gid;
			public int			ver;
		}

		/// <summary>
		/// RWInside writes this as a uint, so only the low 32 bits are saved in binary.
		/// </summary>
		public ulong uID	= 0;	// ID
		public uint dataID;			// 通しの戦闘ID

		public DateTime date = DateTime.MinValue;
		public string dungeonName = string.Empty;
		/// <summary>
		/// Only the network form carries this field; the binary RWInside does not.
		/// </summary>
		public string globalID = string.Empty;	// エラーリプレイの場合に使用
		public int version = BattleReplayData.versionNow;

		//==============================
		public string dateString {	
			// The date is saved as text to the second, so a date reloaded through RW has no
			// fraction of a second.
			get { return !isValid() ? string.Empty : date.ToString("yyyy-MM-dd HH:mm:ss"); }
			set { date = GameFuncs.DateTimeParse(value, null); }
		}
		public void Copy(Header src)
		{
			uID = src.uID;
			dataID = src.dataID;

			date = src.date;
			dungeonName = src.dungeonName;
			globalID = src.globalID;
			version = src.version;
		}

		protected override SavedBaseData RWInside(DataRW data, object param){
			uID = data.RW_MS((uint)uID);
			dataID = data.RW_MS(dataID);

			dateString = data.RW(dateString);
			dungeonName = data.RW(dungeonName);
			version = data.RW_MSU(version);

			return this;
		}
		public override SavedBaseData RecieveData(NetworkData_Base _data)
		{
			NetworkData data = _data as NetworkData;
			uID = data.uid;
			dataID = data.id;
			dateString = data.dt;
			dungeonName = data.nm;
			globalID = data.gid;
			version = data.ver;
			return this;
		}
		public override NetworkData_Base CreateSendData()
		{
			NetworkData data = new NetworkData();
			data.uid = uID;
			data.id = dataID;
			data.dt = dateString;
			data.nm = dungeonName;
			data.gid = globalID;
			data.ver = version;
			return data;
		}

		//==============================
		public override bool isValid(){
			// The MinValue date is the empty marker used by Clear, Sort and every lookup.
			return date != DateTime.MinValue;
		}

		/// <summary>
		/// uID and globalID are kept, so the slot stays addressable.
		/// </summary>
		public void Clear()
		{
			dataID = 0;
			date = DateTime.MinValue;
			dungeonName = string.Empty;
			version = BattleReplayData.versionNow;
		}

		public int Compare(Header obj)
		{
			// Empty headers sort below everything else. Equal dates also return -1, so ties have
			// no fixed order.
			if(!isValid()) {
				return -1;
			}
			if(!obj.isValid()) {
				return 1;
			}

			// 新しい日付のリプレイが優先
			return ((date - obj.date) > TimeSpan.Zero ? 1 : -1);
		}

	};


}
