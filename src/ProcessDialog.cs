/*
 * Runs network-style jobs as stepped iterators and does some related file work. AsyncProcess keeps
 * a list of AsyncProcess_BaseClass jobs. WaitEnd starts a coroutine on GameController that steps
 * each job through Process once per frame. It stops when no job reports more steps or when a job
 * moves m_eResult out of Processing through Error. A job can open a YesNo or Message dialog, which
 * sets m_isYesNo so the loop keeps stepping only that job until the dialog closes. ScriptList
 * parses script conditions from a binary "__Scripts" blob, and ThreadedIO reads and writes files
 * on background threads under one shared lock.
 */
using UnityEngine;
using System.Collections;
using System.Threading;

// GameStatusの通信データ用
public class AsyncProcess_ResultData
{
}

/// <summary>
/// One job. Start builds the result object and a fresh enumerator. Each Process call advances that
/// enumerator one step. Setting m_isRestart makes the next Process call start the job over from the
/// beginning.
/// </summary>
public abstract class AsyncProcess_BaseClass
{
	/// <summary>
	/// Says what data a job should fetch. The property setters are private, so only the nested
	/// Replay and Script subclasses fill them in.
	/// </summary>
	public class DataType
	{
		// 取得したいデータの種類
		public enum Type
		{
			None = 0,
			Replay,
			Script,
		}
		public Type m_eType { get; private set; }	// データの種類
		public ulong m_nIndex { get; private set; }
		public ScriptList.ScriptCondition m_cScript { get; private set; }

		public class Replay : DataType
		{
			/// <summary>
			/// IDs at or above this offset mean temporary replays, and lower IDs are local indexes
			/// used as they are. For example, temp index 5 becomes ID 1000005, IsTemp returns true
			/// for it, and ID2TempIndex gives back 5. Local indexes must stay below the offset so
			/// the two kinds can be told apart.
			/// </summary>
			const ulong tempIDAdd = 1000000UL;

			public Replay(ulong nIndex)
			{
				m_eType = Type.Replay;
				m_nIndex = nIndex;
			}
			
			static public ulong TempIndex2ID(ulong nIndex){
				return nIndex + tempIDAdd;
			}
			static public ulong LocalIndex2ID(ulong nIndex)
			{
				return nIndex;
			}
			static public bool IsTemp(ulong nIndex)
			{
				return nIndex >= tempIDAdd;
			}
			static public ulong ID2TempIndex(ulong nID)
			{
				// Only call this after IsTemp has returned true. With a smaller ID the ulong
				// subtraction wraps around to a huge value.
				return nID - tempIDAdd;
			}
			static public ulong ID2LocalIndex(ulong nID)
			{
				return nID;
			}
		}

		public class Script : DataType
		{
			public Script(ScriptList.ScriptCondition script)
			{
				m_eType = Type.Script;
				m_cScript = script;
			}
		}
	}

	public static bool m_isShowChatRestrictionMessage = false;
    public static bool m_isPSNSignInProcess = false;
	protected static bool m_isPSNSignInProcessRetry = false;

	/// <summary>
	/// 通信IDマネージャーでふりわけられるID.
	/// </summary>
	public int m_nID = 0;

	System.Collections.IEnumerator	m_cEnumerator;
	bool							m_isProcess;

	public bool m_isRestart;					// 再起動允可

	public AsyncProcess m_cManager;
	// 通信結果取得用.
	public AsyncProcess_ResultData m_cResultData;

	protected AsyncProcess_BaseClass()
    {
			
    }

	/// <summary>
	/// Each yield in the derived iterator pauses the job until the manager calls Process again.
	/// </summary>
	public abstract IEnumerator ProcessMethod();

	/// <summary>
	/// 関数使用法は通信処理＞本通信処理開始後、必要なデータを格納して
	/// 通信用の結果保持class(各派生クラス毎に継承したもの)をオーバーライドして
	/// 結果保持class型を返すといい.
	/// 派生classで適切な型が用意されていなければnullで終了.
	/// </summary>
	public virtual AsyncProcess_ResultData CreateResultData()
	{
        return null;
	}

