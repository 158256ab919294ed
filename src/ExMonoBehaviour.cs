/*
 * Base behaviour that forwards Unity's Awake, Start, Update and OnDestroy to overridable On*
 * methods. It lets a component join shared static hook lists for scene changes, the back button
 * and help messages. A flag per hook keeps each component added at most once, and Remove runs on
 * Unhook, OnClose or destroy. Scene-change answers are ChangeSceneResult objects: the shared OK,
 * NG and Wait instances, a wrapper whose coroutine fills in result for save and yes/no flows, and
 * a call-back carrying this script and a parameter. IsDisableKey walks parents to decide whether
 * key input is blocked.
 */
using UnityEngine;
using System.Collections;

public class ExMonoBehaviour : MonoBehaviour
{
	public enum KeyDisableType
	{
		None,
		Ignore,
		DividePlane,
		DisablePlane
	};

	/// <summary>
	/// Static, so all instances share these lists; entries leave when their owner unhooks, closes
	/// or is destroyed.
	/// </summary>
	protected static ExMonoBehaviourList m_cChangeSceneHook = new ExMonoBehaviourList();
	
	protected static ExMonoBehaviourList_BackButton m_cBackButtonHook = new ExMonoBehaviourList_BackButton();
	protected static ExMonoBehaviourList m_cHelpMessageHook = new ExMonoBehaviourList();
	
	/// <summary>
	/// Each flag mirrors membership in the matching static list, so Add and Remove stay paired.
	/// </summary>
	private bool _isHook_changeScene = false;
	private bool _isHook_backButton = false;
	private bool _isHook_helpMessage = false;
	[HideInInspector] public bool isDisableChild = false;
	public MouseProcessType mouseProcessType;
	
	/********************************************/
	//	Accessor
	/********************************************/
	public virtual bool IsDisableChild()
	{
		return isDisableChild;
	}
	
	/// <summary>
	/// Reads and writes the hit plane of this object's MouseCollider. With no collider, the set
	/// does nothing and the get returns Normal.
	/// </summary>
	public MouseCollider.HitPlane keyDisableType
	{
		set
		{
			MouseCollider collider = gameObject.GetCollider();
			if (collider != null)
			{
				collider.hitPlane = value;
			}
		}
		get
		{
			MouseCollider collider = gameObject.GetCollider();
			if (collider != null)
			{
				return collider.hitPlane;
			}
			
			return MouseCollider.HitPlane.Normal;
		}
	}
	
	/********************************************/
	//	Static
	/********************************************/
	public static ExMonoBehaviourList GetChangeSceneHookList()
	{
		return m_cChangeSceneHook;
	}
	
	public static ExMonoBehaviourList GetBackButtonHookList()
	{
		return m_cBackButtonHook;
	}
	
	public static ExMonoBehaviourList GetHelpMessageHookList()
	{
		return m_cHelpMessageHook;
	}
	
	/********************************************/
	//	MonoBehaviour Framework Function
	/********************************************/
	protected void OnDestroy()
	{
		// The subclass teardown runs before the hooks are removed.
		OnDestroyCalled();
		
		if (_isHook_changeScene)
		{
			m_cChangeSceneHook.Remove(this);
		}
		if (_isHook_backButton)
		{
			m_cBackButtonHook.Remove(this);
		}
		if (_isHook_helpMessage)
		{
			m_cHelpMessageHook.Remove(this);
		}
	}

	/// <summary>
	/// Leaves every hook list and clears the flags, so a later OnDestroy does not remove the
	/// component again.
	/// </summary>
	public void OnClose()
	{
		if (_isHook_changeScene)
		{
			m_cChangeSceneHook.Remove(this);
			_isHook_changeScene = false;
		}
		if (_isHook_backButton)
		{
			m_cBackButtonHook.Remove(this);
			_isHook_backButton = false;
		}
		if (_isHook_helpMessage)
		{
			m_cHelpMessageHook.Remove(this);
			_isHook_helpMessage = false;
		}
	}


