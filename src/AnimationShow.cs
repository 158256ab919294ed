/*
 * Pops an object into view after fDelay. Until the delay passes, the object sits at z 1000000 with
 * a near-zero scale. It is then put back at its original local position and scaled over
 * fTimeLength by GetScale. At the end its original scale is restored and the script removes
 * itself. An optional sound plays once, when the object appears.
 */
using UnityEngine;

public class AnimationShow : AnimationBase
{
	private Vector3 scaleOrg;
	private Vector3 posOrg;
	public float fDelay = 0f;
	public float fTimeLength = 0.2f;
	public bool isEnabledRenderer = true;
	public SE_ID se = SE_ID.None;
	protected override void OnAwake()
	{
		base.OnAwake();
		this.posOrg = this.transform.localPosition.Duplicate();
		base.transform.position = new Vector3(this.posOrg.x, this.posOrg.y, 1000000f);
	}
	protected override void OnStart()
	{
		base.OnStart();
		this.scaleOrg = base.transform.localScale.Duplicate();
		base.transform.position = new Vector3(this.posOrg.x, this.posOrg.y, 1000000f);
		base.transform.localScale = new Vector3(0.001f, 0.001f, 1f);
		if (this.isEnabledRenderer)
		{
			GameObjectExtension.EnableRendererChildAll(base.gameObject, true);
		}
	}
    protected override void OnUpdate()
	{
		base.OnUpdate();
		float fTime = this.UpdateBase();
		fTime -= this.fDelay;
		if (fTime > 0f)
		{
			if (this.se != SE_ID.None)
			{
				SoundManager.Instance.PlaySE(this.se, 1f, false, 0f);
				// Clearing se makes the sound play only once.
				this.se = SE_ID.None;
			}
			base.transform.localPosition = this.posOrg;
			if (fTime > this.fTimeLength)
			{
				base.transform.localScale = this.scaleOrg;
				this.DestroyThisScript();
			}
			else
			{
				Vector2 scale = AnimationShow.GetScale(fTime / this.fTimeLength);
				base.transform.localScale = new Vector3(this.scaleOrg.x * scale.x, this.scaleOrg.y * scale.y, this.scaleOrg.z);
			}
		}
	}

	public static Vector2 GetScale(float fRate)
	{
		// Example at fRate 0: x is 0.3 and y is 0. At fRate 1: x = (1 - cos 2π)·0.3 + 1 = 1 and y
		// = 1 - (1 + cos π)/2 = 1, so the original scale is reached.
		float x = (1f - Mathf.Cos((fRate * 1.5f + 0.5f) * 3.1415927f)) * 0.5f * 0.6f + Mathf.Sqrt(fRate);
		float y = 1f - (1f + Mathf.Cos(Mathf.Pow(fRate, 1.5f) * 3.1415927f)) * 0.5f;
		return new Vector2(x, y);
	}
}