	/// <summary>
	/// The iterator body does not run until the first MoveNext. Because of that, m_cResultData
	/// already exists when ProcessMethod starts filling it.
	/// </summary>
	public void Start()
	{
		// 結果保持classの生成.
		m_cResultData = CreateResultData();
		// 本通信処理開始.
		m_cEnumerator = ProcessMethod();
		m_isProcess = true;
		// リトライ
		m_isRestart = false;
	}

	/// <summary>
	/// Returns true while the job still has steps left. On a restart, the same call runs Start and
	/// then takes the first step of the new enumerator.
	/// </summary>
	public bool Process()
	{
		// リトライ対応.
		if (m_isRestart) {
			Start();
		}
		// 本通信処理進行.
		if (m_isProcess) {
			try {
				m_isProcess = m_cEnumerator.MoveNext();
			} catch (System.Exception e) {
				Debug.LogError("AsyncProcess.Exception : " + e.ToString());
				// m_cManager is set by AsyncProcess.Add, so Process must not be called before the
				// job has been added.
				m_cManager.Error(-1);
				return false;
			}
		}
		return m_isProcess;
	}

	/// <summary>
	/// replay取得
	/// </summary>
	/// <returns>The replay path.</returns>
	/// <param name="nID">replayID</param>
	protected static string GetReplayPath(ulong nID)
	{
		// ローカルまたはテンポラリのリピートデータ格納場所取得　リング処理
		int nIndex;
		// Example: ID 1000007 gives "TmpRep/TmpRp007.dat" under persistentDataPath when local
		// files are enabled, and "TmpRp007" otherwise. ID 12 gives "LcRep/LcRp012.dat" or
		// "LcRp012". D3 pads to at least three digits, so an index of 1234 keeps all four digits.
		if ( AsyncProcess_BaseClass.DataType.Replay.IsTemp( nID ) ) {
			nIndex = (int)AsyncProcess_BaseClass.DataType.Replay.ID2TempIndex( nID );
			if( ThreadedIO.isEnableLocalFile() ) {
				return Application.persistentDataPath.ToDirectory()+string.Format("TmpRep/TmpRp{0:D3}.dat",nIndex);
			}
			return string.Format("TmpRp{0:D3}",nIndex);
		} else {
			nIndex = (int)AsyncProcess_BaseClass.DataType.Replay.ID2LocalIndex( nID );
			if( ThreadedIO.isEnableLocalFile() ) {
				return Application.persistentDataPath.ToDirectory()+string.Format("LcRep/LcRp{0:D3}.dat",nIndex);
			}
			return string.Format("LcRp{0:D3}",nIndex);
		}
	}
}

/// <summary>
/// Holds one ScriptCondition per script record. Read replaces the list, CheckStart picks a script
/// to run, and GetFromID looks one up by ID.
/// </summary>
public class ScriptList
{
	public class ScriptCondition
	{
		public int m_nID;
		public string m_szPath;
		public uint m_uOffset;
		public uint m_uSize;
		public ScriptData.Tag_Condition m_cCondition;
	}

	protected System.Collections.Generic.List<ScriptCondition> m_List;

	public System.Collections.Generic.List<ScriptCondition> list{
		get{ return m_List;}
		// The setter is empty, so assigning to list leaves m_List as it was.
		set{}
	}
	
	public ScriptList()
	{
		// スクリプトリストの生成.
		m_List = new System.Collections.Generic.List<ScriptCondition>();
	}

