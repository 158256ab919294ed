/*
 * Each frame moves the object to a random point along a random direction between m_fDir1 and
 * m_fDir2 (radians), at a distance within ±m_fPower. When m_fDumper is below 1, the power decays
 * by that factor per second.
 */
using UnityEngine;

public class AnimationShake : AnimationCombineChild
{
	public float m_fDir1 = 0f;
	public float m_fDir2 = 6.2831855f;
	public float m_fPower = 0f;
	public float m_fDumper = 1f;
    private AnimationShake()
	{
    }

	
    protected override void OnUpdate()
	{
		base.OnUpdate();
		float fDir = GameMath.randF() * (this.m_fDir2 - this.m_fDir1) + this.m_fDir1;
		float fDist = (GameMath.randF() * 2f - 1f) * this.m_fPower;
		this.position = new Vector3(Mathf.Sin(fDir) * fDist, Mathf.Cos(fDir) * fDist, 0f);
		if (this.m_fDumper < 1f)
		{
			// Example: m_fDumper 0.5 halves the power each second. Once the power is under 0.001
			// it becomes 0 and the shake stops.
			this.m_fPower *= Mathf.Pow(this.m_fDumper, Time.deltaTime);
			if (this.m_fPower < 0.001f)
			{
				this.m_fPower = 0f;
			}
		}
	}
	public void Shake(float fPower, float fDumper = 1f)
	{
		// A weaker shake during a stronger one is ignored, and the current dumper is kept as well.
		if (this.m_fPower < fPower)
		{
			this.m_fPower = fPower;
			this.m_fDumper = fDumper;
		}
	}
}
