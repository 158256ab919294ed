using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ScriptData;

/// <summary>
/// Story-script runtime. Holds the script index (__Scripts), picks the script that starts at a
/// scene change, runs its PROGRESS tags frame by frame through ScriptObjectMain and saves its
/// clear flag (P3, GameData.scriptFlags) when it ends.
/// </summary>
public class ScriptController : MonoBehaviour
{
	public class ScriptStartData
	{
		public ScriptList.ScriptCondition	script;
		public GameController.GameScene		scene;			// 判定したシーン
		public GameController.GameScene		nextScene;		// 読み込み後に移るシーン(None=失敗)
		public int							nextSceneParam;
	}

	public class ScriptParam
	{
		public int nValue;
	}

	public static ScriptController	Instance;

	// スクリプトデータの格納場所(どちらか)
	public static ZipData		zipData;
	public static AssetBundle	assetBundle;

	// ダンジョン選択で決めた仲間に置き換えるキー
	private const string SelectPlayerKey = "[PLAYER]";

	// シーンで設定するプレハブ
	public GameObject	objectTalkWin;
	public GameObject	objectInfoMessage;
	public GameObject	objectTutorialInputBox;
	public GameObject	objectPopMessage;
	public GameObject	objectItemIcon1;
	public GameObject	objectItemIcon2;
	public GameObject	objectItemIcon3;
	public GameObject	objectItemIcon4;
	public GameObject	objectSkipButton;
	public GameObject	objectSkipFadeOut;
	public GameObject	objectTalkHistoryButton;
	public GameObject	objectStoryOptionButton;
	public GameObject	objectStoryOption;
	public GameObject	effectCircle;
	public GameObject	effectArrow;
	public GameObject	windowCircle;
	public Sprite		spriteCircle;
	public Material		materialWipeTexture;

	[HideInInspector] public ScriptObjectMain	m_cScriptObject;
	[HideInInspector] public bool				m_isCreateObjectMainRequest = true;

	// スクリプトの開始判定に使う選択状態(-1=未選択)
	[HideInInspector] public int	m_nSelectedEventID = -1;
	[HideInInspector] public int	m_nSelectedDungeonCategory = -1;
	[HideInInspector] public int	m_nSelectedAssaultEvent = -1;
	[HideInInspector] public int	m_nClearedAssaultEvent = -1;
	[HideInInspector] public SelectDlgBase<HomeEventDungeonSelectItem, EventDungeonDataOne>.Result	m_DungeonSelectResult;

	[HideInInspector] public ArrayList	m_cStoryTalkHistory;
	[HideInInspector] public bool		m_isFlashback;
	[HideInInspector] public bool		m_isSaveOnFade = true;		// 終了時にクリアフラグを保存する
	[HideInInspector] public int		nBattleActor_FaceID;
	[HideInInspector] public string		szBattleActor_Name = string.Empty;

	private ScriptList							m_cScriptList = new ScriptList();
	private Dictionary<string, ScriptParam>		m_cParams = new Dictionary<string, ScriptParam>();
	private List<string>						m_cWaitProcess = new List<string>();
	private bool								m_isWaitEnd = true;
	private int									m_nCommonMenuMessage;

	// 実行中のスクリプト
	private ScriptList.ScriptCondition	m_cLoadScript;			// CheckStart/GetFromIDで選んだもの
	private ScriptList.ScriptCondition	m_cNowScript;
	private Tag_Progress				m_cProgress;
	private bool						m_isProgressStart;
	private Tag_Base					m_cNowTag;
	private Tag_Base.ProcessData		m_cNowData;
	private bool						m_isNowInit;
	private bool						m_isEnding;
	private GameController.GameScene	m_eNextScene = GameController.GameScene.None;
	private int							m_nNextSceneParam;

	public bool isReady
	{
		get { return m_cProgress != null && !m_isEnding; }
	}

	public bool isExecuting
	{
		get { return m_cProgress != null; }
	}

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void Update()
	{
		Process();
	}

	//==============================================================
	// スクリプトリスト
	//==============================================================
	public void Reload(ZipData data)
	{
		Release();
		zipData = data;
		m_cScriptList.Read();
	}

	public void Reload(AssetBundle bundle)
	{
		Release();
		assetBundle = bundle;
		m_cScriptList.Read();
	}

	public void Release()
	{
		m_cScriptList.Release();
		if (assetBundle != null)
		{
			assetBundle.Unload(true);
			assetBundle = null;
		}
		if (zipData != null)
		{
			zipData.Release();
			zipData = null;
		}
	}