	/// <summary>
	/// スクリプトリスト取得
	/// </summary>
	public bool Read()
	{
		// Clearing first makes repeated Read calls replace the entries rather than append to them,
		// and it Destroys the old conditions.
		Release();

		DataRW rw  = null;

		// データ格納場所
		TextAsset asset = null;
		System.IO.BinaryReader cBinary = null;

		// データ格納場所からrwデータに直す
		byte[] byTMP = null;
		// The zip data takes precedence over the asset bundle. If neither yields bytes, rw stays
		// null, the list stays empty, and Read still returns true.
		if(ScriptController.zipData != null) {
			byTMP = ScriptController.zipData.GetData("__Scripts");
		} else if (ScriptController.assetBundle != null) {
			asset = ScriptController.assetBundle.LoadAsset("__Scripts") as TextAsset;
			if(asset != null) {
				byTMP = asset.bytes;
			}
		}
		if(byTMP != null) {
			System.IO.MemoryStream cStream = new System.IO.MemoryStream(byTMP);
			cBinary = new System.IO.BinaryReader(cStream);
			rw = new DataRW(cBinary);
		}

		if(rw != null)
		{
			// スクリプトリスト格納場所検索
			while (true)
			{
				// スクリプトリスト格納場所なし＝終了
				int nID = (int)rw.RW_MS((uint)int.MaxValue);
				// An ID equal to int.MaxValue marks the end of the records.
				if (nID == int.MaxValue)
				{
					break;
				}

				// スクリプトポジション・条件読み込み
				ScriptCondition cCondition = new ScriptCondition();
				cCondition.m_nID = nID;
                // Each record holds, in this order: ID, path, offset, condition sub-block and
                // size. Changing the order would misalign every record that follows.
                cCondition.m_szPath = rw.RW(cCondition.m_szPath);
				cCondition.m_uOffset = rw.RW_MS(cCondition.m_uOffset);

				// A missing sub-block keeps the entry with a null condition. A sub-block that is
				// not a Tag_Condition drops the entry. In both cases m_uSize is still read, so the
				// next record starts at the right place.
				DataRW rwSub = rw.CreateSub(false);
				bool isOk = true;
				if (rwSub !=  null) {
					cCondition.m_cCondition = ScriptData.Tag_Base.Read(rwSub) as ScriptData.Tag_Condition;
					if (cCondition.m_cCondition == null) {
						// dataを自由に拡張しているのでここでコケてもいいと考える
						isOk = false;
					}
					rwSub.FinishSub();
				} else {
					cCondition.m_cCondition = null;
				}
				cCondition.m_uSize = rw.RW_MS(cCondition.m_uSize);
				if (isOk) {
					m_List.Add(cCondition);
				}
			}

			// データを格納している場所の後開放
			if(asset != null) {
				Resources.UnloadAsset( asset );
			}
		}

		if(cBinary != null) {
			cBinary.Close();
		}

		return true;
	}

	/// <summary>
	/// データ破棄
	/// </summary>
	public void Release()
	{
		// 条件リストデータの破棄
		// A script without <CONDITION> is kept with a null condition (only GetFromID reaches it).
		int nCount = m_List.Count;
		for (int n = 0; n < nCount; n++)
		{
			// Entries can hold a null condition (the no-sub-block case), so the check is needed
			// before calling Destroy.
			if (m_List[n].m_cCondition != null)
			{
				m_List[n].m_cCondition.Destroy();
			}
		}
		m_List.Clear();
	}

