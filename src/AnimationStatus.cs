/*
 * Completion handle for an AnimationBase. Callers poll IsFinish or GetProgress, or yield WaitEnd
 * inside a coroutine. Destroy forwards to the animation's DestroyThis while the back reference is
 * still held.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// アニメーションの完了ステータス.
/// 外に公開する用.
///
/// 0712 基本的に2D、3Dのアニメーションを上記の通過待ちに
/// 重宝する予定
/// </summary>
public class AnimationStatus : ProgressInterface
{
	/// <summary>
	/// Null after the parameterless constructor or once finished; Destroy then does nothing.
	/// </summary>
	protected AnimationBase	anm;
	public AnimationStatus()
	{
		isFinish = false;
		anm = null;
	}
	public AnimationStatus(AnimationBase animationBase)
	{
		isFinish = false;
		anm = animationBase;
	}
	

	///////////////////////////////////////////////
	// パブリックメンバー
	public bool isFinish { get; set; }
	
	///////////////////////////////////////////////
	// アニメーションステータスの外部呼び出し

	// ノンコルーチン式の場合はこれで完了を検出しろし.

	public float GetProgress()
	{
		// Progress has only two values: 0 until finished, then 1.
		return (IsFinish()) ? 1.0f : 0.0f;
	}
	public bool IsFinish()
	{
		return isFinish;
	}

	// コルーチン式の場合はこれでまとめられるし.
	public System.Collections.IEnumerator	WaitEnd()
	{// 終了が検出されるまで終わらない処理.
		// Checks once per frame.
		while(!isFinish)
		{
			yield return null;
		}
	}
	public void	Destroy()
	{
		if(anm != null) 
			anm.DestroyThis();
	}
}
