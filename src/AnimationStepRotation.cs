/*
 * Rotates the object about Z in steps: every cycle seconds the base angle m_fRot gains rotateOne
 * degrees. During the first animeTime fraction of each cycle the shown angle eases toward the next
 * step and can overshoot it.
 */
using UnityEngine;

// 子供専用
public class AnimationStepRotation : AnimationCombineChild
{
	// 時間経過
	float m_fTime;

	// 実際の向き
	float m_fRot;

	// 1サイクルの時間
	public float cycle = 0.25f;

	// アニメーションに使う時間
	public float animeTime = 0.2f;

	// 回る角度
	public float rotateOne = 1.5f;

	// 動かす向きを加速する
	public float powAdd = 0.5f;

	// コサインを加速する
	public float powCos = 0.5f;

	// コサイン影響具合
	public float cosRate = 0.7f;

	public bool isAbsoluteTime = true;

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();

		// サイクル無しなら何もしない
		if(cycle <= 0.0f)
		{
			return;
		}

		if( isAbsoluteTime )
		{
			m_fTime += Time.deltaTime;
		}
		else
		{
			m_fTime += GameMath.DeltaTime();
		}
		
		while(m_fTime >= cycle)
		{
			m_fTime		-= cycle;
			m_fRot		+= rotateOne;
			// Wraps the base angle so it stays below 360 degrees.
			if(m_fRot >= 360.0f)
			{
				m_fRot	-= 360.0f;
			}
		}

		// 向いている向き
		float rot	= m_fRot;

		// 今回回った向き
		if(m_fTime < (cycle * animeTime))
		{
			// 今回向いている向き
			float thisRot			= m_fTime / (cycle * animeTime);
			// Example with the defaults at thisRot 0.5: Pow gives 0.707, and the cosine term gives
			// (1 + 0.266) * 0.5 * 0.7 = 0.443, so dispRot is about 1.15 and the angle overshoots
			// the step. At thisRot 1 the cosine term is 0 and dispRot is 1, which matches the else
			// branch.
			float dispRot			= Mathf.Pow(thisRot, powAdd) + ((1.0f - Mathf.Cos((Mathf.Pow(thisRot, powCos) * Mathf.PI) * 2.0f)) * 0.5f * cosRate);
			rot	+= rotateOne * dispRot;
		}
		else
		{
			rot	+= rotateOne;
		}

		// 回転させる
		rotation	= new Vector3(0.0f, 0.0f, -rot);
	}
}
