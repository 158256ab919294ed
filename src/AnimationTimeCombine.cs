/*
 * Turns elapsed time into a progress rate from 0 to 1, with optional looping.
 */
using UnityEngine;

/// <summary>
/// トランジション用コンポーネント
/// </summary>
public class AnimationTimeCombine : AnimationBase
{
	public float fTimeLength = 1.0f;
	public float fTimeInterval = 0.0f;
	public bool  isLoop = false;

	private float fTime = 0;

	/// <summary>
	/// 更新処理をおこないます
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();
		fTime = UpdateBase();

		if (isLoop) 
		{
			// Wraps the time into one cycle; for example, with length 1 and interval 0.5, time 3.2
			// becomes 3.2 - 2*1.5 = 0.2. During the interval, GetRate stays at 1.
			fTime -= Mathf.Floor(fTime / (fTimeLength + fTimeInterval)) * (fTimeLength + fTimeInterval);
		}
	}

	/// <summary>
	/// トランジションの進度を取得します.1.0fになると終了です
	/// </summary>
	/// <returns>トランジションの進度(0.0f〜1.0f)</returns>
	public float GetRate()
	{
		if (fTime >= fTimeLength) 
		{
			return 1.0f;
		} 

		return fTime / fTimeLength;
	}
}