	/// <summary>
	/// Returns the first entry in file order that meets three tests. Its ID is 0 or its script flag
	/// is unset. Its condition passes for the given scene and execCase. When execCase is not None,
	/// its condition must also have an exec case. An entry that throws, such as one with a null
	/// condition, is logged and skipped. ID 0 entries are never blocked by flags.
	/// </summary>
	public ScriptCondition CheckStart(GameController.GameScene scene, ScriptData.Tag_Condition.ExecCase execCase)
	{
		int nCount = m_List.Count;
		for (int n = 0; n < nCount; n++)
		{
			try
			{
				// スイッチがオンになっていたら無視
				if (m_List[n].m_nID == 0 || !GameData.Instance.scriptFlags.isSet(m_List[n].m_nID))
				{
					if (m_List[n].m_cCondition.isClearCondition(scene, execCase))
					{
						// 画面に入ったタイミングは実行済みとして判定（入った直後＝スクリプトは動作しない）
						if (execCase == ScriptData.Tag_Condition.ExecCase.None)
						{
							return m_List[n];
						}
						else
						{
							if( m_List[n].m_cCondition.IsExecCaseExist() )
							{
								return m_List[n];
							}
						}
					}
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError("ScriptList.CheckStart Exception ID=" + m_List[n].m_nID.ToString() + " : " + e.ToString());
			}
		}
		return null;
	}

	/// <summary>
	/// Linear search. With duplicate IDs, the earliest entry wins; with no match, it returns null.
	/// </summary>
	public ScriptCondition GetFromID(int nID)
	{
		int nCount = m_List.Count;
		for (int n = 0; n < nCount; n++)
		{
			if (m_List[n].m_nID == nID)
			{
				return m_List[n];
			}
		}
		return null;
	}

	/// <summary>
	/// スクリプトファイルリスト出力
	/// </summary>
	public void WriteFileList(string path)
	{
		// FileMode.Create overwrites any existing file. The output is a CSV: a header row, then
		// one row per ID above 0 in ascending ID order, with the path quoted.
		System.IO.FileStream cFile = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		System.IO.StreamWriter cStreamWriter = new System.IO.StreamWriter(cFile, System.Text.Encoding.UTF8);

		int nCount = list.Count;
		cStreamWriter.WriteLine("\"ID\",\"名前\"");
		
		System.Collections.ArrayList idList = new System.Collections.ArrayList ();
		for (int nIndex = 0; nIndex < nCount; nIndex++)
		{
			// 念のためID0を除いておく
			if(list[nIndex].m_nID > 0) {
				idList.Add (new IndexList (list[nIndex]));
			}
		}
		
		// ArrayList.Sort uses IndexList.CompareTo. The sort is not stable, so entries with equal
		// IDs may come out in any order.
		idList.Sort ();
		for(int nIndex = 0;nIndex<idList.Count;nIndex++) {
			ScriptCondition cage=(idList[nIndex] as IndexList).condition;
			cStreamWriter.WriteLine(string.Format("{0},\"{1}\"",cage.m_nID, cage.m_szPath));
		}

		cStreamWriter.Close();
		cFile.Close();
	}

	private class IndexList : System.IComparable
	{
		public ScriptCondition condition;
		public IndexList(ScriptCondition _condition){
			condition = _condition;
		}
		/// <summary>
		/// Returns positive when this ID is larger, which sorts the list in ascending ID order.
		/// </summary>
		public int CompareTo(object obj)
		{
			if((obj as IndexList).condition.m_nID < condition.m_nID){
				return 1;									//入替必要 
			}else if((obj as IndexList).condition.m_nID > condition.m_nID){
				return -1;									//入替不要 
			}
			return 0;										//どちらでもいい 
		}
	}
}

public class AsyncProcess
{
	/// <summary>
	/// None before WaitEnd, Processing while running, then Success or the value passed to Error.
	/// isProgress treats both None and Processing as still running.
	/// </summary>
	public volatile AsyncProcess_Result	m_eResult;
	public bool yesnoResult;
	private volatile AsyncProcess_BaseClass	m_cNowProcessing;		// 現在処理している通信派生クラスのインスタンス.
	private volatile bool					m_isYesNo;				// YesNoダイアログ表示中.
	public string				m_szErrorMessage;		// エラーメッセージ.
	public int					m_nErrorCode;			// エラーコード.(-1で汎用エラー)

	// 処理中画面.
	public bool							m_isFade = true;
	public string						m_szProcessString = "通信中...".Localize();

	// 通信処理リスト.
	System.Collections.ArrayList 	m_cProcessList = new System.Collections.ArrayList();

	int m_nID;

	public bool							m_isAutoDispErrorMessage = true;	// エラーダイアログ表示
	public bool							m_isShowProgress = true;			// インジケータ表示
	public int							m_nAutoRetry = -1;					// リトライ回数

	public AsyncProcess()
	{
		m_eResult = AsyncProcess_Result.None;
		m_nErrorCode = 0;
	}

	public AsyncProcess(AsyncProcess_BaseClass process)
    {
		m_eResult = AsyncProcess_Result.None;
		m_nErrorCode = 0;
        this.Add(process);
    }

