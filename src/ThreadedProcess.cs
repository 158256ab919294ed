using UnityEngine;
using System.Collections;
using System.Threading;

/// <summary>
/// スレッド処理の基底
/// ThreadFunc runs once on its own thread; isDone turns true when it returns or throws, and
/// WaitEnd gives a coroutine to yield on until then.
/// </summary>
public abstract class ThreadedProcess
{
	volatile bool	m_isDone;

	public bool isDone { get { return m_isDone; } }

	protected abstract void ThreadFunc();

	public void Start(System.Threading.ThreadPriority priority)
	{
		m_isDone = false;
		Thread thread = new Thread(ThreadMain);
		thread.IsBackground = true;
		thread.Priority = priority;
		thread.Start();
	}

	void ThreadMain()
	{
		try {
			ThreadFunc();
		} catch (System.Exception e) {
			// As the engine does for its worker threads, the exception is only logged.
			Debug.LogError("ThreadedProcess.Exception : " + e.ToString());
		} finally {
			m_isDone = true;
		}
	}

	// 処理終了まで待つ
	public Coroutine WaitEnd()
	{
		return GameController.Instance.StartCoroutine(WaitEndCoroutine());
	}
	IEnumerator WaitEndCoroutine()
	{
		while (!m_isDone) {
			yield return null;
		}
	}
}
