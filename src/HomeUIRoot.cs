/*
 * Holds the shared animation rate that child parts read. The rate moves toward 1 with step
 * deltaTime until Finish is called, then toward 0 with a step four times larger. The GameObject is
 * destroyed once the rate drops to 0.001.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeUIRoot : ExMonoBehaviour
{
	private float m_fAnimeRate = 0.0f;
	private bool m_isFinish = false;

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (this.m_isFinish == true)
		{
			this.m_fAnimeRate = GameMath.MoveValue(this.m_fAnimeRate, 0f, Time.deltaTime / 0.25f);
		}
		else
		{
			this.m_fAnimeRate = GameMath.MoveValue(this.m_fAnimeRate, 1f, Time.deltaTime / 1f);
		}

		if (this.m_isFinish == true && this.m_fAnimeRate <= 0.001f)
		{
			Destroy(this.gameObject);
		}
	}

	public virtual float GetAnimeRate(float fStartRate = 0.0f, float fEndRate = 1.0f)
	{
		return OtherExtension.SubRate(m_fAnimeRate, fStartRate, fEndRate);;
	}

	public void Finish()
	{
		m_isFinish = true;
	}
}