	/// <summary>
	/// 通信中かどうか.
	/// </summary>
	public bool isProgress
	{
		get { return (m_eResult == AsyncProcess_Result.None || m_eResult == AsyncProcess_Result.Processing); }
	}

	/// <summary>
	/// 成功したかどうか.
	/// </summary>
	public bool isSuccess { get { return m_eResult == AsyncProcess_Result.Success; } }

	/// <summary>
	/// 通信処理の追加.
	/// </summary>
	public int Add(AsyncProcess_BaseClass process)
	{
		// 通信IDをインクリメント.
		m_nID++;
		// m_nID is incremented before use, so IDs start at 1 in each manager. GetResult uses 0 to
		// mean "the first job". Start runs here, so the result object exists as soon as Add
		// returns.
		process.m_nID = m_nID;
		process.m_cManager = this;
		process.Start();
		m_cProcessList.Add(process);
		return m_nID;
	}

	// データ取得
	public AsyncProcess_ResultData GetResult(int nID=0)
	{
		int nCount = m_cProcessList.Count;
		for (int n = 0; n < nCount; n++)
		{
			// nID 0 returns the first job's result. An unknown ID returns null.
			if (nID==0 || (m_cProcessList[n] as AsyncProcess_BaseClass).m_nID == nID)
			{
				return (m_cProcessList[n] as AsyncProcess_BaseClass).m_cResultData;
			}
		}
		return null;
	}

	// 処理終了まで待つ.
	public UnityEngine.Coroutine WaitEnd()
    {
		// Setting Processing before the coroutine starts makes isProgress true right away and lets
		// the loop condition hold on its first pass.
		m_eResult = AsyncProcess_Result.Processing;
		return GameController.Instance.StartCoroutine(WaitEndCoroutine());
	}
	IEnumerator WaitEndCoroutine()
	{
		// 処理中画面ON.
		if (m_isShowProgress) {
			KTUIRoot.ShowProcessing(m_isFade);
		}

		// 処理実施.
		bool isProcess = true;
		// The count is read once, so jobs added after WaitEnd has started are never stepped.
		int nCount = m_cProcessList.Count;
		while (isProcess && m_eResult == AsyncProcess_Result.Processing) {
			// 一つ処理中だったらそれを優先して実施.
			if (m_cNowProcessing != null) {
				// A job left here by an open dialog is the only one stepped. When YesNoInside or
				// MessageInside clears m_isYesNo, the job is stepped again in the same frame so it
				// can read yesnoResult. If no new dialog opened, the full list scan resumes on the
				// next frame.
				m_cNowProcessing.Process();

				// YesNo処理対応
				if (!m_isYesNo) {
					// YesNo終了後にもう一度処理を進める
					m_cNowProcessing.Process();
					// ここでキャンセルや失敗が来る可能性がある
					if (m_eResult != AsyncProcess_Result.Processing) {
						break;
					}
					// 上記キャンセル判定の後のYesNoなら復帰させる
					if (!m_isYesNo) {
						if (m_isShowProgress) {
							KTUIRoot.ChangeProcessing(m_isFade);
						}
						m_cNowProcessing = null;
					}
				}
			} else {
				// 処理中か判定.
				isProcess = false;
				// Steps every job once per frame. isProcess becomes true if any job has steps
				// left. The scan stops early on failure, or when a job opened a dialog; then
				// m_cNowProcessing stays set, and jobs later in the list wait a frame.
				for (int i = 0; i < nCount; i++) {
					AsyncProcess_BaseClass process = m_cProcessList[i] as AsyncProcess_BaseClass;
					if (process != null) {
						m_cNowProcessing = process;
						isProcess |= process.Process();

						// すでに失敗している場合は抜ける.
						if (m_eResult != AsyncProcess_Result.Processing) {
							break;
						}
						// YesNoならいったん抜ける
						if (m_isYesNo) {
							break;
						}

						// 処理していた奴破棄
						m_cNowProcessing = null;
					}
				}
			}
			// When the scan finds no job with steps left, isProcess is false and the loop ends
			// without yielding again.
			if (isProcess) {
				yield return null;
			}
		}

		// 成功した場合
		if (m_eResult == AsyncProcess_Result.Processing) {
			// Any result other than Processing is a failure. The error dialog appears only when a
			// message was given. Error(int) clears the message, so code-only errors show no
			// dialog.
			m_eResult = AsyncProcess_Result.Success;
			// エラー情報初期化.
			m_nErrorCode = 0;
		} else if (m_szErrorMessage != null && m_isAutoDispErrorMessage) {
			// エラー処理.
			KTUIRoot.TempHideProcess();
			//UICustomブロック確保
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yesNo.isErrorSE = true;
			yield return GameController.Instance.StartCoroutine(yesNo.Message(m_szErrorMessage));
			KTUIRoot.RestoreTempHideProcess();
		}

		// 処理中画面OFF.
		if (m_isShowProgress) {
			KTUIRoot.HideProcessing();
		}
	}