	/// <summary>
	/// パス生成（エディタ用）: ConstData.GetFolder の "Script" 版
	/// </summary>
	public static string GetFolder(string path, bool isFullPath = true)
	{
		return ConstData.GetFolder(path, "Script", isFullPath);
	}

	/// <summary>
	/// Finds the first script whose condition holds for the scene and whose flag is not set. No
	/// script starts while another one runs.
	/// </summary>
	public ScriptStartData CheckStart(GameController.GameScene scene, Tag_Condition.ExecCase execCase)
	{
		if (isExecuting)
		{
			return null;
		}
		ScriptList.ScriptCondition script = m_cScriptList.CheckStart(scene, execCase);
		if (script == null)
		{
			return null;
		}
		m_cLoadScript = script;
		return CreateStartData(script, scene);
	}

	public bool CheckOnly(GameController.GameScene scene, Tag_Condition.ExecCase execCase = Tag_Condition.ExecCase.None)
	{
		return !isExecuting && m_cScriptList.CheckStart(scene, execCase) != null;
	}

	public ScriptStartData GetFromID(int nID)
	{
		ScriptList.ScriptCondition script = m_cScriptList.GetFromID(nID);
		if (script == null)
		{
			return null;
		}
		m_cLoadScript = script;
		return CreateStartData(script, GameController.Instance.sceneWithNext);
	}

	private ScriptStartData CreateStartData(ScriptList.ScriptCondition script, GameController.GameScene scene)
	{
		ScriptStartData data = new ScriptStartData();
		data.script = script;
		data.scene = scene;
		data.nextScene = scene;
		data.nextSceneParam = 0;
		return data;
	}

	/// <summary>
	/// bytes is the script file the chosen script lives in. Its PROGRESS block starts at the
	/// script's offset. The PROGRESS scene and ID, when set, become the scene to switch to.
	/// </summary>
	public bool LoadProgress(byte[] bytes, ref GameController.GameScene nextScene, ref int nextSceneParam, bool isFlashback)
	{
		ScriptList.ScriptCondition script = m_cLoadScript;
		StopScript();
		m_cLoadScript = null;
		if (script == null || bytes == null || script.m_uOffset >= bytes.Length)
		{
			return false;
		}
		DataRW rw = DataRW.CreateReader(bytes);
		rw.br.BaseStream.Position = script.m_uOffset;
		DataRW rwSub = rw.CreateSub(false);
		if (rwSub == null)
		{
			return false;
		}
		Tag_Progress progress = Tag_Base.Read(rwSub) as Tag_Progress;
		rwSub.FinishSub();
		if (progress == null)
		{
			return false;
		}
		progress.Init();

		m_cNowScript = script;
		m_cProgress = progress;
		m_isFlashback = isFlashback;
		m_isSaveOnFade = true;
		m_isWaitEnd = true;
		nBattleActor_FaceID = 0;
		szBattleActor_Name = string.Empty;
		m_cStoryTalkHistory = new ArrayList();

		if (progress.m_eScene != GameController.GameScene.None)
		{
			nextScene = progress.m_eScene;
			nextSceneParam = progress.m_nID;
		}
		return true;
	}

	//==============================================================
	// 実行
	//==============================================================
	public bool IsRunScript()
	{
		return isExecuting;
	}

	/// <summary>
	/// Runs tags until one has to wait. Nothing moves while a wait process is registered or before
	/// the PROGRESS scene is current.
	/// </summary>
	public void Process()
	{
		if (m_cProgress == null || m_isEnding || m_cWaitProcess.Count > 0)
		{
			return;
		}
		if (!m_isProgressStart)
		{
			if (!m_cProgress.Process(null))
			{
				return;
			}
			m_isProgressStart = true;
			m_cNowTag = m_cProgress.Next(true);
			m_isNowInit = false;
		}
		if (m_cScriptObject == null && m_isCreateObjectMainRequest)
		{
			CreateObjectMain();
		}
		Tag_Progress progress = m_cProgress;
		while (m_cNowTag != null)
		{
			if (!m_isNowInit)
			{
				m_isNowInit = true;
				m_cNowData = m_cNowTag.InitProcess();
			}
			// 処理中に止められた・入れ替わった
			if (m_cProgress != progress)
			{
				return;
			}
			if (!m_cNowTag.Process(m_cNowData))
			{
				return;
			}
			m_cNowTag.FinishProcess(m_cNowData);
			m_cNowData = null;
			m_isNowInit = false;
			m_cNowTag = m_cNowTag.Next(true);
			if (m_cProgress != progress || m_cWaitProcess.Count > 0)
			{
				return;
			}
		}
		StartCoroutine(EndScript());
	}

