/*
 * Shows a sprite between fStartTime and fEndTime, measured on the time returned by UpdateBase. The
 * renderer is hidden at first. Once shown, the sprite fades in over fDispTime, bounces in scale
 * and height, and fades out over the last fFadeTime. When the time reaches fEndTime the object
 * destroys itself. Every frame's offsets are applied to the local position and scale captured in
 * OnStart.
 */
using UnityEngine;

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
		// The renderer stays hidden until the time passes fStartTime.
		base.GetComponent<Renderer>().enabled = false;
		this.posOrg = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, base.transform.localPosition.z);
		this.scaleOrg = new Vector3(base.transform.localScale.x, base.transform.localScale.y, base.transform.localScale.z);
	}
    protected override void OnUpdate()
	{
		base.OnUpdate();
		float fTime = this.UpdateBase();
		if (fTime >= this.fEndTime)
		{
			this.DestroyThis(false);
		}
		else if (fTime > this.fStartTime)
		{
			base.GetComponent<Renderer>().enabled = true;
			// The renderer is used as a SpriteRenderer for its color and sprite size.
			var spriteRenderer = base.GetComponent<Renderer>() as SpriteRenderer;
			float fElapsed = fTime - this.fStartTime;
			if (fElapsed < this.fDispTime)
			{
				float a = fElapsed / this.fDispTime;
				spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, a);
			}
			else
			{
				spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1f);
			}
			if (fTime > this.fEndTime - this.fFadeTime)
			{
				// This multiplies the alpha already set above. Example with fEndTime 2 and
				// fFadeTime 0.3: at time 1.85 the alpha is halved.
				float fFadeRate = (this.fEndTime - fTime) / this.fFadeTime;
				spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, spriteRenderer.color.a * fFadeRate);
			}
			float fScale = 1f;
			if (fElapsed < this.fBoundTime)
			{
				float fPosY = this.posOrg.y;
				float fRate;
				// Scale overshoots during the first fFadeTime: rises to 1.5 at its midpoint, 1 +
				// 0.25 at fRate = 0.75, and returns to 1 at the end.
				if (fElapsed < this.fFadeTime)
				{
					fRate = fElapsed / this.fFadeTime;
					if (fRate < 0.5f)
					{
						// Example: fRate 0.25 gives 2 × 0.5² = 0.5. Both branches reach 2 at fRate
						// 0.5, and the else branch falls back to 1 at fRate 1.
						fScale = fRate * 2f;
						fScale *= fScale * 2f;
					}
					else
					{
						fScale = (1f - fRate) * 2f;
						fScale *= fScale;
						fScale = 1f + fScale * 1f;
					}
				}
				else
				{
					fRate = (fElapsed - this.fFadeTime) / 0.1f;
				}
				// This maps fRate from 0..1 to a parabola that goes 0, then 1, then 0, so fRate
				// 0.5 gives 1. During the first fFadeTime it makes one full-height hop. After that
				// fRate counts over 0.1 s for a second hop at one third of the height, which lasts
				// until fBoundTime.
				fRate = (fRate - 0.5f) * 2f;
				fRate = 1f - fRate * fRate;
				float fHopRate;
				if (fElapsed < this.fFadeTime)
				{
					fHopRate = 1f;
				}
				else
				{
					fHopRate = 0.33333334f;
				}
				// The hop height is the sprite rect height in pixels × 0.01. Example: a 64-pixel
				// sprite rises 0.64 on the first hop and about 0.21 on the second.
				fPosY += fRate * fHopRate * (base.GetComponent<Renderer>() as SpriteRenderer).sprite.rect.height * 0.01f;
				base.transform.localPosition = new Vector3(this.posOrg.x, fPosY, this.posOrg.z);
			}
			else
			{
				// After fBoundTime the sprite snaps back to its original position.
				base.transform.localPosition = this.posOrg;
			}
			// Only x and y are scaled; z keeps its original value.
			base.transform.localScale = new Vector3(this.scaleOrg.x * fScale, this.scaleOrg.y * fScale, this.scaleOrg.z);
		}
	}
}