	// 処理中にYesNo要求を出す(YesNoの返り値を待たないでそのまま動作します)
	public AsyncProcess_Coroutine YesNo(string message, bool isError=true)
	{
		// Only works while a job is being stepped, so it is meant to be called from inside
		// ProcessMethod. m_isYesNo is set immediately, so the loop sees the pause as soon as the
		// current step returns.
		if (m_cNowProcessing == null) {
			return null;
		}
		m_isYesNo = true;
		return new AsyncProcess_Coroutine(YesNoInside(message, isError));
	}
	IEnumerator YesNoInside(string message, bool isError)
	{
		if (m_cNowProcessing != null) {
			KTUIRoot.TempHideProcess();
			//UICustomブロック確保
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yesNo.isErrorSE = isError;
			AsyncProcess_Coroutine c = new AsyncProcess_Coroutine(yesNo.YesNo(message));
			// Each step of this iterator advances the dialog once. The answer lands in yesnoResult
			// just before m_isYesNo is cleared.
			while (c.Process()) {
				yield return null;
			}
			KTUIRoot.RestoreTempHideProcess();
			yesnoResult = yesNo.isYes;
			m_isYesNo = false;
		}
	}

	// 処理中にMessage要求を出す(Yesを押して次に進む)(Messageの後のyesnoResultがあてにならないので注意)
	public AsyncProcess_Coroutine Message(string message, bool isError = true)
	{
		if (m_cNowProcessing == null) {
			return null;
		}
		// Takes the same pause path as YesNo. Afterwards yesnoResult holds whatever the Message
		// dialog reported.
		m_isYesNo = true;
		return new AsyncProcess_Coroutine(MessageInside(message, isError));
	}
	IEnumerator MessageInside(string message, bool isError)
	{
		if (m_cNowProcessing != null) {
			KTUIRoot.TempHideProcess();
			//UICustomブロック確保
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yesNo.isErrorSE = isError;
			AsyncProcess_Coroutine c = new AsyncProcess_Coroutine(yesNo.Message(message));
			while (c.Process()) {
				yield return null;
			}
			KTUIRoot.RestoreTempHideProcess();
			yesnoResult = yesNo.isYes;
			m_isYesNo = false;
		}
	}

	// エラー時の処理
	public void Error(AsyncProcess_Result eResult=AsyncProcess_Result.Failer, string message=null)
	{
		// Setting a non-Processing result ends the WaitEndCoroutine loop. m_szErrorMessage is
		// shown afterwards if it is non-null and auto display is on.
		m_eResult = eResult;
		m_szErrorMessage = message;
		m_nErrorCode = -1;
	}

