/*
 * Base for UI windows that tracks each live window in a static list: OnAwake adds it and resets
 * the mouse-down state, OnDestroyCalled removes it. Exit runs OnExit at most once, guarded by
 * isExit, and the static close helpers call OnForceClose before Exit on each window not yet
 * exiting. isOpened reports whether any window is registered.
 */
using UnityEngine;
using System.Collections;

public class KTUIWindowBase : ExMonoBehaviour {

    protected bool isExit = false;

    private static System.Collections.ArrayList m_cKTUIWindowBaseList = new ArrayList();

    public KTUIWindowBase()
    {

    }

    protected override void OnDestroyCalled()
    {
        m_cKTUIWindowBaseList.Remove(this);
        base.OnDestroyCalled();
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        MouseManager.Instance.ResetMouseDown();

        m_cKTUIWindowBaseList.Add(this);
    }

	//全て閉じる
	public static void CloseAll() 
	{
        int nCount = m_cKTUIWindowBaseList.Count;
        if (0 < nCount)
        {
	        // Copied into an array first because a destroyed window removes itself from the list,
	        // which could shift entries while closing.
	        KTUIWindowBase[] windows = new KTUIWindowBase[nCount];
            int i = 0;
            for(i = 0; i < nCount; i++)
            {
                windows[i] = m_cKTUIWindowBaseList[i] as KTUIWindowBase;
            }
            for(i = 0; i < nCount; i++)
            {
	            if(windows[i] != null && windows[i].isExit == false) {
		            windows[i].OnForceClose();
		            windows[i].Exit();
	            }
            }
        }
	}
	
	//Typeのみを全て閉じる
	public static void CloseAllByType<Type> () where Type : KTUIWindowBase
	{
		// Works from FindObjectsOfType rather than the static list, so only loaded, active objects
		// of that type are closed.
		CloseAllInside(FindObjectsOfType(typeof(Type)) as Type[]);
	}
	
	//指定リストを全て閉じる
	private static void CloseAllInside (KTUIWindowBase[] windows)
	{
        if (windows != null)
        {
            for (int i = 0; i < windows.Length; i++)
            {
                if (windows[i].isExit == false)
                {
                    windows[i].OnForceClose();
                    windows[i].Exit();
                }
            }
        }
	}
	
	//終了
	public void Exit ()
	{
		if (isExit == false) {
			OnExit ();
			isExit = true;
		}
	}

    /// <summary>
    /// The default exit closes the whole GameObject; subclasses can override this to close
    /// differently.
    /// </summary>
    protected virtual void OnExit() { gameObject.CloseDirect(); }
	protected virtual void OnForceClose() {}

    //開いているか
    public static bool isOpened()
    {
        return m_cKTUIWindowBaseList.Count > 0;
    }
}