	protected void Awake()
	{
		OnAwake();
	}
	
	protected void Start()
	{
		OnStart();
	}
	
	protected void Update()
	{
		OnUpdate();
	}
	
	protected virtual void OnDestroyCalled()
	{
	}
	
	protected virtual void OnAwake()
	{
	}
	
	protected virtual void OnStart()
	{
	}
	
	protected virtual void OnUpdate()
	{
	}


	
	protected MouseCollider CreateCollider()
	{
		// A collider is added only when missing, sized and centred to the object's rect.
		MouseCollider collider = gameObject.GetCollider();
		if (collider == null)
		{
			Rect rect = gameObject.GetObjectRect();
			
			collider = gameObject.AddComponent<MouseCollider>();
			collider.size = new Vector2(rect.width, rect.height);
			collider.center = new Vector2(rect.center.x, rect.center.y);
		}
		return collider;
	}

	protected void Hook_ChangeScene()
	{
		// Repeated calls add the component only once.
		if (!_isHook_changeScene)
		{
			_isHook_changeScene = true;
			m_cChangeSceneHook.Add(this);
		}
	}

	protected void Unhook_ChangeScene()
	{
		if (_isHook_changeScene)
		{
			m_cChangeSceneHook.Remove(this);
			_isHook_changeScene = false;
		}
	}
	
	protected void Hook_BackButton()
	{
		if (!_isHook_backButton)
		{
			_isHook_backButton = true;
			m_cBackButtonHook.Add(this);
		}
	}
	
	protected void Unhook_BackButton()
	{
		if (_isHook_backButton)
		{
			m_cBackButtonHook.Remove(this);
			_isHook_backButton = false;
		}
	}
	
	protected void Hook_HelpMessage()
	{
		if (!_isHook_helpMessage)
		{
			_isHook_helpMessage = true;
			m_cHelpMessageHook.Add(this);
		}
	}
	
	protected void Unhook_HelpMessage()
	{
		if (_isHook_helpMessage)
		{
			m_cHelpMessageHook.Remove(this);
			_isHook_helpMessage = false;
		}
	}

	public class ChangeSceneResult_WaitCoroutine : ChangeSceneResult
	{
		public Coroutine coroutine { get; set; }

		public ChangeSceneResult result { get; set; }
	}

	public ChangeSceneResult_WaitCoroutine ChangeSceneResult_SaveGameData(bool isGoTitleIfError = true)
	{
		ChangeSceneResult_WaitCoroutine cs = new ChangeSceneResult_WaitCoroutine();
		// Returns at once; the caller waits on cs.coroutine, after which result is OK or NG.
		cs.coroutine = StartCoroutine(ChangeSceneResult_SaveGameData_Inside(cs, isGoTitleIfError));
		return cs;
	}

	IEnumerator ChangeSceneResult_SaveGameData_Inside(ChangeSceneResult_WaitCoroutine waitCoroutine, bool isGoTitleIfError)
	{
		AsyncProcess asyncProcess = new AsyncProcess();
		yield return StartCoroutine(GameController.Instance.SaveGameData(asyncProcess));
		if (!asyncProcess.isSuccess)
		{
			// On failure the result is NG; with isGoTitleIfError, the error path to the title
			// scene is also started.
			waitCoroutine.result = ChangeSceneResult.NG;
			if (isGoTitleIfError)
			{
				GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
				yield break;
			}
		}
		else
		{
			waitCoroutine.result = ChangeSceneResult.OK;
		}
	}

	public ChangeSceneResult_WaitCoroutine ChangeSceneResult_YesNo(string confirm, ChangeSceneResult resultYes = null, ExMonoBehaviour.ChangeSceneResult resultNo = null)
	{
		ChangeSceneResult_WaitCoroutine cs = new ChangeSceneResult_WaitCoroutine();
		cs.coroutine = StartCoroutine(ChangeSceneResult_YesNo_Inside(cs, confirm, resultYes, resultNo));
		return cs;
	}

