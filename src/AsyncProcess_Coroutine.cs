/*
 * Wraps either an enumerator or a KT_WWW request, so a caller can poll Process each step until it
 * returns false.
 */
using System.Collections;


/// <summary>
/// 非同期処理のタスク
/// </summary>
public class Async_Result
{
  public bool isSuccess;
}

/// <summary>
/// コルーチン用のクラス
/// </summary>
public class AsyncProcess_Coroutine
{

    protected IEnumerator m_cEnumerator;
    protected KT_WWW m_cWWW;
    public AsyncProcess_Coroutine()
    {
    }

    public AsyncProcess_Coroutine(IEnumerator e)
    {
        m_cEnumerator = e;
    }

    public AsyncProcess_Coroutine(KT_WWW www)
    {
        m_cWWW = www;
    }
    /// <summary>
    /// 非同期処理の更新
    /// </summary>
    public virtual bool Process()
    {
        // The enumerator wins if both were set. An instance built with neither returns false on
        // the first poll.
        if (m_cEnumerator != null)
        {
            return m_cEnumerator.MoveNext();
        }
        else if (this.m_cWWW != null)
        {
            return !this.m_cWWW.isDone; // 処理が終了したらfalseが返るように
        }
        return false;
    }
}
