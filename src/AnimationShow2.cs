/*
 * After fDelay, scales the object up and back down in a symmetric peak over fTimeLength. It then
 * restores the original scale and removes the script.
 */
using UnityEngine;

public class AnimationShow2 : AnimationBase
{
	private Vector3 scaleOrg;
	private Vector3 posOrg;
	public float fDelay = 0f;
	public float fTimeLength = 0.4f;
	public bool isEnabledRenderer = true;
	protected override void OnAwake()
	{
		base.OnAwake();
	}
	protected override void OnStart()
	{
		base.OnStart();
		this.scaleOrg = base.transform.localScale.Duplicate();
		if (this.isEnabledRenderer)
		{
			base.gameObject.SetActive(true);
		}
	}
	protected override void OnUpdate()
	{
		base.OnUpdate();
		float fTime = this.UpdateBase();
		fTime -= this.fDelay;
		if (fTime > 0f)
		{
			if (fTime > this.fTimeLength)
			{
				base.transform.localScale = this.scaleOrg;
				this.DestroyThisScript();
			}
			else
			{
				// The time is passed as an offset from the midpoint. Example with fTimeLength 0.4:
				// offset 0 gives 1 + 0.8 = 1.8, and offsets ±0.2 at the ends give 1.
				Vector2 scale = AnimationShow2.GetScale(fTime - this.fTimeLength / 2f, this.fTimeLength / 2f);
				base.transform.localScale = new Vector3(this.scaleOrg.x * scale.x, this.scaleOrg.y * scale.y, this.scaleOrg.z);
			}
		}
	}
	public static Vector2 GetScale(float fRate, float fAddScale)
	{
		// Taking the absolute value makes the rise and fall mirror each other.
		if (fRate < 0f)
		{
			fRate *= -1f;
		}
		float x = 1f + fAddScale * 4f - fRate * 4f;
		float y = 1f + fAddScale * 4f - fRate * 4f;
		return new Vector2(x, y);
	}
}