	private void CreateObjectMain()
	{
		GameObject obj = new GameObject("ScriptObjectMain");
		obj.layer = gameObject.layer;
		ScriptObjectMain main = obj.AddComponent<ScriptObjectMain>();
		main.prefabSkipButton = objectSkipButton;
		main.prefabSkipFadeOut = objectSkipFadeOut;
		main.prefabTalkHistoryButton = objectTalkHistoryButton;
		main.prefabStoryOptionButton = objectStoryOptionButton;
		main.prefabStoryOption = objectStoryOption;
		m_cScriptObject = main;
		m_isCreateObjectMainRequest = false;
	}

	/// <summary>
	/// Saves the clear flag unless disabled, drops the script, then goes to the NEXT_SCENE scene,
	/// or to the next flashback script.
	/// </summary>
	private IEnumerator EndScript()
	{
		Tag_Progress progress = m_cProgress;
		m_isEnding = true;
		if (m_isSaveOnFade)
		{
			Tag_Base.ProcessData_WaitProcess process = SaveClearFlag() as Tag_Base.ProcessData_WaitProcess;
			if (process != null)
			{
				while (!process.isDone)
				{
					yield return null;
				}
				if (m_cProgress != progress)
				{
					yield break;
				}
				if (!process.result)
				{
					GameController.Instance.SceneReply_Error_GotoTitle(process.nErrorCode, true);
					yield break;
				}
			}
		}
		bool isFlashback = m_isFlashback;
		GameController.GameScene nextScene = m_eNextScene;
		int nextSceneParam = m_nNextSceneParam;
		StopScript();
		if (isFlashback)
		{
			GameController.Instance.SceneReply_FinishStoryFlashback();
		}
		else if (nextScene != GameController.GameScene.None)
		{
			ChangeScene(nextScene, nextSceneParam, 0, -1f, -1f);
		}
	}

	/// <summary>
	/// Ends the running script at once. The current tag still gets FinishProcess, which lifts the
	/// input limits a WAIT tag set.
	/// </summary>
	public void StopScript()
	{
		if (m_isNowInit && m_cNowTag != null)
		{
			m_cNowTag.FinishProcess(m_cNowData);
		}
		if (m_cProgress != null)
		{
			m_cProgress.Destroy();
		}
		m_cNowScript = null;
		m_cProgress = null;
		m_isProgressStart = false;
		m_cNowTag = null;
		m_cNowData = null;
		m_isNowInit = false;
		m_isEnding = false;
		m_isFlashback = false;
		m_eNextScene = GameController.GameScene.None;
		m_nNextSceneParam = 0;
		if (m_cScriptObject != null)
		{
			Destroy(m_cScriptObject.gameObject);
			m_cScriptObject = null;
			m_isCreateObjectMainRequest = true;
		}
	}

	/// <summary>
	/// Drops the script and everything it set: parameters, wait state, history, menu message.
	/// The wait processes belong to the screens that added them and stay.
	/// </summary>
	public void Reset()
	{
		StopScript();
		m_cLoadScript = null;
		m_isWaitEnd = true;
		m_isSaveOnFade = true;
		m_cParams.Clear();
		m_cStoryTalkHistory = null;
		m_nCommonMenuMessage = 0;
		nBattleActor_FaceID = 0;
		szBattleActor_Name = string.Empty;
	}

	/// <summary>
	/// 会話スキップ: the rest is not shown, only its NEXT_SCENE tags still apply; then the script
	/// ends as usual.
	/// </summary>
	public void Skip()
	{
		if (m_cProgress == null || m_isEnding)
		{
			return;
		}
		if (m_isNowInit)
		{
			m_cNowTag.FinishProcess(m_cNowData);
			m_cNowData = null;
			m_isNowInit = false;
		}
		bool isAfter = !m_isProgressStart;
		foreach (Tag_Base tag in m_cProgress.ChildListAll())
		{
			if (tag == m_cNowTag)
			{
				isAfter = true;
			}
			if (isAfter && tag is Tag_NextScene)
			{
				tag.InitProcess();
			}
		}
		m_isProgressStart = true;
		m_cNowTag = null;
	}

	public Tag_Base FindLabel(string szLabel)
	{
		if (m_cProgress == null)
		{
			return null;
		}
		foreach (Tag_Base tag in m_cProgress.ChildListAll())
		{
			Tag_Label label = tag as Tag_Label;
			if (label != null && label.m_szLabel == szLabel)
			{
				return label;
			}
		}
		return null;
	}

