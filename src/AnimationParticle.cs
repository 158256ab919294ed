/*
 * AnimationParticleInfo holds the random ranges and timing for one kind of particle. In OnStart an
 * AnimationParticle draws its own life, velocity, rotation, spin, scale and color from info. Each
 * frame it then applies acceleration and damping, moves and spins the transform, and grows and
 * fades in over timeShowing. Over the last timeErase of its life it shrinks and fades out. It
 * destroys itself when the age from UpdateBase reaches fLife. info must be set before OnStart
 * runs; if info is null, the particle is destroyed on its first update.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationParticleInfo
{
	public int particleNumRange1 = 50;
	public int particleNumRange2 = 50;
	public float timeShowing = 0.2f;
	public float timeErase = 0.5f;
	public Vector3 accel = Vector3.zero;
	/// <summary>
	/// The angle is in degrees. 0 points along +y and 90 points along +x, because OnStart puts sin
	/// on x and cos on y.
	/// </summary>
	public float angleRange1 = 0f;
	public float angleRange2 = 360f;
	public float velocityRange1 = 0.6f;
	public float velocityRange2 = 1.2f;
	/// <summary>
	/// This is the fraction of speed lost per second, applied as Pow(1 - regist, dt). With 0.8, 20%
	/// of the speed is left after one second at any frame rate.
	/// </summary>
	public float velocityRegist = 0.8f;
	public float rotateRegist = 0.8f;
	public float lifeMin = 0.9f;
	public float lifeMax = 1.2f;
	public Color color = Color.white;
	public Vector3 scaleRange1 = Vector3.one;
	public Vector3 scaleRange2 = Vector3.one;
    /// <summary>
    /// scaleStart and alphaStart are the multipliers at age 0, rising linearly to 1 at timeShowing.
    /// scaleEnd is the scale multiplier reached when the life ends.
    /// </summary>
    public float scaleStart;
    public float scaleEnd = 1f;
    public float alphaStart;
    public Sprite sprite;
	public bool isRotateVelocity = false;
	public float rotateRange1 = 0f;
	public float rotateRange2 = 0f;
	public float rotateVelocityRange1 = 0f;
	public float rotateVelocityRange2 = 0f;
}
public class AnimationParticle : AnimationBase
{
	public AnimationParticleInfo info {
		get;
		set;
	}
	public float fLife { get; set; }
    
	public Vector3 velocity { get; set; }

    public float fRotate { get; set; }
    
	public float fRotateVelocity { get; set; }
    
	
    private AnimationParticle()
	{
		this.fLife = 1f;
		this.info = null;
		this.velocity = Vector3.zero;
		this.fRotate = 0f;
		this.fRotateVelocity = 0f;
    }

    private Vector3 scaleOrg { get; set; }

	protected override void OnStart()
	{
		base.OnStart();
		if (this.info != null)
		{
			this.fLife = GameMath.randF(this.info.lifeMin, this.info.lifeMax);
			float fAngle = GameMath.randF(this.info.angleRange1, this.info.angleRange2);
			float fSpeed = GameMath.randF(this.info.velocityRange1, this.info.velocityRange2);
			// 0.017453292 is π/180, converting degrees to radians. Example: angle 90 with speed 1
			// gives velocity (1, 0, 0).
			this.velocity = new Vector3(fSpeed * Mathf.Sin(fAngle * 0.017453292f), fSpeed * Mathf.Cos(fAngle * 0.017453292f), 0f);
			this.fRotate = GameMath.randF(this.info.rotateRange1, this.info.rotateRange2);
			if (this.info.isRotateVelocity)
			{
				// The z angle turns counterclockwise, while the travel angle runs clockwise from
				// +y. Subtracting it therefore points the sprite's up axis along the direction of
				// travel.
				this.fRotate -= fAngle;
			}
			this.fRotateVelocity = GameMath.randF(this.info.rotateVelocityRange1, this.info.rotateVelocityRange2);
			// The sign is flipped when GameMath.rand(2) gives 0, so the spin direction varies from
			// particle to particle.
			if (GameMath.rand(2) == 0)
			{
				this.fRotateVelocity = -this.fRotateVelocity;
			}
			// Color is applied only when the renderer's type is exactly SpriteRenderer.
			if (base.GetComponent<Renderer>().GetType() == typeof(SpriteRenderer))
			{
				SpriteRenderer spriteRenderer = base.GetComponent<Renderer>() as SpriteRenderer;
				spriteRenderer.color = this.info.color;
			}
			base.transform.localScale = new Vector3(GameMath.randF(this.info.scaleRange1.x, this.info.scaleRange2.x), GameMath.randF(this.info.scaleRange1.y, this.info.scaleRange2.y), GameMath.randF(this.info.scaleRange1.z, this.info.scaleRange2.z));
		}
		base.transform.localEulerAngles = new Vector3(0f, 0f, this.fRotate);
		// The scale is recorded after the random scale is applied, so the show and erase phases
		// multiply the rolled scale.
		this.scaleOrg = new Vector3(base.transform.localScale.x, base.transform.localScale.y, base.transform.localScale.z);
	}
    protected override void OnUpdate()
	{
		base.OnUpdate();
		float fTime = this.UpdateBase();
		if (this.info != null)
		{
			if (fTime >= this.fLife)
			{
				this.DestroyThis(false);
			}
			else
			{
				this.velocity += this.info.accel * GameMath.DeltaTime();
				this.velocity *= Mathf.Pow(1f - this.info.velocityRegist, GameMath.DeltaTime());
				// This moves the world position, not the local one.
				base.transform.position += this.velocity * GameMath.DeltaTime();
				this.fRotateVelocity *= Mathf.Pow(1f - this.info.rotateRegist, GameMath.DeltaTime());
				base.transform.localEulerAngles = new Vector3(base.transform.localEulerAngles.x, base.transform.localEulerAngles.y, base.transform.localEulerAngles.z + this.fRotateVelocity * GameMath.DeltaTime());
				if (fTime < this.info.timeShowing)
				{
					float fShowRate = fTime / this.info.timeShowing;
					// Example with scaleStart 0 and timeShowing 0.2: at age 0.1 the particle is at
					// half of its rolled scale.
					base.transform.localScale = this.scaleOrg * (fShowRate * (1f - this.info.scaleStart) + this.info.scaleStart);
					if (base.GetComponent<Renderer>().GetType() == typeof(SpriteRenderer))
					{
						SpriteRenderer spriteRenderer = base.GetComponent<Renderer>() as SpriteRenderer;
						spriteRenderer.color = new Color(this.info.color.r, this.info.color.g, this.info.color.b, this.info.color.a * (fShowRate * (1f - info.alphaStart) + info.alphaStart));
					}
				}
				else
				{
					base.transform.localScale = this.scaleOrg;
					if (base.GetComponent<Renderer>().GetType() == typeof(SpriteRenderer))
					{
						SpriteRenderer spriteRenderer = base.GetComponent<Renderer>() as SpriteRenderer;
						spriteRenderer.color = this.info.color;
					}
				}
				// This runs after the show and steady branches, so in the erase window its alpha
				// overrides theirs. Alpha falls to 0 at fLife.
				if (fTime > this.fLife - this.info.timeErase)
				{
					float fEraseRate = (this.fLife - fTime) / this.info.timeErase;
					if (base.GetComponent<Renderer>().GetType() == typeof(SpriteRenderer))
					{
						SpriteRenderer spriteRenderer = base.GetComponent<Renderer>() as SpriteRenderer;
						spriteRenderer.color = new Color(this.info.color.r, this.info.color.g, this.info.color.b, this.info.color.a * fEraseRate);
					}
					// This multiplies the scale already set this frame. Example with scaleEnd 0:
					// halfway through the window the scale is halved.
					base.transform.localScale = base.transform.localScale * (fEraseRate * (1f - this.info.scaleEnd) + this.info.scaleEnd);
				}
			}
		}
		else
		{
			this.DestroyThis(false);
		}
	}
}