	IEnumerator ChangeSceneResult_YesNo_Inside(ChangeSceneResult_WaitCoroutine waitCoruotine, string confirm, ChangeSceneResult resultYes = null, ExMonoBehaviour.ChangeSceneResult resultNo = null)
	{
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		yield return StartCoroutine(yesNo.YesNo(confirm));
		// A null resultYes or resultNo falls back to the OK or NG instance.
		if (yesNo.isYes)
		{
			if (resultYes != null)
			{
				waitCoruotine.result = resultYes;
			}
			else
			{
				waitCoruotine.result = ChangeSceneResult.OK;
			}
		}
		else
		{
			if (resultNo != null)
			{
				waitCoruotine.result = resultNo;
			}
			else
			{
				waitCoruotine.result = ChangeSceneResult.NG;
			}
		}
	}

	public class ChangeSceneResult_CallScriptFunc : ChangeSceneResult
	{
		public ExMonoBehaviour script { get; set; }

		public object param { get; set; }
	}

	public ChangeSceneResult_CallScriptFunc ChangeSceneResult_CallFunc(object param)
	{
		// Only packages this script and param; nothing is invoked here.
		ChangeSceneResult_CallScriptFunc r = new ChangeSceneResult_CallScriptFunc();
		r.script = this;
		r.param = param;
		return r;
	}

	public virtual ChangeSceneResult OnChangeScene()
	{
		return ChangeSceneResult.OK;
	}

	public virtual ChangeSceneResult OnChangeScene_CallFunc(object param)
	{
		return ChangeSceneResult.OK;
	}

	public bool isParentActive()
	{
		// A disabled component counts as inactive even when its object hierarchy is active.
		if (!enabled)
		{
			return false;
		}
		
		return gameObject.isParentActive();
	}
	
	public bool IsDisableKey()
	{
		// Walks from this transform up to the root and returns true if any ExMonoBehaviour on the
		// way, this one included, reports IsDisableChild.
		for (Transform tr = transform; tr != null; tr = tr.parent)
		{
			ExMonoBehaviour[] behaviors = tr.GetComponents<ExMonoBehaviour>();
			if (behaviors != null)
			{
				foreach (ExMonoBehaviour behavior in behaviors)
				{
					if (behavior.IsDisableChild())
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public virtual bool isEnableBackButton()
	{
		return true;
	}
	
	public virtual IEnumerator OnPushBackButton()
	{
		yield break;
	}
	
	public virtual string GetHelpMessage()
	{
		return string.Empty;
	}
	
	public virtual void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
	}
	
	public virtual void OnMouseEvent_MouseUp(bool isThis, MouseManager_EventParam p)
	{
	}
	
	public virtual void OnMouseEvent_MouseEnter(MouseManager_EventParam p)
	{
	}
	
	public virtual void OnMouseEvent_MouseExit(MouseManager_EventParam p)
	{
	}

	/// <summary>
	/// OK, NG and Wait are single shared instances; the nested subclasses carry data such as a
	/// coroutine or a call parameter.
	/// </summary>
	public abstract class ChangeSceneResult
	{
		public static ChangeSceneResult_OK OK = new ChangeSceneResult_OK();
		public static ChangeSceneResult_NG NG = new ChangeSceneResult_NG();
		public static ChangeSceneResult_Wait Wait = new ChangeSceneResult_Wait();
	}

	public class ChangeSceneResult_OK : ChangeSceneResult
	{

	}

	public class ChangeSceneResult_NG : ChangeSceneResult
	{

	}

	public class ChangeSceneResult_Wait : ChangeSceneResult
	{

	}

	public virtual MouseProcessType GetMouseProcessType()
	{
		return mouseProcessType;
	}
	public virtual GameObject GetMouseProcessObject()
	{
		return gameObject;
	}
}