	/// <summary>
	/// CHANGESCENE: a battle takes the ID as its dungeon, any other scene is switched directly.
	/// </summary>
	public void ChangeScene(GameController.GameScene scene, int nID, int nEventDungeonID, float fTimeOut, float fTimeIn)
	{
		if (scene == GameController.GameScene.DungeonBattle)
		{
			GameController.Instance.SceneReply_DungeonSelect_SelectDungeon(nID, WorldType.Normal, nEventDungeonID);
		}
		else
		{
			GameController.Instance.ChangeSceneDirect(scene, fTimeOut, fTimeIn);
		}
	}

	public void SetNextScene(GameController.GameScene scene, int nID)
	{
		m_eNextScene = scene;
		m_nNextSceneParam = nID;
	}

	//==============================================================
	// 待ち
	//==============================================================
	public void AddWaitProcess(string name)
	{
		if (!m_cWaitProcess.Contains(name))
		{
			m_cWaitProcess.Add(name);
		}
	}

	public void RemoveWaitProcess(string name)
	{
		m_cWaitProcess.Remove(name);
	}

	public bool IsWaitEnd()
	{
		return m_isWaitEnd;
	}

	public void SetWaitEnd(bool isWaitEnd)
	{
		m_isWaitEnd = isWaitEnd;
	}

	//==============================================================
	// パラメータ・選択
	//==============================================================
	/// <summary>
	/// Script variables live for the session (until Reset) and start at 0 on first use.
	/// </summary>
	public ScriptParam GetScriptParam(string szName)
	{
		ScriptParam param;
		if (!m_cParams.TryGetValue(szName, out param))
		{
			param = new ScriptParam();
			m_cParams.Add(szName, param);
		}
		return param;
	}

	public void ClearSelectedEventID()
	{
		m_nSelectedEventID = -1;
		m_DungeonSelectResult = null;
		m_nSelectedDungeonCategory = -1;
		m_nSelectedAssaultEvent = -1;
	}

	public bool IsScriptSelectPlayer(string szKey)
	{
		return szKey == SelectPlayerKey;
	}

	/// <summary>
	/// The general of the skill-training event that holds the dungeon picked in dungeon select; 0
	/// when the dungeon belongs to none.
	/// </summary>
	public int GetScriptSelectPlayer()
	{
		int nDungeonID = GameWorkData.Instance.nHome_SelectedDetail;
		ConstBaseDataArray<ConstSkillUpgradeEvent> list = ConstData.Instance.skillUpgrade;
		for (int i = 1; list != null && i < list.Length; i++)
		{
			if (list[i] == null)
			{
				break;
			}
			for (int k = 0; k < list[i].nDungeonID.Length; k++)
			{
				if (list[i].nDungeonID[k] == 0)
				{
					break;
				}
				if (list[i].nDungeonID[k] == nDungeonID)
				{
					return list[i].nPlayerID;
				}
			}
		}
		return 0;
	}

	public string GetScriptSelectPlayerString(string szText)
	{
		if (!szText.Contains(SelectPlayerKey))
		{
			return szText;
		}
		return szText.Replace(SelectPlayerKey, GetScriptSelectPlayer().ToString());
	}

	// 0=通常表示 それ以外=メニューのヘルプメッセージを出さない
	public void SetCommonMenuMessage(int nStatus)
	{
		m_nCommonMenuMessage = nStatus;
	}

	public bool IsCommonMenuMessage()
	{
		return m_nCommonMenuMessage == 0;
	}

	//==============================================================
	// 保存
	//==============================================================
	/// <summary>
	/// Sends the running script's flag (P3) and takes the returned game data. Returns null when
	/// there is nothing to save: ID 0 or a flag already set, as in a flashback.
	/// </summary>
	public Tag_Base.ProcessData SaveClearFlag()
	{
		if (m_cNowScript == null || m_cNowScript.m_nID == 0 || GameData.Instance.scriptFlags.isSet(m_cNowScript.m_nID))
		{
			return null;
		}
		Tag_Base.ProcessData_WaitProcess process = new Tag_Base.ProcessData_WaitProcess();
		StartCoroutine(SaveClearFlagInside(m_cNowScript.m_nID, process));
		return process;
	}

	private IEnumerator SaveClearFlagInside(int nID, Tag_Base.ProcessData_WaitProcess process)
	{
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetScriptFlag, NetworkRecieveData_SetScriptFlag>(new NetworkSendData_SetScriptFlag(nID)));
		yield return asyncProcess.WaitEnd();
		if (asyncProcess.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkRecieveData_SetScriptFlag> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetScriptFlag>;
			GameData.Instance.RecieveData(result.recieveData.gd);
			process.result = true;
		}
		else
		{
			process.result = false;
			process.nErrorCode = asyncProcess.m_nErrorCode;
		}
		process.isDone = true;
	}
}
