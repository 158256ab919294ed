using UnityEngine;

/// <summary>
/// Pop-in number sprite: hidden until fStartTime, fades in over fDispTime, hops upward while
/// scaling, then fades out over the last fFadeTime before fEndTime.
/// </summary>
public class AnimationNumber : AnimationBase
{
	private float fDispTime = 0.15f;
	private float fBoundTime = 0.4f;
	private float fBoundRate = 0.75f;
	private float fFadeTime = 0.3f;
	private Vector3 scaleOrg;
	private Vector3 posOrg;
	public float fStartTime
	{
		get;
		set;
	}
	public float fEndTime
	{
		get;
		set;
	}
	protected override void OnStart()
	{
		base.OnStart();
		// Hidden here so nothing shows before fStartTime; OnUpdate re-enables it.
		base.GetComponent<Renderer>().enabled = false;
		this.posOrg = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, base.transform.localPosition.z);
		this.scaleOrg = new Vector3(base.transform.localScale.x, base.transform.localScale.y, base.transform.localScale.z);
	}
    protected override void OnUpdate()
	{
		base.OnUpdate();
		float num = this.UpdateBase();
		if (num >= this.fEndTime)
		{
			this.DestroyThis(false);
		}
		else if (num > this.fStartTime)
		{
			base.GetComponent<Renderer>().enabled = true;
			// Assumes the renderer is a SpriteRenderer; any other renderer makes this null.
			var spriteRenderer = base.GetComponent<Renderer>() as SpriteRenderer;
			float num2 = num - this.fStartTime;
			if (num2 < this.fDispTime)
			{
				float a = num2 / this.fDispTime;
				spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, a);
			}
			else
			{
				spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1f);
			}
			// The fade-out multiplies the alpha set just above, so a fade-in overlapping the
			// fade-out combines both.
			if (num > this.fEndTime - this.fFadeTime)
			{
				float num3 = (this.fEndTime - num) / this.fFadeTime;
				spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, spriteRenderer.color.a * num3);
			}
			float num4 = 1f;
			if (num2 < this.fBoundTime)
			{
				float num5 = this.posOrg.y;
				float num6;
				// Scale overshoots during the first fFadeTime: rises to 1.5 at its midpoint, 1 +
				// 0.25 at num6 = 0.75, and returns to 1 at the end.
				if (num2 < this.fFadeTime)
				{
					num6 = num2 / this.fFadeTime;
					if (num6 < 0.5f)
					{
						num4 = num6 * 2f;
						num4 *= num4 * 2f;
					}
					else
					{
						num4 = (1f - num6) * 2f;
						num4 *= num4;
						num4 = 1f + num4 * 1f;
					}
				}
				else
				{
					// Second, smaller hop over 0.1 seconds after the first; only its start falls
					// inside fBoundTime with the defaults (0.3 to 0.4).
					num6 = (num2 - this.fFadeTime) / 0.1f;
				}
				num6 = (num6 - 0.5f) * 2f;
				// Parabola that is 0 at both ends and 1 at the middle of each hop.
				num6 = 1f - num6 * num6;
				float num7;
				if (num2 < this.fFadeTime)
				{
					num7 = 1f;
				}
				else
				{
					// The second hop rises to one third of the first one's height.
					num7 = 0.33333334f;
				}
				// Hop height is the sprite rect height times 0.01, so a 64 pixel sprite rises at
				// most 0.64 units.
				num5 += num6 * num7 * (float)(base.GetComponent<Renderer>() as SpriteRenderer).sprite.rect.height * 0.01f;
				base.transform.localPosition = new Vector3(this.posOrg.x, num5, this.posOrg.z);
			}
			else
			{
				base.transform.localPosition = this.posOrg;
			}
			base.transform.localScale = new Vector3(this.scaleOrg.x * num4, this.scaleOrg.y * num4, this.scaleOrg.z);
		}
	}
}
