/*
 * Measures real seconds elapsed since construction using realtimeSinceStartup, which time scale
 * does not affect.
 */
using UnityEngine;

// 処理時間の計測用
public class ProcessTimeWork
{
	private float fStart;

	public ProcessTimeWork()
	{
		fStart = Time.realtimeSinceStartup;
	}

	// 生成からの経過時間
	public float Get()
	{
		return Time.realtimeSinceStartup - fStart;
	}
}