	/// <summary>
    /// エラー時の処理（エラーコードを与えられる）
    /// </summary>
    public void Error(int nErrorCode)
	{
		m_eResult = AsyncProcess_Result.Failer;
		m_szErrorMessage = null;
		m_nErrorCode = nErrorCode;
	}
}

public class ThreadedIO {
	/// <summary>
	/// Shared by Reader and Writer, so at any moment only one file read or write across all threads
	/// holds it.
	/// </summary>
	static object lockObject = new object();
	public class Reader : ThreadedProcess {
		public byte[] bytes;
		public float progress;
		string m_szPath;
		public Reader(string path){
			m_szPath = path;
		}
		protected override void ThreadFunc(){
			// Reading is gated on CachedData.isEnableCache, while writing is gated on
			// isEnableLocalFile.
			if(CachedData.isEnableCache())
			{
				lock (lockObject) {
					// Exceptions are swallowed, so bytes can stay null or be only partly filled.
					// Example: a 40000-byte file is read in chunks of 16384, 16384 and 7232 bytes,
					// so progress goes 0.4096, 0.8192, 1.0. A zero-length file skips the loop and
					// leaves progress at 0.
					try {
						System.IO.FileStream f = System.IO.File.Open (m_szPath, System.IO.FileMode.Open);
						bytes = new byte[f.Length];
						int writeBytes = 0;
						while (writeBytes < bytes.Length) {
							int readSize = bytes.Length - writeBytes;
							if (readSize > 0x4000)
								readSize = 0x4000;
							f.Read (bytes, writeBytes, readSize);
							writeBytes += readSize;
							progress = (float)writeBytes / (float)bytes.Length;
							// Sleeping one millisecond between chunks yields the CPU to other
							// threads.
							Thread.Sleep (1);
						}
						f.Close ();
					} catch (System.Exception) {
					}
				}
			}else{
				Debug.LogWarning("Read Failer = WebGL is not supported '"+m_szPath+"'");
			}
		}
	}
	
	public class Writer : ThreadedProcess {
		public byte[] bytes;
		public float progress;
		public bool isFailer;
		string m_szPath;
		public Writer(string path, byte[] b){
			m_szPath = path;
			bytes = b;
		}
		protected override void ThreadFunc(){
			if( isEnableLocalFile())
			{
				lock (lockObject) {
					try {
						string szPath, szFileName;
						m_szPath.SepalatePath(out szPath, out szFileName);
						// Creates the directory if it is missing, so that File.Create below can
						// open the file.
						if (!System.IO.Directory.Exists(szPath)) {
							System.IO.Directory.CreateDirectory(szPath);
							Thread.Sleep (1);
						}
						// File.Create truncates an existing file before the chunked write.
						System.IO.FileStream f = System.IO.File.Create (m_szPath);
						Thread.Sleep (1);

						int writtenBytes = 0;
						while (writtenBytes < bytes.Length) {
							int writeSize = bytes.Length - writtenBytes;
							if (writeSize > 0x4000)
								writeSize = 0x4000;
							f.Write (bytes, writtenBytes, writeSize);
							writtenBytes += writeSize;
							progress = (float)writtenBytes / (float)bytes.Length;
							Thread.Sleep (1);
						}
						f.Close ();
					} catch (System.Exception e) {
						// isFailer is set only by an exception. On an unsupported platform it
						// stays false and only a warning is logged.
						isFailer = true;
						Debug.LogError (string.Format ("{0} Exception caught.", e));
					}
				}
			}else{
				Debug.LogWarning("Write Failer = WebGL is not supported '"+m_szPath+"'");
			}
		}
	}


	public ThreadedIO()
	{
	}
	
	public static bool isEnableLocalFile()
	{
		RuntimePlatform platform = Application.platform;
		// False on PSP2 and WebGL, true on every other platform.
		if(platform == RuntimePlatform.PSP2
		   || platform == RuntimePlatform.WebGLPlayer
		)
		{
			return false;
		}
		return true;
	}
	
	public static Writer Write(string path, byte[] data)
	{
		Writer loader = new Writer(path, data);
		// Starts the thread at BelowNormal priority and returns at once, so callers watch progress
		// and bytes on the returned object.
		loader.Start(System.Threading.ThreadPriority.BelowNormal);
		return loader;
	}

	public static Reader Read(string path)
	{
		Reader loader = new Reader(path);
		loader.Start(System.Threading.ThreadPriority.BelowNormal);
		return loader;
	}
}
